/*
 * Backs a dialog that collects the parameters for a market depth retrieval: a symbol, a depth
 * type, a field list, a row count and decimal formatting. The constructor loads the caller's
 * params object into the controls, first filling default fields from a saved defaults file when
 * both symbol and fields are empty. GetData writes the controls back into that same object, and
 * the retrieve button checks it, translates the symbol alias and then runs the caller's callback.
 * Each symbol change requests the depth types for that symbol; the reply fills the type combo box,
 * picks a selection and may swap the field list between the regular and bond reset lists. Closing
 * the window deinitializes all four services.
 */
namespace UI.MarketDepth
{
    using CU.ShMem;
    using DORLABEX.Base;
    using DORLABEX.Common.Services;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using UI.Common.Controls;
    using UI.Common.Data;
    using UI.Common.Helpers;
    using UI.Common.Services;

    /// <summary>
    /// Market Depth window.
    /// </summary>
    public partial class MarketDepth : Window
    {
        // Timeout to wait for service reply, in ms
        private const int toutMs = 5000;

        /// <summary>
        /// Name under which row count and number formatting are saved as defaults; field defaults
        /// are kept apart, under the name on the next line.
        /// </summary>
        private const string defaultParamsFileName = "MarketDepthDefaultParams";
        private const string defaultFieldsFileName = "DefaultFields.MD";

        /// <summary>
        /// Hard-coded field list used when no saved default fields can be read, and restored on
        /// reset, for non-bond depth types.
        /// </summary>
        private readonly IList<string> resetDefaultFields = new List<string> { "MMID", "Price", "Size", "Time" };
        /// <summary>
        /// Bond counterpart of the list above, chosen whenever myIsBondsType is true.
        /// </summary>
        private readonly IList<string> resetDefaultBondsFields = new List<string> { "OrderID", "Price", "Size", "Time" };
        /// <summary>
        /// Called with no arguments once retrieval input passes its checks, so the caller reads the
        /// result from the params object it passed in.
        /// </summary>
        private readonly Action retrieveDataCallback;
        /// <summary>
        /// Text of the focused search box when an autocomplete request was sent, compared later so
        /// that a reply for text that has since changed opens no popup.
        /// </summary>
        private string focusedSearchText = string.Empty;

        /// <summary>
        /// A flag for bond.
        /// </summary>
        private bool myIsBondsType;

        /// <summary>
        /// A flag illicating that the Advanced Search window has just
        /// been opened and a combo box is set with its default value.
        /// We don't want to clear fields in this case.
        /// </summary>
        private bool myJustLoaded;

        /// <summary>
        /// Same object the caller passed in; GetData fills it in place before defaults are saved
        /// and before retrieval.
        /// </summary>
        private XLMarketDepthParams parameters; // XLAPI Retrieve call params
        /// <summary>
        /// Search control whose autocomplete request is pending, checked in OpenPopupIfFocused.
        /// </summary>
        private ItemSearch focusedSearch;
        /// <summary>
        /// Pending type to select from the next type reply; it is cleared after one use, so later
        /// symbol changes fall back to the server's marked default.
        /// </summary>
        private string mdType; // passed as a param; receive form search

        /// <summary>
        /// One instance per service is kept for the window's lifetime and deinitialized in
        /// Window_Closed.
        /// </summary>
        private readonly MarketDepthTypesService marketDepthTypesService = new MarketDepthTypesService();
        private readonly QuoteFieldAutoCompleteService fieldAutoCompleteService = new QuoteFieldAutoCompleteService();
        private readonly SymbolAutoCompleteService symbolAutoCompleteService = new SymbolAutoCompleteService();
        private readonly CreateDefaultParamsService createDefaultParamsService = new CreateDefaultParamsService();

