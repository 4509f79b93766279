/*
 * Runs a client login against a server through HTTP form POSTs and keeps the parameter sets that
 * come back. Connect posts credentials to <server>/login. ParseLoginResponse turns the login.*
 * lines into LoginParameters, the '#'-joined sess value into SessionParameters and the icetfa.*
 * entries into ICESSOAttributes. SetSAMLParameters fills the same two dictionaries from an already
 * parsed SAML result instead. CheckInitParams and LoadWorkspace need the webserver and cbid login
 * values and the auth.username and auth.key session values, so one of the two entry points must
 * succeed first. Payloads arrive either as plain properties text or as a VERSION2 prefix followed
 * by Base64 of deflated data, which is unpacked through ZipUtils.
 */
using CommonUtility.SSOResponses;
using static CU.Core.Branding;
using RenviRio;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;

namespace CommonUtility
{
	public class ZephyrLoginHandler
	{
		public bool SkipLoadingWorkspace { get; set; } = false;
		public bool WakingAfterSuspend { get; set; } = false;
		public bool UseICESSO { get; set; }
		/// <summary>
		/// Once true, Connect returns true at once without sending a request, because
		/// SetSAMLParameters has already supplied the login state.
		/// </summary>
		public bool UseSAML { get; set; } = false;
		public bool IsConnectFlex { get; set; } = false;
		/// <summary>
		/// OtpCode, DeviceId and Token record the arguments of the last call to the main Connect
		/// overload.
		/// </summary>
		public string OtpCode { get; private set; }
		public string DeviceId { get; private set; }
		public string Token { get; private set; }

		/// <summary>
		/// Stored by Connect and reused for the initparams request.
		/// </summary>
		public ProxySettings ProxySettings { get; private set; }

		/// <summary>
		/// Sent as appversion to initparams; it also forms the
		/// flex.dictionaryversion.&lt;version&gt; key that ParseInitParamsResponse requires.
		/// </summary>
		public static string AppPropsVersion = "1.3";

		#region Fields

		protected internal static readonly RenviRio.Logger logger = LoggerFactory.GetLogger( typeof( ZephyrLoginHandler ) );

		/// <summary>
		/// Shared by Connect and CheckInitParams and cleared after a successful read; postData uses
		/// its own local request.
		/// </summary>
		private HttpWebRequest myWebRequest;
		private string myServerURL = "";
		private string myResponseParameters = "";
		/// <summary>
		/// Device ids sent with the last Connect, separated by '|'; ParseLoginResponse merges a
		/// device id returned by the server into this list.
		/// </summary>
		private string mySentDeviceIDs;
		/// <summary>
		/// Set from login.sess or by SetSAMLParameters; the SessionString property rebuilds its
		/// text from SessionParameters rather than reading this field.
		/// </summary>
		private string mySessionString;

		/// <summary>
		/// Marks packed payloads: the text after this prefix is Base64 of deflated properties text.
		/// INITPARAMSVERSION has the same value and is sent as the version field of the initparams
		/// request.
		/// </summary>
		private const string VERSION_PREFIX = "#VERSION2;";
		private const string INIPARAMSVERSION = "#VERSION2;";

		private Dictionary<String, String> myLoginParameters;
		private Dictionary<String, String> mySessionParameters;
		private Dictionary<String, String> myICESSOAttributes;

		private Dictionary<String, String> myInitParameters;
		private Dictionary<String, String> myWorkspace;

		#endregion

		#region Constructor

		/// <summary>
		/// Runs once, before the type is first used. It adds TLS 1.2 to the protocols already
		/// allowed and sets Expect100Continue for the whole process through ServicePointManager.
		/// </summary>
		static ZephyrLoginHandler()
		{
			ServicePointManager.Expect100Continue = true;
			ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
		}

		#endregion

		#region Public methods

		/*This is to maintain compatibility with older clients that might call the connect
        function without providing a serverURL*/
		public bool Connect( String username, String password, bool useICESSO = false, ProxySettings proxySettings = null )
		{
			// Reuses the URL stored by an earlier Connect or by the ServerURL setter.
			return Connect( myServerURL, username, password, useICESSO, null, null, null, proxySettings );
		}

