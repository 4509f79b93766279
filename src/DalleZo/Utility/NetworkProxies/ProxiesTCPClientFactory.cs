/*
 * Carries plain settings for network connections: the endpoint and optional credentials of a
 * SOCKS5 proxy, and a set of switches, counters and timeouts for a server connection. Neither
 * class checks or acts on its values; callers set and read the public fields directly.
 */
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace DalleZo.Utility.NetworkProxies
{
	public class Socks5ProxyParameters
	{
		public string ProxyAddress;
		public ushort ProxyPort;
		public string ProxyUsername; //optional
		public string ProxyPassword; //optional

		/// <summary>
		/// The port is a ushort, so only 0 to 65535 can be stored. The two-argument constructor
		/// below passes null for both credentials.
		/// </summary>
		public Socks5ProxyParameters(string proxyAddress, ushort proxyPort, string proxyUsername, string proxyPassword)
		{
			ProxyAddress = proxyAddress;
			ProxyPort = proxyPort;
			ProxyUsername = proxyUsername;
			ProxyPassword = proxyPassword;
		}

		// overload
		public Socks5ProxyParameters(string proxyIPAddress, ushort proxyPort) : this(proxyIPAddress, proxyPort, null, null)
		{
		}
	}


	public class EnterpriseServerParameters
	{
		public bool UseEnterpriseServer = false;

		public bool UseForAuthentication; // Подключение к QUIK через Сервер
		public string EnterpriseServerAddress = "0.0.0.0";
		public bool UseBroadcast; // ТПС
		public int BCGapErrors = -1;
		public int BCGapSeconds = -1;
		public int BCErrors = -1;
		public int BCSeconds = -1;
		public int BCTimeout = -1;
		public bool UseFailover; // Глобальный ТПС
		public int FailoverType;
		public int TCPTimeout = -1; // Таймаут ответа
		public int TCPRetries = -1; // Повторов TCP запроса
	}
}
