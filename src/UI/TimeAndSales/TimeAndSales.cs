/*
 * Dialog window for building Time and Sales requests: rows of symbols, each carrying a list of
 * fields, picked from searches, autocomplete and two favourites sidebars. The constructor wires
 * the sidebars, the search box and the row container, then calls SetData. SetData selects the view
 * type, loads sidebar categories and UI state through eight read services waited on together, and
 * fills rows from the incoming parameters. Changing ViewType swaps the per-view default file, the
 * reset list and the cached frequent and recent fields, then reapplies defaults to existing rows.
 * Retrieve validates the rows, records usage, writes the rows back into the shared parameters
 * object and invokes the caller's callback.
 */
using CommonUtility;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using DORLABEX.Common;
using DORLABEX.Common.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UI.Common;
using UI.Common.Controls;
using UI.Common.Data;
using UI.Common.Interfaces;
using UI.Core;
using XL.Common;

namespace UI.TimeAndSales
{
    /// <summary>
    /// Interaction logic for TimeAndSales.xaml
    /// </summary>
    public partial class TimeAndSales : Window
    {
        /// <summary>
        /// Name under which the default fields for the Long view are stored; UpdateFieldManager
        /// copies one of these three names into defaultFieldsFileName for the current view.
        /// </summary>
        private readonly string defaultFieldsLongFileName = "DefaultTimeAndSalesLongFields";
        private readonly string defaultFieldsShortFileName = "DefaultTimeAndSalesShortFields";
        private readonly string defaultFieldsTickFileName = "DefaultTimeAndSalesTickFields";
        /// <summary>
        /// Field list used when defaults are reset while the Long view is active;
        /// UpdateFieldManager hands the list for the current view to ItemRow and the row container.
        /// </summary>
        private readonly IList<string> resetDefaultLongFields = new List<string>()
        {
            "Bid",
            "Size (B/A)",
            "Ask",
            "Price",
            "Size",
            "Type"
        };
        private readonly IList<string> resetDefaultShortFields = new List<string>()
        {
            "Type",
            "Price",
            "Exchange",
            "Seq Num"
        };
        /// <summary>
        /// Tick view has no reset fields, so a reset in that view produces an empty list.
        /// </summary>
        private readonly IList<string> resetDefaultTickFields = new List<string>() { };

        /// <summary>
        /// Search text captured when an autocomplete request is sent; OpenPopupIfFocused compares
        /// it with the live text to discard stale replies.
        /// </summary>
        private string focusedSearchText = string.Empty;
        /// <summary>
        /// Attached in the constructor and detached in Window_Closed; its ButtonState is the data
        /// context of the retrieve button.
        /// </summary>
        private readonly FieldsLoadingTracker fieldsLoadingTracker = new FieldsLoadingTracker();
        private readonly TimeAndSalesFieldListService fieldListService = new TimeAndSalesFieldListService();
        private readonly TimeAndSalesFieldAutoCompleteService fieldAutoCompleteService = new TimeAndSalesFieldAutoCompleteService();
        private readonly SymbolAutoCompleteService symbolAutoCompleteService = new SymbolAutoCompleteService();
        /// <summary>
        /// Separate create-service instances for field folders, symbol folders and UI state, so the
        /// writes made on close each have their own service; all are deinitialised in
        /// Window_Closed.
        /// </summary>
        private readonly CreateDefaultParamsService createFieldFoldersService = new CreateDefaultParamsService();
        private readonly CreateDefaultParamsService createSymbolFoldersService = new CreateDefaultParamsService();
        private readonly CreateDefaultParamsService createDefaultParamsService = new CreateDefaultParamsService();
        private readonly CreateDefaultService createDefaultService = new CreateDefaultService();
        /// <summary>
        /// Read services are initialised in ReadSideBarData and deinitialised there after the
        /// combined wait, so each one is used once per load.
        /// </summary>
        private readonly ReadDefaultParamsService readFieldFoldersService = new ReadDefaultParamsService();
        private readonly ReadDefaultParamsService readSymbolFoldersService = new ReadDefaultParamsService();
        private readonly ReadDefaultParamsService readDefaultParamsService = new ReadDefaultParamsService();
        private readonly ReadTimeAndSalesFieldDFFRListService readDefaultFieldsService = new ReadTimeAndSalesFieldDFFRListService(ReadTimeAndSalesFieldDFFRListService.SvcType.ReadDefault);
        private readonly ReadTimeAndSalesFieldDFFRListService readFrequentFieldsService = new ReadTimeAndSalesFieldDFFRListService(ReadTimeAndSalesFieldDFFRListService.SvcType.ReadFrequent);
        private readonly ReadTimeAndSalesFieldDFFRListService readRecentFieldsService = new ReadTimeAndSalesFieldDFFRListService(ReadTimeAndSalesFieldDFFRListService.SvcType.ReadRecent);
        private readonly ReadSymbolFFRListService readFrequentSymbolsService = new ReadSymbolFFRListService(ReadSymbolFFRListService.SvcType.ReadFrequent);
        private readonly ReadSymbolFFRListService readRecentSymbolsService = new ReadSymbolFFRListService(ReadSymbolFFRListService.SvcType.ReadRecent);
        private readonly UpdateTimeAndSalesFieldDFFRListService updateFrequentFieldsService = new UpdateTimeAndSalesFieldDFFRListService(UpdateTimeAndSalesFieldDFFRListService.SvcType.UpdateFrequent);
        private readonly UpdateTimeAndSalesFieldDFFRListService updateRecentFieldsService = new UpdateTimeAndSalesFieldDFFRListService(UpdateTimeAndSalesFieldDFFRListService.SvcType.UpdateRecent);
        private readonly UpdateSymbolFFRListService updateFrequentSymbolsService = new UpdateSymbolFFRListService(UpdateSymbolFFRListService.SvcType.UpdateFrequent);
        private readonly UpdateSymbolFFRListService updateRecentSymbolsService = new UpdateSymbolFFRListService(UpdateSymbolFFRListService.SvcType.UpdateRecent);
        /// <summary>
        /// Timeout in milliseconds for every synchronous wait on a read service in this window.
        /// </summary>
        private const int toutMs = 5000;