		public bool Connect( String serverURL, String username, String password, bool useICESSO = false, ProxySettings proxySettings = null )
		{
			return Connect( serverURL, username, password, useICESSO, null, null, null, proxySettings );
		}

		public bool Connect( String username, String password, bool useICESSO, String ssoToken, ProxySettings proxySettings = null )
		{
			return Connect( myServerURL, username, password, useICESSO, null, ssoToken, null, proxySettings );
		}

		public bool Connect( String serverURL, String username, String password, bool useICESSO = false, String deviceID = null, String ssoToken = null, String otpCode = null, ProxySettings proxySettings = null )
		{
			// After SetSAMLParameters the login state already exists, so no request is made.
			if ( this.UseSAML )
			{
				return true;
			}


			// Only log a prefix of the token for obvious security reasons
			string tokenLog = string.IsNullOrWhiteSpace( ssoToken ) || ssoToken.Split( '.' ).Length < 3 ?
				null : ssoToken.Substring( 0, ssoToken.IndexOf( '.', ssoToken.IndexOf( '.' ) + 1 ) );
			// For a token "aa.bb.cc" the logged prefix is "aa.bb", everything before the second
			// dot; a token with fewer than three dot-separated parts is logged as <null>.
			logger.info( "LH Connect to " + (serverURL ?? "<null>") + " as " + (username ?? "<null>") +
									" / token: " + (tokenLog ?? "<null>") );
			// serverURL must not be null; a trailing slash is added so "login" can be appended
			// directly.
			if ( !serverURL.EndsWith( "/" ) )
				serverURL += "/";
			this.ServerURL = serverURL;
			this.OtpCode = otpCode;
			this.DeviceId = deviceID;
			this.Token = ssoToken;

			this.ProxySettings = proxySettings;

			// Kept so that ParseLoginResponse can merge a newly issued device id into the ids that
			// were sent.
			mySentDeviceIDs = deviceID;

			int retry = 0;

			String loginRequestString = "browser=false" +
					"&username=" + Uri.EscapeDataString( username ?? "" );

			// Only one credential mode is sent, picked in this order: token (with no password),
			// OTP code, device id, plain password. Every mode except the plain password sets
			// UseICESSO, and ParseLoginResponse later resets it from the reply.
			if ( !String.IsNullOrEmpty( ssoToken ) )
			{
				loginRequestString += "&token=" + ssoToken;
				this.UseICESSO = true;
			}
			else if ( !String.IsNullOrEmpty( otpCode ) )
			{
				loginRequestString += "&password=" + Uri.EscapeDataString( password );
				loginRequestString += "&otpCode=" + otpCode;
				this.UseICESSO = true;
			}
			else if ( !String.IsNullOrEmpty( deviceID ) )
			{
				loginRequestString += "&password=" + Uri.EscapeDataString( password );
				loginRequestString += "&deviceId=" + deviceID;
				this.UseICESSO = true;
			}
			else
				loginRequestString += "&password=" + Uri.EscapeDataString( password );

			// pass client app version for server to egate to flex or utilities
			loginRequestString += "&clientAppVersion=" + Product.Version.MajorMinorRevision;

			// The body is encoded once and reused for every retry.
			byte[] loginRequest = Encoding.ASCII.GetBytes( loginRequestString );

			Stream responseStream = null;
			String responseString = null;

			// Makes up to four attempts: the first try plus three retries after any exception
			// while sending or reading. A failure to create the request returns false at once,
			// without a retry.
			while ( true )
			{
				try
				{
					// Each attempt builds a new request, because an HttpWebRequest can be sent
					// only once.
					myWebRequest = ( HttpWebRequest )HttpWebRequest.Create( serverURL + "login" );
					if ( proxySettings != null )
						myWebRequest.Proxy = proxySettings.CreateProxy();
				}
				catch
				{
					return false;
				}

				myWebRequest.KeepAlive = false;

				responseStream = null;
				responseString = null;
				HttpWebResponse webResponse = null;

				myWebRequest.Method = "POST";
				myWebRequest.ContentLength = loginRequest.Length;
				myWebRequest.ContentType = "application/x-www-form-urlencoded";

				try
				{
					using ( Stream requestOutput = myWebRequest.GetRequestStream() )
					{
						requestOutput.Write( loginRequest, 0, loginRequest.Length );
						requestOutput.Flush();
					}
					webResponse = ( HttpWebResponse )myWebRequest.GetResponse();
					responseStream = webResponse.GetResponseStream();
					Encoding encode = System.Text.Encoding.GetEncoding( "utf-8" );
					StreamReader readStream = new StreamReader( responseStream, encode );
					responseString = readStream.ReadToEnd();
					readStream.Close();
					// Clearing the stream marks the read as complete, so the catch block does not
					// close it a second time.
					responseStream = null;
				}
				catch ( Exception e )
				{
					logger.warn( "LoginHandler: Error logging in: " + e.ToString() );
					if ( responseStream != null )
						responseStream.Close();
					if ( e is WebException )
					{
						WebExceptionStatus status =
								( ( WebException )e ).Status;
						logger.warn( "LoginHandler: WebException, status = " + status.ToString() );
						if ( status == WebExceptionStatus.ProtocolError && webResponse != null )
							logger.warn( "LoginHandler: ProtocolError code = " + webResponse.StatusCode.ToString() );
					}

					retry++;
					if ( retry <= 3 )
						continue;
					else
						return false;
				}

				//Login successful
				break;
			}

			myWebRequest = null;

			// The result comes from ParseLoginResponse, which returns true for any reply it can
			// parse. A rejected login therefore shows up later, as missing keys when
			// CheckInitParams runs.
			return ParseLoginResponse( responseString );
		}

