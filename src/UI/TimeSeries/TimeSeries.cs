/*
 * Runs a window where the user builds rows that pair each symbol with its fields for a time-series
 * request, backed by stored favourites and history lists. The constructor wires the static ItemRow
 * events, both side bars, the row container, the symbol search box and the retrieve button, then
 * calls SetData. SetData reads eight stored lists in one batch, fills the side bars, restores
 * their expansion state and adds rows from the incoming parameters. Auto-suggest requests run
 * asynchronously; their replies open a popup only while the same search box still holds the same
 * text. Retrieving validates the rows, sends field and symbol names to the frequent and recent
 * update services, writes the rows back into parameters and calls the callback; closing unhooks
 * events, saves folders and UI state, and releases services.
 */
using System;
using CommonUtility;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using DORLABEX.Common;
using DORLABEX.Common.Services;
using CU.ShMem;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using UI.Common.Controls;
using UI.Common.Data;
using UI.Common.Interfaces;
using UI.Common.Services;
using UI.Core;

namespace UI.TimeSeries
{
    public partial class TimeSeries
    {
        /// <summary>
        /// Reset list of default row items given both to ItemRow and to symbolRowContainer; the
        /// same list instance goes to each, so both reset to the single field it holds.
        /// </summary>
        private IList<string> resetDefaultFields = new List<string>() { "Last" };

        /// <summary>
        /// Text of the search box at the moment the last auto-suggest request was sent;
        /// OpenPopupIfFocused compares it with the current text so a late reply for older text
        /// opens no popup.
        /// </summary>
        private string focusedSearchText = String.Empty;
        /// <summary>
        /// Search box that sent the last auto-suggest request, either a field search passed in by
        /// ItemRow or the window's own symbolSearch; null until the first request.
        /// </summary>
        private ItemSearch focusedSearch;
        /// <summary>
        /// Attached in the constructor and detached in Window_Closed; its ButtonState is the
        /// retrieve button's DataContext.
        /// </summary>
        private FieldsLoadingTracker fieldsLoadingTracker = new FieldsLoadingTracker();

        /// <summary>
        /// The field side bar's "Defaults" category, looked up after its data is set;
        /// SetAsDefaultFields rewrites its items in place.
        /// </summary>
        private FavouriteCategoryViewModel folderDefaultFields;
        /// <summary>
        /// Set only when every read in ReadSideBarData replies within the wait; Window_Closed saves
        /// folders only when it is true, so closing after a failed read does not store the empty
        /// side bars' folder set under the stored names.
        /// </summary>
        private bool sideBarDataLoaded;

        /// <summary>
        /// Timeout in milliseconds for every blocking wait. ReadSideBarData waits once for all
        /// eight reads, so it blocks at most about 5000 ms, while ReadFieldSideBar waits for each
        /// of its three reads in turn and can block up to about 15000 ms.
        /// </summary>
        private const int toutMs = 5000;
        /// <summary>
        /// Names under which the stored parameters are read and written; defaultFieldsFileName is
        /// also handed to ItemRow and the row container.
        /// </summary>
        private const string fieldFoldersFileName = "FieldFolders.TS";
        private const string symbolFoldersFileName = "SymbolFolders.QT";
        private const string uiStateFileName = "UIState.TS";
        private const string defaultFieldsFileName = "DefaultFields.TS";

        /// <summary>
        /// Each service field is one reusable instance per request kind: Init starts a request with
        /// new parameters and Deinit releases it. The read services are released at the end of
        /// ReadSideBarData, the others in Window_Closed.
        /// </summary>
        private TimeSeriesFieldAutoCompleteService fieldAutoCompleteService = new TimeSeriesFieldAutoCompleteService();
        private SymbolAutoCompleteService symbolAutoCompleteService = new SymbolAutoCompleteService();
        /// <summary>
        /// Three separate create instances, so field folders, symbol folders and UI state can all
        /// be saved from Window_Closed without one Init replacing another's request.
        /// </summary>
        private CreateDefaultParamsService createFieldFoldersService = new CreateDefaultParamsService();
        private CreateDefaultParamsService createSymbolFoldersService = new CreateDefaultParamsService();
        private CreateDefaultParamsService createDefaultParamsService = new CreateDefaultParamsService();
        private CreateDefaultService createDefaultService = new CreateDefaultService();
        private ReadDefaultParamsService readFieldFoldersService = new ReadDefaultParamsService();
        private ReadDefaultParamsService readSymbolFoldersService = new ReadDefaultParamsService();
        private ReadDefaultParamsService readDefaultParamsService = new ReadDefaultParamsService();
        private ReadDefaultService readDefaultFieldsService = new ReadDefaultService();
        /// <summary>
        /// The read and update list services are built with the SvcType that picks the frequent or
        /// the recent list; the same class serves both.
        /// </summary>
        private ReadTimeSeriesFieldDFFRListService readFrequentFieldsService = new ReadTimeSeriesFieldDFFRListService(ReadTimeSeriesFieldDFFRListService.SvcType.ReadFrequent);
        private ReadTimeSeriesFieldDFFRListService readRecentFieldsService = new ReadTimeSeriesFieldDFFRListService(ReadTimeSeriesFieldDFFRListService.SvcType.ReadRecent);
        private ReadSymbolFFRListService readFrequentSymbolsService = new ReadSymbolFFRListService(ReadSymbolFFRListService.SvcType.ReadFrequent);
        private ReadSymbolFFRListService readRecentSymbolsService = new ReadSymbolFFRListService(ReadSymbolFFRListService.SvcType.ReadRecent);
        private UpdateTimeSeriesFieldDFFRListService updateFrequentFieldsService = new UpdateTimeSeriesFieldDFFRListService(UpdateTimeSeriesFieldDFFRListService.SvcType.UpdateFrequent);
        private UpdateTimeSeriesFieldDFFRListService updateRecentFieldsService = new UpdateTimeSeriesFieldDFFRListService(UpdateTimeSeriesFieldDFFRListService.SvcType.UpdateRecent);
        private UpdateSymbolFFRListService updateFrequentSymbolsService = new UpdateSymbolFFRListService(UpdateSymbolFFRListService.SvcType.UpdateFrequent);
        private UpdateSymbolFFRListService updateRecentSymbolsService = new UpdateSymbolFFRListService(UpdateSymbolFFRListService.SvcType.UpdateRecent);

