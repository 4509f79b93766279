/*
 * Builds and tears down a market data session that implements many session facets on a single
 * class. The constructors take connection endpoints either directly or from a bean that
 * CreateSessionInfoBean fills from a '#'-separated property string; GetSessionParameters instead
 * splits a comma-separated string into a positional array. Each constructor counts the instance,
 * picks a starting connection type, creates the bar aggregators and the time beacon, enters an
 * initial session state, joins the shared timer and publishes itself as Instance. Dispose
 * decrements the count, terminates the state, leaves the timer and releases whichever optional
 * providers were set. Static fields are shared by every session in the process.
 */
#region Using directives

using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.futureschain;
using com.dallezo.jmaf.mapping;
using com.dallezo.jmaf.marketdepth;
using com.dallezo.jmaf.serverstatus;
using com.dallezo.jmaf.session;
using com.dallezo.jmaf.symbolfundamentals;
using com.dallezo.jmaf.symbollists;
using com.dallezo.jmaf.timebeacon;
using com.dallezo.jmaf.timesales;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;
using com.dallezo.jmafkit.marketcenter.liberator.data;
using com.dallezo.livecharts;
using com.dallezo.marketcenter.factset;
using com.dallezo.util;
using CommonUtility;
using static CU.Core.Branding;
using System;
using System.Collections;
using System.Collections.Generic;
#endregion	

namespace com.dallezo.jmafkit.marketcenter
{
	/// <summary>
	/// Represents Market Center Session. Provides following facets:
	/// <list type="bullet">
	/// <item><description><see cref="com.dallezo.jmaf.serverstatus.ServerStatusSession"/></description></item>
	/// <item><description><see cref="com.dallezo.jmaf.tuple.ActiveRecordSession"/></description></item>
	/// <item><description><see cref="com.dallezo.jmaf.timesales.TimeSalesSession"/></description></item>
	/// <item><description><see cref="com.dallezo.jmaf.marketdepth.MarketDepthSession"/></description></item>
	/// <item><description><see cref="com.dallezo.jmaf.symbolinfo.SymbolInfoSession"/></description></item>
	/// <item><description><see cref="com.dallezo.jmaf.session.ConnectionManagerSession"/></description></item>
	/// <item><description><see cref="com.dallezo.jmaf.tuple.ActiveRecordMonitorSession"/></description></item>
	/// <item><description><see cref="com.dallezo.jmaf.timebeacon.TimeBeaconSession"/></description></item>
	/// </list>
	/// </summary>
	public partial class McSession : com.dallezo.jmafkit.util.ChartFacetBase, com.dallezo.jmaf.session.Session, ServerStatusSession, ActiveRecordSession, SymbolPropertiesSession, TimeSalesSession, MarketDepthSession, com.dallezo.jmaf.symbolinfo.SymbolInfoSession, ConnectionManagerSession, com.dallezo.jmaf.tuple.ActiveRecordMonitorSession, TimeBeaconSession, SynchronizedTimerListener, FuturesChainSession, MappingSession, SymbolListSession, SymbolFundamentalsSession, WithAdditionalRecordFieldValuesProviderSupport, SymbolStatusRecordSession
	{
		/// <summary>
		/// Optional providers that start out null; Dispose unregisters and disposes each one only
		/// if it has been set.
		/// </summary>
		private ExpiredFutureSymbolValueProvider myExpFuturesValueProvider = null;
		private CCSProvider myCCSProvider = null;
		private DependentDataProvider myDepDataProvider = null;
		private FactSetProvider myFactSetProvider = null;
		private McAliasInfoManager myAliasInfoManager = null;
		private CloudQuantSymbolValueProvider myCQProvider = null;

		protected internal static readonly RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(McSession));

		/// <summary>
		/// Incremented by both full constructors and decremented by Dispose, so it counts live
		/// sessions across the process.
		/// </summary>
		public static int InstanceCount = 0;

		/// <summary>
		/// Filled once by the static constructor from a data file, and null when that file is
		/// absent or cannot be read.
		/// </summary>
		internal static string ourAddressOverride = null;

		public const string sForceStandardSeriesPrefix = "CREATE_STANDARD@@@";

		public const string sForceFlexSeriesPrefix = "CREATE_FLEX@@@";

		/// <summary>
		/// Period handed to the shared SynchronizedTimer when a session registers itself as a
		/// listener in either constructor.
		/// </summary>
		private static readonly long PERIOD_TO_CHECK_52FLAGS = 300000; // 5 minutes