		public bool SetSAMLParameters( Dictionary<string, object> SAMLParameters )
		{
			logger.info( "Using SAML parameters" );
			//Check if success = true && dataserver key is found
			if ( SAMLParameters == null || !SAMLParameters.ContainsKey( "success" ) || SAMLParameters[ "success" ].ToString() != "true" || !SAMLParameters.ContainsKey( "dataserver" ) )
			{
				logger.error( "Invalid SAML parameters" );
				return false;
			}

			//Copy all items except param 'dataserver'
			Dictionary<String, String> temp = new Dictionary<string, string>();
			// Only string values are kept as login parameters, so cbid and webserver must be
			// strings to be usable later; values of other types are dropped.
			foreach ( var key in SAMLParameters.Keys )
				if ( key != "dataserver" && SAMLParameters[ key ] is String )
					temp[ key ] = SAMLParameters[ key ] as string;
			myLoginParameters = temp;

			//This item contains session parameters for a successful login
			//copy it and overwrite them with valid key for compatibility
			if ( !SAMLParameters.ContainsKey( "dataserver" ) )
			{
				logger.error( "Missing dataserver key in SAML parameters" );
				return false;
			}

			// dataserver must be a Dictionary<string, object>; if it is not, false is returned
			// even though LoginParameters has already been replaced above.
			Dictionary<string, object> sessionProperties = SAMLParameters[ "dataserver" ] as Dictionary<string, object>;
			if ( sessionProperties == null )
			{
				logger.error( "dataserver value in SAML parameters is of wrong type" );
				return false;
			}

			temp = new Dictionary<String, String>();
			foreach ( string k in sessionProperties.Keys )
			{
				if ( sessionProperties[ k ] is String )
					temp[ k ] = sessionProperties[ k ] as string;
			}

			// Copies cbid into auth.cbid, as ParseLoginResponse does, so the session parameters
			// have the same shape on both paths.
			if ( myLoginParameters.ContainsKey( "cbid" ) )
				temp[ "auth.cbid" ] = myLoginParameters[ "cbid" ];

			mySessionParameters = temp;

			// Session text is key=value pairs joined by '#', the same form that login.sess
			// carries.
			mySessionString = String.Join( "#", mySessionParameters.Select( x => x.Key + "=" + x.Value ) );

			// Drops init parameters from any earlier login, so InitParameters stays null until
			// CheckInitParams runs again.
			myInitParameters = null;

			// Makes later Connect calls return true without contacting the server.
			this.UseSAML = true;

			return true;
		}

