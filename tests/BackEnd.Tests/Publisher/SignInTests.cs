using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CommonUtility;
using DORLABEX.ConnectionManager.Factory.Kit;
using DradaVo.ConnectionDiagnostics.Models;
using DradaVo.ConnectionDiagnostics.Services;
using DradaVo.ConnectionManager.Monitor;
using ServerInfoConfigurations;
using Xunit;
using SSOStatus = DradaVo.ConnectionManager.SSO.Entities.Status;
using ZephyrStatus = DradaVo.ConnectionManager.Zephyr.Entities.Status;

namespace BackEnd.Tests.Publisher
{
    /// <summary>The publisher's sign-in through the launcher, SSO and Zephyr stand-ins (PublisherFixture) and what reads it.</summary>
    [Collection(PublisherCollection.Name)]
    public class SignInTests
    {
        private static global::WeldeFen.ConnectionManager Publisher => global::WeldeFen.ConnectionManager.Instance;

        /// <summary>
        /// The launcher's account signs in to SSO, whose granted permission starts Zephyr with the SSO token; the
        /// session string and init parameters come from the account; a permission not granted keeps its service off.
        /// The providers get the publisher's connection manager from DORLABEX.ConnectionManager.Factory, so the kit they see has the
        /// publisher's kit as parent.
        /// </summary>
        [Fact]
        public void SignsInThroughTheStandIns()
        {
            Assert.Equal(DradaVo.ConnectionManager.Launcher.Entities.Status.Connected, Publisher.LauncherConnectionManager.Output.Status);
            var sso = Publisher.SSOConnectionManager.Output;
            Assert.Equal(SSOStatus.Connected, sso.Status);
            Assert.Equal(PublisherFixture.User, sso.User);
            Assert.True(sso.Permissions.LorreTorAuthorized);
            Assert.False(sso.Permissions.CQAuthorized);

            var zephyr = Publisher.ZephyrConnectionManager.Output;
            Assert.Equal(ZephyrStatus.Connected, zephyr.Status);
            Assert.Equal(PublisherFixture.User, zephyr.AuthUsername);
            Assert.Equal("127.0.0.1", zephyr.SessionParameters["conn.dflt.url"]);
            Assert.Contains("PERMISSION_ICEXLQTE", zephyr.InitParameters["permissions"]);

            var kit = DORLABEX.ConnectionManager.Factory.ConnectionManager.Instance.Get<IKitConnector>();
            Assert.Same(Publisher.ELJConnectionManager, kit);
            Assert.Same(Publisher.Output.Kit, kit.GetKit().ParentKit);
            Assert.NotNull(Publisher.ELJConnectionManager.RecognitionConnector);
            // The status tab: the main form wakes the kit (OnConnected), and the market centre stand-in answers it (one
            // line per kit of the multi-kit, with ZE; ConnectFlex, granted for bond analytics, shares the first line); the
            // granted WebICE (IT) and IDAPI services are connected.
            var status = Publisher.Output.ConnectionStatusCombiner.ConnectionStatusString;
            Assert.StartsWith("EJCF: EJ: Connected\n", status);
            Assert.Contains("IT: Connected\n", status);
            Assert.Contains("IDAPI: Connected\n", status);
        }

        /// <summary>The connection tab's SSO sign-in (SSOLoginHandler): a wrong password is refused with SSO's reason.</summary>
        [Fact]
        public void WrongPasswordIsRefusedWithTheReason()
        {
            var url = ServerInfoConfigurationManager.GetServerInfo("SSO", "DEFAULT", false).Url + "/api";
            var handler = new global::WeldeFen.SSOLoginHandler();
            Assert.False(handler.Connect(url, PublisherFixture.User, "wrong", null, null, null));
            Assert.Equal("Invalid user or password [401]", $"{handler.ResultMessage} [{handler.ResultCode}]");
            Assert.True(handler.Connect(url, PublisherFixture.User, PublisherFixture.Password, null, null, null));
            Assert.Equal(PublisherFixture.Credentials, handler.Credentials);
        }

        /// <summary>The Diagnostics tab's connection test against the stand-ins (the fixed config-download address left out).</summary>
        [Fact]
        public void ConnectionTestReachesTheSignInServices()
        {
            var service = new ConnectionTestService(Publisher.Inner);
            var targets = service.GetAvailableTargets().Where(it => it.ConnectionKey != "Config Download").ToList();
            var results = service.TestAllAsync(targets, new ConnectionTestOptions(), CancellationToken.None).Result.ToList();
            Assert.Subset(new HashSet<string>(results.Select(it => it.Target.ConnectionKey)), new HashSet<string> { "SSO", "Zephyr", "ZephyrIR", "ZephyrCF", "WELSALIO", "Field Catalog", "IDAPI" });
            Assert.All(results, it => Assert.True(it.Reachable, it.Error));
            Assert.Equal("Connected", service.CaptureCurrentState().Statuses["SSO"]);
        }

        /// <summary>The connection monitor (MonitorForm) showing the SSO manager's status when its button is chosen.</summary>
        [Fact]
        public void MonitorShowsEachServicesStatus()
        {
            using (var form = new MonitorForm(Publisher))
            {
                ((RadioButton)form.Controls.Find("rbt_SSOConnectionManager", true).Single()).Checked = true;
                Assert.Equal("Connected", form.Controls.Find("tbx_Status", true).Single().Text);
                ((RadioButton)form.Controls.Find("rbt_ZephyrConnectionManager", true).Single()).Checked = true;
                Assert.Equal("Connected", form.Controls.Find("tbx_Status", true).Single().Text);
            }
        }
    }
}