		////////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Allows you to set the IsIMAF property to false from IClient
		/// configuration. Necessary in order for a full client to
		/// be able to log onto its student account and view student quoting data.
		/// </summary>
		public static bool IgnoreClientIP = false;

		/// <summary>
		/// Read by the myRecordMonitor field initializer, so it must be set before a session is
		/// constructed to affect that session.
		/// </summary>
		public static bool ForceLite = false;

		/// <summary>
		/// Static, so every session in the process sees the same dictionaries.
		/// </summary>
		public static Dictionary<string, string> LoginProperties { get; set; }

		public static Dictionary<string, string> SessionProperties { get; set; }      

		private static com.dallezo.jmaf.session.SessionStatistics ourSessionStatistics = null;

		private static int ourClientData = 1; //MC_STANDARD_LITE;
		private static int protocolNum = 285;
		private const int MAX_DIVIDEND_EARNINGS_CACHE_SIZE = 30;
		private System.Timers.Timer myWatchdogTimer;
		private string myLocalAddress;

		/// <summary>
		/// Static, so it is shared by all sessions rather than kept per connection.
		/// </summary>
		private static int myCMRegisteredPort = 2812;

		private string myLoginWebServer = null;
		private string myBackupLoginWebServer = null;
		private string myAddress = null;
		/// <summary>
		/// A port of -1 means no value has been given; the two-address constructors never set the
		/// SSL and broadcast ports, so they keep -1.
		/// </summary>
		private int myPort = -1;
		private string myCM = null;
		private string myAltAddress = null;
		private int myAltPort = -1;
		private string myAltCM = null;
		private string myHTTPAddress = null;
		private int myHTTPPort = 80;
		private string myHTTPCM = null;
		private string mySSLAddress = null;
		private int mySSLPort = -1;
		private string mySSLCM = null;
		private string myBCastAddress = null;
		private int myBCastPort = -1;
		private string myBCastCM = null;
		/// <summary>
		/// Three views of the connection type: myConnectionType is the clamped configured value,
		/// myInitialConnectionType is the first type tried, and myCurrentConnectionType is the type
		/// now in use.
		/// </summary>
		private int myConnectionType = -1;
		private int myCurrentConnectionType = -1;
		private int myInitialConnectionType = -1;
		private string myUsername = null;
		private string myPassword = null;
		private bool myIsIMAF = false;
		private bool myKeyIsPassword = true;
		private long myCbid = -1;
		private bool myUseCmRouting = false;

		/// <summary>
		/// Stores the default protocols from the session string which need to be added to the header.
		/// </summary>
		private string[] myConnDfltProtocols;

		/// <summary>
		/// Instance fields with initializers like this one are created before any constructor body
		/// runs.
		/// </summary>
		private JavaProperties myMappingProperties = new JavaProperties();

		private Hashtable myProperties = new Hashtable();
		internal bool myStopInitialConnection = false;
		private string myAppName = "EPub.Net";
		private string myAppVer = Product.Version.MajorMinorRevision;
		private string myAuth = null;
		private static string ourLastUsedUsername = "";

		/// <summary>
		/// The list holds the extra record field providers, and the map records which of them
		/// supplies a given field.
		/// </summary>
		private List<AdditionalRecordFieldValuesProvider> myAdditionalRecordFieldValuesProviders =
			new List<AdditionalRecordFieldValuesProvider>();

		private Dictionary<ActiveField, AdditionalRecordFieldValuesProvider> myFieldToProviderMap =
			new Dictionary<ActiveField, AdditionalRecordFieldValuesProvider>();

		private List<ServerStatusListener> myServerStatusListeners = new List<ServerStatusListener>();

		private Dictionary<string, ActiveRecord> myActiveRecords = new Dictionary<string, ActiveRecord>();

		private Dictionary<string, McSymbolStatusRecord> mySymbolStatusRecords = new Dictionary<string, McSymbolStatusRecord>();


		/// <summary>
		/// records for snapshot mode
		/// </summary>
		private Dictionary<string, ActiveRecord> mySnapshotRecords = new Dictionary<string, ActiveRecord>();

		private Hashtable myHistoricRecords = new Hashtable();
		private Hashtable myTrackedSeries = new Hashtable();

		private Dictionary<string, McOptionChain> myOptionChains = new Dictionary<string, McOptionChain>();

		/// <summary>
		/// The two caches hold market depth info and per-key lists of depth entries, keyed by
		/// string.
		/// </summary>
		private Hashtable myMarketDepths = new Hashtable();

