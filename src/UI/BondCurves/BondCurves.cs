#pragma warning disable CS1591

namespace UI.BondCurves {
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Markup;
    using DORLABEX.Common.Services;
    
    
    /// <summary>
    /// BondCurves
    /// </summary>
    public class BondCurves : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        private const int toutMs = 5000;
        private const string frequentSymbolsFileName = "FrequentBondCurvesSymbols";
        private const string recentSymbolsFileName = "RecentBondCurvesSymbols";
        private const string symbolFoldersFileName = "SymbolFolders.OBROVIO";
        private const string uiStateFileName = "UIState.OBROVIO";
        private const string defaultFieldsFileName = "DefaultFields.OBROVIO";

        private readonly System.Action retrieveDataCallback;
        private DORLABEX.Base.XLForwardCurvesParams parameters;
        private UI.Common.Controls.ItemSearch focusedSearch;

        internal System.Windows.Controls.ColumnDefinition symbolColumnDef;
        internal UI.Common.Controls.FavouritesSideBar symbolSideBar;
        internal System.Windows.Controls.GridSplitter symbolSplitter;
        internal System.Windows.Controls.Border bCurves;
        internal System.Windows.Controls.Border bSymbolSearch;
        internal UI.Common.Controls.ItemSearch symbolSearch;
        internal UI.Common.Controls.ItemRowContainer symbolRowContainer;
        internal System.Windows.Controls.Button btnParameters;
        internal UI.Common.Controls.RetrieveButton btnRetrieveData;

        private bool _contentLoaded;

        private readonly System.Collections.Generic.IList<string> resetDefaultFields = new System.Collections.Generic.List<string>() {
            "Tenor",
            "Year",
            "Par Yield-Bid (PY-B)",
            "Zero Rate-Bid (ZR-B)",
            "Discount Factor-Bid (DF-B)",
            "Z-Spread-Bid (ZS-B)",
            "Asset Swap Spread-Bid (ASW-B)",
            "Constituent Yield-Mid (CY-M)"
        };
        private string focusedSearchText = string.Empty;

        private readonly DORLABEX.Common.Services.SymbolAutoCompleteService symbolAutoCompleteService = new DORLABEX.Common.Services.SymbolAutoCompleteService();
        private readonly DORLABEX.Common.Services.CreateDefaultParamsService createSymbolFoldersService = new DORLABEX.Common.Services.CreateDefaultParamsService();
        private readonly DORLABEX.Common.Services.CreateDefaultParamsService createDefaultParamsService = new DORLABEX.Common.Services.CreateDefaultParamsService();
        private readonly DORLABEX.Common.Services.ReadDefaultParamsService readSymbolFoldersService = new DORLABEX.Common.Services.ReadDefaultParamsService();
        private readonly DORLABEX.Common.Services.ReadDefaultParamsService readDefaultParamsService = new DORLABEX.Common.Services.ReadDefaultParamsService();
        private readonly DORLABEX.Common.Services.ReadSymbolFFRListService readFrequentSymbolsService = new DORLABEX.Common.Services.ReadSymbolFFRListService(DORLABEX.Common.Services.ReadSymbolFFRListService.SvcType.ReadFrequent);
        private readonly DORLABEX.Common.Services.ReadSymbolFFRListService readRecentSymbolsService = new DORLABEX.Common.Services.ReadSymbolFFRListService(DORLABEX.Common.Services.ReadSymbolFFRListService.SvcType.ReadRecent);
        private readonly DORLABEX.Common.Services.UpdateSymbolFFRListService updateFrequentSymbolsService = new DORLABEX.Common.Services.UpdateSymbolFFRListService(DORLABEX.Common.Services.UpdateSymbolFFRListService.SvcType.UpdateFrequent);
        private readonly DORLABEX.Common.Services.UpdateSymbolFFRListService updateRecentSymbolsService = new DORLABEX.Common.Services.UpdateSymbolFFRListService(DORLABEX.Common.Services.UpdateSymbolFFRListService.SvcType.UpdateRecent);

