using System;

namespace DalleZo.Avalanche.Authentication
{
	/// <summary>
	/// Login handler for the client; Authenticate blocks, AuthenticateAsync reports through a
	/// callback, and AbortAsync cleans up after a failed async attempt.
	/// </summary>
	public interface AuthenticationHandler
	{
		#region authentication address
		/// <summary>
		/// authentication address
		/// </summary>
		string AuthenticationAddress
		{
			get;
			set;
		}
	
		#endregion
	
		#region authentication exception string
		/// <summary>
		/// last exception message
		/// </summary>
		string LastExceptionMessage
		{
			get;
		}
		#endregion

		#region authenticate
		/// <summary>
		/// authenticate method - blocking
		/// </summary>
    /// <param name="fetchEnablements">second round trip to DM to fetch user enablements</param>
		/// <param name="forceLogin">this will boot the other guy off the system, if he stays off for 60 seconds, he'll be able to log back in</param>
		/// <returns>the authentication result</returns>
		bool Authenticate(bool fetchEnablements, bool forceLogin);
		#endregion 
  
		#region async authenticate/cancel
		/// <summary>
		/// async authenticate
		/// </summary>
		/// <param name="callBack">method to call back</param>
		/// <param name="fetchEnablements">second round trip to DM to fetch user enablements</param>
		void AuthenticateAsync(DalleZo.Utility.VoidFunctionBool callBack, bool fetchEnablements, bool forceLogin, bool systemCleanupOnError);

    // clean up after a failed connection attempt - to be called on reinit of receiver and ExcelRTP
    void AbortAsync();
		#endregion 

    #region result
    /// <summary>
    /// Result of the most recent authentication attempt.
    /// </summary>
    AuthenticationResult AuthenticationResult
    {
      get;
    }
    #endregion result

    #region authStage
    /// <summary>
    /// return the authentication stage
    /// </summary>
    int AuthStage
    {
      get;
    }
    #endregion authStage

    #region badCredentials
    /// <summary>
    /// return the badCredentials flags
    /// </summary>
    bool BadCredentials
    {
      get;
    }
    #endregion badCredentials
  
    #region boolean enablement access
    /// <summary>
    /// returns the value of the enablement for the specified category
    /// </summary>
    bool GetBoolEnablementFor( EnablementsCategories ec);
    #endregion boolean enablment access

    #region int enablement access
    /// <summary>
    /// returns the value of the enablment for the specified category
    /// </summary>
    int GetIntEnablementFor( EnablementsCategories ec);
    #endregion int enablment acccess

    #region getplattscategories
    /// <summary>
    /// returns the platts categories enabled for this user (sorted by enabled/npp)
    /// </summary>
    PlattsCat[] GetPlattsCategories();
    #endregion getplattscategories

    #region GetEnabledExchanges
    /// <summary>
    /// returns a string array of enabled exchanges (Exch..XXX)
    /// </summary>
    string[] GetEnabledCodes();
    #endregion GetEnabledExchanges
  }

  #region AuthenticationResult
  /// <summary>
  /// authentication result values
  /// </summary>
  public enum AuthenticationResult
  {
    /// <summary>
    /// DM is not running
    /// </summary>
    ServerNotFound = -3,

    /// <summary>
    /// DM is running, but is set to not accept connections
    /// </summary>
    ServerPortClosed = -2,
  
    /// <summary>
    /// comm error during authentication
    /// </summary>    
    CommError = -1,

    /// <summary>
    /// Negative values are transport or server-availability failures; values above zero are
    /// rejections from the server. Only Ok means success.
    /// </summary>
    Ok = 0,
 
    /// <summary>
    /// bad password
    /// </summary>
    BadPassword,

    /// <summary>
    /// bad username
    /// </summary>
    BadUsername,

    /// <summary>
    /// mds is down
    /// </summary>
    MDSDown,

    /// <summary>
    /// rtps got a badly formatter message or fatal error (this is really an unexpected error)
    /// </summary>
    InternalError,

    /// <summary>
    /// the user can't because they're already connected
    /// </summary>
    AlreadyConnected,

    /// <summary>
    /// current user is running a valid non-null connection
    /// </summary>
    AlreadyConnectedNoForceAvailable,


    /// <summary>
    /// Either username or password is bad 
    /// </summary>
    BadUsernameOrPassword,

    /// <summary>
    /// DM is not connected
    /// </summary>
    DMNotConnected,

    /// <summary>
    /// dm balked because of an old version of RTPManager
    /// </summary>
    MustUpgrade,

    /// <summary>
    /// Members after Ok are numbered implicitly, so inserting one in the middle shifts every later
    /// value; append new results at the end.
    /// </summary>
    NotEndOfDay,

