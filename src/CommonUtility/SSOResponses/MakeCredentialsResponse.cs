/*
 * Holds a credentials response: a top-level code and message, plus a list of entries that each
 * have their own code, message and credentials string.
 */
using System.Collections.Generic;

namespace CommonUtility.SSOResponses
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
