using System.Net;
using System.Net.Sockets;

namespace BackEnd.Tests.Connection
{
    /// <summary>An address on this machine where nothing listens, so a server there refuses at once.</summary>
    internal static class Refused
    {
        public static string Url()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "http://localhost:" + port;
        }
    }
}
