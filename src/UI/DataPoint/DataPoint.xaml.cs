/*
 * Backs a window that edits one data-point request: a symbol, a main field with optional extra
 * fields, a time choice (now, a date or an index), an interval, fill and null-display options. The
 * constructor wires the search boxes inside dataPointControl to handlers here and loads the
 * caller's XLDataPointParams into the controls through SetData. GetData copies the controls back
 * into that same object, and RetrieveData_Click validates it before invoking the caller's
 * callback. A symbol change starts an alias lookup and a field fetch, and their replies update the
 * box and the field list. The two defaults buttons store either the current values or fresh
 * default values through SaveDefaultParams.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using UI.Common.Data;
using UI.Common.Controls;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using DORLABEX.Common;
using DORLABEX.Common.Services;
using UI.Common.Services;
using CU.ShMem;

namespace UI.DataPoint
{
    public partial class DataPoint : Window
    {
        public static bool ShowIsSnapshot { get; set; }

        /// <summary>
        /// The additional-field FieldSelection dialog receives this name as its defaults file and
        /// resetDefaultAdditionalFields as its reset list.
        /// </summary>
        private const string defaultAdditionalFieldsFileName = "DefaultFields.DP";
        private readonly IList<string> resetDefaultAdditionalFields = new List<string>();
        /// <summary>
        /// The caller's parameter object. GetData writes the edited values into it before the
        /// retrieve callback runs, and the defaults buttons read it back through GetView.
        /// </summary>
        private XLDataPointParams _xlDataPointParams;

        /// <summary>
        /// SaveDefaultParams stores the saved defaults under this name.
        /// </summary>
        private static readonly string fileName = "DataPointDefaultParams";

        /// <summary>
        /// RetrieveData_Click runs this only after the symbol and field checks pass.
        /// </summary>
        private Action _retreiveDataCallback;

        /// <summary>
        /// These hold the search box that last requested auto-suggest and its text at that moment.
        /// OpenPopupIfFocused compares them with the box's current state to drop replies that no
        /// longer match.
        /// </summary>
        private ItemSearch focusedSearch;
        private string focusedSearchText = string.Empty;

        /// <summary>
        /// This list is static, so every DataPoint window shares it. Each constructor refetches it,
        /// and the search callbacks reload it only while it is still null.
        /// </summary>
        private static List<FieldTreeItem> ourIndexDPAdditionalFields = null;

        /// <summary>
        /// Window_Closed deinitializes both auto-complete services.
        /// </summary>
        readonly TimeSeriesFieldAutoCompleteService fieldAutoCompleteService = new TimeSeriesFieldAutoCompleteService();
        readonly SymbolAutoCompleteService symbolAutoCompleteService = new SymbolAutoCompleteService();
        readonly ReadDefaultService readDefaultFieldsService = new ReadDefaultService();

        public DataPoint(Window owner, XLDataPointParams xlDataPointParams, Action retreiveDataCallback)
        {
            InitializeComponent();

            Owner = owner;
            // The window centres on its owner when one is given and on the screen otherwise.
            WindowStartupLocation = Owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;

            // dataPointControl raises this event to ask the window for the field list that matches
            // the current symbol, interval and time type.
            dataPointControl.GetFieldsForAggregation += GetFieldsForAggregation;

            // Picks from the additional-field box are appended through AddAdditionalFieldData,
            // while picks from the main field box replace its text through SetFieldData.
            dataPointControl.additionalFieldSearch.LoadItemSearch(ItemType.Field, SearchAdditionalFieldCallback, true, true, false);
            dataPointControl.additionalFieldSearch.AddData += AddAdditionalFieldData;

            dataPointControl.fieldSearch.LoadItemSearch(ItemType.Field, SearchFieldCallback, false, true, false);
            dataPointControl.fieldSearch.AddData += SetFieldData;
            dataPointControl.fieldSearch.SetAutoSuggestData += SetAutoSuggestFieldData;

            dataPointControl.symbolSearch.LoadItemSearch(ItemType.Symbol, SearchSymbolCallback, false, true, false);
            dataPointControl.symbolSearch.SetAutoSuggestData += SetAutoSuggestSymbolData;
            dataPointControl.symbolSearch.AddData += AddSymbolData;
            dataPointControl.symbolSearch.TextChanged += OnTextChanged;

            retBtn.RetrieveClick += RetrieveData_Click;

            _retreiveDataCallback = retreiveDataCallback;
            _xlDataPointParams = xlDataPointParams;
            SetData(xlDataPointParams.GetView());

            // This refetch runs for every new window. The callbacks below repeat it only if the
            // list is still null.
            ourIndexDPAdditionalFields = CommonUIDataService.Instance.GetTimeSeriesFields("X-$IDXDP$");
        }

        /// <summary>
        /// Only the first picked item is used, so items must hold at least one entry because
        /// First() throws on an empty list.
        /// </summary>
        private void AddSymbolData(IList<string> items)
        {
            dataPointControl.symbolSearch.SetText(items.First());
            // The alias lookup is asynchronous. onAliases replaces the text only if the box still
            // shows this same symbol when the reply arrives.
            if(!string.IsNullOrEmpty(items.First()))
                CommonUIDataService.Instance.GetAliasTranslationAsync(new[] { items.First() }, false, onAliases);
        }

        /// <summary>
        /// Copies every control into _xlDataPointParams. RetrieveData_Click and both defaults
        /// buttons call it first, so the saved or retrieved values always match the screen.
        /// </summary>
        public void GetData()
        {
            // An empty or null symbol is stored as "", never as null.
            if (!String.IsNullOrEmpty(dataPointControl.symbolSearch.GetText()))
            {
                _xlDataPointParams.Symbol.Value = dataPointControl.symbolSearch.GetText();
            }
            else
            {
                _xlDataPointParams.Symbol.Value = "";
            }

            // In Index mode the extra fields are folded into this one value (see GetFieldParam).
            _xlDataPointParams.Field.Value = GetFieldParam();

            // An indeterminate (null) checkbox counts as checked here.
            _xlDataPointParams.Base.UsePrecision.Value = dataPointControl.cbFormatDecimals.IsChecked.GetValueOrDefault(true);
            // If the spinner is empty, the previously stored precision is left unchanged.
            if (dataPointControl.decimalPlaces.Value != null)
            {
                _xlDataPointParams.Base.Precision.Value = dataPointControl.decimalPlaces.Value.Value;
            }

            var overrideDisplay = dataPointControl.cbOverrideDisplay.IsChecked.GetValueOrDefault();
            var dateDisplay = dataPointControl.cbDisplayNullStringAndDateAs.SelectedValue as string;
            var numberDisplay = dataPointControl.cbDisplayNullNumberAs.SelectedValue as string;
            var volumeDisplay = dataPointControl.cbDisplayEmptyVolumeAs0.IsChecked.GetValueOrDefault();
            // The four display choices are packed into one encoded value. SetData unpacks it with
            // DecodeNullDisplayOptions.
            var encodedOptions = CommonPluginSettings.EncodeNullDisplayOptions(overrideDisplay, volumeDisplay, dateDisplay, numberDisplay);
            _xlDataPointParams.Base.NullDisplay.Set(encodedOptions);

            _xlDataPointParams.TimeType.Set(dataPointControl.TimeType);

            // These reads call .Value on nullable spinner values, so the date picker and the index
            // spinner must both hold a value or an InvalidOperationException is thrown.
            _xlDataPointParams.Time.Value = dataPointControl.dtpStartTime.Value.Value;
            _xlDataPointParams.Index.Value = dataPointControl.iudIndex.Value.Value;

            // SelectedValue must be a boxed EAggregation. A null selection would throw when it is
            // unboxed.
            _xlDataPointParams.Interval.Set((EAggregation)dataPointControl.cbInterval.SelectedValue);
            // A Minute interval takes the minutes spinner value, so Minute with the spinner at 15
            // stores 15. Every other interval always stores 60, whatever the spinner shows.
            _xlDataPointParams.Minutes.Value = _xlDataPointParams.Interval.Value == EAggregation.Minute ? dataPointControl.nudMinutes.Value.Value : 60;

            _xlDataPointParams.Fill.Set(dataPointControl.Fill);
            _xlDataPointParams.TimeRefType.Set(dataPointControl.DateType);

            _xlDataPointParams.Base.IsSnapshot.Set(dataPointControl.IsSnapshot);
        }

        /// <summary>
        /// Fills the controls from a parameter view. A call from another thread is sent to the UI
        /// thread with a synchronous Dispatcher.Invoke and then returns, so the writes below always
        /// run on the UI thread.
        /// </summary>
        public void SetData(XLDataPointParamsView data)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() =>
                {
                    SetData(data);
                });
                return;
            }

            // BeginBulkUpdate and EndBulkUpdate bracket all the control writes. The alias lookup
            // starts only after EndBulkUpdate.
            dataPointControl.BeginBulkUpdate();

            dataPointControl.TimeType = data.TimeType.Value;
            dataPointControl.symbolSearch.SetText(data.Symbol.Value);

            CommonPluginSettings.DecodeNullDisplayOptions(data.Base, out var displayOverridden, out var volAs0, out var dateDisplay, out var numDisplay);
            dataPointControl.cbDisplayNullStringAndDateAs.SelectedValue = dateDisplay;
            dataPointControl.cbDisplayNullNumberAs.SelectedValue = numDisplay;
            dataPointControl.cbDisplayEmptyVolumeAs0.IsChecked = volAs0;
            dataPointControl.cbOverrideDisplay.IsChecked = displayOverridden;

            dataPointControl.cbFormatDecimals.IsChecked = data.Base.UsePrecision.Value;
            dataPointControl.decimalPlaces.Value = data.Base.Precision.Value;
            dataPointControl.iudIndex.Value = data.Index.Value;
            dataPointControl.cbInterval.SelectedValue = data.Interval.Value;
            dataPointControl.nudMinutes.Value = data.Minutes.Value;
            dataPointControl.dtpStartTime.Value = data.Time.Value;
            // Exactly one of the three time-type buttons ends up checked, the one matching
            // TimeType.
            dataPointControl.btnDate.IsChecked = data.TimeType.Value == EDPTimeType.DateTime;
            dataPointControl.btnIndex.IsChecked = data.TimeType.Value == EDPTimeType.Index;
            dataPointControl.btnNow.IsChecked = data.TimeType.Value == EDPTimeType.Now;
            // The fill combo index equals the enum's integer value. The date-type combo is shifted
            // by one, so a TimeRefType of integer 0 selects index 1 and a value of -1 selects
            // index 0.
            dataPointControl.cbFill.SelectedIndex = (int)data.Fill.Value;
            dataPointControl.cbDateType.SelectedIndex = (int)data.TimeRefType.Value + 1;
            dataPointControl.chkIsSnapshot.IsChecked = data.Base.IsSnapshot.Value;

            // An empty field leaves both field boxes holding whatever text they had before.
            if (!String.IsNullOrEmpty(data.Field.Value))
            {
                SetFieldParam(data.Field.Value);
            }

            dataPointControl.EndBulkUpdate();

            if (!string.IsNullOrEmpty(data.Symbol.Value))
                CommonUIDataService.Instance.GetAliasTranslationAsync(
                    new[] {data.Symbol.Value}, false, onAliases);
        }

        /// <summary>
        /// Handles the reply of an alias lookup. If the user has changed the symbol since the
        /// request, the text is no longer a key and nothing happens. Otherwise the alias replaces
        /// the text and ShowDataType reloads the fields for it.
        /// </summary>
        private void onAliases(Dictionary<string, string> aliasesMap)
        {
            var symbol = dataPointControl.symbolSearch.GetText();
            if(aliasesMap.ContainsKey(symbol))
            {
                dataPointControl.symbolSearch.SetText(aliasesMap[symbol]);
                ShowDataType();
            }
        }

        /// <summary>
        /// Builds the stored field value. In Index mode, with a main field and at least one extra
        /// field, "Close" plus extras "Open, High" gives "Close|Open|High". In every other case
        /// only the main field is returned, and the extra fields are not stored.
        /// </summary>
        private string GetFieldParam()
        {
            var field = GetFieldData();
            var addFields = GetAdditionalFieldData();
            return dataPointControl.TimeType == EDPTimeType.Index && !String.IsNullOrEmpty(field) && addFields != null && addFields.Count > 0 ? field + "|" + String.Join("|", addFields) : field;
        }

        /// <summary>
        /// Splits the stored field value back into the two boxes. "Close|Open|High" puts "Close" in
        /// the field box and "Open, High" in the additional box. A value without "|" fills only the
        /// field box and leaves the additional box as it was.
        /// </summary>
        private void SetFieldParam(string fieldParam)
        {
            if (!fieldParam.Contains("|"))
            {
                dataPointControl.fieldSearch.SetText(fieldParam);
                return;
            }
            var resultFields = fieldParam.Split('|').ToList();
            dataPointControl.fieldSearch.SetText(resultFields[0]);
            resultFields.RemoveAt(0);
            SetAdditionalFieldData(resultFields);
        }

        /// <summary>
        /// Writes a fixed set of values as named keys under fileName, with enums stored as their
        /// integers. The symbol, the null-display options and the snapshot flag are not among them.
        /// </summary>
        private void SaveDefaultParams(XLDataPointParamsView data)
        {
            using (var createDefaultParams = new XLCreateDefaultParams())
            {
                createDefaultParams.Name.Set(fileName);
                createDefaultParams.Content.Set("Title", data.Title.Value);
                createDefaultParams.Content.Set("Field", data.Field.Value);
                createDefaultParams.Content.Set("FormatNumbers", data.Base.UsePrecision.Value);
                createDefaultParams.Content.Set("NumberOfDecimalPlaces", data.Base.Precision.Value);
                createDefaultParams.Content.Set("ShowNA", data.Base.ShowNA.Value);
                createDefaultParams.Content.Set("ShowZero", data.Base.ShowZero.Value);
                createDefaultParams.Content.Set("Index", data.Index.Value);
                createDefaultParams.Content.Set("Interval", (int)data.Interval.Value);
                createDefaultParams.Content.Set("TimeType", (int)data.TimeType.Value);
                createDefaultParams.Content.Set("Date", data.Time.Value);
                createDefaultParams.Content.Set("NudMinutes", data.Minutes.Value);
                createDefaultParams.Content.Set("Fill", (int)data.Fill.Value);
                createDefaultParams.Content.Set("DataType", (int)data.TimeRefType.Value);

                // The service disposes itself in its own completion callback.
                var createDefaultService = new CreateDefaultParamsService(createDefaultParams, (svc) =>
                {
                    svc.Dispose();
                });
            }
        }

        /// <summary>
        /// Opens the advanced symbol search as a modal dialog seeded with the typed pattern. On OK
        /// with at least one result it takes the first one, starts its alias lookup, and runs
        /// OnTextChanged to refresh the search buttons and the field list.
        /// </summary>
        private void SearchSymbolCallback(string pattern)
        {
            var symbolSearch = new AdvancedSymbolSearch(pattern, true);
            symbolSearch.Owner = this;
            symbolSearch.ShowDialog();
            if (symbolSearch.DialogResult.GetValueOrDefault())
            {
                var result = symbolSearch.GetResult();
                if (result.Any())
                {
                    dataPointControl.symbolSearch.SetText(result.First());
                    CommonUIDataService.Instance.GetAliasTranslationAsync(new[] { result.First() }, false, onAliases);
                    OnTextChanged(result.First());
                }
            }
        }

        /// <summary>
        /// With an empty symbol, both field search buttons are disabled unless the time type is
        /// Now, where they stay enabled. ShowDataType runs in every case.
        /// </summary>
        private void OnTextChanged(string item)
        {
            if (String.IsNullOrEmpty(item) && dataPointControl.TimeType != EDPTimeType.Now)
            {
                dataPointControl.fieldSearch.IsSearchBtnEnabled = false;
                dataPointControl.additionalFieldSearch.IsSearchBtnEnabled = false;
            }
            else
            {
                dataPointControl.fieldSearch.IsSearchBtnEnabled = true;
                dataPointControl.additionalFieldSearch.IsSearchBtnEnabled = true;
            }
            ShowDataType();
        }

        /// <summary>
        /// Does nothing when auto-suggest is off in settings. Otherwise it records the box and its
        /// text, then starts an asynchronous symbol lookup of type "ALL" whose reply arrives in
        /// SymbolAutoComplete_StatusChanged.
        /// </summary>
        private void SetAutoSuggestSymbolData()
        {
            if (!CommonPluginSettings.CurrentSettings.ShowSearchAutoSuggest)
            {
                return;
            }

            focusedSearch = dataPointControl.symbolSearch;
            focusedSearchText = focusedSearch.GetText();
            using (var xlSymbolAutoCompleteParams = new XLSymbolAutoCompleteParams())
            {
                xlSymbolAutoCompleteParams.Keyword.Set(focusedSearchText);
                xlSymbolAutoCompleteParams.SearchType.Set("ALL");
                symbolAutoCompleteService.Init(xlSymbolAutoCompleteParams, SymbolAutoComplete_StatusChanged, null);
            }
        }
        /// <summary>
        /// An error is shown in a message box. On success the three suggestion lists are filled,
        /// with a null list replaced by an empty one so the Count checks in OpenPopupIfFocused
        /// cannot fail. ShowDataType runs after either outcome.
        /// </summary>
        private void SymbolAutoComplete_StatusChanged(INodeSvcT<XLSymbolAutoCompleteParamsView, TSymbolAutoCompleteView> service)
        {
            if (service.IsError)
            {
                MessageBox.Show(service.ErrorView.GetString());
            }
            else
            {
                var autoCompleteData = service.RpView;
                AutoSuggest.SearchList = autoCompleteData.ServerList.GetStringList() ?? new List<string>();
                AutoSuggest.HistoryList = autoCompleteData.RecentList.GetStringList() ?? new List<string>();
                AutoSuggest.FavoritesList = autoCompleteData.FrequentList.GetStringList() ?? new List<string>();

                OpenPopupIfFocused();
            }
            ShowDataType();
        }

        /// <summary>
        /// Opens a modal field picker seeded with the current field text and symbol. In Now mode it
        /// lists quote fields with no preloaded list. In the other modes it lists time-series
        /// fields built from dataPointControl.CachedFields.
        /// </summary>
        private void SearchFieldCallback(string pattern)
        {
            if (ourIndexDPAdditionalFields == null)
            {
                ourIndexDPAdditionalFields = CommonUIDataService.Instance.GetTimeSeriesFields("X-$IDXDP$");
            }

            FieldSelection fieldSearch;
            if (dataPointControl.TimeType == EDPTimeType.Now)
            {
                fieldSearch = new FieldSelection(
                    FieldType.Quotes,
                    new List<string> { GetFieldData() },
                    dataPointControl.symbolSearch.GetText(),
                    null,
                    null,
                    true,
                    false,
                    false,
                    true,
                    false,
                    true,
                    null,
                    null,
                    false,
                    true);
            }
            else if (dataPointControl.TimeType == EDPTimeType.DateTime)
            {
                fieldSearch = new FieldSelection(
                    FieldType.TimeSeries,
                    new List<string> { GetFieldData() },
                    dataPointControl.symbolSearch.GetText(),
                    null,
                    null,
                    true,
                    false,
                    false,
                    true,
                    false,
                    true,
                    dataPointControl.CachedFields,
                    null,
                    false,
                    true);
            }
            else
            {
                fieldSearch = new FieldSelection(
                    FieldType.TimeSeries,
                    new List<string> { GetFieldData() },
                    dataPointControl.symbolSearch.GetText(),
                    null,
                    null,
                    true,
                    false,
                    false,
                    true,
                    false,
                    true,
                    dataPointControl.CachedFields,
                    null,
                    false,
                    true);
            }

            fieldSearch.IsSecondColumnVisible = false;

            fieldSearch.Owner = this;
            fieldSearch.ShowDialog();
            if (fieldSearch.DialogResult.GetValueOrDefault())
            {
                // SetFieldData keeps only the first picked field. An empty result passes null to
                // SetText.
                SetFieldData(fieldSearch.GetResult().ToList());
            }
        }

        /// <summary>
        /// Turns the interval into its suffix string and hands it to the data service's time-series
        /// field filter. Both callers run this before reading GetFilteredTimeSeriesFields, so the
        /// list they read reflects the current interval.
        /// </summary>
        private void FilterSymbolFields(EAggregation aggregation)
        {
            string aggSuffix = EAggregationUtil.AggregationToString(aggregation);
            CommonUIDataService.Instance.FilterTimeSeriesFields(aggSuffix);
        }

        private string GetFieldData()
        {
            return dataPointControl.fieldSearch.GetText();
        }
        private void SetFieldData(IList<string> items)
        {
            dataPointControl.fieldSearch.SetText(items.FirstOrDefault());
        }
        /// <summary>
        /// Does the same as SetAutoSuggestSymbolData for the main field box, asking for security
        /// time-series fields. The reply arrives in DataPointFieldAutoComplete_StatusChanged.
        /// </summary>
        private void SetAutoSuggestFieldData()
        {
            if (!CommonPluginSettings.CurrentSettings.ShowSearchAutoSuggest)
            {
                return;
            }
            focusedSearch = dataPointControl.fieldSearch;
            focusedSearchText = focusedSearch.GetText();
            using (var xlTimeSeriesFieldAutoCompleteParams = new XLTimeSeriesFieldAutoCompleteParams())
            {
                xlTimeSeriesFieldAutoCompleteParams.Keyword.Set(focusedSearchText);
                xlTimeSeriesFieldAutoCompleteParams.FieldType.Set(EDLTimeSeriesFieldTypeID.Security);
                fieldAutoCompleteService.Init(xlTimeSeriesFieldAutoCompleteParams, DataPointFieldAutoComplete_StatusChanged, null);
            }
        }
        /// <summary>
        /// Unlike the symbol handler, an error here returns at once, so it neither opens a popup
        /// nor refreshes the data type.
        /// </summary>
        private void DataPointFieldAutoComplete_StatusChanged(INodeSvcT<XLTimeSeriesFieldAutoCompleteParamsView, TFieldAutoCompleteView> service)
        {
            TErrorView errorView;
            if (service.IsError)
            {
                errorView = service.ErrorView;
                MessageBox.Show(errorView.GetString());
                return;
            }
            var autoCompleteData = service.RpView;
            AutoSuggest.SearchList = autoCompleteData.CompleteList.GetStringList() ?? new List<string>();
            AutoSuggest.HistoryList = autoCompleteData.RecentList.GetStringList() ?? new List<string>();
            AutoSuggest.FavoritesList = autoCompleteData.FrequentList.GetStringList() ?? new List<string>();
            // An exact, case-sensitive "Settlement" entry in the suggestion list is shown as
            // "Settle". The history and favourites lists are left unchanged.
            for (int i = 0; i < AutoSuggest.SearchList.Count; i++)
            {
                if (AutoSuggest.SearchList[i].Equals("Settlement"))
                {
                    AutoSuggest.SearchList[i] = "Settle";
                }
            }
            OpenPopupIfFocused();
        }

        /// <summary>
        /// Opens the popup only if the box that asked still has focus and still holds the text it
        /// had when it asked, and at least one list has entries. If "AB" was sent and the user has
        /// since typed "ABC", the reply for "AB" is dropped.
        /// </summary>
        private void OpenPopupIfFocused()
        {
            if (focusedSearch != null && focusedSearch.IsSearchTextBoxFocused()
                && focusedSearchText.Equals(focusedSearch.GetText()))
            {
                if (AutoSuggest.SearchList.Count != 0 || AutoSuggest.HistoryList.Count != 0 || AutoSuggest.FavoritesList.Count != 0)
                {
                    focusedSearch.OpenPopup();
                }
            }
        }

        /// <summary>
        /// The interval filter is applied even when the method returns early. The picker opens only
        /// in Index mode with a non-empty symbol. It offers the symbol's filtered fields followed
        /// by those for the "X-$IDXDP$" keyword, and the chosen fields replace the additional box's
        /// text instead of being appended.
        /// </summary>
        private void SearchAdditionalFieldCallback(string pattern)
        {
            var keyword = dataPointControl.symbolSearch.GetText();

            if (ourIndexDPAdditionalFields == null)
            {
                ourIndexDPAdditionalFields = CommonUIDataService.Instance.GetTimeSeriesFields("X-$IDXDP$");
            }

            FilterSymbolFields((EAggregation)dataPointControl.cbInterval.SelectedValue);

            if (String.IsNullOrEmpty(keyword) || dataPointControl.TimeType == EDPTimeType.Now || dataPointControl.TimeType == EDPTimeType.DateTime) return;

            // Building a new List copies the service's result, so the AddRange below changes only
            // this copy.
            var additionalFields = new List<FieldTreeItem>(
                CommonUIDataService.Instance.GetFilteredTimeSeriesFields(keyword)
            );

            var newItems = CommonUIDataService.Instance.GetFilteredTimeSeriesFields("X-$IDXDP$");
            additionalFields.AddRange(newItems);
            var fieldSearch = new FieldSelection(
                FieldType.TimeSeries,
                GetAdditionalFieldData(),
                keyword,
                defaultAdditionalFieldsFileName,
                resetDefaultAdditionalFields,
                true,
                false,
                false,
                true,
                false,
                false,
                additionalFields,
                null,
                false,
                false);

            fieldSearch.Owner = this;
            fieldSearch.ShowDialog();
            if (fieldSearch.DialogResult.GetValueOrDefault())
            {
                SetAdditionalFieldData(fieldSearch.GetResult().ToList());
            }
        }

        /// <summary>
        /// Returns null for an empty box. Otherwise it splits on commas and trims each part, so
        /// "Open, High" becomes ["Open", "High"].
        /// </summary>
        private IList<string> GetAdditionalFieldData()
        {
            if (string.IsNullOrEmpty(dataPointControl.tbAdditionalFields.Text))
            {
                return null;
            }
            return dataPointControl.tbAdditionalFields.Text.Split(',').Select(i => i.Trim()).ToList();
        }

        private void SetAdditionalFieldData(IList<string> fields)
        {
            // Joining with ", " keeps the text in the form GetAdditionalFieldData splits.
            dataPointControl.tbAdditionalFields.Text = String.Join(", ", fields);
        }

        /// <summary>
        /// Appends to the existing text, or simply sets it when the box is empty, so no leading
        /// comma is ever written.
        /// </summary>
        private void AddAdditionalFieldData(IList<string> fields)
        {
            if (String.IsNullOrEmpty(dataPointControl.tbAdditionalFields.Text))
            {
                SetAdditionalFieldData(fields);
                return;
            }
            dataPointControl.tbAdditionalFields.Text += ", " + String.Join(", ", fields);
        }

        /// <summary>
        /// Checking the box fills in 3 decimal places only if the spinner is empty, and keeps any
        /// value that is already there.
        /// </summary>
        private void CbFormatNumbers_Checked(object sender, RoutedEventArgs e)
        {
            if (dataPointControl.decimalPlaces.Value == null)
            {
                dataPointControl.decimalPlaces.Value = 3;
            }
            dataPointControl.cbFormatDecimals.IsChecked = true;
        }

        /// <summary>
        /// Unchecking always resets the spinner to 3.
        /// </summary>
        private void CbFormatNumbers_Unchecked(object sender, RoutedEventArgs e)
        {
            dataPointControl.decimalPlaces.Value = 3;
            dataPointControl.cbFormatDecimals.IsChecked = false;
        }

        /// <summary>
        /// Handles the reply of ShowDataType's field fetch. A reply for a symbol no longer in the
        /// box is ignored, and in Now mode nothing is refreshed. Otherwise the control drops its
        /// cached fields, reloads them (by raising GetFieldsForAggregation), and updates its
        /// data-type display.
        /// </summary>
        private void onFieldsReceived(string symbol, List<FieldTreeItem> rcvdFields)
        {
            if (symbol != dataPointControl.symbolSearch.GetText()) return;

            if (dataPointControl.TimeType == EDPTimeType.Now)
            {
                return;
            }

            dataPointControl.InvalidateFieldsCache();
            dataPointControl.RefreshFields();
            dataPointControl.ShowDataType();
        }

        /// <summary>
        /// Supplies dataPointControl's field list for the current symbol, filtered by the selected
        /// interval. A null result becomes an empty list, and in Index mode the "X-$IDXDP$" fields
        /// are appended.
        /// </summary>
        private List<FieldTreeItem> GetFieldsForAggregation()
        {
            var keyword = dataPointControl.symbolSearch.GetText();

            if (ourIndexDPAdditionalFields == null)
            {
                ourIndexDPAdditionalFields = CommonUIDataService.Instance.GetTimeSeriesFields("X-$IDXDP$");
            }

            CommonUIDataService.Instance.GetTimeSeriesFields(keyword);

            FilterSymbolFields((EAggregation)dataPointControl.cbInterval.SelectedValue);

            var filteredFields = CommonUIDataService.Instance.GetFilteredTimeSeriesFields(keyword) ?? new List<FieldTreeItem>();
            if (dataPointControl.TimeType == EDPTimeType.Index)
            {
                var newItems = CommonUIDataService.Instance.GetFilteredTimeSeriesFields("X-$IDXDP$");
                if(newItems != null)
                    filteredFields.AddRange(newItems);
            }
            return filteredFields;
        }

        /// <summary>
        /// An empty symbol hides the interval start/end option and the data type at once. Otherwise
        /// an asynchronous field fetch starts and its reply goes to onFieldsReceived.
        /// </summary>
        private void ShowDataType()
        {
            var keyword = dataPointControl.symbolSearch.GetText();

            if (String.IsNullOrEmpty(keyword))
            {
                dataPointControl.cbInterStartEnd.Visibility = Visibility.Collapsed;
                dataPointControl.IsDataTypeVisible = false;
                return;
            }

            CommonUIDataService.Instance.GetTimeSeriesFields(keyword, onFieldsReceived);
        }

        /// <summary>
        /// A new XLDataPointParams supplies the default values. SetData reads everything it needs
        /// from the view before returning, so the object is released right after.
        /// </summary>
        private void ResetState()
        {
            var defaultState = new XLDataPointParams();
            SetData(defaultState.GetView());
            defaultState.Release();
        }

        /// <summary>
        /// Resets the controls, copies them into _xlDataPointParams, then saves that as the
        /// defaults. The caller's parameter object therefore also ends up holding the reset values.
        /// </summary>
        private void BtnResetDefault_Click(object sender, RoutedEventArgs e)
        {
            ResetState();
            dataPointControl.IsDataTypeVisible = false;
            GetData();
            SaveDefaultParams(_xlDataPointParams.GetView());
            MessageBox.Show("Default parameters are reset!", "Default Parameters Options", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void BtnSetAsDefault_Click(object sender, RoutedEventArgs e)
        {
            GetData();
            SaveDefaultParams(_xlDataPointParams.GetView());
            MessageBox.Show("Default parameters saved!", "Default Parameters Options", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Collects the edits, then copies the Base precision settings to the top-level properties.
        /// A non-blank symbol is replaced by the first entry of a synchronous alias translation.
        /// The caller's callback runs only when both the symbol and the field are non-empty.
        /// </summary>
        private void RetrieveData_Click()
        {
            GetData();
            _xlDataPointParams.UsePrecision = _xlDataPointParams.Base.UsePrecision;
            _xlDataPointParams.Precision = _xlDataPointParams.Base.Precision;

            if(!string.IsNullOrWhiteSpace(_xlDataPointParams.Symbol.Value))
            {
                var aliases = CommonUIDataService.Instance.GetAliasTranslation(new[] {_xlDataPointParams.Symbol.Value}, false);
                _xlDataPointParams.Symbol.Value = aliases[0];
            }

            if (String.IsNullOrEmpty(_xlDataPointParams.Symbol.Value))
            {
                MessageBox.Show("Symbol is empty.", "No Data", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (String.IsNullOrEmpty(_xlDataPointParams.Field.Value))
            {
                MessageBox.Show("Field is empty.", "No Data", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            _retreiveDataCallback();
        }

        /// <summary>
        /// Stops both auto-complete services so that they stop calling back into this closed
        /// window.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            fieldAutoCompleteService.Deinit();
            symbolAutoCompleteService.Deinit();
        }
    }
}
