/*
 * A WPF user control that turns groups of radio buttons, check boxes and combo boxes into typed
 * option values for fill mode, timeline merge, date reference, snapshot versus live, and null
 * display. Each enum property reads the first checked button in a fixed order and writes by
 * checking one button, with a default for unknown values. Callers push other settings in through
 * the Update methods, which enable or disable merge and fill buttons and may rewrite the current
 * choice. The display handlers keep the null rows and the empty-volume box in step with the
 * override box and the number option, and two handlers raise ResetDefault and SnapshotChanged.
 */
using DORLABEX.Base.Enums;
using System;
using System.Windows;
using System.Windows.Controls;
using UI.Common.Data;
using UI.Common.Helpers;

namespace UI.Common.Controls
{
    /// <summary>
    /// Lógica de interacción para ParametersData.xaml
    /// </summary>
    public partial class ParametersData : UserControl
    {
        public ParametersData()
        {
            InitializeComponent();

            // Both combo boxes start on the first entry of their option lists, so each list must
            // hold at least one entry or the [0] index throws.
            cbDisplayNullStringAndDateAs.ItemsSource = DORLABEX.Common.CommonPluginSettings.DisplayNullStringAndDateOptions;
            cbDisplayNullStringAndDateAs.SelectedValue = DORLABEX.Common.CommonPluginSettings.DisplayNullStringAndDateOptions[0];

            cbDisplayNullNumberAs.ItemsSource = DORLABEX.Common.CommonPluginSettings.DisplayNullNumberOptions;
            cbDisplayNullNumberAs.SelectedValue = DORLABEX.Common.CommonPluginSettings.DisplayNullNumberOptions[0];
        }

        /// <summary>
        /// The getter tests the buttons in a fixed order and returns None when none is checked. The
        /// setter also falls back to None for values outside the listed cases.
        /// </summary>
        public EFill Fill
        {
            get
            {
                if (rbFillNone.IsChecked.GetValueOrDefault()) return EFill.None;
                if (rbFillForward.IsChecked.GetValueOrDefault()) return EFill.Forward;
                if (rbFillForwardEnd.IsChecked.GetValueOrDefault()) return EFill.End;
                if (rbFillBackward.IsChecked.GetValueOrDefault()) return EFill.Backward;
                if (rbFillInterpolate.IsChecked.GetValueOrDefault()) return EFill.Interpolate;
                if (rbFillNA.IsChecked.GetValueOrDefault()) return EFill.ShowNA;
                return EFill.None;
            }

            set
            {
                switch (value)
                {
                    case EFill.Forward:
                        rbFillForward.IsChecked = true;
                        break;
                    case EFill.End:
                        rbFillForwardEnd.IsChecked = true;
                        break;
                    case EFill.Backward:
                        rbFillBackward.IsChecked = true;
                        break;
                    case EFill.Interpolate:
                        rbFillInterpolate.IsChecked = true;
                        break;
                    case EFill.ShowNA:
                        rbFillNA.IsChecked = true;
                        break;
                    case EFill.None:
                        rbFillNone.IsChecked = true;
                        break;
                    default:
                        rbFillNone.IsChecked = true;
                        break;
                }
            }
        }

        public bool IsFillNAVisible
        {
            // Hiding the button only changes its visibility, so a checked rbFillNA still makes
            // Fill return ShowNA.
            get => rbFillNA.Visibility == Visibility.Visible;
            set => rbFillNA.Visibility = value.BoolToVisibility();
        }

