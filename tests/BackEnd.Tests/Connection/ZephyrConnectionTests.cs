using System;
using System.Collections.Generic;
using System.IO;
using DradaVo.ConnectionManager.Zephyr;
using DradaVo.ConnectionManager.Zephyr.Entities;
using Xunit;

namespace BackEnd.Tests.Connection
{
    /// <summary>The publisher's Zephyr (market-data login) connection manager (ZephyrConnectionManager) as its Step drives it.</summary>
    public class ZephyrConnectionTests
    {
        private static List<Status> Watch(ZephyrConnectionManager zephyr)
        {
            var seen = new List<Status>();
            zephyr.OnStatusChanged += (sender, id) => seen.Add((Status)id);
            return seen;
        }

        [Fact]
        public void RefusedLoginIsRetriedAtMostOnceInTenSecondsUnlessFinal()
        {
            var zephyr = new ZephyrConnectionManager(null, false, Refused.Url(), false, "user", null, "password");
            var seen = Watch(zephyr);
            zephyr.Step(Environment.TickCount);
            Assert.Equal(new[] { Status.Connecting, Status.FailedToConnect }, seen.ToArray());
            Assert.Equal("It was not able to connect to the server", zephyr.GetStatusDescription());

            seen.Clear();
            zephyr.Step(Environment.TickCount); // the first retry goes out at once
            Assert.Equal(new[] { Status.Disconnecting, Status.Disconnected, Status.Connecting, Status.FailedToConnect }, seen.ToArray());
            seen.Clear();
            zephyr.Step(Environment.TickCount); // the next waits RECONNECTION_TIMEOUT
            Assert.Empty(seen);

            // For ICERTD a refused login is final.
            var icertd = new ZephyrConnectionManager(null, false, Refused.Url(), false, "user", null, "password", isICERTD: true);
            seen = Watch(icertd);
            icertd.Step(Environment.TickCount);
            icertd.Step(Environment.TickCount);
            Assert.Equal(new[] { Status.Connecting, Status.Error }, seen.ToArray());
            Assert.False(icertd.IsConnected);
        }

        [Fact]
        public void SamlLoginParametersDecideBetweenRetryAndFinalError()
        {
            Dictionary<string, object> Saml(string success, string webserver)
            {
                var saml = new Dictionary<string, object>
                {
                    ["success"] = success, ["cbid"] = "7",
                    ["dataserver"] = new Dictionary<string, object> { ["auth.username"] = "user", ["auth.key"] = "key", ["auth.valid"] = "true" },
                };
                if (webserver != null) saml["webserver"] = webserver;
                return saml;
            }
            Status ConnectWith(Dictionary<string, object> saml)
            {
                var zephyr = new ZephyrConnectionManager(saml, false, null, false, null, null, null);
                zephyr.Connect();
                return zephyr.Output.Status;
            }

            // Init parameters' server refuses: retried later.
            var refused = new ZephyrConnectionManager(Saml("true", Refused.Url() + "/"), false, null, false, null, null, null);
            refused.Connect();
            Assert.Equal(Status.FailedToConnect, refused.Output.Status);
            Assert.Equal("7", refused.Output.CobrandId);
            Assert.Equal("user", refused.Output.AuthUsername);
            Assert.Equal("key", refused.Output.AuthKey);
            // No init-parameters server named, or a failed SAML sign-in: final.
            Assert.Equal(Status.Error, ConnectWith(Saml("true", null)));
            Assert.Equal(Status.Error, ConnectWith(Saml("false", Refused.Url() + "/")));
        }

        /// <summary>A user name with a plus sign (the login stand-in decodes the form as a server does): it signs in
        /// and its init parameters are fetched.</summary>
        [Fact]
        public void UserNameWithPlusSignSignsInAndGetsItsInitParameters()
        {
            var root = Path.Combine(Path.GetTempPath(), "zc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            File.WriteAllText(Path.Combine(root, "data.json"), "{\"accounts\":{\"ann+x\":{\"password\":\"pw\",\"initParams\":{\"permissions\":\"PERMISSION_ICEXLQTE\"}}}}");
            using (var data = new StandIns.StandInData(Path.Combine(root, "data.json")))
            using (var server = new StandIns.Zephyr(data))
            {
                server.Start();
                var zephyr = new ZephyrConnectionManager(null, false, server.Address, false, "ann+x", null, "pw");
                zephyr.Connect();
                Assert.Equal(Status.Connected, zephyr.Output.Status);
                Assert.Equal("ann+x", zephyr.Output.AuthUsername);
            }
            Directory.Delete(root, true);
        }

        /// <summary>Heartbeats (DORLABEX.ConnectionManager.Zephyr's, and LanriLia's that ZephyrConnectionManager sends) for a user name with a plus sign are accepted.</summary>
        [Fact]
        public void HeartbeatOfUserNameWithPlusSignIsAccepted()
        {
            var root = Path.Combine(Path.GetTempPath(), "zh-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            File.WriteAllText(Path.Combine(root, "data.json"), "{\"accounts\":{\"ann+x\":{\"password\":\"pw\"}}}");
            using (var data = new StandIns.StandInData(Path.Combine(root, "data.json")))
            using (var server = new StandIns.Zephyr(data))
            {
                server.Start();
                var zephyr = new ZephyrConnectionManager(null, false, server.Address, false, "ann+x", null, "pw");
                zephyr.Connect();
                var done = new System.Threading.ManualResetEventSlim();
                var sender = new DORLABEX.ConnectionManager.Zephyr.ZephyrHeartbeatSender(server.Address, "1", "ann+x", zephyr.Output.AuthKey, null, null, s => done.Set());
                sender.SendHeartbeat();
                Assert.True(done.Wait(10000));
                Assert.Null(sender.Error);
                Assert.False(sender.StopSending);

                done.Reset();
                var lanri = new LanriLia.ZephyrHeartbeatSender(server.Address, "1", "ann+x", zephyr.Output.AuthKey, s => done.Set(), null);
                lanri.SendHeartbeat();
                Assert.True(done.Wait(10000));
                Assert.False(lanri.TokenInvalid);
            }
            Directory.Delete(root, true);
        }

        /// <summary>DradaVo.ConnectionManager.Common's ProxyLogger, which the manager puts in front of the login handler's logger.</summary>
        [Fact]
        public void TraceOfAJsonBodyReachesTheLogListeners()
        {
            var zephyr = new ZephyrConnectionManager(null, false, "https://zephyr.example/", false, "user", null, "password");
            string logged = null;
            zephyr.OnLogUpdated += (sender, message) => logged = message;
            new DradaVo.ConnectionManager.Common.Loggers.ProxyLogger(zephyr).trace("reply {\"success\":true}");
            Assert.Equal("reply {\"success\":true}", logged);
        }
    }
}
