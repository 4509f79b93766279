/*
 * Runs the quote board dialog, where the user builds a list of fields and a list of symbols and
 * then hands them back through the shared parameters object and a callback. The constructors wire
 * up the side bars, containers and search boxes. SetData then reads the saved folders, defaults,
 * frequent and recent lists and panel state through eight read services that are waited on
 * together, and starts an asynchronous category-tree request whose reply feeds the symbol filter
 * dialog. Autocomplete replies arrive through service callbacks that fill the shared AutoSuggest
 * lists. Retrieve records the chosen lists as frequent and recent, checks for overlap and writes
 * them into the parameters, while closing saves folders and panel state and deinitialises the
 * long-lived services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common.Services;
using UI.Common.Controls;
using UI.Common.Data;
using UI.Common.Interfaces;
using UI.Core;
using UI.QuoteBoard.Model;
using DORLABEX.Common;

namespace UI.QuoteBoard
{
    /// <summary>
    /// Interaction logic for QuoteBoard.xaml
    /// </summary>
    public partial class QuoteBoard : Window
    {
        /// <summary>
        /// Given as the Name to both the read and the update symbol list services, so
        /// ReadSideBarData and UpdateSymbolFFRList address the same stored lists; the field list
        /// services are given no name.
        /// </summary>
        public const string FREQUENT_SYMBOL_LIST_FILE = "FrequentCScreenSymbols";
        public const string RECENT_SYMBOL_LIST_FILE = "RecentCScreenSymbols";

        /// <summary>
        /// Each synchronous read waits at most this long; on expiry its results are left empty so
        /// the window still opens.
        /// </summary>
        const int toutMs = 5000; // Timeout while waiting service response

        /// <summary>
        /// FieldFolders and SymbolFolders hold one name/value pair per user folder, with the value
        /// being the folder's comma-joined item names; UIState holds the four panel-state keys
        /// written by SaveUIState; DefaultFields holds names paired with numeric order values.
        /// </summary>
        const string fieldFoldersFileName = "FieldFolders.QB";
        const string symbolFoldersFileName = "SymbolFolders.QB";
        const string uiStateFileName = "UIState.QB";
        const string defaultFieldsFileName = "DefaultFields.QB";

        #region Readonly services

        /// <summary>
        /// Fallback field set: passed to FieldSelection, used by ResetDefaultFields, and put into
        /// fieldContainer by SymbolDataChanged when the Defaults folder is missing or empty.
        /// </summary>
        readonly IList<string> resetDefaultFields = new List<string>() { "Updated", "Structure ID", "Symbol", "MIC", "RIC", "Strategy ID", "Ratio", "Legs", "Ref", "F.Ref", "F.Ref.Date", "X/O", "Style", "FIX/FLT", "Delta", "B Updated",
            "B Contact", "B Size", "Bid", "Offer", "O Size", "O Contact", "O Updated", "Trade Price", "Trade Size", "Trade Time", "Symbol.1", "MIC.1", "RIC.1", "Leg Type.1", "Ratio.1", "Expiry.1", "Strike.1", "Ref.1", "F.Ref.1", 
            "F.Ref.Date.1", "X/O.1", "Style.1", "FIX/FLT.1", "Delta.1", "Symbol.2", "MIC.2", "RIC.2", "Leg Type.2", "Ratio.2", "Expiry.2", "Strike.2", "Ref.2", "F.Ref.2", "F.Ref.Date.2", "X/O.2", "Style.2", "FIX/FLT.2", "Delta.2", "Symbol.3", "MIC.3", 
            "RIC.3", "Leg Type.3", "Ratio.3", "Expiry.3", "Strike.3", "Ref.3", "F.Ref.3", "F.Ref.Date.3", "X/O.3", "Style.3", "FIX/FLT.3", "Delta.3", "Symbol.4", "MIC.4", "RIC.4", "Leg Type.4", "Ratio.4", "Expiry.4", "Strike.4", "Ref.4", "F.Ref.4", 
            "F.Ref.Date.4", "X/O.4", "Style.4", "FIX/FLT.4", "Delta.4" }; // Original default fields
        /// <summary>
        /// The single entry that stands for the whole symbol tree: SearchSymbolCallback checks the
        /// full tree when the container holds exactly this, and SetData and RetrieveData substitute
        /// it when no symbols are given.
        /// </summary>
        readonly IList<string> defaultSymbols = new List<string> { "ALL|" };

        /// <summary>
        /// Long-lived services are restarted through Init on each request and deinitialised only in
        /// Window_Closed.
        /// </summary>
        readonly CScreenCategoryTreeService categoryTreeService = new CScreenCategoryTreeService();
        readonly CScreenFieldAutoCompleteService fieldAutoCompleteService = new CScreenFieldAutoCompleteService();
        readonly SymbolAutoCompleteService symbolAutoCompleteService = new SymbolAutoCompleteService();

        /// <summary>
        /// Each stored file has its own create service, so a folder write and a panel-state write
        /// issued together on close do not share one request.
        /// </summary>
        readonly CreateDefaultParamsService createFieldFoldersService = new CreateDefaultParamsService();
        readonly CreateDefaultParamsService createSymbolFoldersService = new CreateDefaultParamsService();
        readonly CreateDefaultParamsService createDefaultParamsService = new CreateDefaultParamsService();

        readonly CreateDefaultService createDefaultService = new CreateDefaultService();

        /// <summary>
        /// These read services are started and deinitialised within ReadSideBarData alone.
        /// </summary>
        readonly ReadDefaultParamsService readFieldFoldersService = new ReadDefaultParamsService();
        readonly ReadDefaultParamsService readSymbolFoldersService = new ReadDefaultParamsService();
        readonly ReadDefaultParamsService readDefaultParamsService = new ReadDefaultParamsService();

        readonly ReadDefaultService readDefaultFieldsService = new ReadDefaultService();

        /// <summary>
        /// The frequent or recent variant is chosen by the SvcType given to the constructor; the
        /// same pattern holds for the symbol and update services below.
        /// </summary>
        readonly ReadCScreenFieldDFFRListService readFrequentFieldsService = new ReadCScreenFieldDFFRListService(ReadCScreenFieldDFFRListService.SvcType.ReadFrequent);
        readonly ReadCScreenFieldDFFRListService readRecentFieldsService = new ReadCScreenFieldDFFRListService(ReadCScreenFieldDFFRListService.SvcType.ReadRecent);

        readonly ReadSymbolFFRListService readFrequentSymbolsService = new ReadSymbolFFRListService(ReadSymbolFFRListService.SvcType.ReadFrequent);
        readonly ReadSymbolFFRListService readRecentSymbolsService = new ReadSymbolFFRListService(ReadSymbolFFRListService.SvcType.ReadRecent);

        readonly UpdateCScreenFieldDFFRListService updateFrequentFieldsService = new UpdateCScreenFieldDFFRListService(UpdateCScreenFieldDFFRListService.SvcType.UpdateFrequent);
        readonly UpdateCScreenFieldDFFRListService updateRecentFieldsService = new UpdateCScreenFieldDFFRListService(UpdateCScreenFieldDFFRListService.SvcType.UpdateRecent);

        readonly UpdateSymbolFFRListService updateFrequentSymbolsService = new UpdateSymbolFFRListService(UpdateSymbolFFRListService.SvcType.UpdateFrequent);
        readonly UpdateSymbolFFRListService updateRecentSymbolsService = new UpdateSymbolFFRListService(UpdateSymbolFFRListService.SvcType.UpdateRecent);

        #endregion

        /// <summary>
        /// Receives the number of selected fields and returns the cell of an existing request the
        /// result would overlap, or a blank string when none; stays null when the three-argument
        /// constructor is used.
        /// </summary>
        readonly Func<int, string> checkOverlaping;
        /// <summary>
        /// Invoked by RetrieveData only after parameters has been filled with the current fields
        /// and symbols.
        /// </summary>
        readonly Action retrieveDataCallback;

        /// <summary>
        /// Shared with the caller: SetData reads its lists, RetrieveData overwrites them, and
        /// BtnParameters_Click may replace the object through a ref argument.
        /// </summary>
        XLCScreenTableParams parameters;
        /// <summary>
        /// The side bar's "Defaults" category, or null when no such category was loaded;
        /// SetAsDefaultFields and SymbolDataChanged both allow for null.
        /// </summary>
        FavouriteCategoryViewModel folderDefaultFields;
        /// <summary>
        /// True only when all eight side-bar reads replied within toutMs; Window_Closed saves the
        /// folder files only in that case.
        /// </summary>
        bool sideBarDataLoaded;

        /// <summary>
        /// Set by whichever search box last requested autocomplete, together with its text at
        /// request time, so a late reply can be matched against the current text.
        /// </summary>
        ItemSearch focusedSearch = null;
        string focusedSearchText = string.Empty;

        /// <summary>
        /// Null until the category tree reply arrives, which may be after the symbol filter dialog
        /// opens.
        /// </summary>
        ItemDataQB treeData;
        /// <summary>
        /// The symbol filter dialog most recently opened; null until the first one, so an early
        /// tree reply has no dialog to update.
        /// </summary>
        SymbolFilter symbolFilter;

        #region Constructor

        /// <summary>
        /// Controls are loaded and their events wired before the fields are assigned and SetData
        /// runs, because SetData pushes data into those loaded controls and reads parameters.
        /// </summary>
        public QuoteBoard(Window owner, XLCScreenTableParams data, Action callback, Func<int, string> checkingOverlap)
        {
            InitializeComponent();
            
            Owner = owner;
            WindowStartupLocation = Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;

            // Each side bar and its container get their own drag format and the other's, so items
            // can be dragged between a side bar and the matching container.
            fieldSideBar.LoadFavouritesSideBar(ItemType.Field, null, DragDropFormat.FieldSideBar.ToString(), DragDropFormat.FieldContainer.ToString());
            fieldSideBar.SelectedItemDoubleClick += FavouritesSideBar_SelectedItemDoubleClick;
            // The side bar raises SaveDefaults to persist the Defaults folder through
            // SaveDefaultFields.
            fieldSideBar.SaveDefaults += SaveDefaultFields;
            fieldContainer.LoadItemContainer(ItemType.Field, DragDropFormat.FieldContainer.ToString(), DragDropFormat.FieldSideBar.ToString());
            fieldSearch.LoadItemSearch(ItemType.Field, SearchFieldCallback, true, true);
            fieldSearch.AddData += AddFieldData;
            fieldSearch.SetAutoSuggestData += SetAutoSuggestFieldData;

            symbolSideBar.LoadFavouritesSideBar(ItemType.Symbol, null, DragDropFormat.SymbolSideBar.ToString(), DragDropFormat.SymbolContainer.ToString());
            symbolSideBar.SelectedItemDoubleClick += FavouritesSideBar_SelectedItemDoubleClick;
            symbolContainer.LoadItemContainer(ItemType.Symbol, DragDropFormat.SymbolContainer.ToString(), DragDropFormat.SymbolSideBar.ToString());
            symbolContainer.DataChanged += SymbolDataChanged;
            symbolSearch.LoadItemSearch(ItemType.Symbol, SearchSymbolCallback, true, true);
            symbolSearch.AddData += AddSymbolData;
            symbolSearch.SetAutoSuggestData += SetAutoSuggestSymbolData;
            
            // Retrieve clicks go to BtnRetrieveData_Click, which checks the field list before
            // RetrieveData.
            btnRetrieveData.RetrieveClick += BtnRetrieveData_Click;

            this.checkOverlaping = checkingOverlap;
            this.retrieveDataCallback = callback;
            // Must be set before SetData, which dereferences parameters.
            this.parameters = data;

            SetData();
        }

        /// <summary>
        /// Same setup without an overlap check; checkOverlaping stays null, so RetrieveData skips
        /// the check.
        /// </summary>
        public QuoteBoard(Window owner, XLCScreenTableParams data, Action callback)
        {
            InitializeComponent();
            
            Owner = owner;
            WindowStartupLocation = Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;

            fieldSideBar.LoadFavouritesSideBar(ItemType.Field, null, DragDropFormat.FieldSideBar.ToString(), DragDropFormat.FieldContainer.ToString());
            fieldSideBar.SelectedItemDoubleClick += FavouritesSideBar_SelectedItemDoubleClick;
            fieldSideBar.SaveDefaults += SaveDefaultFields;
            fieldContainer.LoadItemContainer(ItemType.Field, DragDropFormat.FieldContainer.ToString(), DragDropFormat.FieldSideBar.ToString());
            fieldSearch.LoadItemSearch(ItemType.Field, SearchFieldCallback, true, true);
            fieldSearch.AddData += AddFieldData;
            fieldSearch.SetAutoSuggestData += SetAutoSuggestFieldData;

            symbolSideBar.LoadFavouritesSideBar(ItemType.Symbol, null, DragDropFormat.SymbolSideBar.ToString(), DragDropFormat.SymbolContainer.ToString());
            symbolSideBar.SelectedItemDoubleClick += FavouritesSideBar_SelectedItemDoubleClick;
            symbolContainer.LoadItemContainer(ItemType.Symbol, DragDropFormat.SymbolContainer.ToString(), DragDropFormat.SymbolSideBar.ToString());
            symbolContainer.DataChanged += SymbolDataChanged;
            symbolSearch.LoadItemSearch(ItemType.Symbol, SearchSymbolCallback, true, true);
            symbolSearch.AddData += AddSymbolData;
            symbolSearch.SetAutoSuggestData += SetAutoSuggestSymbolData;

            btnRetrieveData.RetrieveClick += BtnRetrieveData_Click;

            this.retrieveDataCallback = callback;
            this.parameters = data;
            
            SetData();
        }

        #endregion

        /// <summary>
        /// Fills the side bars and panel state from the stored files, starts the tree request, then
        /// loads the containers from parameters.
        /// </summary>
        public void SetData()
        {
            CoreNameCategoryList fieldCategories = new CoreNameCategoryList();
            CoreNameCategoryList symbolCategories = new CoreNameCategoryList();
            UIStateData uiState = new UIStateData();
            // Blocks for up to toutMs while the eight reads complete; on failure the category
            // lists and uiState stay empty.
            ReadSideBarData(ref fieldCategories, ref symbolCategories, ref uiState);

            fieldSideBar.SetData(fieldCategories);
            symbolSideBar.SetData(symbolCategories);
            // Looked up only after the side bar holds its categories; null if the reads failed and
            // no "Defaults" category was added.
            folderDefaultFields = fieldSideBar.GetCategory("Defaults");

            SetUIState(uiState);
            // Returns at once; the tree reaches treeData later through
            // CScreenCategoryTree_StatusChanged.
            SetCScreenCategoryTree();

            // Set container and search grid data
            if (parameters.FieldList.Count > 0)
            {
                fieldContainer.SetData(parameters.FieldList.GetView().GetStringList());
            }
            // Symbols are set from parameters when there are any; for example, 3 fields and 0
            // symbols fill the symbol container with "ALL|", while 0 fields and 0 symbols leave
            // both containers untouched.
            if (parameters.UnderlyingFilterList.Count > 0)
            {
                symbolContainer.SetData(parameters.UnderlyingFilterList.GetView().GetStringList());
            }
            else if (parameters.FieldList.Count > 0) // Cannot set field and symbol to empty, force using default
            {
                symbolContainer.SetData(defaultSymbols);
            }
        }

        #region SetData

        /// <summary>
        /// Captures the expanded flag and expanded categories of each side bar, for SaveUIState on
        /// close.
        /// </summary>
        UIStateData GetUIState()
        {
            return new UIStateData()
            {
                FieldSideBarUIState = fieldSideBar.GetUIState(),
                SymbolSideBarUIState = symbolSideBar.GetUIState()
            };
        }

        /// <summary>
        /// Applies the saved expansion state read by ReadSideBarData to both side bars.
        /// </summary>
        void SetUIState(UIStateData data)
        {
            fieldSideBar.SetUIState(data.FieldSideBarUIState);
            symbolSideBar.SetUIState(data.SymbolSideBarUIState);
        }

        // Initialize symbol categroy tree on left panel. Only called once when Quote Board launched.
        // Then reuse treeData
        void SetCScreenCategoryTree()
        {
            using (XLCScreenCategoryTreeParams param = new XLCScreenCategoryTreeParams())
            {
                // Requests the tree as a one-off snapshot.
                param.IsSnapshot.Set(true);

                // The using block disposes param once Init returns; the reply is handled in
                // CScreenCategoryTree_StatusChanged.
                categoryTreeService.Init(param, CScreenCategoryTree_StatusChanged);
            }
        }

        /// <summary>
        /// Translates the flat category list into the tree model and passes it to any symbol filter
        /// dialog already open.
        /// </summary>
        void CScreenCategoryTree_StatusChanged(INodeSvcT<XLCScreenCategoryTreeParamsView, TFlatListView<TCScreenCategoryTree, TCScreenCategoryTreeView>> service)
        {
            var list = service.RpView.AsEnumerable();
            treeData = UnderlineTranslator.Translate(list);
            // The tree is initialised once here; SearchSymbolCallback later sets or reinitialises
            // its checked state before each dialog.
            treeData.Initialize();

            // Initialize SymbolFilter for subsequence popup window
            SymbolFilter_SetFilter(treeData);
        }

        #endregion

        #region READ

        // Read UIStateData from .QB file
        UIStateData ReadUIState()
        {
            // Returned unchanged when the read fails or times out, so callers always get a usable
            // object.
            UIStateData uiState = new UIStateData();

            using (var param = new XLReadDefaultParams())
            {
                param.Name.Set(uiStateFileName);

                // Uses its own short-lived service and blocks on WaitForReply rather than relying
                // on the ignored callback.
                using (ReadDefaultParamsService svc = new ReadDefaultParamsService(param, _ => {}))
                {
                    if (svc.IsError)
                    {
                        MessageBox.Show(svc.ErrorView.GetString());
                        return uiState;
                    }

                    if (NodeSvcUtil.WaitForReply(svc.InnerNodeSvc, toutMs))
                    {
                        var view = svc.RpView;
                        if (view.Count > 0)
                        {
                            uiState.FieldSideBarUIState.IsExpanded = view.GetValue("IsFieldSideBarExpanded").GetBool();
                            // The value is the comma-joined list written by SaveUIState; an empty
                            // string splits into one empty entry.
                            uiState.FieldSideBarUIState.ExpandedCategories = view.GetValue("ExpandedFieldCategories").GetString().Split(',');
                            uiState.SymbolSideBarUIState.IsExpanded = view.GetValue("IsSymbolSideBarExpanded").GetBool();
                            uiState.SymbolSideBarUIState.ExpandedCategories = view.GetValue("ExpandedSymbolCategories").GetString().Split(',');
                        }
                    }
                }
            }

            return uiState;
        }

        // Read FieldSideBar.data from from .QB file
        CoreNameCategoryList ReadFieldSideBar()
        {
            // Makes three sequential blocking reads; a category is added only when its read
            // succeeds in time with non-null names, so failed ones are left out rather than added
            // empty.
            CoreNameCategoryList categories = new CoreNameCategoryList();

            // Read Frequent and Recent fields from .QB file
            using (var param = new XLReadFrequentCScreenFieldListParams())
            {
                using (ReadCScreenFieldDFFRListService svc = new ReadCScreenFieldDFFRListService(param, _ => {}))
                {
                    if (svc.IsError)
                    {
                        MessageBox.Show(svc.ErrorView.GetString());
                    }
                    else if (NodeSvcUtil.WaitForReply(svc.InnerNodeSvc, toutMs))
                    {
                        var view = svc.RpView;
                        if (view.Names.NotNull)
                        {
                            categories.Add(new CoreNameCategory("Frequent", view.Names.GetStringList()));
                        }
                    }
                }
            }

            using (var param = new XLReadRecentCScreenFieldListParams())
            {
                using (ReadCScreenFieldDFFRListService svc = new ReadCScreenFieldDFFRListService(param, _ => {}))
                {
                    if (svc.IsError)
                    {
                        MessageBox.Show(svc.ErrorView.GetString());
                    }
                    else if (NodeSvcUtil.WaitForReply(svc.InnerNodeSvc, toutMs))
                    {
                        var view = svc.RpView;
                        if (view.Names.NotNull) 
                        {
                            categories.Add(new CoreNameCategory("Recent", view.Names.GetStringList()));
                        }
                    }
                }
            }

            // Read Default fields from .QB file
            using (var param = new XLReadDefault())
            {
                param.Name.Set(defaultFieldsFileName);

                using (ReadDefaultService svc = new ReadDefaultService(param, _ => { }))
                {
                    if (svc.IsError)
                    {
                        MessageBox.Show(svc.ErrorView.GetString());
                    }
                    else if (NodeSvcUtil.WaitForReply(svc.InnerNodeSvc, toutMs))
                    {
                        var view = svc.RpView;
                        if (view.Names.NotNull)
                        {
                            // Built from the names of the default fields stored by
                            // SaveDefaultFields.
                            categories.Add(new CoreNameCategory("Defaults", view.GetDefaultNames()));
                        }
                    }
                }
            }

            return categories;
        }

        // Read SymbolSideBar.data from from .QB file
        CoreNameCategoryList ReadSymbolSideBar()
        {
            // Same pattern as ReadFieldSideBar, for the frequent and recent symbol lists only.
            CoreNameCategoryList categories = new CoreNameCategoryList();

            // Read Frequent and Recent symbols from .QB file
            using (var param = new XLReadFrequentSymbolListParams())
            {
                using (ReadSymbolFFRListService svc = new ReadSymbolFFRListService(param, _ => { }))
                {
                    if (svc.IsError)
                    {
                        MessageBox.Show(svc.ErrorView.GetString());
                    }
                    else if (NodeSvcUtil.WaitForReply(svc.InnerNodeSvc, toutMs))
                    {
                        var view = svc.RpView;
                        if (view.Names.NotNull)
                        {
                            categories.Add(new CoreNameCategory("Frequent", view.Names.GetStringList()));
                        }
                    }
                }
            }

            using (var param = new XLReadRecentSymbolListParams())
            {
                using (ReadSymbolFFRListService svc = new ReadSymbolFFRListService(param, _ => { }))
                {
                    if (svc.IsError)
                    {
                        MessageBox.Show(svc.ErrorView.GetString());
                    }
                    else if (NodeSvcUtil.WaitForReply(svc.InnerNodeSvc, toutMs))
                    {
                        var view = svc.RpView;
                        if (view.Names.NotNull)
                        {
                            categories.Add(new CoreNameCategory("Recent", view.Names.GetStringList()));
                        }
                    }
                }
            }

            return categories;
        }
        #endregion

        #region READ

        /// <summary>
        /// Read Window Data
        /// 1. Read all .QB file
        /// </summary>
        /// <param name="fieldCategories"></param>
        /// <param name="symbolCategories"></param>
        /// <param name="uiState"></param>
        void ReadSideBarData(ref CoreNameCategoryList fieldCategories, ref CoreNameCategoryList symbolCategories, ref UIStateData uiState)
        {
            #region Read params

            using (XLReadFrequentCScreenFieldListParams param = new XLReadFrequentCScreenFieldListParams())
            {
                readFrequentFieldsService.Init(param);
            }

            using (XLReadRecentCScreenFieldListParams param = new XLReadRecentCScreenFieldListParams())
            {
                readRecentFieldsService.Init(param);
            }

            using (var param = new XLReadDefault())
            {
                param.Name.Set(defaultFieldsFileName);

                readDefaultFieldsService.Init(param);
            }

            using (var param = new XLReadDefaultParams())
            {
                param.Name.Set(fieldFoldersFileName);

                readFieldFoldersService.Init(param);
            }

            using (var param = new XLReadFrequentSymbolListParams())
            {
                param.Name.Set(FREQUENT_SYMBOL_LIST_FILE);

                readFrequentSymbolsService.Init(param);
            }

            using (var param = new XLReadRecentSymbolListParams())
            {
                param.Name.Set(RECENT_SYMBOL_LIST_FILE);

                readRecentSymbolsService.Init(param);
            }

            using (var param = new XLReadDefaultParams())
            {
                param.Name.Set(symbolFoldersFileName);

                readSymbolFoldersService.Init(param);
            }

            using (var param = new XLReadDefaultParams())
            {
                param.Name.Set(uiStateFileName);

                readDefaultParamsService.Init(param);
            }
            #endregion

            // All-or-nothing: if any service fails to reply in time, nothing is filled and
            // sideBarDataLoaded stays false.
            if (NodeSvcUtil.WaitForAll(toutMs,
                    readFieldFoldersService,
                    readSymbolFoldersService,
                    readDefaultParamsService,
                    readDefaultFieldsService,
                    readFrequentFieldsService,
                    readRecentFieldsService,
                    readFrequentSymbolsService,
                    readRecentSymbolsService))
            {
                sideBarDataLoaded = true;
                #region Read field side bar

                var rpView = readFrequentFieldsService.RpView;
                // Categories are added in a fixed order (Frequent, Recent, Defaults, then user
                // folders); a null name list still yields an empty category so the fixed ones
                // always exist after a successful wait.
                fieldCategories.Add(new CoreNameCategory("Frequent", rpView.Names.NotNull ? rpView.GetFrequentNames() : new string[0]));
                
                rpView = readRecentFieldsService.RpView;
                fieldCategories.Add(new CoreNameCategory("Recent", rpView.Names.NotNull ? rpView.GetRecentNames() : new string[0]));

                rpView = readDefaultFieldsService.RpView;
                var names = rpView.Names;
                var values = rpView.Values;
                // An empty category is added when either column is missing, so a "Defaults" folder
                // always exists once the wait succeeds.
                if (names.IsNull || values.IsNull)
                {
                    fieldCategories.Add(new CoreNameCategory("Defaults", Enumerable.Empty<string>()));
                }
                else
                {
                    // Names are sorted by their stored numeric value; for example, names [Bid,
                    // Symbol, Offer] with values [2, 0, 1] give Symbol, Offer, Bid.
                    fieldCategories.Add(new CoreNameCategory("Defaults", Enumerable.Range(0, (int)names.Count)
                            .Select(index => new { Name = names.GetStringAt((uint)index), Value = values.GetScalarAt<long>((uint)index) })
                            .OrderBy(item => item.Value)
                            .Select(item => item.Name)));
                }

                rpView = readFieldFoldersService.RpView;
                // Each stored pair becomes a user folder: the name is the folder title and the
                // value holds its comma-joined items.
                for (uint i = 0; i < rpView.Count; i++)
                {
                    var name = rpView.GetNameAt(i).GetString();
                    var value = rpView.GetValueAt(i).GetString();
                    // An empty value gives an empty folder instead of one blank item, which Split
                    // would otherwise produce.
                    fieldCategories.Add(new CoreNameCategory(name, string.IsNullOrEmpty(value) ? new string[0] : value.Split(',')));
                }

                #endregion

                #region Read symbol side bar

                rpView = readFrequentSymbolsService.RpView;
                symbolCategories.Add(new CoreNameCategory("Frequent", rpView.Names.NotNull ? rpView.GetFrequentNames() : new string[0]));

                rpView = readRecentSymbolsService.RpView;
                symbolCategories.Add(new CoreNameCategory("Recent", rpView.Names.NotNull ? rpView.GetRecentNames() : new string[0]));

                rpView = readSymbolFoldersService.RpView;

                for (uint i = 0; i < rpView.Count; i++)
                {
                    var name = rpView.GetNameAt(i).GetString();
                    var value = rpView.GetValueAt(i).GetString();
                    symbolCategories.Add(new CoreNameCategory(name, string.IsNullOrEmpty(value) ? new string[0] : value.Split(',')));
                }

                #endregion

                #region Read UIState

                // Keys match those written by SaveUIState; with no stored entries uiState keeps
                // its defaults.
                rpView = readDefaultParamsService.RpView;
                if (rpView.Count > 0)
                {
                    uiState.FieldSideBarUIState.IsExpanded = rpView.GetValue("IsFieldSideBarExpanded").GetBool();
                    uiState.FieldSideBarUIState.ExpandedCategories = rpView.GetValue("ExpandedFieldCategories").GetString().Split(',');
                    uiState.SymbolSideBarUIState.IsExpanded = rpView.GetValue("IsSymbolSideBarExpanded").GetBool();
                    uiState.SymbolSideBarUIState.ExpandedCategories = rpView.GetValue("ExpandedSymbolCategories").GetString().Split(',');
                }

                #endregion
            }

            // Runs whether or not the wait succeeded, so each read service is released before
            // SetData continues.
            readFieldFoldersService.Deinit();
            readSymbolFoldersService.Deinit();
            readDefaultParamsService.Deinit();
            readDefaultFieldsService.Deinit();
            readFrequentFieldsService.Deinit();
            readRecentFieldsService.Deinit();
            readFrequentSymbolsService.Deinit();
            readRecentSymbolsService.Deinit();
        }
        #endregion

        #region SAVE
        // Save UIStateData to "UIState.QB" file
        void SaveUIState(UIStateData data)
        {
            // Writes the four keys read back by ReadSideBarData; expanded categories are joined
            // with commas for the later Split.
            using (var param = new XLCreateDefaultParams())
            {
                param.Name.Set(uiStateFileName);
                param.Content.Set("IsFieldSideBarExpanded", data.FieldSideBarUIState.IsExpanded);
                param.Content.Set("ExpandedFieldCategories", string.Join(",", data.FieldSideBarUIState.ExpandedCategories));
                param.Content.Set("IsSymbolSideBarExpanded", data.SymbolSideBarUIState.IsExpanded);
                param.Content.Set("ExpandedSymbolCategories", string.Join(",", data.SymbolSideBarUIState.ExpandedCategories));

                // The write is started with a no-op callback and not awaited; the service is
                // deinitialised in Window_Closed.
                createDefaultParamsService.Init(param, _ => { });
            }
        }

        // Save Fields for Field Folder to "FieldFolders.QB" file when close quoeboard window
        void SaveFieldFolders()
        {
            using (XLCreateDefaultParams param = new XLCreateDefaultParams())
            {
                param.Name.Set(fieldFoldersFileName);

                foreach (var item in fieldSideBar.GetData())
                {
                    // Only editable folders are saved; read-only categories are skipped.
                    if (!item.IsReadOnlyCategory())
                    {
                        // Item names are joined with commas and split on commas when read back, so
                        // names keep their identity only if they contain no comma.
                        param.Content.Set(item.Text, string.Join(",", item.GetItemNames()));
                    }
                }

                createFieldFoldersService.Init(param, _ => { });
            }
        }

        // Save Symbols for Symbols Folder to "SymbolFolders.QB" file when close quoeboard window
        void SaveSymbolFolders()
        {
            using (XLCreateDefaultParams param = new XLCreateDefaultParams())
            {
                param.Name.Set(symbolFoldersFileName);

                foreach (var item in symbolSideBar.GetData())
                {
                    if (!item.IsReadOnlyCategory())
                    {
                        param.Content.Set(item.Text, string.Join(",", item.GetItemNames()));
                    }
                }

                createSymbolFoldersService.Init(param, _ => { });
            }
        }

        // Save fields to "DefaultFields.QB" file
        void SaveDefaultFields(IList<string> fields)
        {
            using (XLCreateDefault param = new XLCreateDefault())
            {
                param.Name.Set(defaultFieldsFileName);
                // Names are added in the order given; ReadSideBarData reads the file back and
                // orders entries by their stored numeric values.
                param.AddRange(fields);
                createDefaultService.Init(param, _ => { });
            }
        }
        #endregion

        #region Search Fields

        // Pop-up a window for add fields
        void SearchFieldCallback(string pattern)
        {
            // Opens the field picker modally, seeded with the current fields, the typed pattern
            // and the fallback list for its reset option.
            FieldSelection fs = new FieldSelection(FieldType.CScreen, fieldContainer.GetData(), null, defaultFieldsFileName, resetDefaultFields, field: pattern);
            fs.Owner = this;
            fs.SetAsDefault += SetAsDefaultFields;
            fs.ResetDefault += ResetDefaultFields;
            fs.ShowDialog();
            // DialogResult is null when the dialog closes without a result, which
            // GetValueOrDefault treats as cancel, so the container changes only on acceptance.
            if (fs.DialogResult.GetValueOrDefault())
            {
                fieldContainer.SetData(fs.GetResult().ToList());
            }
        }

        // After adding fields on fieldSearch window, set those fields as the new defaults
        void SetAsDefaultFields(IList<string> fields)
        {
            // Changes the Defaults folder in the side bar; it is written to the file only when the
            // side bar raises SaveDefaults. Without a Defaults folder there is nothing to change.
            if (folderDefaultFields == null)
            {
                return;
            }
            // The folder's items are replaced wholesale in the given order, with duplicates kept
            // as given.
            folderDefaultFields.FavouriteItems.Clear();
            foreach (var f in fields)
            {
                folderDefaultFields.FavouriteItems.Add(new FavouriteItemViewModel(f, folderDefaultFields));
            }
        }

        // Reset fields based on original settings (const resetDefaultFields) after adding fields on fieldSearch window
        void ResetDefaultFields()
        {
            // Replaces the Defaults folder contents with the fallback field list.
            this.SetAsDefaultFields(resetDefaultFields);
        }

        // Add fields on fieldSearch window
        void AddFieldData(IList<string> fields)
        {
            // Appends to the current field list rather than replacing it.
            fieldContainer.AddData(fields);
        }

        // AutoComplete in search field
        void SetAutoSuggestFieldData()
        {
            // Records which box asked and its text at this moment; OpenPopupIfFocused compares
            // against this snapshot.
            focusedSearch = fieldSearch;
            focusedSearchText = focusedSearch.GetText();

            using (XLCScreenFieldAutoCompleteParams param = new XLCScreenFieldAutoCompleteParams())
            {
                param.Keyword.Set(focusedSearchText);

                // The reply arrives through CScreenFieldAutoComplete_StatusChanged; starting a new
                // request reuses the same service.
                fieldAutoCompleteService.Init(param, CScreenFieldAutoComplete_StatusChanged);
            }
        }

        void CScreenFieldAutoComplete_StatusChanged(INodeSvcT<XLCScreenFieldAutoCompleteParamsView, TFieldAutoCompleteView> service)
        {
            // On error the suggestion lists keep their previous content and no popup opens.
            if (service.IsError)
            {
                TErrorView err = service.ErrorView;
                MessageBox.Show(err.GetString());
                return;
            }

            TFieldAutoCompleteView view = service.RpView;
            // Null lists from the reply become empty lists, so OpenPopupIfFocused can read Count
            // safely.
            AutoSuggest.SearchList = view.CompleteList.GetStringList() ?? new List<string>();
            AutoSuggest.HistoryList = view.RecentList.GetStringList() ?? new List<string>();
            AutoSuggest.FavoritesList = view.FrequentList.GetStringList() ?? new List<string>();

            OpenPopupIfFocused();
        }
        #endregion

        #region Search Symbols

        // Set default field after adding symbols
        void SymbolDataChanged(int size)
        {
            // Once symbols exist but no fields do, fields are filled in so a retrieve has
            // something to request: first from the Defaults folder, else from the fallback list.
            if (symbolContainer.ItemList.Count > 0 && fieldContainer.ItemList.Count == 0)
            {
                var f = folderDefaultFields?.GetItemNames();

                if (f != null && f.Any())
                {
                    fieldContainer.SetData(f.ToList());
                }
                else
                {
                    fieldContainer.SetData(resetDefaultFields);
                }
            }
        }

        void SearchSymbolCallback(string pattern)
        {
            // Stays null when the tree has not arrived; the dialog then gets no checked ids and no
            // tree.
            List<int> underlineIdQueue = null;
            List<string> symbols = symbolContainer.GetData().ToList();

            // "TreeHelper.IsNewGUIFormat" is used for the feature which can transfer old UI to new UI
            // For example: NY-> City
            // For transfering, it shouldn't re-initialize the treeData, the checked items will be lost.
            if (treeData != null)
            {
                // The lone "ALL|" entry marks the whole tree checked; any other list first clears
                // the checks.
                if (symbols.Count == 1 && symbols[0] == "ALL|")
                {
                    treeData.IsChecked = true;
                }
                else
                {
                    treeData.IsChecked = false;
                    // For lists in the format detected by IsNewGUIFormat the tree is reset and no
                    // ids are passed; otherwise the checked ids are worked out from the symbol
                    // names.
                    if (UI.Common.Helpers.TreeHelper.IsNewGUIFormat(symbols))
                    {
                        treeData.Initialize();
                        underlineIdQueue = new List<int>();
                    }
                    else
                    {
                        underlineIdQueue = UnderlineTranslator.GetCheckedUnderlineId(treeData, symbols);
                    }
                }
            }

            // A new dialog is created each time and stored, so a late tree reply is sent to the
            // newest one.
            symbolFilter = new SymbolFilter(underlineIdQueue, symbols, treeData);
            symbolFilter.SetFilter += SymbolFilter_SetFilter;
            symbolFilter.ApplyFilter += SymbolFilter_ApplyFilter;
            // Modal; chosen symbols come back through SymbolFilter_ApplyFilter before ShowDialog
            // returns.
            symbolFilter.ShowDialog();
        }

        /// <summary>
        /// Raised both by the dialog and by the tree reply; the second argument to SetFilterTree
        /// tells the dialog whether a tree is available.
        /// </summary>
        private void SymbolFilter_SetFilter(ItemDataQB treeData)
        {
            if (symbolFilter != null)
            {
                symbolFilter.SetFilterTree(treeData, treeData == null);
            }
        }

        void SymbolFilter_ApplyFilter(List<string> symbols)
        {
            // Replaces the whole symbol list with the dialog's result.
            symbolContainer.SetData(symbols);
        }

        void AddSymbolData(IList<string> symbols)
        {
            // Appends to the current symbols rather than replacing them.
            symbolContainer.AddData(symbols);
        }

        // AutoComplete in search symbol
        void SetAutoSuggestSymbolData()
        {
            // Shares the focus snapshot with field autocomplete, so whichever box requested last
            // owns the popup.
            focusedSearch = symbolSearch;
            focusedSearchText = focusedSearch.GetText();

            using (XLSymbolAutoCompleteParams param = new XLSymbolAutoCompleteParams())
            {
                param.Keyword.Set(focusedSearchText);
                // Searches all symbol types.
                param.SearchType.Set("ALL");

                symbolAutoCompleteService.Init(param, SymbolAutoComplete_StatusChanged);
            }
        }

        void SymbolAutoComplete_StatusChanged(INodeSvcT<XLSymbolAutoCompleteParamsView, TSymbolAutoCompleteView> service)
        {
            if (service.IsError)
            {
                TErrorView err = service.ErrorView;
                MessageBox.Show(err.GetString());
                return;
            }

            TSymbolAutoCompleteView view = service.RpView;

            // Same as the field reply, but the main list comes from ServerList.
            AutoSuggest.SearchList = view.ServerList.GetStringList() ?? new List<string>();
            AutoSuggest.HistoryList = view.RecentList.GetStringList() ?? new List<string>();
            AutoSuggest.FavoritesList = view.FrequentList.GetStringList() ?? new List<string>();

            OpenPopupIfFocused();
        }

        #endregion

        // Open Popup in search box if it's focused
        // The conditional statement is used for preventing PopUp opening when lost focus.
        void OpenPopupIfFocused()
        {
            // Opens only if the requesting box still has focus and its text is unchanged since the
            // request, so a slow reply for old text does not pop up.
            if (focusedSearch != null && focusedSearch.IsSearchTextBoxFocused() && focusedSearchText.Equals(focusedSearch.GetText()))
            {
                // Stays closed when all three lists are empty.
                if (AutoSuggest.SearchList.Count > 0 || AutoSuggest.HistoryList.Count > 0 || AutoSuggest.FavoritesList.Count > 0)
                {
                    focusedSearch.OpenPopup();
                }
            }
        }

        #region Add fields from FavouritesSideBar

        /// <summary>
        /// One handler for both side bars, which are told apart by sender; the double-clicked items
        /// are appended to the matching container.
        /// </summary>
        void FavouritesSideBar_SelectedItemDoubleClick(object sender, SelectedItemEventArgs e)
        {
            if (sender == symbolSideBar)
            {
                symbolContainer.AddData(e.SelectedItem.ToList());
            }
            else if (sender == fieldSideBar)
            {
                fieldContainer.AddData(e.SelectedItem.ToList());
            }
        }

        #endregion

        #region Adjust fieldSideBar width

        /// <summary>
        /// A splitter can be dragged only while its side bar is expanded; Collapsed turns it off
        /// again.
        /// </summary>
        void FavouritesSideBar_Expanded(object sender, RoutedEventArgs e)
        {
            if (sender == symbolSideBar)
            {
                symbolSplitter.IsEnabled = true;
            }
            else if (sender == fieldSideBar)
            {
                fieldSplitter.IsEnabled = true;
            }
        }

        void FavouritesSideBar_Collapsed(object sender, RoutedEventArgs e)
        {
            if (sender == symbolSideBar)
            {
                symbolSplitter.IsEnabled = false;
            }
            else if (sender == fieldSideBar)
            {
                fieldSplitter.IsEnabled = false;
            }
        }

        /// <summary>
        /// Mouse.OverrideCursor affects the whole application, so MouseLeave must reset it to null.
        /// </summary>
        void ItemSplitter_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.SizeWE;
        }

        void ItemSplitter_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// The symbol side bar grows as its splitter moves right and the field side bar grows as
        /// its splitter moves left; both are capped at the window width.
        /// </summary>
        void ItemSplitter_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            if (sender == symbolSplitter)
            {
                symbolSideBar.ExpandedWidth += e.HorizontalChange;
                if (symbolSideBar.ExpandedWidth > Width)
                {
                    symbolSideBar.ExpandedWidth = Width;
                }
                symbolColumnDef.Width = GridLength.Auto;
            }
            else if (sender == fieldSplitter)
            {
                // Subtracted because this side bar widens leftwards; for example, 200 wide with a
                // change of -30 becomes 230.
                fieldSideBar.ExpandedWidth -= e.HorizontalChange;
                if (fieldSideBar.ExpandedWidth > Width)
                {
                    fieldSideBar.ExpandedWidth = Width;
                }
                // An Auto column lets the grid follow the new ExpandedWidth.
                fieldColumnDef.Width = GridLength.Auto;
            }

            // Forces an immediate layout pass so the column resizes during the drag.
            UpdateLayout();
        }

        #endregion

        #region Call QuoteBoardParameters

        void BtnParameters_Click(object sender, RoutedEventArgs e)
        {
            // Passed by ref so the dialog can replace the parameters object the window holds.
            QuoteBoardParameters.Execute(ref parameters, this);
        }

        #endregion

        /// <summary>
        /// An empty field list stops the retrieve, while an empty symbol list is allowed because
        /// RetrieveData substitutes "ALL|".
        /// </summary>
        void BtnRetrieveData_Click()
        {
            if (fieldContainer.ItemList.Count == 0)
            {
                MessageBox.Show("Field list is empty.", "No Data", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // The frequent and recent lists are updated before the overlap check, so they are
            // recorded even when the request is then refused.
            UpdateCScreenFieldDFFRList();
            UpdateSymbolFFRList();

            RetrieveData();
        }

        #region Calle CScreenPod

        void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Closing raises Window_Closed, which saves state and deinitialises the services.
                Close();
            }
        }

        void Window_Closed(object sender, EventArgs e)
        {
            // Folders are saved when the window closes only if the side bars were loaded, and
            // panel state always; the write requests are started before the services are
            // deinitialised.
            if (sideBarDataLoaded)
            {
                SaveFieldFolders();
                SaveSymbolFolders();
            }
            SaveUIState(GetUIState());

            // The long-lived services are released after the save requests above have been
            // started.
            categoryTreeService.Deinit();
            fieldAutoCompleteService.Deinit();
            symbolAutoCompleteService.Deinit();

            createFieldFoldersService.Deinit();
            createSymbolFoldersService.Deinit();
            createDefaultParamsService.Deinit();

            createDefaultService.Deinit();

            updateFrequentFieldsService.Deinit();
            updateRecentFieldsService.Deinit();

            updateFrequentSymbolsService.Deinit();
            updateRecentSymbolsService.Deinit();
        }

        void UpdateCScreenFieldDFFRList()
        {
            // Update frequency fields to .QB file
            using (var param = new XLUpdateFrequentCScreenFieldListParams())
            {
                // The same field list is sent to both the frequent and the recent updates; both
                // writes are started without waiting for a reply.
                param.Add(fieldContainer.GetData().ToArray());

                updateFrequentFieldsService.Init(param, _ => { });
            }

            // Update recent fields to .QB file
            using (var param = new XLUpdateRecentCScreenFieldListParams())
            {
                param.Add(fieldContainer.GetData().ToArray());

                updateRecentFieldsService.Init(param, _ => { });
            }
        }

        void UpdateSymbolFFRList()
        {
            // Update frequency symbols to .QB file
            using (var param = new XLUpdateFrequentSymbolListParams())
            {
                // Uses the same names as the reads in ReadSideBarData.
                param.Name.Set(FREQUENT_SYMBOL_LIST_FILE);
                param.Add(symbolContainer.GetData().ToArray());

                updateFrequentSymbolsService.Init(param, _ => { });
            }

            // Update recent symbols to .QB file
            using (var param = new XLUpdateRecentSymbolListParams())
            {
                param.Name.Set(RECENT_SYMBOL_LIST_FILE);
                param.Add(symbolContainer.GetData().ToArray());

                updateRecentSymbolsService.Init(param, _ => { });
            }
        }

        /// <summary>
        /// Writes the selection into parameters and notifies the caller, unless the overlap check
        /// names a conflicting cell.
        /// </summary>
        void RetrieveData()
        {
            string overlappingCell = string.Empty;
            if (checkOverlaping != null)
            {
                // The check is given only the field count; a null or blank answer means no
                // overlap.
                overlappingCell = checkOverlaping.Invoke(fieldContainer.GetData().Count());
            }

            if (string.IsNullOrWhiteSpace(overlappingCell))
            {
                parameters.UnderlyingFilterList.Clear();
                // An empty symbol list is stored as "ALL|".
                if (symbolContainer.ItemList.Count == 0)
                {
                    parameters.UnderlyingFilterList.AppendRange(defaultSymbols);
                }
                else
                {
                    parameters.UnderlyingFilterList.AppendRange(symbolContainer.GetData());
                }

                parameters.FieldList.Clear();
                parameters.FieldList.AppendRange(fieldContainer.GetData());

                // The caller reads the updated lists from the object it shares through parameters.
                retrieveDataCallback.Invoke();
            }
            else
            {
                // The returned cell reference is shown and nothing in parameters is changed.
                MessageBox.Show("Result of this Quote Board request might overlap with existing " +
                    "\nQuote Board request defined in cell " + overlappingCell +
                    ".\nResults from both Quote Board requests have to be " +
                    "\nside-by-side (in different columns).", "Quote Board overlap", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
        #endregion
    }
}
