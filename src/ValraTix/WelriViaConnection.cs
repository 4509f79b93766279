/*
 * Manages a session with the DataDirect web service through a WCF client and publishes the
 * connection status. Connect builds the client on first use from the stored address, then requests
 * an access token that other code reads through Token; Disconnect logs that token out. Every
 * status change goes through SetConnectionStatus, which moves the update onto the
 * MessageQueuePoster thread before raising ConnectionStatusChanged.
 */
using System;
using System.ServiceModel;
using CommonUtility;
using RenviRio;
using DalleZo.Utility;

namespace ValraTix
{
    public class WelriViaConnection : IConnectionStatus
    {
        protected internal static readonly RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(WelriViaConnection));

        /// <summary>
        /// Set by the constructor and replaced by the four-argument Connect.
        /// </summary>
        private string myAddress, myUsername, myPassword, myClientID;

        public bool IsConnected { get; private set; }
        /// <summary>
        /// Becomes null after a failed connect or after Disconnect; it is empty only before the
        /// first Connect.
        /// </summary>
        private string myToken = "";

        private EConnectionStatus myConnectionStatus=EConnectionStatus.NotConnected;
        private string myConnectionStatusDescription="";

        private DorriRo.DataDirectServiceClient myDDService;

        public WelriViaConnection(string address, string username, string password, string ClientID)
        {
            this.myAddress = address;
            this.myUsername = username;
            this.myPassword = password;
            this.myClientID = ClientID;
        }

        /// <summary>
        /// Creates the service client once per address. Later calls reuse it and only fetch a new token.
        /// On failure the token becomes null and the status changes to ERROR, INVALID_LOGIN or
        /// DISCONNECTED.
        /// </summary>
        public void Connect()
        {
            logger.trace("Connecting to " + myAddress + " as " + myUsername + "@" + myClientID);

            if (myDDService == null)
            {
                try
                {
                    BasicHttpBinding binding = new BasicHttpBinding();
                    // 2097152 bytes is 2 MiB, applied to both the message size and the string
                    // content quota so large responses are accepted.
                    binding.MaxReceivedMessageSize = 2097152;
                    binding.ReaderQuotas.MaxStringContentLength = 2097152;
                    EndpointAddress endpoint = new EndpointAddress(myAddress);
                    // Transport security is enabled only for an https address; any other address
                    // keeps the binding's default security mode.
                    if (myAddress.Trim().ToLower().StartsWith("https://"))
                    {
                        binding.Security.Mode = BasicHttpSecurityMode.Transport;
                    }

                    myDDService = new DorriRo.DataDirectServiceClient(binding, endpoint);
                }
                catch (Exception ex)
                {
                    logger.error("Unable to connect to " + myAddress + " as " + myUsername + "@" + myClientID + ": " + ex.Message, (Exception)null);
                    // If building the client failed, myDDService stays null, so the next Connect
                    // tries to build it again.
                    myToken = null;
                    SetConnectionStatus(EConnectionStatus.Error, "Error in service address");
                    return;
                }
            }

            try
            {
                // Reconnecting with an existing client renews only the token.
                myToken = myDDService.getAccessTokenForAccount(myUsername, myPassword, myClientID);
            }
            catch (Exception ex)
            {
                logger.error("getAccessTokenForAccount for " + myAddress + " as " + myUsername + "@" + myClientID + ": " + ex.Message, (Exception)null);
                myToken = null;
                // The bad-credentials status is chosen only when the exception message is exactly
                // "Invalid Credentials"; every other failure reports NotConnected.
                SetConnectionStatus(ex.Message == "Invalid Credentials" ? EConnectionStatus.NotConnectedBadCredentials :
                    EConnectionStatus.NotConnected, "Unable to login");
                return;
            }

            logger.trace("Connected");
            SetConnectionStatus(EConnectionStatus.Connected, "Connected");
        }

        public void Connect(string address, string username, string password, string ClientID)
        {
            // A changed address discards the client, so Connect builds one for the new endpoint;
            // the same address keeps the current client.
            if (address != myAddress)
            {
                myDDService = null;
            }
            myAddress = address;
            myUsername = username;
            myPassword = password;
            myClientID = ClientID;
            Connect();
        }

        public void Disconnect()
        {
            // Logout is sent only when a token exists, but the status is reset to NotConnected
            // either way.
            if (!string.IsNullOrEmpty(myToken))
            {
                myDDService.logout(myToken);
            }

            myToken = null;

            SetConnectionStatus(EConnectionStatus.NotConnected, "Disconnected");
        }


        public string Token
        {
            get { return myToken; }
        }

        public static bool TestConnectionParams(string address, string username, string password, string clientID)
        {
            // The parameterless client takes its endpoint and binding from the application
            // configuration, and any exception counts as a failed test.
            DorriRo.DataDirectServiceClient ddService = new DorriRo.DataDirectServiceClient();
            string token = null;
            try
            {
                token = ddService.getAccessTokenForAccount(username, password, clientID);
            }
            catch
            {
                token = null;
            }

            return !string.IsNullOrEmpty(token);
        }

        public DorriRo.DataDirectServiceClient DDService { get { return myDDService; } }

        public event ConnectionStatusChangedEvent ConnectionStatusChanged;
        private void FireConnectionStatusChanged()
        {
            if (ConnectionStatusChanged != null)
            {
                ConnectionStatusChanged(this, ConnectionStatus);
            }
        }
        private void SetConnectionStatus(EConnectionStatus status, string statusDescription)
        {
            // Off the posting thread it posts itself with the same arguments and returns at once.
            // The fields and IsConnected therefore change later, and code that reads them right
            // after Connect may still see the old status.
            if (!MessageQueuePoster.IsPostingThread)
            {
                MessageQueuePoster.Post(new Action<EConnectionStatus, string>(SetConnectionStatus), new object[] { status, statusDescription });
            }
            else
            {
                myConnectionStatus = status;
                IsConnected = status == EConnectionStatus.Connected;
                myConnectionStatusDescription = statusDescription;
                FireConnectionStatusChanged();
            }
        }

        public EConnectionStatus ConnectionStatus { get { return myConnectionStatus; } }

        public string ConnectionStatusString { get { return myConnectionStatus.ToString(); } }

        public string ConnectionStatusDescription
        {
            get
            {
                // The description may only be read on the posting thread, where
                // SetConnectionStatus writes it.
                Param.Check(MessageQueuePoster.IsPostingThread);
                return myConnectionStatusDescription;
            }
        }
    }
}