		private Dictionary<string, EljMarketDepthInfo> marketDepthInfoCache = new Dictionary<string, EljMarketDepthInfo>();
		private Dictionary<string, List<EljMarketDepth>> marketDepthCache = new Dictionary<string, List<EljMarketDepth>>();

		private List<CommunicationEventsListener> myCommunicationEventsListeners = new List<CommunicationEventsListener>();

		/// <summary>
		/// Each key maps to a list so that several adapters can be attached to the same key.
		/// </summary>
		private Dictionary<string, List<RecordEventsAdapter>> myRecordListeners = new Dictionary<string, List<RecordEventsAdapter>>();

		private Hashtable mySessionInfos = new Hashtable();

		/// <summary>
		/// Mapping providers keyed by an integer identifier.
		/// </summary>
		private Dictionary<int, MappingProvider> myMappings = new Dictionary<int, MappingProvider>();

		private Hashtable myFuturesChains = new Hashtable();

		private bool myPreferingSymbolListProviderForLiveContracts;
		private bool myUseTcWebChains;
		private string myLtdExchanges;
		private bool myUseClientSideContinuations;

		private string myAliasNamespace = "esignal";

		/// <summary>
		/// Both timestamps start at DateTime.MinValue, which stands for "no packet received yet"
		/// and "no ping sent yet".
		/// </summary>
		private System.DateTime myLastPacketReceivedTime = System.DateTime.MinValue;
		private System.DateTime myLastPingSentTime = System.DateTime.MinValue;

		/// <summary>
		/// Built from ForceLite at construction time; later changes to ForceLite do not affect an
		/// existing monitor.
		/// </summary>
		private ActiveRecordMonitor myRecordMonitor = new RecordMonitor(ForceLite);
		private static System.Tuple<string, string> ourCredentials = new System.Tuple<string, string>(null, null);

		internal static string ourTSXDecimalFormat = "##000";

		private string mySymbolDirectMappingFile;
		private string mySymbolReverseMappingFile;
		private string mySnapshotURL;

		private SessionState mySessionState;

		private McHistoricBarsAggregator myHistoricBarsAggregator;
		private McFlexHistoricBarsAggregator myFlexHistoricBarsAggregator;

		private int myInternalTimeSalesSequenceNumber = 0;

		private com.dallezo.jmaf.session.ConnectionWatcher connectionWatcher;
		/// <summary>
		/// Default order of connection types; the SessionInfoBean constructor replaces this static
		/// array, so the new order applies to every later session as well.
		/// </summary>
		private static int[] CONNECTION_TYPE_ORDER = new int[] { 0, 1, 3, 2, 4 };

		/////////////// TimeBeacon
		private McTimeBeacon myTimeBeaconProvider;

		private McSymbolFundamentalsProvider mySymbolFundamentalsProvider;

		private static int ourServerConnectionIdCount = 0;

		/// <summary>
		/// Public static rather than const, so they can be reassigned; the three negative values
		/// tell incomplete, empty and timed-out bar responses apart.
		/// </summary>
		public static int BarsError_IncompleteResponse = -1;
		public static int BarsError_NoDataResponse = -2;
		public static int BarsError_ServerTimeout = -3;

		/// <summary>
		/// Set once when the type is first used, in UTC.
		/// </summary>
		internal static System.DateTime ourStatsTimestamp = System.DateTime.UtcNow;

		internal static long ourInTotal = 0L;

		internal static long ourInTotalCompressed = 0L;

		internal static long ourOutTotal = 0L;

		/// <summary>
		/// Static traffic counters with 256 rows of two counters each; the locker objects below go
		/// with the inbound and outbound sets.
		/// </summary>
		internal static uint[,] ourInStats = new uint[256, 2];

		internal static uint[,] ourOutStats = new uint[256, 2];

		internal static Dictionary<string, uint[]> ourOtherInStats = new Dictionary<string, uint[]>();

		internal static Dictionary<string, uint[]> ourOtherOutStats = new Dictionary<string, uint[]>();

		internal static System.Object ourStatsLockerIn = new System.Object();

		internal static System.Object ourStatsLockerOut = new System.Object();

		/// <summary>
		/// Used to keep track of requests made this session. Not being used for any other task in this
		/// session. Not thread-safe.
		/// </summary>
		Dictionary<int, SegmentedFile> myPendingFileRequests = new Dictionary<int, SegmentedFile>();

		public string Username
		{
			get
			{
				return myUsername;
			}
		}

		public static string LastUsedUsername
		{
			get
			{
				return ourLastUsedUsername;
			}
		}

