/*
 * Flat settings record that ServerInfoConfigurationManager.GetServerInfo fills, one property per
 * looked-up key. Port stays null and ServerConnectionType keeps its default when the stored text
 * does not parse.
 */
using CommonUtility;

namespace DORLABEX.ConnectionManager.ServerInfoConfigurations
{
    public class ServerInfo
    {
        public string Url { get; set; }
        public int? Port { get; set; }
        public string Protocol { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Token { get; set; } = null;
        public string ClientID { get; set; }
        public ServerInfoConfigurationSource Source { get; set; }
        public string SSODeviceIds { get; set; }
        public ProxySettings ProxySettings { get; set; }
        public string OtpCode { get; set; }
        public string DeviceId { get; set; }
        public EServerConnectionType ServerConnectionType { get; set; }
    }
}
