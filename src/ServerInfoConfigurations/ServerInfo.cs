/*
 * Holds the connection settings resolved for one connection and environment, plus the stage the
 * base configuration was loaded from; every value is a string except UseToken.
 */
namespace ServerInfoConfigurations
{
    public class ServerInfo
    {
        public string Url { get; set; }
        public string Port { get; set; }
        public string Protocol { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Token { get; set; }
        public bool UseToken { get; set; }
        public string ClientID { get; set; }
        public ServerInfoConfigurationSource Source { get; set; }
    }
}