        private const string frequentSymbolsFileName = "FrequentTimeAndSalesSymbols";
        private const string recentSymbolsFileName = "RecentTimeAndSalesSymbols";
        private const string fieldFoldersFileName = "FieldFolders.TAS";
        private const string symbolFoldersFileName = "SymbolFolders.TAS";
        private const string uiStateFileName = "UIState.TAS";
        /// <summary>
        /// Set by UpdateFieldManager to the defaults file of the current view and used by
        /// SaveDefaultFields.
        /// </summary>
        private string defaultFieldsFileName;

        /// <summary>
        /// Current-view working set; frequentFields and recentFields are switched from the per-view
        /// caches below by UpdateFieldManager and filled by SetFrequentAndRecentFields.
        /// </summary>
        private IList<string> resetDefaultFields;
        private IList<string> frequentFields;
        /// <summary>
        /// Per-view caches, null until that view's frequent and recent lists have been read
        /// successfully.
        /// </summary>
        private IList<string> frequentLongFields;
        private IList<string> frequentShortFields;
        private IList<string> frequentTickFields;
        private IList<string> recentFields;
        private IList<string> recentLongFields;
        private IList<string> recentShortFields;
        private IList<string> recentTickFields;

        /// <summary>
        /// Sidebar categories looked up by name in SetData; they stay null if the sidebar has no
        /// category with that name.
        /// </summary>
        private FavouriteCategoryViewModel folderFrequentFields;
        private FavouriteCategoryViewModel folderRecentFields;
        private FavouriteCategoryViewModel folderDefaultFields;

        /// <summary>
        /// Invoked by RetrieveData after the rows have been written into parameters; the caller
        /// reads the request from that same object.
        /// </summary>
        private readonly Action retrieveDataCallback;
        private XLTimeAndSalesParams parameters;
        private ItemSearch focusedSearch;
        private EDLTimeAndSalesFieldTypeID viewType;
        /// <summary>
        /// True only when the combined sidebar read in ReadSideBarData succeeded; it gates saving
        /// folders on close.
        /// </summary>
        private bool sideBarDataLoaded;

        /// <summary>
        /// Builds the window, wires control events and loads the initial state. The owner decides
        /// centring: the screen when there is no owner, otherwise the owner.
        /// </summary>
        public TimeAndSales(Window owner, XLTimeAndSalesParams data, Action callback)
        {
            InitializeComponent();
            Owner = owner;
            WindowStartupLocation = (Owner == null) ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;

            // These ItemRow subscriptions are removed in Window_Closed so that the closed window
            // no longer receives them.
            ItemRow.SetAutoSuggestData += SetAutoSuggestFieldData;
            ItemRow.SetAsDefault += SetAsDefaultFields;
            fieldsLoadingTracker.Attach();
            // The field sidebar drags items in the FieldSideBar format and accepts drops in the
            // FieldContainer format; the symbol sidebar below mirrors this with the symbol
            // formats.
            fieldSideBar.LoadFavouritesSideBar(
                type: ItemType.Field,
                target: null,
                dragFormatName: nameof(DragDropFormat.FieldSideBar), 
                dropFormatName: nameof(DragDropFormat.FieldContainer));
            fieldSideBar.SelectedItemDoubleClick += FavouritesSideBar_SelectedItemDoubleClick;
            // Saving defaults from the field sidebar writes the list under the current view's
            // defaults file.
            fieldSideBar.SaveDefaults += SaveDefaultFields;

            symbolSideBar.LoadFavouritesSideBar(
                type: ItemType.Symbol,
                target: null,
                dragFormatName: nameof(DragDropFormat.SymbolSideBar),
                dropFormatName: nameof(DragDropFormat.SymbolContainer));
            // Symbol sidebar and symbol rows both follow the shared ShowSymbolsDescription
            // setting: either full descriptions or symbols only.
            symbolSideBar.ShowDescriptionMode =
                DORLABEX.Common.CommonPluginSettings.CurrentSettings.ShowSymbolsDescription
                ? FavouritesSideBar.ShowDescriptionType.FullDescription
                : FavouritesSideBar.ShowDescriptionType.SymbolOnly;
            symbolSideBar.SelectedItemDoubleClick += FavouritesSideBar_SelectedItemDoubleClick;

            // The defaults file name and reset list passed here are whatever the fields hold now;
            // UpdateFieldManager later pushes the current view's values to the container directly.
            symbolRowContainer.LoadItemRowContainer(
                type: ItemType.Symbol,
                dragDropFormatToTargetRow: DragDropFormat.SymbolContainer.ToString(),
                dragDropFormatFromTargetRow: DragDropFormat.SymbolSideBar.ToString(),
                defaultRowItemsFileName: defaultFieldsFileName,
                resetDefaultRowItems: resetDefaultFields,
                showClearAllButton: false);
            symbolRowContainer.ShowDescriptionMode =
                DORLABEX.Common.CommonPluginSettings.CurrentSettings.ShowSymbolsDescription
                ? ItemRow.ShowDescriptionType.FullDescription
                : ItemRow.ShowDescriptionType.SymbolOnly;
            // SearchSymbolCallback opens the advanced search dialog with the typed pattern.
            symbolSearch.LoadItemSearch(ItemType.Symbol, 
                SearchSymbolCallback);
            symbolSearch.AddData += AddSymbolData;
            symbolSearch.SetAutoSuggestData += SetAutoSuggestSymbolData;

            btnRetrieveData.RetrieveClick += RetrieveData_Click;
            btnRetrieveData.DataContext = fieldsLoadingTracker.ButtonState;

            // Callback and parameters are stored before SetData, which reads parameters.View and
            // the symbol lists from them.
            this.retrieveDataCallback = callback;
            this.parameters = data;
            SetData();
        }