		/// <returns>0 - Success, -10 - Could not connect, -1 - Error</returns>
		public int CheckInitParams()
		{
			//returns 0 if success
			//returns -10 if we could not connect
			//returns -1 if error
			logger.info( "LH InitParams" );
			// The code -10 covers missing login state, a failure to create the request, HTTP 401
			// and an empty reply; -1 covers other transport errors and a failed parse.
			if ( myLoginParameters == null )
			{
				logger.warn( "Missing LoginParameters" );
				return -10;//Connection error

			}
			// Each missing value is logged on its own before giving up, so the log shows every gap
			// at once.
			if ( !myLoginParameters.ContainsKey( "webserver" ) ||
					!mySessionParameters.ContainsKey( "auth.username" ) ||
					!myLoginParameters.ContainsKey( "cbid" ) ||
					!mySessionParameters.ContainsKey( "auth.key" ) )
			{
				if ( !myLoginParameters.ContainsKey( "webserver" ) )
					logger.warn( "Missing webserver" );
				if ( !mySessionParameters.ContainsKey( "auth.username" ) )
					logger.warn( "Missing username" );
				if ( !myLoginParameters.ContainsKey( "cbid" ) )
					logger.warn( "Missing cbid" );
				if ( !mySessionParameters.ContainsKey( "auth.key" ) )
					logger.warn( "Missing key" );

				logger.warn( "Aborting InitParams" );
				return -10;//Connection error
			}
			// webserver is joined as it stands, so it is expected to end with '/'; postData
			// appends the slash when it is missing.
			String url = myLoginParameters[ "webserver" ] + "initparams";

			// appversion carries AppPropsVersion, whose value also names the
			// flex.dictionaryversion key that is checked after parsing.
			String loginRequestString = "version=" + Uri.EscapeDataString( INIPARAMSVERSION ) +
					"&username=" + Uri.EscapeDataString( mySessionParameters[ "auth.username" ] ) +
					"&key=" + Uri.EscapeDataString( mySessionParameters[ "auth.key" ] ) +
					"&cbid=" + myLoginParameters[ "cbid" ] +
					"&appversion=" + ZephyrLoginHandler.AppPropsVersion;

			byte[] loginRequest = Encoding.ASCII.GetBytes( loginRequestString );
			try
			{
				myWebRequest = ( HttpWebRequest )HttpWebRequest.Create( url );
				if ( this.ProxySettings != null )
					myWebRequest.Proxy = this.ProxySettings.CreateProxy();
			}
			catch
			{
				return -10;
			}

			myWebRequest.KeepAlive = false;

			Stream responseStream = null;
			String responseString = null;
			HttpWebResponse webResponse = null;

			myWebRequest.Method = "POST";
			myWebRequest.ContentLength = loginRequest.Length;
			myWebRequest.ContentType = "application/x-www-form-urlencoded";

			try
			{
				using ( Stream requestOutput = myWebRequest.GetRequestStream() )
				{
					requestOutput.Write( loginRequest, 0, loginRequest.Length );
					requestOutput.Flush();
				}
				webResponse = ( HttpWebResponse )myWebRequest.GetResponse();
				responseStream = webResponse.GetResponseStream();
				Encoding encode = System.Text.Encoding.GetEncoding( "utf-8" );
				StreamReader readStream = new StreamReader( responseStream, encode );
				responseString = readStream.ReadToEnd();
				readStream.Close();
				responseStream = null;
			}
			catch ( Exception e )
			{
				logger.warn( "LoginHandler: Error getting params response: " + e.ToString() );
				bool isAuthError = false;
				if ( responseStream != null )
					responseStream.Close();
				if ( e is WebException )
				{
					WebExceptionStatus status =
							( ( WebException )e ).Status;
					logger.warn( "LoginHandler: WebException, status = " + status.ToString() );
					// Here the failed response is taken from the exception itself, so a 401 can be
					// told apart and reported as -10 instead of -1.
					webResponse = ( ( WebException )e ).Response as HttpWebResponse;
					if ( status == WebExceptionStatus.ProtocolError && webResponse != null )
					{
						logger.warn( "LoginHandler: ProtocolError code = " + webResponse.StatusCode.ToString() );
						isAuthError = webResponse.StatusCode == HttpStatusCode.Unauthorized;
					}
				}
				return isAuthError ? -10 : -1;
			}

			myWebRequest = null;

			// An empty reply counts as a connection error, not a parse error.
			if ( String.IsNullOrWhiteSpace( responseString ) )
			{
				logger.warn( "LoginHandler: Got an empty InitParams response" );
				return -10;
			}

			// Set when the local file is used; ParseInitParamsResponse then skips copying INITKEY
			// into the session. The server request still runs first, so the file applies only
			// after a non-empty server reply.
			bool useLocalInitParams = false;
			string initParamsPath = Path.Combine( Folder.Data, "initParams.txt" );

			// A local initParams.txt in the data folder overrides the server response
			if ( File.Exists( initParamsPath ) )
			{
				responseString = File.ReadAllText( initParamsPath );
				useLocalInitParams = true;
			}

			// ParseInitParamsResponse returns false only for blank text; a packed payload with bad
			// Base64 or deflate data throws out of this method rather than returning -1.
			if ( !ParseInitParamsResponse( responseString, useLocalInitParams ) )
				return -1;

			return 0;
		}

