/*
 * Settings for one SSOConnectionManager, fixed at construction through an internal constructor:
 * the service URL, the main credentials, the main and CQ app keys, whether Disconnect skips ending
 * the server session, and the heartbeat interval in milliseconds that Step measures against tick
 * counts.
 */
using DradaVo.ConnectionManager.Common.Interfaces;

namespace DradaVo.ConnectionManager.SSO.Entities
{
    public class Input : IInput
    {
        internal Input(string url, string ssoCredentials, string appKey, string cqAppKey, bool isStandalone, int heartbeatTimeout)
        {
            Url = url;
            SSOCredentials = ssoCredentials;
            AppKey = appKey;
            CQAppKey = cqAppKey;
            IsStandalone = isStandalone;
            HeartbeatTimeout = heartbeatTimeout;
        }

        public string Url { get; private set; }
        public string SSOCredentials { get; private set; }
        public string AppKey { get; private set; }
        public string CQAppKey { get; private set; }
        public bool IsStandalone { get; private set; }
        public int HeartbeatTimeout { get; private set; }
    }
}
