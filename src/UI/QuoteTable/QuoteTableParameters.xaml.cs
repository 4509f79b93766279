/*
 * A modal WPF dialog for editing quote table parameters. Execute builds it and SetData copies a
 * view of the caller's parameters into the parametersOutput control. Only when the dialog returns
 * true does GetData write the edited values back into that same object. While a cell or range is
 * picked, the dialog and its owner are hidden and the dialog is then reopened. The reset and
 * set-as-default handlers fill a temporary parameter object, pass it through SaveDefaultParams to
 * createDefaultParamsService and release it; that service is deinitialized when the window closes.
 */
using DORLABEX.Base;
using DORLABEX.Common.Services;
using System;
using System.Windows;
using System.Windows.Controls;
using XL.Common;
using XL.Services;

namespace UI.QuoteTable
{
    /// <summary>
    /// Interaction logic for QuoteTableParameters.xaml
    /// </summary>
    public partial class QuoteTableParameters : Window
    {
        private const string defaultParamsFileName = "QuoteTableDefaultParams";

        private readonly CreateDefaultParamsService createDefaultParamsService = new CreateDefaultParamsService();

        private QuoteTableParameters(Window owner = null)
        {
            InitializeComponent();

            Owner = owner;

            if (Owner == null)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            // The cell-selection buttons are enabled according to what
            // XL.Common.Helpers.IsExcelOpened returns.
            parametersOutput.SelectCellsEnabled(XL.Common.Helpers.IsExcelOpened());
            parametersOutput.SelectCells += ParametersOutput_SelectCells;
            parametersOutput.ResetDefault += BtnResetDefault_Click;

            btnOK.OkClick += BtnOK_Click;
        }

        /// <summary>
        /// The ref parameter is never reassigned; edits are written into the existing object, and a
        /// cancelled dialog leaves it untouched.
        /// </summary>
        public static void Execute( ref XLQuoteTableParams data, Window owner = null )
        {
            var dlg = new QuoteTableParameters(owner);

            dlg.SetData(data.GetView());

            if(dlg.ShowDialog() == true)
            {
                dlg.GetData(data);
            }
        }

        private void GetData(XLQuoteTableParams data)
        {
            data.Title.Set(parametersOutput.Title);

            string outCell = XLEasyCell.NullIfInvalid(parametersOutput.OutputCell);
            data.Base.OutputCell.Set(outCell);

            string clearArr = XLEasyBlock.NullIfInvalid(parametersOutput.ClearArray);
            data.Base.ClearArray.Set(clearArr);

            data.Base.UseReference.Set(parametersOutput.UseReference);

            // The four null-display settings are packed into one string, which SetData unpacks
            // with DecodeNullDisplayOptions, so the two calls must stay in step.
            string nullDisplay = DORLABEX.Common.CommonPluginSettings.EncodeNullDisplayOptions(parametersOutput.OverrideDisplay, parametersOutput.DisplayEmptyVolumeAs0, parametersOutput.DisplayNullStringAndDateAs, parametersOutput.DisplayNullNumberAs);
            data.Base.NullDisplay.Set(nullDisplay);

            data.Base.Plot.Set(parametersOutput.Plot);

            data.Base.IsSnapshot.Set(parametersOutput.Snapshot);

            data.Base.UsePrecision.Set(parametersOutput.FormatDecimals);
            // DecimalPlaces is read only when FormatDecimals is on; otherwise 3 is stored, e.g.
            // FormatDecimals false with DecimalPlaces 5 saves Precision 3.
            data.Base.Precision.Set(parametersOutput.FormatDecimals ? parametersOutput.DecimalPlaces.Value : 3);
        }

        private void SetData(XLQuoteTableParamsView data)
        {
            parametersOutput.Title = data.Title.Value;
            parametersOutput.OutputCell = data.Base.OutputCell.Value;
            parametersOutput.ClearArray = data.Base.ClearArray.Value;
            parametersOutput.UseReference = data.Base.UseReference.Value;
            DORLABEX.Common.CommonPluginSettings.DecodeNullDisplayOptions(data.Base, out var overrideDisplay, out var displayEmptyVolumeAs0, out var displayNullStringAndDateAs, out var displayNullNumberAs);
            parametersOutput.DisplayEmptyVolumeAs0 = displayEmptyVolumeAs0;
            parametersOutput.DisplayNullStringAndDateAs = displayNullStringAndDateAs;
            parametersOutput.DisplayNullNumberAs = displayNullNumberAs;
            parametersOutput.OverrideDisplay = overrideDisplay;
            parametersOutput.Plot = data.Base.Plot.Value;
            parametersOutput.Snapshot = data.Base.IsSnapshot.Value;
            parametersOutput.FormatDecimals = data.Base.UsePrecision.Value;
            parametersOutput.DecimalPlaces = data.Base.Precision.Value;
        }

