using System;
using System.Threading;
using System.Windows.Forms;
using CommonUtility;
using CU.ShMem;
using DradaVo.Utility;
using Xunit;

namespace BackEnd.Tests.WeldeFen
{
    /// <summary>
    /// WeldeFen's start as Program.Main and FPMainForm join it (settings, the shared-memory worker node, the
    /// connection managers started from the saved settings, the RTD bus and the publisher on it), with no server
    /// on this machine. The form itself registers the WPF notification window, which Mono cannot load, so its
    /// construction is not run here.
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
            RtdLibCLR.IRtdActiveSubscriberCLR sheet = null;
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

                // The RTD bus starts (Program.Main) and the publisher that FPMainForm joins to it answers a
                // spreadsheet's subscription with the topic's first value.
                Assert.True(global::WeldeFen.FSXLBus.Instance.Start());
                global::WeldeFen.RtdDataProvider.InitInstance(connection.Output.Kit);
                sheet = (RtdLibCLR.IRtdActiveSubscriberCLR)RtdLibProxy.Factory.CreateActiveClient(false, "FSP", "Sheet", false);
                uint answered = 0;
                sheet.EvConnected += source => sheet.SendSubscribeRq(7, "IBM:LAST");
                sheet.EvValue += (source, handle, value) => answered = handle;
                for (int i = 0; i < 100 && answered == 0; i++) { Application.DoEvents(); Thread.Sleep(50); }
                Assert.Equal(7u, answered);
            }
            finally
            {
                sheet?.Dispose();
                global::WeldeFen.RtdDataProvider.DeinitInstance();
                global::WeldeFen.FSXLBus.Instance.Stop();
                global::WeldeFen.ConnectionManager.Instance.Stop();
                global::WeldeFen.ConnectionManager.Instance.Disconnect();
                runner.Stop(1000);
            }
        }
    }
}