		/// <summary>
		/// RTD/SAC can not connect to the proxy server
		/// </summary>
		ProxyError,

    ServerBusy,

    ServerNotAvailable
  }
  #endregion AuthenticationResult

  #region EnablementsCategories
  /// <summary>
  /// Values map to server enablement identifiers, so each number is fixed; add new categories only
  /// at the end.
  /// </summary>
  public enum EnablementsCategories
  {
    ECBaseProduct = 0,
    /// <summary>
    /// customer can use dde (not used by anything, MessageAddress version)
    /// </summary>
    ECDDE = 1,
  
    /// <summary>
    /// customer can use time and sales
    /// </summary>
    ECTimeAndSales = 2,

    /// <summary>
    /// customer can use footprint
    /// </summary>
    ECFootprint = 3,  
  
    /// <summary>
    /// customer can use market profile
    /// </summary>
    ECMarketProfile = 4,
  
    /// <summary>
    /// The map enablements are numbered 5 to 9 and must keep those values.
    /// </summary>
    ECWMapGWSAG = 5,
    ECWMapGWSEEN = 6,
    ECWMapGWSEN = 7,
    ECWMapGWSWCC = 8,
    ECWMapUR = 9,

    /// <summary>
    /// customer can use data export respond
    /// </summary>
    ECDataExport = 10,

    /// <summary>
    /// Custmoer can use Technical Indicators
    /// </summary>
    ECTIStudies = 11,	//MsgV2

    ECMaxWindows = 12,  
    
    /// <summary>
    /// obsolete - XL - table generator
    /// </summary>
    ECOptionSource = 13,	// MsgV2 - option chain
      

    /// <summary>
    /// QB
    /// </summary>
    ECQuotesBoard = 14,

    ECQuotesGrid = 15,	// MsgV2
    ECCharts = 16,		// MsgV2
    ECOptionBoard = 17,	// MsgV2
    ECDataTable = 18,	// MsgV2
  
    ECAustralia = 19,

    ECCashGrain = 20,

    ECQuantumKit = 21,


		ECPlatts = 22,	
		ECDJNewsPlus = 23,
		ECDJNewsPlusGlobal = 24,	
		ECDJNewsPlusEnergy = 25,
		ECFRNews = 26,
		ECEnergy = 27,
		ECAG = 28,
  
    /// <summary>
    /// Whether an enablement is read with GetBoolEnablementFor or GetIntEnablementFor depends on
    /// the category; ECAccountSuspended is not an integer enablement.
    /// </summary>
    ECCCDeclined = 29,
  
    /// <summary>
    /// message sent to client by rtpm to tell them that the account has been suspended as a result of a
    /// credit card problem.  NOTE that in this specific case, it is NOT an integer enablement
    /// </summary>
    ECAccountSuspended = 30,

    /// <summary>
    /// MessageAddress Version Only - Customer can use Major Products services
    /// this is actually in the AMP enablement in the Customer table under custom1
    /// </summary>
    ECAMP = 31,

    /// <summary>
    /// MessageAddress Version Only - Customer can use Maintenance services
    /// this is actually in the AMP enablement in the Customer table under custom2
    /// </summary>
    ECAMG = 32,

    /// <summary>
    /// MessageAddress Version Only - Customer can use the market depth service
    /// </summary>
    ECMarketDepth = 33,

    ECCQG = 34,	// MsgV2

    /// <summary>
    /// MessageAddress Version Only 
    /// </summary>
    ECDotNetApi = 35,

    ECZE = 36,

		/// <summary>
		/// add excel formula product and BASICXL
		/// </summary>
		ECFSXL = 37,
		ECFSXLCEP = 38,
		ECS2F = 39,
		ECBASICXL = 40,
		ECNYSECONNECT = 41,
		ECXLLITE = 42,

    /// <summary>
    /// client can use VBA scripting
    /// </summary>
    ECVBA = 43,

    ECPYS2F = 44,

    ECIDFX = 45,

    //
    // alerts - MUST BE SEQUENTIAL, tied to alert states in ServerMessages
    //
    ECCQuoteTable = 46,
    /// <summary>
    /// The alert categories from 46 to 58 must remain consecutive because they are tied to alert
    /// states elsewhere; do not insert other values in this range.
    /// </summary>
    ECCDataPoint  = 47,
    ECCTimeSeries = 48,
    ECCFormulas   = 49,
    ECCForwardCurves   = 50,
    ECCOptions    = 51,
    ECCTimeAndSales = 52,
    ECCWaterfall = 53,
    ECCMarketDepth = 54,
    ECCICETheos = 55,
    ECCWebICE = 56,
    ECCConnectPlus = 57,
    ECCConnectPlusPython = 58,

  }
  #endregion EnablementsCategories
}
