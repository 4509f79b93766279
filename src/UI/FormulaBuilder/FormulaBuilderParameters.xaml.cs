/*
 * A modal WPF dialog that edits an XLFormulaBuilderParams object through three child panels:
 * output, data and time. Execute creates the window, loads the object into the panels with SetData
 * and shows it modally. It writes panel values back with GetData only when the dialog closes with
 * a true result. While open, the window relays panel events between panels, and its reset and
 * set-as-default handlers build a fresh params object, load or read it, and send it through a
 * per-window service that Window_Closed deinitializes.
 */
using System;
using System.Windows;
using UI.Common.Controls;
using UI.Common.Utility;
using XL.Common;
using XL.Services;
using DORLABEX.Base;
using DORLABEX.Common.Services;
using CU.ShMem;
using DORLABEX.Base.Enums;

namespace UI.FormulaBuilder
{
    /// <summary>
    /// Interaction logic for FormulaBuilderParameters.xaml.
    /// </summary>
    public partial class FormulaBuilderParameters : Window
    {
        /// <summary>
        /// Name given to every saved set of defaults in SaveDefaultParams.
        /// </summary>
        private const string defaultParamsFileName = "FormulaDefaultParams";

        /// <summary>
        /// One service instance per window: SaveDefaultParams calls Init on it for each save, and
        /// Window_Closed calls Deinit.
        /// </summary>
        private readonly CreateDefaultParamsService createDefaultParamsService = new CreateDefaultParamsService();
        
        /// <summary>
        /// Private, so Execute is the only way to create the dialog; with no owner the window
        /// centers on screen instead of on the owner.
        /// </summary>
        private FormulaBuilderParameters(Window owner)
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

            // The output panel's cell-selection buttons are enabled only when
            // Helpers.IsExcelOpened reports true.
            parametersOutput.SelectCellsEnabled(Helpers.IsExcelOpened());
            parametersOutput.SelectCells += ParametersOutput_SelectCells;
            // The ResetDefault events of all three panels go to the same handler, so resetting
            // from any panel resets all of them.
            parametersOutput.ResetDefault += BtnResetDefault_Click;

            parametersData.DisplayOptionsVisibility(false);
            parametersData.SnapshotChanged += ParametersData_SnapshotChanged;
            parametersData.ResetDefault += BtnResetDefault_Click;
            
            parametersTime.AutomaticRefreshChanged += ParametersTime_AutomaticRefreshChanged;
            parametersTime.AggregationChanged += ParametersTime_AggregationChanged;
            parametersTime.SeasonalityChanged += ParametersTime_SeasonalityChanged;
            parametersTime.ResetDefault += BtnResetDefault_Click;

            // OK goes through BtnOK_Click so that time validation runs before the dialog can close
            // with a true result.
            btnOK.OkClick += BtnOK_Click;
        }

        /// <summary>
        /// The object passed in is changed in place and the reference is never reassigned.
        /// GetValueOrDefault turns a null ShowDialog result into false, so a cancelled or closed
        /// dialog leaves the object untouched.
        /// </summary>
        public static void Execute(ref XLFormulaBuilderParams data, Window owner = null)
        {
            var wnd = new FormulaBuilderParameters(owner);
            wnd.SetData(data);
            if (wnd.ShowDialog().GetValueOrDefault())
            {
                wnd.GetData(data);
            }
        }

