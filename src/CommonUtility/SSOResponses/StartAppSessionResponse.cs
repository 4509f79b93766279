/*
 * Holds a session-start response: a code and a data section carrying a token.
 */
namespace CommonUtility.SSOResponses
{
    public class StartAppSessionResponse
    {
        public string code { get; set; }
        public Data data { get; set; }
        public class Data
        {
            public string token { get; set; }
        }
    }
}
