using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Globalization;

using UI.Common.Data;
using UI.Common.Services;
using CommonUtility;
using UI.Common.Controls;
using DORLABEX.Common;
using DORLABEX.Base.Enums;
using Xceed.Wpf.Toolkit;

namespace UI.DataPoint;

/// <summary>
/// Interaction logic for DataPointControl.xaml
/// </summary>
public partial class DataPointControl : UserControl
{
    // Events
    /// <summary>
    /// Event raised when Popup is closed
    /// </summary>
    private event EventHandler PopupClosed;

    /// <summary>
    /// Event raised to obtain the fields available for the current aggregation
    /// </summary>
    public event Func<List<FieldTreeItem>> GetFieldsForAggregation;

    /// <summary>
    /// Gets or sets filler type.
    /// Returns if fill type dropdown is none, forward, backward, end or interpolate.
    /// Sets dropdown to fill type passed.
    /// </summary>
    public EFill Fill
    {
        // The enum value is the combo box index directly, so the order of the Fill items in the
        // XAML must match the EFill declaration order.
        get { return (EFill) cbFill.SelectedIndex; }
        set { cbFill.SelectedIndex = (int)value; }
    }

    /// <summary>
    /// Gets or sets date type.
    /// Returns the time reference type selected in the dropdown: Default, Exchange Time,
    /// Interval Start, Interval End or Interval Start-End.
    /// Sets dropdown to date type passed.
    /// </summary>
    public ETimeRefType DateType
    {
        // The combo box index is offset by one from the enum: index 0 ("Default") maps to
        // ETimeRefType value -1, index 1 ("Exchange Time") to 0, and so on; setting adds the one
        // back, so both directions must change together.
        get { return (ETimeRefType)cbDateType.SelectedIndex - 1; }
        set { cbDateType.SelectedIndex = (int)value + 1; }
    }

    /// <summary>
    /// Variable to store popup state
    /// </summary>
    private Popup runningPopup;

    /// <summary>
    /// Variable set when we are forcing date value
    /// </summary>
    private bool isForceSetDate;

    /// <summary>
    /// Indicates if controls are being set in bulk
    /// </summary>
    private bool myIsBulkUpdating;

    /// <summary>
    /// Indicates symbol supports multiple time reference
    /// </summary>
    private bool myMultiTimeRef;

    /// <summary>
    /// Previous precision control value
    /// </summary>
    private int? prevPrecisionControlValue;

    /// <summary>
    /// Holds the Is Snapshot flag.
    /// </summary>
    public bool IsSnapshot { get; set; }

    /// <summary>
    /// Cached fields to avoid redundant GetFieldsForAggregation calls.
    /// </summary>
    private List<FieldTreeItem> myCachedFields;

    /// <summary>
    /// Last aggregation used for caching comparison.
    /// </summary>
    private EAggregation myLastAggregation;

    /// <summary>
    /// Last symbol used for caching comparison.
    /// </summary>
    private string myLastSymbol;

    /// <summary>
    /// Last time type used for caching comparison.
    /// </summary>
    private EDPTimeType myLastTimeType;

    internal bool DisablePopup { get; set; }

    public string Symbol
    {
        get
        {
            return symbolSearch.Content.ToString();
        }
    }

    public string Field
    {
        get
        {
            return fieldSearch.Content.ToString();
        }
    }

    public EDPTimeType TimeType { get; set; }

    public int Index
    {
        get
        {
            return iudIndex.Value ?? 0;
        }
    }

    public DateTime Time
    {
        get
        {
            // With no time entered the current time is used, so the value changes each time it is
            // read.
            return dtpStartTime.Value ?? DateTime.Now;
        }
    }

    public int Minutes
    {
        get
        {
            return nudMinutes.Value ?? 0;
        }
    }

    /// <summary>
    /// Gets the Popup state
    /// </summary>
    public bool IsPopupClosed
    {
        get { return runningPopup == null; }
    }

