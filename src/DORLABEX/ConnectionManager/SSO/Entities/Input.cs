using DORLABEX.ConnectionManager.Common.Interfaces;

namespace DORLABEX.ConnectionManager.SSO.Entities
{
    /// <summary>
    /// Session parameters handed over by the launcher; HeartbeatTimeout is in milliseconds.
    /// </summary>
    public class Input : IInput
    {
        public string Url { get; private set; }
        public string Credentials { get; private set; }
        public string User { get; private set; }
        public string AppKey { get; private set; }
        public int HeartbeatTimeout { get; private set; }

        internal bool IsInitialized { get; private set; }

        internal Input(int heartbeatTimeout)
        {
            HeartbeatTimeout = heartbeatTimeout;
        }

        internal void Initialize(string url, string credentials, string user, string appKey)
        {
            Url = url;
            Credentials = credentials;
            User = user;
            AppKey = appKey;

            // Set last so the manager only connects once all fields are present.
            IsInitialized = true;
        }
    }
}