        /// <summary>
        /// Initializes a new instance of the <see cref="MarketDepth"/> class.
        /// </summary>
        /// <param name="owner">The parent window.</param>
        /// <param name="data">The parameters for XLAPI Retrieve call.</param>
        /// <param name="callback">The method to be called after main button is pressed.</param>
        public MarketDepth(Window owner, XLMarketDepthParams data, Action callback)
        {
            InitializeComponent();

            Owner = owner;
            // Centers over the owner when there is one, otherwise over the screen.
            WindowStartupLocation = Owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;

            this.symbolSearch.LoadItemSearch(ItemType.Symbol, this.SearchSymbolCallback, false, true, false);
            this.symbolSearch.TextChanged += this.OnTextChanged;
            this.symbolSearch.AddData += this.AddSymbolData;
            this.symbolSearch.SetAutoSuggestData += this.SetAutoSuggestSymbolData;
            this.fieldSearch.LoadItemSearch(ItemType.Field, this.SearchFieldCallback, true, true, false);
            this.fieldSearch.AddData += this.AddFieldData;
            this.btnRetrieveData.RetrieveClick += this.RetrieveData_Click;
            this.retrieveDataCallback = callback;

            this.parameters = data;
            // Defaults are read only for a blank request. Otherwise myJustLoaded stops the first
            // type reply from replacing the fields the caller supplied.
            if (string.IsNullOrWhiteSpace(parameters.Symbol.Value) && parameters.FieldList.Count < 1)
            {
                this.SetDefaultData(this.parameters);
            }
            else
            {
                this.myJustLoaded = true;
            }

            // SetData also calls OnTextChanged, so a non-empty symbol starts a types request
            // straight away.
            this.SetData(this.parameters.GetView());
        }

        /// <summary>
        /// Collect all data from window controls.
        /// </summary>
        /// <param name="data">The parameters for XLAPI Retrieve call.</param>
        public void GetData(XLMarketDepthParams data)
        {
            // An empty trimmed symbol also clears MDType, so a type is never sent without a
            // symbol.
            string s = this.symbolSearch.GetText().Trim();

            if (!string.IsNullOrEmpty(s))
            {
                data.Symbol.Set(s);
                if (this.cbType.ComboBox.SelectedItem != null)
                {
                    data.MDType.Set(this.cbType.ComboBox.SelectedItem.ToString());
                }
                else
                {
                    data.MDType.Set(string.Empty);
                }
            }
            else
            {
                data.Symbol.Set(string.Empty);
                data.MDType.Set(string.Empty);
            }

            data.FieldList.Clear();
            data.FieldList.AppendRange(this.GetFieldData());
            data.NumberOfRows.Set(this.rowCount.Value.Value);
            data.Base.UsePrecision.Set(this.cbFormatDecimals.IsChecked.GetValueOrDefault());
            // When formatting is off, precision is stored as 3 and the decimal box, which is null
            // then, is not read.
            data.Base.Precision.Set(data.Base.UsePrecision.Value ? this.decimalPlaces.Value.Value : 3);
        }

        public void SetData(XLMarketDepthParamsView data)
        {
            this.symbolSearch.SetText(data.Symbol.Value);
            this.mdType = data.MDType.Value;
            this.OnTextChanged(data.Symbol.Value);
            this.tbFields.Text = string.Join(", ", data.FieldList.GetStringArray());
            this.rowCount.Value = data.NumberOfRows.Value;
            this.cbFormatDecimals.IsChecked = data.Base.UsePrecision.Value;
            this.decimalPlaces.Value = data.Base.Precision.Value;
        }

        public void SetDefaultData(XLMarketDepthParams data)
        {
            var defaultFields = new List<string>();

            using (var readDefaultParams = new XLReadDefault())
            {
                // Fields are in a separate file
                readDefaultParams.Name.Set(defaultFieldsFileName);

                // The reply callback is a no-op because the reply is awaited synchronously below
                // for up to toutMs (5000 ms); on error or timeout defaultFields stays empty.
                using (var readDefaultService = new ReadDefaultService(readDefaultParams, _ => { }))
                {
                    if (readDefaultService.IsError)
                    {
                        MessageBox.Show(readDefaultService.ErrorView.GetString());
                    }
                    else if (NodeSvcUtil.WaitForReply(readDefaultService.InnerNodeSvc, toutMs))
                    {
                        var response = readDefaultService.RpView;

                        if (response.Names.NotNull)
                        {
                            defaultFields.AddRange(response.GetDefaultNames());
                        }
                    }
                }
            }

            data.FieldList.Clear();
            // The fallback applies when nothing was read. For example, a timed-out read with
            // myIsBondsType false yields MMID, Price, Size, Time. During construction the flag is
            // still false, so the non-bond list is used.
            data.FieldList.AppendRange(defaultFields.Any() ? defaultFields
                : this.myIsBondsType ? this.resetDefaultBondsFields.ToList()
                    : this.resetDefaultFields.ToList());
        }