        /// <summary>
        /// Fills the window from parameters. The view button is checked first so that ViewType,
        /// which the field read parameters in ReadSideBarData are built from, matches the requested
        /// view.
        /// </summary>
        public void SetData()
        {
            // Comparison is case-insensitive because the text is upper-cased, and an unknown value
            // falls back to Long. ViewType_Checked stores the enum name, for example "Long", which
            // upper-cases to "LONG".
            switch (parameters.View.Value.ToUpper())
            {
                case "LONG":
                    btnLongView.IsChecked = true;
                    break;
                case "SHORT":
                    btnShortView.IsChecked = true;
                    break;
                case "TICK":
                    btnTickView.IsChecked = true;
                    break;
                default:
                    btnLongView.IsChecked = true;
                    break;
            }

            // Categories and UI state start empty; ReadSideBarData fills them only when every read
            // finishes within the timeout, otherwise the sidebars receive empty lists and default
            // state.
            CoreNameCategoryList fieldCategories = new CoreNameCategoryList();
            CoreNameCategoryList symbolCategories = new CoreNameCategoryList();
            var uiState = new UIStateData();
            ReadSideBarData(ref fieldCategories, ref symbolCategories, ref uiState);
            fieldSideBar.SetData(fieldCategories);
            symbolSideBar.SetData(symbolCategories);
            // Category lookups happen after SetData on the sidebar, because the categories exist
            // only once the read lists have been applied.
            folderFrequentFields = fieldSideBar.GetCategory("Frequent");
            folderRecentFields = fieldSideBar.GetCategory("Recent");
            folderDefaultFields = fieldSideBar.GetCategory("Defaults");

            SetUIState(uiState);

            // Symbols and their field lists are parallel: the field list at index i belongs to the
            // symbol at index i. For example, symbols [A, B] with fields [[Bid, Ask], [Price]]
            // give row A with Bid and Ask, and row B with Price.
            var isView = parameters.GetView();
            var symbolFieldsList = isView.SymbolFieldsList.AsEnumerable().ToArray();
            var symbornList = isView.SymbolList.Count > 0 ? isView.SymbolList.GetStringList() : new List<string>();
            for (int i = 0; i < symbornList.Count; i++)
                    symbolRowContainer.AddData(symbornList[i], symbolFieldsList[i].GetStringList());
        }

        
        /// <summary>
        /// Snapshot of both sidebars' expansion state, used by Window_Closed to persist it through
        /// SaveUIState.
        /// </summary>
        public UIStateData GetUIState()
        {
            return new UIStateData()
            {
                FieldSideBarUIState = fieldSideBar.GetUIState(),
                SymbolSideBarUIState = symbolSideBar.GetUIState(),
            };
        }

        /// <summary>
        /// Applies expansion state to both sidebars; SetData passes either the loaded state or a
        /// default UIStateData.
        /// </summary>
        public void SetUIState(UIStateData data)
        {
            fieldSideBar.SetUIState(data.FieldSideBarUIState);
            symbolSideBar.SetUIState(data.SymbolSideBarUIState);
        }

        /// <summary>
        /// Synchronously reads the stored UI state, waiting up to toutMs. On a service error it
        /// shows the message; on timeout or an empty store it returns a default UIStateData.
        /// </summary>
        private UIStateData ReadUIState()
        {
            var uiState = new UIStateData();
            using (var readDefaultParams = new XLReadDefaultParams())
            {
                readDefaultParams.Name.Set(uiStateFileName);
                using (var svc = new ReadDefaultParamsService(readDefaultParams, _ => { }))
                {
                    if (svc.IsError)
                    {
                        MessageBox.Show(svc.ErrorView.GetString());
                    }
                    else if (svc.InnerNodeSvc.Wait(toutMs))
                    {
                        var view = svc.RpView;
                        if (view.Count > 0)
                        {
                            uiState.FieldSideBarUIState.IsExpanded = view.GetValue("IsFieldSideBarExpanded").GetBool();
                            // Expanded category names are stored comma-joined by SaveUIState, so
                            // splitting on commas restores the array.
                            uiState.FieldSideBarUIState.ExpandedCategories = view.GetValue("ExpandedFieldCategories").GetString().Split(',');
                            uiState.SymbolSideBarUIState.IsExpanded = view.GetValue("IsSymbolSideBarExpanded").GetBool();
                            uiState.SymbolSideBarUIState.ExpandedCategories = view.GetValue("ExpandedSymbolCategories").GetString().Split(',');
                        }
                    }
                }
            }
            return uiState;
        }


        /// <summary>
        /// Reads the Long view's frequent, recent and default field lists one after another, each
        /// with its own timeout. A category is added only when its read returns names, so the
        /// result holds zero to three categories in the order Frequent, Recent, Defaults.
        /// </summary>
        private CoreNameCategoryList ReadFieldSideBar()
        {
            var returnList = new CoreNameCategoryList();
            using (var readFields = new XLReadFrequentTimeAndSalesFieldListParams(EDLTimeAndSalesFieldTypeID.Long))
            {
                using (var svc = new ReadTimeAndSalesFieldDFFRListService(readFields, _ => { }))
                {
                    if (svc.IsError)
                    {
                        MessageBox.Show(svc.ErrorView.GetString());
                    }
                    else if (svc.InnerNodeSvc.Wait(toutMs))
                    {
                        var view = svc.RpView;
                        if (view.Names.NotNull)
                            returnList.Add(new CoreNameCategory("Frequent", view.Names.GetStringList()));
                    }
                }
            }

            using (var readFields = new XLReadRecentTimeAndSalesFieldListParams(EDLTimeAndSalesFieldTypeID.Long))
            {
                using (var svc = new ReadTimeAndSalesFieldDFFRListService(readFields, _ => { }))
                {
                    if (svc.IsError)
                    {
                        MessageBox.Show(svc.ErrorView.GetString());
                    }
                    else if (svc.InnerNodeSvc.Wait(toutMs))
                    {
                        var view = svc.RpView;
                        if (view.Names.NotNull)
                            returnList.Add(new CoreNameCategory("Recent", view.Names.GetStringList()));
                    }
                }
            }

            using (var readFields = new XLReadDefaultTimeAndSalesFieldListParams(EDLTimeAndSalesFieldTypeID.Long))
            {
                using (var svc = new ReadTimeAndSalesFieldDFFRListService(readFields, _ => { }))
                {
                    if (svc.IsError)
                    {
                        MessageBox.Show(svc.ErrorView.GetString());
                    }
                    else if (svc.InnerNodeSvc.Wait(toutMs))
                    {
                        var view = svc.RpView;
                        if (view.Names.NotNull)
                            returnList.Add(new CoreNameCategory("Defaults", view.Names.GetStringList()));
                    }
                }
            }
            return returnList;
        }

