using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CU.ShMem;
using DORLABEX.Common.Processors;
using DradaVo.Utility;
using Xunit;

namespace BackEnd.Tests.WeldeFen
{
    /// <summary>
    /// WeldeFen's start as Program.Main runs it (settings, the RTD bus, the main form with its shared-memory worker
    /// node and connection managers), with no server on this machine, and its close through the tray menu.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void MainWindowOpensNotConnectedAndCloses()
        {
            XLGlobalSettings.Instance.Initialize();
            Assert.True(global::WeldeFen.FSXLBus.Instance.Start());
            var form = PublisherWindow.Start();
            RtdLibCLR.IRtdActiveSubscriberCLR sheet = null;
            try
            {
                // The main window shows its Status tab; Advanced Options adds the settings tabs.
                var tabs = (string[])form.Invoke(new Func<string[]>(() =>
                {
                    ((CheckBox)form.Controls.Find("chkShowAdvancedOptions", true)[0]).Checked = true;
                    return ((TabControl)form.Controls.Find("myTabs", true)[0]).TabPages.Cast<TabPage>().Select(page => page.Name).ToArray();
                }));
                Assert.True(form.Visible);
                Assert.Equal(new[] { "tpStatus", "tpConnection", "tpBlackScholes", "tpCscreen", "tpIPAConnection", "tpZEConnection",
                    "tpProxy", "tpPublisherParameters", "tpOptionCalculator" }, tabs);

                // No launcher (sign-in host) runs here: the publisher keeps asking for it and shows "Not Connected".
                var connection = global::WeldeFen.ConnectionManager.Instance;
                for (int i = 0; i < 100 && connection.LauncherConnectionManager?.Output?.Status != DradaVo.ConnectionManager.Launcher.Entities.Status.LauncherNotFound; i++)
                    Thread.Sleep(100);
                Assert.Equal(DradaVo.ConnectionManager.Launcher.Entities.Status.LauncherNotFound, connection.LauncherConnectionManager.Output.Status);
                Assert.Equal(CommonUtility.EConnectionStatus.NotConnected, connection.Output.ConnectionStatusCombiner.ConnectionStatus);

                // The publisher that FPMainForm joins to the RTD bus answers a spreadsheet's subscription with the topic's
                // first value.
                global::WeldeFen.RtdDataProvider.InitInstance(connection.Output.Kit);
                sheet = (RtdLibCLR.IRtdActiveSubscriberCLR)RtdLibProxy.Factory.CreateActiveClient(false, "FSP", "Sheet", false);
                uint answered = 0;
                sheet.EvConnected += source => sheet.SendSubscribeRq(7, "IBM:LAST");
                sheet.EvValue += (source, handle, value) => answered = handle;
                for (int i = 0; i < 400 && answered == 0; i++) { Application.DoEvents(); Thread.Sleep(50); }
                Assert.Equal(7u, answered);
            }
            finally
            {
                sheet?.Dispose();
                form.Shutdown();
                global::WeldeFen.FSXLBus.Instance.Stop();
            }
            Assert.True(form.IsDisposed);
        }
    }

    /// <summary>
    /// The publisher's main form run as Program.Main runs it, on the process's one UI thread, which is also the posting
    /// thread (MessageQueuePoster) and hosts the GUI node (WinFormsNodeRunner); opened and closed through its tray menu
    /// ("Show Main Window", "Shutdown").
    /// </summary>
    internal sealed class PublisherWindow : global::WeldeFen.FPMainForm
    {
        private static CU.WinForms.WinFormsNodeRunner ourRunner;
        private readonly ManualResetEventSlim shown = new ManualResetEventSlim();
        private readonly ManualResetEventSlim closed = new ManualResetEventSlim();
        private bool opening;

        public static PublisherWindow Start()
        {
            PublisherWindow form = null;
            Exception error = null;
            DalleZo.Utility.MessageQueuePoster.SynchronizingObject.Invoke(new Action(() =>
            {
                try
                {
                    if (ourRunner == null)
                        (ourRunner = new CU.WinForms.WinFormsNodeRunner()).Start(true);
                    form = new PublisherWindow();
                    form.Disposed += (sender, e) => form.closed.Set();
                    form.Show();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            }), null);
            if (error != null)
                throw new InvalidOperationException("The main form was not built.", error);
            if (!form.shown.Wait(30000))
                throw new TimeoutException("The main window did not open.");
            return form;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The form starts hidden in the tray; once its window exists the tray menu opens it.
            if (!opening && (opening = true))
                BeginInvoke(new Action(() =>
                {
                    OnShowMainWindowMenuItem(this, EventArgs.Empty);
                    shown.Set();
                }));
        }

        /// <summary>Closes the form, waits for it, and stops what Program.Main stops after the form.</summary>
        public void Shutdown()
        {
            BeginInvoke(new Action(() => OnShutdownMenuItem(this, EventArgs.Empty)));
            closed.Wait(60000);
            // The form's shutDown disposes the process-wide WeldeFen.ConnectionManager, whose guard lets that happen
            // once: the second form of a run (the fixture's or this class's) would leave its managers connected (a
            // WELSALIO sender loop then kept the process alive after the run), so its own connection is disposed here.
            global::WeldeFen.ConnectionManager.Instance.Inner?.Dispose();
            ProviderNode.Instance.Stop(1000);
            SharedNode.Provider.Node?.Runner?.Stop(1000);
            CU.Core.Misc.ExternalCommand.CommandReceiver = null;
        }
    }
}
