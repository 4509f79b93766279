/*
 * Lets the user assemble a list of fields and a list of symbols in this window, then hands both
 * back through the parameters object and a callback. The constructor wires the two favourites side
 * bars, item containers and search boxes, and then SetData does the loading. SetData reads the
 * stored side-bar categories and expanded state in one batched wait and seeds the containers from
 * the incoming parameters. Suggestions arrive asynchronously and open a popup only if the
 * requesting search box still matches. Retrieving validates both lists, records them as frequent
 * and recent, and fills the parameters; closing saves folders and side-bar state and releases the
 * long-lived services.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common.Services;
using UI.BondAnalytics.Model;
using UI.Common.Controls;
using UI.Common.Data;
using UI.Common.Interfaces;
using UI.Core;

namespace UI.BondAnalytics
{
    public partial class BondAnalytics
    {
        /// <summary>
        /// Timeout in milliseconds for every blocking wait on a service reply. A read that does not
        /// answer in time is not reported to the user; it simply leaves its data out.
        /// </summary>
        private const int toutMs = 5000;
        /// <summary>
        /// Storage names for persisted data: user field folders, user symbol folders, side-bar UI
        /// state and the ordered default field list. The same name must be used for writing and for
        /// reading back.
        /// </summary>
        private const string fieldFoldersFileName = "FieldFolders.IPA";
        private const string symbolFoldersFileName = "SymbolFolders.IPA";
        public const string FREQUENT_SYMBOL_LIST_FILE = "FrequentIPASymbols";
        public const string RECENT_SYMBOL_LIST_FILE = "RecentIPASymbols";
        private const string uiStateFileName = "UIState.IPA";
        private const string defaultFieldsFileName = "DefaultFields.IPA";
        /// <summary>
        /// The field side bar's "Defaults" category, looked up in SetData. It is the source of
        /// default fields when the first symbol arrives and the target of set-as-default and reset.
        /// Every use of it guards against null.
        /// </summary>
        private FavouriteCategoryViewModel folderDefaultFields;
        /// <summary>
        /// Set only when all eight batched reads in ReadSideBarData reply in time. Window_Closed
        /// saves the user folders only when this is true, so a load that timed out does not lead to
        /// saving the side bars' incomplete folder set.
        /// </summary>
        private bool sideBarDataLoaded;
        /// <summary>
        /// Built-in field list. It is used by Reset Default in the field selection dialog, and it
        /// fills the field container when the first symbol is added and no stored defaults exist.
        /// </summary>
        private readonly IList<string> resetDefaultFields =
            new List<string>()
            {
                "Identifier",
                "Price",
                "Position Quantity",
                "Accrued Interest",
                "Accrued Days",
                "Principal",
                "Total Accrued Interest",
                "Total Money"
            };
        /// <summary>
        /// Snapshot of which search box asked for suggestions and what its text was at that moment.
        /// OpenPopupIfFocused compares the reply against this snapshot so that answers to stale
        /// requests are not shown.
        /// </summary>
        private string focusedSearchText = string.Empty;
        private ItemSearch focusedSearch;
        /// <summary>
        /// Long-lived service instances. Each is reused by calling Init with new parameters and is
        /// released with Deinit: the read services at the end of ReadSideBarData, all the others in
        /// Window_Closed.
        /// </summary>
        private readonly IPAFieldAutoCompleteService fieldAutoCompleteService = new IPAFieldAutoCompleteService();
        private readonly SymbolAutoCompleteService symbolAutoCompleteService = new SymbolAutoCompleteService();
        /// <summary>
        /// Field folders, symbol folders and UI state each use a separate instance, so the three
        /// saves in Window_Closed go through their own service objects.
        /// </summary>
        private readonly CreateDefaultParamsService createFieldFoldersService = new CreateDefaultParamsService();
        private readonly CreateDefaultParamsService createSymbolFoldersService = new CreateDefaultParamsService();
        private readonly CreateDefaultParamsService createDefaultParamsService = new CreateDefaultParamsService();
        private readonly CreateDefaultService createDefaultService = new CreateDefaultService();
        private readonly ReadDefaultParamsService readFieldFoldersService = new ReadDefaultParamsService();
        private readonly ReadDefaultParamsService readSymbolFoldersService = new ReadDefaultParamsService();
        private readonly ReadDefaultParamsService readDefaultParamsService = new ReadDefaultParamsService();
        private readonly ReadDefaultService readDefaultFieldsService = new ReadDefaultService();
        /// <summary>
        /// The SvcType argument picks which of the two stored lists, frequent or recent, the
        /// instance reads or updates.
        /// </summary>
        private readonly ReadIPAFieldDFFRListService readFrequentFieldsService =
            new ReadIPAFieldDFFRListService(ReadIPAFieldDFFRListService.SvcType.ReadFrequent);
        private readonly ReadIPAFieldDFFRListService readRecentFieldsService =
            new ReadIPAFieldDFFRListService(ReadIPAFieldDFFRListService.SvcType.ReadRecent);
        private readonly ReadSymbolFFRListService readFrequentSymbolsService =
            new ReadSymbolFFRListService(ReadSymbolFFRListService.SvcType.ReadFrequent);
        private readonly ReadSymbolFFRListService readRecentSymbolsService =
            new ReadSymbolFFRListService(ReadSymbolFFRListService.SvcType.ReadRecent);
        private readonly UpdateIPAFieldDFFRListService updateFrequentFieldsService =
            new UpdateIPAFieldDFFRListService(UpdateIPAFieldDFFRListService.SvcType.UpdateFrequent);
        private readonly UpdateIPAFieldDFFRListService updateRecentFieldsService =
            new UpdateIPAFieldDFFRListService(UpdateIPAFieldDFFRListService.SvcType.UpdateRecent);
        private readonly UpdateSymbolFFRListService updateFrequentSymbolsService =
            new UpdateSymbolFFRListService(UpdateSymbolFFRListService.SvcType.UpdateFrequent);
        private readonly UpdateSymbolFFRListService updateRecentSymbolsService =
            new UpdateSymbolFFRListService(UpdateSymbolFFRListService.SvcType.UpdateRecent);
        /// <summary>
        /// Invoked by RetrieveData after the parameters are filled in. The results travel back only
        /// through the parameters object, which RetrieveData overwrites just before the call.
        /// </summary>
        private readonly Action retrieveDataCallback;
        /// <summary>
        /// Not readonly because BondAnalyticsParameters.Execute takes it by ref and may replace the
        /// object.
        /// </summary>
        private XLIPATableParams parameters;

        /// <summary>
        /// Wires all controls and stores the callback and data before calling SetData last, because
        /// SetData reads this.parameters and relies on the symbol collection handler already being
        /// attached.
        /// </summary>
        public BondAnalytics(System.Windows.Window owner, XLIPATableParams data, Action callback)
        {
            InitializeComponent();

            Owner = owner;
            // Centres on the owner when one is given, otherwise on the screen.
            WindowStartupLocation = Owner == null
                                        ? System.Windows.WindowStartupLocation.CenterScreen
                                        : System.Windows.WindowStartupLocation.CenterOwner;

            // Each side bar and container receives its own drag-drop format and its partner's.
            // This pairs the field side bar with the field container and the symbol side bar with
            // the symbol container.
            fieldSideBar.LoadFavouritesSideBar(ItemType.Field, null, DragDropFormat.FieldSideBar.ToString(),
                                             DragDropFormat.FieldContainer.ToString());
            // Both side bars share this handler, which tells them apart by reference comparison of
            // the sender.
            fieldSideBar.SelectedItemDoubleClick += FavouritesSideBar_SelectedItemDoubleClick;
            // Persists the field list the side bar hands over as the stored default fields.
            fieldSideBar.SaveDefaults += SaveDefaultFields;

            fieldContainer.LoadItemContainer(ItemType.Field, DragDropFormat.FieldContainer.ToString(),
                                          DragDropFormat.FieldSideBar.ToString(), false, false, false);
            // SearchFieldCallback opens the full field dialog, AddData appends typed fields
            // directly, and SetAutoSuggestData starts an asynchronous suggestion request.
            fieldSearch.LoadItemSearch(ItemType.Field, SearchFieldCallback, true, true, false);
            fieldSearch.AddData += AddFieldData;
            fieldSearch.SetAutoSuggestData += SetAutoSuggestFieldData;

            symbolSideBar.LoadFavouritesSideBar(ItemType.Symbol, null,
                                             DragDropFormat.SymbolSideBar.ToString(),
                                             DragDropFormat.SymbolContainer.ToString());
            symbolSideBar.SelectedItemDoubleClick += FavouritesSideBar_SelectedItemDoubleClick;

            symbolContainerBA.LoadItemContainerBA(DragDropFormat.SymbolContainer.ToString(),
                                                  DragDropFormat.SymbolSideBar.ToString());
            // Lets the symbol list drive automatic filling and clearing of the field list. The
            // handler is detached again in Window_Closed.
            symbolContainerBA.ItemList.CollectionChanged += SymbolDataChanged;

            symbolSearch.LoadItemSearch(ItemType.Symbol, SearchSymbolCallback, true, false, false);
            symbolSearch.AddData += AddSymbolData;
            symbolSearch.SetAutoSuggestData += SetAutoSuggestSymbolData;

            // Calculation starts switched on. The Checked and Unchecked handlers pass the state on
            // to the symbol container.
            cbCalculate.IsChecked = true;

            btnRetrieveData.RetrieveClick += BtnRetrieveData_Click;

            this.retrieveDataCallback = callback;
            this.parameters = data;

            // Runs last, once the callback and parameters are stored.
            SetData();
        }

        /// <summary>
        /// Reads stored categories and UI state, fills both side bars, and captures the Defaults
        /// category. The UI state is applied only after the categories exist. The containers are
        /// then seeded from the incoming parameters, skipping any list that is null or empty.
        /// </summary>
        public void SetData()
        {
            CoreNameCategoryList fieldCategories = new CoreNameCategoryList();
            CoreNameCategoryList symbolCategories = new CoreNameCategoryList();
            UIStateData uiState = new UIStateData();

            ReadSideBarData(ref fieldCategories, ref symbolCategories, ref uiState);

            fieldSideBar.SetData(fieldCategories);
            symbolSideBar.SetData(symbolCategories);

            folderDefaultFields = fieldSideBar.GetCategory("Defaults");

            SetUIState(uiState);

            // Fields are added before symbols. The symbol handler loads default fields only when
            // the field container is empty, so incoming fields are kept. For example, 0 incoming
            // fields and 1 incoming symbol leads to the handler seeing 1 symbol and 0 fields, so
            // the defaults are loaded.
            if (this.parameters.FieldList != null && this.parameters.FieldList.Count > 0)
                fieldContainer.AddData(this.parameters.FieldList.GetView().GetStringList());
            if (this.parameters.SymbolList != null && this.parameters.SymbolList.Count > 0)
                symbolContainerBA.AddFullDefinitionData(this.parameters.SymbolList.GetView().GetStringList());
            // The header order is applied after the symbols are in the container.
            if (this.parameters.IPAHeaderOrder != null && this.parameters.IPAHeaderOrder.Count > 0)
                symbolContainerBA.HeaderColumnOrder = this.parameters.IPAHeaderOrder.GetView().GetStringList();
        }

        /// <summary>
        /// Snapshot of both side bars' state, which Window_Closed passes to SaveUIState.
        /// </summary>
        private UIStateData GetUIState()
        {
            return new UIStateData
                       {
                           FieldSideBarUIState = this.fieldSideBar.GetUIState(),
                           SymbolSideBarUIState = this.symbolSideBar.GetUIState()
                       };
        }

        private void SetUIState(UIStateData data)
        {
            this.fieldSideBar.SetUIState(data.FieldSideBarUIState);
            this.symbolSideBar.SetUIState(data.SymbolSideBarUIState);
        }

        /// <summary>
        /// Synchronous single read of the UI state record. It returns a default UIStateData after
        /// showing the error, on timeout, or when the record is empty. The keys and comma format
        /// match those written by SaveUIState. For example, "Frequent,Recent" splits to two names;
        /// an empty string splits to one empty name.
        /// </summary>
        private UIStateData ReadUIState()
        {
            UIStateData result = new UIStateData();

            using (XLReadDefaultParams par = new XLReadDefaultParams())
            {
                par.Name.Set(uiStateFileName);

                // The status callback does nothing. The reply is obtained by blocking in
                // WaitForReply, and the using block disposes the service afterwards.
                using (ReadDefaultParamsService svc = new ReadDefaultParamsService(par, service => { }))
                {
                    if (svc.IsError)
                    {
                        System.Windows.MessageBox.Show(svc.ErrorView.GetString());
                        return result;
                    }
                    if (NodeSvcUtil.WaitForReply(svc.InnerNodeSvc, toutMs))
                    {
                        TVarRecordView rpView = svc.RpView;
                        if (rpView.Count > 0)
                        {
                            result.FieldSideBarUIState.IsExpanded =
                                rpView.GetValue("IsFieldSideBarExpanded").GetBool();
                            result.FieldSideBarUIState.ExpandedCategories =
                                rpView.GetValue("ExpandedFieldCategories").GetString().Split(new[] { ',' });
                            result.SymbolSideBarUIState.IsExpanded =
                                rpView.GetValue("IsSymbolSideBarExpanded").GetBool();
                            result.SymbolSideBarUIState.ExpandedCategories =
                                rpView.GetValue("ExpandedSymbolCategories").GetString().Split(new[] { ',' });
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Runs three sequential synchronous reads, each with its own timeout, so the worst case is
        /// 3 × 5000 = 15000 ms. A category is added only when its reply has names, so the result
        /// holds 0 to 3 categories, in the order Frequent, Recent, Defaults. User folders are not
        /// included.
        /// </summary>
        private CoreNameCategoryList ReadFieldSideBar()
        {
            CoreNameCategoryList result = new CoreNameCategoryList();

            using (XLReadFrequentIPAFieldListParams par = new XLReadFrequentIPAFieldListParams())
            {
                using (ReadIPAFieldDFFRListService svc = new ReadIPAFieldDFFRListService(par, s => { }))
                {
                    if (svc.IsError)
                    {
                        System.Windows.MessageBox.Show(svc.ErrorView.GetString());
                    }
                    else if (NodeSvcUtil.WaitForReply(svc.InnerNodeSvc, toutMs))
                    {
                        TVarRecordView rpView = svc.RpView;
                        if (rpView.Names.NotNull)
                            result.Add(new CoreNameCategory("Frequent", rpView.Names.GetStringList()));
                    }
                }
            }

            using (XLReadRecentIPAFieldListParams par = new XLReadRecentIPAFieldListParams())
            {
                using (ReadIPAFieldDFFRListService svc = new ReadIPAFieldDFFRListService(par, s => { }))
                {
                    if (svc.IsError)
                    {
                        System.Windows.MessageBox.Show(svc.ErrorView.GetString());
                    }
                    else if (NodeSvcUtil.WaitForReply(svc.InnerNodeSvc, toutMs))
                    {
                        TVarRecordView rpView = svc.RpView;
                        if (rpView.Names.NotNull)
                            result.Add(new CoreNameCategory("Recent", rpView.Names.GetStringList()));
                    }
                }
            }

            using (XLReadDefault par = new XLReadDefault())
            {
                par.Name.Set(defaultFieldsFileName);

                // Defaults come from the default-fields store, and their names are obtained
                // through GetDefaultNames rather than read as a plain list.
                using (ReadDefaultService svc = new ReadDefaultService(par, s => { }))
                {
                    if (svc.IsError)
                    {
                        System.Windows.MessageBox.Show(svc.ErrorView.GetString());
                    }
                    else if (NodeSvcUtil.WaitForReply(svc.InnerNodeSvc, toutMs))
                    {
                        TVarRecordView rpView = svc.RpView;
                        if (rpView.Names.NotNull)
                            result.Add(new CoreNameCategory("Defaults", rpView.GetDefaultNames()));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Symbol counterpart of ReadFieldSideBar, with two sequential reads and a worst case of
        /// 10000 ms. It produces at most Frequent and Recent.
        /// </summary>
        private CoreNameCategoryList ReadSymbolSideBar()
        {
            CoreNameCategoryList result = new CoreNameCategoryList();

            using (XLReadFrequentSymbolListParams par = new XLReadFrequentSymbolListParams())
            {
                using (ReadSymbolFFRListService svc = new ReadSymbolFFRListService(par, s => { }))
                {
                    if (svc.IsError)
                    {
                        System.Windows.MessageBox.Show(svc.ErrorView.GetString());
                    }
                    else if (NodeSvcUtil.WaitForReply(svc.InnerNodeSvc, toutMs))
                    {
                        TVarRecordView rpView = svc.RpView;
                        if (rpView.Names.NotNull)
                            result.Add(new CoreNameCategory("Frequent", rpView.Names.GetStringList()));
                    }
                }
            }

            using (XLReadRecentSymbolListParams par = new XLReadRecentSymbolListParams())
            {
                using (ReadSymbolFFRListService svc = new ReadSymbolFFRListService(par, s => { }))
                {
                    if (svc.IsError)
                    {
                        System.Windows.MessageBox.Show(svc.ErrorView.GetString());
                    }
                    else if (NodeSvcUtil.WaitForReply(svc.InnerNodeSvc, toutMs))
                    {
                        TVarRecordView rpView = svc.RpView;
                        if (rpView.Names.NotNull)
                            result.Add(new CoreNameCategory("Recent", rpView.Names.GetStringList()));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Starts all eight reads first and then waits for them together under a single toutMs, so
        /// the total delay is bounded by one timeout rather than the sum. Results are added to the
        /// caller's lists in place. If any read misses the timeout, nothing is added and
        /// sideBarDataLoaded stays false.
        /// </summary>
        private void ReadSideBarData(ref CoreNameCategoryList fieldCategories, ref CoreNameCategoryList symbolCategories,
                                     ref UIStateData uiState)
        {
            // Each parameter object is disposed as soon as Init returns. The replies are read
            // afterwards from the services' RpView, not from the parameters.
            using (XLReadFrequentIPAFieldListParams param = new XLReadFrequentIPAFieldListParams())
            {
                this.readFrequentFieldsService.Init(param);
            }
            using (XLReadRecentIPAFieldListParams param = new XLReadRecentIPAFieldListParams())
            {
                this.readRecentFieldsService.Init(param);
            }
            using (XLReadDefault param = new XLReadDefault())
            {
                param.Name.Set(defaultFieldsFileName);
                this.readDefaultFieldsService.Init(param);
            }
            using (XLReadDefaultParams param = new XLReadDefaultParams())
            {
                param.Name.Set(fieldFoldersFileName);
                this.readFieldFoldersService.Init(param);
            }
            using (XLReadFrequentSymbolListParams par = new XLReadFrequentSymbolListParams())
            {
                par.Name.Set(FREQUENT_SYMBOL_LIST_FILE);
                readFrequentSymbolsService.Init(par);
            }
            using (XLReadRecentSymbolListParams par = new XLReadRecentSymbolListParams())
            {
                par.Name.Set(RECENT_SYMBOL_LIST_FILE);
                readRecentSymbolsService.Init(par);
            }
            using (XLReadDefaultParams param = new XLReadDefaultParams())
            {
                param.Name.Set(symbolFoldersFileName);
                readSymbolFoldersService.Init(param);
            }
            using (XLReadDefaultParams param = new XLReadDefaultParams())
            {
                param.Name.Set(uiStateFileName);
                readDefaultParamsService.Init(param);
            }

            // The eight services listed here are exactly the ones initialised above, and all eight
            // are deinitialised below whatever the outcome.
            if (NodeSvcUtil.WaitForAll(toutMs,
                                       this.readFieldFoldersService,
                                       this.readSymbolFoldersService,
                                       this.readDefaultParamsService,
                                       this.readDefaultFieldsService,
                                       this.readFrequentFieldsService, this.readRecentFieldsService,
                                       readFrequentSymbolsService, readRecentSymbolsService))
            {
                this.sideBarDataLoaded = true;
                TVarRecordView rpView;

                rpView = this.readFrequentFieldsService.RpView;
                // Frequent and Recent are always added, empty when the reply has no names.
                // Together with Defaults this means that, after a successful load, the categories
                // start Frequent, Recent, Defaults, followed by the user folders. SetData depends
                // on "Defaults" being present.
                fieldCategories.Add(new CoreNameCategory("Frequent", rpView.Names.NotNull
                                                                         ? rpView.GetFrequentNames()
                                                                         : new string[0]));

                rpView = readRecentFieldsService.RpView;
                fieldCategories.Add(new CoreNameCategory("Recent", rpView.Names.NotNull
                                                                       ? rpView.GetRecentNames()
                                                                       : new string[0]));

                // Default names come back in sorted name order, each with a long value, and are
                // listed in ascending value order. For example, names [Accrued Days, Price, Total
                // Money] with values [3, 1, 2] give Price, Total Money, Accrued Days. OrderBy is
                // stable, so equal values keep name order.
                rpView = this.readDefaultFieldsService.RpView;
                TSortedStringArrayView names = rpView.Names;
                TVarArrayView values = rpView.Values;
                if (names.IsNull || values.IsNull)
                    fieldCategories.Add(new CoreNameCategory("Defaults", Enumerable.Empty<string>()));
                else
                    fieldCategories.Add(new CoreNameCategory("Defaults",
                                                             Enumerable.Range(0, (int)names.Count)
                                                                       .Select(index => new
                                                                           {
                                                                               Name = names.GetStringAt((uint)index),
                                                                               Value = values.GetScalarAt<long>((uint)index)
                                                                           })
                                                                       .OrderBy(item => item.Value)
                                                                       .Select(item => item.Name)));

                // Each name/value pair is one user folder: the folder title and its comma-joined
                // items, as written by SaveFieldFolders. "Price,Yield" becomes two items. An empty
                // value gives an empty folder instead of one blank item.
                rpView = readFieldFoldersService.RpView;
                for (uint i = 0; i < rpView.Count; i++)
                {
                    string name = rpView.GetNameAt(i).GetString();
                    string value = rpView.GetValueAt(i).GetString();

                    fieldCategories.Add(new CoreNameCategory(name,
                        string.IsNullOrEmpty(value) ? new string[0] : value.Split(new[] { ',' })));
                }

                // Symbol side bar: Frequent, Recent, then user folders, with no Defaults category.
                rpView = readFrequentSymbolsService.RpView;
                symbolCategories.Add(new CoreNameCategory("Frequent",
                    rpView.Names.NotNull ? rpView.GetFrequentNames() : new string[0]));

                rpView = readRecentSymbolsService.RpView;
                symbolCategories.Add(new CoreNameCategory("Recent",
                    rpView.Names.NotNull ? rpView.GetRecentNames() : new string[0]));

                rpView = readSymbolFoldersService.RpView;
                for (uint i = 0; i < rpView.Count; i++)
                {
                    string name = rpView.GetNameAt(i).GetString();
                    string value = rpView.GetValueAt(i).GetString();

                    symbolCategories.Add(new CoreNameCategory(name,
                        string.IsNullOrEmpty(value) ? new string[0] : value.Split(new[] { ',' })));
                }

                // When the UI state record is empty, uiState keeps its defaults.
                rpView = this.readDefaultParamsService.RpView;
                if (rpView.Count > 0)
                {
                    uiState.FieldSideBarUIState.IsExpanded = rpView.GetValue("IsFieldSideBarExpanded").GetBool();
                    uiState.FieldSideBarUIState.ExpandedCategories = rpView.GetValue("ExpandedFieldCategories").GetString()
                        .Split(new[] { ',' });
                    uiState.SymbolSideBarUIState.IsExpanded = rpView.GetValue("IsSymbolSideBarExpanded").GetBool();
                    uiState.SymbolSideBarUIState.ExpandedCategories = rpView.GetValue("ExpandedSymbolCategories").GetString()
                        .Split(new[] { ',' });
                }
            }

            // Runs after success and after a timeout alike, releasing all eight read services.
            this.readFieldFoldersService.Deinit();
            this.readSymbolFoldersService.Deinit();
            this.readDefaultParamsService.Deinit();
            this.readDefaultFieldsService.Deinit();
            this.readFrequentFieldsService.Deinit();
            this.readRecentFieldsService.Deinit();
            this.readFrequentSymbolsService.Deinit();
            this.readRecentSymbolsService.Deinit();
        }

        /// <summary>
        /// Writes the four keys that ReadSideBarData and ReadUIState parse back, with category
        /// lists comma-joined, so key names and separator must stay in step with them. The status
        /// callback is empty and nothing waits for the reply.
        /// </summary>
        private void SaveUIState(UIStateData data)
        {
            using (XLCreateDefaultParams par = new XLCreateDefaultParams())
            {
                par.Name.Set(uiStateFileName);

                par.Content.Set("IsFieldSideBarExpanded", data.FieldSideBarUIState.IsExpanded);
                par.Content.Set("ExpandedFieldCategories", string.Join(",", data.FieldSideBarUIState.ExpandedCategories));
                par.Content.Set("IsSymbolSideBarExpanded", data.SymbolSideBarUIState.IsExpanded);
                par.Content.Set("ExpandedSymbolCategories", string.Join(",", data.SymbolSideBarUIState.ExpandedCategories));

                this.createDefaultParamsService.Init(par, service => { });
            }
        }

        /// <summary>
        /// Categories reported as read-only are skipped. Each remaining category becomes one entry,
        /// its text mapped to its comma-joined item names, which ReadSideBarData turns back into a
        /// folder. The write is not awaited.
        /// </summary>
        private void SaveFieldFolders()
        {
            using (XLCreateDefaultParams par = new XLCreateDefaultParams())
            {
                par.Name.Set(fieldFoldersFileName);
                foreach (FavouriteCategoryViewModel category in this.fieldSideBar.GetData())
                {
                    if (category.IsReadOnlyCategory()) continue;

                    par.Content.Set(category.Text, string.Join(",", category.GetItemNames()));
                }

                this.createFieldFoldersService.Init(par, service => { });
            }
        }

        /// <summary>
        /// Symbol counterpart of SaveFieldFolders, using the symbol folders store.
        /// </summary>
        private void SaveSymbolFolders()
        {
            using (XLCreateDefaultParams par = new XLCreateDefaultParams())
            {
                par.Name.Set(symbolFoldersFileName);
                foreach (FavouriteCategoryViewModel category in this.symbolSideBar.GetData())
                {
                    if (category.IsReadOnlyCategory()) continue;

                    par.Content.Set(category.Text, string.Join(",", category.GetItemNames()));
                }

                this.createSymbolFoldersService.Init(par, service => { });
            }
        }

        /// <summary>
        /// Stores the given fields, in the order given, under defaultFieldsFileName. Nothing waits
        /// for the reply.
        /// </summary>
        private void SaveDefaultFields(IList<string> fields)
        {
            using (XLCreateDefault par = new XLCreateDefault())
            {
                par.Name.Set(defaultFieldsFileName);
                par.AddRange(fields);

                this.createDefaultService.Init(par, service => { });
            }
        }

        /// <summary>
        /// Opens the field selection dialog with the current fields and the typed pattern.
        /// Set/reset default events from the dialog update the Defaults folder immediately, even if
        /// the dialog is later cancelled. Only on OK is the container replaced wholesale, so fields
        /// deselected in the dialog are removed.
        /// </summary>
        private void SearchFieldCallback(string pattern)
        {
            FieldSelection selection =
                new FieldSelection(FieldType.BondAnalytics, fieldContainer.GetData(), null, defaultFieldsFileName,
                                   resetDefaultFields, false, false, false, false, false, false, null, pattern,
                                   false, false)
                {
                    Owner = this
                };

            selection.SetAsDefault += SetAsDefaultFields;
            selection.ResetDefault += ResetDefaultFields;

            selection.ShowDialog();
            // DialogResult is a nullable bool. Comparing to true treats both cancel and a close
            // without a result as "no change".
            if (selection.DialogResult == true)
                fieldContainer.SetData(selection.GetResult().ToList());
        }

        /// <summary>
        /// Replaces the items of the side bar's Defaults folder with the given fields, in order. It
        /// does nothing when no Defaults folder was found. This method itself writes nothing to
        /// storage.
        /// </summary>
        private void SetAsDefaultFields(IList<string> fields)
        {
            if (folderDefaultFields == null)
                return;

            folderDefaultFields.FavouriteItems.Clear();

            foreach (string field in fields)
                folderDefaultFields.FavouriteItems.Add(new FavouriteItemViewModel(field, folderDefaultFields));
        }

        /// <summary>
        /// Puts the eight built-in fields back into the Defaults folder.
        /// </summary>
        private void ResetDefaultFields()
        {
            SetAsDefaultFields(this.resetDefaultFields);
        }

        /// <summary>
        /// Appends to the current fields rather than replacing them.
        /// </summary>
        private void AddFieldData(IList<string> fields)
        {
            fieldContainer.AddData(fields);
        }

        /// <summary>
        /// Records which box asked and its current text, then starts an asynchronous request on the
        /// shared service. The reply arrives in IPAFieldAutoComplete_StatusChanged.
        /// </summary>
        private void SetAutoSuggestFieldData()
        {
            focusedSearch = fieldSearch;
            focusedSearchText = focusedSearch.GetText();

            using (XLIPAFieldAutoCompleteParams param = new XLIPAFieldAutoCompleteParams())
            {
                param.Keyword.Set(focusedSearchText);
                fieldAutoCompleteService.Init(param, IPAFieldAutoComplete_StatusChanged);
            }
        }

        /// <summary>
        /// On error, shows the message and leaves the previous suggestion lists in place. Otherwise
        /// replaces all three lists, substituting empty lists for null so that the Count checks in
        /// OpenPopupIfFocused are safe.
        /// </summary>
        private void IPAFieldAutoComplete_StatusChanged(
            INodeSvcT<XLIPAFieldAutoCompleteParamsView, TFieldAutoCompleteView> service)
        {
            if (service.IsError)
            {
                TErrorView errorView = service.ErrorView;
                System.Windows.MessageBox.Show(errorView.GetString());
                return;
            }

            TFieldAutoCompleteView rc = service.RpView;
            AutoSuggest.SearchList = rc.CompleteList.GetStringList() ?? new List<string>();
            AutoSuggest.HistoryList = rc.RecentList.GetStringList() ?? new List<string>();
            AutoSuggest.FavoritesList = rc.FrequentList.GetStringList() ?? new List<string>();

            OpenPopupIfFocused();
        }

        /// <summary>
        /// Whenever the symbol container holds exactly one symbol and the field container is empty,
        /// fills the fields with the stored Defaults, or with the built-in list if there are none.
        /// When the last symbol is removed, the fields are cleared even if the user chose them. Any
        /// other change leaves the fields alone.
        /// </summary>
        private void SymbolDataChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (symbolContainerBA.ItemList.Any())
            {
                if (symbolContainerBA.ItemList.Count == 1 && fieldContainer.ItemList.Count == 0)
                {
                    var defaultFields = folderDefaultFields?.GetItemNames();
                    if (defaultFields != null && defaultFields.Any())
                    {
                        fieldContainer.SetData(defaultFields.ToList());
                        return;
                    }

                    fieldContainer.SetData(resetDefaultFields);
                }
            }
            else
            {
                fieldContainer.SetData(new List<string>());
            }
        }

        /// <summary>
        /// Opens the advanced symbol search. On OK, appends any chosen symbols, unlike the field
        /// dialog, which replaces. An empty result changes nothing.
        /// </summary>
        private void SearchSymbolCallback(string pattern)
        {
            AdvancedSymbolSearch search = new AdvancedSymbolSearch(pattern, false) { Owner = this };
            search.ShowDialog();

            if (search.DialogResult == true)
            {
                IEnumerable<string> result = search.GetResult();
                if (result.Any())
                    symbolContainerBA.AddData(result.ToList());
            }
        }

        private void AddSymbolData(IList<string> symbols)
        {
            symbolContainerBA.AddData(symbols);
        }

        /// <summary>
        /// Symbol counterpart of SetAutoSuggestFieldData. It asks with search type "ALL", and the
        /// reply goes to SymbolAutoComplete_StatusChanged.
        /// </summary>
        private void SetAutoSuggestSymbolData()
        {
            focusedSearch = symbolSearch;
            focusedSearchText = focusedSearch.GetText();

            using (XLSymbolAutoCompleteParams param = new XLSymbolAutoCompleteParams())
            {
                param.Keyword.Set(focusedSearchText);
                param.SearchType.Set("ALL");
                symbolAutoCompleteService.Init(param, SymbolAutoComplete_StatusChanged);
            }
        }

        /// <summary>
        /// Same handling as the field reply, except that the search list comes from ServerList.
        /// Field and symbol replies share AutoSuggest, so the latest reply decides what is shown.
        /// </summary>
        private void SymbolAutoComplete_StatusChanged(
            INodeSvcT<XLSymbolAutoCompleteParamsView, TSymbolAutoCompleteView> service)
        {
            if (service.IsError)
            {
                TErrorView errorView = service.ErrorView;
                System.Windows.MessageBox.Show(errorView.GetString());
                return;
            }

            TSymbolAutoCompleteView rc = service.RpView;
            AutoSuggest.SearchList = rc.ServerList.GetStringList() ?? new List<string>();
            AutoSuggest.HistoryList = rc.RecentList.GetStringList() ?? new List<string>();
            AutoSuggest.FavoritesList = rc.FrequentList.GetStringList() ?? new List<string>();

            OpenPopupIfFocused();
        }

        /// <summary>
        /// Opens the popup only if the requesting box still has focus, its text is unchanged since
        /// the request, and at least one list has entries. For example, a reply for "US9" that
        /// arrives after the user has typed "US91" is not shown, and the reply for "US91" is used
        /// instead.
        /// </summary>
        private void OpenPopupIfFocused()
        {
            if (focusedSearch != null && focusedSearch.IsSearchTextBoxFocused() &&
                focusedSearchText.Equals(focusedSearch.GetText()) &&
                (AutoSuggest.SearchList.Count != 0 ||
                 AutoSuggest.HistoryList.Count != 0 ||
                 AutoSuggest.FavoritesList.Count != 0))
            {
                focusedSearch.OpenPopup();
            }
        }

        /// <summary>
        /// Adds the double-clicked side-bar items to the matching container. Adding symbols may in
        /// turn trigger SymbolDataChanged.
        /// </summary>
        private void FavouritesSideBar_SelectedItemDoubleClick(object sender, SelectedItemEventArgs e)
        {
            if (sender == symbolSideBar)
            {
                symbolContainerBA.AddData(e.SelectedItem.ToList());
            }
            else if (sender == fieldSideBar)
            {
                fieldContainer.AddData(e.SelectedItem.ToList());
            }
        }

        /// <summary>
        /// A splitter is enabled only while its side bar is expanded; FavouritesSideBar_Collapsed
        /// disables it again.
        /// </summary>
        private void FavouritesSideBar_Expanded(object sender, System.Windows.RoutedEventArgs e)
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

        private void FavouritesSideBar_Collapsed(object sender, System.Windows.RoutedEventArgs e)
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
        /// OverrideCursor applies application-wide, so ItemSplitter_MouseLeave must reset it to
        /// null.
        /// </summary>
        private void ItemSplitter_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.SizeWE;
        }

        private void ItemSplitter_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Input.Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// The symbol side bar widens as the splitter moves right, and the field side bar narrows
        /// as its splitter moves right. For example, from 200 a change of +30 gives 230 and 170
        /// respectively. Width is capped at the window width, and the column is set to Auto so it
        /// sizes to the side bar.
        /// </summary>
        private void ItemSplitter_DragDelta(object sender,
                                              System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            if (sender == symbolSplitter)
            {
                symbolSideBar.ExpandedWidth += e.HorizontalChange;
                if (symbolSideBar.ExpandedWidth > Width)
                    symbolSideBar.ExpandedWidth = Width;
                symbolColumnDef.Width = System.Windows.GridLength.Auto;
            }
            else if (sender == fieldSplitter)
            {
                fieldSideBar.ExpandedWidth -= e.HorizontalChange;
                if (fieldSideBar.ExpandedWidth > Width)
                    fieldSideBar.ExpandedWidth = Width;
                fieldColumnDef.Width = System.Windows.GridLength.Auto;
            }

            this.UpdateLayout();
        }

        /// <summary>
        /// Passes the checkbox state on to every symbol in the container.
        /// </summary>
        private void CbCalculate_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            symbolContainerBA.CalculateAll(true);
        }

        private void CbCalculate_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            symbolContainerBA.CalculateAll(false);
        }

        /// <summary>
        /// May replace parameters. RetrieveData later fills whatever object the field refers to at
        /// that point.
        /// </summary>
        private void BtnParameters_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            BondAnalyticsParameters.Execute(ref parameters, this);
        }

        /// <summary>
        /// Checks, in order, that there are fields, that there are symbols, and that every symbol
        /// price is above zero. The first failure shows a message and stops, so nothing is recorded
        /// or retrieved. Only a valid request updates the frequent and recent lists and then
        /// retrieves.
        /// </summary>
        private void BtnRetrieveData_Click()
        {
            if (fieldContainer.ItemList.Count == 0)
            {
                System.Windows.MessageBox.Show("Field list is empty.", "No Data", System.Windows.MessageBoxButton.OK,
                                               System.Windows.MessageBoxImage.Hand);
                return;
            }

            if (symbolContainerBA.ItemList.Count == 0)
            {
                System.Windows.MessageBox.Show("Symbol list is empty.", "No Data", System.Windows.MessageBoxButton.OK,
                                               System.Windows.MessageBoxImage.Hand);
                return;
            }

            if (symbolContainerBA.ItemList.Where(item => item.Price <= 0).Any())
            {
                System.Windows.MessageBox.Show("Symbol price has to be positive.", "Error",
                                               System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                return;
            }

            this.UpdateIPAFieldDFFRList();
            this.UpdateSymbolFFRList();
            this.RetrieveData();
        }

        /// <summary>
        /// Escape closes the window, which still runs the Window_Closed saves.
        /// </summary>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
                Close();
        }

        /// <summary>
        /// Saves folders only after a successful initial load, but always saves the UI state. It
        /// then releases the long-lived services and detaches the symbol collection handler.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (this.sideBarDataLoaded)
            {
                this.SaveFieldFolders();
                this.SaveSymbolFolders();
            }
            this.SaveUIState(GetUIState());

            this.fieldAutoCompleteService.Deinit();
            this.symbolAutoCompleteService.Deinit();
            this.createFieldFoldersService.Deinit();
            this.createSymbolFoldersService.Deinit();
            this.createDefaultParamsService.Deinit();
            this.createDefaultService.Deinit();
            this.updateFrequentFieldsService.Deinit();
            this.updateRecentFieldsService.Deinit();
            this.updateFrequentSymbolsService.Deinit();
            this.updateRecentSymbolsService.Deinit();

            var symbolItems = symbolContainerBA?.ItemList;
            if (symbolItems != null)
                symbolItems.CollectionChanged -= SymbolDataChanged;
        }

        /// <summary>
        /// Sends the full current field list to both the frequent and the recent store. Nothing
        /// waits for either reply.
        /// </summary>
        private void UpdateIPAFieldDFFRList()
        {
            using (XLUpdateFrequentIPAFieldListParams par = new XLUpdateFrequentIPAFieldListParams())
            {
                par.Add(fieldContainer.GetData().ToArray());
                this.updateFrequentFieldsService.Init(par, service => { });
            }
            using (XLUpdateRecentIPAFieldListParams par = new XLUpdateRecentIPAFieldListParams())
            {
                par.Add(fieldContainer.GetData().ToArray());
                this.updateRecentFieldsService.Init(par, service => { });
            }
        }

        /// <summary>
        /// Symbol counterpart, addressing the named frequent and recent symbol lists with the plain
        /// symbol data.
        /// </summary>
        private void UpdateSymbolFFRList()
        {
            using (XLUpdateFrequentSymbolListParams par = new XLUpdateFrequentSymbolListParams())
            {
                par.Name.Set(FREQUENT_SYMBOL_LIST_FILE);
                par.Add(symbolContainerBA.GetData().ToArray());
                updateFrequentSymbolsService.Init(par, service => { });
            }
            using (XLUpdateRecentSymbolListParams par = new XLUpdateRecentSymbolListParams())
            {
                par.Name.Set(RECENT_SYMBOL_LIST_FILE);
                par.Add(symbolContainerBA.GetData().ToArray());
                updateRecentSymbolsService.Init(par, service => { });
            }
        }


        /// <summary>
        /// Refills the three lists in the parameters object in place, then calls back. Symbols are
        /// taken as their full definitions and the header order from the container.
        /// </summary>
        private void RetrieveData()
        {
            parameters.FieldList.Clear();
            parameters.FieldList.AppendRange(fieldContainer.GetData());

            parameters.SymbolList.Clear();
            parameters.SymbolList.AppendRange(symbolContainerBA.GetFullDefinitionData());

            parameters.IPAHeaderOrder.Clear();
            parameters.IPAHeaderOrder.AppendRange(symbolContainerBA.HeaderColumnOrder);

            this.retrieveDataCallback.Invoke();
        }

    }
}
