/*
 * Posts heartbeat requests to a server's heartbeat endpoint and reads the JSON reply to decide
 * whether to keep sending and how long the SSO token stays valid. It is used either as a
 * per-connection object, built with its credentials and a completion callback, or as a shared
 * instance configured through StartSendingHeartbeats. Each send starts an asynchronous POST. The
 * reply handler records Error, the stop flags and the token expiry, then runs the callback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using fastJSON;
using RenviRio;

namespace DORLABEX.ConnectionManager.Zephyr
{
  public class ZephyrHeartbeatSender
  {
    /// <summary>
    /// Created on the first read of Instance through the private constructor; only the static
    /// members use it.
    /// </summary>
    private static ZephyrHeartbeatSender ourInstance;
    private static readonly Logger logger = LoggerFactory.GetLogger(typeof(ZephyrHeartbeatSender));

    private int myInterval;
    private Uri myBaseUri;
    private string myCbId;
    private string myIdcUser;
    private string myIdcKey;
    private string myIceUser;
    private string myIceToken;
    public Action<DateTime> SSOTokenExpirationUpdated;
    private readonly Action<ZephyrHeartbeatSender> myCallback;
    private DateTime myLastSentTime;
    private bool myStopSending;
    /// <summary>
    /// True when the ICE user or token is blank, and also after an ok reply whose SSO attributes
    /// lack icetfa.maxLife. While it is set, later posts omit the iceuser and token fields.
    /// </summary>
    private bool myStopSendingToken;
    private DateTime myTokenValidUntil = DateTime.MinValue;
    private WebClient myWebClient;

    public static ZephyrHeartbeatSender Instance => ourInstance ?? (ourInstance = new ZephyrHeartbeatSender());

    public bool IsFault => Error != null;

    private ZephyrHeartbeatSender()
    {
    }

    /// <summary>
    /// Unlike StartSender, this leaves the interval and the timestamps at their defaults.
    /// </summary>
    public ZephyrHeartbeatSender(string baseUrl, string cbId, string idcUser, string idcKey, string iceUser, string iceToken,
      Action<ZephyrHeartbeatSender> callback)
    {
      myBaseUri = new Uri(baseUrl);
      myCbId = cbId;
      myIdcUser = idcUser;
      myIdcKey = idcKey;
      myIceUser = iceUser;
      myIceToken = iceToken;
      myCallback = callback;
      myStopSending = false;
      myStopSendingToken = String.IsNullOrWhiteSpace(iceUser) || String.IsNullOrWhiteSpace(iceToken);
    }

    public static void StartSendingHeartbeats(int interval, string baseUrl, string cbId, string idcUser, string idcKey,
      string iceUser, string iceToken)
    {
      Instance.StartSender(interval, baseUrl, cbId, idcUser, idcKey, iceUser, iceToken);
    }

    public static DateTime TokenValidUntil => Instance.myTokenValidUntil;
    /// <summary>
    /// These static views read the shared instance, not any per-connection sender.
    /// </summary>
    public static bool IsSendingToken => !Instance.myStopSending && !Instance.myStopSendingToken;

    internal void StartSender(int interval, string baseUrl, string cbId, string idcUser, string idcKey,
      string iceUser, string iceToken)
    {
      myInterval = interval;
      myBaseUri = new Uri(baseUrl);
      myCbId = cbId;
      myIdcUser = idcUser;
      myIdcKey = idcKey;
      myIceUser = iceUser;
      myIceToken = iceToken;
      myStopSending = false;
      myStopSendingToken = String.IsNullOrWhiteSpace(iceUser) || String.IsNullOrWhiteSpace(iceToken);
      myLastSentTime = DateTime.UtcNow - TimeSpan.FromHours(10);
      myTokenValidUntil = DateTime.MinValue;
    }

    public void SendHeartbeat()
    {
      // Error is cleared before each attempt, so IsFault reflects only this attempt; each call
      // also creates a new WebClient.
      Error = null;
      myWebClient = new WebClient();
      // The path is resolved relative to the base URI. With a trailing slash, "heartbeat" is
      // appended; without one, it replaces the last path segment.
      var uri = new Uri(myBaseUri, "heartbeat");

      string postData;
      if (!myStopSendingToken)
      {
        // The username, key, ICE user and token are URL-escaped. The cbid is inserted as it is.
        postData = String.Format("client=mobile&cbid={0}&version=2&username={1}&key={2}&iceuser={3}&token={4}", myCbId,
          Uri.EscapeDataString(myIdcUser ?? String.Empty),
          Uri.EscapeDataString(myIdcKey), Uri.EscapeDataString(myIceUser), Uri.EscapeDataString(myIceToken));
      }
      else
      {
        postData = String.Format("client=mobile&cbid={0}&version=2&username={1}&key={2}", myCbId,
          Uri.EscapeDataString(myIdcUser ?? String.Empty),
          Uri.EscapeDataString(myIdcKey));
      }

      try
      {
        myWebClient.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
        myWebClient.UploadStringCompleted += OnUploadStringCompleted;
        // With no synchronization context, the completion handler is raised on a thread-pool
        // thread instead of the caller's context.
        AsyncOperationManager.SynchronizationContext = null;
        myWebClient.UploadStringAsync(uri, "POST", postData);
      }
      catch (Exception e)
      {
        // Only failures while starting the upload land here, and they invoke the callback just as
        // a completed reply would.
        Error = e;
        logger.warn("Error sending heartbeat: " + e.ToString());
        if (myCallback != null)
        {
          myCallback(this);
        }
      }
    }

    private void OnUploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
    {
      try
      {
        if (e.Cancelled)
        {
          return;
        }

        // Error is checked before reading Result, because reading Result of a failed operation
        // throws.
        if (e.Error != null)
        {
          Error = e.Error;
          logger.warn("Unable to send heartbeat: " + e.Error.ToString());
          return;
        }

        string result = e.Result;
        if (String.IsNullOrWhiteSpace(result))
        {
          logger.warn("Received empty heartbeat reply");
          return;
        }

        try
        {
          var dict = JSON.Instance.Parse(result) as Dictionary<string, object>;
          // An error reply stops all further heartbeats through StopSending, and any icetfa
          // message and code are appended to the logged reason.
          if (dict.ContainsKey("error"))
          {
            string reason = "Stopping sending heartbeats, received error";
            if (dict.ContainsKey("ssoAttributes"))
            {
              var ssoAttributes = dict["ssoAttributes"] as Dictionary<string, object>;

              if (ssoAttributes.ContainsKey("icetfa.message"))
              {
                reason += " message: " + ssoAttributes["icetfa.message"].ToString();
              }

              if (ssoAttributes.ContainsKey("icetfa.code"))
              {
                reason += " [" + ssoAttributes["icetfa.code"].ToString() + "]";
              }
            }

            logger.error(reason, null);

            myStopSending = true;
          }
          else if (dict.ContainsKey("ok"))
          {
            if (dict.ContainsKey("ssoAttributes"))
            {
              var ssoAttributes = dict["ssoAttributes"] as Dictionary<string, object>;

              if (ssoAttributes.ContainsKey("icetfa.maxLife"))
              {
                long maxLifeMs;
                // maxLife is in milliseconds. For example, 86400000 logs 01.00:00:00 and sets the
                // expiry one day after the current UTC time.
                if (Int64.TryParse(ssoAttributes["icetfa.maxLife"].ToString(), out maxLifeMs))
                {
                  logger.debug("ICE SSO Heartbeat valid for another " +
                               TimeSpan.FromMilliseconds(maxLifeMs).ToString("dd\\.hh\\:mm\\:ss"), (Exception)null);

                  myTokenValidUntil = DateTime.UtcNow + TimeSpan.FromMilliseconds(maxLifeMs);

                  if (SSOTokenExpirationUpdated != null)
                  {
                    SSOTokenExpirationUpdated(myTokenValidUntil);
                  }
                }
              }
              else
              {
                myStopSendingToken = true;
              }
            }
          }
        }
        catch (Exception ex)
        {
          // Any exception while reading the reply is only logged, and the stop flags stay as they
          // were.
          logger.warn("Error processing heartbeat reply: " + ex.ToString());
        }

        myLastSentTime = DateTime.UtcNow;
      }
      finally
      {
        // Runs for every completion, including cancelled, failed and empty replies.
        if (myCallback != null)
        {
          myCallback(this);
        }
      }
    }

    public bool StopSending => myStopSending;

    public Exception Error { get; private set; }
  }
}
