/*
 * A dialog for viewing and editing a URL, user name and password. Values arrive through the read
 * service's callback, which is moved onto the UI thread before the text boxes are filled. OK sends
 * the edited values through UpdateZephyrSettingsService and closes the window. Closing sets a flag
 * and disposes the read service so that later replies are ignored.
 */
#region

using System;
using System.ComponentModel;
using System.Windows;
using DORLABEX.Base;
using CU.ShMem;
using CU.WPF;
using DORLABEX.Common.Services;
using UI.Common;

#endregion

namespace UI.ConnectionSettings {
  public partial class ConnectionSettings {
    /// <summary>
    /// Set in OnClosing. FillControls checks it so that a reply arriving after the window closes
    /// leaves the controls alone.
    /// </summary>
    private volatile bool _isClosed;
    private readonly ReadConnectionParamsService _readConnParamsSvc = new ReadConnectionParamsService();

    private ConnectionSettings(Window owner) {
      InitializeComponent();
      Owner = owner;
      if (owner == null) {
        WindowStartupLocation = WindowStartupLocation.CenterScreen;
      } else {
        WindowStartupLocation = WindowStartupLocation.CenterOwner;
      }
    }

    /// <summary>
    /// Shows a PubMain window modally through WpfNodeRunner with the given owner, rather than
    /// creating this class.
    /// </summary>
    public static void Execute(Window owner = null) {
      var wnd = new CUPublisher.PubMain {
        Owner = owner
      };

      WpfNodeRunner.ShowDialog(wnd);
    }

    private void ParamsToContols() {
      using (var args = new XLReadConnectionParams()) {
        // Asks for a non-snapshot read. The result is handed to OnFileConfigurationServiceRqData.
        args.IsSnapshot.Set(false);
        _readConnParamsSvc.Init(args, OnFileConfigurationServiceRqData, null);
      }
    }

    private void OnFileConfigurationServiceRqData(INodeSvcT<XLReadConnectionParamsView, TConnectionParamsView> service) {
      // The callback may run on another thread, and controls may only be touched on the dispatcher
      // thread. Invoke waits until FillControls has run.
      if (Dispatcher.CheckAccess()) {
        FillControls(service);
      } else {
        Dispatcher.Invoke(() => FillControls(service));
      }
    }

    private void FillControls(INodeSvcT<XLReadConnectionParamsView, TConnectionParamsView> service) {
      if (_isClosed) {
        return;
      }
      // On error the message is shown and the fields keep their current values.
      if (((INodeSvc)service).IsError) {
        var error = ((INodeSvc)service).ErrorView;
        MessageBox.Show(error.GetString());
        return;
      }

      var zephyrSettings = service.RpView;
      txtUrl.Text = zephyrSettings.Url;
      txtUser.Text = zephyrSettings.User;
      txtPass.Password = zephyrSettings.Password;
    }

    private void OkClick(object sender, RoutedEventArgs e) {
      using (var args = new XLUpdateZephyrSettings()) {
        args.Url = txtUrl.Text;
        args.User = txtUser.Text;
        args.Password = txtPass.Password;
        new UpdateZephyrSettingsService(
          args,
          svc => { ((IDisposable)svc).Dispose(); }
        );
        Close();
      }
    }

    protected override void OnClosing(CancelEventArgs e) {
      _isClosed = true;
      _readConnParamsSvc?.Dispose();
      base.OnClosing(e);
    }

    private void btnSettings_Click(object sender, RoutedEventArgs e) {
      // Opens a separate PubMain dialog without an owner.
      var connWindows = new CUPublisher.PubMain();
      connWindows.ShowDialog();
    }
  }
}
