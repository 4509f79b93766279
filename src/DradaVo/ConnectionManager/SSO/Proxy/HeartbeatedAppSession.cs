/*
 * Shape of the heartbeatAppSession reply; SSOApiHandler reads reauthenticationAdvised from its
 * data and keeps the timing fields exactly as received.
 */
namespace DradaVo.ConnectionManager.SSO.Proxy
{
    public class HeartbeatedAppSession
    {
        public string code { get; set; }
        public string message { get; set; }
        public Data data { get; set; }
        public class Data
        {
            public long nextHeartbeat { get; set; }
            public string nextHeartbeatH { get; set; }
            public bool reauthenticationAdvised { get; set; }
            public long tokenAge { get; set; }
            public string tokenAgeH { get; set; }
            public long maxLife { get; set; }
            public string maxLifeH { get; set; }
        }
    }
}
