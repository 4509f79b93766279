using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using DradaVo.ConnectionDiagnostics.Models;
using DradaVo.ConnectionDiagnostics.Probes;
using Xunit;

namespace BackEnd.Tests.Connection
{
    /// <summary>DradaVo.ConnectionDiagnostics' probes against a listener on this machine.</summary>
    public class ConnectionProbeTests
    {
        [Fact]
        public async Task EljTargetGivenAsAUrlConnectsToItsHost()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var port = ((IPEndPoint)listener.LocalEndpoint).Port;
                var target = new ConnectionTarget { ConnectionKey = "ELJ", Url = "http://127.0.0.1:" + port + "/", PingPort = port };
                var result = await ConnectionProbe.ProbeAsync(target, new ConnectionTestOptions(), null, new ProbeContext(), CancellationToken.None);
                Assert.Null(result.Error);
                Assert.Equal("TCP connected to 127.0.0.1:" + port, result.ResponseBody);
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
