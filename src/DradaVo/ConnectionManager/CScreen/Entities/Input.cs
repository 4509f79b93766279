/*
 * Holds the connection parameters as read-only values set once by the internal constructor, so
 * only this assembly creates them; UseToken decides whether Connect sends Token or Username and
 * Password.
 */
using DradaVo.ConnectionManager.Common.Interfaces;

namespace DradaVo.ConnectionManager.CScreen.Entities
{
    public class Input : IInput
    {
        public string Url { get; private set; }

        public bool UseToken { get; private set; }

        public string Username { get; private set; }

        public string Token { get; private set; }

        public string Password { get; private set; }

        public bool AutoRefreshEnabled { get; private set; }

        internal Input(string url, bool useToken, string username, string token, string password, bool autoRefreshEnabled)
        {
            Url = url;
            UseToken = useToken;
            Username = username;
            Token = token;
            Password = password;
            AutoRefreshEnabled = autoRefreshEnabled;
        }
    }
}