		/// <summary>
		/// Never throws: any failure, including a missing webserver key, comes back as text
		/// starting with "error:", which LoadWorkspace then logs.
		/// </summary>
		private string postData( string urlParamString )
		{
			try
			{
				var uri = myLoginParameters[ "webserver" ];
				if ( String.IsNullOrWhiteSpace( uri ) )
					return "error:No web server available!";
				if ( !uri.EndsWith( "/" ) )
					uri += "/";

				HttpWebRequest request = ( HttpWebRequest )HttpWebRequest.Create( uri + "persistence" );
				var content = Encoding.ASCII.GetBytes( urlParamString );
				request.Method = "POST";
				request.ContentType = "application/x-www-form-urlencoded";
				request.ContentLength = content.Length;

				using ( Stream requestOutput = request.GetRequestStream() )
				{
					requestOutput.Write( content, 0, content.Length );
				}

				return new StreamReader( ( ( HttpWebResponse )request.GetResponse() ).GetResponseStream() ).ReadToEnd();
			}
			catch ( Exception e )
			{
				return "error:" + e.Message;
			}
		}

		#region persistence
		public bool LoadWorkspace()
		{
			logger.info( "LH LoadWorkspace" );

			// Must run after a login has filled LoginParameters; unlike CheckInitParams, there is
			// no null check on it here.
			if ( !myLoginParameters.ContainsKey( "webserver" ) ||
					!mySessionParameters.ContainsKey( "auth.username" ) ||
					!myLoginParameters.ContainsKey( "cbid" ) ||
					!mySessionParameters.ContainsKey( "auth.key" ) )
			{
				return false;
			}

			DateTime startTime = DateTime.UtcNow;

			String _username = Uri.EscapeDataString( mySessionParameters[ "auth.username" ] );
			String _password = Uri.EscapeDataString( mySessionParameters[ "auth.key" ] );
			String _cbid = Uri.EscapeDataString( myLoginParameters[ "cbid" ] );
			// The session key is sent in the password field, together with action=read and the
			// VERSION2 version string.
			String workspaceString = postData( "action=read&username=" + _username + "&password=" + _password + "&cbid=" + _cbid + "&version=" + System.Uri.EscapeUriString( VERSION_PREFIX ) );

			logger.info( "Downloading user workspace in " + ( DateTime.UtcNow - startTime ).TotalMilliseconds + " milliseconds, total " + workspaceString.Length + " bytes." );

			// A successful reply is "ok:" followed by the payload; anything else, including
			// postData's "error:" text, is logged and gives false.
			if ( workspaceString.StartsWith( "ok:" ) )
			{
				workspaceString = workspaceString.Substring( 3 );
				try
				{
					// Example: "ok:#VERSION2;<base64>" is cut down to the Base64 text, which is
					// decoded, inflated and read as ASCII properties; text without the prefix is
					// loaded as properties directly.
					if ( workspaceString != null && workspaceString.StartsWith( VERSION_PREFIX ) )
					{
						logger.info( "Incoming workspace is VERSION2." );
						startTime = DateTime.UtcNow;
						byte[] binaryData = Convert.FromBase64String( workspaceString.Substring( VERSION_PREFIX.Length ) );
						String workspaceDecoded = Encoding.ASCII.GetString( ZipUtils.decompress( binaryData ) );
						double millis = ( DateTime.UtcNow - startTime ).TotalMilliseconds;
						startTime = DateTime.UtcNow;
						logger.info( "Decoding and decompressing " + workspaceString.Length + " characters in " + millis + " millis." );
						myWorkspace = new Dictionary<string, string>();
						myWorkspace.Load( workspaceDecoded.ToStream(), true );

						millis = ( DateTime.UtcNow - startTime ).TotalMilliseconds;
						logger.info( "Creating properties instance in " + millis + " millis." );

					}
					else
					{
						//Legacy workspace download
						myWorkspace = new Dictionary<string, string>();
						myWorkspace.Load( workspaceString.ToStream(), true );
					}
					return true;
				}
				catch ( Exception e )
				{
					// If decoding fails, the previous Workspace stays in place; if loading fails
					// after the new dictionary was assigned, Workspace holds whatever was read
					// before the error.
					logger.warn( "Error reading workspace: " + e?.ToString() );
					return false;
				}
			}
			else
			{
				logger.warn( "Error reading workspace: " + workspaceString );
				return false;
			}
		}
		#endregion persistence