    /// <summary>
    /// Sets data type elements visibility
    /// </summary>
    public bool IsDataTypeVisible
    {
        set
        {
            tbDateType.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            cbDateType.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    /// <summary>
    /// Sets multiple time reference options visibility
    /// </summary>
    public bool MultiTimeRefOptions
    {
        get { return myMultiTimeRef; }
        set
        {
            myMultiTimeRef = value;
            IsDataTypeVisible = value;
        }
    }

    /// <summary>
    /// Gets or sets whether Interval Start/End option should be visible
    /// </summary>
    public bool ShouldShowIntervalStartEnd
    {
        get { return cbInterStartEnd.Visibility == Visibility.Visible; }
        set
        {
            if (value)
            {
                cbInterStartEnd.Visibility = Visibility.Visible;
            }
            else
            {
                cbInterStartEnd.Visibility = Visibility.Collapsed;
            }
        }
    }

    /// <summary>
    /// Gets the cached fields for aggregation (read-only access).
    /// </summary>
    public List<FieldTreeItem> CachedFields => myCachedFields;

    /// <summary>
    /// Creates new instance
    /// </summary>
    public DataPointControl()
    {
        InitializeComponent();

        if (DataPoint.ShowIsSnapshot)
        {
            chkIsSnapshot.Visibility = Visibility.Visible;
        }

        // Initialize Display Null String and Date As control
        cbDisplayNullStringAndDateAs.ItemsSource = CommonPluginSettings.DisplayNullStringAndDateOptions;
        // The first option of each list is the default selection.
        cbDisplayNullStringAndDateAs.SelectedValue = CommonPluginSettings.DisplayNullStringAndDateOptions[0];

        // Initialize Display Null Number As control
        cbDisplayNullNumberAs.ItemsSource = CommonPluginSettings.DisplayNullNumberOptions;
        cbDisplayNullNumberAs.SelectedValue = CommonPluginSettings.DisplayNullNumberOptions[0];

        // Setup interval combobox control
        cbInterval.ItemsSource = new Dictionary<EAggregation, string>
                                        {
                                            { EAggregation.Second, "Seconds" },
                                            { EAggregation.Minute, "Minutes" },
                                            { EAggregation.Hour, "Hours" },
                                            { EAggregation.Day, "Days" },
                                            { EAggregation.Week, "Weeks" },
                                            { EAggregation.WeekAvg, "Weeks Avg" },
                                            { EAggregation.Month, "Months" },
                                            { EAggregation.MonthAvg, "Months Avg" },
                                        };
        cbInterval.SelectedValuePath = "Key";
        cbInterval.SelectedValue = EAggregation.Second;
        cbInterval.SelectionChanged += cbInterval_SelectionChanged;
        // The minute count only applies to Minutes aggregation, which is not the initial
        // selection.
        bMinutes.Visibility = nudMinutes.Visibility = Visibility.Collapsed;

        // Setup date time control
        dtpStartTime.Format = DateTimeFormat.FullDateTime;
        dtpStartTime.AutoCloseCalendar = true;
        dtpStartTime.TimeFormat = DateTimeFormat.Custom;
        dtpStartTime.TimeFormatString = "hh:mm:ss";
    }

    /// <summary>
    /// Event handler for Popup Closed event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void popup_Closed(object sender, EventArgs e)
    {
        // Invoke subscribers of event, if any exists
        PopupClosed?.Invoke(sender, e);

        // Clearing the reference after notifying subscribers is what makes IsPopupClosed report
        // true.
        runningPopup = null;
    }

    /// <summary>
    /// Event handler for index radio button check event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnIndex_Checked(object sender, RoutedEventArgs e)
    {
        if (runningPopup != null && runningPopup.IsOpen)
        {
            // Close popup if it is open
            runningPopup.IsOpen = false;
        }

        // Enable time controls and aggregation
        spTimeControls.IsEnabled = lbInterval.IsEnabled = cbInterval.IsEnabled = true;

        // Hide date time control
        bStartTime.Visibility = dtpStartTime.Visibility = Visibility.Collapsed;

        // Show aggregation and index components
        spInterval.Visibility = lbInterval.Visibility = spTimeControls.Visibility = spIndex.Visibility = Visibility.Visible;
        additionalFieldsLabel.Visibility = additionalFieldSearch.Visibility = bAdditionalFields.Visibility = Visibility.Visible;

        // Set time type
        TimeType = EDPTimeType.Index;
        ToggleDateTypesVisibility();

        // During bulk updates the field refresh is deferred to EndBulkUpdate so it runs once with
        // the final settings.
        if (!myIsBulkUpdating)
        {
            // Regenerate field list for aggregation and ensure valid selection
            RefreshFields();
            ShowDataType();
        }

        // If the symbol is empty then disable field search buttons until user enters a symbol
        if (string.IsNullOrEmpty(symbolSearch.GetText()))
        {
            fieldSearch.IsSearchBtnEnabled = false;
            additionalFieldSearch.IsSearchBtnEnabled = false;
        }

        // Don't enable fill for 'Seconds' aggregation
        cbFill.IsEnabled = (EAggregation)cbInterval.SelectedValue != EAggregation.Second;
    }

    /// <summary>
    /// Event handler for date radio button check event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnDate_Checked(object sender, RoutedEventArgs e)
    {
        if (runningPopup != null && runningPopup.IsOpen)
        {
            // Close popup if it is open
            runningPopup.IsOpen = false;
        }

        // Enable date time control and aggregation
        spTimeControls.IsEnabled = lbInterval.IsEnabled = cbInterval.IsEnabled = true;

        // Show date time control
        spInterval.Visibility = lbInterval.Visibility = spTimeControls.Visibility = bStartTime.Visibility = dtpStartTime.Visibility = Visibility.Visible;

        // Hide index component
        spIndex.Visibility = Visibility.Collapsed;
        // Hidden rather than Collapsed keeps the layout space, so the panel does not jump when
        // switching modes.
        additionalFieldsLabel.Visibility = additionalFieldSearch.Visibility = bAdditionalFields.Visibility = Visibility.Hidden;

        // Set time type
        TimeType = EDPTimeType.DateTime;
        ToggleDateTypesVisibility();

        if (!myIsBulkUpdating)
        {
            // Regenerate field list for aggregation and ensure valid selection
            RefreshFields();
            ShowDataType();
        }

        // If the symbol is empty then disable field search buttons until user enters a symbol
        if (string.IsNullOrEmpty(symbolSearch.GetText()))
        {
            fieldSearch.IsSearchBtnEnabled = false;
            additionalFieldSearch.IsSearchBtnEnabled = false;
        }

        cbFill.IsEnabled = true;
    }

    /// <summary>
    /// Event handler for now radio button check event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnNow_Checked(object sender, RoutedEventArgs e)
    {
        if (runningPopup != null && runningPopup.IsOpen)
        {
            // Close popup if it is open
            runningPopup.IsOpen = false;
        }

        // Hide aggregation and date time controls
        spInterval.Visibility = lbInterval.Visibility = spTimeControls.Visibility = Visibility.Hidden;
        additionalFieldsLabel.Visibility = additionalFieldSearch.Visibility = bAdditionalFields.Visibility = Visibility.Hidden;

        // Set time type
        MultiTimeRefOptions = false;
        TimeType = EDPTimeType.Now;

        if (!myIsBulkUpdating)
        {
            // Now mode always requests "Last", except while settings are being restored in bulk.
            fieldSearch.SetText("Last");
        }

        fieldSearch.IsSearchBtnEnabled = true;
        additionalFieldSearch.IsSearchBtnEnabled = true;
        cbFill.IsEnabled = true;
        IsDataTypeVisible = false;

        // The cached list belongs to Index or Date mode; clearing it forces regeneration when one
        // of those modes is chosen again.
        InvalidateFieldsCache();
    }

    /// <summary>
    /// Helper for toggling date type elements visibility
    /// </summary>
    private void ToggleDateTypesVisibility()
    {
        // Interval Start-End is offered in Index and Date mode only; an unchecked (false) Now
        // button counts, a null state does not.
        ShouldShowIntervalStartEnd = btnNow.IsChecked == false;
    }

    /// <summary>
    /// Regenerates field list based on current aggregation setting.
    /// Populates field list via callback, ensures valid field selection.
    /// </summary>
    public void RefreshFields()
    {
        RegenerateFieldsForAggregation();
        EnsureValidFieldSelection();
    }

    /// <summary>
    /// Sets Data Type visibility based on current field set
    /// </summary>
    public void ShowDataType()
    {
        if (TimeType == EDPTimeType.Now)
        {
            return;
        }

        HashSet<string> tmpExchanges = [];

        // Assumes RefreshFields has already filled the cache; a null cache here would throw, which
        // is why callers run RefreshFields first.
        foreach (FieldTreeItem tmpField in myCachedFields)
        {
            if (!string.IsNullOrWhiteSpace(tmpField.Exchanges))
            {
                // Exchanges is a comma-separated list; the set removes duplicates across fields,
                // so "A,B" and "B" yield two exchanges.
                foreach (string tmpExch in tmpField.Exchanges.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    tmpExchanges.Add(tmpExch);
                }
            }
        }

        var tmpExchangesList = new List<string>(tmpExchanges);

        bool tmpHasMultipleTimeRefExchanges = SymbolHelper.HasMultiTimeRefExchanges(tmpExchangesList, CommonUIDataService.Instance.GetMultiTimeRefExchanges());
        bool tmpHasIntervalStartEndOptions = SymbolHelper.HasIntStartEndTimeRefExchanges(tmpExchangesList, CommonUIDataService.Instance.GetMultiTimeRefExchanges());

        // Check if we have multiple time ref exchanges
        if (tmpHasMultipleTimeRefExchanges)
        {
            IsDataTypeVisible = true;
            // Interval Start-End is only offered when the exchanges support it, even though the
            // date type selector itself is shown.
            ShouldShowIntervalStartEnd = tmpHasIntervalStartEndOptions;
            return;
        }

        IsDataTypeVisible = false;
    }

    /// <summary>
    /// Ensures a valid field is selected after the field list has been regenerated.
    /// Handles select-first logic: 'Last', close field, default field, or first item.
    /// </summary>
    private void EnsureValidFieldSelection()
    {
        if (myCachedFields == null)
        {
            return;
        }

        // Check if current field selection is still valid
        string tmpCurrentField = fieldSearch.GetText();
        if (!string.IsNullOrEmpty(tmpCurrentField))
        {
            // The field text may carry a unit of measure, so only the parsed item name is
            // compared, case-insensitively, against the list.
            UnitOfMeasureBase tmpCurrentUom = new(tmpCurrentField);

            bool tmpFieldExists = myCachedFields.Any(x => string.Compare(x.Name, tmpCurrentUom.item, true) == 0 || string.Compare(x.Id, tmpCurrentUom.item, true) == 0);

            if (tmpFieldExists)
            {
                return;
            }
        }

        // Current field is not in the list, select a fallback
        UnitOfMeasureBase tmpUomItem = new("Last");

        // Check if 'Last' exists in the new field list
        FieldTreeItem tmpLast = myCachedFields.Where(x => string.Compare(x.Id, tmpUomItem.item, true) == 0).FirstOrDefault();
        if (tmpLast == null)
        {
            // Attempt to find close version of 'Last' field
            FieldTreeItem tmpCloseFieldItem = myCachedFields.Where(x => string.Compare(x.FlexParentName, tmpUomItem.item, true) == 0 && x.Id.EndsWith("Close")).FirstOrDefault();
            if (tmpCloseFieldItem != null)
            {
                // The currency and unit postfixes and casts from the "Last" item are carried over
                // onto the close field's Id.
                tmpUomItem = new UnitOfMeasureBase(tmpCloseFieldItem.Id, tmpUomItem.postfixCurrency, tmpUomItem.postfixUnit, tmpUomItem.castCurrency, tmpUomItem.castUnit);

                SetFieldData([tmpUomItem.itemWithUoM]);
                return;
            }

            FieldTreeItem tmpDefaultField = myCachedFields.Where(x => x.IsDefaultField).FirstOrDefault();
            if (tmpDefaultField != null)
            {
                SetFieldData([tmpDefaultField.Id]);
                return;
            }

            if (myCachedFields.Count > 0)
            {
                SetFieldData([myCachedFields.ElementAt(0).Id]);
                return;
            }

            return;
        }

        // 'Last' exists, select it
        SetFieldData(["Last"]);
    }

    /// <summary>
    /// Regenerate field list based on aggregation selection.
    /// Uses caching to skip regeneration when inputs haven't changed.
    /// </summary>
    private void RegenerateFieldsForAggregation()
    {
        // Check if we can skip regeneration (cache hit)
        string tmpSymbol = symbolSearch.GetText();
        // Falls back to Seconds when nothing is selected or the selection is not an EAggregation,
        // so the cache key is always defined.
        EAggregation tmpAggregation = cbInterval.SelectedValue is EAggregation agg ? agg : EAggregation.Second;
        EDPTimeType tmpTimeType = TimeType;

        // The cache is reused only when it is non-empty and symbol, aggregation and time type all
        // match the last regeneration; an empty list always forces another call.
        if (myCachedFields != null && myCachedFields.Count > 0
            && myLastSymbol == tmpSymbol
            && myLastAggregation == tmpAggregation
            && myLastTimeType == tmpTimeType)
        {
            // Cache hit - skip regeneration
            return;
        }

        // Cache miss - regenerate fields
        myCachedFields = string.IsNullOrEmpty(tmpSymbol) ? [] : GetFieldsForAggregation?.Invoke();

        // Update cache keys
        myLastSymbol = tmpSymbol;
        myLastAggregation = tmpAggregation;
        myLastTimeType = tmpTimeType;
    }

    /// <summary>
    /// Invalidates the field cache, forcing regeneration on next RefreshFields call.
    /// Call this when symbol or other inputs change.
    /// </summary>
    public void InvalidateFieldsCache()
    {
        myCachedFields = null;
    }

    /// <summary>
    /// Sets available data
    /// </summary>
    /// <param name="aItems">Field data</param>
    private void SetFieldData(IList<string> aItems)
    {
        fieldSearch.SetText(aItems.FirstOrDefault());
    }

    /// <summary>
    /// Event for aggregation combo box change
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void cbInterval_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (e.AddedItems == null || e.AddedItems.Count <= 0)
        {
            return;
        }

        EAggregation tmpAggrregation = ((KeyValuePair<EAggregation, string>)e.AddedItems[0]).Key;

        string tmpDataPattern = System.Globalization.DateTimeFormatInfo.CurrentInfo.FullDateTimePattern;

        // Only remove seconds when not having the seconds selected
        if (tmpDataPattern.Contains(":ss") && tmpAggrregation != EAggregation.Second)
        {
            // Splitting on ":ss" and rejoining with a space removes the seconds from the culture's
            // full pattern, e.g. "h:mm:ss tt" becomes "h:mm tt".
            tmpDataPattern = string.Join(" ", tmpDataPattern.Split(new string[] { ":ss" }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()));
        }

        dtpStartTime.FormatString = tmpDataPattern;
        // Intraday aggregations show date and time with the pattern above; longer ones show only
        // the date.
        dtpStartTime.Format = tmpAggrregation is EAggregation.Minute or EAggregation.Hour or EAggregation.Second ? DateTimeFormat.Custom : DateTimeFormat.LongDate;

        bMinutes.Visibility = nudMinutes.Visibility = tmpAggrregation == EAggregation.Minute ? Visibility.Visible : Visibility.Collapsed;
        // Every interval change resets the minute count to 1, the control's minimum.
        nudMinutes.Value = 1;

        // Only allow fill if aggregation is other than seconds or other than index
        cbFill.IsEnabled = tmpAggrregation != EAggregation.Second || !btnIndex.IsChecked.GetValueOrDefault();

        if (!myIsBulkUpdating)
        {
            RefreshFields();
        }
    }

    /// <summary>
    /// Event raise on time value change, index time value when set to minimum value
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void dtpStartTime_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
        if (isForceSetDate)
        {
            // This call is caused due to date change, so not hadling it
            return;
        }

        DateTime tmpCurrentDate = dtpStartTime.Value ?? DateTime.Now;

        // Store old value in case of invalid seconds
        if (DateTime.MinValue == tmpCurrentDate && (e.OldValue is DateTime))
        {
            // Date is set to minimum, need to see if seconds has to be set
            tmpCurrentDate = (DateTime)e.OldValue;
        }

        // Update time with seconds
        isForceSetDate = true;
        // Rebuilding the value from its parts drops any fraction of a second, so the stored time
        // is always whole seconds.
        dtpStartTime.Value = new DateTime(tmpCurrentDate.Year, tmpCurrentDate.Month, tmpCurrentDate.Day, tmpCurrentDate.Hour, tmpCurrentDate.Minute, tmpCurrentDate.Second);
        isForceSetDate = false;
    }

