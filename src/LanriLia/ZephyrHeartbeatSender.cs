/*
 * Sends periodic heartbeat POSTs to a "heartbeat" endpoint under a base URI, either through the
 * static singleton or through an instance built with callbacks. StartSender resets state, starts a
 * timer whose ticks run through MessageQueuePoster.SynchronizingObject, and posts one immediate
 * tick. OnTimerTick throttles by myInterval and calls SendHeartbeat, which uploads form-encoded
 * credentials asynchronously with the start time as user state. OnUploadStringCompleted parses the
 * JSON reply: an "error" key stops all further sending, an "ok" reply may carry a replacement key,
 * and myCallback fires after every completion. myLastSentTime, myStopSending, myWebClient and
 * Error are the state shared between these steps.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Timers;

using fastJSON;
using DalleZo.Utility;

namespace LanriLia
{
    public class ZephyrHeartbeatSender
    {
        /// <summary>
        /// Built by the private constructor, so the URI, credentials and both callbacks stay null
        /// until StartSender sets everything except the callbacks.
        /// </summary>
        static ZephyrHeartbeatSender ourInstance;
        System.Timers.Timer myTimer;
        /// <summary>
        /// Measured in seconds; it is multiplied by 1000 for the timer and compared directly with
        /// elapsed seconds in OnTimerTick.
        /// </summary>
        int myInterval;
        Uri myBaseUri;
        string myCbId;
        string myIdcUser;
        string myIdcKey;
        readonly Action<ZephyrHeartbeatSender> myCallback;
        readonly Action<string> myAuthKeyChanged;
        /// <summary>
        /// UTC start time of the last request that got a non-empty reply, taken from the request's
        /// UserState.
        /// </summary>
        DateTime myLastSentTime;
        /// <summary>
        /// Set when a reply contains "error"; only the public constructor and StartSender clear it.
        /// </summary>
        bool myStopSending;
        /// <summary>
        /// Replaced by every SendHeartbeat call; StopSender cancels and disposes whichever client
        /// is current.
        /// </summary>
        WebClient myWebClient;
        
        protected internal static readonly RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(ZephyrHeartbeatSender));

        public static ZephyrHeartbeatSender Instance
        {
            get
            {
                if( ourInstance == null )
                {
                    ourInstance = new ZephyrHeartbeatSender();
                }

                return ourInstance;
            }
        }

        public bool StoppedSending
        {
            get { return myStopSending; }
        }

        // The `WebClient` sending the heartbeat has encountered a fault
        public bool IsFault
        {
            get { return Error != null; }
        }

        public Exception Error
        {
            get; private set;
        }

        // The token has been rejected by the DTC
        public bool TokenInvalid
        {
            // Set true on an "error" reply; nothing here sets it back to false.
            get; private set;
        }

        private ZephyrHeartbeatSender()
        {
        }

        /// <summary>
        /// Stores settings but creates no timer and leaves myInterval at 0, so heartbeats go out
        /// only through direct SendHeartbeat calls unless StartSender is used.
        /// </summary>
        public ZephyrHeartbeatSender(string baseUrl, string cbId, string idcUser, string idcKey, Action<ZephyrHeartbeatSender> callback, Action<string> authKeyChanged)
        {
            myBaseUri = new Uri(baseUrl);
            myCbId = cbId;
            myIdcUser = idcUser;
            myIdcKey = idcKey;
            myCallback = callback;
            myAuthKeyChanged = authKeyChanged;
            myStopSending = false;
        }

        /// <summary>
        /// The static entry points act on the singleton, whose readonly callbacks are null, so no
        /// completion or key-change notifications are raised through them.
        /// </summary>
        public static void StartSendingHeartbeats(int interval,
            string baseUrl,
            string cbId,
            string idcUser,
            string idcKey)
        {
            Instance.StartSender(interval, baseUrl, cbId, idcUser, idcKey);
        }

        DateTime myTokenValidUntil = DateTime.MinValue;
        internal void StartSender(int interval,
            string baseUrl,
            string cbId,
            string idcUser,
            string idcKey)
        {
            // Stopping first disposes any earlier timer and client, so a restart does not leave an
            // old timer firing alongside the new one.
            StopSender();

            myInterval = interval;
            myBaseUri = new Uri(baseUrl);
            myCbId = cbId;
            myIdcUser = idcUser;
            myIdcKey = idcKey;
            myStopSending = false;
            // Backdating by 10 hours lets the first tick pass the throttle: with interval 60, the
            // elapsed time of 36000 s is at least 60. An interval above 36000 s would still block
            // it.
            myLastSentTime = DateTime.UtcNow - TimeSpan.FromHours(10);

            myTimer = new System.Timers.Timer();
            // For example, interval 30 gives 30000 ms.
            myTimer.Interval = myInterval * 1000; // `Interval` is in ms
            myTimer.Elapsed += OnTimerTick;
            // Elapsed is raised through this synchronizing object, so timer ticks and the posted
            // immediate call run on the same context.
            myTimer.SynchronizingObject = MessageQueuePoster.SynchronizingObject;
            myTimer.Enabled = true; // yep, it's that simple...

            // In addition to the schedule heartbeats, send one immediately
            MessageQueuePoster.Post(new EventHandler(OnTimerTick), myTimer, null);
        }

        public static void StopSendingHeartbeats()
        {
            Instance.StopSender();
        }

        internal void StopSender()
        {
            // Stop sending heartbeats
            myTokenValidUntil = DateTime.MinValue;

            // The null checks and resets make StopSender harmless to call repeatedly or before any
            // start.
            if( myTimer != null )
            {
                myTimer.Stop();
                myTimer.Dispose();
                myTimer = null;
            }

            if( myWebClient != null )
            {
                // A cancelled upload completes with Cancelled set, so OnUploadStringCompleted
                // returns without recording a send time.
                myWebClient.CancelAsync();
                myWebClient.Dispose();
                myWebClient = null;
            }
        }

        /// <summary>
        /// Handles both timer ticks and the posted immediate call. Nothing is sent after a
        /// rejection, or until myInterval seconds have passed since the last answered request.
        /// </summary>
        void OnTimerTick(object sender, EventArgs e)
        {
            // After an "error" reply every tick stops here until StartSender runs again.
            if( myStopSending )
                return;

            // Measured from the request that got the last non-empty reply. After a transport
            // error, cancel or empty reply every tick retries.
            if( (DateTime.UtcNow - myLastSentTime).TotalSeconds < myInterval )
                return;
            
            // Example: with interval 60 and a reply recorded at t, a tick at t+59 s returns and a
            // tick at t+60 s sends.
            SendHeartbeat();
        }

        // Sends a heartbeat to Zephyr asynchronously
        // Normally this gets sent by a timer, but can be called individually
        // if an event occurs requiring an immediate heartbeat
        public void SendHeartbeat()
        {
            // Cleared so that IsFault reflects only the latest attempt.
            Error = null;

            // A new client is created for each send, and only this newest one is visible to
            // StopSender.
            myWebClient = new WebClient();
            // Resolved relative to myBaseUri: a base path ending in a slash gets "heartbeat"
            // appended, while one without a slash has its last segment replaced.
            Uri uri = new Uri(myBaseUri, "heartbeat");

            // The username and key are percent-escaped. cbid goes into the form body as given.
            string input = string.Format("client=mobile&cbid={0}&version=2&username={1}&key={2}",
                                         myCbId,
                                         Uri.EscapeDataString(myIdcUser ?? string.Empty),
                                         Uri.EscapeDataString(myIdcKey));
            try
            {
                myWebClient.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                myWebClient.UploadStringCompleted += OnUploadStringCompleted;
                // With a null context, AsyncOperationManager raises the completion event on a
                // thread-pool thread instead of posting it back to the caller's context.
                AsyncOperationManager.SynchronizationContext = null;
                // The UTC start time rides along as UserState and later becomes myLastSentTime, so
                // the throttle counts from when this request began.
                myWebClient.UploadStringAsync(uri, "POST", input, DateTime.UtcNow);
            }
            catch( Exception exception )
            {
                // An exception thrown while starting the upload is reported like a completed
                // failure: Error is set and the callback fires.
                Error = exception;
                logger.warn("Error sending heartbeat: " + exception.ToString());
                myCallback?.Invoke(this);
            }
        }

        void OnUploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            try
            {
                // A cancelled upload sets no Error and records no time, but the finally block
                // still invokes the callback.
                if( e.Cancelled )
                    return;

                // On a transport error Error is set and myLastSentTime stays unchanged, so the
                // next tick retries.
                if( e.Error != null )
                {
                    Error = e.Error;
                    logger.warn("Unable to send heartbeat: " + e.Error.ToString());
                    return;
                }

                string response = e.Result;

                // An empty reply is only logged, leaving Error null and the send time unrecorded.
                if( string.IsNullOrWhiteSpace(response) )
                {
                    logger.warn("Received empty heartbeat reply");
                    return;
                }

                try
                {
                    // If the reply is not a JSON object, results becomes null and the ContainsKey
                    // call throws; the catch below logs it, and the send time is still recorded.
                    var results = JSON.Instance.Parse(response) as System.Collections.Generic.Dictionary<String, Object>;

                    // "error" is checked before "ok", so a reply holding both is treated as an
                    // error.
                    if( results.ContainsKey("error") )
                    {
                        var errMessage = string.Format("Stopping sending heartbeats, received error: {0}", results["error"]);
                        TokenInvalid = true;

                        //Handling for SSO error
                        if(results.ContainsKey("ssoAttributes"))
                        { 
                            logger.warn("Received SSO error heartbeat reply: " + response);
                            var ssoAttributes = results["ssoAttributes"] as System.Collections.Generic.Dictionary<String, Object>;
                            if (ssoAttributes.ContainsKey("icetfa.message"))
                                errMessage += " message: " + ssoAttributes["icetfa.message"].ToString();
                            if(ssoAttributes.ContainsKey("icetfa.code"))
                                errMessage += " [" + ssoAttributes["icetfa.code"].ToString() + "]";
                        }

                        logger.warn(errMessage);
                        // From here on OnTimerTick returns immediately on every tick.
                        myStopSending = true;
                    }
                    else if( results.ContainsKey("ok") )
                    {
                        // The key is replaced only by a non-blank string; a value of any other
                        // type becomes null through the as cast and is ignored.
                        if( results.ContainsKey("key") )
                        {
                            var key = results["key"] as string;
                            if( !string.IsNullOrWhiteSpace(key) )
                            {
                                myIdcKey = key;
                                // Later heartbeats send this new key.
                                myAuthKeyChanged?.Invoke(key);
                            }
                        }

                        if (results.ContainsKey("ssoAttributes"))
                        {
                            logger.warn("Received SSO heartbeat response from Zephyr");

                            var ssoAttributes = results["ssoAttributes"] as System.Collections.Generic.Dictionary<String, Object>;

                            if (ssoAttributes.ContainsKey("icetfa.maxLife"))
                            {
                                long maxLifeInMs;
                                if (long.TryParse(ssoAttributes["icetfa.maxLife"].ToString(), out maxLifeInMs))
                                {
                                    // maxLife is in milliseconds: 90000000 ms is 25 hours, which
                                    // the format prints as 01.01:00:00.
                                    var ts = TimeSpan.FromMilliseconds(maxLifeInMs);
                                    System.Diagnostics.Trace.WriteLine("ICE SSO Heartbeat valid for another " + ts.ToString(@"dd\.hh\:mm\:ss"));
                                }
                            }
                            else
                            {
                                var errMessage = "Stopping sending ICE heartbeats, received error";
                                if (ssoAttributes.ContainsKey("icetfa.message"))
                                    errMessage += " message: " + ssoAttributes["icetfa.message"].ToString();
                                if (ssoAttributes.ContainsKey("icetfa.code"))
                                    errMessage += " [" + ssoAttributes["icetfa.code"].ToString() + "]";
                                // Written to Trace only; no sender state changes in this branch.
                                System.Diagnostics.Trace.WriteLine(errMessage);
                            }
                        }
                    }
                }
                catch( Exception exception )
                {
                    logger.warn("Error processing heartbeat reply: " + exception.ToString());
                }

                // Recorded for every non-empty reply, including error replies and replies that
                // fail to parse.
                myLastSentTime = (DateTime)e.UserState;
            }
            finally
            {
                // Let listeners know we've got all the info we're going to get
                myCallback?.Invoke(this);
            }
        }
    }
}
