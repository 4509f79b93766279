/*
 * Holds, read-only after construction, the server address, the flag that chooses token or
 * username/password login, and both sets of credentials.
 */
namespace DradaVo.ConnectionManager.IPA.Entities
{
    public class Input : Common.Interfaces.IInput
    {
        public string Url { get; private set; }
        public bool UseToken { get; private set; }
        public string Username { get; private set; }
        public string Token { get; private set; }
        public string Password { get; private set; }

        /// <summary>
        /// Only this assembly can build one; all five values are stored, and UseToken decides at
        /// connect time which credential set is read.
        /// </summary>
        internal Input(string url, bool useToken, string username, string token, string password)
        {
            this.Url = url;
            this.UseToken = useToken;
            this.Username = username;
            this.Token = token;
            this.Password = password;
        }
    }
}