        public BondCurves(System.Windows.Window owner, DORLABEX.Base.XLForwardCurvesParams data, System.Action callback) {
            this.InitializeComponent();
            this.Owner = owner;
            if (this.Owner == null) {
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }
            else {
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            }
            UI.Common.Controls.ItemRow.DefaultRowItemsFileName = defaultFieldsFileName;
            UI.Common.Controls.ItemRow.ResetDefaultRowItems = this.resetDefaultFields;
            this.symbolSideBar.LoadFavouritesSideBar(UI.Common.Data.ItemType.Symbol, null, UI.Common.Data.DragDropFormat.SymbolSideBar.ToString(), UI.Common.Data.DragDropFormat.SymbolContainer.ToString(), null);
            this.symbolSideBar.ShowDescriptionMode = UI.Common.Controls.FavouritesSideBar.ShowDescriptionType.SymbolOnly;
            this.symbolSideBar.SelectedItemDoubleClick += new System.EventHandler<UI.Common.Interfaces.SelectedItemEventArgs>(this.FavouritesSideBar_SelectedItemDoubleClick);
            this.symbolRowContainer.LoadItemRowContainer(UI.Common.Data.ItemType.Symbol, UI.Common.Data.DragDropFormat.SymbolContainer.ToString(), UI.Common.Data.DragDropFormat.SymbolSideBar.ToString(), defaultFieldsFileName, this.resetDefaultFields, false);
            this.symbolRowContainer.FieldType = UI.Common.Data.FieldType.BondCurves;
            this.symbolRowContainer.ItemButtonWidth = 268;
            this.symbolRowContainer.ItemTextWidth = 235;
            this.symbolRowContainer.ShowDescriptionMode = UI.Common.Controls.ItemRow.ShowDescriptionType.SymbolOnly;
            this.symbolSearch.LoadItemSearch(UI.Common.Data.ItemType.Symbol, null, true, false, true);
            this.symbolSearch.FieldType = UI.Common.Data.FieldType.BondCurves;
            this.symbolSearch.MaxWidth = 280;
            this.symbolSearch.AddData += new System.Action<System.Collections.Generic.IList<string>>(this.AddSymbolData);
            this.symbolSearch.SetAutoSuggestData += new System.Action(this.SetAutoSuggestSymbolData);
            this.bCurves.Width = 280;
            this.btnRetrieveData.RetrieveClick += new System.Action(this.RetrieveData_Click);
            this.retrieveDataCallback = callback;
            this.parameters = data;
            this.SetData();
        }
        
        public void SetData() {
            UI.Core.CoreNameCategoryList symbolCategories = new UI.Core.CoreNameCategoryList();
            UI.Common.Data.UIStateData uiState = new UI.Common.Data.UIStateData();
            this.ReadSideBarData(ref symbolCategories, ref uiState);
            this.symbolSideBar.SetData(symbolCategories);
            this.SetUIState(uiState);
            DORLABEX.Base.XLForwardCurvesParamsView view = this.parameters.GetView();
            CU.ShMem.TStringArrayView[] fieldsList = DORLABEX.Common.Extensions.AsEnumerable<CU.ShMem.TStringArray, CU.ShMem.TStringArrayView>(view.CurveFieldsList).ToArray();
            System.Collections.Generic.List<string> curvesList = (view.CurveList.Count > 0)
                        ? view.CurveList.GetStringList()
                        : new System.Collections.Generic.List<string>();
            for (int i = 0; i < curvesList.Count; i++)
            {
                string curveName = curvesList[i];
                if (!curveName.Contains(" "))
                {
                    curveName += " (All Tenors)";
                }
                this.symbolRowContainer.AddData(curveName, fieldsList[i].GetStringList());
            }
        }
        
        private UI.Common.Data.UIStateData GetUIState() {
            return new UI.Common.Data.UIStateData() { SymbolSideBarUIState = this.symbolSideBar.GetUIState() };
        }

        private void SetUIState(UI.Common.Data.UIStateData data) {
            this.symbolSideBar.SetUIState(data.SymbolSideBarUIState);
        }