		/// <summary>
		/// Any exception while checking or reading the file is swallowed and leaves no override, so
		/// a bad file never stops the type from loading.
		/// </summary>
		static McSession()
		{
			try
			{
				if (System.IO.File.Exists(Folder.GetDataFilePath("eljaddress.txt")))
				{
					ourAddressOverride = System.IO.File.ReadAllText(Folder.GetDataFilePath("eljaddress.txt"));
					// A file that exists but is empty leaves an empty string, which is still
					// stored but not logged.
					if (!string.IsNullOrEmpty(ourAddressOverride))
						logger.warn("Setting ELJ address to " + ourAddressOverride);
				}
			}
			catch
			{
				ourAddressOverride = null;
			}
		}

		/// <summary>
		/// Starts with connection type 0.
		/// </summary>
		public McSession(string address, int port, string username, string password, long cbid) : this(address, port, username, password, cbid, 0)
		{
		}
		/// <summary>
		/// Uses the same address and port for the default, alternate and HTTP endpoints, passes
		/// keyIsPassword as false and allows two connection attempts.
		/// </summary>
		public McSession(string address, int port, string username, string password, long cbid, int connectionType) : this(address, port, address, port, address, port, connectionType, username, password, cbid, false, 2)
		{
		}
		public McSession(string address, int port, string altAddress, int altPort, string httpAddress, int httpPort, int connectionType, string username, string password, long cbid) : this(address, port, altAddress, altPort, httpAddress, httpPort, connectionType, username, password, cbid, false, 2)
		{
		}
		public McSession(string address, int port, string altAddress, int altPort, string httpAddress, int httpPort, int connectionType, string username, string password, long cbid, int connectionAttemptsLimit) : this(address, port, altAddress, altPort, httpAddress, httpPort, connectionType, username, password, cbid, false, connectionAttemptsLimit)
		{
		}

		public McSession(string address, int port, string altAddress, int altPort, string httpAddress, int httpPort, int connectionType, string username, string password, long cbid, bool? keyIsPassword, int connectionAttemptsLimit)
		{
			// Requires at least one of the three addresses, a positive primary port and a non-null
			// username and password.
			CommonUtility.Param.Check(address != null || altAddress != null || httpAddress != null);
			CommonUtility.Param.Check(port > 0);
			CommonUtility.Param.Check(username != null);
			CommonUtility.Param.Check(password != null);

			InstanceCount++;

			// Watches connection attempts up to the given limit.
			connectionWatcher = new com.dallezo.jmaf.session.ConnectionWatcher(connectionAttemptsLimit);

			myAddress = address;
			myPort = port;
			myAltAddress = altAddress;
			myAltPort = altPort;
			myHTTPAddress = httpAddress;
			myHTTPPort = httpPort;
			myStopInitialConnection = false;
			// -10 is a sentinel: the session starts in the wait-between-connections state instead
			// of connecting, and the type is then treated as -1.
			if (connectionType == -10)
			{
				myStopInitialConnection = true;
				connectionType = -1;
			}
			// Values below -1 pick a starting type by negation: -2 gives 0, -3 gives 1 and -4
			// gives 2. Values -1 and above are clamped to at least 0, so -1 gives 0 and 3 stays 3.
			myCurrentConnectionType = connectionType < -1 ? Math.Abs(connectionType + 2) : Math.Max(0, connectionType);
			myInitialConnectionType = myCurrentConnectionType;
			// Any value below -1 is stored as -1 here, so for -3 the configured type is -1 while
			// the current type is 1.
			myConnectionType = Math.Max(-1, connectionType);
			myUsername = username;
			myPassword = password;
			ourLastUsedUsername = username;
			myKeyIsPassword = keyIsPassword.Value;
			myCbid = cbid;

			// Template with brace-delimited placeholders; the bean constructor takes this template
			// from the session string instead.
			mySnapshotURL = "snapshot?symbol={symbol}&username={username}&key={key}&cbid={cbid}&type={type}";

			// The qualifiers provider is registered before the aggregators and the time beacon are
			// created.
			RegisterProvider(new QualifiersTextProvider(this));

			myHistoricBarsAggregator = new McHistoricBarsAggregator(this);
			myFlexHistoricBarsAggregator = new McFlexHistoricBarsAggregator(this);

			myTimeBeaconProvider = new McTimeBeacon(this);
			// The time beacon listens to communication events, and Dispose removes it again.
			AddCommunicationEventsListener(myTimeBeaconProvider);

			// The initial state decides whether the session connects right away or first waits.
			SessionState state = myStopInitialConnection ? new WaitBetweenConnectionsState(this) : (SessionState)new CommunicationState(this);
			SetSessionState(state);

			com.dallezo.util.SynchronizedTimer.DefaultTimer.AddListener(this, PERIOD_TO_CHECK_52FLAGS);

			// Each construction overwrites Instance, so it points to the most recently built
			// session; Dispose does not clear it.
			Instance = this;
		}

