/*
 * Holds the connection parameters passed to Initialize. All setters are private, so values change
 * only through Initialize, which also sets IsInitialized to let Connect proceed.
 */
using DORLABEX.ConnectionManager.Common.Interfaces;

namespace DORLABEX.ConnectionManager.CScreen.Entities
{
    public class Input : IInput
    {
        #region Properties

        public string Url { get; private set; }

        public bool UseToken { get; private set; }
        public string Username { get; private set; }
        public string Token { get; private set; }
        public string Password { get; private set; }

        public bool AutoRefreshEnabled { get; private set; }

        /// <summary>
        /// False until the first Initialize; nothing here resets it.
        /// </summary>
        internal bool IsInitialized { get; private set; }

        #endregion Properties

        #region Methods

        internal void Initialize(string url, bool useToken, string username, string token, string password, bool autoRefreshEnabled)
        {
            Url = url;
            UseToken = useToken;
            Username = username;
            Token = token;
            Password = password;
            AutoRefreshEnabled = autoRefreshEnabled;

            IsInitialized = true;
        }

        #endregion Methods
    }
}