        private void ReadSideBarData(ref UI.Core.CoreNameCategoryList symbolCategories, ref UI.Common.Data.UIStateData uiState) {
            using (var svcParams = new DORLABEX.Base.XLReadFrequentSymbolListParams()) {
                svcParams.Name.Set(frequentSymbolsFileName);
                this.readFrequentSymbolsService.Init(svcParams);
            }
            using (var svcParams = new DORLABEX.Base.XLReadRecentSymbolListParams()) {
                svcParams.Name.Set(recentSymbolsFileName);
                this.readRecentSymbolsService.Init(svcParams);
            }
            using (var svcParams = new DORLABEX.Base.XLReadDefaultParams()) {
                svcParams.Name.Set(symbolFoldersFileName);
                this.readSymbolFoldersService.Init(svcParams);
            }
            using (var svcParams = new DORLABEX.Base.XLReadDefaultParams()) {
                svcParams.Name.Set(uiStateFileName);
                this.readDefaultParamsService.Init(svcParams);
            }
            if (CU.ShMem.NodeSvcUtil.WaitForAll(
                toutMs,
                new CU.ShMem.INodeSvc[] {
                readSymbolFoldersService,
                readDefaultParamsService,
                readFrequentSymbolsService,
                readRecentSymbolsService })) {
                var rp = this.readFrequentSymbolsService.RpView;
                symbolCategories.Add(new UI.Core.CoreNameCategory("Frequent", (!rp.Names.NotNull) ? Array.Empty<string>() : rp.GetFrequentNames()));
                rp = this.readRecentSymbolsService.RpView;
                symbolCategories.Add(new UI.Core.CoreNameCategory("Recent", (!rp.Names.NotNull) ? Array.Empty<string>() : rp.GetRecentNames()));
                rp = this.readSymbolFoldersService.RpView;
                for (uint i = 0; i < rp.Count; ++i) {
                    var name = rp.GetNameAt(i).GetString();
                    var itemList = rp.GetValueAt(i).GetString();
                    var items = string.IsNullOrEmpty(itemList)
                                ? Array.Empty<string>()
                                : itemList.Split(',');
                    for (int j = 0; j < items.Length; j++) {
                        items[j] = CommonUtility.StringUtility.UnescapePunctuation(items[j]);
                    }
                    symbolCategories.Add(new UI.Core.CoreNameCategory(name, items));
                }
                rp = this.readDefaultParamsService.RpView;
                if (rp.Count > 0) {
                    uiState.SymbolSideBarUIState.IsExpanded = rp.GetValue("IsSymbolSideBarExpanded").GetBool();
                    uiState.SymbolSideBarUIState.ExpandedCategories = rp.GetValue("ExpandedSymbolCategories").GetString().Split(',');
                }
            }
            this.readSymbolFoldersService.Deinit();
            this.readDefaultParamsService.Deinit();
            this.readFrequentSymbolsService.Deinit();
            this.readRecentSymbolsService.Deinit();
        }
        
        private void SaveUIState(UI.Common.Data.UIStateData data) {
            using (var svcParams = new DORLABEX.Base.XLCreateDefaultParams()) {
                svcParams.Name.Set(uiStateFileName);
                svcParams.Content.Set("IsSymbolSideBarExpanded", data.SymbolSideBarUIState.IsExpanded);
                svcParams.Content.Set("ExpandedSymbolCategories", string.Join(",", data.SymbolSideBarUIState.ExpandedCategories));
                this.createDefaultParamsService.Init(svcParams, (_) => {}, null);
            }
        }
        
        private void SaveSymbolFolders() {
            using (var svcParams = new DORLABEX.Base.XLCreateDefaultParams()) {
                svcParams.Name.Set(symbolFoldersFileName);
                foreach (var category in this.symbolSideBar.GetData()) {
                    if (!category.IsReadOnlyCategory()) {
                        svcParams.Content.Set(category.Text, string.Join(",", category.FavouriteItems.Select(i => CommonUtility.StringUtility.EscapePunctuation(i.Text))));
                    }
                }
                this.createSymbolFoldersService.Init(svcParams, (_) => {}, null);
            }
        }
        
