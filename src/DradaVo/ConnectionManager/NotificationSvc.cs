/*
 * Requests notification records through the connection manager and keeps the latest reply. Init
 * posts a request with an options dictionary and stores the returned id. rpCallback accepts only
 * the reply whose id matches, stores its status and text, loads the message into the shared
 * NotificationRecordSet and raises Changed. Init, Refresh and Dispose all go through Deinit, which
 * cancels the outstanding request and clears the stored reply, so only one request id is tracked
 * at a time.
 */
using System;
using DORLABEX.Notifications;

namespace DradaVo.ConnectionManager
{
    public class NotificationSvc : IDisposable
    {
        const string IsStartupStr = "startup";

        const string testReply = "{\"adminMessageRecords\":[{\"id\":260157,\"type\":\"I\",\"actions\":\"\",\"width\":0,\"height\":0,\"logEntry\":false,\"blocking\":true,\"client\":\"\",\"title\":\"IceXL Test Message\",\"content\":\"<h1>Test message for all IceXL cobrands</h1>\"},{\"id\":260158,\"type\":\"I\",\"actions\":\"\",\"width\":0,\"height\":0,\"logEntry\":false,\"blocking\":true,\"client\":\"\",\"title\":\"IceXL Version 5.11.0 released\",\"content\":\"<html>\\n<body>\\n<h1>IceXL Version 5.11.0 released</h1>\\n\\nNew IceXL Version 5.11.0 has been released.<br>\\nYou have to update to enjoy great new features!\\n</body>\\n</html>\"}]}";

        /// <summary>
        /// Id of the outstanding request. Zero means there is none, and IsInitialized and Deinit
        /// rely on that.
        /// </summary>
        int myRqID;
        // The reply is posted to the posting thread and may come before PostNotificationsRequest returns on another
        // (FPMainForm.OnConnected's) thread: it waits for the id here.
        readonly object myRqLock = new object();
        string myRpStatus;
        string myRpText;

        DradaVo.ConnectionManager.Interfaces.IConnectionManager myConnMgr;

        public event Action<NotificationSvc> Changed;

        /// <summary>
        /// The callback is subscribed before Init posts the request, so a reply that arrives before
        /// this method returns still reaches it.
        /// </summary>
        public static NotificationSvc CreateAndInit(DradaVo.ConnectionManager.Interfaces.IConnectionManager connMgr, Action<NotificationSvc> callback)
        {
            NotificationSvc result = new NotificationSvc(connMgr);
            if (callback != null)
            {
                result.Changed += callback;
            }
            result.Init();
            return result;
        }

        System.Collections.Generic.Dictionary<string, object> myRqOptions = new System.Collections.Generic.Dictionary<string, object> { };

        public NotificationSvc(DradaVo.ConnectionManager.Interfaces.IConnectionManager connMgr)
        {
            myConnMgr = connMgr;
        }

        public void Dispose()
        {
            Deinit();
        }

        /// <summary>
        /// Works like Init() but stores the startup flag in the options, where IsStartup later
        /// reads it back.
        /// </summary>
        public bool Init(bool startup)
        {
            Deinit();

            NotificationManager.Initialize();
            myRqOptions = new System.Collections.Generic.Dictionary<string, object> { { IsStartupStr, startup } };
            // Storing the id while holding the lock makes rpCallback wait for it before comparing,
            // so an early reply is not mistaken for a stale one.
            lock (myRqLock) myRqID = myConnMgr.PostNotificationsRequest(myRqOptions, rpCallback);
            return true;
        }
        
        public bool Init()
        {
            Deinit();

            NotificationManager.Initialize();
            myRqOptions = new System.Collections.Generic.Dictionary<string, object> { };
            lock (myRqLock) myRqID = myConnMgr.PostNotificationsRequest(myRqOptions, rpCallback);
            return true;
        }
        
        public void Deinit()
        {
            if (!IsInitialized)
            {
                return;
            }
            myConnMgr.CancelNotificationsRequest(myRqID);
            // Resetting to zero makes IsInitialized false, so a second Deinit returns early
            // instead of cancelling again.
            myRqID = 0;
            myRpStatus = null;
            myRpText = null;
        }
        
        public bool Refresh()
        {
            return Init();
        }

        public bool IsInitialized 
        {
            get { return myRqID > 0; }
        }

        public Boolean IsStartup
        {
            // This is false after Init(), whose options are empty, and true only after Init(true).
            get { return myRqOptions.ContainsKey(IsStartupStr) && (bool)myRqOptions[IsStartupStr]; }
        }

        public bool IsReady
        {
            // A reply whose status and text are both null still leaves this false.
            get { return IsInitialized && (myRpStatus != null || myRpText != null); }
        }
        
        public string RpStatus
        {
            get { return myRpStatus; }
        }
        
        public string RpText
        {
            get { return myRpText; }
        }
        
        void rpCallback(int id, string message, string status)
        {
            // A reply for any other id is dropped, for example one posted before Refresh reissued
            // the request.
            lock (myRqLock)
            if (id != myRqID)
            {
                return;
            }
            myRpStatus = status;
            myRpText = message;

            // The shared record set is refilled before Changed fires, so handlers already see the
            // new records.
            NotificationRecordSet.Instance.SetRecordsFromJson(message);

            Changed?.Invoke(this);
        }
    }
}