        /// <summary>
        /// Reverses SetData but normalizes several values on the way: time-only fields, ShowNA from
        /// Fill, and the sentinel encoding of start and end periods.
        /// </summary>
        private void GetData(XLFormulaBuilderParams data)
        {
            data.Title.Set(parametersOutput.Title);

            // The output cell and clear range pass through NullIfInvalid before they are stored.
            string outputCell = XLEasyCell.NullIfInvalid(parametersOutput.OutputCell);
            data.Base.OutputCell.Set(outputCell);

            string clearArray = XLEasyBlock.NullIfInvalid(parametersOutput.ClearArray);
            data.Base.ClearArray.Set(clearArray);

            data.Sort.Set(parametersOutput.Sort);
            data.Base.Plot.Set(parametersOutput.Plot);
            data.Base.UseReference.Set(parametersOutput.UseReference);

            data.Base.UsePrecision.Set(parametersOutput.FormatDecimals);
            // With decimal formatting off, precision is stored as 3 whatever the DecimalPlaces
            // control holds.
            data.Base.Precision.Set(parametersOutput.FormatDecimals ? parametersOutput.DecimalPlaces.Value : 3);
            // ShowNA is derived from Fill and both are stored; SetData reads them back with ShowNA
            // taking precedence.
            data.Base.ShowNA.Set(parametersData.Fill == EFill.ShowNA);
            data.Fill.Set(parametersData.Fill);
            data.TimelineMerge.Set(parametersData.TimelineMerge);
            data.Base.IsSnapshot.Set(parametersData.Snapshot);
            
            data.StartPeriod.RangeType.Set(parametersTime.FromRangeType);
            // A time is kept only for a Fixed range; other range types store DateTime.MinValue.
            data.StartPeriod.Time.Set(parametersTime.FromRangeType == ETimeRangeType.Fixed ? parametersTime.FromTime : DateTime.MinValue);

            data.EndPeriod.RangeType.Set(parametersTime.ToRangeType);
            data.EndPeriod.Time.Set(parametersTime.ToRangeType == ETimeRangeType.Fixed ? parametersTime.ToTime : DateTime.MinValue);

            data.AutomaticRefresh.Set(parametersTime.AutomaticRefresh);

            data.AggregationCount.Set(parametersTime.OutputGranularity);
            data.AggregationType.Set(parametersTime.Aggregation);

            data.Seasonality.Set(parametersTime.Seasonality);
            data.Months.Set(parametersTime.Months);
            data.DayOfWeek.Set(parametersTime.DayOfWeek);

            // Cleared first so that if either bound is missing, the stored range is the empty
            // string rather than a stale value.
            data.IntradayTimeRange.Set(String.Empty);
            if (parametersTime.IntradayTimeRangeFrom.HasValue && parametersTime.IntradayTimeRangeTo.HasValue)
            {
                var range = new TTimeOfDayRange { From = parametersTime.IntradayTimeRangeFrom.Value, To = parametersTime.IntradayTimeRangeTo.Value };
                data.IntradayTimeRange.Set(range.ToString());
            }

            // "Now" is encoded as unit "D", delta 0 and bars int.MinValue, which SetData's checks
            // map back to IsFromNow.
            if (parametersTime.IsFromNow)
            {
                data.StartPeriod.Unit.Set("D");
                data.StartPeriod.Delta.Set(0);
                data.StartPeriod.Bars.Set(int.MinValue);
            }
            else
            {
                data.StartPeriod.Unit.Set(parametersTime.FromUnit);
                // Bars of int.MinValue means no bar count, and then the delta is stored negated so
                // the start lies in the past, e.g. FromDelta 5 becomes -5. With a bar count the
                // delta is fixed at -1.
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
                // Unlike the start, the end delta is stored unnegated, and it is 0 when a bar
                // count is given.
                data.EndPeriod.Delta.Set(parametersTime.ToBars == int.MinValue ? parametersTime.ToDelta : 0);
                data.EndPeriod.Bars.Set(parametersTime.ToBars);
            }
        }

