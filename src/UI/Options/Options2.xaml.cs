/*
 * Runs a WPF dialog that edits a caller-owned XLOptionsParams for either a stock or a future
 * option chain, chosen by its IsStockOption flag. The constructor wires the three ItemSearch
 * controls, picks the stock or future defaults, loads stored default field lists when no symbol is
 * set, and fills the controls through SetData. Symbol text goes through OnTextChanged, which
 * splits it into the my* fields and starts an option chain request; OptionChain_StatusChanged
 * fills the expiry combo and picks a preselection. GetData rebuilds the symbol from the my* fields
 * and the combo and writes every control back, and RetrieveData_Click does that, translates
 * aliases, then calls the callback. Autocomplete replies open a popup only if the control and text
 * recorded at request time still match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DORLABEX.Base;
using DORLABEX.Common.Services;
using UI.Common.Controls;
using UI.Common.Data;
using UI.Common.Helpers;
using CU.ShMem;
using DalleZo.Avalanche;
using UI.Common.Services;
using System.Globalization;

namespace UI.Options
{
    /// <summary>
    /// Interaction logic for Options.xaml
    /// </summary>
    public partial class Options : Window
    {
        /// <summary>
        /// Timeout in milliseconds for each blocking wait on a ReadDefaultService reply in
        /// SetDefaultData.
        /// </summary>
        const int toutMs = 5000;
        /// <summary>
        /// Name under which SaveDefaultParams stores the non-field settings.
        /// </summary>
        const string defaultParamsFileName = "OptionsDefaultParams";
        /// <summary>
        /// Names of the stored default field lists; SetDefaultData reads them and FieldSelection
        /// receives them.
        /// </summary>
        const string defaultUnderlyingFieldsFileName = "DefaultFields.OU";
        const string defaultStockOptionsFieldsFileName = "DefaultFields.OO";
        const string defaultFutureOptionsFieldsFileName = "DefaultFields.OF";
        /// <summary>
        /// Set once in the constructor to the stock or future file name, since readonly fields can
        /// only be assigned there.
        /// </summary>
        readonly string defaultOptionsFieldsFileName;
        /// <summary>
        /// Fallback lists, used when a stored default yields no names and passed to FieldSelection
        /// as its reset list.
        /// </summary>
        readonly IList<string> resetDefaultUnderlyingFields = new List<string>() { "Symbol", "Last", "Net Change", "% Change" };
        readonly IList<string> resetDefaultStockOptionsFields = new List<string>() { "Symbol", "Bid", "Ask", "High", "Low", "Last", "Net Change", "Time", "Volume", "Open Interest" };
        readonly IList<string> resetDefaultFutureOptionsFields = new List<string>() { "Symbol", "Bid", "Ask", "Last", "Net Change", "Cumulative Volume", "Open Interest", "Recent Settlement", "ImpVol", "Delta" };
        readonly IList<string> resetDefaultOptionsFields;

        /// <summary>
        /// Called at the end of RetrieveData_Click, after parameters has been filled and
        /// alias-translated.
        /// </summary>
        readonly Action retrieveDataCallback = null;
        /// <summary>
        /// The caller's object: GetData writes into it, and its IsStockOption value decides stock
        /// or future behaviour throughout the dialog.
        /// </summary>
        DORLABEX.Base.XLOptionsParams parameters;

        /// <summary>
        /// Control and text captured when an autocomplete request starts; OpenPopupIfFocused
        /// compares them with the current state to drop stale replies.
        /// </summary>
        ItemSearch focusedSearch = null;
        string focusedSearchText = string.Empty;

        /// <summary>
        /// Parts of the current symbol set by OnTextChanged: myForward is -1 when no forward number
        /// was parsed, and myExpDate is DateTime.MinValue when no date was parsed.
        /// </summary>
        string myRoot;
        int myForward = -1;
        string myMY;
        DateTime myExpDate;

        /// <summary>
        /// Each service is started per request with Init and a callback, and has Deinit called on
        /// close.
        /// </summary>
        readonly OptionChainService optionChainService = new OptionChainService();
        readonly QuoteFieldAutoCompleteService fieldAutoCompleteService = new QuoteFieldAutoCompleteService();
        readonly SymbolAutoCompleteService symbolAutoCompleteService = new SymbolAutoCompleteService();
        readonly CreateDefaultParamsService createDefaultParamsService = new CreateDefaultParamsService();

        public Options(Window owner, XLOptionsParams data, Action callback)
        {
            // Must run first, because every step below uses controls created from the XAML.
            InitializeComponent();

            Owner = owner;
            // Without an owner there is nothing to center on, so the screen is used.
            if (Owner == null)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            // The symbol search sends typed text to OnTextChanged and picked items to
            // AddSymbolData.
            symbolSearch.LoadItemSearch(ItemType.Symbol, SearchSymbolCallback, false, true);
            symbolSearch.TextChanged += OnTextChanged;
            symbolSearch.AddData += AddSymbolData;

            // Both field searches append picked fields to their text boxes and request
            // autocomplete lists through their own handlers.
            underlyingFieldSearch.LoadItemSearch(ItemType.Field, SearchUnderlyingFieldCallback, true, true);
            underlyingFieldSearch.AddData += AddUnderlyingFieldData;
            underlyingFieldSearch.SetAutoSuggestData += SetAutoSuggestUnderlyingFieldData;

            optionsFieldSearch.LoadItemSearch(ItemType.Field, SearchOptionsFieldCallback, true, true);
            optionsFieldSearch.AddData += AddOptionsFieldData;
            optionsFieldSearch.SetAutoSuggestData += SetAutoSuggestOptionsFieldData;

            btnRetrieveData.RetrieveClick += RetrieveData_Click;

            retrieveDataCallback = callback;
            parameters = data;

            // Everything that differs between stock and future options is chosen here, before any
            // data is loaded.
            if (parameters.IsStockOption.Value)
            {
                Title = "Stock Options";
                symbolSearch.SetLabel("Add Stock Symbol");
                defaultOptionsFieldsFileName = defaultStockOptionsFieldsFileName;
                resetDefaultOptionsFields = resetDefaultStockOptionsFields;
            }
            else
            {
                Title = "Future Options";
                symbolSearch.SetLabel("Add Root");
                defaultOptionsFieldsFileName = defaultFutureOptionsFieldsFileName;
                resetDefaultOptionsFields = resetDefaultFutureOptionsFields;
            }

            // Only a request with neither Symbol nor SymbolRoot gets the stored default field
            // lists; an existing request keeps its own fields.
            if (string.IsNullOrWhiteSpace(parameters.Symbol.Value) && string.IsNullOrWhiteSpace(parameters.SymbolRoot.Value))
            {
                SetDefaultData(parameters);
            }

            // Runs after the defaults step, so the controls show either the passed values or the
            // freshly loaded defaults.
            SetData(parameters.GetView());
        }

        /// <summary>
        /// The symbol is rebuilt from myRoot, myForward and the expiry combo, not from the symbol
        /// text box, so it depends on OnTextChanged having run for the current text.
        /// </summary>
        public void GetData(XLOptionsParams data)
        {
            var symbol = symbolSearch.GetText().Trim();

            // With no root parsed, only SymbolRoot is cleared and data.Symbol keeps its previous
            // value.
            if (!string.IsNullOrEmpty(myRoot))
            {
                data.SymbolRoot.Set(myRoot);

                // The combo text is one of the entries built by OptionChain_StatusChanged.
                var sexp = cbExpiryDate.ComboBox.Text;
                if (!string.IsNullOrEmpty(sexp))
                {
                    if (parameters.IsStockOption.Value)
                    {
                        // Stock symbol is root, a space, and the chosen expiry text, e.g. root
                        // "AB" and entry "yyyy-MM-dd" give "AB yyyy-MM-dd".
                        sexp = myRoot + (!string.IsNullOrWhiteSpace(sexp) ? " " + sexp : "");
                    }
                    else
                    {
                        // Future entries read "<code> <symbol> [<date>]", so the text before the
                        // first space is the contract code; root "AB" and entry "XYZ AB [d]" give
                        // "AB XYZ".
                        var dd = sexp.Substring(0, sexp.IndexOf(' '));
                        sexp = myRoot + " " + dd;

                        // A forward number replaces the dated symbol: "N!" goes after the root and
                        // before any '-' suffix. Root "AB-C" with myForward 2 gives "AB 2!-C";
                        // root "AB" gives "AB 2!".
                        if (myForward > 0)
                        {
                            var MYd = myForward.ToString() + "!";
                            var idx = myRoot.IndexOf('-');
                            if (idx < 0)
                            {
                                sexp = myRoot + (string.IsNullOrEmpty(MYd) ? "" : " " + MYd);
                            }
                            else
                            {
                                sexp = myRoot.Substring(0, idx) + (string.IsNullOrEmpty(MYd) ? "" : " " + MYd) + myRoot.Substring(idx);
                            }
                        }
                    }
                    data.Symbol.Set(sexp);
                }
                else if (myForward > 0)
                {
                    var MYd = myForward.ToString() + "!";
                    var idx = myRoot.IndexOf('-');
                    if (idx < 0)
                    {
                        sexp = myRoot + (string.IsNullOrEmpty(MYd) ? "" : " " + MYd);
                    }
                    else
                    {
                        sexp = myRoot.Substring(0, idx) + (string.IsNullOrEmpty(MYd) ? "" : " " + MYd) + myRoot.Substring(idx);
                    }
                    data.Symbol.Set(sexp);
                }
                else
                {
                    // With neither an expiry nor a forward number the symbol is just the root.
                    data.Symbol.Set(myRoot);
                }
            }
            else
            {
                data.SymbolRoot.Set(string.Empty);
            }

            // "Symbol" is always written first, and any case-insensitive "symbol" entry from the
            // text box is dropped so it appears once.
            data.UnderlyingFields.Clear();
            data.UnderlyingFields.Append("Symbol");
            data.UnderlyingFields.AppendRange(GetUnderlyingFieldData().Where(x => x.ToLower() != "symbol").ToList());

            data.Fields.Clear();
            data.Fields.Append("Symbol");
            data.Fields.AppendRange(GetOptionsFieldData().Where(x => x.ToLower() != "symbol").ToList());

            data.NumberOfDisplayedOptions.Set(rowCount.Value.Value);
            data.Base.ShowNA.Set(cbShowNA.IsChecked.GetValueOrDefault());
            data.Base.UsePrecision.Set(cbFormatDecimals.IsChecked.GetValueOrDefault());
            // When formatting is off, 3 is stored as the precision whatever the control shows.
            data.Base.Precision.Set(data.Base.UsePrecision.Value ? decimalPlaces.Value.Value : 3);

            // Fallbacks when the controls are empty: default parameters on, both rates 0.02.
            data.UseDefaultBSParameters.Set(cbUseDefaultParameters.IsChecked.GetValueOrDefault(true));
            data.InterestRate.Set(interestRate.Value.GetValueOrDefault(0.02));
            data.DividendRate.Set(dividendRate.Value.GetValueOrDefault(0.02));

            data.UnderlyingPriceField.Set(btnUnderlyingPrice.ButtonContent.ToString() ?? "Market");
            data.OptionPriceField.Set(btnOptionsPrice.ButtonContent.ToString() ?? "Market");
        }

        /// <summary>
        /// Passing splitSymbol true to OnTextChanged parses the stored symbol, starts the chain
        /// request, and leaves only the root in the box unless a forward number was found.
        /// </summary>
        public void SetData(XLOptionsParamsView data)
        {
            var symbol = data.Symbol.Value;
            OnTextChanged(symbol, true);

            // Fields are joined with ", ", matching the comma split and trim in the Get*FieldData
            // methods.
            tbUnderlyingFields.Text = string.Join(", ", data.UnderlyingFields.GetStringArray());
            tbOptionsFields.Text = string.Join(", ", data.Fields.GetStringArray());
            rowCount.Value = data.NumberOfDisplayedOptions.Value;

            cbShowNA.IsChecked = data.Base.ShowNA.Value;
            cbFormatDecimals.IsChecked = data.Base.UsePrecision.Value;
            decimalPlaces.Value = data.Base.Precision.Value;

            cbUseDefaultParameters.IsChecked = data.UseDefaultBSParameters.Value;
            interestRate.Value = data.InterestRate.Value;
            dividendRate.Value = data.DividendRate.Value;

            btnUnderlyingPrice.ButtonContent = data.UnderlyingPriceField.Value;
            btnOptionsPrice.ButtonContent = data.OptionPriceField.Value;
        }

        /// <summary>
        /// Reads the two stored default field lists synchronously, each waiting up to toutMs. An
        /// error shows a message; an error, timeout or reply without names leaves that list empty,
        /// and then the matching reset list is used. Only the two field lists of data are
        /// overwritten.
        /// </summary>
        public void SetDefaultData(XLOptionsParams data)
        {
            var underlying = new List<string>();
            using (var req = new XLReadDefault())
            {
                req.Name.Set(defaultUnderlyingFieldsFileName);
                // The callback is a no-op because the reply is read directly after WaitForReply.
                using (var svc = new ReadDefaultService(req, _ => { }))
                {
                    if (svc.IsError)
                    {
                        MessageBox.Show(svc.ErrorView.GetString());
                    }
                    else if (NodeSvcUtil.WaitForReply(svc.InnerNodeSvc, toutMs))
                    {
                        var rsp = svc.RpView;
                        if (rsp.Names.NotNull)
                        {
                            underlying.AddRange(rsp.GetDefaultNames());
                        }
                    }
                }
            }

            var fields = new List<string>();
            using (var req = new XLReadDefault())
            {
                req.Name.Set(defaultOptionsFieldsFileName);
                using (var svc = new ReadDefaultService(req, _ => { }))
                {
                    if (svc.IsError)
                    {
                        MessageBox.Show(svc.ErrorView.GetString());
                    }
                    else if (NodeSvcUtil.WaitForReply(svc.InnerNodeSvc, toutMs))
                    {
                        var rsp = svc.RpView;
                        if (rsp.Names.NotNull)
                        {
                            fields.AddRange(rsp.GetDefaultNames());
                        }
                    }
                }
            }

            data.UnderlyingFields.Clear();
            // An empty read result falls back to the hard-coded list, so the field lists are never
            // left empty here.
            data.UnderlyingFields.AppendRange(underlying.Any() ? underlying : resetDefaultUnderlyingFields.ToList());
            data.Fields.Clear();
            data.Fields.AppendRange(fields.Any() ? fields : resetDefaultOptionsFields.ToList());
        }

        /// <summary>
        /// Packs the non-field settings under defaultParamsFileName and hands them to the shared
        /// createDefaultParamsService with a no-op callback. Symbol and field lists are not saved.
        /// The request is disposed once Init returns.
        /// </summary>
        private void SaveDefaultParams(XLOptionsParamsView data)
        {
            using (var req = new XLCreateDefaultParams())
            {
                req.Name.Set(defaultParamsFileName);
                req.Content.Set("Title", data.Title.Value);
                req.Content.Set("RowCount", data.NumberOfDisplayedOptions.Value);
                req.Content.Set("ShowNA", data.Base.ShowNA.Value);
                req.Content.Set("FormatNumbers", data.Base.UsePrecision.Value);
                req.Content.Set("NumberOfDecimalPlaces", data.Base.Precision.Value);
                req.Content.Set("UseDefaultBSParameters", data.UseDefaultBSParameters.Value);
                req.Content.Set("InterestRate", data.InterestRate.Value);
                req.Content.Set("DividendRate", data.DividendRate.Value);
                req.Content.Set("UnderlyingPrice", data.UnderlyingPriceField.Value);
                req.Content.Set("OptionsPrice", data.OptionPriceField.Value);

                createDefaultParamsService.Init(req, _ => { });
            }
        }

        #region Symbol
        /// <summary>
        /// Opens the advanced symbol search as a modal dialog seeded with the typed pattern; only
        /// an OK result is applied.
        /// </summary>
        private void SearchSymbolCallback(string pattern)
        {
            var window = new AdvancedSymbolSearch(pattern, true);
            window.Owner = this;

            window.ShowDialog();
            if (window.DialogResult.GetValueOrDefault())
            {
                AddSymbolData(window.GetResult().ToList());
            }
        }

        /// <summary>
        /// Only the first symbol is used; an empty list changes nothing.
        /// </summary>
        private void AddSymbolData(IList<string> symbols)
        {
            if (symbols.Any())
            {
                symbolSearch.SetText(symbols.First());
                OnTextChanged(symbols.First());
            }
        }

        /// <summary>
        /// Handler for typed text: splitSymbol false keeps the text box exactly as typed.
        /// </summary>
        private void OnTextChanged(string symbol)
        {
            OnTextChanged(symbol, false);
        }

        /// <summary>
        /// Blank input clears the text box and the expiry list and returns early, leaving the my*
        /// fields as they were.
        /// </summary>
        private void OnTextChanged(string symbol, bool splitSymbol)
        {
            if (string.IsNullOrWhiteSpace(symbol))
            {
                symbolSearch.SetText(string.Empty);
                cbExpiryDate.ComboBox.ItemsSource = null;
                return;
            }

            // For stocks the first space separates root and expiry date.
            var idx = symbol.IndexOf(' ');
            // The my* fields are reset before parsing, so nothing from the previous symbol carries
            // over.
            myRoot = symbol;
            myForward = -1;
            myMY = "";
            myExpDate = DateTime.MinValue;
            // Shown here and hidden by OptionChain_StatusChanged when the chain reply arrives.
            DisplayCircularProgressBar(true);

            using (var optionChainReq = new XLOptionChainParams())
            {
                if (parameters.IsStockOption.Value)
                {
                    // Stock text "AB yyyy-MM-dd" searches for "AB". The date part is tried as
                    // yyyy-MM-dd, then MM/dd/yyyy; if both fail, TryParseExact leaves myExpDate at
                    // DateTime.MinValue.
                    optionChainReq.SearchString.Set((idx > 0) ? symbol.Substring(0, idx) : symbol);
                    if (idx>0)
                    {
                        if (!DateTime.TryParseExact(symbol.Substring(idx).Trim(), "yyyy-MM-dd", null, DateTimeStyles.None, out myExpDate))
                        {
                            DateTime.TryParseExact(symbol.Substring(idx).Trim(), "MM/dd/yyyy", null, DateTimeStyles.None, out myExpDate);
                        }
                        myRoot = symbol.Substring(0, idx).Trim();
                    }
                    // The type "E" also tells OptionChain_StatusChanged which reply format to
                    // expect.
                    optionChainReq.Type.Set("E");
                    optionChainService.Init(optionChainReq, OptionChain_StatusChanged);
                }
                else
                {
                    // futures
                    var parse = new ESignalSymbolNameSegmenter(symbol, false);
                    // With no parsed root, no chain request is sent for a future symbol.
                    if (!string.IsNullOrWhiteSpace(parse.Root))
                    {
                        myRoot = parse.Root;
                        if (!string.IsNullOrEmpty(parse.ForwardChar))
                        {
                            // A numeric forward value sets myForward and myMY to "N!"; a
                            // non-numeric one resets myForward to -1.
                            if (!int.TryParse(parse.ForwardChar, out myForward))
                            {
                                myForward = -1;
                            }
                            else
                            {
                                myMY = myForward.ToString() + "!";
                            }
                        }
                        // Month plus year overrides a forward-based myMY.
                        if (!string.IsNullOrEmpty(parse.MonthChar) && !string.IsNullOrEmpty(parse.YearChar))
                        {
                            myMY = parse.MonthChar + parse.YearChar;
                        }
                        // If the text after the root starts with one of the listed month letters,
                        // the whole remainder becomes myMY, overriding both earlier values; symbol
                        // "AB H5" with root "AB" gives "H5".
                        if (symbol.StartsWith(myRoot, StringComparison.InvariantCultureIgnoreCase))
                        {
                            var fut = symbol.Substring(myRoot.Length).Trim();
                            if (!string.IsNullOrEmpty(fut))
                            {
                                if ("CFGHJKMNQUVXZ".IndexOf(char.ToUpperInvariant(fut[0])) >= 0)
                                {
                                    myMY = fut;
                                }
                            }
                        }

                        // Futures search by the parsed root with type "F".
                        optionChainReq.SearchString.Set(parse.Root);
                        optionChainReq.Type.Set("F");
                        optionChainService.Init(optionChainReq, OptionChain_StatusChanged);
                    }
                }
            }

            // Only SetData passes splitSymbol true: the box then shows only the root, leaving the
            // expiry to the combo, unless a forward number is present.
            if (splitSymbol && myForward<0)
            {
                symbolSearch.SetText(myRoot);
            }
            else
            {
                symbolSearch.SetText(symbol);
            }
        }

        /// <summary>
        /// Service callback for a chain reply. An empty reply clears the combo and hides the
        /// progress bar through the dispatcher. Otherwise each entry is reformatted by request
        /// type, then an entry is preselected from myMY or myExpDate, and a forward number can
        /// narrow the list to one contract.
        /// </summary>
        private void OptionChain_StatusChanged(INodeSvcT<XLOptionChainParamsView, TStringArrayView> service)
        {
            var rpView = service.RpView;
            var data = rpView.GetStringArray();
            if (data==null || data.Length == 0 || data[0] == null)
            {
                Dispatcher.Invoke(() => cbExpiryDate.ComboBox.ItemsSource = null);
                Dispatcher.Invoke(() => DisplayCircularProgressBar(false));
                return;
            }

            var reqView = service.RqView;
            List<int> arrIdx = new List<int>();
            if ("E".Equals(reqView.Type.Value))
            {
                for (var i=0; i<data.Length;++i)
                {
                    // Stock entries with exactly three comma fields keep only the first; entries
                    // with other counts stay unchanged.
                    var xx = data[i].Split(new string[] { "," }, StringSplitOptions.None);
                    if (xx.Length == 3)
                    {
                        data[i] = xx[0];
                    }
                }
            }
            else
            {
                for (var i = 0; i < data.Length; ++i)
                {
                    // Future entries with four fields become "f2 f0 [f3]"; "A,B,H25,D" becomes
                    // "H25 A [D]". Indexes whose f2 has three characters and a listed month letter
                    // go into arrIdx in reply order.
                    var xx = data[i].Split(new string[] { "," }, StringSplitOptions.None);
                    if (xx.Length == 4)
                    {
                        // futures
                        data[i] = xx[2] + " " + xx[0] + " [" + xx[3]+"]";
                        if (xx[2].IndexOfAny("FGHJKMNQUVXZ".ToArray())>=0 && xx[2].Length==3)
                        {
                            arrIdx.Add(i);
                        }
                    }
                }
            }
            cbExpiryDate.ComboBox.ItemsSource = data;

            int s = 0;
            // Future symbols with myMY match on it, otherwise on the parsed date in yyyy-MM-dd
            // form; with neither, index 0 stays selected.
            var sexp = !parameters.IsStockOption.Value && !string.IsNullOrWhiteSpace(myMY) ? myMY :
                    (myExpDate != DateTime.MinValue ? myExpDate.ToString("yyyy-MM-dd") : "");
            if (!string.IsNullOrWhiteSpace(sexp))
            {
                for (var i = 0; i < data.Length; ++i)
                {
                    // The first entry containing the key wins, e.g. myMY "H25" selects "H25 A
                    // [D]".
                    if (data[i].Contains(sexp))
                    {
                        s = i;
                        break;
                    }
                }
                // Forward N shows only the Nth qualifying contract: myForward 2 with arrIdx [0, 3,
                // 5] leaves only data[3]. The count check keeps arrIdx[N-1] in range.
                if (!parameters.IsStockOption.Value && myForward>0 && arrIdx.Count>myForward-1)
                {
                    cbExpiryDate.ComboBox.ItemsSource = new string[] { data[arrIdx[myForward - 1]] };
                    s = 0;
                }
            }
            cbExpiryDate.ComboBox.SelectedIndex = s;

            DisplayCircularProgressBar(false);
        }

        /// <summary>
        /// Toggles the progress indicator shown while a chain request is pending.
        /// </summary>
        private void DisplayCircularProgressBar(bool display)
        {
            vbProgressBar.Visibility = GUIHelper.BoolToVisibility(display);
        }

        /// <summary>
        /// Records the symbol search and its text before the request, so the reply can tell whether
        /// they are still current.
        /// </summary>
        private void SetAutoSuggestSymbolData()
        {
            // Autocomplete
            focusedSearch = symbolSearch;
            focusedSearchText = focusedSearch.GetText();

            using (var searchReq = new XLSymbolAutoCompleteParams())
            {
                searchReq.Keyword.Set(focusedSearchText);
                searchReq.SearchType.Set("ALL");
                symbolAutoCompleteService.Init(searchReq, SymbolAutoComplete_StatusChanged);
            }
        }

        /// <summary>
        /// Errors only show a message. Otherwise the three static AutoSuggest lists are replaced,
        /// with null lists turned into empty ones, then the popup may open.
        /// </summary>
        private void SymbolAutoComplete_StatusChanged(INodeSvcT<XLSymbolAutoCompleteParamsView, TSymbolAutoCompleteView> service)
        {
            // Autocomplete
            if (service.IsError)
            {
                var errorView = service.ErrorView;
                MessageBox.Show(errorView.GetString());
                return;
            }

            var rpView = service.RpView;
            UI.Common.Controls.AutoSuggest.SearchList = rpView.ServerList.GetStringList() ?? new List<string>();
            UI.Common.Controls.AutoSuggest.HistoryList = rpView.RecentList.GetStringList() ?? new List<string>();
            UI.Common.Controls.AutoSuggest.FavoritesList = rpView.FrequentList.GetStringList() ?? new List<string>();

            OpenPopupIfFocused();
        }
        #endregion

        #region UnderlyingFields
        /// <summary>
        /// Modal field picker seeded with the current fields, the stored defaults name and the
        /// reset list; an OK result replaces the whole text.
        /// </summary>
        private void SearchUnderlyingFieldCallback(string pattern)
        {
            var window = new FieldSelection(FieldType.Quotes, GetUnderlyingFieldData(), null, defaultUnderlyingFieldsFileName, resetDefaultUnderlyingFields, false, false, false, false, false, false, null, pattern);
            window.Owner = this;

            window.ShowDialog();
            if (window.DialogResult.GetValueOrDefault())
            {
                SetUnderlyingFieldData(window.GetResult().ToList());
            }
        }

        /// <summary>
        /// Comma split with trimming; empty text yields one empty entry.
        /// </summary>
        private IList<string> GetUnderlyingFieldData()
        {
            return tbUnderlyingFields.Text.Split(',').Select(i => i.Trim()).ToList();
        }

        private void SetUnderlyingFieldData(IList<string> fields)
        {
            tbUnderlyingFields.Text = string.Join(", ", fields);
        }

        /// <summary>
        /// Appends after ", " unless the box is empty, so no leading separator is added.
        /// </summary>
        private void AddUnderlyingFieldData(IList<string> fields)
        {
            if (string.IsNullOrEmpty(tbUnderlyingFields.Text))
            {
                SetUnderlyingFieldData(fields);
            }
            else
            {
                tbUnderlyingFields.Text += ", " + string.Join(", ", fields);
            }
        }

        /// <summary>
        /// Same capture-then-request pattern as the symbol search, sending the underlying field
        /// text to the field autocomplete service.
        /// </summary>
        private void SetAutoSuggestUnderlyingFieldData()
        {
            // Autocomplete
            focusedSearch = underlyingFieldSearch;
            focusedSearchText = focusedSearch.GetText();

            using (var fieldReq = new XLQuoteFieldAutoCompleteParams())
            {
                fieldReq.Keyword.Set(focusedSearchText);
                fieldAutoCompleteService.Init(fieldReq, QuoteFieldAutoComplete_StatusChanged);
            }
        }
        #endregion

        #region OptionsFields
        /// <summary>
        /// Same as the underlying picker, but with the stock or future options defaults chosen in
        /// the constructor.
        /// </summary>
        private void SearchOptionsFieldCallback(string pattern)
        {
            var window = new FieldSelection(FieldType.Quotes, GetOptionsFieldData(), null, defaultOptionsFieldsFileName, resetDefaultOptionsFields, false, false, false, false, false, false, null, pattern);
            window.Owner = this;

            window.ShowDialog();
            if (window.DialogResult.GetValueOrDefault())
            {
                SetOptionsFieldData(window.GetResult().ToList());
            }
        }

        /// <summary>
        /// Same parsing as GetUnderlyingFieldData, applied to the options fields box.
        /// </summary>
        private IList<string> GetOptionsFieldData()
        {
            return tbOptionsFields.Text.Split(',').Select(i => i.Trim()).ToList();
        }

        private void SetOptionsFieldData(IList<string> fields)
        {
            tbOptionsFields.Text = string.Join(", ", fields);
        }

        /// <summary>
        /// Same append rule as AddUnderlyingFieldData.
        /// </summary>
        private void AddOptionsFieldData(IList<string> fields)
        {
            if (string.IsNullOrEmpty(tbOptionsFields.Text))
            {
                SetOptionsFieldData(fields);
            }
            else
            {
                tbOptionsFields.Text += ", " + string.Join(", ", fields);
            }
        }

        /// <summary>
        /// Shares fieldAutoCompleteService and its callback with the underlying search;
        /// focusedSearch tells which control the reply is for.
        /// </summary>
        private void SetAutoSuggestOptionsFieldData()
        {
            // Autocomplete
            focusedSearch = optionsFieldSearch;
            focusedSearchText = focusedSearch.GetText();

            using (var fieldReq = new XLQuoteFieldAutoCompleteParams())
            {
                fieldReq.Keyword.Set(focusedSearchText);
                fieldAutoCompleteService.Init(fieldReq, QuoteFieldAutoComplete_StatusChanged);
            }
        }
        #endregion

        #region AutoSuggest
        /// <summary>
        /// Field counterpart of SymbolAutoComplete_StatusChanged, taking its search list from
        /// CompleteList.
        /// </summary>
        private void QuoteFieldAutoComplete_StatusChanged(INodeSvcT<XLQuoteFieldAutoCompleteParamsView, TFieldAutoCompleteView> service)
        {
            // Autocomplete
            if (service.IsError)
            {
                var errorView = service.ErrorView;
                MessageBox.Show(errorView.GetString());
                return;
            }

            var rpView = service.RpView;
            UI.Common.Controls.AutoSuggest.SearchList = rpView.CompleteList.GetStringList() ?? new List<string>();
            UI.Common.Controls.AutoSuggest.HistoryList = rpView.RecentList.GetStringList() ?? new List<string>();
            UI.Common.Controls.AutoSuggest.FavoritesList = rpView.FrequentList.GetStringList() ?? new List<string>();

            OpenPopupIfFocused();
        }

        /// <summary>
        /// Opens the popup only if the control that sent the request still has focus, its text is
        /// unchanged, and at least one list has items; otherwise the reply is dropped.
        /// </summary>
        private void OpenPopupIfFocused()
        {
            if (focusedSearch != null && focusedSearch.IsSearchTextBoxFocused() && focusedSearchText.Equals(focusedSearch.GetText()))
            {
                if (UI.Common.Controls.AutoSuggest.SearchList.Count != 0 || UI.Common.Controls.AutoSuggest.HistoryList.Count != 0 || UI.Common.Controls.AutoSuggest.FavoritesList.Count != 0)
                {
                    focusedSearch.OpenPopup();
                }
            }
        }
        #endregion

        #region UI Events
        /// <summary>
        /// Turning formatting on restores 3 decimal places when the value is missing or negative.
        /// </summary>
        private void CbFormatDecimals_Checked(object sender, RoutedEventArgs e)
        {
            if (!decimalPlaces.Value.HasValue || decimalPlaces.Value < 0)
            {
                decimalPlaces.Value = 3;
            }
        }

        /// <summary>
        /// Clearing the value is harmless for saving, because GetData stores 3 whenever formatting
        /// is off.
        /// </summary>
        private void CbFormatDecimals_Unchecked(object sender, RoutedEventArgs e)
        {
            decimalPlaces.Value = null;
        }

        /// <summary>
        /// The window height switches between 535 when checked and 675 when unchecked.
        /// </summary>
        private void CbUseDefaultParameters_Checked(object sender, RoutedEventArgs e)
        {
            Height = 535;
        }

        private void CbUseDefaultParameters_Unchecked(object sender, RoutedEventArgs e)
        {
            Height = 675;
        }

        /// <summary>
        /// Builds a fresh parameter set, loads stored or fallback field lists into it, shows it,
        /// and saves its settings as defaults. It is released only after SaveDefaultParams has
        /// copied the values into its request.
        /// </summary>
        private void BtnResetDefault_Click(object sender, RoutedEventArgs e)
        {
            var newParameters = new XLOptionsParams();

            SetDefaultData(newParameters);
            SetData(newParameters.GetView());
            SaveDefaultParams(newParameters.GetView());

            newParameters.Release();

            MessageBox.Show("Default parameters are reset.", "Default Parameters Options", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Reads the controls into parameters first, so the saved defaults match what is on screen.
        /// </summary>
        private void BtnSetAsDefault_Click(object sender, RoutedEventArgs e)
        {
            GetData(parameters);
            SaveDefaultParams(parameters.GetView());

            MessageBox.Show("Parameters are set as a default.", "Default Parameters Options", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Blank symbol text stops here, before GetData can use my* fields left over from earlier
        /// text.
        /// </summary>
        private void RetrieveData_Click()
        {
            if (string.IsNullOrEmpty(symbolSearch.GetText().Trim()))
            {
                MessageBox.Show("Symbol is empty.", "No Data", MessageBoxButton.OK, MessageBoxImage.Stop);
                return;
            }

            GetData(parameters);

            // Translate alias
            if (parameters.IsStockOption.Value)
            {
                if (!string.IsNullOrWhiteSpace(parameters.SymbolRoot.Value))
                {
                    // When the alias lookup returns a root that differs case-insensitively,
                    // SymbolRoot takes it and each case-sensitive occurrence of the old root in
                    // Symbol is replaced; root "AB" mapping to "CD" turns "AB 2!" into "CD 2!".
                    var aliasArr = CommonUIDataService.Instance.GetAliasTranslation(new string[] { parameters.SymbolRoot.Value }, false);
                    if (string.Compare(parameters.SymbolRoot.Value, aliasArr[0], true) != 0)
                    {
                        var calledName = parameters.SymbolRoot.Value;
                        parameters.SymbolRoot.Value = aliasArr[0];

                        if (!string.IsNullOrWhiteSpace(parameters.Symbol.Value))
                        {
                            parameters.Symbol.Value = parameters.Symbol.Value.Replace(calledName, parameters.SymbolRoot.Value);
                        }
                    }
                }
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(parameters.SymbolRoot.Value))
                {
                    // Same translation for futures; only the boolean passed to GetAliasTranslation
                    // differs.
                    var aliasArr = CommonUIDataService.Instance.GetAliasTranslation(new string[] { parameters.SymbolRoot.Value }, true);
                    if (string.Compare(parameters.SymbolRoot.Value, aliasArr[0], true) != 0)
                    {
                        var calledName = parameters.SymbolRoot.Value;
                        parameters.SymbolRoot.Value = aliasArr[0];

                        if (!string.IsNullOrWhiteSpace(parameters.Symbol.Value))
                        {
                            parameters.Symbol.Value = parameters.Symbol.Value.Replace(calledName, parameters.SymbolRoot.Value);
                        }
                    }
                }
            }

            // The caller reads the filled and translated parameters object.
            retrieveDataCallback();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the dialog.
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        /// <summary>
        /// Calls Deinit on each of the four services the dialog created.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            optionChainService.Deinit();
            fieldAutoCompleteService.Deinit();
            symbolAutoCompleteService.Deinit();
            createDefaultParamsService.Deinit();
        }
        #endregion
    }
}