        /// <summary>
        /// Same pattern as ReadFieldSideBar for symbols: Frequent, then Recent, each added only
        /// when names came back.
        /// </summary>
        private CoreNameCategoryList ReadSymbolSideBar()
        {
            var returnList = new CoreNameCategoryList();
            using (var readSymbols = new XLReadFrequentSymbolListParams())
            {
                using (var svc = new ReadSymbolFFRListService(readSymbols, _ => { }))
                {
                    if (svc.IsError)
                    {
                        MessageBox.Show(svc.ErrorView.GetString());
                    }
                    else if (svc.InnerNodeSvc.Wait(toutMs))
                    {
                        var view = svc.RpView;
                        if (view.Names.NotNull)
                            returnList.Add(new CoreNameCategory("Frequent", view.Names.GetStringList()));
                    }
                }
            }

            using (var readFields = new XLReadRecentSymbolListParams())
            {
                using (var svc = new ReadSymbolFFRListService(readFields, _ => { }))
                {
                    if (svc.IsError)
                    {
                        MessageBox.Show(svc.ErrorView.GetString());
                    }
                    else if (svc.InnerNodeSvc.Wait(toutMs))
                    {
                        var view = svc.RpView;
                        if (view.Names.NotNull)
                            returnList.Add(new CoreNameCategory("Recent", view.Names.GetStringList()));
                    }
                }
            }
            return returnList;
        }

        /// <summary>
        /// Starts all eight reads first, then waits for them together, so the total wait is bounded
        /// by one timeout rather than eight. The results are applied only if the combined wait
        /// succeeds, and every service is deinitialised afterwards whatever the outcome.
        /// </summary>
        private void ReadSideBarData(ref CoreNameCategoryList fieldCategories, ref CoreNameCategoryList symbolCategories, ref UIStateData uiState)
        {
            // Field list reads use the current ViewType, so SetData must select the view before
            // calling this.
            using (var params1 = new XLReadFrequentTimeAndSalesFieldListParams(ViewType))
            {
                readFrequentFieldsService.Init(params1);
            }
            using (var params1 = new XLReadRecentTimeAndSalesFieldListParams(ViewType))
            {
                readRecentFieldsService.Init(params1);
            }
            using (var params1 = new XLReadDefaultTimeAndSalesFieldListParams(ViewType))
            {
                readDefaultFieldsService.Init(params1);
            }
            using (var params1 = new XLReadDefaultParams())
            {
                params1.Name.Set(fieldFoldersFileName);
                readFieldFoldersService.Init(params1);
            }
            using (var params1 = new XLReadFrequentSymbolListParams())
            {
                params1.Name.Set(frequentSymbolsFileName);
                readFrequentSymbolsService.Init(params1);
            }
            using (var params1 = new XLReadRecentSymbolListParams())
            {
                params1.Name.Set(recentSymbolsFileName);
                readRecentSymbolsService.Init(params1);
            }
            using (var params1 = new XLReadDefaultParams())
            {
                params1.Name.Set(symbolFoldersFileName);
                readSymbolFoldersService.Init(params1);
            }
            using (var params1 = new XLReadDefaultParams())
            {
                params1.Name.Set(uiStateFileName);
                readDefaultParamsService.Init(params1);
            }

            // On failure nothing is added and sideBarDataLoaded stays false, so Window_Closed
            // skips saving folders rather than writing back empty ones.
            if (NodeSvcUtil.WaitForAll(toutMs, readFieldFoldersService, readSymbolFoldersService, readDefaultParamsService,
                                        readDefaultFieldsService, readFrequentFieldsService, readRecentFieldsService,
                                        readFrequentSymbolsService, readRecentSymbolsService))
            {
                sideBarDataLoaded = true;
                var frequentFieldsView = readFrequentFieldsService.RpView;
                fieldCategories.Add(new CoreNameCategory("Frequent", frequentFieldsView.Names.NotNull
                        ? frequentFieldsView.GetFrequentNames()
                        : Array.Empty<string>()));
                var recentFieldsView = readRecentFieldsService.RpView;
                fieldCategories.Add(new CoreNameCategory("Recent", recentFieldsView.Names.NotNull
                        ? recentFieldsView.GetRecentNames()
                        : Array.Empty<string>()));
                var defaultFieldsView = readDefaultFieldsService.RpView;
                var names = defaultFieldsView.Names;
                var values = defaultFieldsView.Values;
                // Default fields are shown only when both the names and their stored positions are
                // present; otherwise the Defaults category is empty.
                if (names.IsNull || values.IsNull)
                {
                    fieldCategories.Add(new CoreNameCategory("Defaults", Enumerable.Empty<string>()));
                }
                else
                {
                    // Names are ordered by their stored long value. For example, names [Price,
                    // Bid] with values [2, 1] yield Defaults [Bid, Price].
                    fieldCategories.Add(new CoreNameCategory("Defaults", Enumerable.Range(0, (int)names.Count)
                            .Select(index => new
                            {
                                Name = names.GetStringAt((uint)index),
                                Value = values.GetScalarAt<long>((uint)index)
                            })
                            .OrderBy(item => item.Value)
                            .Select(item => item.Name)));
                }
                // Each stored entry is a user folder: the key is the folder name and the value is
                // its item names joined with commas, as written by SaveFieldFolders.
                var fieldFoldersView = readFieldFoldersService.RpView;
                for (uint i = 0; i < fieldFoldersView.Count; i++)
                {
                    var name = fieldFoldersView.GetNameAt(i).GetString();
                    var value = fieldFoldersView.GetValueAt(i).GetString();
                    fieldCategories.Add(new CoreNameCategory(name, string.IsNullOrEmpty(value) ? Array.Empty<string>() : value.Split(',')));
                }
                var frequentSymbolsView = readFrequentSymbolsService.RpView;
                symbolCategories.Add(new CoreNameCategory("Frequent", frequentSymbolsView.Names.NotNull
                        ? frequentSymbolsView.GetFrequentNames()
                        : Array.Empty<string>()));
                var recentSymbolsView = readRecentSymbolsService.RpView;
                symbolCategories.Add(new CoreNameCategory("Recent", recentSymbolsView.Names.NotNull
                        ? recentSymbolsView.GetRecentNames()
                        : Array.Empty<string>()));
                var symbolFoldersView = readSymbolFoldersService.RpView;
                for (uint i = 0; i < symbolFoldersView.Count; i++)
                {
                    var name = symbolFoldersView.GetNameAt(i).GetString();
                    var value = symbolFoldersView.GetValueAt(i).GetString();
                    // Symbol folder items are unescaped after splitting, reversing the
                    // EscapePunctuation applied in SaveSymbolFolders, so each stored item comes
                    // back as one item after the comma split.
                    var split = string.IsNullOrEmpty(value) ? Array.Empty<string>() : value.Split(',');
                    for (int j = 0; j < split.Length; j++)
                    {
                        split[j] = StringUtility.UnescapePunctuation(split[j]);
                    }
                    symbolCategories.Add(new CoreNameCategory(name, split));
                }
                var readUiStateView = readDefaultParamsService.RpView;
                // Reads the same four keys that SaveUIState writes; an empty store leaves the
                // default state in place.
                if (readUiStateView.Count > 0)
                {
                    uiState.FieldSideBarUIState.IsExpanded = readUiStateView.GetValue("IsFieldSideBarExpanded").GetBool();
                    uiState.FieldSideBarUIState.ExpandedCategories = readUiStateView.GetValue("ExpandedFieldCategories").GetString().Split(',');
                    uiState.SymbolSideBarUIState.IsExpanded = readUiStateView.GetValue("IsSymbolSideBarExpanded").GetBool();
                    uiState.SymbolSideBarUIState.ExpandedCategories = readUiStateView.GetValue("ExpandedSymbolCategories").GetString().Split(',');
                }
            }
            readFieldFoldersService.Deinit();
            readSymbolFoldersService.Deinit();
            readDefaultParamsService.Deinit();
            readDefaultFieldsService.Deinit();
            readFrequentFieldsService.Deinit();
            readRecentFieldsService.Deinit();
            readFrequentSymbolsService.Deinit();
            readRecentSymbolsService.Deinit();
        }