        /// <summary>
        /// Most keys come from nameof, but "OutputCells", "FormatNumbers" and
        /// "NumberOfDecimalPlaces" are literal keys that differ from the property names, and Plot
        /// is saved as an int.
        /// </summary>
        private void SaveDefaultParams(XLQuoteTableParamsView data)
        {
            using (XLCreateDefaultParams content = new XLCreateDefaultParams())
            {
                content.Name.Set(defaultParamsFileName);
                content.Content.Set(nameof(data.Title), data.Title.Value);
                content.Content.Set("OutputCells", data.Base.OutputCell.Value);
                content.Content.Set(nameof(data.Base.ClearArray), data.Base.ClearArray.Value);
                content.Content.Set(nameof(data.Base.UseReference), data.Base.UseReference.Value);
                content.Content.Set(nameof(data.Base.NullDisplay), data.Base.NullDisplay.Value);
                content.Content.Set(nameof(data.Base.Plot), (int)data.Base.Plot.Value);
                content.Content.Set(nameof(data.Base.IsSnapshot), data.Base.IsSnapshot.Value);
                content.Content.Set("FormatNumbers", data.Base.UsePrecision.Value);
                content.Content.Set("NumberOfDecimalPlaces", data.Base.Precision.Value);

                // Init gets a no-op callback and null; the using block disposes content once Init
                // returns.
                createDefaultParamsService.Init(content, _ => { }, null);
            }
        }

        private void ParametersOutput_SelectCells(object sender, RoutedEventArgs e)
        {
            Hide();
            Owner?.Hide();

            // Only a button named btnSelectOutputCell takes this branch; any other sender is
            // treated as a clear-range request.
            if ((sender as Button).Name == "btnSelectOutputCell")
            {
                string outCellStr = XLUtility.GetClearArreaOrOutputCell("Select the output cell", "Input Box", parametersOutput.OutputCell);

                // A null result leaves the field as it was. Otherwise "$A$1:$B$2" becomes "A1:B2"
                // and then "A1", keeping only the first cell.
                if (outCellStr != null)
                {
                    outCellStr = outCellStr.Trim().Replace("$", "");

                    if (outCellStr.Contains(":"))
                    {
                        outCellStr = outCellStr.Substring(0, outCellStr.IndexOf(":"));
                    }

                    parametersOutput.OutputCell = outCellStr;
                }
            }
            else
            {
                string clearArrayRange = XLUtility.GetClearArreaOrOutputCell("Select range for clearing", "Input Box", parametersOutput.ClearArray);

                if (clearArrayRange != null)
                {
                    // Unlike the output cell, the clear range keeps both ends and is not trimmed;
                    // only "$" signs are removed.
                    clearArrayRange = clearArrayRange.Replace("$", "");
                    parametersOutput.ClearArray = clearArrayRange;
                }
            }

            ShowDialog();
        }

        private void BtnResetDefault_Click(object sender, RoutedEventArgs e)
        {
            // A newly constructed parameter object supplies the default values; it is both shown
            // in the dialog and saved, then released.
            XLQuoteTableParams defaultData = new XLQuoteTableParams();

            SetData(defaultData.GetView());
            SaveDefaultParams(defaultData.GetView());

            defaultData.Release();

            _ = MessageBox.Show("Default parameters are reset!", "Default Parameters Options", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void BtnSetAsDefault_Click(object sender, RoutedEventArgs e)
        {
            // The current entries go into a temporary object, so they are saved as defaults
            // without changing the caller's data.
            XLQuoteTableParams data = new XLQuoteTableParams();

            GetData(data);
            SaveDefaultParams(data.GetView());

            data.Release();

            _ = MessageBox.Show("Parameters are set as a default!", "Default Parameters Options", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void BtnOK_Click()
        {
            // A true DialogResult makes Execute copy the entries back with GetData.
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