		public static McSession Instance { get; private set; }

		/// <summary>
		/// Takes every endpoint, credential and mapping setting from a bean, usually one built by
		/// CreateSessionInfoBean. Unlike the other constructor it performs no parameter checks.
		/// </summary>
		public McSession(SessionInfoBean sessionInfoBean)
		{
			InstanceCount++;

			int connectionType = sessionInfoBean.ConnType;
			// The attempt limit comes from the bean instead of a constructor argument.
			connectionWatcher = new com.dallezo.jmaf.session.ConnectionWatcher(sessionInfoBean.ConnAttempts);

			// Overwrites the static order for all sessions in the process.
			CONNECTION_TYPE_ORDER = sessionInfoBean.ConnectionTypeOrder;

			myAddress = sessionInfoBean.ConnDefaultUrl;
			myPort = sessionInfoBean.ConnDefaultPort;
			myCM = sessionInfoBean.ConnDefaultCM;

			myAltAddress = sessionInfoBean.ConnAltUrl;
			myAltPort = sessionInfoBean.ConnAltPort;
			myAltCM = sessionInfoBean.ConnAltCM;

			myHTTPAddress = sessionInfoBean.ConnHttpUrl;
			myHTTPPort = sessionInfoBean.ConnHttpPort;
			myHTTPCM = sessionInfoBean.ConnHttpCM;

			mySSLAddress = sessionInfoBean.ConnSSLUrl;
			mySSLPort = sessionInfoBean.ConnSSLPort;
			mySSLCM = sessionInfoBean.ConnSSLCM;

			myBCastAddress = sessionInfoBean.ConnBCastUrl;
			myBCastPort = sessionInfoBean.ConnBCastPort;
			myBCastCM = sessionInfoBean.ConnBCastCM;

			myStopInitialConnection = false;
			if (connectionType == -10)
			{
				myStopInitialConnection = true;
				connectionType = -1;
			}

			// Check if there is order info for connection.
			myCurrentConnectionType = connectionType == -1 ? CONNECTION_TYPE_ORDER[0] : connectionType;
			// With type -1 the first entry of the connection order is used; for example, with the
			// default order {0,1,3,2,4} the session starts on type 0. Any other value, -10 already
			// turned into -1 included, is used as given.
			myInitialConnectionType = myCurrentConnectionType;
			myConnectionType = Math.Max(-1, connectionType);
			myUsername = sessionInfoBean.Username;
			myPassword = sessionInfoBean.Key;
			myCbid = sessionInfoBean.CobrandId;
			ourLastUsedUsername = myUsername;
			myKeyIsPassword = sessionInfoBean.KeyPassword;
			myUseCmRouting = sessionInfoBean.ConnCmRouting;

			// Use the default port and protocol from session string to connect to ELJ for WebSocket.
			if (myAddress.StartsWith("ws://", StringComparison.InvariantCultureIgnoreCase) || myAddress.StartsWith("wss://", StringComparison.InvariantCultureIgnoreCase))
			{
				myPort = 443;
				myConnDfltProtocols = sessionInfoBean.ConnDfltProtocols;
				myCurrentConnectionType = 5;
			}

			// The qualifiers length is set globally on BarData, to 4 when protocol 285 is
			// supported and to 6 otherwise.
			BarData.SetQualifiersLength(SupportsProtocol(285) ? 4 : 6);

			mySymbolDirectMappingFile = sessionInfoBean.SymbolMapingDirectFile;
			mySymbolReverseMappingFile = sessionInfoBean.SymbolMapingReverseFile;
			// Replaces the built-in snapshot template from the other constructor, and may be null
			// if the bean has none.
			mySnapshotURL = sessionInfoBean.SnapshotUrl;

			RegisterProvider(new QualifiersTextProvider(this));

			myHistoricBarsAggregator = new McHistoricBarsAggregator(this);
			myFlexHistoricBarsAggregator = new McFlexHistoricBarsAggregator(this);

			myTimeBeaconProvider = new McTimeBeacon(this);
			AddCommunicationEventsListener(myTimeBeaconProvider);

			SessionState state = myStopInitialConnection ? new WaitBetweenConnectionsState(this) : (SessionState)new CommunicationState(this);
			SetSessionState(state);

			com.dallezo.util.SynchronizedTimer.DefaultTimer.AddListener(this, PERIOD_TO_CHECK_52FLAGS);

			Instance = this;
		}