        /// <summary>
        /// Writes the expansion state under the UI state name with an empty completion callback, so
        /// the result is not awaited or checked.
        /// </summary>
        private void SaveUIState(UIStateData data)
        {
            using (var createDefaultParams = new XLCreateDefaultParams())
            {
                createDefaultParams.Name.Set(uiStateFileName);
                createDefaultParams.Content.Set("IsFieldSideBarExpanded", data.FieldSideBarUIState.IsExpanded);
                // Category names are comma-joined here and split on commas when read back.
                createDefaultParams.Content.Set("ExpandedFieldCategories", string.Join(",", data.FieldSideBarUIState.ExpandedCategories));
                createDefaultParams.Content.Set("IsSymbolSideBarExpanded", data.SymbolSideBarUIState.IsExpanded);
                createDefaultParams.Content.Set("ExpandedSymbolCategories", string.Join(",", data.SymbolSideBarUIState.ExpandedCategories));
                
                createDefaultParamsService.Init(createDefaultParams, _ => { });
            }
        }

        /// <summary>
        /// Persists every user folder of the field sidebar; read-only categories are skipped. Item
        /// names are joined with commas without escaping.
        /// </summary>
        private void SaveFieldFolders()
        {
            using (var createDefaultParams = new XLCreateDefaultParams())
            {
                createDefaultParams.Name.Set(fieldFoldersFileName);
                foreach (var category in fieldSideBar.GetData())
                {
                    if (category.IsReadOnlyCategory())
                        continue;
                    createDefaultParams.Content.Set(category.Text, string.Join(",", category.GetItemNames()));
                }

                createFieldFoldersService.Init(createDefaultParams, _ => { });
            }
        }

        /// <summary>
        /// Like SaveFieldFolders, but each symbol text is escaped before joining so that
        /// punctuation inside a symbol does not break the comma split on reading.
        /// </summary>
        private void SaveSymbolFolders()
        {
            using (var xlCreateDefaultArgs = new XLCreateDefaultParams())
            {
                xlCreateDefaultArgs.Name.Set(symbolFoldersFileName);
                foreach (var category in symbolSideBar.GetData())
                {
                    if (category.IsReadOnlyCategory())
                        continue;
                    xlCreateDefaultArgs.Content.Set(category.Text, string.Join(",",
                        category.FavouriteItems.Select(i => StringUtility.EscapePunctuation(i.Text))));
                }

                createSymbolFoldersService.Init(xlCreateDefaultArgs, _ => { });
            }
        }

        /// <summary>
        /// Saves the given fields under the current view's defaults file, so each view keeps its
        /// own default list.
        /// </summary>
        private void SaveDefaultFields(IList<string> fields)
        {
            using (var createDefaultArgs = new XLCreateDefault())
            {
                createDefaultArgs.Name.Set(defaultFieldsFileName);
                createDefaultArgs.AddRange(fields);

                createDefaultService.Init(createDefaultArgs, _ => { });
            }
        }

        /// <summary>
        /// Ignored until SetData has found the Defaults category; afterwards it replaces that
        /// folder's contents with the given fields.
        /// </summary>
        private void SetAsDefaultFields(IList<string> fields)
        {
            if (folderDefaultFields == null)
                return;

            SetFieldsInFolder(fields, folderDefaultFields);
        }