		#endregion

		#region Private methods

		/// <summary>
		/// Reads login.&lt;key&gt;=&lt;value&gt; lines into a new dictionary, keeping everything
		/// after the first '=' as the value: "login.sess=a=1#b=2" gives key sess with value
		/// "a=1#b=2". Other lines are ignored, and a repeated key makes Add throw.
		/// </summary>
		private bool ParseLoginResponse( String response )
		{
			Dictionary<String, String> loginParams = new Dictionary<String, String>();

			StringReader reader = new StringReader( response );
			String currLine = null;
			while ( ( currLine = reader.ReadLine() ) != null )
			{
				//Read the login.keys= lines
				currLine = currLine.Trim();
				if ( currLine == "" )
					continue;
				if ( !currLine.StartsWith( "login." ) )
					continue;
				String[] keyValue = currLine.Split( new Char[] { '=' } );
				if ( keyValue.Length >= 2 )
					loginParams.Add( keyValue[ 0 ].Substring( "login.".Length ), currLine.Substring( keyValue[ 0 ].Length + 1 ) );
			}
			reader.Close();

			// Replaces the earlier login state even when the reply holds no login lines, so a
			// later CheckInitParams reports the missing keys.
			myLoginParameters = loginParams;
			myResponseParameters = response;

			if ( myLoginParameters.ContainsKey( "sess" ) )
			{
				//login.sess= Key=Value line
				mySessionString = myLoginParameters[ "sess" ];
				Dictionary<String, String> sessionParams = new Dictionary<String, String>();
				// Splits only at the first '=', so "auth.key=ab=" keeps the value "ab="; entries
				// that have no '=' are skipped.
				foreach ( String s in myLoginParameters[ "sess" ].Split( new char[] { '#' } ) )
				{
					String[] keyValue = s.Split( new Char[] { '=' } );
					if ( keyValue.Length >= 2 )
					{
						keyValue = new String[] { keyValue[ 0 ], String.Join( "=", keyValue.Skip( 1 ).ToArray() ) };
						sessionParams.Add( keyValue[ 0 ], keyValue[ 1 ] );
					}
				}

				// A key of ten characters or fewer gets auth.valid=true here; a longer key gets
				// auth.valid only when ParseInitParamsResponse copies in an INITKEY.
				if ( sessionParams.ContainsKey( "auth.key" ) && sessionParams[ "auth.key" ].Length <= 10 )
				{
					//Make this login appear as valid
					sessionParams[ "auth.valid" ] = "true";
				}

				// Mirrors cbid into the session, so SessionString carries it.
				if ( myLoginParameters.ContainsKey( "cbid" ) )
					sessionParams[ "auth.cbid" ] = myLoginParameters[ "cbid" ];

				mySessionParameters = sessionParams;
			}
			else
			{
				// Without sess the session is empty, and CheckInitParams will report the missing
				// username and key.
				mySessionParameters = new Dictionary<String, String>();
			}

			// The presence of ssoAttributes alone turns UseICESSO on, and its absence turns it
			// off, overriding what Connect set from its arguments.
			if ( myLoginParameters.ContainsKey( "ssoAttributes" ) )
			{
				UseICESSO = true;
				//login.ssoAttributes= tfa.* line
				Dictionary<String, String> ssoParams = new Dictionary<String, String>();
				foreach ( String s in myLoginParameters[ "ssoAttributes" ].Split(
						new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries ) )
				{
					// Only icetfa.* entries are kept, with the prefix removed; for example,
					// "icetfa.deviceId=abc" becomes deviceId=abc.
					if ( !s.StartsWith( "icetfa." ) ) continue;
					String[] keyValue = s.Split( new Char[] { '=' } );
					if ( keyValue.Length >= 2 )
						ssoParams.Add( keyValue[ 0 ].Substring( "icetfa.".Length ), s.Substring( keyValue[ 0 ].Length + 1 ) );
				}
				if ( ssoParams.ContainsKey( "deviceId" ) )
				{
					// Replaces the returned id with the merged '|' list, newest first, so
					// ICESSOAttributes holds the updated set of device ids.
					ssoParams[ "deviceId" ] = appendNewDeviceID( mySentDeviceIDs, ssoParams[ "deviceId" ] );
				}
				myICESSOAttributes = ssoParams;

				foreach ( var k in ssoParams.Keys )
				{
					logger.info( "  " + k + ": " + ssoParams[ k ] );
				}
			}
			else
			{
				UseICESSO = false;
				myICESSOAttributes = null;
			}

			return true;
		}

