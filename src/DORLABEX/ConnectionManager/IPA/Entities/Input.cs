/*
 * Holds the connection settings that the IPA connection manager reads when connecting. They are
 * set together through Initialize, which also marks the input as ready; Connect does nothing until
 * that has happened.
 */
using DORLABEX.ConnectionManager.Common.Interfaces;

namespace DORLABEX.ConnectionManager.IPA.Entities
{
    public class Input : IInput
    {
        public string Url { get; private set; }
        public bool UseToken { get; private set; }
        public string Username { get; private set; }
        public string Token { get; private set; }
        public string Password { get; private set; }

        internal bool IsInitialized { get; private set; }

        /// <summary>
        /// Can be called again, and each call overwrites all five values. UseToken decides whether
        /// Token or Username and Password are used.
        /// </summary>
        internal void Initialize(string url, bool useToken, string username, string token, string password)
        {
            Url = url;
            UseToken = useToken;
            Username = username;
            Token = token;
            Password = password;

            IsInitialized = true;
        }
    }
}