        private void SetAutoSuggestFieldData(UI.Common.Controls.ItemSearch fieldSearch)
        {
            if (!DORLABEX.Common.CommonPluginSettings.CurrentSettings.ShowSearchAutoSuggest) {
                return;
            }
            this.focusedSearch = fieldSearch;
            this.focusedSearchText = this.focusedSearch.GetText();
            using (var svcParams = new DORLABEX.Base.XLTimeSeriesFieldAutoCompleteParams())
            {
                svcParams.Keyword.Set(this.focusedSearchText);
                svcParams.FieldType.Set(DORLABEX.Base.Enums.EDLTimeSeriesFieldTypeID.EDLBondCurveField);
            }
        }
        
        private void BondCurvesFieldAutoComplete_StatusChanged(CU.ShMem.INodeSvcT<DORLABEX.Base.XLTimeSeriesFieldAutoCompleteParamsView, DORLABEX.Base.TFieldAutoCompleteView> service)
        {
            if (service.IsError)
            {
                CU.ShMem.TErrorView error = service.ErrorView;
                System.Windows.MessageBox.Show(error.GetString());
                return;
            }
            DORLABEX.Base.TFieldAutoCompleteView rpView = service.RpView;
            UI.Common.Controls.AutoSuggest.SearchList = rpView.CompleteList.GetStringList() ?? new System.Collections.Generic.List<string>();
            UI.Common.Controls.AutoSuggest.HistoryList = rpView.RecentList.GetStringList() ?? new System.Collections.Generic.List<string>();
            UI.Common.Controls.AutoSuggest.FavoritesList = rpView.FrequentList.GetStringList() ?? new System.Collections.Generic.List<string>();
            this.OpenPopupIfFocused();
        }
        
        private void AddSymbolData (System.Collections.Generic.IList<string> symbols) {
            this.symbolRowContainer.AddData(symbols);
        }
        
        private void SetAutoSuggestSymbolData() {
            if (!DORLABEX.Common.CommonPluginSettings.CurrentSettings.ShowSearchAutoSuggest) {
                return;
            }
            this.focusedSearch = this.symbolSearch;
            this.focusedSearchText = this.focusedSearch.GetText();
            using (var svcParams = new DORLABEX.Base.XLSymbolAutoCompleteParams()) {
                svcParams.Keyword.Set(this.focusedSearchText);
                svcParams.SearchType.Set("ALL");
                this.symbolAutoCompleteService.Init(svcParams, this.SymbolAutoComplete_StatusChanged, null);
            }
        }
        
        private void SymbolAutoComplete_StatusChanged(CU.ShMem.INodeSvcT<DORLABEX.Base.XLSymbolAutoCompleteParamsView, DORLABEX.Base.TSymbolAutoCompleteView> service) {
            if (service.IsError) {
                CU.ShMem.TErrorView error = service.ErrorView;
                MessageBox.Show(error.GetString());
                return;
            }
            DORLABEX.Base.TSymbolAutoCompleteView rpView = service.RpView;
            UI.Common.Controls.AutoSuggest.SearchList = rpView.ServerList.GetStringList() ?? new System.Collections.Generic.List<string>();
            UI.Common.Controls.AutoSuggest.HistoryList = rpView.RecentList.GetStringList() ?? new System.Collections.Generic.List<string>();
            UI.Common.Controls.AutoSuggest.FavoritesList = rpView.FrequentList.GetStringList() ?? new System.Collections.Generic.List<string>();
            this.OpenPopupIfFocused();
        }
        
        private void OpenPopupIfFocused() {
            if(this.focusedSearch != null
            && this.focusedSearch.IsSearchTextBoxFocused()
            && this.focusedSearchText.Equals(this.focusedSearch.GetText())
            && (UI.Common.Controls.AutoSuggest.SearchList.Count != 0
            || UI.Common.Controls.AutoSuggest.HistoryList.Count != 0
            || UI.Common.Controls.AutoSuggest.FavoritesList.Count != 0)) {
                this.focusedSearch.OpenPopup();
            }
        }

