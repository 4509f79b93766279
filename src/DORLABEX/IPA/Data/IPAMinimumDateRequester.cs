/*
 * Keeps MinDate up to date from a service date endpoint. Each send issues an authorized GET, and
 * the completion handler reads the "date" key from the JSON reply, stores the new value and raises
 * MinDateChanged only when the value changes. Sends start once from the constructor, again each
 * time the connection status becomes Connected, and every hour from a timer. Dispose detaches the
 * status handler and stops the timer.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Timers;

namespace DORLABEX.IPA.Data
{
    public class IPAMinimumDateRequester
    {
        public IIPAConnectionStatus ConnectionStatus;
        public CommonUtility.ProxySettings ProxySettings;
        public DateTime MinDate { get; private set; } = UtilityMiscellaneous.GetDefaultMinDate();
        /// <summary>
        /// Raised from the download completion handler, so subscribers run on that callback's
        /// thread.
        /// </summary>
        public event Action MinDateChanged;

        /// <summary>
        /// Holds the client of the most recent send; it is replaced every time SendMinDateRequest
        /// runs.
        /// </summary>
        private WebClient myWebClient;
        private string myToken;
        private Timer myTimer;

        public IPAMinimumDateRequester(string address, string token, IIPAConnectionStatus connStatus, CommonUtility.ProxySettings proxySettings)
        {
            // The suffix is appended as is, so an address ending in "/" yields a double slash
            // before "openapi".
            this.Address = address + "/openapi/date?type=PREVIOUS-MONTH-END";
            this.Token = token;

            // watch for connect/disconnect changes
            ConnectionStatus = connStatus;
            if (ConnectionStatus != null)
            {
                ConnectionStatus.ConnectionStatusChanged += ConnectionStatus_ConnectionStatusChanged;
            }

            this.ProxySettings = proxySettings;

            MinDate = UtilityMiscellaneous.GetDefaultMinDate();

            // retrieve initial minimum date
            SendMinDateRequest();

            // create a timer for future minimum date updates
            myTimer = new Timer(1000 * 60 * 60); // elapse every 60 minutes
            // 1000 * 60 * 60 = 3,600,000 ms, one hour; AutoReset makes it repeat until Dispose
            // stops it.
            myTimer.Elapsed += new ElapsedEventHandler(OnUpdateTimer_Elapsed);
            myTimer.AutoReset = true;
            myTimer.Enabled = true;
        }

        public void Dispose()
        {
            if (ConnectionStatus != null)
            {
                ConnectionStatus.ConnectionStatusChanged -= ConnectionStatus_ConnectionStatusChanged;
            }
            // Clearing the field makes a second Dispose skip the timer cleanup.
            if (myTimer != null)
            {
                myTimer.Stop();
                myTimer.Close();
                myTimer.Elapsed -= new ElapsedEventHandler(OnUpdateTimer_Elapsed);
                myTimer = null;
            }
        }

        private void ConnectionStatus_ConnectionStatusChanged(CommonUtility.IConnectionStatus source, CommonUtility.EConnectionStatus status)
        {
            // Only a change to Connected triggers a fetch; disconnects are ignored here, and the
            // hourly timer keeps running.
            if (status == CommonUtility.EConnectionStatus.Connected)
                SendMinDateRequest();
        }

        /// <summary>
        /// Nothing is sent when the token is blank, or when a status object exists and is not
        /// Connected.
        /// </summary>
        public void SendMinDateRequest()
        {
            if (string.IsNullOrWhiteSpace(this.Token))
                return;

            // Without a status to watch the request is sent, as IPADataRequester does.
            if(ConnectionStatus != null && ConnectionStatus.ConnectionStatus != CommonUtility.EConnectionStatus.Connected)
                return;

            myWebClient = new WebClient();

            if (this.ProxySettings != null)
            {
                myWebClient.Proxy = this.ProxySettings.CreateProxy();
            }

            Uri serviceURI = new Uri(this.Address);

            myWebClient.Headers[HttpRequestHeader.ContentType] = "application/json";
            myWebClient.Headers[HttpRequestHeader.Accept] = "application/json";
            myWebClient.Headers[HttpRequestHeader.Authorization] = "Bearer " + this.Token;
            myWebClient.DownloadStringCompleted += WebClient_DownloadStringCompleted;
            // With no synchronization context, the completion event runs on a pool thread instead
            // of being posted back to the calling thread's context.
            System.ComponentModel.AsyncOperationManager.SynchronizationContext = null;
            myWebClient.DownloadStringAsync(serviceURI);
        }

        private void WebClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // Starting from the current value means a failed request, a missing "date" key, a date
            // that fails to parse or bad JSON leaves MinDate and its event untouched.
            DateTime newDate = MinDate;

            if (e.Error == null)
            {
                try
                {
                    object val;
                    // A reply that is not a JSON object casts to null, and the TryGetValue call
                    // then throws into the empty catch, keeping the old date.
                    var reply = fastJSON.JSON.Instance.Parse(e.Result) as Dictionary<string, object>;
                    if (reply.TryGetValue("date", out val))
                    {
                        DateTime parsedDate;
                        // Parsed with the current culture's date rules; a non-string value makes
                        // the cast throw, which is caught above.
                        if (DateTime.TryParse((string)val, out parsedDate))
                            newDate = parsedDate;
                    }
                }
                catch
                {
                }
                // Comparing with the current value is what keeps the event from firing when hourly
                // refreshes return the same date.
                if (MinDate != newDate)
                {
                    MinDate = newDate;
                    MinDateChanged?.Invoke();
                }
            }

            // clean-up
            myWebClient.DownloadStringCompleted -= WebClient_DownloadStringCompleted;
            // The client is disposed after every completion, success or failure, so each send
            // needs a new WebClient.
            myWebClient.Dispose();
        }

        private void OnUpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            SendMinDateRequest();
        }

        public string Address { get; set; }

        public string Token
        {
            get { return myToken; }
            set { myToken = value; }
        }
    }
}