		private bool ParseInitParamsResponse( String response, bool isOverride )
		{
			// response must not be null; whitespace-only text is the one case that returns false,
			// and other bad data surfaces as an exception.
			if ( response.Trim() == "" )
				return false;
			// Packed form: the VERSION2 prefix plus Base64 of deflated ASCII properties text.
			if ( response.StartsWith( VERSION_PREFIX ) )
			{
				byte[] binaryData = Convert.FromBase64String( response.Substring( VERSION_PREFIX.Length ) );
				String response_decoded = Encoding.ASCII.GetString( ZipUtils.decompress( binaryData ) );

				myInitParameters = new Dictionary<String, String>();
				myInitParameters.Load( response_decoded.ToStream(), true );

				// The server's INITKEY becomes the session key and marks the session valid, except
				// when the text came from the local override file.
				if ( myInitParameters.ContainsKey( "INITKEY" ) && !isOverride )
				{
					mySessionParameters[ "auth.key" ] = myInitParameters[ "INITKEY" ];
					mySessionParameters[ "auth.valid" ] = "true";
				}

				// Falls back to the dictionary embedded in the assembly when the server's copy is
				// missing, empty or starts like an error payload, or when the versioned key is
				// absent; with AppPropsVersion "1.3", that key is flex.dictionaryversion.1.3.
				if ( !myInitParameters.ContainsKey( "flex.dictionary" ) ||
						String.IsNullOrEmpty( myInitParameters[ "flex.dictionary" ] ) ||
						myInitParameters[ "flex.dictionary" ].StartsWith( "{\"Error" ) ||
						myInitParameters[ "flex.dictionary" ].StartsWith( "<exception>" ) ||
						!myInitParameters.ContainsKey( "flex.dictionaryversion." + ZephyrLoginHandler.AppPropsVersion ) )
				{
					if ( myInitParameters.ContainsKey( "flex.dictionary" ) &&
							myInitParameters[ "flex.dictionary" ].StartsWith( "{\"Error" ) )
						logger.error( "Received error in flex.dictionary: " + myInitParameters[ "flex.dictionary" ] );

					if ( !myInitParameters.ContainsKey( "flex.dictionaryversion." + ZephyrLoginHandler.AppPropsVersion ) )
						logger.warn( "flex.dictionaryversion." + ZephyrLoginHandler.AppPropsVersion + " not found" );

					logger.warn( "Using built-in flex dictionary" );

					//initParams don't have flex.dictionary= so use the one already embedded in the assembly
					StreamReader SR = new StreamReader( Assembly.GetAssembly( typeof( ZephyrLoginHandler ) ).GetManifestResourceStream( "CommonUtility.flex.dictionary.txt" ) );
					String builtin_dictionary = SR.ReadToEnd();
					SR.Close();
					SR.Dispose();
					myInitParameters[ "flex.dictionary" ] = builtin_dictionary;
				}

				// Load additional initproperties data for user applications and merge with server properties
				string addn_initproperties = new StreamReader( Assembly.GetAssembly( typeof( ZephyrLoginHandler ) ).GetManifestResourceStream( "CommonUtility.additionalinitproperties.txt" ) ).ReadToEnd();

				// Additional initproperties do not override values already provided
				JavaProperties addnlInitParams = new JavaProperties();
				addnlInitParams.Load( addn_initproperties.ToStream() );

				foreach ( var key in addnlInitParams.Keys )
				{
					// if key is not existing in myInitParameters, add it
					if ( !myInitParameters.ContainsKey( key ) )
						myInitParameters[ key ] = addnlInitParams[ key ];
				}

				logger.info( "Loaded packed InitProps , length = " + response_decoded.Length );
			}
			else
			{
				// Plain properties text gets no INITKEY copy, no dictionary fallback and no merge
				// of additional properties.
				myInitParameters = new Dictionary<string, string>();
				myInitParameters.Load( response.ToStream(), true );
				logger.info( "Loaded unpacked InitProps , length = " + response.Length );
			}
			return true;
		}

