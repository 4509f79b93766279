/*
 * A WPF user control that holds the time-and-sales query settings and exposes them as plain
 * properties over its child controls: a filter combo box, range and broker text fields, a
 * conditions box, decimal-formatting options, and start and end time-range pickers. Text getters
 * trim input, and date getters drop sub-second ticks. The host can add extra filter choices with
 * ShowBidsAndAsks, supply conditions with SetConditions and call Validate before reading values.
 * It also listens to ResetDefault and ResizeDialog, which the reset button and the filter toggle
 * raise.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using UI.Common.Controls;
using UI.Common.Helpers;
using XL.Common.Enums;

namespace UI.TimeAndSales
{
    public partial class ParametersTAS : UserControl
    {
        /// <summary>
        /// The position of each item is the number Filter returns: 0 no filter, 1 trades, 2 trades
        /// without FinalSettle, 3 blocks. ShowBidsAndAsks appends items 4 to 6, and each call with
        /// true appends three more.
        /// </summary>
        private readonly IList<ComboBoxItem> filterList = new List<ComboBoxItem>()
        {
            new ComboBoxItem()
            {
                Content = "No Filter",
                ToolTip = "No Filtering"
            },
            new ComboBoxItem()
            {
                Content = "Trades",
                ToolTip = "Show Trades"
            },
            new ComboBoxItem()
            {
                Content = "Trades without FinalSettle",
                ToolTip = "Show Trades without FinalSettle"
            },
            new ComboBoxItem()
            {
                Content = "Blocks",
                ToolTip = "Show Blocks"
            }
        };

        public ParametersTAS()
        {
            InitializeComponent();
            // The list is bound only after InitializeComponent, because cbFilter does not exist
            // before it.
            cbFilter.ComboBox.ItemsSource = filterList;
        }

        public bool IsFilterVisible
        {
            // Validate reads this to decide whether the future-time rule applies.
            get { return bFilter.Visibility == Visibility.Visible; }
            set { bFilter.Visibility = GUIHelper.BoolToVisibility(value); }
        }

        public int Filter
        {
            // SelectedIndex is -1 when nothing is selected, so callers can get -1 here.
            get { return cbFilter.ComboBox.SelectedIndex; }
            set { cbFilter.ComboBox.SelectedIndex = value; }
        }

        public string PriceRange
        {
            get { return tbPriceRange.Text.Trim(); }
            set { tbPriceRange.Text = value; }
        }

        public string ValueRange
        {
            get { return tbValueRange.Text.Trim(); }
            set { tbValueRange.Text = value; }
        }

        public string SizeRange
        {
            get { return tbSizeRange.Text.Trim(); }
            set { tbSizeRange.Text = value; }
        }

        public string BrokerID
        {
            get { return tbBrokerID.Text.Trim(); }
            set { tbBrokerID.Text = value; }
        }

        public string Conditions
        {
            get { return cbConditions.Text; }
            set { cbConditions.Text = value; }
        }

        public int ConditionLogic
        {
            get { return cbConditionLogic.SelectedIndex; }
            set { cbConditionLogic.SelectedIndex = value; }
        }

        public bool ShowSymbolDescriptions
        {
            // IsChecked is a nullable bool, and an indeterminate (null) box reads as true here and
            // in FormatDecimals.
            get { return cbShowSymbolDescriptions.IsChecked.GetValueOrDefault(true); }
            set { cbShowSymbolDescriptions.IsChecked = value; }
        }

        public bool FormatDecimals
        {
            get { return cbFormatDecimals.IsChecked.GetValueOrDefault(true); }
            set { cbFormatDecimals.IsChecked = value; }
        }

        public int? DecimalPlaces
        {
            // Null means no decimal count is set; unchecking FormatDecimals writes null.
            get { return decimalPlaces.Value; }
            set { decimalPlaces.Value = value; }
        }

        public bool IsFromNow
        {
            get { return timeRangeFrom.IsNow; }
            set { timeRangeFrom.IsNow = value; }
        }

        public bool IsFromDate
        {
            get { return timeRangeFrom.IsDate; }
            set { timeRangeFrom.IsDate = value; }
        }

        public DateTime FromDateTime
        {
            get
            {
                var dt = timeRangeFrom.FixedDateTime;
                // Removes the sub-second part, e.g. 10:15:30.750 becomes 10:15:30.000. The tick
                // constructor returns a DateTime with Kind Unspecified.
                return new DateTime(dt.Ticks - dt.Ticks % TimeSpan.TicksPerSecond);
            }
            set
            {
                // DateTime.MinValue is treated as unset and replaced by the current local time.
                timeRangeFrom.FixedDateTime = (value == DateTime.MinValue) ? DateTime.Now : value;
            }
        }

        public ETimeRangePeriod FromPeriod
        {
            get { return timeRangeFrom.Period; }
            set { timeRangeFrom.Period = value; }
        }

        public int FromDelta
        {
            get { return timeRangeFrom.Delta; }
            set { timeRangeFrom.Delta = value; }
        }

        public int FromBars
        {
            get { return timeRangeFrom.Bars; }
            set { timeRangeFrom.Bars = value; }
        }

        public bool IsToNow
        {
            get { return timeRangeTo.IsNow; }
            set { timeRangeTo.IsNow = value; }
        }

        public bool IsToDate
        {
            get { return timeRangeTo.IsDate; }
            set { timeRangeTo.IsDate = value; }
        }

        public DateTime ToDateTime
        {
            get
            {
                var dt = timeRangeTo.FixedDateTime;
                // Same whole-second truncation as FromDateTime.
                return new DateTime(dt.Ticks - dt.Ticks % TimeSpan.TicksPerSecond);
            }
            set
            {
                // As with FromDateTime, MinValue becomes the current local time.
                timeRangeTo.FixedDateTime = (value == DateTime.MinValue) ? DateTime.Now : value;
            }
        }

        public ETimeRangePeriod ToPeriod
        {
            get { return timeRangeTo.Period; }
            set { timeRangeTo.Period = value; }
        }

        public int ToDelta
        {
            get { return timeRangeTo.Delta; }
            set { timeRangeTo.Delta = value; }
        }

        public int ToBars
        {
            get { return timeRangeTo.Bars; }
            set { timeRangeTo.Bars = value; }
        }

        public void SetConditions(Dictionary<string, object> conditions)
        {
            // The dictionary itself becomes the items source, and FinishEditing is then called on
            // the conditions box.
            cbConditions.ItemsSource = conditions;
            cbConditions.FinishEditing();
        }

        public void ShowBidsAndAsks(bool value)
        {
            if (value)
            {
                filterList.Add(new ComboBoxItem()
                {
                    Content = "Bids and Asks",
                    ToolTip = "Show Bids and Asks"
                });
                filterList.Add(new ComboBoxItem()
                {
                    Content = "Bids",
                    ToolTip = "Show Bids"
                });
                filterList.Add(new ComboBoxItem()
                {
                    Content = "Asks",
                    ToolTip = "Show Asks"
                });
            }
            // The tooltip is rebuilt on every call, so it lists the bid and ask choices only when
            // value is true, even if earlier calls added them to the list.
            cbFilter.ToolTip = $"Filter:\nNo Filter\nTrades\nTrades without FinalSettle\nBlocks{(value ? "\nBids and Asks\nBids\nAsks" : "")}";
        }

        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            ResetDefault?.Invoke(sender, e);
        }

        private void BtnFilter_Checked(object sender, RoutedEventArgs e)
        {
            // Handlers get 670 when the filter panel opens and 480 when it closes; what the number
            // sizes is up to them.
            ResizeDialog?.Invoke(670);
        }

        private void BtnFilter_Unchecked(object sender, RoutedEventArgs e)
        {
            ResizeDialog?.Invoke(480);
        }

        private void CbFormatDecimals_Checked(object sender, RoutedEventArgs e)
        {
            // Turning formatting on keeps an existing non-negative count and otherwise sets 3,
            // e.g. null or -1 becomes 3.
            if (!(decimalPlaces.Value != null && decimalPlaces.Value >= 0))
                decimalPlaces.Value = 3;
        }

        private void CbFormatDecimals_Unchecked(object sender, RoutedEventArgs e)
        {
            decimalPlaces.Value = null;
        }

        public string ValidationError { get; private set; }

        public bool Validate()
        {
            // Cleared first so a message from an earlier call does not remain after a passing
            // check.
            ValidationError = string.Empty;
            bool result = true;
            // && binds tighter than ||, so this is three separate cases: date to date, date to
            // now, and now to date. For example, from 10:00 to now fails when it is 09:00.
            if (IsFromDate && IsToDate && FromDateTime > ToDateTime || IsFromDate && IsToNow && FromDateTime > DateTime.Now || IsFromNow && IsToDate && DateTime.Now > ToDateTime)
            {
                ValidationError = "Start time has to be earlier than end time.";
                result = false;
            }
            else if (IsFromDate && IsToDate && FromDateTime > DateTime.Now && ToDateTime > DateTime.Now && IsFilterVisible)
            {
                ValidationError = "Start time and end time are in the future.";
                result = false;
            }
            else if (timeRangeFrom.IsRange && FromDelta <= 0 && FromBars <= 0)
            {
                ValidationError = "Range value has to be greater than zero.";
                result = false;
            }
            else if (timeRangeFrom.IsRange && FromDelta > short.MaxValue)
            {
                ValidationError = "Range value is too large.";
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Raised with the reset button's own sender and event args.
        /// </summary>
        public event Action<object, RoutedEventArgs> ResetDefault;
        public event Action<int> ResizeDialog;
    }
}