        private void FavouritesSideBar_SelectedItemDoubleClick(object sender, UI.Common.Interfaces.SelectedItemEventArgs e) {
            if (sender == this.symbolSideBar) {
                var item = DORLABEX.Base.SymbolListSvc.JoinList(e.SelectedItem.ToArray());
                this.symbolRowContainer.AddData(DORLABEX.Base.SymbolListSvc.ToStringArray(item, 20000));
            }
        }

        private void FavouritesSideBar_Expanded(object sender, RoutedEventArgs e) {
            if (sender == this.symbolSideBar) {
                this.symbolSplitter.IsEnabled = true;
            }
        }

        private void FavouritesSideBar_Collapsed(object sender, RoutedEventArgs e) {
            if (sender == this.symbolSideBar) {
                this.symbolSplitter.IsEnabled = false;
            }
        }

        private void ItemSplitter_MouseEnter(object sender, MouseEventArgs e) {
            Mouse.OverrideCursor = Cursors.SizeWE;
        }

        private void ItemSplitter_MouseLeave(object sender, MouseEventArgs e) {
            Mouse.OverrideCursor = null;
        }

        private void ItemSplitter_DragDelta(object sender, DragDeltaEventArgs e) {
            if (sender == this.symbolSplitter) {
                this.symbolSideBar.ExpandedWidth += e.HorizontalChange;
                if (this.symbolSideBar.ExpandedWidth > this.Width) {
                    this.symbolSideBar.ExpandedWidth = this.Width;
                }
                this.symbolColumnDef.Width = new GridLength(0, GridUnitType.Auto);
            }
            this.UpdateLayout();
        }
        
        private void BtnParameters_Click(object sender, RoutedEventArgs e) {
            BondCurvesParameters.Execute(ref this.parameters, this);
            if (this.Visibility != Visibility.Visible) {
                this.ShowDialog();
            }
        }
        