		/// <summary>
		/// Merges a newly issued device id into the ids sent with Connect, newest first. For
		/// example, with "a|b" sent, a new "c" gives "c|a|b" and a new "a" leaves "a|b" as it was.
		/// An empty new value returns the sent list, and a new value that already holds several ids
		/// replaces the list.
		/// </summary>
		private String appendNewDeviceID( String prevDeviceIDs, String newDeviceID )
		{
			List<String> newDeviceIDValues = newDeviceID.Split( new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries ).ToList();
			if ( newDeviceIDValues.Count == 0 )
				return prevDeviceIDs ?? "";
			if ( newDeviceIDValues.Count > 1 )
				return newDeviceID;
			List<String> deviceIDValues = ( prevDeviceIDs ?? "" ).Split( new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries ).ToList();
			if ( !deviceIDValues.Contains( newDeviceIDValues[ 0 ] ) )
			{
				// When five or more ids are held, the one at index 4 is dropped before the insert:
				// "a|b|c|d|e" plus "f" gives "f|a|b|c|d".
				if ( deviceIDValues.Count >= 5 )
					deviceIDValues.RemoveAt( 4 );
				deviceIDValues.Insert( 0, newDeviceID );
			}
			return String.Join( "|", deviceIDValues );
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Rebuilt on every read from SessionParameters, so later additions such as auth.valid or
		/// an INITKEY show up here; it throws if no login has set the dictionary.
		/// </summary>
		public String SessionString
		{
			get
			{
				return String.Join( "#", mySessionParameters.Select( x => x.Key + "=" + x.Value ) );
			}
		}

		/// <summary>
		/// Ignores null or empty values and appends '/' when it is missing, so "host/app" is stored
		/// as "host/app/".
		/// </summary>
		public String ServerURL
		{
			get { return myServerURL; }
			set
			{
				if ( String.IsNullOrEmpty( value ) )
					return;
				myServerURL = value + ( value.EndsWith( "/" ) ? "" : "/" );
			}
		}

		/// <summary>
		/// The raw text of the last login reply, including the lines that were not login.*
		/// parameters.
		/// </summary>
		public String ResponseParameters
		{
			get { return myResponseParameters; }
		}

		/// <summary>
		/// These getters return the live dictionaries, so a caller's changes affect later requests;
		/// each one stays null until the step that fills it has run.
		/// </summary>
		public Dictionary<string, string> LoginParameters
		{
			get { return myLoginParameters; }
		}

		public Dictionary<string, string> SessionParameters
		{
			get { return mySessionParameters; }
		}

		public Dictionary<string, string> ICESSOAttributes
		{
			get { return myICESSOAttributes; }
		}

		public Dictionary<string, string> InitParameters
		{
			get { return myInitParameters; }
		}

		public Dictionary<string, string> Workspace
		{
			get { return myWorkspace; }
		}
		#endregion
	}
}