        /// <summary>
        /// Copies the params object into the three panels, then refreshes derived state. Panel
        /// flags for relative or now ranges are only ever set to true here.
        /// </summary>
        private void SetData(XLFormulaBuilderParams data)
        {
            parametersOutput.Title = data.Title.Value;
            parametersOutput.OutputCell = data.Base.OutputCell.Value;
            parametersOutput.ClearArray = data.Base.ClearArray.Value;
            parametersOutput.Sort = data.Sort.Value;
            parametersOutput.Plot = data.Base.Plot.Value;
            parametersOutput.UseReference = data.Base.UseReference.Value;

            parametersOutput.FormatDecimals = data.Base.UsePrecision.Value;
            parametersOutput.DecimalPlaces = data.Base.Precision.Value;
            // ShowNA overrides whatever Fill holds.
            parametersData.Fill = data.Base.ShowNA.Value ? EFill.ShowNA : data.Fill.Value;
            parametersData.TimelineMerge = data.TimelineMerge.Value;
            parametersData.Snapshot = data.Base.IsSnapshot.Value;
            
            parametersTime.FromTime = data.StartPeriod.Time.Value;
            parametersTime.FromUnit = data.StartPeriod.Unit.Value;
            // Abs undoes the negation applied by GetData, e.g. -5 gives 5. int.MinValue is
            // excluded because Math.Abs throws OverflowException for it, so it maps to 0.
            parametersTime.FromDelta = data.StartPeriod.Delta.Value > Int32.MinValue ? Math.Abs(data.StartPeriod.Delta.Value) : 0;
            parametersTime.FromBars = data.StartPeriod.Bars.Value; 
            parametersTime.IsFromDate = data.StartPeriod.RangeType.Value == ETimeRangeType.Fixed;
            // The range-type flags are derived only when there is no bar count.
            if (parametersTime.FromBars == Int32.MinValue)
            {
                if (data.StartPeriod.RangeType.Value == ETimeRangeType.RelativeToOther)
                {
                    parametersTime.IsFromRelativeToOther = true;
                }

                if (data.StartPeriod.RangeType.Value == ETimeRangeType.RelativeToToday)
                {
                    parametersTime.IsFromRelativeToNow = true;
                }

                // A non-fixed start with delta 0 or the int.MinValue sentinel is shown as "now",
                // matching what GetData writes when IsFromNow is set.
                if (!parametersTime.IsFromDate && (data.StartPeriod.Delta.Value == 0 || data.StartPeriod.Delta.Value == Int32.MinValue))
                {
                    parametersTime.IsFromNow = true;
                }
            }

            parametersTime.ToTime = data.EndPeriod.Time.Value;
            parametersTime.ToUnit = data.EndPeriod.Unit.Value;
            // The end delta is used as stored, with only the int.MinValue sentinel mapped to 0.
            parametersTime.ToDelta = data.EndPeriod.Delta.Value > Int32.MinValue ? data.EndPeriod.Delta.Value : 0;
            parametersTime.ToBars = data.EndPeriod.Bars.Value;
            parametersTime.IsToDate = data.EndPeriod.RangeType.Value == ETimeRangeType.Fixed;
            if (parametersTime.ToBars == Int32.MinValue)
            {
                if (data.EndPeriod.RangeType.Value == ETimeRangeType.RelativeToOther)
                {
                    parametersTime.IsToRelativeToOther = true;
                }

                if (data.EndPeriod.RangeType.Value == ETimeRangeType.RelativeToToday)
                {
                    parametersTime.IsToRelativeToNow = true;
                }

                if (!parametersTime.IsToDate && (data.EndPeriod.Delta.Value == 0 || data.EndPeriod.Delta.Value == Int32.MinValue))
                {
                    parametersTime.IsToNow = true;
                }
            }
            
            parametersTime.AutomaticRefresh = data.AutomaticRefresh.Value;
            parametersTime.OutputGranularity = data.AggregationCount.Value;
            parametersTime.Aggregation = data.AggregationType.Value;
            parametersTime.Seasonality = data.Seasonality.Value;
            // An empty months or day-of-week string keeps the panel's current selection.
            if (!String.IsNullOrEmpty(data.Months.Value))
            {
                parametersTime.Months = data.Months.Value;
            }
            if (!String.IsNullOrEmpty(data.DayOfWeek.Value))
            {
                parametersTime.DayOfWeek = data.DayOfWeek.Value;
            }
            // If Parse returns null, the panel's intraday range is left as it was.
            var range = TTimeOfDayRange.Parse(data.IntradayTimeRange.Value);
            if (range != null)
            {
                parametersTime.IntradayTimeRangeFrom = range.From;
                parametersTime.IntradayTimeRangeTo = range.To;
            }

            // Runs after every time property is set. The data panel is then updated from the final
            // time-panel values, as the change handlers do during editing.
            parametersTime.UpdateTimeRange();

            parametersData.UpdateAutomaticRefreshDependencies(parametersTime.AutomaticRefresh);
            parametersData.UpdateSeasonalityDependencies(
                parametersTime.Seasonality,
                parametersTime.Aggregation,
                parametersTime.OutputGranularity
            );
        }