    /// <summary>
    /// Event handler for decimal places check event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CbFormatDecimals_Checked(object sender, RoutedEventArgs e)
    {
        //To avoid providing null value
        if (!(decimalPlaces.Value != null && decimalPlaces.Value >= 0))
        {
            decimalPlaces.Value = 3;
        }
    }

    /// <summary>
    /// Event handler for decimal places uncheck event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CbFormatDecimals_Unchecked(object sender, RoutedEventArgs e)
    {
        // Null means no decimal formatting is requested.
        decimalPlaces.Value = null;
    }

    private void TbSymbol_TextChanged(object sender, TextChangedEventArgs e)
    {
        ToggleDateTypesVisibility();
    }

    void chkIsSnapshot_Checked(object sender, RoutedEventArgs e)
    {
        IsSnapshot = true;
    }

    void chkIsSnapshot_Unchecked(object sender, RoutedEventArgs e)
    {
        IsSnapshot = false;
    }

    private void CbOverrideDisplay_Checked(object sender, RoutedEventArgs e)
    {
        spDisplayNullStringAndDateAs.Visibility = Visibility.Visible;
        spDisplayNullNumberAs.Visibility = Visibility.Visible;

        // The empty-volume option is only shown when null numbers use the first display option;
        // SelectedItem is null when a value outside the option list was assigned.
        if (cbDisplayNullNumberAs.SelectedItem != null && cbDisplayNullNumberAs.SelectedItem.ToString().Equals(CommonPluginSettings.DisplayNullNumberOptions[0]))
        {
            cbDisplayEmptyVolumeAs0.Visibility = Visibility.Visible;
        }
        else
        {
            cbDisplayEmptyVolumeAs0.Visibility = Visibility.Hidden;
        }
    }