        private void RetrieveData_Click() {
            if (this.symbolRowContainer.ItemRowList.Count == 0) {
                MessageBox.Show("No symbols found. Please select a symbol to retrieve data.", "No Data", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            
            System.Collections.Generic.IList<string> emptyRows = new System.Collections.Generic.List<string>();
            for (int i = 0; i < this.symbolRowContainer.ItemRowList.Count; i++) {
                if (this.symbolRowContainer.ItemRowList[i].ItemList.Count == 0) {
                     emptyRows.Add($"{this.symbolRowContainer.ItemRowList[i].Name} row = {(i + 1).ToString()}");
                }
            }
            if (emptyRows.Count > 0) {
                MessageBox.Show($"Empty rows found ({string.Join(", ", emptyRows)}). Please select fields for symbols.", "No Data", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            this.UpdateSymbolFFRList();
            this.RetrieveData();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Escape) {
                this.Close();
            }
        }

        private void Window_Closed(object sender, EventArgs e) {
            this.SaveSymbolFolders();
            this.SaveUIState(this.GetUIState());
            this.symbolAutoCompleteService.Deinit();
            this.createSymbolFoldersService.Deinit();
            this.createDefaultParamsService.Deinit();
            this.updateFrequentSymbolsService.Deinit();
            this.updateRecentSymbolsService.Deinit();
        }

        private void UpdateSymbolFFRList() {
                using (var svcParams = new DORLABEX.Base.XLUpdateFrequentSymbolListParams())
                {
                    svcParams.Name.Set(frequentSymbolsFileName);
                    svcParams.Add(this.symbolRowContainer.ItemRowList.GetAllNames().ToArray());
                    this.updateFrequentSymbolsService.Init(svcParams, _ => { }, null);
                }
                using (var svcParams = new DORLABEX.Base.XLUpdateRecentSymbolListParams())
                {
                    svcParams.Name.Set(recentSymbolsFileName);
                    svcParams.Add(this.symbolRowContainer.ItemRowList.GetAllNames().ToArray());
                    this.updateRecentSymbolsService.Init(svcParams, _ => { }, null);
                }
        }
        private void RetrieveData() {
            this.parameters.CurveList.Clear();
            if (this.parameters.CurveFieldsList.Count > 0)
            {
                this.parameters.CurveFieldsList.RemoveRange(0,this.parameters.CurveFieldsList.Count);
            }
            for (int i = 0; i < this.symbolRowContainer.ItemRowList.Count; i++)
            {
                var curveName = this.symbolRowContainer.ItemRowList[i].Name;
                if (curveName.Contains("(All Tenors)")) {
                    curveName = curveName.Replace(" (All Tenors)","");
                }
                parameters.CurveList.Append(curveName);
                var fields = new CU.ShMem.TStringArray();
                fields.AppendRange(symbolRowContainer.ItemRowList[i].ItemList.GetAllNames().ToArray());
                parameters.CurveFieldsList.Append(fields);
            }
            if (this.parameters.Base.ShowNA.Value || this.parameters.Fill.Value == DORLABEX.Base.Enums.EFill.ShowNA) {
                this.parameters.Base.ShowNA.Value = true;
                this.parameters.Fill.Set(DORLABEX.Base.Enums.EFill.None);
            } 
            else {
                this.parameters.Base.ShowNA.Value = false;
            }
            this.retrieveDataCallback();
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/UI.BondCurves;component/bondcurves.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\bondcurves.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.Closed += new System.EventHandler(this.Window_Closed);
            
            #line 4 "..\..\..\bondcurves.xaml"
            this.KeyDown += new System.Windows.Input.KeyEventHandler(this.Window_KeyDown);
            
            #line default
            #line hidden
            return;
            case 2:
            this.symbolColumnDef = ((System.Windows.Controls.ColumnDefinition)(target));
            return;
            case 3:
            this.symbolSideBar = ((UI.Common.Controls.FavouritesSideBar)(target));
            
            #line 55 "..\..\..\bondcurves.xaml"
            this.symbolSideBar.AddHandler(System.Windows.Controls.Expander.ExpandedEvent, new System.Windows.RoutedEventHandler(this.FavouritesSideBar_Expanded));
            
            #line default
            #line hidden
            
            #line 56 "..\..\..\bondcurves.xaml"
            this.symbolSideBar.AddHandler(System.Windows.Controls.Expander.CollapsedEvent, new System.Windows.RoutedEventHandler(this.FavouritesSideBar_Collapsed));
            
            #line default
            #line hidden
            return;
            case 4:
            this.symbolSplitter = ((System.Windows.Controls.GridSplitter)(target));
            
            #line 62 "..\..\..\bondcurves.xaml"
            this.symbolSplitter.MouseEnter += new System.Windows.Input.MouseEventHandler(this.ItemSplitter_MouseEnter);
            
            #line default
            #line hidden
            
            #line 63 "..\..\..\bondcurves.xaml"
            this.symbolSplitter.MouseLeave += new System.Windows.Input.MouseEventHandler(this.ItemSplitter_MouseLeave);
            
            #line default
            #line hidden
            
            #line 64 "..\..\..\bondcurves.xaml"
            this.symbolSplitter.DragDelta += new System.Windows.Controls.Primitives.DragDeltaEventHandler(this.ItemSplitter_DragDelta);
            
            #line default
            #line hidden
            return;
            case 5:
            this.bCurves = ((System.Windows.Controls.Border)(target));
            return;
            case 6:
            this.bSymbolSearch = ((System.Windows.Controls.Border)(target));
            return;
            case 7:
            this.symbolSearch = ((UI.Common.Controls.ItemSearch)(target));
            return;
            case 8:
            this.symbolRowContainer = ((UI.Common.Controls.ItemRowContainer)(target));
            return;
            case 9:
            this.btnParameters = ((System.Windows.Controls.Button)(target));
            
            #line 141 "..\..\..\bondcurves.xaml"
            this.btnParameters.Click += new System.Windows.RoutedEventHandler(this.BtnParameters_Click);
            
            #line default
            #line hidden
            return;
            case 10:
            this.btnRetrieveData = ((UI.Common.Controls.RetrieveButton)(target));
            return;
            }
            this._contentLoaded = true;
        }
        
        #pragma warning disable 1591
    }
}

#pragma warning restore CS1591