        /// <summary>
        /// Copies each field into named content entries, casting enums to long, and passes them to
        /// the service under defaultParamsFileName.
        /// </summary>
        private void SaveDefaultParams(XLFormulaBuilderParams data)
        {
            using (var @params = new XLCreateDefaultParams())
            {
                @params.Name.Set(defaultParamsFileName);
                @params.Content.Set("Title", data.Title.Value);
                @params.Content.Set("OutputCells", data.Base.OutputCell.Value);
                @params.Content.Set("ClearArray", data.Base.ClearArray.Value);
                @params.Content.Set("Sort", (long)data.Sort.Value);
                @params.Content.Set("Plot", (long)data.Base.Plot.Value);
                @params.Content.Set("UseReference", data.Base.UseReference.Value);
                @params.Content.Set("FormatNumbers", data.Base.UsePrecision.Value);
                @params.Content.Set("NumberOfDecimalPlaces", data.Base.Precision.Value);
                @params.Content.Set("Fill", (long)data.Fill.Value);
                @params.Content.Set("TimelineMerge", (long)data.TimelineMerge.Value);
                @params.Content.Set("IsSnapshot", data.Base.IsSnapshot.Value);
                @params.Content.Set("FromRangeType", (long)data.StartPeriod.RangeType.Value);
                @params.Content.Set("FromTime", data.StartPeriod.Time.Value);
                @params.Content.Set("FromUnit", data.StartPeriod.Unit.Value);
                @params.Content.Set("FromDelta", data.StartPeriod.Delta.Value);
                @params.Content.Set("FromBars", data.StartPeriod.Bars.Value);
                @params.Content.Set("ToRangeType", (long)data.EndPeriod.RangeType.Value);
                @params.Content.Set("ToTime", data.EndPeriod.Time.Value);
                @params.Content.Set("ToUnit", data.EndPeriod.Unit.Value);
                @params.Content.Set("ToDelta", data.EndPeriod.Delta.Value);
                @params.Content.Set("ToBars", data.EndPeriod.Bars.Value);
                @params.Content.Set("AutomaticRefresh", data.AutomaticRefresh.Value);
                @params.Content.Set("OutputGranularity", data.AggregationCount.Value);
                @params.Content.Set("Aggregation", (long)data.AggregationType.Value);
                @params.Content.Set("Seasonality", data.Seasonality.Value);
                @params.Content.Set("Months", data.Months.Value);
                @params.Content.Set("DayOfWeek", data.DayOfWeek.Value);
                @params.Content.Set("IntradayTimeRange", data.IntradayTimeRange.Value);
                // The completion callback ignores its argument, and the params object is disposed
                // as soon as Init returns.
                createDefaultParamsService.Init(@params, _ => { }, null);
            }
        }