    private void CbOverrideDisplay_Unchecked(object sender, RoutedEventArgs e)
    {
        spDisplayNullStringAndDateAs.Visibility = Visibility.Hidden;
        spDisplayNullNumberAs.Visibility = Visibility.Hidden;
        cbDisplayEmptyVolumeAs0.Visibility = Visibility.Hidden;
    }

    private void cbDisplayNullNumberAs_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Ignores selection changes while the override panel is not visible, such as the initial
        // selection set in the constructor.
        if (!spDisplayNullNumberAs.IsVisible)
        {
            return;
        }
        if (cbDisplayNullNumberAs.SelectedItem == null)
        {
            return;
        }

        if (cbDisplayNullNumberAs.SelectedItem.ToString().Equals(CommonPluginSettings.DisplayNullNumberOptions[0]))
        {
            cbDisplayEmptyVolumeAs0.Visibility = Visibility.Visible;
        }
        else
        {
            cbDisplayEmptyVolumeAs0.Visibility = Visibility.Hidden;
        }
    }

    /// <summary>
    /// Begins bulk update mode, suppressing individual update calls and invalidating cache.
    /// </summary>
    public void BeginBulkUpdate()
    {
        myIsBulkUpdating = true;
        // Clearing the cache ensures the refresh at the end of the bulk update calls
        // GetFieldsForAggregation with the new inputs.
        InvalidateFieldsCache();
    }

    /// <summary>
    /// Ends bulk update mode and triggers field refresh.
    /// </summary>
    public void EndBulkUpdate()
    {
        myIsBulkUpdating = false;
        // An empty field means first-time setup, so it defaults to "Last" without refreshing;
        // otherwise fields are refreshed only with a symbol and outside Now mode.
        if (string.IsNullOrEmpty(fieldSearch.GetText()))
        {
            // First time initialization - set default field
            fieldSearch.SetText("Last");
        }
        else if (!string.IsNullOrEmpty(symbolSearch.GetText()) && TimeType != EDPTimeType.Now)
        {
            RefreshFields();
            ShowDataType();
        }
    }
}