        public EMergeOption TimelineMerge
        {
            // Unlike Fill, the fallback here is Calendar, both when no button is checked and in
            // the setter's default case.
            get
            {
                if (rbMergeUnion.IsChecked.GetValueOrDefault()) return EMergeOption.Union;
                if (rbMergeIntersection.IsChecked.GetValueOrDefault()) return EMergeOption.Intersection;
                if (rbMergeLeftmost.IsChecked.GetValueOrDefault()) return EMergeOption.Leftmost;
                if (rbMergeCalendar.IsChecked.GetValueOrDefault()) return EMergeOption.Calendar;
                return EMergeOption.Calendar;
            }

            set
            {
                switch (value)
                {
                    case EMergeOption.Union:
                        rbMergeUnion.IsChecked = true;
                        break;
                    case EMergeOption.Intersection:
                        rbMergeIntersection.IsChecked = true;
                        break;
                    case EMergeOption.Leftmost:
                        rbMergeLeftmost.IsChecked = true;
                        break;
                    case EMergeOption.Calendar:
                        rbMergeCalendar.IsChecked = true;
                        break;
                    default:
                        rbMergeCalendar.IsChecked = true;
                        break;
                }
            }
        }

        public bool Snapshot
        {
            // True only when rbDownload is checked. The setter writes both buttons explicitly, so
            // setting false checks rbLive.
            get => rbDownload.IsChecked.GetValueOrDefault();
            set
            {
                rbDownload.IsChecked = value;
                rbLive.IsChecked = !value;
            }
        }

        public ETimeRefType DateType
        {
            get
            {
                // The getter falls back to Default when no button is checked, and the setter does
                // the same for unknown values.
                if (rbDefault.IsChecked.GetValueOrDefault()) return ETimeRefType.Default;
                if (rbExchangeTime.IsChecked.GetValueOrDefault()) return ETimeRefType.ExchangeTime;
                if (rbIntervalStart.IsChecked.GetValueOrDefault()) return ETimeRefType.IntervalStart;
                if (rbIntervalEnd.IsChecked.GetValueOrDefault()) return ETimeRefType.IntervalEnd;
                if (rbIntervalStartEnd.IsChecked.GetValueOrDefault()) return ETimeRefType.IntervalStartEnd;
                return ETimeRefType.Default;
            }
            set
            {
                switch (value)
                {
                    case ETimeRefType.Default:
                        rbDefault.IsChecked = true;
                        break;
                    case ETimeRefType.ExchangeTime:
                        rbExchangeTime.IsChecked = true;
                        break;
                    case ETimeRefType.IntervalStart:
                        rbIntervalStart.IsChecked = true;
                        break;
                    case ETimeRefType.IntervalEnd:
                        rbIntervalEnd.IsChecked = true;
                        break;
                    case ETimeRefType.IntervalStartEnd:
                        rbIntervalStartEnd.IsChecked = true;
                        break;
                    default:
                        rbDefault.IsChecked = true;
                        break;
                }
            }
        }

        public bool IsDateTypeVisible
        {
            get => bDateType.Visibility == Visibility.Visible;
            set
            {
                // Hiding the block resets DateType to Default, so a hidden block cannot keep
                // another choice. Showing it again does not restore the earlier choice.
                bDateType.Visibility = value.BoolToVisibility();
                if (!value) DateType = ETimeRefType.Default;
            }
        }

        public bool IsIntervalStartEndVisible
        {
            get => rbIntervalStartEnd.Visibility == Visibility.Visible;
            set
            {
                rbIntervalStartEnd.Visibility = value.BoolToVisibility();
                // Widths are set only when hiding; the button's checked state is left as it was.
                // Making the button visible again leaves the other four at 135.
                if (!value)
                {
                    rbDefault.Width = 135;
                    rbExchangeTime.Width = 135;
                    rbIntervalStart.Width = 135;
                    rbIntervalEnd.Width = 135;
                }
            }
        }

        public bool OverrideDisplay
        {
            get => cbOverrideDisplay.IsChecked.GetValueOrDefault();
            set => cbOverrideDisplay.IsChecked = value;
        }

        public string DisplayNullStringAndDateAs
        {
            // The as cast yields null when nothing is selected or the selected value is not a
            // string.
            get => cbDisplayNullStringAndDateAs.SelectedValue as string;
            set => cbDisplayNullStringAndDateAs.SelectedValue = value;
        }

        public string DisplayNullNumberAs
        {
            get => cbDisplayNullNumberAs.SelectedValue as string;
            set => cbDisplayNullNumberAs.SelectedValue = value;
        }