		public virtual McHistoricBarsAggregator HistoricBarsAggregator
		{
			get
			{
				return myHistoricBarsAggregator;
			}
		}

		public McFlexHistoricBarsAggregator FlexHistoricBarsAggregator
		{
			get
			{
				return myFlexHistoricBarsAggregator;
			}
		}

		/// <summary>
		/// Turns a single-line string of key=value pairs separated by '#' into a bean. For example
		/// "conn.dflt.url=h#conn.dflt.port=2812" sets ConnDefaultUrl to "h" and ConnDefaultPort to
		/// 2812; keys that are absent leave the bean's own defaults untouched.
		/// </summary>
		public static SessionInfoBean CreateSessionInfoBean(string sessionString)
		{
			SessionInfoBean sib = new SessionInfoBean();
			JavaProperties p = new JavaProperties();
			// Replacing '#' with newlines turns the string into the line-based Java properties
			// format before it is loaded.
			p.Load(CommonUtility.JavaPropertiesExtensions.ToStream(sessionString.Replace("#", "\n")));

			// Each url and cm value of "none" (exact, case-sensitive match) is stored as an empty
			// string, unlike GetSessionParameters, which ignores case.
			if (p.ContainsKey("conn.dflt.url"))
				sib.ConnDefaultUrl = "none".Equals(p.GetProperty("conn.dflt.url")) ? "" : p.GetProperty("conn.dflt.url");
			if (p.ContainsKey("conn.dflt.port"))
				sib.ConnDefaultPort = CommonUtility.JavaPropertiesExtensions.SafeGetInt(p, "conn.dflt.port", 2812);
			if (p.ContainsKey("conn.dflt.cm"))
				sib.ConnDefaultCM = "none".Equals(p.GetProperty("conn.dflt.cm")) ? "" : p.GetProperty("conn.dflt.cm");

			if (p.ContainsKey("conn.alt.url"))
				sib.ConnAltUrl = "none".Equals(p.GetProperty("conn.alt.url")) ? "" : p.GetProperty("conn.alt.url");
			if (p.ContainsKey("conn.alt.port"))
				sib.ConnAltPort = CommonUtility.JavaPropertiesExtensions.SafeGetInt(p, "conn.alt.port", 80);
			if (p.ContainsKey("conn.alt.cm"))
				sib.ConnAltCM = "none".Equals(p.GetProperty("conn.alt.cm")) ? "" : p.GetProperty("conn.alt.cm");

			if (p.ContainsKey("conn.http.url"))
				sib.ConnHttpUrl = "none".Equals(p.GetProperty("conn.http.url")) ? "" : p.GetProperty("conn.http.url");
			if (p.ContainsKey("conn.http.port"))
				sib.ConnHttpPort = CommonUtility.JavaPropertiesExtensions.SafeGetInt(p, "conn.http.port", 80);
			if (p.ContainsKey("conn.http.cm"))
				sib.ConnHttpCM = "none".Equals(p.GetProperty("conn.http.cm")) ? "" : p.GetProperty("conn.http.cm");

			if (p.ContainsKey("conn.ssl.url"))
				sib.ConnSSLUrl = "none".Equals(p.GetProperty("conn.ssl.url")) ? "" : p.GetProperty("conn.ssl.url");
			if (p.ContainsKey("conn.ssl.port"))
				sib.ConnSSLPort = CommonUtility.JavaPropertiesExtensions.SafeGetInt(p, "conn.ssl.port", 443);
			if (p.ContainsKey("conn.ssl.cm"))
				sib.ConnSSLCM = "none".Equals(p.GetProperty("conn.ssl.cm")) ? "" : p.GetProperty("conn.ssl.cm");

			if (p.ContainsKey("conn.bcast.url"))
				sib.ConnBCastUrl = "none".Equals(p.GetProperty("conn.bcast.url")) ? "" : p.GetProperty("conn.bcast.url");
			if (p.ContainsKey("conn.bcast.port"))
				sib.ConnBCastPort = CommonUtility.JavaPropertiesExtensions.SafeGetInt(p, "conn.bcast.port", 2812);
			if (p.ContainsKey("conn.bcast.cm"))
				sib.ConnBCastCM = "none".Equals(p.GetProperty("conn.bcast.cm")) ? "" : p.GetProperty("conn.bcast.cm");

			if (p.ContainsKey("conn.type"))
				sib.ConnType = JavaPropertiesExtensions.SafeGetInt(p, "conn.type", -10);
			if (p.ContainsKey("conn.attempts"))
				sib.ConnAttempts = CommonUtility.JavaPropertiesExtensions.SafeGetInt(p, "conn.attempts", 2);
			if (p.ContainsKey("conn.order"))
				sib.SetConnectionTypeOrder(p.GetProperty("conn.order"));
			if (p.ContainsKey("auth.username"))
				sib.Username = p.GetProperty("auth.username");
			if (p.ContainsKey("auth.cbid"))
				sib.CobrandId = CommonUtility.JavaPropertiesExtensions.SafeGetInt(p, "auth.cbid", -1);
			if (p.ContainsKey("auth.key"))
				sib.Key = p.GetProperty("auth.key");
			if (p.ContainsKey("auth.keyp"))
				sib.KeyPassword = CommonUtility.JavaPropertiesExtensions.SafeGetBool(p, "auth.keyp", false);

			if (p.ContainsKey("symmap.directfile"))
				sib.SymbolMapingDirectFile = p.GetProperty("symmap.directfile");
			if (p.ContainsKey("symmap.reversefile"))
				sib.SymbolMapingReverseFile = p.GetProperty("symmap.reversefile");
			if (p.ContainsKey("snap.url"))
				sib.SnapshotUrl = p.GetProperty("snap.url");

			// Checking whether CM routing is requested.
			if (p.ContainsKey("conn.cmrouting"))
			{
				// "true" is matched ignoring case; any other value turns CM routing off.
				sib.ConnCmRouting = p.GetProperty("conn.cmrouting").Equals("true", StringComparison.InvariantCultureIgnoreCase);

				// Keeping the default protocols from the session string.
				if (sib.ConnCmRouting && p.ContainsKey("conn.dflt.protocols"))
				{
					// Default protocols are kept only when CM routing is on; "a,b" becomes two
					// entries, split on commas with no trimming.
					string defaultProtocols = p.GetProperty("conn.dflt.protocols");
					sib.ConnDfltProtocols = defaultProtocols.Split(',');
				}
			}

			return sib;
		}

