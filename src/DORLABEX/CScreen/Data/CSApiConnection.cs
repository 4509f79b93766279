/*
 * Keeps a SOAP session with the Cscreen service open over a WCF BasicHttpBinding client and passes
 * its data to subscribers through events. A connect builds a client and starts an asynchronous
 * login, either by user name and password or by SSO token. If the reply holds a non-empty session
 * ID, a new client is built that carries that ID as the jsessionid cookie. A chain of calls, one
 * outstanding at a time, then fetches the underlyings for each type, then the strategies and, for
 * support users, the companies. CheckReady sets the status to Connected once every part has
 * arrived and starts a timer that polls market data every RefreshInterval milliseconds. Failures
 * set NotConnected and arm a one-shot reconnect timer that runs ConnectInternal again a minute
 * later; the callbacks share the current client, the request counter and the readiness flags, and
 * each new connect replaces them.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Net;
using CommonUtility;
using DORLABEX.CScreen.Data.CScreenAPI;
using DalleZo.Utility;
using RenviRio;
using System.Linq;
using System.Timers;
using System.ServiceModel.Channels;

namespace DORLABEX.CScreen.Data
{
    /// <summary>
    /// The status becomes Connected only in CheckReady, so consumers see Connected only after
    /// underlyings and strategies (and, for support users, companies) have been delivered through
    /// the events.
    /// </summary>
    public class CSApiConnection : IConnectionStatus, IQuoteBoardSupportUser
    {
        /// <summary>
        /// Milliseconds between market-data polls, because the value is handed straight to the
        /// refresh System.Timers.Timer; it applies until RefreshInterval is set.
        /// </summary>
        public const int DEFAULT_REFRESH_INTERVAL = 2000;
        /// <summary>
        /// Prepended to both status strings, so a Connected status reads "CS: Connected".
        /// </summary>
        public const string CS_CONNECTION_STATUS_PREFIX = "CS: ";
        public delegate void ProcessMarketDataDelegate(structures mdata);
        public delegate void ProcessStrategiesDelegate(strategy[] strats);
        public delegate void ProcessUnderlyingsDelegate(underlying[] unds);

        /// <summary>
        /// Only stores the credentials; nothing is sent until Connect() is called. A null SSO token
        /// makes ConnectInternal take the user name and password login path.
        /// </summary>
        public CSApiConnection(string address, string username, string password)
        {
            myAddress = address;
            myUsername = username;
            myPassword = password;
            mySSOToken = null;
            SetConnectionStatus(EConnectionStatus.NotConnected, "Not connected");
        }
        /// <summary>
        /// A non-empty token makes ConnectInternal use the SSO login. Unlike the other constructor,
        /// this one raises no status event; the status still starts as NotConnected from the field
        /// initializer.
        /// </summary>
        public CSApiConnection(string address, string ssoToken)
        {
            myAddress = address;
            myUsername = null;
            myPassword = null;
            mySSOToken = ssoToken;
        }
        public string Username
        {
            get { return myUsername; }
        }
        public string Password
        {
            get { return myPassword; }
        }
        public string SSOToken
        {
            get { return mySSOToken; }
        }

        /// <summary>
        /// Makes no status check of its own; RefreshMarketData returns at once while an earlier
        /// market-data request is still outstanding.
        /// </summary>
        public void Refresh()
        {
            RefreshMarketData();
        }


        /// <summary>
        /// Raised from CheckReady each time a connection round completes, with the support-user
        /// flag taken from the SSO login reply.
        /// </summary>
        public event Action<bool> SupportUserSet;
        /// <summary>
        /// Only the SSO login reply can set this, when companyCategory is specified and equals
        /// SupportUser; no shown code sets it back to false, so it stays true across reconnects.
        /// </summary>
        public bool IsSupportUser
        {
            get
            {
                return myAmISupportUser;
            }
        }


        /// <summary>
        /// Takes a company full name, which is a key of myCompanies, and subscribes with the mapped
        /// short name; for example, with {"X Full" -&gt; "XF"}, the input "X Full" sets myCompany
        /// to "XF". A blank or unknown name clears myCompany, so the resubscription only
        /// unsubscribes. The method returns true in every case.
        /// </summary>
        public bool SwitchToSupportCompany(string companyName)
        {
            logger.info("SwitchToSupportCompany, Company:" + (companyName ?? "<empty>"));
            if (string.IsNullOrWhiteSpace(companyName) || !myCompanies.ContainsKey(companyName))
            {
                myCompany = "";
                ResubscribeAsCompany();
                return true;
            }

            myCompany = myCompanies[companyName];
            ResubscribeAsCompany();
            return true;
        }

        /// <summary>
        /// Full names from the last non-empty getCompanies reply; the list is empty until that
        /// reply arrives.
        /// </summary>
        public List<string> SupportCompanies
        {
            get
            {
                return myCompanies.Keys.ToList();
            }
        }

        /// <summary>
        /// Does nothing unless Connected. Setting the current request number to 0 makes any reply
        /// to an earlier getMarketData request (those are numbered from 1) fail the match in
        /// OnGotMarketData, so it is dropped. Clearing the in-flight flag lets the next timer tick
        /// poll at once.
        /// </summary>
        private void ResubscribeAsCompany()
        {
            if (myConnectionStatus != EConnectionStatus.Connected)
                return;

            logger.info("UnsubscribeAllMarketData");

            myCSService.unsubscribeAllMarketDataRequest(new unsubscribeAllMarketData());
            myGettingMarketData = false;
            myCurrentMarketDataRequestNo = 0;

            // Raised before the new subscription so consumers drop rows that belonged to the
            // previous company.
            ClearExistingMarketData?.Invoke();

            // An empty company means the unsubscribe is the whole switch.
            if (string.IsNullOrEmpty(myCompany))
                return;

            logger.info("SubscribeForCompany, Company:" + (myCompany ?? "<empty>"));
            var tmpReq = new subscribeMarketDataForCompany
            {
                company = myCompany ?? ""
            };

            myCSService.subscribeMarketDataForCompanyRequest(tmpReq);
        }

        /// <summary>
        /// Connect to service after Object set by contructor or Connect(address, username, password)
        /// </summary>
        public void Connect()
        {
            // Restarts request numbering and reuses the stored address and credentials; the
            // overloads below do not reset the numbering.
            myNextRequestNo = 1;
            myShouldConnect = true;
            ConnectInternal();
        }

        private static RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(CSApiConnection));
        private int _numOfReconnection = 0;
        /// <summary>
        /// Tears down any previous client, builds a new one and begins the login. Success continues
        /// in OnLoginResult or OnLoginSSOResult on the async completion; every failure path here
        /// arms the reconnect timer.
        /// </summary>
        private void ConnectInternal()
        {
            // The counter belongs to this connection and restarts once it is connected; after
            // MAX_NUM_OF_RECONNECTION calls (five) without a connection, every later call returns
            // at once, including the timer-driven retries.
            _numOfReconnection++;
            if (_numOfReconnection > MAX_NUM_OF_RECONNECTION)
                return;

            if (!myShouldConnect)
                return;

            // Clearing the readiness flags and the session makes CheckReady wait for a complete
            // new round, not for data left from an earlier one.
            myGotUnderlyings = false;
            myGotStrategies = false;
            myGotCompanies = false;
            mySessionID = null;

            // Exceptions from tearing down the old client are swallowed, so a faulted channel
            // cannot stop the new connection attempt.
            if (myCSService != null)
            {
                try
                {
                    myCSService.Abort();
                    myCSService.Close();
                }
                catch
                {
                }
            }

            SetConnectionStatus(EConnectionStatus.Connecting, "Connecting");
            logger.info("Connecting to " + (myAddress ?? "<null>") + " as " + (myUsername ?? "<null>"));

            try
            {
                // Raises the default WCF quotas (64 KB messages) to 24 MB so that large replies
                // are not rejected.
                BasicHttpBinding b = new BasicHttpBinding();
                b.MaxReceivedMessageSize = 25165824; 	//24MB
                b.ReaderQuotas.MaxStringContentLength = 25165824;	//24MB
                EndpointAddress e = new EndpointAddress(myAddress);
                if (myAddress.Trim().ToLower().StartsWith("https://"))
                {
                    b.Security.Mode = BasicHttpSecurityMode.Transport;
                }
                myCSService = new Cscreen_PortTypeClient(b, e);
            }
            catch (Exception ex)
            {
                logger.error("Unable to connect to " + (myAddress ?? "<null>") + " as " +
                             (myUsername ?? "<null>") + ": " +
                             ex.Message);
                mySessionID = null;
                SetConnectionStatus(EConnectionStatus.NotConnected, "Error in service address");
                StartReconnectTimer();
                return;
            }

            try
            {
                // A null or empty token selects the password login. The request number goes in as
                // async state only for the debug log in the callback, and the post-increment
                // passes the current number before advancing it.
                if (string.IsNullOrEmpty(mySSOToken))
                {
                    login loginC = new login();
                    loginC.username = myUsername;
                    loginC.password = myPassword;
                    logger.debug("BeginLoginRequest #" + myNextRequestNo.ToString());
                    myCSService.BeginloginRequest(loginC, OnLoginResult, myNextRequestNo++);
                }
                else
                {
                    loginSSO loginC = new loginSSO();
                    loginC.ssoToken = mySSOToken;
                    logger.debug("BeginLoginSSORequest #" + myNextRequestNo.ToString());
                    myCSService.BeginloginSSORequest(loginC, OnLoginSSOResult, myNextRequestNo++);
                }
            }
            catch (Exception ex)
            {
                logger.error("BeginLoginRequest Error for " + (myAddress ?? "<null>") + " as " +
                             (myUsername ?? "<null>") + ": " + ex.Message);
                SetConnectionStatus(EConnectionStatus.NotConnected, "Not connected");
                StartReconnectTimer();
            }
        }

        /// <summary>
        /// Completion of the password login. A blank session ID means the server rejected the
        /// credentials. Otherwise a second client is built with AllowCookies, so that the session
        /// cookie goes with every later call, and GetUnderlyings starts the data chain.
        /// </summary>
        private void OnLoginResult(IAsyncResult res)
        {
            try
            {
                logger.debug("EndLoginRequest #" + res.AsyncState?.ToString());
                loginReply reply = myCSService.EndloginRequest(res);
                mySessionID = reply.sessionID;
                logger.debug("SessionID received");

                if (string.IsNullOrWhiteSpace(mySessionID))
                {
                    logger.error("EndLoginRequest Error for " + (myAddress ?? "<null>") + " as " +
                                 (myUsername ?? "<null>") + ": Wrong Username or Password");
                    SetConnectionStatus(EConnectionStatus.NotConnected, "Not connected");
                    StartReconnectTimer();
                    return;
                }

                try
                {
                    BasicHttpBinding b = new BasicHttpBinding();
                    b.AllowCookies = true;
                    b.MaxReceivedMessageSize = 25165824; 	//24MB
                    b.ReaderQuotas.MaxStringContentLength = 25165824;	//24MB
                    EndpointAddress e = new EndpointAddress(myAddress);
                    if (myAddress.Trim().ToLower().StartsWith("https://"))
                    {
                        b.Security.Mode = BasicHttpSecurityMode.Transport;
                    }
                    myCSService = new Cscreen_PortTypeClient(b, e);

                    // Null means the channel exposes no cookie container; the session then goes
                    // out as a header through SendSessionCookieAsHeader, which replaces
                    // myCSService again.
                    var x = myCSService.InnerChannel.GetProperty<IHttpCookieContainerManager>();

                    //Must create a cookie container,
                    if (x != null)
                        x.CookieContainer.Add(new Uri(myAddress), new Cookie("jsessionid", mySessionID));
                    else
                        SendSessionCookieAsHeader(b, e);

                    GetUnderlyings();
                }
                catch (Exception)
                {
                    // Failures while building the session client or starting the first data
                    // request end here; the session ID is kept, but the status drops to
                    // NotConnected.
                    SetConnectionStatus(EConnectionStatus.NotConnected, "Login error");
                    StartReconnectTimer();
                }
            }
            catch (Exception ex)
            {
                logger.error("EndLoginRequest Error for " + (myAddress ?? "<null>") + " as " +
                             (myUsername ?? "<null>") + ": " + ex.Message);
                mySessionID = null;
                SetConnectionStatus(EConnectionStatus.NotConnected, "Unable to login: " + ex.Message);
                StartReconnectTimer();
                return;
            }
        }

        /// <summary>
        /// Same flow as OnLoginResult, except that the reply can also mark this login as a support
        /// user. The flag is read before the session-ID check, so even a rejected token reply can
        /// set it.
        /// </summary>
        private void OnLoginSSOResult(IAsyncResult res)
        {
            try
            {
                logger.debug("EndLoginSSORequest #" + res.AsyncState?.ToString());
                loginSSOReply reply = myCSService.EndloginSSORequest(res);
                mySessionID = reply.sessionID;
                if (reply.companyCategorySpecified &&
                    reply.companyCategory == companyCategory.SupportUser)
                {
                    myAmISupportUser = true;
                }

                logger.debug("Cscreen SessionID received");

                if (string.IsNullOrWhiteSpace(mySessionID))
                {
                    logger.error("EndLoginSSORequest Error for " + (myAddress ?? "<null>") + ": Wrong Token");
                    SetConnectionStatus(EConnectionStatus.NotConnected, "Not connected");
                    StartReconnectTimer();
                    return;
                }

                try
                {
                    BasicHttpBinding b = new BasicHttpBinding();
                    b.AllowCookies = true;
                    b.MaxReceivedMessageSize = 25165824; 	//24MB
                    b.ReaderQuotas.MaxStringContentLength = 25165824;	//24MB
                    EndpointAddress e = new EndpointAddress(myAddress);
                    if (myAddress.Trim().ToLower().StartsWith("https://"))
                    {
                        b.Security.Mode = BasicHttpSecurityMode.Transport;
                    }
                    myCSService = new Cscreen_PortTypeClient(b, e);

                    var x = myCSService.InnerChannel.GetProperty<IHttpCookieContainerManager>();

                    //Must create a cookie container,
                    if (x != null)
                        x.CookieContainer.Add(new Uri(myAddress), new Cookie("jsessionid", mySessionID));
                    else
                        SendSessionCookieAsHeader(b, e);
                    GetUnderlyings();
                }
                catch (Exception ex)
                {
                    logger.error("EndLoginSSORequest Error for " + (myAddress ?? "<null>") + ": " + ex.Message);
                    SetConnectionStatus(EConnectionStatus.NotConnected, "Not connected");
                    StartReconnectTimer();
                }
            }
            catch (Exception ex)
            {
                logger.error("EndLoginSSORequest Error for " + (myAddress ?? "<null>") + ": " + ex.Message);
                mySessionID = null;
                SetConnectionStatus(EConnectionStatus.NotConnected, "Unable to SSO login: " + ex.Message);
                StartReconnectTimer();
                return;
            }
        }

        /// <summary>
        /// Replaces the stored credentials and clears the SSO token, so this connection uses the
        /// password login; request numbering continues from its current value.
        /// </summary>
        public void Connect(string address, string username, string password)
        {
            myShouldConnect = true;
            myAddress = address;
            myUsername = username;
            myPassword = password;
            mySSOToken = null;
            ConnectInternal();
        }

        /// <summary>
        /// Clears the user name and password and stores the token, so ConnectInternal takes the SSO
        /// path.
        /// </summary>
        public void Connect(string address, string ssoToken)
        {
            myShouldConnect = true;
            myAddress = address;
            myUsername = null;
            myPassword = null;
            mySSOToken = ssoToken;
            ConnectInternal();
        }

        /// <summary>
        /// Clearing myShouldConnect first makes any later ConnectInternal call return at once. A
        /// logout is sent only while Connected, and its errors are ignored; the NotConnected status
        /// is raised in every case.
        /// </summary>
        public void Disconnect()
        {
            myShouldConnect = false;
            StopRefresh();
            StopReconnectTimer();
            if (ConnectionStatus == EConnectionStatus.Connected)
            {
                logout logout = new logout();
                try
                {
                    myCSService.logoutRequest(logout);
                }
                catch
                {
                }
            }
            SetConnectionStatus(EConnectionStatus.NotConnected, "Not connected");
        }

        /// <summary>
        /// Raised once for each accepted reply, and only for the latest request number.
        /// </summary>
        public event ProcessMarketDataDelegate ProcessMarketData;
        /// <summary>
        /// Raised once per connection round with the underlyings of all types combined and
        /// renumbered from 1.
        /// </summary>
        public event ProcessUnderlyingsDelegate ProcessUnderlyings;
        /// <summary>
        /// Receives reply.strategy as it arrives, which may be null.
        /// </summary>
        public event ProcessStrategiesDelegate ProcessStrategies;
        /// <summary>
        /// Raised by ResubscribeAsCompany before it unsubscribes and resubscribes for a company.
        /// </summary>
        public event Action ClearExistingMarketData;

        #region refresh
        /// <summary>
        /// Milliseconds. Setting it while a refresh timer exists changes that timer at once;
        /// otherwise the value is used by the next StartRefresh.
        /// </summary>
        public int RefreshInterval
        {
            get
            {
                return myRefreshInterval;
            }
            set
            {
                myRefreshInterval = value;
                if (myRefreshTimer != null)
                {
                    myRefreshTimer.Interval = myRefreshInterval;
                }
            }
        }

        /// <summary>
        /// Reposts itself so that timer creation happens on the posting thread. Elapsed events are
        /// marshalled through the same SynchronizingObject. Any previous timer is replaced, so at
        /// most one refresh timer is running.
        /// </summary>
        private void StartRefresh()
        {
            if (!MessageQueuePoster.IsPostingThread)
            {
                MessageQueuePoster.PostAction(StartRefresh);
                return;
            }

            StopRefresh();

            myRefreshTimer = new Timer(myRefreshInterval);
            myRefreshTimer.SynchronizingObject = MessageQueuePoster.SynchronizingObject;
            myRefreshTimer.Elapsed += MyRefreshTimer_Elapsed;
            myRefreshTimer.AutoReset = true;
            myRefreshTimer.Enabled = true;

            // CheckReady sets Connected before it calls this method, so the first poll runs at
            // once instead of after a full interval.
            if (ConnectionStatus == EConnectionStatus.Connected)
                RefreshMarketData();
        }

        private void StopRefresh()
        {
            if (myRefreshTimer != null)
            {
                myRefreshTimer.Stop();
                myRefreshTimer.Close();
                myRefreshTimer = null;
            }
        }



        /// <summary>
        /// One-shot, 1*60*1000 = 60000 ms. Each failure replaces the pending timer, so a burst of
        /// failures leads to a single retry one minute after the last failure.
        /// </summary>
        private void StartReconnectTimer()
        {
            StopReconnectTimer();

            myReconnectTimer = new Timer(1 * 60 * 1000);
            myReconnectTimer.SynchronizingObject = MessageQueuePoster.SynchronizingObject;
            myReconnectTimer.Elapsed += MyReconnectTimer_Elapsed;
            myReconnectTimer.AutoReset = false;
            myReconnectTimer.Enabled = true;
        }

        private void StopReconnectTimer()
        {
            if (myReconnectTimer != null)
            {
                myReconnectTimer.Stop();
                myReconnectTimer.Close();
                myReconnectTimer = null;
            }
        }

        /// <summary>
        /// Retries only while NotConnected. ConnectInternal still counts the attempt and stops
        /// after MAX_NUM_OF_RECONNECTION attempts.
        /// </summary>
        private void MyReconnectTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (ConnectionStatus == EConnectionStatus.NotConnected)
            {
                ConnectInternal();
            }
        }

        /// <summary>
        /// The timer keeps running while disconnected; ticks are simply skipped until the status is
        /// Connected again.
        /// </summary>
        private void MyRefreshTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (ConnectionStatus == EConnectionStatus.Connected)
                RefreshMarketData();
        }

        /// <summary>
        /// The in-flight flag is cleared first, so a failed reply does not block the next poll. A
        /// FaultException (an error returned by the server) disconnects at once. Other exceptions
        /// are tolerated up to a limit: failures 1 to 3 raise the count from 0 to 3, and the fourth
        /// consecutive failure finds 3, resets both counters and goes NotConnected.
        /// </summary>
        private void OnGotMarketData(IAsyncResult res)
        {
            myGettingMarketData = false;
            try
            {
                logger.trace("EndGetMarketData  #" + res.AsyncState?.ToString());
                structures reply = myCSService.EndgetMarketDataRequest(res);
                // The failure count resets on any successful End, before the stale check, so a
                // stale reply also counts as a success.
                myOnGotMDRetryCount = 0;

                // The async state is the int request number from RefreshMarketData; a reply whose
                // number differs from the latest request, such as one answered after
                // ResubscribeAsCompany set the number to 0, is dropped.
                if ((int)res.AsyncState != myCurrentMarketDataRequestNo)
                {
                    logger.debug("Ignoring MarketData #" + res.AsyncState?.ToString());
                    return;
                }

                if (reply.structure == null)
                    logger.trace("GetMarketData retrieved no structures");
                else
                logger.debug("GetMarketData retrieved " + (reply.structure == null ? "no" : reply.structure.Length.ToString()) + " structures");

                ProcessMarketData?.Invoke(reply);
            }
            catch (FaultException ex)
            {
                logger.error("EndGetMarketData #" + res.AsyncState?.ToString(), ex);
                SetConnectionStatus(EConnectionStatus.NotConnected, "Not connected: " + ex.Code?.ToString() + ", " + ex.Message);
                StartReconnectTimer();
                return;
            }
            catch (Exception ex)
            {
                logger.error("EndGetMarketData exception:", ex);
                // The lock keeps the read, increment and reset of the two market-data counters
                // together when callbacks run on different threads.
                lock (lockObj)
                {
                    int count = myOnGotMDRetryCount;
                    if (count < 3)
                    {
                        myOnGotMDRetryCount++;
                    }
                    else
                    {
                        myOnGotMDRetryCount = myGetMDRetryCount = 0;
                        logger.error("EndGetMarketData", ex);
                        SetConnectionStatus(EConnectionStatus.NotConnected, "Not connected: " + ex.Message);
                        StartReconnectTimer();
                    }
                }
            }
        }

        /// <summary>
        /// Null before a login reply or after a failed login; the initial field value is empty.
        /// </summary>
        public string SessionID
        {
            get
            {
                return mySessionID;
            }
        }
        #endregion refresh

        /// <summary>
        /// Makes a synchronous login with a default-constructed client, so the endpoint comes from
        /// the WCF configuration. Returns true only for a non-empty session ID; any exception gives
        /// false.
        /// </summary>
        public static bool TestConnectionParams(string address, string username, string password)
        {
            Cscreen_PortTypeClient cs = new Cscreen_PortTypeClient();

            string sessionID = null;
            try
            {
                login loginC = new login();
                loginC.username = username;
                loginC.password = password;
                var reply = cs.loginRequest(loginC);
                sessionID = reply.sessionID;
            }
            catch
            {
                sessionID = null;
            }

            return !string.IsNullOrEmpty(sessionID);
        }

        /// <summary>
        /// A new client is built on every connect and every login, so any reference a caller keeps
        /// goes stale after the next reconnect.
        /// </summary>
        public Cscreen_PortTypeClient CSService
        {
            get
            {
                return myCSService;
            }
        }

        /// <summary>Mono's WCF channel has no cookie container: the session cookie goes out as a header of each request.</summary>
        private void SendSessionCookieAsHeader(BasicHttpBinding b, EndpointAddress e)
        {
            // The new client is built because binding settings take effect only when a client is
            // constructed; with cookies off, the header set on the next line is the only place the
            // session travels.
            b.AllowCookies = false;
            myCSService = new Cscreen_PortTypeClient(b, e);
            // Header value in cookie syntax, for example "jsessionid=" followed by the session ID.
            myCSService.Endpoint.Behaviors.Add(new SessionCookieHeader("jsessionid=" + mySessionID));
        }

        /// <summary>
        /// The underlying lists, then the strategies, then (support users) the companies, one request at a time:
        /// Mono's WCF client proxy lets one asynchronous call be outstanding (a second End waits for a Begin
        /// that never comes), so each request is sent once the last has answered.
        /// </summary>
        private void GetUnderlyings(bool next = false)
        {
            // A fresh round (next = false) discards the arrays collected so far and expects every
            // type again; the retry path in OnGotUnderlyingList also starts a fresh round.
            if (!next)
            {
                myReceivedUnderlyings = new List<underlying[]>();
                myTypesToReceive = new HashSet<underlyingType>(myUnderlyingTypes);
            }

            try
            {
                //Start receiving for the next type
                foreach (var aType in myUnderlyingTypes.Where(myTypesToReceive.Contains).Take(1))
                {
                    // Take(1) sends only the first pending type, in myUnderlyingTypes order; the
                    // callback asks for the next one.
                    getUnderlyingList getUnderlyingList = new getUnderlyingList();
                    getUnderlyingList.type = aType;
                    getUnderlyingList.typeSpecified = true;

                    // The type goes in as async state so the callback knows which type to mark as
                    // received.
                    myCSService.BegingetUnderlyingListRequest(getUnderlyingList, OnGotUnderlyingList, aType);

                    logger.debug("BeginGetUnderlyingList for " + aType.ToString());
                }
            }
            catch (Exception ex)
            {
                //An exception was encountered, so log the error, give up and try to reconnect in one minute (see timer)
                logger.error("BeginGetUnderlyingList", ex);
                SetConnectionStatus(EConnectionStatus.NotConnected, "Not connected");
                StartReconnectTimer();
            }
        }

        /// <summary>
        /// Each reply stores its array (a null array counts as received but empty) and asks for the
        /// next type. After the last type, the arrays are joined and every underlyingNo is
        /// overwritten in order: for example, replies of 3 and 2 rows become numbers 1-3 and 4-5.
        /// Then the strategies are requested.
        /// </summary>
        private void OnGotUnderlyingList(IAsyncResult res)
        {
            try
            {
                underlyingListOutput reply = myCSService.EndgetUnderlyingListRequest(res);

                logger.debug("EndGetUnderlyingList for " + res.AsyncState?.ToString());
                myRetryCount = 0;
                if (reply.underlying != null)
                    myReceivedUnderlyings.Add(reply.underlying);

                if (myTypesToReceive.Contains((underlyingType)res.AsyncState))
                    myTypesToReceive.Remove((underlyingType)res.AsyncState);

                if (myTypesToReceive.Count > 0)
                {
                    GetUnderlyings(true);
                    return;
                }

                List<underlying> underlyingList = new List<underlying>();
                int i = 1;
                foreach (var row in myReceivedUnderlyings)
                {
                    foreach (var und in row)
                    {
                        und.underlyingNo = i++;
                        underlyingList.Add(und);
                    }
                }

                ProcessUnderlyings?.Invoke(underlyingList.ToArray());
                myGotUnderlyings = true;
                GetStrategies();
            }
            catch (FaultException ex)
            {
                logger.error("EndGetUnderlyingList", ex);
                SetConnectionStatus(EConnectionStatus.NotConnected, "Not connected");
                StartReconnectTimer();
            }
            catch (Exception ex)
            {
                logger.error("EndGetUnderlyingList", ex);
                // myRetryCount is shared with the strategy and company steps and resets on each
                // success; a fourth consecutive non-fault failure arms the reconnect timer.
                if (myRetryCount < 3)
                {
                    myRetryCount++;
                    GetUnderlyings();
                }
                else
                {
                    SetConnectionStatus(EConnectionStatus.NotConnected, "Not connected");
                    StartReconnectTimer();
                }
            }
        }

        /// <summary>
        /// Called only from OnGotStrategyList, after the strategies have arrived, so only one call
        /// is outstanding at a time.
        /// </summary>
        private void GetCompanies()
        {
            //Get Companies from Cscreen asynchronously
            try
            {
                getCompanies getCompanies = new getCompanies();
                myCSService.BegingetCompanies(getCompanies, OnGotCompaniesList, this);
            }
            catch (Exception ex)
            {
                //An exception was encountered, so log the error, give up and try to reconnect in one minute (see timer)
                logger.error("BeginGetCompanies", ex);
                SetConnectionStatus(EConnectionStatus.NotConnected, "Not connected");
                StartReconnectTimer();
            }
        }

        /// <summary>
        /// Maps full name to short name, and a later row with the same full name overwrites an
        /// earlier one. A null or empty list keeps the previous map, yet still marks the companies
        /// as received, so CheckReady can finish.
        /// </summary>
        private void OnGotCompaniesList(IAsyncResult res)
        {
            try
            {
                companies Companies = myCSService.EndgetCompanies(res);

                logger.debug("EndGetCompanies");

                myRetryCount = 0;
                if (Companies.company != null && Companies.company.Length > 0)
                {
                    myCompanies = new Dictionary<string, string>();
                    foreach (var aRow in Companies.company)
                    {
                        myCompanies[aRow.fullName] = aRow.shortName;
                    }
                }
                myGotCompanies = true;
                CheckReady();
            }
            catch (FaultException ex)
            {
                logger.error("EndGetCompanies", ex);
                SetConnectionStatus(EConnectionStatus.NotConnected, "Not connected");
                StartReconnectTimer();
            }
            catch (Exception ex)
            {
                logger.error("EndGetCompanies", ex);
                if (myRetryCount < 3)
                {
                    myRetryCount++;
                    GetCompanies();
                }
                else
                {
                    SetConnectionStatus(EConnectionStatus.NotConnected, "Not connected");
                    StartReconnectTimer();
                }
            }
        }

        /// <summary>
        /// One counter numbers the login, strategy and market-data requests; only the market-data
        /// number is checked against replies.
        /// </summary>
        private int myNextRequestNo = 1;
        /// <summary>
        /// Number of the latest market-data request; 0 means no reply is expected, so every reply
        /// is ignored.
        /// </summary>
        private int myCurrentMarketDataRequestNo = 0;

        /// <summary>
        /// Allows only one market-data request at a time. Failures to begin the call use their own
        /// counter, and the fourth consecutive failure disconnects just as in OnGotMarketData.
        /// </summary>
        private void RefreshMarketData()
        {
            if (myGettingMarketData)
                return;

            //Cscreen getMarketData members
            getMarketData dataInputs = new getMarketData();
            // With underlyingTypeSpecified false, the XmlSerializer omits the type element, so the
            // request has no type filter.
            dataInputs.underlyingTypeSpecified = false;

            try
            {
                logger.trace("BeginGetMarketData #" + myNextRequestNo.ToString());
                myCurrentMarketDataRequestNo = myNextRequestNo;
                // Set before the call too: the reply can come (and clear it) before Begin returns.
                myGettingMarketData = true;

                myCSService.BegingetMarketDataRequest(dataInputs, OnGotMarketData, myNextRequestNo++);
                // Reset only when Begin returns without throwing.
                myGetMDRetryCount = 0;
            }
            catch (Exception ex)
            {
                myGettingMarketData = false;
                logger.error("BeginRefreshMarketData", ex);
                lock (lockObj)
                {
                    int count = myGetMDRetryCount;
                    if (count < 3)
                    {
                        myGetMDRetryCount++;
                    }
                    else
                    {
                        myOnGotMDRetryCount = myGetMDRetryCount = 0;
                        SetConnectionStatus(EConnectionStatus.NotConnected, "Not connected");
                        StartReconnectTimer();
                    }
                }
            }
        }

        /// <summary>
        /// Starts only after every underlying type has been received.
        /// </summary>
        private void GetStrategies()
        {
            getStrategyList dataInputs = new getStrategyList();

            //Get Strategies from Cscreen asynchronously
            try
            {
                logger.debug("BeginGetStrategyList #" + myNextRequestNo.ToString());
                myCSService.BegingetStrategyListRequest(dataInputs, OnGotStrategyList, myNextRequestNo++);
            }
            catch (Exception ex)
            {
                //An exception was encountered, so log the error, give up and try to reconnect in one minute (see timer)
                logger.error("BeginGetStrategyList", ex);
                SetConnectionStatus(EConnectionStatus.NotConnected, "Not connected");
                StartReconnectTimer();
            }
        }

        /// <summary>
        /// For support users, the companies request goes out here and CheckReady returns early
        /// until OnGotCompaniesList runs; for other users, this CheckReady completes the
        /// connection.
        /// </summary>
        private void OnGotStrategyList(IAsyncResult res)
        {
            try
            {
                strategyList reply = myCSService.EndgetStrategyListRequest(res);

                logger.debug("EndGetStrategyList #" + res.AsyncState?.ToString());
                myRetryCount = 0;
                ProcessStrategies?.Invoke(reply.strategy);
                myGotStrategies = true;
                if (myAmISupportUser)
                    GetCompanies();
                CheckReady();
            }
            catch (FaultException ex)
            {
                logger.error("EndGetUnderlyingList", ex);
                SetConnectionStatus(EConnectionStatus.NotConnected, "Not connected");
                StartReconnectTimer();
            }
            catch (Exception)
            {
                // Non-fault failures retry the strategy request up to three times, using the
                // shared myRetryCount, before disconnecting.
                if (myRetryCount < 3)
                {
                    myRetryCount++;
                    GetStrategies();
                }
                else
                {
                    SetConnectionStatus(EConnectionStatus.NotConnected, "Not connected");
                    StartReconnectTimer();
                }
            }
        }

        /// <summary>
        /// Each condition must hold in turn: a session, underlyings and strategies, and companies
        /// when the user is a support user. The Connected check stops a late duplicate callback
        /// from restarting the refresh timer. The status is set before StartRefresh so that its
        /// immediate poll sees Connected.
        /// </summary>
        private void CheckReady()
        {
            if (string.IsNullOrEmpty(mySessionID))
                return;

            if (!myGotUnderlyings || !myGotStrategies)
                return;

            if (myAmISupportUser && !myGotCompanies)
                return;

            if (ConnectionStatus == EConnectionStatus.Connected)
                return;

            // Resetting the counter here gives the next loss of connection a full set of reconnect
            // attempts.
            _numOfReconnection = 0;
            SetConnectionStatus(EConnectionStatus.Connected, "Connected");

            SupportUserSet?.Invoke(myAmISupportUser);

            StartRefresh();

            logger.info("Got all needed Cscreen info, ready to get data");
        }

        /// <summary>
        /// Company full name to short name; SwitchToSupportCompany looks names up here.
        /// </summary>
        private Dictionary<string, string> myCompanies = new Dictionary<string, string>();

        public event ConnectionStatusChangedEvent ConnectionStatusChanged;

        private void FireConnectionStatusChanged()
        {
            if (ConnectionStatusChanged != null)
                ConnectionStatusChanged(this, ConnectionStatus);
        }

       
        /// <summary>
        /// Raises the event on every call, even when the status is unchanged, on whatever thread
        /// made the change.
        /// </summary>
        private void SetConnectionStatus(EConnectionStatus status, string statusDescription)
        {
            myConnectionStatus = status;
            myConnectionStatusDescription = statusDescription;

            FireConnectionStatusChanged();
        }

        public EConnectionStatus ConnectionStatus
        {
            get
            {
                return myConnectionStatus;
            }
        }

        public string ConnectionStatusString
        {
            get
            {
                return CS_CONNECTION_STATUS_PREFIX + myConnectionStatus.ToString();
            }
        }

        public string ConnectionStatusDescription
        {
            get
            {
                return CS_CONNECTION_STATUS_PREFIX + myConnectionStatusDescription;
            }
        }

        private int myRefreshInterval = DEFAULT_REFRESH_INTERVAL;

        /// <summary>
        /// Every value of underlyingType, in the order Enum.GetValues returns them (by numeric
        /// value); this order sets the order of the underlying requests.
        /// </summary>
        private ICollection<underlyingType> myUnderlyingTypes = Enum.GetValues(typeof(underlyingType)).Cast<underlyingType>().ToList();

        /// <summary>
        /// Arrays collected during the current underlying round, one per non-null reply.
        /// </summary>
        private List<underlying[]> myReceivedUnderlyings = null;

        /// <summary>
        /// Types not yet answered in the current round; the round ends when this set is empty.
        /// </summary>
        private HashSet<underlyingType> myTypesToReceive = null;

        /// <summary>
        /// Guards myGetMDRetryCount and myOnGotMDRetryCount in the market-data failure paths.
        /// </summary>
        private object lockObj = new object();

        volatile int myGetMDRetryCount = 0;
        volatile int myOnGotMDRetryCount = 0;
        volatile bool myGettingMarketData = false;
        /// <summary>
        /// Shared by the underlying, strategy and company steps; it is not locked.
        /// </summary>
        int myRetryCount = 0;
        const int MAX_NUM_OF_RECONNECTION = 5;

        private Timer myRefreshTimer = null;
        private Timer myReconnectTimer = null;

        /// <summary>
        /// Set by each Connect and cleared by Disconnect; ConnectInternal returns while it is
        /// false.
        /// </summary>
        bool myShouldConnect = false;
        bool myGotUnderlyings = false;
        bool myGotStrategies = false;
        bool myGotCompanies = false;
        string myAddress = null;
        string myUsername = null;
        string myPassword = null;
        string mySSOToken = null;

        string mySessionID = string.Empty;
        EConnectionStatus myConnectionStatus = EConnectionStatus.NotConnected;
        string myConnectionStatusDescription = string.Empty;
        Cscreen_PortTypeClient myCSService = null;


        bool myAmISupportUser = false;
        /// <summary>
        /// Short name used for the company subscription; null or empty means no company
        /// subscription.
        /// </summary>
        string myCompany = null;
    }
}
