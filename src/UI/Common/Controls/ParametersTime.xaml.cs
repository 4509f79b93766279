/*
 * Backs a WPF panel that collects time-series query parameters: a start and an end, each of which
 * can be now, a fixed date or a relative offset, plus aggregation, output granularity,
 * seasonality, automatic refresh, and month, weekday and intraday filters. Most public properties
 * pass straight through to the child editors timeRangeFrom and timeRangeTo or to the check boxes
 * and combo boxes. TimeRange_Changed and the selection handlers keep the enabled and visible state
 * of these controls consistent with each other. TimeRange_Changed does nothing until the control
 * is loaded, so the Loaded handler runs it once. Validate reads the same properties, works out the
 * span in days through CalculateDaysRangeHistory and CalculateDateTime, and checks it against
 * per-aggregation limits.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using DORLABEX.Base.Enums;

using UI.Common.Data;
using UI.Common.Helpers;
using UI.Common.Utility;

using XL.Common.Enums;

namespace UI.Common.Controls
{
    public partial class ParametersTime : UserControl
    {
        /// <summary>
        /// Labels handed to the start editor's reference combo box, with the first one selected
        /// initially; toReferenceValues plays the same part for the end editor.
        /// </summary>
        private readonly IList<string> fromReferenceValues = new List<string> { "Ago", "Before" };
        private readonly IList<string> toReferenceValues = new List<string> { "From Now", "Later" };

        /// <summary>
        /// Wires all child controls, then defers the first full state update to the Loaded event,
        /// because TimeRange_Changed returns early while IsLoaded is false.
        /// </summary>
        public ParametersTime()
        {
            InitializeComponent();
            InitializeTimeRangeControls();
            InitializeSeasonalityControls();
            InitializeFilterControls();

            Loaded += ParametersTime_Loaded;
        }


        private void ParametersTime_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first makes this update run only on the first load, even if the
            // control is unloaded and loaded again.
            Loaded -= ParametersTime_Loaded;

            TimeRange_Changed(this, null);
        }

        private void InitializeTimeRangeControls()
        {
            timeRangeFrom.InitializeReferenceComboBox(fromReferenceValues, 0);
            timeRangeFrom.Changed += TimeRange_Changed;
            timeRangeTo.InitializeReferenceComboBox(toReferenceValues, 0);
            timeRangeTo.Changed += TimeRange_Changed;
            // At this point the control is not yet loaded, so the IsLoaded guard returns at once;
            // the Loaded handler repeats the call later.
            TimeRange_Changed(null, EventArgs.Empty);

            cbAutomaticRefresh.Click += CbAutomaticRefresh_Click;

            tbOutputGranularity.ValueChanged += TbOutputGranularity_ValueChanged;

            // Aggregation, IsSecond, IsIntraday and IsDailyOrGreather all read SelectedIndex of
            // this combo box, so the order of SupportedAggregations decides what each index means.
            cbAggregation.ComboBox.ItemsSource = TTimeRangePeriodUtils.SupportedAggregations;
            cbAggregation.ComboBox.SelectionChanged += CbAggregation_SelectionChanged;

            cbBondCurvesAggregation.ComboBox.ItemsSource = TTimeRangePeriodUtils.SupportedBondCurvesAggregations;
            cbBondCurvesAggregation.ComboBox.SelectionChanged += CbBondCurvesAggregation_SelectionChanged;
        }

        private void InitializeSeasonalityControls()
        {
            cbSeasonality.Click += CbSeasonality_Click;
        }

        private void InitializeFilterControls()
        {
            IList<string> months = Enum.GetNames(typeof(MonthNames)).ToList();

            // SetContent receives two parallel lists built from the same names: the first three
            // letters of each name, and each name prefixed with "cb".
            mcbMonths.SetContent(months.Select(name => name.Substring(0, 3)).ToList(), months.Select(name => $"cb{ name }" ).ToList());
            mcbMonths.Caption = "Filter by Month";
            mcbMonths.ToolTip = @"Remove months from the timeline output";

            IList<string> days = Enum.GetNames(typeof(DayOfWeek)).ToList();
            // Enum.GetNames lists the days starting with Sunday; moving the first entry to the end
            // orders them Monday through Sunday, so the filter shows Mon, Tue, Wed, Thu, Fri, Sat,
            // Sun.
            days.Add(days[0]);
            days.RemoveAt(0);

            mcbDays.SetContent(days.Select(name => name.Substring(0, 3)).ToList(), days.Select(name => $"cb{ name }").ToList());
            mcbDays.Caption = "Filter by Day";
            mcbDays.ToolTip = @"Remove days from the timeline output";
        }

        #region Fire functions and events
        /// <summary>
        /// Raised by the reset button's click handler, which passes that click's sender and
        /// arguments through unchanged.
        /// </summary>
        public event Action<object, RoutedEventArgs> ResetDefault;
        private void FireResetDefault(object sender, RoutedEventArgs e)
        {
            ResetDefault?.Invoke(sender, e);
        }

        /// <summary>
        /// Raised with null arguments after every TimeRange_Changed pass outside bond-curves mode
        /// and on each click of the refresh check box.
        /// </summary>
        public event RoutedEventHandler AutomaticRefreshChanged;
        private void FireAutomaticRefreshChanged()
        {
            AutomaticRefreshChanged?.Invoke(this, null);
        }

        /// <summary>
        /// Raised when the output granularity value changes and at the end of every aggregation
        /// selection change.
        /// </summary>
        public event RoutedEventHandler AggregationChanged;
        private void FireAggregationChanged()
        {
            AggregationChanged?.Invoke(this, null);
        }

        public event RoutedEventHandler SeasonalityChanged;
        private void FireSeasonalityChanged()
        {
            SeasonalityChanged?.Invoke(this, null);
        }

        #endregion

        #region Time Range Parameters

        /// <summary>
        /// The From properties down to FromBars pass through to timeRangeFrom; the To group that
        /// follows mirrors them on timeRangeTo.
        /// </summary>
        public bool IsFromNow
        {
            get
            {
                return timeRangeFrom.IsNow;
            }
            set
            {
                timeRangeFrom.IsNow = value;
            }
        }

        public bool IsFromDate
        {
            get
            {
                return timeRangeFrom.IsDate;
            }
            set
            {
                timeRangeFrom.IsDate = value;
            }
        }

        public bool IsFromRelativeToNow
        {
            get
            {
                return timeRangeFrom.IsRelativeToNow;
            }
            set
            {
                timeRangeFrom.IsRelativeToNow = value;
            }
        }

        public bool IsFromRelativeToOther
        {
            get
            {
                return timeRangeFrom.IsRelativeToOther;
            }
            set
            {
                timeRangeFrom.IsRelativeToOther = value;
            }
        }

        /// <summary>
        /// A date end maps to Fixed and a relative-to-now end maps to RelativeToToday. Any other
        /// end maps to RelativeToOther, and that can include a now end, so callers test IsFromNow
        /// before trusting RelativeToOther.
        /// </summary>
        public ETimeRangeType FromRangeType
        {
            get
            {
                return IsFromDate ? ETimeRangeType.Fixed : (IsFromRelativeToNow ? ETimeRangeType.RelativeToToday : ETimeRangeType.RelativeToOther);
            }
        }

        public DateTime FromTime
        {
            get
            {
                // For day or coarser aggregation the time of day is dropped, so 14:35 on a given
                // date reads as midnight of that date; finer aggregation returns the editor value
                // unchanged.
                return IsDailyOrGreather ? timeRangeFrom.FixedDateTime.Date : timeRangeFrom.FixedDateTime;
            }
            set
            {
                // DateTime.MinValue is treated as unset and replaced by the moment one year before
                // now; ToTime replaces it with now instead.
                timeRangeFrom.FixedDateTime = (value == DateTime.MinValue) ? DateTime.Now.AddYears(-1) : value;
            }
        }

        public string FromUnit
        {
            get
            {
                return timeRangeFrom.Unit;
            }
            set
            {
                timeRangeFrom.Unit = value;
            }
        }

        public int FromDelta
        {
            get
            {
                return timeRangeFrom.Delta;
            }
            set
            {
                timeRangeFrom.Delta = value;
            }
        }

        public int FromBars
        {
            get
            {
                return timeRangeFrom.Bars;
            }
            set
            {
                timeRangeFrom.Bars = value;
            }
        }

        public bool IsToNow
        {
            get
            {
                return timeRangeTo.IsNow;
            }
            set
            {
                timeRangeTo.IsNow = value;
            }
        }

        public bool IsToDate
        {
            get
            {
                return timeRangeTo.IsDate;
            }
            set
            {
                timeRangeTo.IsDate = value;
            }
        }

        public bool IsToRelativeToNow
        {
            get
            {
                return timeRangeTo.IsRelativeToNow;
            }
            set
            {
                timeRangeTo.IsRelativeToNow = value;
            }
        }

        public bool IsToRelativeToOther
        {
            get
            {
                return timeRangeTo.IsRelativeToOther;
            }
            set
            {
                timeRangeTo.IsRelativeToOther = value;
            }
        }

        public ETimeRangeType ToRangeType
        {
            get
            {
                return IsToDate ? ETimeRangeType.Fixed : (IsToRelativeToNow ? ETimeRangeType.RelativeToToday : ETimeRangeType.RelativeToOther);
            }
        }

        public DateTime ToTime
        {
            get
            {
                return IsDailyOrGreather ? timeRangeTo.FixedDateTime.Date : timeRangeTo.FixedDateTime;
            }
            set
            {
                timeRangeTo.FixedDateTime = (value == DateTime.MinValue) ? DateTime.Now : value;
            }
        }

        public string ToUnit
        {
            get
            {
                return timeRangeTo.Unit;
            }
            set
            {
                timeRangeTo.Unit = value;
            }
        }

        public int ToDelta
        {
            get
            {
                return timeRangeTo.Delta;
            }
            set
            {
                timeRangeTo.Delta = value;
            }
        }

        public int ToBars
        {
            get
            {
                return timeRangeTo.Bars;
            }
            set
            {
                timeRangeTo.Bars = value;
            }
        }

        public bool AutomaticRefresh
        {
            get
            {
                // An indeterminate (null) check state reads as false.
                return cbAutomaticRefresh.IsChecked.GetValueOrDefault();
            }
            set
            {
                cbAutomaticRefresh.IsChecked = value;
            }
        }

        public int OutputGranularity
        {
            get
            {
                // Text that fails to parse leaves val at 0, and zero and negative values also fall
                // back to 1. For example "abc", "0" and "-3" all read as 1, so callers can
                // multiply by the result without checking it.
                int.TryParse(tbOutputGranularity.Text, out var val);
                return (val > 0) ? val : 1;
            }
            set
            {
                tbOutputGranularity.Value = value;
            }
        }

        /// <summary>
        /// Converts between the enum and SelectedIndex by a plain cast, so enum values must match
        /// item positions in SupportedAggregations. Setting it also recomputes the weekday filter
        /// visibility.
        /// </summary>
        public EAggregation Aggregation
        {
            get
            {
                return (EAggregation)cbAggregation.ComboBox.SelectedIndex;
            }
            set
            {
                cbAggregation.ComboBox.SelectedIndex = (int)value;
                UpdateDayOfWeekFilterVisibility();
            }
        }

        /// <summary>
        /// Index 0 is the seconds level, indices 1 and 2 are the intraday levels, and 3 and above
        /// are day or coarser; these three tests split every non-negative index among them.
        /// </summary>
        public bool IsSecond
        {
            get
            {
                return cbAggregation.ComboBox.SelectedIndex == 0;
            }
        }

        public bool IsIntraday
        {
            get
            {
                return cbAggregation.ComboBox.SelectedIndex == 1 || cbAggregation.ComboBox.SelectedIndex == 2;
            }
        }

        public bool IsDailyOrGreather
        {
            get
            {
                return cbAggregation.ComboBox.SelectedIndex >= 3;
            }
        }

        /// <summary>
        /// The getter reports whether the bond-curves combo box is shown, which is exactly what the
        /// setter toggles. Setting it, to true or false, puts both date pickers into long-date
        /// format. It then shows either the bond-curves aggregation or the normal aggregation,
        /// granularity and intraday filter, never both.
        /// </summary>
        public bool IsBondCurvesAggregation
        {
            get
            {
                return cbBondCurvesAggregation.Visibility == Visibility.Visible;
            }
            set
            {
                timeRangeFrom.dtpFixedDateTime.FormatString = DateTimeFormatInfo.CurrentInfo.FullDateTimePattern;
                timeRangeFrom.dtpFixedDateTime.Format = Xceed.Wpf.Toolkit.DateTimeFormat.LongDate;
                timeRangeTo.dtpFixedDateTime.FormatString = DateTimeFormatInfo.CurrentInfo.FullDateTimePattern;
                timeRangeTo.dtpFixedDateTime.Format = Xceed.Wpf.Toolkit.DateTimeFormat.LongDate;

                bOutputGranularity.Visibility = GUIHelper.BoolToVisibility(!value);
                cbAggregation.Visibility = GUIHelper.BoolToVisibility(!value);
                cbBondCurvesAggregation.Visibility = GUIHelper.BoolToVisibility(value);
                itrFilter.Visibility = GUIHelper.BoolToVisibility(!value);
            }
        }

        public EBondCurvesAggregation BondCurvesAggregation
        {
            get
            {
                return (EBondCurvesAggregation)cbBondCurvesAggregation.ComboBox.SelectedIndex;
            }
            set
            {
                cbBondCurvesAggregation.ComboBox.SelectedIndex = (int)value;
            }
        }

        public bool Seasonality
        {
            get
            {
                return cbSeasonality.IsChecked.GetValueOrDefault();
            }
            set
            {
                cbSeasonality.IsChecked = value;

                UpdateDayOfWeekFilterVisibility();
            }
        }

        public bool IsSeasonalityVisible
        {
            get
            {
                return bSeasonality.Visibility == Visibility.Visible;
            }
            set
            {
                bSeasonality.Visibility = GUIHelper.BoolToVisibility(value);
            }
        }

        /// <summary>
        /// When set, CbAggregation_SelectionChanged hides and unchecks seasonality for every
        /// aggregation level, not just seconds.
        /// </summary>
        public bool HideSeasonality { get; set; }

        public string Months
        {
            get
            {
                // An empty month selection is reported as this fixed string rather than as empty.
                return (mcbMonths.SelectionAsString != "") ? mcbMonths.SelectionAsString : "FGHJKMNQUVXZ";
            }
            set
            {
                mcbMonths.SelectionAsString = value;
            }
        }

        public string DayOfWeek
        {
            get
            {
                // While seasonality is checked or indeterminate, the day selection is ignored and
                // a fixed string is returned. Otherwise the multi-select's own selection is
                // returned, which may be empty.
                if (cbSeasonality.IsChecked.GetValueOrDefault(true))
                {
                    return "1234560";
                }

                return mcbDays.SelectionAsString;
            }
            set
            {
                mcbDays.SelectionAsString = value;
            }
        }

        public DateTime? IntradayTimeRangeFrom
        {
            get
            {
                return itrFilter.From;
            }
            set
            {
                itrFilter.From = value;
            }
        }

        public DateTime? IntradayTimeRangeTo
        {
            get
            {
                return itrFilter.To;
            }
            set
            {
                itrFilter.To = value;
            }
        }

        /// <summary>
        /// Public entry point for rerunning the state update after properties are set from code;
        /// like every call to TimeRange_Changed, it has no effect before the control is loaded.
        /// </summary>
        public void UpdateTimeRange()
        {
            TimeRange_Changed(null, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// The weekday filter shows only when the aggregation index is 1, 2 or 3 (not seconds and
        /// below 4) and seasonality is explicitly unchecked; an indeterminate seasonality counts as
        /// checked and hides the filter.
        /// </summary>
        private void UpdateDayOfWeekFilterVisibility()
        {
            mcbDays.Visibility = GUIHelper.BoolToVisibility(!IsSecond
                && !cbSeasonality.IsChecked.GetValueOrDefault(true)
                && cbAggregation.ComboBox.SelectedIndex < 4);
        }

        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            FireResetDefault(sender, e);
        }

        /// <summary>
        /// Recomputes which options the two range editors and the seasonality and refresh check
        /// boxes allow, reading the current state of both ends. It therefore has to run after any
        /// change to either end, to seasonality or to bond-curves mode.
        /// </summary>
        private void TimeRange_Changed(object sender, EventArgs e)
        {
            if (!IsLoaded)
                return;

            if (!IsBondCurvesAggregation)
            {
                // Seasonality stays available unless the start is a range of values.
                cbSeasonality.IsEnabled = !timeRangeFrom.IsRange || !timeRangeFrom.IsValues;
                cbSeasonality.Foreground = cbSeasonality.IsEnabled ? (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom("#FF3F3F3F") : System.Windows.Media.Brushes.Gray;

                // Automatic refresh is allowed only when the end is now, the start is a range of
                // values and the aggregation is not seconds. Disabling it also clears the check,
                // and listeners are notified in both cases.
                cbAutomaticRefresh.IsEnabled = IsToNow && timeRangeFrom.IsRange && timeRangeFrom.IsValues && !IsSecond;
                cbAutomaticRefresh.Foreground = cbAutomaticRefresh.IsEnabled ? (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom("#FF3F3F3F") : System.Windows.Media.Brushes.Gray;
                
                if (!cbAutomaticRefresh.IsEnabled)
                    cbAutomaticRefresh.IsChecked = false;

                FireAutomaticRefreshChanged();
            }

            // Each end's reference options depend on the other end. The first flag is true when
            // the other end is now or relative to now, or is a range while this end's period is
            // not Value. The second flag is false when the other end is now, is relative to this
            // end, or is a range with period Value.
            timeRangeTo.EnableReferenceItems(
                (timeRangeFrom.IsRange && timeRangeTo.Period != ETimeRangePeriod.Value) ||
                IsFromNow ||
                IsFromRelativeToNow,
                !IsFromNow &&
                !IsFromRelativeToOther &&
                !(timeRangeFrom.IsRange && timeRangeFrom.Period == ETimeRangePeriod.Value));

            timeRangeFrom.EnableReferenceItems(
                (timeRangeTo.IsRange && timeRangeFrom.Period != ETimeRangePeriod.Value) ||
                IsToNow ||
                IsToRelativeToNow,
                !IsToNow &&
                !IsToRelativeToOther &&
                !(timeRangeTo.IsRange && timeRangeTo.Period == ETimeRangePeriod.Value));

            // The values-range option is blocked outright in bond-curves mode or with seasonality
            // on. Otherwise it needs the other end to be now, a date, or a period other than
            // Value. The second argument passes whether aggregation is day or coarser. For the
            // third argument, the end editor receives its own IsRange while the start editor
            // always gets false.
            timeRangeTo.EnableValuesRange(
                !IsBondCurvesAggregation && !Seasonality && (
                IsFromNow || IsFromDate ||
                !(timeRangeFrom.Period == ETimeRangePeriod.Value)), (cbAggregation.ComboBox.SelectedIndex >= 3), timeRangeTo.IsRange);
            timeRangeFrom.EnableValuesRange(
                !IsBondCurvesAggregation && !Seasonality && (
                IsToNow || IsToDate ||
                !(timeRangeTo.Period == ETimeRangePeriod.Value)), (cbAggregation.ComboBox.SelectedIndex >= 3), false);
        }

        /// <summary>
        /// Swaps the tooltip so that a disabled refresh box explains what enables it.
        /// </summary>
        private void CbAutomaticRefresh_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (cbAutomaticRefresh.IsEnabled)
                cbAutomaticRefresh.ToolTip = "Time range will automatically update to latest values";
            else
                cbAutomaticRefresh.ToolTip = "Time range will automatically update to latest values - values must be selected to enable this parameter";
        }

        private void CbAutomaticRefresh_Click(object sender, RoutedEventArgs e)
        {
            FireAutomaticRefreshChanged();
        }

        private void TbOutputGranularity_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            FireAggregationChanged();
        }

        /// <summary>
        /// Reacts to a new aggregation level by updating seasonality, automatic refresh, filter
        /// visibility and the date-picker formats, then recomputes the weekday filter and notifies
        /// listeners.
        /// </summary>
        private void CbAggregation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Seasonality is hidden, disabled and unchecked for seconds, and whenever
            // HideSeasonality is set.
            if (cbAggregation.ComboBox.SelectedIndex == 0 || HideSeasonality)
            {
                IsSeasonalityVisible = false;
                cbSeasonality.IsEnabled = false;
                cbSeasonality.IsChecked = false;
            }
            else
            {
                IsSeasonalityVisible = true;
                cbSeasonality.IsEnabled = !timeRangeFrom.IsRange || !timeRangeFrom.IsValues;
            }

            // Applies the same rule as TimeRange_Changed, because that rule depends on the
            // aggregation too; here no event is raised and the foreground is not recolored.
            cbAutomaticRefresh.IsEnabled = timeRangeTo.IsNow && timeRangeFrom.IsRange && timeRangeFrom.IsValues && !IsSecond;

            if (!cbAutomaticRefresh.IsEnabled)
                cbAutomaticRefresh.IsChecked = false;

            bOutputGranularity.Visibility = GUIHelper.BoolToVisibility(IsIntraday);
            spFilter.Visibility = GUIHelper.BoolToVisibility(!IsSecond);
            mcbMonths.Visibility = GUIHelper.BoolToVisibility(!IsSecond);
            // This broad setting is refined right after by UpdateDayOfWeekFilterVisibility, so it
            // must stay before that call.
            mcbDays.Visibility = GUIHelper.BoolToVisibility(!IsSecond);
            itrFilter.Visibility = GUIHelper.BoolToVisibility(IsIntraday);

            string fullDateTimePattern = DateTimeFormatInfo.CurrentInfo.FullDateTimePattern;
            // Removes the seconds from the culture's full pattern for every level except seconds.
            // For example, "dddd, MMMM d, yyyy h:mm:ss tt" splits at ":ss" into two parts, which
            // are trimmed and rejoined as "dddd, MMMM d, yyyy h:mm tt".
            if (fullDateTimePattern.Contains(":ss") && !IsSecond)
            {
                fullDateTimePattern = string.Join(" ", fullDateTimePattern.Split(new[] { ":ss" }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()));
            }

            timeRangeFrom.dtpFixedDateTime.FormatString = fullDateTimePattern;
            // Intraday and seconds levels use the custom pattern above; day and coarser levels
            // show long dates only.
            timeRangeFrom.dtpFixedDateTime.Format = IsIntraday || IsSecond ? Xceed.Wpf.Toolkit.DateTimeFormat.Custom : Xceed.Wpf.Toolkit.DateTimeFormat.LongDate;
            timeRangeTo.dtpFixedDateTime.FormatString = fullDateTimePattern;
            timeRangeTo.dtpFixedDateTime.Format = IsIntraday || IsSecond ? Xceed.Wpf.Toolkit.DateTimeFormat.Custom : Xceed.Wpf.Toolkit.DateTimeFormat.LongDate;

            UpdateDayOfWeekFilterVisibility();

            FireAggregationChanged();
        }

        private void CbBondCurvesAggregation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The Months choice hides both range editors and the filter panel, and it is the only
            // choice that enables automatic refresh; any other choice disables and unchecks it.
            bool isAllBondCurves = BondCurvesAggregation == EBondCurvesAggregation.Months;

            timeRangeFrom.Visibility = GUIHelper.BoolToVisibility(!isAllBondCurves);
            timeRangeTo.Visibility = GUIHelper.BoolToVisibility(!isAllBondCurves);

            cbAutomaticRefresh.IsEnabled = isAllBondCurves;
            cbAutomaticRefresh.Foreground = isAllBondCurves ? (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom("#FF3F3F3F") : System.Windows.Media.Brushes.Gray;

            if (!isAllBondCurves)
                cbAutomaticRefresh.IsChecked = false;

            spFilter.Visibility = GUIHelper.BoolToVisibility(!isAllBondCurves);
        }

        private void CbSeasonality_Click(object sender, RoutedEventArgs e)
        {
            // The order matters: the range state is updated first, then the weekday filter, and
            // listeners hear of the change last.
            TimeRange_Changed(sender, e);
            UpdateDayOfWeekFilterVisibility();
            FireSeasonalityChanged();
        }

        /// <summary>
        /// Holds the message of the last failing check from the most recent Validate call, or empty
        /// when every check passed.
        /// </summary>
        public string ValidationError { get; private set; }
        /// <summary>
        /// Runs every check in turn. Later failures overwrite ValidationError, so only the last
        /// message survives. The span limits at the end are chained, so at most one of them
        /// applies.
        /// </summary>
        public bool Validate()
        {
            ValidationError = string.Empty;

            var valid = true;

            // Comparisons involving now first cut now to the aggregation's precision with
            // TruncateDateBasedOnAggregation.
            if ((IsFromDate && IsToDate && FromTime > ToTime) ||
                (IsFromDate && IsToNow && FromTime > TruncateDateBasedOnAggregation(DateTime.Now)) ||
                (IsFromNow && IsToDate && TruncateDateBasedOnAggregation(DateTime.Now) > ToTime))
            {
                ValidationError = "Start time has to be earlier than end time.";
                valid = false;
            }

            // A range end fails only when both its delta and its bar count are zero or negative.
            if (timeRangeFrom.IsRange && FromDelta <= 0 && FromBars <= 0)
            {
                ValidationError = "From-Range value has to be greater than zero.";
                valid = false;
            }

            if (timeRangeTo.IsRange && ToDelta <= 0 && ToBars <= 0)
            {
                ValidationError = "To-Range value has to be greater than zero.";
                valid = false;
            }

            if (IntradayTimeRangeFrom != null && IntradayTimeRangeTo != null && (Aggregation == EAggregation.Minute || Aggregation == EAggregation.Hour))
            {
                // Times of day become seconds since midnight, and integer division floors the end
                // to a multiple of the granularity step. For example, with hour aggregation,
                // granularity 1, start 09:30 (34200) and end 09:50 (35400), 35400 / 3600 * 3600 =
                // 32400, which is below 34200, so the filter is rejected.
                var intradayStart = IntradayTimeRangeFrom.Value.Hour * 3600 + IntradayTimeRangeFrom.Value.Minute * 60;
                var intradayEnd = IntradayTimeRangeTo.Value.Hour * 3600 + IntradayTimeRangeTo.Value.Minute * 60;
                var intradayGranularity = OutputGranularity * (Aggregation == EAggregation.Minute ? 60 : 3600);

                if (intradayStart > intradayEnd / intradayGranularity * intradayGranularity)
                {
                    ValidationError = "Time filter doesn't match granularity.";
                    valid = false;
                }
            }

            // Measured in days; the value can be fractional, and it is negative when the end
            // precedes the start.
            var daysRangeHistory = CalculateDaysRangeHistory();

            // 18263 days is the bound that the message reports as 50 years.
            if (Aggregation >= EAggregation.Day && daysRangeHistory > 18263)
            {
                ValidationError = $"{ Aggregation.ToString() } aggregation has time range limit of 50 years.";
                valid = false;
            }
            else if (Aggregation == EAggregation.Hour && daysRangeHistory > 730 * OutputGranularity + Math.Ceiling(OutputGranularity / 2.0))
            {
                // The allowance grows with granularity: granularity 2 allows 730 * 2 + ceil(1) =
                // 1461 days, and granularity 3 allows 2190 + ceil(1.5) = 2192 days.
                ValidationError = $"Hours aggregation with granularity of { OutputGranularity } has time range limit of { 2 * OutputGranularity } years.";
                valid = false;
            }
            else if (Aggregation == EAggregation.Minute && daysRangeHistory > 14 * OutputGranularity)
            {
                // Granularity 5, for example, allows 14 * 5 = 70 days.
                ValidationError = $"Minutes aggregation with granularity of { OutputGranularity } has time range limit of { 2 * OutputGranularity } weeks.";
                valid = false;
            }
            else if (Aggregation == EAggregation.Second && daysRangeHistory > 1)
            {
                ValidationError = $"Seconds aggregation has time range limit of 1 day.";
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// Resolves both ends to concrete times and returns end minus start in days. A now end
        /// becomes now truncated to the aggregation. Relative-to-now ends step from that truncated
        /// now, the start backwards and the end forwards. The bar unit "B" steps in the
        /// aggregation's own period by bars times granularity. For example, day aggregation with
        /// the start 30 "D" relative to now and the end now spans midnight today minus 30 days to
        /// midnight today, giving 30.
        /// </summary>
        private double CalculateDaysRangeHistory()
        {
            var now = DateTime.Now;
            var fromClear = FromTime;
            var toClear = ToTime;

            if (IsFromNow)
            {
                fromClear = TruncateDateBasedOnAggregation(now);
            }
            else if (FromRangeType == ETimeRangeType.RelativeToToday)
            {
                fromClear = CalculateDateTime(TruncateDateBasedOnAggregation(now), FromUnit != "B" ? FromUnit : TTimeRangePeriodUtils.PeriodFromAggregation(Aggregation), FromUnit != "B" ? -1 * FromDelta : -1 * FromBars * Math.Max(OutputGranularity, 1));
            }

            if (IsToNow)
            {
                toClear = TruncateDateBasedOnAggregation(now);
            }
            else if (ToRangeType == ETimeRangeType.RelativeToToday)
            {
                toClear = CalculateDateTime(TruncateDateBasedOnAggregation(now), ToUnit != "B" ? ToUnit : TTimeRangePeriodUtils.PeriodFromAggregation(Aggregation), ToUnit != "B" ? ToDelta : ToBars * Math.Max(OutputGranularity, 1));
            }

            // Only one end can be relative to the other; if From is, To keeps its value even when
            // To is also marked relative. A now end is never relative to the other.
            if (!IsFromNow && FromRangeType == ETimeRangeType.RelativeToOther)
            {
                // The relative end steps from the other end's already resolved time, so the other
                // end must be resolved above first.
                fromClear = CalculateDateTime(toClear, FromUnit != "B" ? FromUnit : TTimeRangePeriodUtils.PeriodFromAggregation(Aggregation), FromUnit != "B" ? -1 * FromDelta : -1 * FromBars * Math.Max(OutputGranularity, 1));
            }
            else if (!IsToNow && ToRangeType == ETimeRangeType.RelativeToOther)
            {
                toClear = CalculateDateTime(fromClear, ToUnit != "B" ? ToUnit : TTimeRangePeriodUtils.PeriodFromAggregation(Aggregation), ToUnit != "B" ? ToDelta : ToBars * Math.Max(OutputGranularity, 1));
            }

            return toClear.Subtract(fromClear).TotalDays;
        }

        /// <summary>
        /// Moves dateTime by delta units, keeping delta's sign but capping its size per unit; the
        /// caps for "M", "Q" and "Y" all come to 1200 months. Any unit string not listed returns
        /// the time unchanged.
        /// </summary>
        private DateTime CalculateDateTime(DateTime dateTime, string unit, int delta)
        {
            switch (unit)
            {
                case "s":
                    return dateTime.AddSeconds(Math.Sign(delta) * Math.Min(3155760000L, (long)Math.Abs(delta)));
                case "m":
                    return dateTime.AddMinutes(Math.Sign(delta) * Math.Min(52596000, Math.Abs(delta)));
                case "h":
                    return dateTime.AddHours(Math.Sign(delta) * Math.Min(876600, Math.Abs(delta)));
                case "D":
                    return dateTime.AddDays(Math.Sign(delta) * Math.Min(36525, Math.Abs(delta)));
                case "W":
                    // Weeks are added as days, so the cap applies to the week count before it is
                    // multiplied by 7.
                    return dateTime.AddDays(Math.Sign(delta) * 7 * Math.Min(5218, Math.Abs(delta)));
                case "M":
                    return dateTime.AddMonths(Math.Sign(delta) * Math.Min(1200, Math.Abs(delta)));
                case "Q":
                    return dateTime.AddMonths(Math.Sign(delta) * 3 * Math.Min(400, Math.Abs(delta)));
                case "Y":
                    return dateTime.AddYears(Math.Sign(delta) * Math.Min(100, Math.Abs(delta)));
                default:
                    return dateTime;
            }
        }

        /// <summary>
        /// Cuts a time to the start of its aggregation bucket: midnight for day and coarser, the
        /// whole hour for hours, and the whole minute for minutes. Any other level leaves the time
        /// as it is. For example, 14:35:20 becomes 14:00:00 under hour aggregation.
        /// </summary>
        private DateTime TruncateDateBasedOnAggregation(DateTime dateTime)
        {
            if (Aggregation >= EAggregation.Day)
            {
                return dateTime.Date;
            }
            else if (Aggregation == EAggregation.Hour)
            {
                return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, 0, 0);
            }
            else if (Aggregation == EAggregation.Minute)
            {
                return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, 0);
            }
            else
            {
                return dateTime;
            }
        }
    }
}