		/// <summary>
		/// Returns one of two layouts. With fewer than 9 comma-separated parts it returns five
		/// values {address, port, defaultCM, altCM, type}; otherwise it returns ten values
		/// {address, port, altAddress, altPort, httpAddress, httpPort, type, defaultCM, altCM,
		/// attempts}. The first two parts are always required, and the second must be an integer.
		/// </summary>
		public static object[] GetSessionParameters(string sessionString)
		{
			string d, a; // default/dflt, alternate/alt
			int dp, ap; // default port, alt port
			string da, aa; // default CM, alt CM
			int hp;
			string h; // HTTP address
			int ct;

			string[] p = sessionString.Split(',');
			if (p.Length < 2)
				throw new Exception("Wrong session parameter: " + sessionString);

			int i = 0;
			d = p[i++].Trim();
			string tmp = p[i++].Trim();
			try
			{
				dp = Convert.ToInt32(tmp);
			}
			catch (Exception)
			{
				throw new Exception("Wrong port parameter: " + tmp);
			}

			// In the short form a missing type defaults to 0 and an unparsable type is silently
			// ignored.
			if (p.Length < 9)
			{
				da = "";
				aa = "";
				// Each optional field is read while one remains. For example,
				// "h,2812,x,y,1" yields da="x", aa="y" and ct=1.
				if (i < p.Length)
					da = p[i++].Trim();
				if (i < p.Length)
					aa = p[i++].Trim();

				ct = 0;
				if (i < p.Length)
					try { ct = Convert.ToInt32(p[i++].Trim()); }
					catch (Exception) { }


				return new object[] { d, dp, da, aa, ct };
			}

			// In the long form each optional field is read only while more than one part remains,
			// which keeps the last part for the type. With exactly 9 parts, parts 2 to 7 fill alt
			// address, alt port, HTTP address, HTTP port and the two CMs, part 8 is the type, and
			// attempts stays 2.
			a = d;
			if (i < p.Length - 1)
				a = p[i++].Trim();
			// "none" in any letter case means no alternate address; the same applies to the HTTP
			// address below.
			if ("none".Equals(a, StringComparison.InvariantCultureIgnoreCase))
				a = "";

			ap = dp;
			if (i < p.Length - 1)
			{
				try
				{
					tmp = p[i++].Trim();
					ap = Convert.ToInt32(tmp);
				}
				catch (Exception)
				{
					throw new Exception("Wrong alt port parameter: " + tmp);
				}
			}