        /// <summary>
        /// Reads the frequent and recent lists only when the cache for the current view is empty.
        /// UpdateFieldManager has already copied that view's cache into frequentFields and
        /// recentFields, so a null there means the view has not been loaded yet.
        /// </summary>
        private void SetFrequentAndRecentFields(EDLTimeAndSalesFieldTypeID viewType)
        {
            if (frequentFields == null || recentFields == null)
            {
                using (var record = new XLReadFrequentTimeAndSalesFieldListParams(viewType))
                {
                    readFrequentFieldsService.Init(record);
                }

                using (var record = new XLReadRecentTimeAndSalesFieldListParams(viewType))
                {
                    readRecentFieldsService.Init(record);
                }

                // If the wait fails, frequentFields and recentFields stay null, the per-view cache
                // stays null and the next call for this view reads again.
                if (NodeSvcUtil.WaitForAll(toutMs, readFrequentFieldsService, readRecentFieldsService))
                {
                    var view = readFrequentFieldsService.RpView;
                    frequentFields = view.Names.NotNull ? view.GetFrequentNames().ToList() : new List<string>();

                    view = readRecentFieldsService.RpView;
                    recentFields = view.Names.NotNull ? view.GetRecentNames().ToList() : new List<string>();
                }

                readFrequentFieldsService.Deinit();
                readRecentFieldsService.Deinit();

                // Stores the result in the cache for the given view, so switching back to it later
                // skips the read; an unknown view shares the Long cache.
                switch (viewType)
                {
                    case EDLTimeAndSalesFieldTypeID.Long:
                        frequentLongFields = frequentFields;
                        recentLongFields = recentFields;
                        break;
                    case EDLTimeAndSalesFieldTypeID.Short:
                        frequentShortFields = frequentFields;
                        recentShortFields = recentFields;
                        break;
                    case EDLTimeAndSalesFieldTypeID.Tick:
                        frequentTickFields = frequentFields;
                        recentTickFields = recentFields;
                        break;
                    default:
                        frequentLongFields = frequentFields;
                        recentLongFields = recentFields;
                        break;
                }
            }

            // Folders are refilled on every call, using empty lists when nothing could be read.
            SetFieldsInFolder(frequentFields ?? new List<string>(), folderFrequentFields);
            SetFieldsInFolder(recentFields ?? new List<string>(), folderRecentFields);
        }

        /// <summary>
        /// Replaces the folder's items with one view-model per name, in the given order.
        /// </summary>
        private void SetFieldsInFolder(IList<string> fields, FavouriteCategoryViewModel folder)
        {
            folder.FavouriteItems.Clear();
            foreach (var itemName in fields)
            {
                folder.FavouriteItems.Add(new FavouriteItemViewModel(itemName, folder));
            }
        }

        /// <summary>
        /// Raised by an item row when its field search needs suggestions. It records which search
        /// box asked and the text at that moment, then starts an asynchronous lookup whose reply
        /// arrives in TimeAndSalesFieldAutoComplete_StatusChanged.
        /// </summary>
        private void SetAutoSuggestFieldData(ItemSearch fieldSearch)
        {
            focusedSearch = fieldSearch;
            focusedSearchText = focusedSearch.GetText();

            using (var acParams = new XLTimeAndSalesFieldAutoCompleteParams())
            {
                acParams.Keyword.Set(focusedSearchText);
                // Suggestions are limited to the current view's field type.
                acParams.FieldType.Set(ViewType);
                fieldAutoCompleteService.Init(acParams, TimeAndSalesFieldAutoComplete_StatusChanged);
            }
        }

        /// <summary>
        /// On error the message is shown and the suggestion lists are left unchanged. Otherwise the
        /// three lists are replaced, with null lists becoming empty.
        /// </summary>
        private void TimeAndSalesFieldAutoComplete_StatusChanged(INodeSvcT<XLTimeAndSalesFieldAutoCompleteParamsView, TFieldAutoCompleteView> service)
        {
            if (service.IsError)
            {
                var errView = service.ErrorView;
                MessageBox.Show(errView.GetString());
                return;
            }

            var rpView = service.RpView;
            AutoSuggest.SearchList = rpView.CompleteList.GetStringList() ?? new List<string>();
            AutoSuggest.HistoryList = rpView.RecentList.GetStringList() ?? new List<string>();
            AutoSuggest.FavoritesList = rpView.FrequentList.GetStringList() ?? new List<string>();

            OpenPopupIfFocused();
        }

        /// <summary>
        /// Opens the advanced symbol search as a modal dialog owned by this window; rows are added
        /// only when the dialog returns true with at least one symbol.
        /// </summary>
        private void SearchSymbolCallback(string pattern)
        {
            AdvancedSymbolSearch dlg = new AdvancedSymbolSearch(pattern, false);
            dlg.Owner = this;
            dlg.ShowDialog();
            if (dlg.DialogResult.GetValueOrDefault())
            {
                var result = dlg.GetResult();
                if (result.Any())
                    symbolRowContainer.AddData(result.ToList());
            }
        }

        private void AddSymbolData(IList<string> symbols)
        {
            symbolRowContainer.AddData(symbols);
        }

        /// <summary>
        /// Same flow as SetAutoSuggestFieldData for the symbol search box, searching all symbol
        /// types; the reply is handled in SymbolAutoComplete_StatusChanged.
        /// </summary>
        private void SetAutoSuggestSymbolData()
        {
            focusedSearch = symbolSearch;
            focusedSearchText = focusedSearch.GetText();

            using (var acParams = new XLSymbolAutoCompleteParams())
            {
                acParams.Keyword.Set(focusedSearchText);
                acParams.SearchType.Set("ALL");
                symbolAutoCompleteService.Init(acParams, SymbolAutoComplete_StatusChanged);
            }
        }

        private void SymbolAutoComplete_StatusChanged(INodeSvcT<XLSymbolAutoCompleteParamsView, TSymbolAutoCompleteView> service)
        {
            if (service.IsError)
            {
                var errView = service.ErrorView;
                MessageBox.Show(errView.GetString());
                return;
            }

            var rpView = service.RpView;
            // Unlike the field reply, the search list comes from the server list.
            AutoSuggest.SearchList = rpView.ServerList.GetStringList() ?? new List<string>();
            AutoSuggest.HistoryList = rpView.RecentList.GetStringList() ?? new List<string>();
            AutoSuggest.FavoritesList = rpView.FrequentList.GetStringList() ?? new List<string>();

            OpenPopupIfFocused();
        }

