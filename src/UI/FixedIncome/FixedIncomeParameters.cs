/*
 * A modal WPF dialog that edits the output settings of an XLFixedIncomeParams object and can store
 * them as the saved defaults. Execute copies the object's view into the parametersOutput control
 * through SetData, and copies the control's values back through GetData only when the dialog
 * returns true. The reset-default and set-as-default handlers both build a fresh params object,
 * send it through SaveDefaultParams to the shared createDefaultParamsService, and then release it.
 * The cell-pick handler hides the dialog while an input prompt runs and then shows it modally
 * again. Closing the window calls Deinit on the service.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.Services;
using System;
using System.Windows;
using XL.Common;
using XL.Services;

namespace UI.FixedIncome
{
    /// <summary>
    /// Interaction logic for FixedIncomeParameters.xaml
    /// </summary>
    public partial class FixedIncomeParameters : Window
    {
        /// <summary>
        /// Each window creates one instance, and Window_Closed calls Deinit on it.
        /// </summary>
        private readonly CreateDefaultParamsService createDefaultParamsService = new CreateDefaultParamsService();
        /// <summary>
        /// Name under which the default parameter set is saved.
        /// </summary>
        private const string defaultParamsFileName = "FixedIncomeDefaultParams";

        private FixedIncomeParameters(Window owner = null)
        {
            InitializeComponent();
            Owner = owner;
            if (Owner == null)
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            else
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            parametersOutput.IsUseReferenceVisible = false;
            // Cell-selection buttons are enabled only if the helper reports Excel is open.
            parametersOutput.SelectCellsEnabled(XL.Common.Helpers.IsExcelOpened());
            parametersOutput.SelectCells += ParametersOutput_SelectCells;
            // Reset and OK come from events on child controls, not from XAML handlers on this
            // window.
            parametersOutput.ResetDefault += BtnResetDefault_Click;
            btnOK.OkClick += BtnOK_Click;
        }

        /// <summary>
        /// The caller's object is changed in place. If the dialog is cancelled or closed without
        /// OK, data keeps its original values.
        /// </summary>
        public static void Execute(ref XLFixedIncomeParams data, Window owner = null)
        {
            var dlg = new FixedIncomeParameters(owner);
            dlg.SetData(data.GetView());
            // ShowDialog returns true only after BtnOK_Click sets DialogResult.
            if (dlg.ShowDialog() == true)
                dlg.GetData(data);
        }

        private void GetData(XLFixedIncomeParams data)
        {
            data.Title.Set(parametersOutput.Title);
            var outputCell = XLEasyCell.NullIfInvalid(parametersOutput.OutputCell);
            data.Base.OutputCell.Set(outputCell);
            var clearArray = XLEasyBlock.NullIfInvalid(parametersOutput.ClearArray);
            data.Base.ClearArray.Set(clearArray);
            data.Base.UseReference.Set(parametersOutput.UseReference);
            var nullDisplay = CommonPluginSettings.EncodeNullDisplayOptions(parametersOutput.OverrideDisplay, parametersOutput.DisplayEmptyVolumeAs0, parametersOutput.DisplayNullStringAndDateAs, parametersOutput.DisplayNullNumberAs);
            data.Base.NullDisplay.Set(nullDisplay);
            data.Base.Plot.Set(parametersOutput.Plot);
            data.Base.IsSnapshot.Set(parametersOutput.Snapshot);
            data.Base.UsePrecision.Set(parametersOutput.FormatDecimals);
            // If decimal formatting is off, precision is stored as 3. DecimalPlaces is read only
            // when formatting is on.
            data.Base.Precision.Set(parametersOutput.FormatDecimals ? parametersOutput.DecimalPlaces.Value : 3);
        }

        private void SetData(XLFixedIncomeParamsView data)
        {
            parametersOutput.Title = data.Title.Value;
            parametersOutput.OutputCell = data.Base.OutputCell.Value;
            parametersOutput.ClearArray = data.Base.ClearArray.Value;
            parametersOutput.UseReference = data.Base.UseReference.Value;
            // NullDisplay holds four options in one encoded value. It is split here and rebuilt by
            // EncodeNullDisplayOptions in GetData.
            CommonPluginSettings.DecodeNullDisplayOptions(data.Base, out bool overrideDisplay, out bool displayEmptyVolumeAs0, out string displayNullStringAndDateAs, out string displayNullNumberAs);
            parametersOutput.DisplayEmptyVolumeAs0 = displayEmptyVolumeAs0;
            parametersOutput.DisplayNullStringAndDateAs = displayNullStringAndDateAs;
            parametersOutput.DisplayNullNumberAs = displayNullNumberAs;
            parametersOutput.OverrideDisplay = overrideDisplay;
            parametersOutput.Plot = data.Base.Plot.Value;
            parametersOutput.Snapshot = data.Base.IsSnapshot.Value;
            parametersOutput.FormatDecimals = data.Base.UsePrecision.Value;
            parametersOutput.DecimalPlaces = data.Base.Precision.Value;
        }

        private void SaveDefaultParams(XLFixedIncomeParamsView data)
        {
            // The request is disposed when the using block ends, right after Init returns.
            using (var request = new XLCreateDefaultParams())
            {
                request.Name.Set(defaultParamsFileName);
                request.Content.Set("Title", data.Title.Value);
                request.Content.Set("OutputCells", data.Base.OutputCell.Value);
                request.Content.Set("ClearArray", data.Base.ClearArray.Value);
                request.Content.Set("UseReference", data.Base.UseReference.Value);
                request.Content.Set("NullDisplay", data.Base.NullDisplay.Value);
                // Plot is stored as its integer value.
                request.Content.Set("Plot", (int)data.Base.Plot.Value);
                request.Content.Set("IsSnapshot", data.Base.IsSnapshot.Value);
                request.Content.Set("FormatNumbers", data.Base.UsePrecision.Value);
                request.Content.Set("NumberOfDecimalPlaces", data.Base.Precision.Value);
                // The completion callback does nothing, so the result of the save is not checked.
                createDefaultParamsService.Init(request, _ => { });
            }
        }

        private void ParametersOutput_SelectCells(object sender, RoutedEventArgs e)
        {
            // Both this dialog and its owner stay hidden until the prompt returns. Only this
            // dialog is shown again, at the end.
            Hide(); Owner?.Hide();

            if ((sender as System.Windows.Controls.Button).Name == "btnSelectOutputCell")
            {
                // select single output cell
                var cell = XLUtility.GetClearArreaOrOutputCell("Select the output cell", "Input Box", parametersOutput.OutputCell);
                if (cell != null)
                {
                    // An output cell is reduced to its top-left address. For example, " $B$2:$D$5"
                    // becomes "B2:D5" and then "B2".
                    cell = cell.Trim().Replace("$", "");
                    if (cell.Contains(":"))
                        cell = cell.Substring(0, cell.IndexOf(":"));
                    parametersOutput.OutputCell = cell;
                }
            }
            else
            {
                // select range for clearing output
                var range = XLUtility.GetClearArreaOrOutputCell("Select range for clearing", "Input Box", parametersOutput.ClearArray);
                if (range != null)
                {
                    // A clearing range keeps its full extent and is not trimmed; only "$" signs
                    // are removed.
                    range = range.Replace("$", "");
                    parametersOutput.ClearArray = range;
                }
            }
            // Shows the dialog modally again, whether or not a value was picked.
            ShowDialog();
        }

        private void BtnResetDefault_Click(object sender, RoutedEventArgs e)
        {
            // A freshly constructed params object supplies the default values. The same values go
            // both into the controls and into the saved defaults.
            var defaultData = new XLFixedIncomeParams();
            SetData(defaultData.GetView());
            SaveDefaultParams(defaultData.GetView());
            defaultData.Release();

            MessageBox.Show("Default parameters are reset!", "Default Parameters Options", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        private void BtnSetAsDefault_Click(object sender, RoutedEventArgs e)
        {
            var currData = new XLFixedIncomeParams();
            // The current control values are saved as defaults without changing the caller's data.
            GetData(currData);
            SaveDefaultParams(currData.GetView());
            currData.Release();

            MessageBox.Show("Parameters are set as a default!", "Default Parameters Options", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        private void BtnOK_Click()
        {
            // Setting DialogResult makes Execute's ShowDialog return true, so GetData runs.
            DialogResult = true;
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            createDefaultParamsService.Deinit();
        }
    }
}