			// A missing alternate or HTTP address falls back to the default address, a missing
			// alternate port to the default port, and a missing HTTP port to 80.
			h = d;
			if (i < p.Length - 1)
				h = p[i++].Trim();
			if ("none".Equals(h, StringComparison.InvariantCultureIgnoreCase))
				h = "";

			hp = 80;
			if (i < p.Length - 1)
			{
				try
				{
					tmp = p[i++].Trim();
					hp = Convert.ToInt32(tmp);
				}
				catch (Exception)
				{
					throw new Exception("Wrong http port parameter: " + tmp);
				}
			}

			da = "";
			aa = "";
			if (i < p.Length - 1)
				da = p[i++].Trim();
			if (i < p.Length - 1)
				aa = p[i++].Trim();


			// -10 is kept as a sentinel; any other value outside -4..3 becomes -1, so 7 becomes -1
			// while -3 is kept.
			ct = -1;
			if (i < p.Length)
				try
				{
					ct = Convert.ToInt32(p[i++].Trim());
					if (ct != -10)
						if (ct < -4 || ct > 3)
							ct = -1;
				}
				catch (Exception)
				{
					throw new Exception("Wrong connection parameter: " + tmp);
				}

			// Attempts are read only from a tenth part; values outside 1..5 fall back to 2, so 9
			// becomes 2.
			int attempts = 2;
			if (i < p.Length)
				try
				{
					attempts = Convert.ToInt32(p[i++].Trim());
					if (attempts < 1 || attempts > 5)
						attempts = 2;
				}
				catch (Exception)
				{
					throw new Exception("Wrong number of attempts parameter: " + tmp);
				}

			return new object[] { d, dp, a, ap, h, hp, ct, da, aa, attempts };
		}

		/// <summary>
		/// Returns placeholder for different facets.
		/// </summary>
		public virtual T getFacet<T>() where T : SessionFacet
		{
			// A facet is supported exactly when this class implements the requested interface. The
			// cast goes through object so that the compiler accepts the conversion to the type
			// parameter.
			if (this is T)
				return (T)(object)this;
			else
				throw new System.ArgumentException(
					"Session " + GetType().ToString() + " does not support the " + typeof(T).ToString() + " facet.");
		}

		/// <summary>
		/// Returns a fixed identifier that does not depend on the connection settings.
		/// </summary>
		public virtual string Name
		{
			get
			{
				return "ICEXL";
			}
		}

		/// <summary>
		/// Tears the session down in a fixed order: listener removal, state termination, owned
		/// helpers, then the optional providers.
		/// </summary>
		public virtual void Dispose()
		{
			InstanceCount--;

			// The beacon is detached before the state is terminated.
			RemoveCommunicationEventsListener(myTimeBeaconProvider);

			// Assumes a state was set, which both full constructors do.
			mySessionState.TerminateSession();

			myRecordMonitor.Dispose();
			if (myAliasInfoManager != null)
			{
				myAliasInfoManager.Dispose();
				myAliasInfoManager = null;
			}
			if (mySymbolFundamentalsProvider != null)
			{
				mySymbolFundamentalsProvider.Dispose();
				mySymbolFundamentalsProvider = null;
			}
			// Stops the periodic callbacks registered in the constructor.
			com.dallezo.util.SynchronizedTimer.DefaultTimer.RemoveListener(this);

			// Disposes the shared dictionary manager reached through its static Instance, so one
			// session's Dispose affects that manager for every session.
			FlexDictionaryManager.Instance.Dispose();

			// Each optional provider is unregistered before it is disposed and then set to null,
			// so calling Dispose again skips these blocks.
			if (myExpFuturesValueProvider != null)
			{
				UnregisterProvider(myExpFuturesValueProvider);
				myExpFuturesValueProvider.Dispose();
				myExpFuturesValueProvider = null;
			}
			if (myCCSProvider != null)
			{
				UnregisterProvider(myCCSProvider);
				myCCSProvider.Dispose();
				myCCSProvider = null;
			}
			if (myDepDataProvider != null)
			{
				UnregisterProvider(myDepDataProvider);
				myDepDataProvider.Dispose();
				myDepDataProvider = null;
			}
			if (myCQProvider != null)
			{
				UnregisterProvider(myCQProvider);
				myCQProvider.Dispose();
				myCQProvider = null;
			}
			if (myFactSetProvider != null)
			{
				UnregisterProvider(myFactSetProvider);
				myFactSetProvider.Dispose();
				myFactSetProvider = null;
			}
		}
	}
}
