/*
 * Runs a modal dialog that edits an XLForwardCurvesParams record for bond-curve output. Execute
 * builds the window and copies a view of the record into the output and time panels through
 * SetData. It then shows the dialog and, only when the dialog result is true, writes the panel
 * values back into the same record through GetData. The reset-default and set-as-default handlers
 * each build a temporary record, pass its view to SaveDefaultParams for the default-params
 * service, and then release it. Window_Closed deinitializes that service.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using DORLABEX.Common.Services;
using UI.Common.Controls;
using XL.Common;
using XL.Services;

namespace UI.BondCurves
{
    public partial class BondCurvesParameters
    {
        /// <summary>
        /// Name under which SaveDefaultParams stores the defaults record.
        /// </summary>
        private const string defaultParamsFileName = "BondCurvesDefaultParams";

        /// <summary>
        /// One service per window: Init runs on every save and Deinit runs in Window_Closed.
        /// </summary>
        private readonly CreateDefaultParamsService createDefaultParamsService = new CreateDefaultParamsService();

        /// <summary>
        /// Private, so windows are only created through Execute. Both panels' ResetDefault events
        /// share one handler, and cell picking is enabled only while Excel is open.
        /// </summary>
        private BondCurvesParameters(Window owner = null)
        {
            InitializeComponent();

            Owner = owner;
            if (Owner == null)
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            else
                WindowStartupLocation = WindowStartupLocation.CenterOwner;

            parametersOutput.SelectCellsEnabled(Helpers.IsExcelOpened());
            parametersOutput.SelectCells += ParametersOutput_SelectCells;
            parametersOutput.ResetDefault += BtnResetDefault_Click;

            parametersTime.IsBondCurvesAggregation = true;
            parametersTime.IsSeasonalityVisible = false;
            parametersTime.ResetDefault += BtnResetDefault_Click;

            btnOK.OkClick += BtnOK_Click;
        }

        /// <summary>
        /// The record is changed in place rather than replaced. If the dialog closes without a true
        /// result, the record keeps its old values.
        /// </summary>
        public static void Execute(ref XLForwardCurvesParams data, Window owner = null)
        {
            var win = new BondCurvesParameters(owner);

            win.SetData(data.GetView());

            if (win.ShowDialog() != true) return;

            win.GetData(data);
        }
        
        private void GetData(XLForwardCurvesParams data)
        {
            data.Title.Set(parametersOutput.Title);
            // NullIfInvalid turns unusable cell text into null before it is stored, and the clear
            // range below is handled the same way.
            var outputCell = XLEasyCell.NullIfInvalid(parametersOutput.OutputCell);
            data.Base.OutputCell.Set(outputCell);
            var clearArray = XLEasyBlock.NullIfInvalid(parametersOutput.ClearArray);
            data.Base.ClearArray.Set(clearArray);
            data.Sort.Set(parametersOutput.Sort);
            data.Base.Plot.Set(parametersOutput.Plot);
            data.MergeSymbolHeaders.Set(parametersOutput.MergeSymbolHeaders);
            data.Base.UseReference.Set(parametersOutput.UseReference);

            data.Base.UsePrecision.Set(parametersOutput.FormatDecimals);
            // When decimal formatting is off, precision is stored as 3 whatever the spin box
            // holds.
            data.Base.Precision.Set(parametersOutput.FormatDecimals ? parametersOutput.DecimalPlaces.Value : 3);

            data.StartPeriod.RangeType.Set(parametersTime.FromRangeType);
            // Only Fixed ranges keep a real time; every other range type stores DateTime.MinValue.
            data.StartPeriod.Time.Set(parametersTime.FromRangeType == ETimeRangeType.Fixed ? parametersTime.FromTime : DateTime.MinValue);
            data.EndPeriod.RangeType.Set(parametersTime.ToRangeType);
            data.EndPeriod.Time.Set(parametersTime.ToRangeType == ETimeRangeType.Fixed ? parametersTime.ToTime : DateTime.MinValue);

            data.AutomaticRefresh.Set(parametersTime.AutomaticRefresh);
            data.BondCurvesAggregation.Set(parametersTime.BondCurvesAggregation);
            data.Months.Set(parametersTime.Months);
            data.DayOfWeek.Set(parametersTime.DayOfWeek);

            // A "now" start is encoded as unit "D", delta 0 and bars int.MinValue. SetData reads
            // this triple back as IsFromNow when the range is not a fixed date.
            if (parametersTime.IsFromNow)
            {
                data.StartPeriod.Unit.Set("D");
                data.StartPeriod.Delta.Set(0);
                data.StartPeriod.Bars.Set(int.MinValue);
            }
            else
            {
                data.StartPeriod.Unit.Set(parametersTime.FromUnit);
                // The start delta is stored as a negative offset. FromDelta 5 with FromBars
                // int.MinValue gives -5, and any real bar count gives -1. SetData applies
                // Math.Abs, so the panel shows 5 again.
                data.StartPeriod.Delta.Set(parametersTime.FromBars == int.MinValue ? -parametersTime.FromDelta : -1);
                data.StartPeriod.Bars.Set(parametersTime.FromBars);
            }

            if (parametersTime.IsToNow)
            {
                data.EndPeriod.Unit.Set("D");
                data.EndPeriod.Delta.Set(0);
                data.EndPeriod.Bars.Set(int.MinValue);
            }
            else
            {
                data.EndPeriod.Unit.Set(parametersTime.ToUnit);
                // Unlike the start, the end delta keeps its sign, and it becomes 0 when a bar
                // count is used.
                data.EndPeriod.Delta.Set(parametersTime.ToBars == int.MinValue ? parametersTime.ToDelta : 0);
                data.EndPeriod.Bars.Set(parametersTime.ToBars);
            }
        }

        private void SetData(XLForwardCurvesParamsView data)
        {
            parametersOutput.Title = data.Title.Value;
            parametersOutput.OutputCell = data.Base.OutputCell.Value;
            parametersOutput.ClearArray = data.Base.ClearArray.Value;
            parametersOutput.Sort = data.Sort.Value;
            parametersOutput.Plot = data.Base.Plot.Value;
            parametersOutput.MergeSymbolHeaders = data.MergeSymbolHeaders.Value;
            parametersOutput.UseReference = data.Base.UseReference.Value;

            parametersOutput.FormatDecimals = data.Base.UsePrecision.Value;
            parametersOutput.DecimalPlaces = data.Base.Precision.Value;

            parametersTime.FromTime = data.StartPeriod.Time.Value;
            parametersTime.FromUnit = data.StartPeriod.Unit.Value;
            // The guard is needed because Math.Abs throws OverflowException on int.MinValue; that
            // sentinel is shown as 0 instead.
            parametersTime.FromDelta = data.StartPeriod.Delta.Value > int.MinValue ? Math.Abs(data.StartPeriod.Delta.Value) : 0;
            parametersTime.FromBars = data.StartPeriod.Bars.Value;
            parametersTime.IsFromDate = data.StartPeriod.RangeType.Value == ETimeRangeType.Fixed;
            // Radio states are derived only when no bar count is stored (Bars is int.MinValue). A
            // Fixed range sets neither relative flag.
            if (parametersTime.FromBars == int.MinValue)
            {
                if (data.StartPeriod.RangeType.Value == ETimeRangeType.RelativeToOther)
                    parametersTime.IsFromRelativeToOther = true;
                else if (data.StartPeriod.RangeType.Value == ETimeRangeType.RelativeToToday)
                    parametersTime.IsFromRelativeToNow = true;

                // For example, a relative start with delta 0 or int.MinValue selects "now". A
                // fixed-date start never does.
                if (!parametersTime.IsFromDate)
                    if (data.StartPeriod.Delta.Value == 0 || data.StartPeriod.Delta.Value == int.MinValue)
                        parametersTime.IsFromNow = true;
            }

            parametersTime.ToTime = data.EndPeriod.Time.Value;
            parametersTime.ToUnit = data.EndPeriod.Unit.Value;
            // There is no Math.Abs here because GetData stores end deltas without negating them.
            parametersTime.ToDelta = data.EndPeriod.Delta.Value > int.MinValue ? data.EndPeriod.Delta.Value : 0;
            parametersTime.ToBars = data.EndPeriod.Bars.Value;
            parametersTime.IsToDate = data.EndPeriod.RangeType.Value == ETimeRangeType.Fixed;
            if (parametersTime.ToBars == int.MinValue)
            {
                if (data.EndPeriod.RangeType.Value == ETimeRangeType.RelativeToOther)
                    parametersTime.IsToRelativeToOther = true;
                else if (data.EndPeriod.RangeType.Value == ETimeRangeType.RelativeToToday)
                    parametersTime.IsToRelativeToNow = true;

                if (!parametersTime.IsToDate)
                    if (data.EndPeriod.Delta.Value == 0 || data.EndPeriod.Delta.Value == int.MinValue)
                        parametersTime.IsToNow = true;
            }

            parametersTime.AutomaticRefresh = data.AutomaticRefresh.Value;
            parametersTime.BondCurvesAggregation = data.BondCurvesAggregation.Value;
            // Empty or null Months and DayOfWeek leave the panel's current values in place.
            if (!string.IsNullOrEmpty(data.Months.Value))
                parametersTime.Months = data.Months.Value;
            if (!string.IsNullOrEmpty(data.DayOfWeek.Value))
                parametersTime.DayOfWeek = data.DayOfWeek.Value;
        }

        /// <summary>
        /// Copies each view field into a disposable XLCreateDefaultParams under string keys,
        /// casting enums to long, and hands it to the service before the using block disposes it.
        /// Some keys differ from the property names ("OutputCells", "FormatNumbers",
        /// "NumberOfDecimalPlaces"), so code reading the defaults must use these keys.
        /// </summary>
        private void SaveDefaultParams(XLForwardCurvesParamsView data)
        {
            using (var parid = new DORLABEX.Base.XLCreateDefaultParams())
            {
                parid.Name.Set(defaultParamsFileName);
                parid.Content.Set("Title", data.Title.Value);
                parid.Content.Set("OutputCells", data.Base.OutputCell.Value);
                parid.Content.Set("ClearArray", data.Base.ClearArray.Value);
                parid.Content.Set("Sort", (long)data.Sort.Value);
                parid.Content.Set("Plot", (long)data.Base.Plot.Value);
                parid.Content.Set("MergeSymbolHeaders", data.MergeSymbolHeaders.Value);
                parid.Content.Set("UseReference", data.Base.UseReference.Value);

                parid.Content.Set("FormatNumbers", data.Base.UsePrecision.Value);
                parid.Content.Set("NumberOfDecimalPlaces", data.Base.Precision.Value);

                parid.Content.Set("FromRangeType", (long)data.StartPeriod.RangeType.Value);
                parid.Content.Set("FromTime", data.StartPeriod.Time.Value);
                parid.Content.Set("FromUnit", data.StartPeriod.Unit.Value);
                parid.Content.Set("FromDelta", data.StartPeriod.Delta.Value);
                parid.Content.Set("FromBars", data.StartPeriod.Bars.Value);
                parid.Content.Set("ToRangeType", (long)data.EndPeriod.RangeType.Value);
                parid.Content.Set("ToTime", data.EndPeriod.Time.Value);
                parid.Content.Set("ToUnit", data.EndPeriod.Unit.Value);
                parid.Content.Set("ToDelta", data.EndPeriod.Delta.Value);
                parid.Content.Set("ToBars", data.EndPeriod.Bars.Value);

                parid.Content.Set("AutomaticRefresh", data.AutomaticRefresh.Value);
                parid.Content.Set("BondCurvesAggregation", (long)data.BondCurvesAggregation.Value);

                createDefaultParamsService.Init(parid);
            }
        }

        /// <summary>
        /// Hides this dialog and its owner so the user can pick cells in Excel. The sender button's
        /// name decides which field is filled, and a null result, for example from a cancelled
        /// input box, leaves the field unchanged.
        /// </summary>
        void ParametersOutput_SelectCells(object sender, RoutedEventArgs e)
        {
            Hide();
            Owner?.Hide();

            if ((sender as Button).Name == "btnSelectOutputCell")
            {
                var outputCell = XLUtility.GetClearArreaOrOutputCell("Select the output cell", "Input Box", parametersOutput.OutputCell);

                if (outputCell != null)
                {
                    // The output cell keeps only the first cell of a range, so "$B$2:$D$5" becomes
                    // "B2".
                    outputCell = outputCell.Trim().Replace("$", "");
                    if (outputCell.Contains(":")) outputCell = outputCell.Substring(0, outputCell.IndexOf(":"));
                    parametersOutput.OutputCell = outputCell;
                }
            }
            else
            {
                var clearArray = XLUtility.GetClearArreaOrOutputCell("Select range for clearing", "Input Box", parametersOutput.ClearArray);

                if (clearArray != null)
                {
                    // The clear range keeps its colon, so "$A$1:$C$3" becomes "A1:C3".
                    clearArray = clearArray.Replace("$", "");
                    parametersOutput.ClearArray = clearArray;
                }
            }

            // Shows this window modally again after the pick.
            ShowDialog();
        }

        /// <summary>
        /// Builds a fresh record that carries only a title and a start unit of "M" on top of the
        /// record's own defaults. The record is applied to both panels, saved as the new defaults,
        /// and then released.
        /// </summary>
        void BtnResetDefault_Click(object sender, RoutedEventArgs e)
        {
            var record = new XLForwardCurvesParams();
            record.Title.Set("Bond Curves Analysis");
            record.StartPeriod.Unit.Set("M");

            SetData(record.GetView());
            SaveDefaultParams(record.GetView());

            record.Release();

            MessageBox.Show("Default parameters are reset!", "Default Parameters Options", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void BtnSetAsDefault_Click(object sender, RoutedEventArgs e)
        {
            // Invalid time settings are reported and never saved.
            if (!parametersTime.Validate())
            {
                MessageBox.Show(parametersTime.ValidationError, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Uses the same GetData path as OK, so the saved defaults match what the dialog would
            // write into the caller's record.
            var data = new XLForwardCurvesParams();
            GetData(data);

            SaveDefaultParams(data.GetView());

            // The temporary record is released once its view has been saved.
            data.Release();

            MessageBox.Show("Parameters are set as a default!", "Default Parameters Options", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Takes no arguments to match the OkClick event of btnOK. It closes only after validation
        /// passes, and the true DialogResult is what lets Execute call GetData.
        /// </summary>
        void BtnOK_Click()
        {
            if (!parametersTime.Validate())
            {
                MessageBox.Show(parametersTime.ValidationError, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            DialogResult = true;
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // A false result makes Execute return without touching the record.
            DialogResult = false;
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Pairs with the Init calls made by SaveDefaultParams during the window's lifetime.
            createDefaultParamsService.Deinit();
        }
    }
}
