using System;
using System.Threading;
using CommonUtility;
using CU.ShMem;
using DradaVo.Utility;
using Xunit;

namespace BackEnd.Tests.WeldeFen
{
    /// <summary>
    /// WeldeFen's start as Program.Main and FPMainForm join it (settings, the shared-memory worker node, the
    /// connection managers started from the saved settings), with no server on this machine. The form itself
    /// registers the WPF notification window, which Mono cannot load, so its construction is not run here.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void StartsAndStaysNotConnectedWithoutServers()
        {
            XLGlobalSettings.Instance.Initialize();
            var runner = new WorkerNodeRunner();
            runner.StartClient(true);
            SharedNode.Provider.Set(runner.Node);
            Exception error = null;
            var started = new ManualResetEventSlim();
            try
            {
                var settings = FSSettingsManager.Instance;
                Assert.True(settings.LoadSettings());
                SharedNode.Provider.Enqueue(() =>
                {
                    try
                    {
                        global::WeldeFen.ConnectionManager.Instance.Start(settings.LoadSAMLConnectionInfo(), settings.FSSettings,
                            settings.CSSettings, settings.IPASettings, settings.ZESettings, settings.FSSettings.SSODeviceIds,
                            proxySettings: settings.ProxySettings, connType: settings.FSSettings.ConnectionType);
                    }
                    catch (Exception ex) { error = ex; }
                    finally { started.Set(); }
                });
                Assert.True(started.Wait(30000));
                Assert.Null(error);
                Thread.Sleep(5000); // a few steps of the connection managers
                // No launcher (sign-in host) runs here: the publisher keeps asking for it and shows "Not Connected".
                var connection = global::WeldeFen.ConnectionManager.Instance;
                Assert.Equal(DradaVo.ConnectionManager.Launcher.Entities.Status.LauncherNotFound, connection.LauncherConnectionManager.Output.Status);
                Assert.Equal(EConnectionStatus.NotConnected, connection.Output.ConnectionStatusCombiner.ConnectionStatus);
            }
            finally
            {
                global::WeldeFen.ConnectionManager.Instance.Stop();
                global::WeldeFen.ConnectionManager.Instance.Disconnect();
                runner.Stop(1000);
            }
        }
    }
}
