/*
 * Shape of the startAppSession reply, also reused by ContinueAppSession; token, user and globalId
 * are handed back to the manager.
 */
namespace DradaVo.ConnectionManager.SSO.Proxy
{
    public class StartedAppSession
    {
        public string code { get; set; }
        public Data data { get; set; }
        public class Data
        {
            public string token { get; set; }
            public string user { get; set; }

            public string globalId { get; set; }
        }
    }
}