        public bool DisplayEmptyVolumeAs0
        {
            get => cbDisplayEmptyVolumeAs0.IsChecked.GetValueOrDefault();
            set => cbDisplayEmptyVolumeAs0.IsChecked = value;
        }

        public void UpdateAutomaticRefreshDependencies(bool automaticRefresh)
        {
            // Automatic refresh forces Live and locks out Download. Turning it off re-enables
            // Download but leaves Live checked.
            if (automaticRefresh)
            {
                rbLive.IsChecked = true;
                rbDownload.IsEnabled = false;
            }
            else
            {
                rbDownload.IsEnabled = true;
            }
        }

        /// <summary>
        /// Recomputes which merge and fill buttons are enabled, then moves the merge and fill
        /// choices to enabled ones. Example: no seasonality, Highest: Intersection, Leftmost and
        /// Calendar are disabled, Union is forced, and Fill drops to None unless NA is checked.
        /// Example: no seasonality, Lowest, granularity 1: all four merge buttons stay enabled and
        /// the merge choice is untouched.
        /// </summary>
        public void UpdateAggregationDependencies(bool seasonality, EAggregation aggregation, int outputGranularity)
        {
            bool isHighest = aggregation == EAggregation.Highest;
            bool isLowest = aggregation == EAggregation.Lowest;
            bool isTimeStamp = aggregation == EAggregation.TimeStamp;
            bool isGranularity = isLowest || isHighest;

            // Enabled only without seasonality, and only when the aggregation is neither Highest
            // nor Lowest, or is Lowest with an output granularity of exactly 1.
            rbMergeIntersection.IsEnabled = !seasonality && ((!isGranularity || (isLowest && outputGranularity == 1)) || isTimeStamp);
            rbMergeLeftmost.IsEnabled = !seasonality && ((!isGranularity || (isLowest && outputGranularity == 1)) || isTimeStamp);
            // With seasonality, Union stays enabled only for Highest, Lowest or TimeStamp. For other
            // aggregations, Calendar is the remaining choice.
            rbMergeUnion.IsEnabled = !seasonality || (seasonality && (isGranularity || isTimeStamp));
            // Unlike Intersection and Leftmost, Calendar ignores seasonality and depends only on
            // the aggregation and granularity.
            rbMergeCalendar.IsEnabled = (!isGranularity || (isLowest && outputGranularity == 1)) || isTimeStamp;

            // With seasonality, Highest, or Lowest above 1, only Union is enabled, so Union is
            // forced. Any other seasonal case keeps Union if it is chosen and otherwise switches
            // to Calendar.
            if (seasonality && isGranularity && !(isLowest && outputGranularity <= 1))
            {
                TimelineMerge = EMergeOption.Union;
            }
            else if (seasonality)
            {
                if (TimelineMerge != EMergeOption.Union) TimelineMerge = EMergeOption.Calendar;
            }
            else if (isGranularity)
            {
                if (isLowest && outputGranularity <= 1)
                {
                    // No changes.
                }
                else
                {
                    // In this case Intersection, Leftmost and Calendar are all disabled above, so
                    // Union is the only enabled merge choice.
                    if (TimelineMerge != EMergeOption.Union) TimelineMerge = EMergeOption.Union;
                }
            }

            // Disable fill options for Highest, and for Lowest with an output granularity above 1
            if (isHighest || (isLowest && outputGranularity > 1))
            {
                // ShowNA and None are not disabled here, so a checked ShowNA is kept and any other
                // fill choice drops to None.
                if (rbFillNA.IsChecked != true) Fill = EFill.None;

                rbFillBackward.IsEnabled = false;
                rbFillForward.IsEnabled = false;
                rbFillForwardEnd.IsEnabled = false;
                rbFillInterpolate.IsEnabled = false;
            }
            else
            {
                // Re-enabling does not bring back a fill choice that was reset to None earlier.
                rbFillBackward.IsEnabled = true;
                rbFillForward.IsEnabled = true;
                rbFillForwardEnd.IsEnabled = true;
                rbFillInterpolate.IsEnabled = true;
            }
        }