        private void SaveDefaultParams(XLMarketDepthParamsView data)
        {
            using (var defParams = new XLCreateDefaultParams())
            {
                defParams.Name.Set(defaultParamsFileName);
                defParams.Content.Set("Title", "Market Depth");
                defParams.Content.Set("RowCount", data.NumberOfRows.Value);
                defParams.Content.Set("FormatNumbers", data.Base.UsePrecision.Value);
                defParams.Content.Set("NumberOfDecimalPlaces", data.Base.Precision.Value);
                // The request is sent with a no-op callback, so its reply and any error are
                // ignored.
                this.createDefaultParamsService.Init(defParams, _ => { }, null);
            }
        }

        private void SearchSymbolCallback(string pattern)
        {
            var advsSearch = new AdvancedSymbolSearch(pattern, true)
            {
                Owner = this,
            };

            // Modal; symbols are taken only when the dialog returns true.
            advsSearch.ShowDialog();
            if (advsSearch.DialogResult.GetValueOrDefault())
            {
                this.AddSymbolData(advsSearch.GetResult().ToList());
            }
        }

        private void AddSymbolData(IList<string> symbols)
        {
            if (symbols.Any())
            {
                // Only the first chosen symbol is used, and OnTextChanged is called so the type
                // list follows it.
                this.symbolSearch.SetText(symbols.First());
                this.OnTextChanged(symbols.First());
            }
        }

        /// <summary>
        /// OnTextChanged_Callback (Advanced Search).
        /// </summary>
        /// <param name="symbol">The symbol.</param>
        private void OnTextChanged(string symbol)
        {
            if (string.IsNullOrEmpty(symbol))
            {
                // With no symbol, the type list is emptied and no request is sent.
                this.Dispatcher.Invoke(() => this.cbType.ComboBox.ItemsSource = null);
                return;
            }

            // Shown here and hidden in MarketDepthTypes_StatusChanged on every return path.
            this.DisplayCircularProgressBar(true);

            using (var marketDepthTypesParams = new XLMarketDepthTypesParams())
            {
                marketDepthTypesParams.Symbol.Set(symbol);
                this.marketDepthTypesService.Init(marketDepthTypesParams, this.MarketDepthTypes_StatusChanged, null);
            }
        }

        /// <summary>
        /// Handles the depth-types reply started by OnTextChanged. Each UI change goes through
        /// Dispatcher.Invoke so it runs on the window's thread.
        /// </summary>
        private void MarketDepthTypes_StatusChanged(INodeSvcT<XLMarketDepthTypesParamsView, TStringArrayView> service)
        {
            // Kept so the field list is reset only when this reply changes the bond flag.
            bool wasBonds = this.myIsBondsType;
            var displayTypes = service.RpView;

            string[] types = displayTypes.GetStringArray();
            // An empty reply, or one whose first entry is null, empties the combo box and stops
            // here.
            if (types is null || types.Length == 0 || types[0] is null)
            {
                this.Dispatcher.Invoke(() => this.cbType.ComboBox.ItemsSource = null);
                this.Dispatcher.Invoke(() => this.DisplayCircularProgressBar(false));
                return;
            }

            var indexToSelect = -1;

            for (var i = 0; i < types.Length; i++)
            {
                // Entries of three "::"-separated parts are replaced by their third part, and a
                // first part of "*" marks the one to preselect. Entries of any other shape are
                // shown unchanged.
                var splitted = types[i].Split(new[] { "::" }, StringSplitOptions.None);

                if (splitted.Length == 3)
                {
                    if (splitted[0] == "*")
                    {
                        indexToSelect = i;
                    }

                    types[i] = splitted[2];
                    // Reassigned for every three-part entry, so the flag ends up from the last
                    // such entry in the list.
                    this.myIsBondsType = types[i].Contains("Bonds");
                }
            }

            this.Dispatcher.Invoke(() => this.cbType.ComboBox.ItemsSource = types);

            // A type passed in through SetData wins over the server's marked default, and is
            // consumed on the next line.
            if (string.IsNullOrEmpty(this.mdType))
            {
                if (indexToSelect >= 0)
                {
                    this.Dispatcher.Invoke(() => this.cbType.ComboBox.SelectedIndex = indexToSelect);
                }
            }
            else
            {
                this.Dispatcher.Invoke(() => this.cbType.ComboBox.SelectedItem = this.mdType);
                this.mdType = null;
            }

            this.Dispatcher.Invoke(() => this.DisplayCircularProgressBar(false));

            // A bond flag change swaps in the matching reset field list, except on the first reply
            // after opening with caller-supplied data.
            if (wasBonds != this.myIsBondsType && !this.myJustLoaded)
            {
                this.SetFieldData(this.myIsBondsType ? this.resetDefaultBondsFields : this.resetDefaultFields);
            }

            // Cleared after the first reply, so later symbol changes may reset the fields.
            this.myJustLoaded = false;
        }