        /// <summary>
        /// Called by RetrieveData once parameters holds the current rows and settings; the
        /// constructor's caller supplies it.
        /// </summary>
        private readonly Action retrieveDataCallback;
        /// <summary>
        /// Starts as the object passed to the constructor. BtnParameters_Click hands it to
        /// TimeSeriesParameters.Execute by ref, so it may be replaced there; RetrieveData rewrites
        /// its symbol and field lists.
        /// </summary>
        private XLTimeSeriesParams parameters;

        public TimeSeries(System.Windows.Window owner, XLTimeSeriesParams data, Action callback)
        {
            // InitializeComponent must run first, because every step below uses controls it
            // creates.
            InitializeComponent();

            // Save owner on Master View, to be used as parent for other Windows
            Owner = owner;
            if (Owner == null)
            {
                // If no owner is defined, show up in center screen
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                // If owner is defined, show up in center owner
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            // The file name and reset list given to ItemRow match the ones given to
            // symbolRowContainer below, so rows and container read and reset the same stored
            // defaults.
            ItemRow.DefaultRowItemsFileName = defaultFieldsFileName;
            ItemRow.ResetDefaultRowItems = resetDefaultFields;

            // These three handlers are attached on ItemRow rather than on a control instance, and
            // Window_Closed removes them again.
            ItemRow.SetAutoSuggestData += SetAutoSuggestFieldData;
            ItemRow.SetAsDefault += SetAsDefaultFields;
            // When rows signal a change of time-series fields, FilterSymbolFields filters the
            // shared field list by the current aggregation.
            ItemRow.SetTimeSeriesFields += FilterSymbolFields;

            // Field SideBar and RowContainer
            fieldsLoadingTracker.Attach();

            // Each side bar gets its own drag format first and the row container's second; the
            // container below gets them the other way round, which pairs dragging between the two.
            fieldSideBar.LoadFavouritesSideBar(ItemType.Field, null, DragDropFormat.FieldSideBar.ToString(), DragDropFormat.FieldContainer.ToString());
            fieldSideBar.SelectedItemDoubleClick += FavouritesSideBar_SelectedItemDoubleClick;
            fieldSideBar.SaveDefaults += SaveDefaultFields;

            symbolSideBar.LoadFavouritesSideBar(ItemType.Symbol, null, DragDropFormat.SymbolSideBar.ToString(), DragDropFormat.SymbolContainer.ToString());
            // Description mode is 2 when the ShowSymbolsDescription setting is on and 1 otherwise;
            // the row container below uses the same rule so both show symbols alike.
            symbolSideBar.ShowDescriptionMode = CommonPluginSettings.CurrentSettings.ShowSymbolsDescription ? 2 : 1;
            symbolSideBar.SelectedItemDoubleClick += FavouritesSideBar_SelectedItemDoubleClick;

            symbolRowContainer.LoadItemRowContainer(ItemType.Symbol, DragDropFormat.SymbolContainer.ToString(), DragDropFormat.SymbolSideBar.ToString(), defaultFieldsFileName, resetDefaultFields, true);
            symbolRowContainer.FieldType = FieldType.TimeSeries;
            symbolRowContainer.ShowDescriptionMode = CommonPluginSettings.CurrentSettings.ShowSymbolsDescription ? 2 : 1;

            // SearchSymbolCallback opens the advanced symbol search dialog for the typed pattern;
            // AddData and SetAutoSuggestData feed the row container and the auto-suggest popup.
            symbolSearch.LoadItemSearch(ItemType.Symbol, SearchSymbolCallback, true, true, true);
            symbolSearch.AddData += AddSymbolData;
            symbolSearch.SetAutoSuggestData += SetAutoSuggestSymbolData;

            btnRetrieveData.RetrieveClick += RetrieveData_Click;
            btnRetrieveData.DataContext = fieldsLoadingTracker.ButtonState;

            // Both must be set before SetData, which reads its rows from parameters; the callback
            // is only used later by RetrieveData.
            retrieveDataCallback = callback;
            parameters = data;

            SetData();
        }

        #region Setting Values
        /// <summary>
        /// Loads everything the window shows. The order matters: side bar data first, then the
        /// Defaults lookup, then the UI state, and last the rows built from parameters.
        /// </summary>
        public void SetData()
        {
            CoreNameCategoryList fieldCategories = new CoreNameCategoryList();
            CoreNameCategoryList symbolCategories = new CoreNameCategoryList();
            // Starts with the state's default values, which stay in place when nothing is stored
            // or the read fails.
            UIStateData uiState = new UIStateData();

            // Fills the three objects passed by ref; on a failed batch read they stay as created,
            // so the side bars get empty lists.
            ReadSideBarData(ref fieldCategories, ref symbolCategories, ref uiState);

            fieldSideBar.SetData(fieldCategories);
            symbolSideBar.SetData(symbolCategories);
            // Must run after fieldSideBar.SetData, because SetAsDefaultFields writes into this
            // category; if no Defaults category was loaded this stays null and
            // SetAsDefaultFields leaves the side bar as it is.
            folderDefaultFields = fieldSideBar.GetCategory("Defaults");

            // Runs after both side bars hold their categories, so the expanded category names it
            // carries can refer to loaded categories.
            SetUIState(uiState);

            var view = parameters.GetView();
            // SymbolList and SymbolFieldsList are parallel: entry i of the second holds the fields
            // for symbol i of the first, the same layout RetrieveData writes.
            TStringArrayView[] symFldLists = view.SymbolFieldsList.AsEnumerable().ToArray();
            // An empty symbol list gives an empty list, so the loop below adds no rows.
            List<string> syms = view.SymbolList.Count > 0 ? view.SymbolList.GetStringList() : new List<string>();

            for (int i = 0; i < syms.Count; i++)
            {
                // One row per symbol, for example SymbolList ["A","B"] with SymbolFieldsList
                // [["Last"],["Open","Close"]] gives row A with Last and row B with Open and Close;
                // symFldLists must hold an entry for each symbol index.
                symbolRowContainer.AddData(syms[i], symFldLists[i].GetStringList());
            }
        }

        /// <summary>
        /// Snapshot of both side bars' expansion state, which Window_Closed passes to SaveUIState.
        /// </summary>
        private UIStateData GetUIState()
        {
            return new UIStateData
            {
                FieldSideBarUIState = fieldSideBar.GetUIState(),
                SymbolSideBarUIState = symbolSideBar.GetUIState()
            };
        }

        private void SetUIState(UIStateData data)
        {
            fieldSideBar.SetUIState(data.FieldSideBarUIState);
            symbolSideBar.SetUIState(data.SymbolSideBarUIState);
        }

        /// <summary>
        /// Reads only the stored UI state with one blocking request. An error shows the message and
        /// returns defaults, a timeout returns defaults silently, and an empty record leaves the
        /// defaults unchanged.
        /// </summary>
        private UIStateData ReadUIState()
        {
            UIStateData data = new UIStateData();
            using (var parameters = new XLReadDefaultParams())
            {
                parameters.Name.Set(uiStateFileName);
                // The status callback does nothing because the reply is awaited synchronously
                // below.
                using (var readUIStateService = new ReadDefaultParamsService(parameters, _ => { }))
                {
                    if (readUIStateService.IsError)
                    {
                        MessageBox.Show(readUIStateService.ErrorView.GetString());
                        return data;
                    }

                    if (NodeSvcUtil.WaitForReply(readUIStateService.InnerNodeSvc, toutMs))
                    {
                        TVarRecordView view = readUIStateService.RpView;
                        if (view.Count > 0)
                        {
                            // Expanded categories are stored as one comma-joined string, for
                            // example "Frequent,Recent" becomes two names; an empty stored string
                            // splits into a single empty name.
                            data.FieldSideBarUIState.IsExpanded = view.GetValue("IsFieldSideBarExpanded").GetBool();
                            data.FieldSideBarUIState.ExpandedCategories = view.GetValue("ExpandedFieldCategories").GetString().Split(',');
                            data.SymbolSideBarUIState.IsExpanded = view.GetValue("IsSymbolSideBarExpanded").GetBool();
                            data.SymbolSideBarUIState.ExpandedCategories = view.GetValue("ExpandedSymbolCategories").GetString().Split(',');
                        }
                    }
                    return data;
                }
            }
        }

        /// <summary>
        /// Builds the field categories with three blocking reads in turn, each up to toutMs. Each
        /// category is added only when its read succeeds and returns names, so the result holds
        /// Frequent, Recent and Defaults in that order with any failed one left out.
        /// </summary>
        private CoreNameCategoryList ReadFieldSideBar()
        {
            CoreNameCategoryList data = new CoreNameCategoryList();

            using (var parameters = new XLReadFrequentTimeSeriesFieldListParams(EDLTimeSeriesFieldTypeID.Standard))
            using (var readFFSvc = new ReadTimeSeriesFieldDFFRListService(parameters, _ => { }))
            {
                // An error shows its message and skips the category; the later reads still run.
                if (readFFSvc.IsError)
                {
                    MessageBox.Show(readFFSvc.ErrorView.GetString());
                }
                else if (NodeSvcUtil.WaitForReply(readFFSvc.InnerNodeSvc, toutMs))
                {
                    TVarRecordView view = readFFSvc.RpView;
                    if (view.Names.NotNull)
                    {
                        // This path uses the names as returned, while ReadSideBarData builds the
                        // same category with GetFrequentNames.
                        data.Add(new CoreNameCategory("Frequent", view.Names.GetStringList()));
                    }
                }
            }

            using (var parameters = new XLReadRecentTimeSeriesFieldListParams(EDLTimeSeriesFieldTypeID.Standard))
            using (var readFFSvc = new ReadTimeSeriesFieldDFFRListService(parameters, _ => { }))
            {
                if (readFFSvc.IsError)
                {
                    MessageBox.Show(readFFSvc.ErrorView.GetString());
                }
                else if (NodeSvcUtil.WaitForReply(readFFSvc.InnerNodeSvc, toutMs))
                {
                    TVarRecordView view = readFFSvc.RpView;
                    if (view.Names.NotNull)
                    {
                        data.Add(new CoreNameCategory("Recent", view.Names.GetStringList()));
                    }
                }
            }

            using (var parameters = new XLReadDefault())
            {
                parameters.Name.Set(defaultFieldsFileName);
                using (var readDefSvc = new ReadDefaultService(parameters, _ => { }))
                {
                    if (readDefSvc.IsError)
                    {
                        MessageBox.Show(readDefSvc.ErrorView.GetString());
                    }
                    else if (NodeSvcUtil.WaitForReply(readDefSvc.InnerNodeSvc, toutMs))
                    {
                        TVarRecordView view = readDefSvc.RpView;
                        if (view.Names.NotNull)
                        {
                            // Defaults come from GetDefaultNames here, while ReadSideBarData
                            // orders them by their stored values itself.
                            data.Add(new CoreNameCategory("Defaults", view.GetDefaultNames()));
                        }
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Same pattern as ReadFieldSideBar with two reads, giving Frequent then Recent, each only
        /// when its read succeeds and has names.
        /// </summary>
        private CoreNameCategoryList ReadSymbolSideBar()
        {
            CoreNameCategoryList data = new CoreNameCategoryList();

            using (var parameters = new XLReadFrequentSymbolListParams())
            using (var readFFSvc = new ReadSymbolFFRListService(parameters, _ => { }))
            {
                if (readFFSvc.IsError)
                {
                    MessageBox.Show(readFFSvc.ErrorView.GetString());
                }
                else if (NodeSvcUtil.WaitForReply(readFFSvc.InnerNodeSvc, toutMs))
                {
                    TVarRecordView view = readFFSvc.RpView;
                    if (view.Names.NotNull)
                    {
                        data.Add(new CoreNameCategory("Frequent", view.Names.GetStringList()));
                    }
                }
            }

            using (var parameters = new XLReadRecentSymbolListParams())
            using (var readFFSvc = new ReadSymbolFFRListService(parameters, _ => { }))
            {
                if (readFFSvc.IsError)
                {
                    MessageBox.Show(readFFSvc.ErrorView.GetString());
                }
                else if (NodeSvcUtil.WaitForReply(readFFSvc.InnerNodeSvc, toutMs))
                {
                    TVarRecordView view = readFFSvc.RpView;
                    if (view.Names.NotNull)
                    {
                        data.Add(new CoreNameCategory("Recent", view.Names.GetStringList()));
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Starts all eight reads, waits for all of them together once, then turns the replies into
        /// categories and UI state. Field categories come in the order Frequent, Recent, Defaults
        /// and then the stored folders; symbol categories in the order Frequent, Recent and then
        /// the folders.
        /// </summary>
        private void ReadSideBarData(ref CoreNameCategoryList fieldCategories, ref CoreNameCategoryList symbolCategories, ref UIStateData uiState)
        {
            // Init is called inside each using block, so it runs while its parameters are still
            // alive; they are disposed as soon as the block ends.
            using (var parameters = new XLReadFrequentTimeSeriesFieldListParams(EDLTimeSeriesFieldTypeID.Standard))
            {
                readFrequentFieldsService.Init(parameters);
            }

            using (var parameters = new XLReadRecentTimeSeriesFieldListParams(EDLTimeSeriesFieldTypeID.Standard))
            {
                readRecentFieldsService.Init(parameters);
            }

            using (var parameters = new XLReadDefault())
            {
                parameters.Name.Set(defaultFieldsFileName);
                readDefaultFieldsService.Init(parameters);
            }

            using (var parameters = new XLReadDefaultParams())
            {
                parameters.Name.Set(fieldFoldersFileName);
                readFieldFoldersService.Init(parameters);
            }

            using (var parameters = new XLReadFrequentSymbolListParams())
            {
                readFrequentSymbolsService.Init(parameters);
            }

            using (var parameters = new XLReadRecentSymbolListParams())
            {
                readRecentSymbolsService.Init(parameters);
            }

            using (var parameters = new XLReadDefaultParams())
            {
                parameters.Name.Set(symbolFoldersFileName);
                readSymbolFoldersService.Init(parameters);
            }

            using (var parameters = new XLReadDefaultParams())
            {
                parameters.Name.Set(uiStateFileName);
                readDefaultParamsService.Init(parameters);
            }

            // If any read misses the timeout nothing below runs: the ref arguments stay empty and
            // sideBarDataLoaded stays false.
            if (NodeSvcUtil.WaitForAll(toutMs,
                readFieldFoldersService, readSymbolFoldersService, readDefaultParamsService, readDefaultFieldsService,
                readFrequentFieldsService, readRecentFieldsService, readFrequentSymbolsService, readRecentSymbolsService))
            {
                // Each bare block below scopes its own reply view variable.
                sideBarDataLoaded = true;
                {
                    TVarRecordView freqFildsRpView = readFrequentFieldsService.RpView;
                    // A null name list still adds an empty category, so after a successful wait
                    // Frequent and Recent are always present.
                    fieldCategories.Add(new CoreNameCategory("Frequent", freqFildsRpView.Names.NotNull ? freqFildsRpView.GetFrequentNames() : new string[0]));
                }

                {
                    TVarRecordView recntFldsRpView = readRecentFieldsService.RpView;
                    fieldCategories.Add(new CoreNameCategory("Recent", recntFldsRpView.Names.NotNull ? recntFldsRpView.GetRecentNames() : new string[0]));
                }

                {
                    TVarRecordView defFldsRpView = readDefaultFieldsService.RpView;
                    // Default field names come back as a sorted name array with a parallel array
                    // of long values; names and values at the same index belong together.
                    TSortedStringArrayView names = defFldsRpView.Names;
                    TVarArrayView values = defFldsRpView.Values;
                    // If either array is null an empty Defaults category is still added, so
                    // folderDefaultFields can be found later.
                    if (names.IsNull || values.IsNull)
                    {
                        fieldCategories.Add(new CoreNameCategory("Defaults", Enumerable.Empty<string>()));
                    }
                    else
                    {
                        // Names are reordered by their values, for example names
                        // ["Close","Last","Open"] with values [2,0,1] give Last, Open, Close.
                        fieldCategories.Add(new CoreNameCategory("Defaults",
                            Enumerable.Range(0, (int)names.Count)
                                .Select(index => new { Name = names.GetStringAt((uint)index), Value = values.GetScalarAt<long>((uint)index) })
                                .OrderBy(item => item.Value).Select(item => item.Name)));
                    }
                }

                {
                    TVarRecordView fldFdrsRpView = readFieldFoldersService.RpView;
                    // Each record entry is one user folder: its name is the folder title and its
                    // value the comma-joined field names written by SaveFieldFolders.
                    for (uint i = 0; i < fldFdrsRpView.Count; i++)
                    {
                        String name = fldFdrsRpView.GetNameAt(i).GetString();
                        String fields = fldFdrsRpView.GetValueAt(i).GetString();
                        // An empty or null value gives an empty folder; for example "Last,Volume"
                        // gives a folder with two fields.
                        fieldCategories.Add(new CoreNameCategory(name, String.IsNullOrEmpty(fields) ? new string[0] : fields.Split(',')));
                    }
                }

                {
                    TVarRecordView symFreqList = readFrequentSymbolsService.RpView;
                    symbolCategories.Add(new CoreNameCategory("Frequent", symFreqList.Names.NotNull ? symFreqList.GetFrequentNames() : new string[0]));
                }

                {
                    TVarRecordView symRcntList = readRecentSymbolsService.RpView;
                    symbolCategories.Add(new CoreNameCategory("Recent", symRcntList.Names.NotNull ? symRcntList.GetRecentNames() : new string[0]));
                }

                {
                    // Symbol folders are stored the same way as field folders, except that each
                    // symbol is escaped before joining.
                    TVarRecordView symFdrsRpView = readSymbolFoldersService.RpView;
                    for (uint i = 0; i < symFdrsRpView.Count; i++)
                    {
                        String name = symFdrsRpView.GetNameAt(i).GetString();
                        String symbols = symFdrsRpView.GetValueAt(i).GetString();
                        string[] data = String.IsNullOrEmpty(symbols) ? new string[0] : symbols.Split(',');
                        for (int j = 0; j < data.Length; j++)
                        {
                            // Undoes the EscapePunctuation that SaveSymbolFolders applies to each
                            // symbol before joining them with commas.
                            data[j] = StringUtility.UnescapePunctuation(data[j]);
                        }
                        symbolCategories.Add(new CoreNameCategory(name, data));
                    }
                }

                {
                    TVarRecordView uiStaRpView = readDefaultParamsService.RpView;
                    // Same keys and comma format as ReadUIState and SaveUIState; an empty record
                    // leaves the defaults in uiState.
                    if (uiStaRpView.Count > 0)
                    {
                        uiState.FieldSideBarUIState.IsExpanded = uiStaRpView.GetValue("IsFieldSideBarExpanded").GetBool();
                        uiState.FieldSideBarUIState.ExpandedCategories = uiStaRpView.GetValue("ExpandedFieldCategories").GetString().Split(',');
                        uiState.SymbolSideBarUIState.IsExpanded = uiStaRpView.GetValue("IsSymbolSideBarExpanded").GetBool();
                        uiState.SymbolSideBarUIState.ExpandedCategories = uiStaRpView.GetValue("ExpandedSymbolCategories").GetString().Split(',');
                    }
                }
            }

            // All eight read services are released whether or not the wait succeeded; they are
            // only Init again by a new call of this method.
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

        #region Saving Values
        /// <summary>
        /// Stores the four expansion values under uiStateFileName, with the same keys that
        /// ReadSideBarData reads. The request is started without waiting for its reply.
        /// </summary>
        private void SaveUIState(UIStateData data)
        {
            using (XLCreateDefaultParams param = new XLCreateDefaultParams())
            {
                param.Name.Set(uiStateFileName);
                param.Content.Set("IsFieldSideBarExpanded", data.FieldSideBarUIState.IsExpanded);
                // Category names are joined with commas to match the Split on read; a name
                // containing a comma would be read back as two names.
                param.Content.Set("ExpandedFieldCategories", String.Join(",", data.FieldSideBarUIState.ExpandedCategories));
                param.Content.Set("IsSymbolSideBarExpanded", data.SymbolSideBarUIState.IsExpanded);
                param.Content.Set("ExpandedSymbolCategories", String.Join(",", data.SymbolSideBarUIState.ExpandedCategories));

                createDefaultParamsService.Init(param, _ => { }, null);
            }
        }

        /// <summary>
        /// Stores every field folder that is not read-only as one entry, keyed by its title with
        /// the comma-joined field names as value, under fieldFoldersFileName; ReadSideBarData
        /// rebuilds the folders from these entries.
        /// </summary>
        private void SaveFieldFolders()
        {
            using (XLCreateDefaultParams param = new XLCreateDefaultParams())
            {
                param.Name.Set(fieldFoldersFileName);
                foreach (FavouriteCategoryViewModel category in fieldSideBar.GetData())
                {
                    // Read-only categories are skipped and not written to the folder file.
                    if (!category.IsReadOnlyCategory())
                        param.Content.Set(category.Text, String.Join(",", category.GetItemNames()));
                }
                createFieldFoldersService.Init(param, _ => { }, null);
            }
        }

        /// <summary>
        /// Same layout as SaveFieldFolders, but each symbol is escaped with
        /// StringUtility.EscapePunctuation before the comma join, and ReadSideBarData unescapes it.
        /// </summary>
        private void SaveSymbolFolders()
        {
            using (XLCreateDefaultParams param = new XLCreateDefaultParams())
            {
                param.Name.Set(symbolFoldersFileName);
                foreach (FavouriteCategoryViewModel category in symbolSideBar.GetData())
                {
                    if (!category.IsReadOnlyCategory())
                        param.Content.Set(category.Text, String.Join(",", category.FavouriteItems.
                            Select(i => StringUtility.EscapePunctuation(i.Text))));
                }
                createSymbolFoldersService.Init(param, _ => { }, null);
            }
        }

        /// <summary>
        /// Handler for the field side bar's SaveDefaults: stores the given field list under
        /// defaultFieldsFileName, which ReadSideBarData reads back as the Defaults category. The
        /// request is started without waiting.
        /// </summary>
        private void SaveDefaultFields(IList<string> fields)
        {
            using (XLCreateDefault param = new XLCreateDefault())
            {
                param.Name.Set(defaultFieldsFileName);
                param.AddRange(fields);
                createDefaultService.Init(param, _ => { }, null);
            }
        }
        #endregion

        #region SetAutoSuggest Methods
        /// <summary>
        /// Handler for ItemRow.SetAsDefault: replaces the items shown in the Defaults category. It
        /// changes only the side bar; nothing is stored from here.
        /// </summary>
        private void SetAsDefaultFields(IList<string> fields)
        {
            // Null when no Defaults category was loaded; the side bar is then left as it is.
            if (folderDefaultFields == null)
                return;

            // Cleared first so the category ends up holding exactly the given fields in their
            // given order.
            folderDefaultFields.FavouriteItems.Clear();

            foreach (var field in fields)
            {
                folderDefaultFields.FavouriteItems.Add(new FavouriteItemViewModel(field, folderDefaultFields));
            }
        }

        /// <summary>
        /// Handler for a field search box asking for suggestions; does nothing while auto-suggest
        /// is turned off in the settings. The reply arrives later in
        /// TimeSeriesFieldAutoComplete_StatusChanged.
        /// </summary>
        private void SetAutoSuggestFieldData(ItemSearch fieldSearch)
        {
            if (!CommonPluginSettings.CurrentSettings.ShowSearchAutoSuggest)
                return;

            // Remembers which box asked and its text at this moment, so the reply only opens a
            // popup if neither has changed.
            focusedSearch = fieldSearch;
            focusedSearchText = focusedSearch.GetText();

            using (XLTimeSeriesFieldAutoCompleteParams param = new XLTimeSeriesFieldAutoCompleteParams())
            {
                param.Keyword.Set(focusedSearchText);
                param.FieldType.Set(EDLTimeSeriesFieldTypeID.Standard);

                // Each call starts a new request on the same service instance with the current
                // keyword.
                fieldAutoCompleteService.Init(param, TimeSeriesFieldAutoComplete_StatusChanged);
            }
        }

        /// <summary>
        /// Reply handler for field auto-complete. An error shows its message and leaves the popup
        /// lists as they were; otherwise the three lists are replaced and the popup may open.
        /// </summary>
        private void TimeSeriesFieldAutoComplete_StatusChanged(INodeSvcT<XLTimeSeriesFieldAutoCompleteParamsView, TFieldAutoCompleteView> service)
        {
            if (service.IsError)
            {
                var error = service.ErrorView;
                MessageBox.Show(error.GetString());
                return;
            }

            var reply = service.RpView;
            // Null lists are replaced by empty ones so the Count checks in OpenPopupIfFocused
            // cannot hit null.
            AutoSuggest.SearchList = reply.CompleteList.GetStringList() ?? new List<string>();
            AutoSuggest.HistoryList = reply.RecentList.GetStringList() ?? new List<string>();
            AutoSuggest.FavoritesList = reply.FrequentList.GetStringList() ?? new List<string>();

            OpenPopupIfFocused();
        }

        /// <summary>
        /// Callback from the symbol search box: shows the advanced symbol search as a modal child
        /// of this window and adds its result as rows.
        /// </summary>
        private void SearchSymbolCallback(string pattern)
        {
            // This local variable shadows the window's symbolSearch box inside this method.
            AdvancedSymbolSearch symbolSearch = new AdvancedSymbolSearch(pattern, false);
            symbolSearch.Owner = this;
            symbolSearch.ShowDialog();

            // Only an OK result with at least one symbol adds rows; cancelling or an empty result
            // changes nothing.
            if (symbolSearch.DialogResult == true)
            {
                // Being OK, add result to data list.
                var result = symbolSearch.GetResult();
                if (result.Any())
                {
                    symbolRowContainer.AddData(result.ToList());
                }
            }
        }

        private void AddSymbolData(IList<string> symbols)
        {
            symbolRowContainer.AddData(symbols);
        }

        /// <summary>
        /// Symbol counterpart of SetAutoSuggestFieldData: the focused box is always the window's
        /// own symbolSearch, and the reply arrives in SymbolAutoComplete_StatusChanged.
        /// </summary>
        private void SetAutoSuggestSymbolData()
        {
            if (!CommonPluginSettings.CurrentSettings.ShowSearchAutoSuggest)
                return;

            focusedSearch = symbolSearch;
            focusedSearchText = focusedSearch.GetText();

            using (var param = new XLSymbolAutoCompleteParams())
            {
                param.Keyword.Set(focusedSearchText);
                // Searches with the search type "ALL".
                param.SearchType.Set("ALL");

                symbolAutoCompleteService.Init(param, SymbolAutoComplete_StatusChanged);
            }
        }

        /// <summary>
        /// Reply handler for symbol auto-complete; same steps as the field handler, except the
        /// search list comes from ServerList instead of CompleteList.
        /// </summary>
        private void SymbolAutoComplete_StatusChanged(INodeSvcT<XLSymbolAutoCompleteParamsView, TSymbolAutoCompleteView> service)
        {
            if (service.IsError)
            {
                var error = service.ErrorView;
                MessageBox.Show(error.GetString());
                return;
            }

            var reply = service.RpView;
            AutoSuggest.SearchList = reply.ServerList.GetStringList() ?? new List<string>();
            AutoSuggest.HistoryList = reply.RecentList.GetStringList() ?? new List<string>();
            AutoSuggest.FavoritesList = reply.FrequentList.GetStringList() ?? new List<string>();

            OpenPopupIfFocused();
        }
        #endregion

        #region UI Event Handlers
        /// <summary>
        /// Escape closes the window, which runs Window_Closed and its saves.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        /// <summary>
        /// Tear-down in a fixed order: unhook the ItemRow events, save folders and UI state, then
        /// release the services. The saves must come before the create services are released, since
        /// they start requests on them.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Remove event handlers
            ItemRow.SetAutoSuggestData -= SetAutoSuggestFieldData;
            // The handlers were attached on ItemRow in the constructor, so they are removed here
            // when the window closes.
            ItemRow.SetAsDefault -= SetAsDefaultFields;
            ItemRow.SetTimeSeriesFields -= FilterSymbolFields;

            // Save the folders info, only if the side bars were loaded.
            if (sideBarDataLoaded)
            {
                // Both folder saves depend on sideBarDataLoaded, set only by a successful read in
                // ReadSideBarData.
                SaveFieldFolders();
                SaveSymbolFolders();
            }

            // UI state is saved even when the side bars failed to load.
            SaveUIState(GetUIState());

            // Deinit all services
            fieldAutoCompleteService.Deinit();
            // The read services are missing from this list because ReadSideBarData already
            // released them.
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
        /// Opens the suggestion popup only when a box has sent a request, that box still has focus,
        /// its text still equals the text the request was sent for, and at least one list has
        /// entries. For example, a request sent for "ab" whose reply arrives after the user typed
        /// "abc" opens nothing.
        /// </summary>
        private void OpenPopupIfFocused()
        {
            if (focusedSearch != null && focusedSearch.IsSearchTextBoxFocused() && focusedSearchText.Equals(focusedSearch.GetText()) &&
                (AutoSuggest.SearchList.Count > 0 || AutoSuggest.HistoryList.Count > 0 || AutoSuggest.FavoritesList.Count > 0))
                focusedSearch.OpenPopup();
        }

        /// <summary>
        /// Double-clicking a side bar item adds rows when it comes from the symbol side bar, or
        /// adds the fields to the rows when it comes from the field side bar.
        /// </summary>
        private void FavouritesSideBar_SelectedItemDoubleClick(object sender, SelectedItemEventArgs e)
        {
            if (sender == symbolSideBar)
            {
                // The selected symbols are joined and split again through SymbolListSvc before
                // being added as rows.
                String joined = SymbolListSvc.JoinList(e.SelectedItem.ToArray());
                symbolRowContainer.AddData(SymbolListSvc.ToStringArray(joined, 20000));
            }
            else if (sender == fieldSideBar)
            {
                symbolRowContainer.AddRowData(e.SelectedItem.ToList());
            }
        }

        /// <summary>
        /// A splitter is usable only while its side bar is expanded; Collapsed below disables it
        /// again.
        /// </summary>
        private void FavouritesSideBar_Expanded(object sender, RoutedEventArgs e)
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

        private void FavouritesSideBar_Collapsed(object sender, RoutedEventArgs e)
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
        /// Sets the cursor for the whole application, which is why MouseLeave must clear it.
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
        /// Resizes a side bar by dragging its splitter. The symbol bar grows by the horizontal
        /// change and the field bar shrinks by it, so dragging right by 30 widens the symbol bar by
        /// 30 and narrows the field bar by 30.
        /// </summary>
        private void ItemSplitter_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (sender == symbolSplitter)
            {
                // The width is capped at the window's Width.
                symbolSideBar.ExpandedWidth += e.HorizontalChange;
                if (symbolSideBar.ExpandedWidth > this.Width)
                {
                    symbolSideBar.ExpandedWidth = this.Width;
                }
                // The column is set to Auto so it follows the side bar's new width.
                symbolColumnDef.Width = GridLength.Auto;
            }
            else if (sender == fieldSplitter)
            {
                fieldSideBar.ExpandedWidth -= e.HorizontalChange;
                if (fieldSideBar.ExpandedWidth > this.Width)
                {
                    fieldSideBar.ExpandedWidth = this.Width;
                }
                fieldColumnDef.Width = GridLength.Auto;
            }
            // Forces a layout pass so the new widths show while the drag goes on.
            this.UpdateLayout();
        }

        /// <summary>
        /// Opens the parameters dialog, showing the multiple time reference and the start/end time
        /// options according to the exchanges of the current rows.
        /// </summary>
        private void BtnParameters_Click(object sender, RoutedEventArgs e)
        {
            List<string> exchanges = symbolRowContainer.GetFlexExchanges();
            bool showMultiTimeRef = SymbolHelper.HasMultiTimeRefExchanges(exchanges, CommonUIDataService.Instance.GetMultiTimeRefExchanges());
            bool showIntStartEnd = SymbolHelper.HasIntStartEndTimeRefExchanges(exchanges, CommonUIDataService.Instance.GetMultiTimeRefExchanges());

            // Passed by ref, so parameters may be a different object afterwards.
            TimeSeriesParameters.Execute(ref parameters, this, showMultiTimeRef, showIntStartEnd);

            // If this window is not visible after the dialog, it is shown modally again.
            if (Visibility != Visibility.Visible)
                ShowDialog();
        }

        /// <summary>
        /// Handler for the retrieve button: refuses to go on with no rows or with any row that has
        /// no fields, then updates the frequent and recent lists and retrieves.
        /// </summary>
        private void RetrieveData_Click()
        {
            if (symbolRowContainer.ItemRowList.Count == 0)
            {
                MessageBox.Show("No symbols found. Please select a symbol to retrieve data.", "No Data", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            IList<string> noFieldsRows = new List<string>();
            // Collects every row without fields, for example an empty second row named Y gives "Y
            // row = 2", using the 1-based row position.
            for (int i = 0; i < symbolRowContainer.ItemRowList.Count; i++)
            {
                if (symbolRowContainer.ItemRowList[i].ItemList.Count == 0)
                {
                    noFieldsRows.Add(string.Format("{0} row = {1}", symbolRowContainer.ItemRowList[i].Name, (i + 1).ToString()));
                }
            }
            // All empty rows are listed in one message and nothing is retrieved.
            if (noFieldsRows.Count > 0)
            {
                MessageBox.Show(string.Format("Empty rows found ({0}). Please select fields for symbols.", String.Join(", ", noFieldsRows)), "No Data", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // Update DFFR List
            UpdateTimeSeriesFieldDFFRList();
            // Both list updates are only started, without waiting for their replies, before
            // RetrieveData runs.
            UpdateSymbolFFRList();

            RetrieveData();
        }
        #endregion

        #region Service Methods
        /// <summary>
        /// Sends the field names of all rows to both the frequent and the recent field lists.
        /// </summary>
        private void UpdateTimeSeriesFieldDFFRList()
        {
            List<string> allRows = new List<string>();
            for (int i = 0; i < symbolRowContainer.ItemRowList.Count; i++)
            {
                // Names are added row by row without removing duplicates, so "Last" in two rows is
                // sent twice.
                allRows.AddRange(symbolRowContainer.ItemRowList[i].ItemList.GetAllNames());
            }

            // Update Frequently Created Fields List
            using (XLUpdateFrequentTimeSeriesFieldListParams param = new XLUpdateFrequentTimeSeriesFieldListParams(EDLTimeSeriesFieldTypeID.Standard))
            {
                param.Add(allRows.ToArray());
                updateFrequentFieldsService.Init(param, _ => { }, null);
            }

            // Update Recently Created Fields List
            using (XLUpdateRecentTimeSeriesFieldListParams param = new XLUpdateRecentTimeSeriesFieldListParams(EDLTimeSeriesFieldTypeID.Standard))
            {
                param.Add(allRows.ToArray());
                updateRecentFieldsService.Init(param, _ => { }, null);
            }
        }

        /// <summary>
        /// Sends all row symbols, in row order, to both the frequent and the recent symbol lists.
        /// </summary>
        private void UpdateSymbolFFRList()
        {
            // Update Frequently Created Symbol List
            using (XLUpdateFrequentSymbolListParams param = new XLUpdateFrequentSymbolListParams())
            {
                param.Add(symbolRowContainer.ItemRowList.GetAllNames().ToArray());
                updateFrequentSymbolsService.Init(param, _ => { }, null);
            }

            // Update Recently Created Symbol List
            using (XLUpdateRecentSymbolListParams param = new XLUpdateRecentSymbolListParams())
            {
                param.Add(symbolRowContainer.ItemRowList.GetAllNames().ToArray());
                updateRecentSymbolsService.Init(param, _ => { }, null);
            }
        }

        /// <summary>
        /// Rebuilds parameters from the rows, adjusts the NA, fill and date type settings, then
        /// calls the callback.
        /// </summary>
        private void RetrieveData()
        {
            parameters.SymbolList.Clear();
            // RemoveRange is only called when the list has entries.
            if (parameters.SymbolFieldsList.Count > 0)
                parameters.SymbolFieldsList.RemoveRange(0, parameters.SymbolFieldsList.Count);

            // Keeps SymbolList and SymbolFieldsList parallel, with entry i of both belonging to
            // row i, the layout SetData reads.
            for (int i = 0; i < symbolRowContainer.ItemRowList.Count; i++)
            {
                parameters.SymbolList.Append(symbolRowContainer.ItemRowList[i].Name);
                TStringArray fields = new TStringArray();
                fields.AppendRange(symbolRowContainer.ItemRowList[i].ItemList.GetAllNames().ToArray());
                parameters.SymbolFieldsList.Append(fields);
            }

            // If ShowNA is on or fill is None, both become ShowNA on with fill None; only ShowNA
            // off with some other fill keeps that fill. For example, ShowNA off with fill None
            // turns ShowNA on.
            if (parameters.Base.ShowNA.Value || parameters.Fill.Value == EFill.None)
            {
                // Set ShowNA to true while not filling.
                parameters.Base.ShowNA.Value = true;
                parameters.Fill.Set(EFill.None);
            }
            else
                parameters.Base.ShowNA.Value = false;

            // A non-default date type is reset to Default when none of the rows' exchanges is in
            // the multiple time reference list.
            if (parameters.DateType.Value != ETimeRefType.Default && !SymbolHelper.HasMultiTimeRefExchanges(symbolRowContainer.GetFlexExchanges(), CommonUIDataService.Instance.GetMultiTimeRefExchanges()))
                parameters.DateType.Value = ETimeRefType.Default;

            // Runs only after parameters has been fully rewritten above.
            retrieveDataCallback();
        }

        /// <summary>
        /// Handler for ItemRow.SetTimeSeriesFields: filters the field list held by
        /// CommonUIDataService to the aggregation currently set in parameters.
        /// </summary>
        private void FilterSymbolFields()
        {
            //filter the FIELDS that have a previous selected Aggregation value
            var selectedAggreg = EAggregationUtil.AggregationToString(parameters.Aggregation.Value);
            // The aggregation is converted to its string form first, since the filter takes a
            // string.
            CommonUIDataService.Instance.FilterTimeSeriesFields(selectedAggreg);
        }
        #endregion
    }
}
