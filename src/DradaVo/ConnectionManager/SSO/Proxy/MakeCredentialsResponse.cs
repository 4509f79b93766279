/*
 * Shape of the makeCredentials reply, a list of Credential entries; MakeCQCredentials returns the
 * first entry's credentials when they are non-empty.
 */
using System.Collections.Generic;

namespace DradaVo.ConnectionManager.SSO.Proxy
{
    public class MakeCredentialsResponse
    {
        public string code { get; set; }
        public string message { get; set; }
        public List<Credential> data { get; set; }
        public class Credential
        {
            public string code { get; set; }
            public string message { get; set; }
            public string credentials { get; set; }
        }
    }
}