        private void DisplayCircularProgressBar(bool display)
        {
            this.vbProgressBar.Visibility = GUIHelper.BoolToVisibility(display);
        }

        private void SetAutoSuggestSymbolData()
        {
            // Records which box and text this request belongs to, for the checks in
            // OpenPopupIfFocused.
            this.focusedSearch = this.symbolSearch;
            this.focusedSearchText = this.focusedSearch.GetText();

            using (var symbolAutoCompleteParams = new XLSymbolAutoCompleteParams())
            {
                symbolAutoCompleteParams.Keyword.Set(this.focusedSearchText);
                symbolAutoCompleteParams.SearchType.Set("ALL");
                this.symbolAutoCompleteService.Init(symbolAutoCompleteParams, this.SymbolAutoComplete_StatusChanged, null);
            }
        }

        private void SymbolAutoComplete_StatusChanged(INodeSvcT<XLSymbolAutoCompleteParamsView, TSymbolAutoCompleteView> service)
        {
            if (service.IsError)
            {
                var error = service.ErrorView;
                MessageBox.Show(error.GetString());
                return;
            }

            var response = service.RpView;
            // Null lists become empty ones, so the Count checks in OpenPopupIfFocused can run.
            AutoSuggest.SearchList = response.ServerList.GetStringList() ?? new List<string>();
            AutoSuggest.HistoryList = response.RecentList.GetStringList() ?? new List<string>();
            AutoSuggest.FavoritesList = response.FrequentList.GetStringList() ?? new List<string>();
            this.OpenPopupIfFocused();
        }

        private void SearchFieldCallback(string pattern)
        {
            // Offers the bond or regular field catalogue and reset list to match myIsBondsType,
            // along with the current fields and the typed pattern. The chosen fields replace the
            // text box only on OK.
            var fieldSelectionWindow = new FieldSelection(
                this.myIsBondsType ? FieldType.MarketDepthBonds : FieldType.MarketDepth,
                this.GetFieldData(),
                null,
                defaultFieldsFileName,
                this.myIsBondsType ? this.resetDefaultBondsFields : this.resetDefaultFields,
                false,
                false,
                false,
                false,
                false,
                false,
                null,
                pattern,
                false,
                false)
            {
                Owner = this,
            };

            fieldSelectionWindow.ShowDialog();
            if (fieldSelectionWindow.DialogResult.GetValueOrDefault())
            {
                this.SetFieldData(fieldSelectionWindow.GetResult().ToList());
            }
        }

        /// <summary>
        /// Get textbox data to a field list.
        /// </summary>
        /// <returns>List of fields.</returns>
        private IList<string> GetFieldData()
        {
            if (string.IsNullOrWhiteSpace(this.tbFields.Text))
            {
                return new List<string>();
            }

            // Splits on commas and trims each part, so "Price, Size" gives ["Price", "Size"].
            // Empty parts, as from "Price,,Size", are kept.
            return this.tbFields.Text.Split(',').Select(i => i.Trim()).ToList();
        }

        /// <summary>
        /// Set textbox data from field list.
        /// </summary>
        /// <param name="fields">A field list.</param>
        private void SetFieldData(IList<string> fields)
        {
            // Uses the same ", " separator that GetFieldData splits on.
            this.tbFields.Text = string.Join(", ", fields);
        }

        private void AddFieldData(IList<string> fields)
        {
            if (string.IsNullOrEmpty(this.tbFields.Text))
            {
                this.SetFieldData(fields);
            }
            else
            {
                // Appends after the existing text without removing duplicates.
                this.tbFields.Text += ", " + string.Join(", ", fields);
            }
        }

        private void SetAutoSuggestFieldData()
        {
            this.focusedSearch = this.fieldSearch;
            this.focusedSearchText = this.focusedSearch.GetText();

            using (var symbolAutoCompleteParams = new XLQuoteFieldAutoCompleteParams())
            {
                symbolAutoCompleteParams.Keyword.Set(this.focusedSearchText);
            }
        }