        // Open Popup if the pattern of the focus changes does not alter from the time of calling the Autocomplete Svc:
        private void OpenPopupIfFocused()
        {
            // The popup opens only if the same search box still has focus, its text is unchanged
            // and at least one list has entries. For example, a request sent for "AB" whose reply
            // arrives after the user typed "ABC" opens nothing.
            if (focusedSearch != null && focusedSearch.IsSearchTextBoxFocused())
            {
                if (focusedSearchText.Equals(focusedSearch.GetText()) &&
                (AutoSuggest.SearchList.Count > 0 || AutoSuggest.HistoryList.Count > 0 || AutoSuggest.FavoritesList.Count > 0))
                {
                    focusedSearch.OpenPopup();
                }
            }
        }

        /// <summary>
        /// Switches all per-view settings: field type, defaults file, reset list and the frequent
        /// and recent caches. It pushes them to ItemRow and the row container, then reloads the
        /// default row items for the new view.
        /// </summary>
        private void UpdateFieldManager(EDLTimeAndSalesFieldTypeID viewType)
        {
            FieldType fieldType;
            switch (viewType)
            {
                case EDLTimeAndSalesFieldTypeID.Long:
                    fieldType = FieldType.TimeAndSalesLong;
                    defaultFieldsFileName = defaultFieldsLongFileName;
                    resetDefaultFields = resetDefaultLongFields;
                    frequentFields = frequentLongFields;
                    recentFields = recentLongFields;
                    break;
                case EDLTimeAndSalesFieldTypeID.Short:
                    fieldType = FieldType.TimeAndSalesShort;
                    defaultFieldsFileName = defaultFieldsShortFileName;
                    resetDefaultFields = resetDefaultShortFields;
                    frequentFields = frequentShortFields;
                    recentFields = recentShortFields;
                    break;
                case EDLTimeAndSalesFieldTypeID.Tick:
                    fieldType = FieldType.Tick;
                    defaultFieldsFileName = defaultFieldsTickFileName;
                    resetDefaultFields = resetDefaultTickFields;
                    frequentFields = frequentTickFields;
                    recentFields = recentTickFields;
                    break;
                default:
                    fieldType = FieldType.TimeAndSalesLong;
                    defaultFieldsFileName = defaultFieldsLongFileName;
                    resetDefaultFields = resetDefaultLongFields;
                    frequentFields = frequentLongFields;
                    recentFields = recentLongFields;
                    break;
            }

            ItemRow.DefaultRowItemsFileName = defaultFieldsFileName;
            ItemRow.ResetDefaultRowItems = resetDefaultFields;
            symbolRowContainer.FieldType = fieldType;
            symbolRowContainer.DefaultRowItemsFileName = defaultFieldsFileName;
            symbolRowContainer.ResetDefaultRowItems = resetDefaultFields;
            var defaultRowItems = symbolRowContainer.ReadDefaultRowItems();

            // Existing rows have their fields cleared and replaced with the new view's defaults,
            // so switching view discards the fields chosen for every row.
            if (symbolRowContainer.ItemRowList.Count > 0)
            {
                symbolRowContainer.ClearRowData();
                symbolRowContainer.OnApplyToAll(defaultRowItems);
            }

            // Folder refresh is skipped while the field sidebar is still empty, for example before
            // SetData has loaded it.
            if (fieldSideBar.GetData().Length != 0)
            {
                SetAsDefaultFields(defaultRowItems);
                SetFrequentAndRecentFields(viewType);
            }
        }

        /// <summary>
        /// Setting this always runs UpdateFieldManager, even when the value is unchanged, so every
        /// set reapplies defaults to existing rows.
        /// </summary>
        public EDLTimeAndSalesFieldTypeID ViewType
        {
            get { return viewType; }
            set 
            { 
                viewType = value;
                UpdateFieldManager(viewType);
            }
        }

        //Events
        private void ViewType_Checked(object sender, RoutedEventArgs e)
        {
            // The button's Tag holds the enum's integer value. The chosen view is written back to
            // parameters by name, for example "Short", which SetData later matches after
            // upper-casing.
            RadioButton rb = sender as RadioButton;
            ViewType = (EDLTimeAndSalesFieldTypeID)int.Parse(rb.Tag as string);
            parameters.View.Set($"{ViewType}");
        }

        /// <summary>
        /// Double-clicking in the symbol sidebar adds the selected symbols as new rows, passing
        /// them through SymbolListSvc join and split first; double-clicking in the field sidebar
        /// adds the selected fields to rows through AddRowData.
        /// </summary>
        private void FavouritesSideBar_SelectedItemDoubleClick(object sender, SelectedItemEventArgs e)
        {
            if (sender == symbolSideBar)
            {
                var symbolString = SymbolListSvc.JoinList(e.SelectedItem.ToArray());
                symbolRowContainer.AddData(SymbolListSvc.ToStringArray(symbolString, 20000));
            }
            else if (sender == fieldSideBar)
            {
                symbolRowContainer.AddRowData(e.SelectedItem.ToList());
            }
        }

        /// <summary>
        /// A splitter is usable only while its sidebar is expanded; Collapsed below disables it
        /// again.
        /// </summary>
        private void FavouritesSideBar_Expanded(object sender, RoutedEventArgs e)
        {
            if (sender == symbolSideBar)
                symbolSplitter.IsEnabled = true;
            else if (sender == fieldSideBar)
                fieldSplitter.IsEnabled = true;
        }

        private void FavouritesSideBar_Collapsed(object sender, RoutedEventArgs e)
        {
            if (sender == symbolSideBar)
                symbolSplitter.IsEnabled = false;
            else if (sender == fieldSideBar)
                fieldSplitter.IsEnabled = false;
        }

        /// <summary>
        /// Cursor override is global to the application and is cleared on mouse leave.
        /// </summary>
        private void ItemSplitter_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.SizeWE;
        }

