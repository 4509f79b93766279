using System.Net;
using System.Threading;
using CommonUtility;
using CU.ShMem;
using DradaVo.ConnectionManager.SSO;
using ServerInfoConfigurations;
using Xunit;
using SSOStatus = DradaVo.ConnectionManager.SSO.Entities.Status;
using ZephyrStatus = DradaVo.ConnectionManager.Zephyr.Entities.Status;

namespace BackEnd.Tests.Publisher
{
    /// <summary>The signed-in publisher's sessions kept alive: Zephyr's and SSO's heartbeats; Zephyr's own login refusing.</summary>
    [Collection(PublisherCollection.Name)]
    public class SessionTests
    {
        private static global::WeldeFen.ConnectionManager Publisher => global::WeldeFen.ConnectionManager.Instance;

        /// <summary>Zephyr's heartbeat (sent by its Step while connected) brings a new session key: the Zephyr output and the kit (ELJConnectionManager) take it.</summary>
        [Fact]
        public void ZephyrHeartbeatRefreshesTheSessionKey()
        {
            var zephyr = Publisher.ZephyrConnectionManager;
            var old = zephyr.Output.AuthKey;
            SharedNode.Provider.Enqueue(zephyr.SendHeartbeat);
            for (int i = 0; i < 100 && zephyr.Output.AuthKey == old; i++) Thread.Sleep(100);
            Assert.NotEqual(old, zephyr.Output.AuthKey);
            Assert.Equal(zephyr.Output.AuthKey, Publisher.ELJConnectionManager.Output.Kit.AuthKey);
            Assert.Equal(ZephyrStatus.Connected, zephyr.Output.Status);
        }

        /// <summary>
        /// SSO's heartbeat, on an SSO session opened as the connection manager opens it with the launcher's account: it keeps the session;
        /// once SSO has ended the session, the heartbeat reports the token expired (FPMainForm then asks to reauthenticate).
        /// </summary>
        [Fact]
        public void SSOHeartbeatKeepsTheSessionUntilSSOEndsIt()
        {
            var launcher = Publisher.LauncherConnectionManager.Output;
            var url = ServerInfoConfigurationManager.GetServerInfo("sso", launcher.Environment.ToString()).Url;
            var sso = new SSOConnectionManager(url, launcher.Credentials, launcher.AppKey, launcher.CQAppKey, false);
            sso.Connect();
            sso.SendHeartbeat();
            Assert.Equal(SSOStatus.Connected, sso.Output.Status);
            using (var client = new WebClient())
                client.UploadString(url + "/api/endAppSession", $"{{\"token\":\"{sso.Output.Token}\"}}");
            sso.SendHeartbeat();
            Assert.Equal(SSOStatus.TokenExpired, sso.Output.Status);
        }

        /// <summary>The connection tab's test of Zephyr's own login (SSO override): a wrong password is refused with Zephyr's reason.</summary>
        [Fact]
        public void ZephyrLoginRefusesAWrongPasswordWithTheReason()
        {
            var url = ServerInfoConfigurationManager.GetServerInfo("Zephyr", "DEFAULT", false).Url;
            var tested = new ManualResetEventSlim();
            string message = null;
            EConnectionTestResult result = EConnectionTestResult.ECTRError;
            ConnectionTestedResult onTested = (testResult, userKey, text, attributes) => { result = testResult; message = text; tested.Set(); };
            FSSettingsManager.Instance.FSConnectionTested += onTested;
            try
            {
                FSSettingsManager.Instance.TestFSConnection(null, PublisherFixture.User, "wrong", url, "Connection");
                Assert.True(tested.Wait(20000));
            }
            finally { FSSettingsManager.Instance.FSConnectionTested -= onTested; }
            Assert.Equal(EConnectionTestResult.ECTRInvalidParameters, result);
            Assert.Equal("Invalid password", message);
        }
    }
}
