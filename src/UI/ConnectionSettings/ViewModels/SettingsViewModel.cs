/*
 * Exposes the settings models and the commands that act on them for WPF binding. Each command gets
 * its target from GenericCommand's type argument: SaveAllCommand works on the whole view model,
 * the others on a single model or on nothing. The can-execute checks read IsChanged, IsDisposed
 * and the credential fields, so which commands are enabled follows each model's edit state.
 * ConnectionParams has no save path.
 */
using static CU.Core.Branding;
using CU.WPF;
using System.Diagnostics;
using System.Windows;
using UI.ConnectionSettings.Common;
using UI.ConnectionSettings.Models;
using UI.ConnectionSettings.ViewModels;

namespace UI.ConnectionSettings.ViewModels
{
    /// <summary>
    /// The five models are created with the view model and disposed through BaseViewModel's
    /// reflection over public properties.
    /// </summary>
    public class SettingsViewModel : BaseViewModel
    {
        /// <summary>
        /// SaveAllCommand leaves this model out, since its values are only read from the
        /// connection.
        /// </summary>
        public ConnectionParamsModel ConnectionParams { get; } = new ConnectionParamsModel();

        public CScreenSettingsModel CScreenSettings { get; } = new CScreenSettingsModel();

        public IPASettingsModel IPASettings { get; } = new IPASettingsModel();

        public ZephyrSettingsModel ZephyrSettings { get; } = new ZephyrSettingsModel();

        public GlobalSettingsModel GlobalSettings { get; } = new GlobalSettingsModel();

        /// <summary>
        /// The can-execute check reads all four IsChanged flags, so the command stays enabled while
        /// any one model has unsaved edits.
        /// </summary>
        public System.Windows.Input.ICommand SaveAllCommand { get; } =
            new GenericCommand<SettingsViewModel>(
                vm =>
                {
                    // All four models are saved in this order; each Save returns early with
                    // ERR_NOTHING_TO_SEND when its model is unchanged.
                    vm.CScreenSettings.Save();
                    vm.IPASettings.Save();
                    vm.ZephyrSettings.Save();
                    vm.GlobalSettings.Save();
                },
                vm => vm != null &&
                      !vm.IsDisposed &&
                      (vm.GlobalSettings.IsChanged ||
                       vm.ZephyrSettings.IsChanged ||
                       vm.IPASettings.IsChanged ||
                       vm.CScreenSettings.IsChanged));

        /// <summary>
        /// While the can-execute check holds, the model is always changed and not disposed, so Save
        /// does not reach its ERR_NOTHING_TO_SEND branch through this command.
        /// </summary>
        public System.Windows.Input.ICommand SaveCommand { get; } =
            new GenericCommand<UpdateModel>(
                model =>
                {
                    model.Save();
                },
                model => model != null &&
                         model.IsChanged &&
                         !model.IsDisposed);

        /// <summary>
        /// A save is attempted only when there are edits, a user name, and either a password or an
        /// OTP code.
        /// </summary>
        public System.Windows.Input.ICommand UpdateZephyrCredentialsCommand { get; } =
            new GenericCommand<ZephyrSettingsModel>(
                model =>
                {
                    // -32100 matches OTP_NEEDED; any other result, including ERR_OK, shows no
                    // dialog.
                    if (model.Save() == -32100)
                    {
                        // The dialog gets the same model whose Save returned the result.
                        WpfNodeRunner.ShowDialog(new TFADialog(model));
                    }
                },
                model => model != null &&
                         model.IsChanged &&
                         !model.IsDisposed &&
                         !string.IsNullOrEmpty(model.User) &&
                         (!string.IsNullOrEmpty(model.Password) || !string.IsNullOrEmpty(model.OtpCode)));

        /// <summary>
        /// Enabled while User or Password is non-empty, even with no unsaved edits; OtpCode is left
        /// untouched.
        /// </summary>
        public System.Windows.Input.ICommand ResetZephyrCredentialsCommand { get; } =
            new GenericCommand<ZephyrSettingsModel>(
                model =>
                {
                    // Both fields are cleared before Save, which marks the model changed, so the
                    // save always has something to send.
                    model.User = model.Password = string.Empty;
                    model.Save();
                },
                model => model != null &&
                         !model.IsDisposed &&
                         !(string.IsNullOrEmpty(model.User) && string.IsNullOrEmpty(model.Password)));

        public System.Windows.Input.ICommand ShowErrorCommand { get; } =
            new GenericCommand<UpdateModel>(
                model =>
                {
                    // Initialize(TErrorView) can set Error without adding any per-property error,
                    // so that message is not shown here.
                    if (model.HasErrors)
                    {
                        // Only the latest message is shown; older entries in the per-property
                        // lists are dropped by the clear below.
                        MessageBox.Show(
                            model.Error,
                            "Error",
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);

                        // Passing null clears the errors of every property, not only the one
                        // shown.
                        model.ClearErrors(null);
                    }
                });

        /// <summary>
        /// The command parameter is ignored; Folder comes from the static import of Branding.
        /// </summary>
        public System.Windows.Input.ICommand ShowDataFolderCommand { get; } =
            new GenericCommand<object>(_ => Process.Start(Folder.Data));

        public System.Windows.Input.ICommand ShowLogFolderCommand { get; } =
            new GenericCommand<object>(_ => Process.Start(Folder.Log));
    }
}
