/*
 * Holds one authentication outcome, set only in the constructor: whether it succeeded, a failure
 * message, and the token, which IPAAuthenticator passes as null on every failure.
 */
using DORLABEX.IPA.Interfaces;

namespace DORLABEX.IPA.Data
{
    public class IPAAuthenticationResult : IIPAAuthenticationResult
    {
        public IPAAuthenticationResult(bool authenticated, string message, string token)
        {
            Authenticated = authenticated;
            Message = message;
            Token = token;
        }

        public bool Authenticated { get; private set; }
        public string Message { get; private set; }
        public string Token { get; private set; }
    }
}