        /// <summary>
        /// Runs the aggregation rules first, then applies the seasonal merge choice on top of them;
        /// with seasonality off it does nothing more. Example: seasonality with TimeStamp: the
        /// aggregation rules keep Union or pick Calendar, and this step then forces Union.
        /// </summary>
        public void UpdateSeasonalityDependencies(bool seasonality, EAggregation aggregation, int outputGranularity)
        {
            UpdateAggregationDependencies(seasonality, aggregation, outputGranularity);

            if (seasonality)
            {
                if ((aggregation == EAggregation.TimeStamp || aggregation == EAggregation.Lowest || aggregation == EAggregation.Highest)
                    && !(aggregation == EAggregation.Lowest && outputGranularity == 1))
                {
                    TimelineMerge = EMergeOption.Union;
                }
                else
                {
                    if (TimelineMerge != EMergeOption.Union) TimelineMerge = EMergeOption.Calendar;
                }
            }
        }

        public void DisplayOptionsVisibility(bool isVisible)
        {
            // Collapsed rather than Hidden, so the section takes no layout space while it is off.
            bDisplayOptions.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Raised with the click's own sender and args, so handlers receive the reset button as
        /// sender, not this control.
        /// </summary>
        public event Action<object, RoutedEventArgs> ResetDefault;
        private void FireResetDefault(object sender, RoutedEventArgs e)
        {
            ResetDefault?.Invoke(sender, e);
        }

        /// <summary>
        /// Raised with this control as sender and null args, so handlers must not read the event
        /// args.
        /// </summary>
        public event RoutedEventHandler SnapshotChanged;
        private void FireSnapshotChanged()
        {
            SnapshotChanged?.Invoke(this, null);
        }


        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            FireResetDefault(sender, e);
        }

        /// <summary>
        /// Raised on every Checked event routed here, without looking at which button was checked
        /// or at the Snapshot value.
        /// </summary>
        private void RbSnapshot_Checked(object sender, RoutedEventArgs e)
        {
            FireSnapshotChanged();
        }

        private void CbOverrideDisplay_Checked(object sender, RoutedEventArgs e)
        {
            spDisplayNullStringAndDateAs.Visibility = Visibility.Visible;
            spDisplayNullNumberAs.Visibility = Visibility.Visible;

            // This test must match the one in the selection handler: the "empty volume as 0" box
            // appears only while the first number option is selected. SelectedItem can be null
            // when a value outside the option list was assigned; the box is then collapsed.
            if (cbDisplayNullNumberAs.SelectedItem != null && cbDisplayNullNumberAs.SelectedItem.ToString().Equals(DORLABEX.Common.CommonPluginSettings.DisplayNullNumberOptions[0]))
                cbDisplayEmptyVolumeAs0.Visibility = Visibility.Visible;
            else
                cbDisplayEmptyVolumeAs0.Visibility = Visibility.Collapsed;
        }

        private void CbOverrideDisplay_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking hides all three display rows, whatever number option is selected.
            spDisplayNullStringAndDateAs.Visibility = Visibility.Collapsed;
            spDisplayNullNumberAs.Visibility = Visibility.Collapsed;
            cbDisplayEmptyVolumeAs0.Visibility = Visibility.Collapsed;
        }

        private void cbDisplayNullNumberAs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // While the number row is hidden, the override Checked handler decides the box's
            // visibility the next time it is shown. The null check covers a cleared selection or a
            // value outside the list.
            if (!spDisplayNullNumberAs.IsVisible) return;
            if (cbDisplayNullNumberAs.SelectedItem == null) return;

            if (cbDisplayNullNumberAs.SelectedItem.ToString().Equals(DORLABEX.Common.CommonPluginSettings.DisplayNullNumberOptions[0]))
                cbDisplayEmptyVolumeAs0.Visibility = Visibility.Visible;
            else
                cbDisplayEmptyVolumeAs0.Visibility = Visibility.Collapsed;
        }
    }
}