        private void QuoteFieldAutoComplete_StatusChanged(
            INodeSvcT<XLQuoteFieldAutoCompleteParamsView, TFieldAutoCompleteView> service)
        {
            if (service.IsError)
            {
                var error = service.ErrorView;
                MessageBox.Show(error.GetString());
                return;
            }

            var response = service.RpView;
            // Same handling as the symbol reply, except the suggestions come from CompleteList.
            AutoSuggest.SearchList = response.CompleteList.GetStringList() ?? new List<string>();
            AutoSuggest.HistoryList = response.RecentList.GetStringList() ?? new List<string>();
            AutoSuggest.FavoritesList = response.FrequentList.GetStringList() ?? new List<string>();
            this.OpenPopupIfFocused();
        }

        /// <summary>
        /// Opens search popup if its textbox is focused and suggest data has come.
        /// </summary>
        private void OpenPopupIfFocused()
        {
            // Opens the popup only if that box still has focus, its text has not changed since the
            // request, and at least one of the three lists has entries.
            if (this.focusedSearch != null && this.focusedSearch.IsSearchTextBoxFocused()
                && this.focusedSearchText.Equals(this.focusedSearch.GetText())
                && (AutoSuggest.SearchList.Count != 0 || AutoSuggest.HistoryList.Count != 0 || AutoSuggest.FavoritesList.Count != 0))
            {
                this.focusedSearch.OpenPopup();
            }
        }

        private void CbFormatDecimals_Checked(object sender, RoutedEventArgs e)
        {
            // Checking formatting puts 3 in the decimal box when it is empty or negative; an
            // existing valid value is kept.
            if (this.decimalPlaces.Value == null || this.decimalPlaces.Value < 0)
            {
                this.decimalPlaces.Value = 3;
            }
        }

        private void CbFormatDecimals_Unchecked(object sender, RoutedEventArgs e)
        {
            // Clearing the value pairs with GetData, which ignores the decimal box while
            // formatting is off.
            this.decimalPlaces.Value = null;
        }

        private void BtnResetDefault_Click(object sender, RoutedEventArgs e)
        {
            // A scratch params object receives the defaults, so this.parameters is left as it is
            // until the next GetData.
            var tempParam = new XLMarketDepthParams();

            this.SetDefaultData(tempParam);
            this.SetData(tempParam.GetView());
            this.SaveDefaultParams(tempParam.GetView());
            // Released only after both views taken from it have been used.
            tempParam.Release();

            // The field box and stored default fields are set to the hard-coded list for the
            // current bond flag, replacing whatever SetDefaultData read from the file.
            this.SetFieldData(this.myIsBondsType ? this.resetDefaultBondsFields : this.resetDefaultFields);

            CommonUIDataService.Instance.SetDefaultFields(defaultFieldsFileName,
                this.myIsBondsType ? this.resetDefaultBondsFields : this.resetDefaultFields);

            MessageBox.Show(
                "Default parameters are reset!",
                "Default Parameters Options",
                MessageBoxButton.OK,
                MessageBoxImage.Information);
        }

        private void BtnSetAsDefault_Click(object sender, RoutedEventArgs e)
        {
            // Controls are copied into the shared params first, so the saved defaults match what
            // is on screen.
            this.GetData(this.parameters);

            this.SaveDefaultParams(this.parameters.GetView());
            CommonUIDataService.Instance.SetDefaultFields(defaultFieldsFileName, this.GetFieldData());

            MessageBox.Show(
                "Parameters are set as a default!",
                "Default Parameters Options",
                MessageBoxButton.OK,
                MessageBoxImage.Information);
        }

        private void RetrieveData_Click()
        {
            // Fills the shared params from the controls; both checks below run against that
            // result.
            this.GetData(this.parameters);

            if (string.IsNullOrWhiteSpace(this.parameters.Symbol.Value))
            {
                MessageBox.Show(
                    "Symbol is empty.",
                    "No Data",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                return;
            }

            if (this.parameters.FieldList.Count < 1)
            {
                MessageBox.Show(
                    "Field is empty.",
                    "No Data",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                return;
            }

            // The symbol is replaced by the first element of its alias translation before the
            // callback reads it.
            var symbolTranslated = CommonUIDataService.Instance.GetAliasTranslation(new[] { this.parameters.Symbol.Value }, false);
            this.parameters.Symbol.Value = symbolTranslated[0];

            this.retrieveDataCallback();
        }

        /// <summary>
        /// Window key down method.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event args passed to this method.</param>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Window closed method.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event args passed to this method.</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Deinitializes every service the window holds, including any with a request still
            // pending.
            this.marketDepthTypesService.Deinit();
            this.fieldAutoCompleteService.Deinit();
            this.symbolAutoCompleteService.Deinit();
            this.createDefaultParamsService.Deinit();
        }
    }
}
