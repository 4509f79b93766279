/*
 * A WPF user control for choosing a point or span in time in one of three modes: now, a fixed date
 * and time, or a range given as an amount, a period and a reference. The three toggle buttons
 * switch modes; each click or period/reference selection raises Changed, and ShowActiveControls
 * shows only the inputs for the current mode. Most properties read the child controls directly;
 * only the fixed date is cached, in currentDateTime. InitializeReferenceComboBox should run before
 * the reference properties or EnableReferenceItems, since they index referenceComboList, which is
 * null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UI.Common.Utility;
using XL.Common.Enums;

namespace UI.Common.Controls
{
    /// <summary>
    /// Interaction logic for TimeRange.xaml
    /// </summary>
    public partial class TimeRange : UserControl
    {
        public TimeRange()
        {
            this.InitializeComponent();

            // All three mode buttons share one handler, which refreshes visibility and then raises
            // Changed.
            btnNow.Click += new RoutedEventHandler(BtnDate_Click);
            btnDate.Click += new RoutedEventHandler(BtnDate_Click);
            btnRange.Click += new RoutedEventHandler(BtnDate_Click);

            // Typed characters are filtered so the amount text stays a parseable integer.
            tbAmount.PreviewTextInput += new TextCompositionEventHandler(TbAmount_PreviewTextInput);

            // The period list starts with every plural name; EnableValuesRange may later swap in a
            // copy without the last entry.
            cbPeriod.ComboBox.ItemsSource = TTimeRangePeriodUtils.PluralTimeRangeNames;
            cbPeriod.ComboBox.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);

            cbReference.ComboBox.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);

            // Selects "Days" because nothing is selected yet.
            EnsurePeriodSelected(true);
            // The picker is seeded before its ValueChanged handler is attached, so this first
            // assignment skips validation.
            currentDateTime = DateTime.Now;
            dtpFixedDateTime.Value = currentDateTime;
            dtpFixedDateTime.ValueChanged += new RoutedPropertyChangedEventHandler<object>(DtpFixedDateTime_ValueChanged);
            dtpFixedDateTime.AutoCloseCalendar = true;

            ShowActiveControls();
        }

        /// <summary>
        /// Index 0 is treated as the relative-to-now reference and index 1 as the relative-to-other
        /// reference.
        /// </summary>
        private IList<string> referenceComboList = null;

        /// <summary>
        /// Last accepted fixed date and time; restored into the picker whenever a new value is
        /// rejected.
        /// </summary>
        private DateTime currentDateTime;

        // public events
        public event EventHandler Changed;
        private void FireChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Unchecked or indeterminate (null) both read as false.
        /// </summary>
        public bool IsNow
        {
            get { return btnNow.IsChecked.GetValueOrDefault(); }
            set
            {
                // Visibility is refreshed but Changed is not raised by this setter.
                btnNow.IsChecked = value;
                ShowActiveControls();
            }
        }

        public bool IsNowVisible
        {
            get { return btnNow.Visibility == Visibility.Visible; }
            set
            {
                btnNow.Visibility = Helpers.GUIHelper.BoolToVisibility(value);

                // Hiding Now restyles btnDate as the right-hand toggle; showing Now again does not
                // change the style back.
                if (!value)
                {
                    btnDate.Style = this.Resources["ToggleButtonRight"] as Style;
                }
            }
        }

        public bool IsDate
        {
            // Unlike the other mode getters, an indeterminate state counts as true here.
            get { return btnDate.IsChecked.GetValueOrDefault(true); }
            set
            {
                // Date and range are set as opposites; btnNow is left unchanged.
                btnDate.IsChecked = value;
                btnRange.IsChecked = !value;
                ShowActiveControls();
            }
        }

        public bool IsDateVisible
        {
            get { return btnDate.Visibility == Visibility.Visible; }
            set { btnDate.Visibility = Helpers.GUIHelper.BoolToVisibility(value); }
        }

        /// <summary>
        /// Reads the cache, not the picker; the setter writes the cache first so the ValueChanged
        /// handler fired by the picker assignment finds both equal.
        /// </summary>
        public DateTime FixedDateTime
        {
            get { return currentDateTime; }
            set
            {
                currentDateTime = value;
                dtpFixedDateTime.Value = value;
            }
        }

        /// <summary>
        /// Read-only; range mode is entered by setting IsDate to false.
        /// </summary>
        public bool IsRange
        {
            get { return btnRange.IsChecked.GetValueOrDefault(); }

        }

        public bool IsRangeVisible
        {
            get { return btnRange.Visibility == Visibility.Visible; }
            set
            {
                btnRange.Visibility = Helpers.GUIHelper.BoolToVisibility(value);

                if (!value)
                {
                    btnDate.Style = this.Resources["ToggleButtonLeft"] as Style;
                }
            }
        }

        /// <summary>
        /// True when the selected plural text starts with the name of ETimeRangePeriod.Value.
        /// </summary>
        public bool IsValues
        {
            get
            {
                if (cbPeriod.ComboBox.SelectedItem == null)
                    return false;
                return cbPeriod.ComboBox.SelectedItem.ToString().StartsWith(ETimeRangePeriod.Value.ToString());
            }
        }

        public ETimeRangePeriod Period
        {
            get
            {
                if (cbPeriod.ComboBox.SelectedIndex >= 0)
                {
                    // The selected index is looked up in the singular list, so the plural and
                    // singular lists must share order; with no selection the result is Day.
                    return (ETimeRangePeriod)Enum.Parse(typeof(ETimeRangePeriod), TTimeRangePeriodUtils.SingularTimeRangeNames[cbPeriod.ComboBox.SelectedIndex]);
                }

                return ETimeRangePeriod.Day;
            }
            set
            {
                // An unknown name gives IndexOf -1, clearing the selection, and
                // EnsurePeriodSelected then falls back to Days.
                cbPeriod.ComboBox.SelectedIndex = TTimeRangePeriodUtils.SingularTimeRangeNames.IndexOf(value.ToString());
                EnsurePeriodSelected(true);
            }
        }

        public string Unit
        {
            get
            {
                // The code depends only on position in the period list; index 8, and anything else
                // including -1, gives "B".
                switch (cbPeriod.ComboBox.SelectedIndex)
                {
                    case 0:
                        return "s";
                    case 1:
                        return "m";
                    case 2:
                        return "h";
                    case 3:
                        return "D";
                    case 4:
                        return "W";
                    case 5:
                        return "M";
                    case 6:
                        return "Q";
                    case 7:
                        return "Y";
                    case 8:
                        return "B";
                    default:
                        return "B";
                }
            }
            set
            {
                // Unrecognised codes select index 3, the position Unit reports as "D".
                switch (value)
                {
                    case "s":
                        cbPeriod.ComboBox.SelectedIndex = 0;
                        break;
                    case "m":
                        cbPeriod.ComboBox.SelectedIndex = 1;
                        break;
                    case "h":
                        cbPeriod.ComboBox.SelectedIndex = 2;
                        break;
                    case "D":
                        cbPeriod.ComboBox.SelectedIndex = 3;
                        break;
                    case "W":
                        cbPeriod.ComboBox.SelectedIndex = 4;
                        break;
                    case "M":
                        cbPeriod.ComboBox.SelectedIndex = 5;
                        break;
                    case "Q":
                        cbPeriod.ComboBox.SelectedIndex = 6;
                        break;
                    case "Y":
                        cbPeriod.ComboBox.SelectedIndex = 7;
                        break;
                    case "B":
                        cbPeriod.ComboBox.SelectedIndex = 8;
                        break;
                    default:
                        cbPeriod.ComboBox.SelectedIndex = 3;
                        break;
                }
            }
        }

        public int Delta
        {
            get
            {
                // Now gives 0, the values period gives -1 (its amount is read through Bars),
                // otherwise the parsed amount; for example "5" with Days gives 5, and unparseable
                // text gives 0.
                if (IsNow)
                {
                    return 0;
                }
                if (!IsValues)
                {
                    int result;
                    if (int.TryParse(tbAmount.Text, out result))
                    {
                        return result;
                    }
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            set
            {
                // Switches the reference to its first item before writing the amount; the period
                // is left as is.
                cbReference.ComboBox.SelectedIndex = 0;
                tbAmount.Text = value.ToString();
            }
        }

        public int Bars
        {
            get
            {
                // int.MinValue marks that the values period is not selected; an unparseable amount
                // gives 0.
                if (IsValues)
                {
                    int result;
                    if (int.TryParse(tbAmount.Text, out result))
                    {
                        return result;
                    }
                    return 0;
                }
                return int.MinValue;
            }
            set
            {
                // The int.MinValue marker is ignored; otherwise the second reference and the last
                // period entry are selected before the amount is written.
                if (value != int.MinValue)
                {
                    cbReference.ComboBox.SelectedIndex = 1;
                    cbPeriod.ComboBox.SelectedIndex = cbPeriod.ComboBox.Items.Count - 1;
                    tbAmount.Text = value.ToString();
                }
            }
        }

        public bool IsFloating
        {
            get
            {
                // True for Now, for a range whose period is not the last entry, or for a range
                // whose reference is the first list item; for example 3 Days is floating, while
                // the last entry with the second reference is not.
                return this.IsNow || (IsRange && (cbPeriod.ComboBox.SelectedIndex != cbPeriod.ComboBox.Items.Count - 1 || (cbReference.ComboBox.SelectedItem != null && cbReference.ComboBox.SelectedItem.ToString() == referenceComboList[0])));
            }
        }
        public bool IsRelativeToNow
        {
            get
            {
                // Requires Now, or a floating range whose reference is the first item of the full
                // list.
                return (this.IsNow || (this.IsFloating && cbReference.ComboBox.SelectedItem != null && cbReference.ComboBox.SelectedItem.ToString() == referenceComboList[0]));
            }
            set
            {
                if (value)
                {
                    // Looked up in the current items because EnableReferenceItems may have
                    // installed a shorter list; if absent, -1 clears the selection. Setting false
                    // does nothing.
                    cbReference.ComboBox.SelectedIndex = cbReference.ComboBox.ItemsSource.OfType<string>().ToList().IndexOf(referenceComboList[0]);
                }
            }
        }

        public bool IsRelativeToOther
        {
            get
            {
                // Mirrors IsRelativeToNow but compares against the second item of the full list,
                // and Now alone does not qualify.
                return (this.IsFloating && cbReference.ComboBox.SelectedItem != null && cbReference.ComboBox.SelectedItem.ToString() == referenceComboList[1]);
            }
            set
            {
                if (value)
                {
                    // Same lookup as IsRelativeToNow for the second item; setting false does
                    // nothing.
                    cbReference.ComboBox.SelectedIndex = cbReference.ComboBox.ItemsSource.OfType<string>().ToList().IndexOf(referenceComboList[1]);
                }
            }
        }

        /// <summary>
        /// Read only in ShowActiveControls, so a change shows at the next refresh.
        /// </summary>
        public bool HideReference { get; set; } = false;

        /// <summary>
        /// Captured when the control is constructed; used to fill an empty picker in date mode.
        /// </summary>
        public DateTime DefaultDate = DateTime.Now;

        /// <summary>
        /// Written into the amount when range mode is shown with "0".
        /// </summary>
        public int DefaultDelta = 1;

        #region event handlers

        private void BtnDate_Click(object sender, RoutedEventArgs e)
        {
            ShowActiveControls();
            FireChanged();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FireChanged();
        }

        private void DtpFixedDateTime_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Null or pre-1970 values are replaced by the last accepted one; that assignment
            // re-enters this handler with a valid value. No Changed event is raised from here.
            if (dtpFixedDateTime.Value.HasValue && IsValidDateTime(dtpFixedDateTime.Value))
            {
                this.currentDateTime = dtpFixedDateTime.Value.Value;
            }
            else
            {
                dtpFixedDateTime.Value = this.currentDateTime;
            }
        }

        private bool IsValidDateTime(DateTime? dt)
        {
            if (dt != null)
            {
                // Only the year is checked, so any moment in 1970 passes.
                return dt.Value.Year >= 1970;
            }
            return false;
        }

        // prevent from pasting non-integer number
        private void TbAmount_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Non-text data is refused; text passes the same character filter as typing but,
            // unlike typing, is not test-parsed as an integer.
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                if (!IsTextAllowed(text))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        // prevent from typing non-integer number
        private void TbAmount_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int result;
            // The new text is assumed appended at the end regardless of caret or selection: "12"
            // then "3" gives "123", allowed; "12" then "." gives "12.", refused by TryParse; "-"
            // into empty text gives "-", also refused.
            e.Handled = !IsTextAllowed(e.Text) || !int.TryParse((sender as TextBox).Text + e.Text, out result);
        }

        #endregion event handlers

        #region helpers

        private static bool IsTextAllowed(string text)
        {
            // Matches any run of characters other than digits, '.' and '-'; empty text passes.
            Regex regex = new Regex("[^0-9.-]+");
            return !regex.IsMatch(text);
        }

        private void ShowActiveControls()
        {
            // enable/disable controls
            tbAmount.Visibility = Helpers.GUIHelper.BoolToVisibility(btnRange.IsChecked.GetValueOrDefault(true));
            // Amount and period show only in range mode; an indeterminate button counts as
            // checked.
            cbPeriod.Visibility = Helpers.GUIHelper.BoolToVisibility(btnRange.IsChecked.GetValueOrDefault(true));
            // With exactly one reference item, a label showing it replaces the combo; the cast
            // expects the List<string> that EnableReferenceItems installs.
            bool visible = cbReference.ComboBox.ItemsSource != null && (cbReference.ComboBox.ItemsSource as List<string>).Count == 1;
            lReference.Visibility = Helpers.GUIHelper.BoolToVisibility(!this.HideReference && btnRange.IsChecked.GetValueOrDefault(true) && visible);
            cbReference.Visibility = Helpers.GUIHelper.BoolToVisibility(!this.HideReference && btnRange.IsChecked.GetValueOrDefault(true) && !visible);
            bFixedDateTime.Visibility = Helpers.GUIHelper.BoolToVisibility(btnDate.IsChecked.GetValueOrDefault(true));

            //	default initialization
            if (btnRange.IsChecked.GetValueOrDefault(true) && tbAmount.Text == "0")
                tbAmount.Text = this.DefaultDelta.ToString();
            // Fills empty picker text with DefaultDate; together with the "0" check above, this
            // seeds inputs the first time a mode is shown.
            if (btnDate.IsChecked.GetValueOrDefault(true) && this.dtpFixedDateTime.Text == String.Empty)
                this.dtpFixedDateTime.Text = this.DefaultDate.ToString();
        }

        /// <summary>
        /// Acts only when nothing is selected; the flag picks "Days" or "Hours" by literal plural
        /// text, and a missing name leaves the selection empty.
        /// </summary>
        private void EnsurePeriodSelected(bool isDailyOrGreater)
        {
            if (cbPeriod.ComboBox.SelectedItem == null)
            {
                if (isDailyOrGreater)
                {
                    cbPeriod.ComboBox.SelectedIndex = TTimeRangePeriodUtils.PluralTimeRangeNames.IndexOf("Days");
                }
                else
                {
                    cbPeriod.ComboBox.SelectedIndex = TTimeRangePeriodUtils.PluralTimeRangeNames.IndexOf("Hours");
                }
            }
        }	//	EnsurePeriodSelected

        #endregion helpers

        #region public members


        /// <summary>
        /// Every case except enable without isToRange drops the last plural entry; replacing the
        /// items can clear the selection, which EnsurePeriodSelected then refills.
        /// </summary>
        internal void EnableValuesRange(bool enable, bool isDailyOrGreater, bool isToRange)
        {
            if (enable)
            {
                if (isToRange)
                {
                    cbPeriod.ComboBox.ItemsSource = TTimeRangePeriodUtils.PluralTimeRangeNames.Take(TTimeRangePeriodUtils.PluralTimeRangeNames.Count - 1).ToList();
                }
                else
                {
                    cbPeriod.ComboBox.ItemsSource = TTimeRangePeriodUtils.PluralTimeRangeNames;
                }
            }
            else
            {
                cbPeriod.ComboBox.ItemsSource = TTimeRangePeriodUtils.PluralTimeRangeNames.Take(TTimeRangePeriodUtils.PluralTimeRangeNames.Count - 1).ToList();
            }

            EnsurePeriodSelected(isDailyOrGreater);
        }

        /// <summary>
        /// Builds a subset of the full list in its original order; with nothing selected it picks
        /// the first item, and a single item is copied into the label shown instead of the combo.
        /// </summary>
        internal void EnableReferenceItems(bool enableFirstItem, bool enableSecondItem)
        {
            List<string> list = new List<string>();
            if (enableFirstItem)
            {
                list.Add(referenceComboList[0]);
            }
            if (enableSecondItem)
            {
                list.Add(referenceComboList[1]);
            }
            cbReference.ComboBox.ItemsSource = list;
            if (cbReference.ComboBox.SelectedItem == null
                && list.Count > 0)
            {
                cbReference.ComboBox.SelectedIndex = 0;
            }

            if (list.Count == 1)
            {
                lReference.Content = list[0];
            }

            ShowActiveControls();
        }	//	EnableReferenceItems

        /// <summary>
        /// The list is kept for the reference properties; a negative index leaves the selection
        /// untouched.
        /// </summary>
        public void InitializeReferenceComboBox(IList<string> list, int activeIndex)
        {
            referenceComboList = list;
            cbReference.ComboBox.ItemsSource = referenceComboList;
            if (activeIndex >= 0)
            {
                cbReference.ComboBox.SelectedIndex = activeIndex;
            }
        }	//	InitializeReferenceComboBox

        #endregion
    }
}