        private void ItemSplitter_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// The symbol sidebar widens when dragged right and the field sidebar when dragged left,
        /// hence the opposite signs. For example, a field sidebar of 200 dragged by -30 becomes
        /// 230. Either width is capped at the window width, and the column is set to Auto so that
        /// it follows the sidebar.
        /// </summary>
        private void ItemSplitter_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            if (sender == symbolSplitter)
            {
                symbolSideBar.ExpandedWidth += e.HorizontalChange;
                if (symbolSideBar.ExpandedWidth > this.Width)
                    symbolSideBar.ExpandedWidth = this.Width;
                symbolColumnDef.Width = new GridLength(0, GridUnitType.Auto);
            }
            else if (sender == fieldSplitter)
            {
                fieldSideBar.ExpandedWidth -= e.HorizontalChange;
                if (fieldSideBar.ExpandedWidth > this.Width)
                    fieldSideBar.ExpandedWidth = this.Width;
                fieldColumnDef.Width = new GridLength(0, GridUnitType.Auto);
            }
            this.UpdateLayout();
        }

        private void BtnParameters_Click(object sender, RoutedEventArgs e)
        {
            // Parameters are passed by reference, so the dialog may replace the object this window
            // later fills and hands back through the callback.
            TimeAndSalesParameters.Execute(ref parameters, this);
        }

        /// <summary>
        /// Checks that there is at least one row and that no row is empty, listing each empty row
        /// with its one-based position, for example "IBM row = 2". It then records field and symbol
        /// usage before building the request.
        /// </summary>
        private void RetrieveData_Click()
        {
            //No symbol found
            if (symbolRowContainer.ItemRowList.Count == 0)
            {
                MessageBox.Show("No symbols found. Please select a symbol to retrieve data.", "No Data", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            //No field found
            IList<string> nullRows = new List<string>();
            for (int i = 0; i < symbolRowContainer.ItemRowList.Count; i++)
            {
                if (symbolRowContainer.ItemRowList[i].ItemList.Count == 0)
                {
                    nullRows.Add($"{symbolRowContainer.ItemRowList[i].Name} row = {(i + 1).ToString()}");
                }
            }
            if (nullRows.Count > 0)
            {
                MessageBox.Show($"Empty rows found ({string.Join(", ", nullRows)}). Please select fields for symbols.", "No Data", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // Usage updates are started before RetrieveData, which rewrites parameters and invokes
            // the callback.
            UpdateTimeAndSalesFieldDFFRList();
            UpdateSymbolFFRList();
            RetrieveData();
        }

        /// <summary>
        /// Escape closes the window, which raises Closed and therefore runs the same saving as any
        /// other close.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }


        /// <summary>
        /// Folders are saved on close only if the sidebars were loaded, and UI state on every close,
        /// including Escape. Both are saved before the services
        /// are deinitialised. Read services are not listed here because ReadSideBarData and
        /// SetFrequentAndRecentFields deinit them after each use.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Folders are written only when they were actually read, so a failed load does not
            // overwrite stored folders.
            ItemRow.SetAutoSuggestData -= SetAutoSuggestFieldData;
            ItemRow.SetAsDefault -= SetAsDefaultFields;
            if (sideBarDataLoaded)
            {
                SaveFieldFolders();
                SaveSymbolFolders();
            }
            SaveUIState(GetUIState());
            fieldListService.Deinit();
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
            fieldsLoadingTracker.Detach();
        }

        /// <summary>
        /// Gathers the field names of every row, keeping duplicates across rows, and sends the same
        /// list to both the frequent and the recent update for the current view. Completion is not
        /// awaited.
        /// </summary>
        private void UpdateTimeAndSalesFieldDFFRList()
        {
            var list = new List<string>();
            for (int i = 0; i < symbolRowContainer.ItemRowList.Count; i++)
            {
                list.AddRange(symbolRowContainer.ItemRowList[i].ItemList.GetAllNames());
            }

            using (var record = new XLUpdateFrequentTimeAndSalesFieldListParams(ViewType))
            {
                record.Add(list.ToArray());
                updateFrequentFieldsService.Init(record, _ => { });
            }

            using (var record = new XLUpdateRecentTimeAndSalesFieldListParams(ViewType))
            {
                record.Add(list.ToArray());
                updateRecentFieldsService.Init(record, _ => { });
            }
        }

        /// <summary>
        /// Sends all row symbols to both the frequent and the recent symbol lists under their
        /// stored names, without waiting for completion.
        /// </summary>
        private void UpdateSymbolFFRList()
        {
            using (var record = new XLUpdateFrequentSymbolListParams())
            {
                record.Name.Set(frequentSymbolsFileName);
                record.Add(symbolRowContainer.ItemRowList.GetAllNames().ToArray());
                updateFrequentSymbolsService.Init(record, _ => { });
            }
            using (var record = new XLUpdateRecentSymbolListParams())
            {
                record.Name.Set(recentSymbolsFileName);
                record.Add(symbolRowContainer.ItemRowList.GetAllNames().ToArray());
                updateRecentSymbolsService.Init(record, _ => { });
            }
        }

        /// <summary>
        /// Rebuilds the request in parameters: SymbolList and SymbolFieldsList are cleared and
        /// refilled in parallel, one entry per row, matching the index pairing SetData reads. The
        /// view name is set and the caller's callback is then invoked.
        /// </summary>
        private void RetrieveData()
        {
            //ViewParams
            parameters.SymbolList.Clear();
            if (parameters.SymbolFieldsList.Count > 0)
            {
                parameters.SymbolFieldsList.RemoveRange(0, parameters.SymbolFieldsList.Count);
            }

            for (int i = 0; i < symbolRowContainer.ItemRowList.Count; i++)
            {
                parameters.SymbolList.Append(symbolRowContainer.ItemRowList[i].Name);

                var arrayParams = new TStringArray();
                // Duplicate fields within a row are dropped while keeping first-seen order, so a
                // row with [Bid, Ask, Bid] sends [Bid, Ask].
                var names = symbolRowContainer.ItemRowList[i].ItemList.GetAllNames().Distinct().ToArray();
                arrayParams.AppendRange(names);

                parameters.SymbolFieldsList.Append(arrayParams);
            }

            parameters.View.Set(ViewType.ToString());
            this.retrieveDataCallback.Invoke();
        }
    }
}
