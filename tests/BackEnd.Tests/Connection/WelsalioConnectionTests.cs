using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using DORLABEX.WELSALIO.Data;
using Ninja.WebSockets;
using Xunit;

namespace BackEnd.Tests.Connection
{
    /// <summary>DORLABEX.WELSALIO.Data's WELSALIOConnection signing in over its WebSocket.</summary>
    public class WelsalioConnectionTests
    {
        /// <summary>
        /// A server that takes the socket but never answers the login: once the 5 s login budget is spent the attempt is a
        /// connection error, which is tried again, not a reply of the wrong type, which is not.
        /// </summary>
        [Fact]
        public void UnansweredLoginIsAConnectionError()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _ = Task.Run(async () =>
            {
                var factory = new WebSocketServerFactory();
                var context = await factory.ReadHttpHeaderFromStreamAsync((await listener.AcceptTcpClientAsync()).GetStream());
                return await factory.AcceptWebSocketAsync(context, new WebSocketServerOptions()); // and never answers
            });
            var connection = new WELSALIOConnection($"ws://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/", "token", true, false);
            try
            {
                connection.Connect();
                for (int i = 0; i < 80 && connection.ConnectionStatusDescription != "Error in establishing connection"; i++) Thread.Sleep(100);
                Assert.Equal("Error in establishing connection", connection.ConnectionStatusDescription);
            }
            finally
            {
                connection.Disconnect();
                listener.Stop();
            }
        }
    }
}