        /// <summary>
        /// Hides this dialog and its owner while the user picks cells in Excel. The sender's name
        /// decides whether the output cell or the clear range is edited.
        /// </summary>
        private void ParametersOutput_SelectCells(object sender, RoutedEventArgs e)
        {
            Hide();
            Owner?.Hide();

            if ((sender as FrameworkElement).Name == "btnSelectOutputCell")
            {
                string outputCell = XLUtility.GetClearArreaOrOutputCell("Select the output cell", "Input Box", parametersOutput.OutputCell);
                if (outputCell != null)
                {
                    // Strips "$" markers and keeps only the first cell of a range, e.g. "
                    // $B$2:$D$9" becomes "B2".
                    outputCell = outputCell.Trim().Replace("$", "");
                    if (outputCell.Contains(":"))
                        outputCell = outputCell.Substring(0, outputCell.IndexOf(":"));
                    parametersOutput.OutputCell = outputCell;
                }
            }
            else
            {
                string clearArray = XLUtility.GetClearArreaOrOutputCell("Select range for clearing", "Input Box", parametersOutput.ClearArray);
                if (clearArray != null)
                {
                    // The clear range keeps its colon; only "$" is removed, and it is not trimmed.
                    clearArray = clearArray.Replace("$", "");
                    parametersOutput.ClearArray = clearArray;
                }
            }

            // Shows the dialog modally again whether or not a value was returned.
            ShowDialog();
        }

        private void ParametersData_SnapshotChanged(object sender, RoutedEventArgs e)
        {
            // Snapshot and use reference are mutually exclusive
            // Control their enabled flags here
            parametersOutput.IsUseReferenceEnabled = !parametersData.Snapshot;
        }

        private void ParametersTime_AutomaticRefreshChanged(object sender, RoutedEventArgs e)
        {
            parametersData.UpdateAutomaticRefreshDependencies(parametersTime.AutomaticRefresh);
        }

        /// <summary>
        /// Aggregation and seasonality changes pass the same three time values but call different
        /// update methods on the data panel.
        /// </summary>
        private void ParametersTime_AggregationChanged(object sender, RoutedEventArgs e)
        {
            parametersData.UpdateAggregationDependencies(
                parametersTime.Seasonality,
                parametersTime.Aggregation,
                parametersTime.OutputGranularity
            );
        }

        private void ParametersTime_SeasonalityChanged(object sender, RoutedEventArgs e)
        {
            parametersData.UpdateSeasonalityDependencies(
                parametersTime.Seasonality,
                parametersTime.Aggregation,
                parametersTime.OutputGranularity
            );
        }

        /// <summary>
        /// Builds a fresh params object with only IsSnapshot set, loads it into the panels and
        /// saves it as the defaults. It then releases the object; the dialog stays open showing the
        /// defaults.
        /// </summary>
        private void BtnResetDefault_Click(object sender, RoutedEventArgs e)
        {
            var data = new XLFormulaBuilderParams();
            data.Base.IsSnapshot.Set(true);
            SetData(data);
            SaveDefaultParams(data);
            data.Release();

            MessageBox.Show("Default parameters are reset!", "Default Parameters Options", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        /// <summary>
        /// Saves the current panel values as defaults, not the caller's object. Invalid time
        /// settings show the panel's error and nothing is saved.
        /// </summary>
        private void BtnSetAsDefault_Click(object sender, RoutedEventArgs e)
        {
            if (!parametersTime.Validate())
            {
                MessageBox.Show(parametersTime.ValidationError, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            var data = new XLFormulaBuilderParams();
            GetData(data);
            SaveDefaultParams(data);
            data.Release();

            MessageBox.Show("Parameters are set as a default!", "Default Parameters Options", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        /// <summary>
        /// A validation failure keeps the dialog open. Setting DialogResult to true closes it and
        /// makes Execute copy the values back.
        /// </summary>
        private void BtnOK_Click()
        {
            if (!parametersTime.Validate())
            {
                MessageBox.Show(parametersTime.ValidationError, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            DialogResult = true;
        }

        /// <summary>
        /// Matches the Init calls made in SaveDefaultParams.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            createDefaultParamsService.Deinit();
        }
    }
}
