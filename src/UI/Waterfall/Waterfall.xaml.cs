/*
 * Code-behind for a window where the user picks symbols and fields for a waterfall request and
 * then starts retrieval through a callback. On construction it loads the field and symbol side
 * bars from eight read services that are started together and awaited with one timeout. It seeds
 * the managers with the parameter lists as preselected items and restores which panels were
 * expanded. Retrieval copies the managers' selections into the shared parameter object, checks
 * limits, records them in the frequent and recent lists and invokes the caller's callback. Typing
 * in either search box starts an autocomplete query whose reply fills the suggestion lists, and
 * closing writes folders and panel state back.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using UI.Common.Controls;
using UI.Common.Data;
using UI.Core;

namespace UI.Waterfall {
  public partial class Waterfall : Window {
    /// <summary>
    /// Timeout in milliseconds for the single-reply reads in this class; ReadSideBarData declares
    /// its own local constant with the same name and value.
    /// </summary>
    private const int toutMs = 5000;
    /// <summary>
    /// Managers and events are wired before SetData, because SetData pushes categories into the
    /// field and symbol managers that LoadFieldManager and LoadSymbolManager have prepared. The
    /// window is centred on its owner if one is given, otherwise on the screen.
    /// </summary>
    public Waterfall(Window owner, WaterfallParams wfParams, Action retreiveDataCallback) {
      InitializeComponent();
      Owner = owner;
      if (Owner != null) {
        this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
      } else {
        this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
      }
      // Hands the manager the defaults file name together with the fixed seven-name list in
      // resetDefaultFields.
      fieldManager.LoadFieldManager(FieldType.Waterfall,
        defaultFieldsFileName, resetDefaultFields, false);
      // The manager raises SaveDefaults with a field list, which SaveDefaultFields writes to
      // DefaultFields.W; SetAutoSuggestData starts a field autocomplete query.
      fieldManager.SaveDefaults += SaveDefaultFields;
      fieldManager.SetAutoSuggestData += SetAutoSuggestFieldData;
      symbolManager.LoadSymbolManager(false, true, true);
      // Mode 2 when the shared setting asks for symbol descriptions, otherwise mode 1.
      symbolManager.SetShowDescriptionMode(CommonPluginSettings.CurrentSettings.ShowSymbolsDescription ? 2 : 1);
      // When the symbol selection changes, SymbolDataChanged may fill or clear the field
      // selection.
      symbolManager.DataChanged += SymbolDataChanged;
      symbolManager.SetAutoSuggestData += SetAutoSuggestSymbolData;
      retBtn.RetrieveClick += RetrieveData_Click;
      _wfParams = wfParams;
      this._retreiveDataCallback = retreiveDataCallback;
      SetData();
    }
    /// <summary>
    /// Invoked by RetrieveData_Click only after the selection passes validation and the frequent
    /// and recent lists have been updated.
    /// </summary>
    private readonly Action _retreiveDataCallback;
    /// <summary>
    /// Reads all side-bar categories and the stored panel state, then hands them to the managers
    /// with the parameter lists as preselected items. An empty parameter list is passed as null
    /// rather than an empty list, so a FieldList with 0 entries gives defaultFlds = null. The UI
    /// state is applied last, after both managers have their categories.
    /// </summary>
    public void SetData() {
      var symbols = new CoreNameCategoryList();
      var fields = new CoreNameCategoryList();
      var uiData = new UIStateData();
      // If the combined wait times out, fields, symbols and uiData stay as created just above:
      // empty lists and a default UIStateData.
      ReadSideBarData(ref fields, ref symbols, ref uiData);
      var defaultFlds = _wfParams.FieldList.Count > 0 ? new CoreNameList(_wfParams.FieldList.GetView().GetStringList()) : null;
      var defaultSymbols = _wfParams.SymbolList.Count > 0 ? new CoreNameList(_wfParams.SymbolList.GetView().GetStringList()) : null;
      fieldManager.SetData(fields, defaultFlds);
      symbolManager.SetData(symbols, defaultSymbols);
      SetUIState(uiData);
    }
    /// <summary>
    /// Can be replaced through ref by WaterfallParameters.Execute, and its lists are overwritten by
    /// RetrieveData_Click with the current selection.
    /// </summary>
    private WaterfallParams _wfParams;
    /// <summary>
    /// The search box that last asked for suggestions and its text at that moment;
    /// OpenPopupIfFocused compares against both so a late reply for older text opens no popup.
    /// </summary>
    private ItemSearch focusedSearch;
    private string focusedSearchText = string.Empty;
    /// <summary>
    /// Snapshot of both side bars' expansion state, passed to SaveUIState when the window closes.
    /// </summary>
    private UIStateData GetUIState() {
      return new UIStateData {
        FieldSideBarUIState = fieldManager.GetUIState(),
        SymbolSideBarUIState = symbolManager.GetUIState()
      };
    }
    private void SetUIState(UIStateData data) {
      fieldManager.SetUIState(data.FieldSideBarUIState);
      symbolManager.SetUIState(data.SymbolSideBarUIState);
    }
    /// <summary>
    /// Reads the stored panel state with its own service and a 2000 ms wait; on a service error it
    /// shows the message and returns the default UIStateData. Category lists are stored
    /// comma-joined, so "A,B" comes back as ["A","B"], and an empty string yields one empty name.
    /// </summary>
    private UIStateData ReadUIState() {
      UIStateData data = new UIStateData();
      using (var fileParams = new XLReadDefaultParams()) {
        fileParams.Name.Set(uiStateFileName);
        using (var svc = new ReadDefaultParamsService(fileParams, (service) => { })) {
          if (svc.IsError) {
            MessageBox.Show(svc.ErrorView.GetString());
            return data;
          }
          // A timeout leaves data at its defaults without any message.
          if (NodeSvcUtil.WaitForReply(svc.InnerNodeSvc, 2000)) {
            var result = svc.RpView;
            if (result.Count > 0) {
              data.FieldSideBarUIState.IsExpanded = result.GetValue("IsFieldSideBarExpanded").GetBool();
              data.FieldSideBarUIState.ExpandedCategories = result.GetValue("ExpandedFieldCategories").GetString().Split(',');
              data.SymbolSideBarUIState.IsExpanded = result.GetValue("IsSymbolSideBarExpanded").GetBool();
              data.SymbolSideBarUIState.ExpandedCategories = result.GetValue("ExpandedSymbolCategories").GetString().Split(',');
            }
          }
        }
      }
      return data;
    }
    /// <summary>
    /// Reads the Frequent, Recent and Defaults field categories one after another, each with its
    /// own wait of up to toutMs, so the worst case is three timeouts in sequence. A category is
    /// added only when its reply has names; an error shows a message and skips that category while
    /// the later reads still run.
    /// </summary>
    private CoreNameCategoryList ReadFieldSideBar() {
      var fieldCategories = new CoreNameCategoryList();
      using (var fileParams = new XLReadFrequentWaterfallFieldListParams()) {
        using (var svc = new ReadWaterfallFieldDFFRListService(fileParams, (service) => { })) {
          if (svc.IsError) {
            MessageBox.Show(svc.ErrorView.GetString());
          } else if (NodeSvcUtil.WaitForReply(svc.InnerNodeSvc, toutMs)) {
            var result = svc.RpView;
            if (result.Names.NotNull) {
              fieldCategories.Add(new CoreNameCategory("Frequent", result.Names.GetStringList()));
            }
          }
        }
      }
      using (var fileParams = new XLReadRecentWaterfallFieldListParams()) {
        using (var svc = new ReadWaterfallFieldDFFRListService(fileParams, (service) => { })) {
          if (svc.IsError) {
            MessageBox.Show(svc.ErrorView.GetString());
          } else if (NodeSvcUtil.WaitForReply(svc.InnerNodeSvc, toutMs)) {
            var result = svc.RpView;
            if (result.Names.NotNull) {
              fieldCategories.Add(new CoreNameCategory("Recent", result.Names.GetStringList()));
            }
          }
        }
      }
      using (var fileParams = new XLReadDefault()) {
        fileParams.Name.Set(defaultFieldsFileName);
        using (var svc = new ReadDefaultService(fileParams, (service) => { })) {
          if (svc.IsError) {
            MessageBox.Show(svc.ErrorView.GetString());
          } else if (NodeSvcUtil.WaitForReply(svc.InnerNodeSvc, toutMs)) {
            var result = svc.RpView;
            if (result.Names.NotNull) {
              // Names are taken in the order GetDefaultNames returns them, without the sort by
              // stored value done in ReadSideBarData.
              fieldCategories.Add(new CoreNameCategory("Defaults", result.GetDefaultNames()));
            }
          }
        }
      }
      return fieldCategories;
    }
    /// <summary>
    /// Same pattern as ReadFieldSideBar for symbols, with Frequent and Recent only; no Defaults
    /// category is read for symbols.
    /// </summary>
    private CoreNameCategoryList ReadSymbolSideBar() {
      var symbolCategories = new CoreNameCategoryList();
      using (var fileParams = new XLReadFrequentSymbolListParams()) {
        using (var svc = new ReadSymbolFFRListService(fileParams, (service) => { })) {
          if (svc.IsError) {
            MessageBox.Show(svc.ErrorView.GetString());
          } else if (NodeSvcUtil.WaitForReply(svc.InnerNodeSvc, toutMs)) {
            var result = svc.RpView;
            if (result.Names.NotNull) {
              symbolCategories.Add(new CoreNameCategory("Frequent", result.Names.GetStringList()));
            }
          }
        }
      }
      using (var fileParams = new XLReadRecentSymbolListParams()) {
        using (var svc = new ReadSymbolFFRListService(fileParams, (service) => { })) {
          if (svc.IsError) {
            MessageBox.Show(svc.ErrorView.GetString());
          } else if (NodeSvcUtil.WaitForReply(svc.InnerNodeSvc, toutMs)) {
            var result = svc.RpView;
            if (result.Names.NotNull) {
              symbolCategories.Add(new CoreNameCategory("Recent", result.Names.GetStringList()));
            }
          }
        }
      }
      return symbolCategories;
    }
    /// <summary>
    /// Starts all eight reads first and waits for them together, so the total wait is bounded by
    /// one timeout instead of eight in sequence. Results are used only if WaitForAll returns true;
    /// otherwise the ref arguments keep what they held and sideBarDataLoaded stays false. Fields
    /// get Frequent, Recent, Defaults, then user folders in that order; symbols get Frequent,
    /// Recent, then folders.
    /// </summary>
    private void ReadSideBarData(ref CoreNameCategoryList fieldCategories, ref CoreNameCategoryList symbolCategories, ref UIStateData uiState) {
      using (var fileParams = new XLReadFrequentWaterfallFieldListParams()) {
        // The field frequent and recent reads set no file name, unlike the symbol reads further
        // down.
        readFrequentFieldsService.Init(fileParams);
      }
      using (var fileParams = new XLReadRecentWaterfallFieldListParams()) {
        readRecentFieldsService.Init(fileParams);
      }
      using (var fileParams = new XLReadDefault()) {
        fileParams.Name.Set(defaultFieldsFileName);
        readDefaultFieldsService.Init(fileParams);
      }
      using (var fileParams = new XLReadDefaultParams()) {
        fileParams.Name.Set(fieldFoldersFileName);
        readFieldFoldersService.Init(fileParams);
      }
      using (var fileParams = new XLReadFrequentSymbolListParams()) {
        fileParams.Name.Set(frequentSymbolsFileName);
        readFrequentSymbolsService.Init(fileParams);
      }
      using (var fileParams = new XLReadRecentSymbolListParams()) {
        fileParams.Name.Set(recentSymbolsFileName);
        readRecentSymbolsService.Init(fileParams);
      }
      using (var fileParams = new XLReadDefaultParams()) {
        fileParams.Name.Set(symbolFoldersFileName);
        readSymbolFoldersService.Init(fileParams);
      }
      using (var fileParams = new XLReadDefaultParams()) {
        fileParams.Name.Set(uiStateFileName);
        readDefaultParamsService.Init(fileParams);
      }
      // Hides the class constant of the same name; both are 5000 ms.
      const int toutMs = 5000;
      if (CU.ShMem.NodeSvcUtil.WaitForAll(toutMs, new INodeSvc[] {
          readFieldFoldersService, readSymbolFoldersService, readDefaultParamsService, 
          readDefaultFieldsService, readFrequentFieldsService, readRecentFieldsService, 
          readFrequentSymbolsService, readRecentSymbolsService})) {
        // Set only when every read replied in time; Window_Closed checks it before saving the
        // folder files.
        sideBarDataLoaded = true;
        {
          var result = readFrequentFieldsService.RpView;
          // A missing name list becomes an empty category, so once the wait succeeds Frequent and
          // Recent are added in either case.
          fieldCategories.Add(new CoreNameCategory("Frequent", result.Names.NotNull ? result.GetFrequentNames() : (IEnumerable<string>) new string[0]));
        }
        {
          var result = readRecentFieldsService.RpView;
          fieldCategories.Add(new CoreNameCategory("Recent", result.Names.NotNull ? result.GetRecentNames() : (IEnumerable<string>) new string[0]));
        }
        {
          var result = readDefaultFieldsService.RpView;
          var names = result.Names;
          var values = result.Values;
          // If either list is absent the Defaults category is still added, empty.
          if (names.IsNull || values.IsNull) {
            fieldCategories.Add(new CoreNameCategory("Defaults", Enumerable.Empty<string>()));
          } else {
            // Each stored default carries a long value and names are sorted ascending by it, so
            // B=2, A=1, C=3 gives A, B, C. OrderBy is stable, so equal values keep their stored
            // order.
            fieldCategories.Add(new CoreNameCategory("Defaults", Enumerable.Range(0, (int) names.Count).Select(index => new { Name = names.GetStringAt((uint) index), Value = values.GetScalarAt<long>((uint) index) })
              .OrderBy(item => item.Value)
              .Select(item => item.Name)));
          }
        }
        {
          var result = readFieldFoldersService.RpView;
          // Each stored entry is one user folder: the key is the folder name and the value its
          // comma-joined items, so "X,Y" gives items X and Y, and an empty value gives an empty
          // folder instead of one blank item.
          for (var index = 0u; index < result.Count; ++index) {
            var name = result.GetNameAt(index).GetString();
            var value = result.GetValueAt(index).GetString();
            fieldCategories.Add(new CoreNameCategory(name, string.IsNullOrEmpty(value) ? new string[] { } : value.Split(',')));
          }
        }
        {
          var result = readFrequentSymbolsService.RpView;
          symbolCategories.Add(new CoreNameCategory("Frequent", result.Names.NotNull ? result.GetFrequentNames() : (IEnumerable<string>) new string[0]));
        }
        {
          var result = readRecentSymbolsService.RpView;
          symbolCategories.Add(new CoreNameCategory("Recent", result.Names.NotNull ? result.GetRecentNames() : (IEnumerable<string>) new string[0]));
        }
        {
          var result = readSymbolFoldersService.RpView;
          for (var index = 0u; index < result.Count; ++index) {
            var name = result.GetNameAt(index).GetString();
            var value = result.GetValueAt(index).GetString();
            symbolCategories.Add(new CoreNameCategory(name, string.IsNullOrEmpty(value) ? new string[] {} : value.Split(',')));
          }
        }
        {
          // Same decoding as ReadUIState; with no stored entries the defaults already in uiState
          // are kept.
          var result = readDefaultParamsService.RpView;
          if (result.Count > 0) {
            uiState.FieldSideBarUIState.IsExpanded = result.GetValue("IsFieldSideBarExpanded").GetBool();
            uiState.FieldSideBarUIState.ExpandedCategories = result.GetValue("ExpandedFieldCategories").GetString().Split(',');
            uiState.SymbolSideBarUIState.IsExpanded = result.GetValue("IsSymbolSideBarExpanded").GetBool();
            uiState.SymbolSideBarUIState.ExpandedCategories = result.GetValue("ExpandedSymbolCategories").GetString().Split(',');
          }
        }
      }
      // Deinit runs on all eight read services whether or not the wait succeeded.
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
    /// Writes the four keys that ReadSideBarData and ReadUIState decode; category lists are joined
    /// with commas, the inverse of the Split used on reading.
    /// </summary>
    private void SaveUIState(UIStateData data) {
      using (var fileParams = new XLCreateDefaultParams()) {
        fileParams.Name.Set(uiStateFileName);
        fileParams.Content.Set("IsFieldSideBarExpanded", data.FieldSideBarUIState.IsExpanded);
        fileParams.Content.Set("ExpandedFieldCategories", string.Join(",", data.FieldSideBarUIState.ExpandedCategories));
        fileParams.Content.Set("IsSymbolSideBarExpanded", data.SymbolSideBarUIState.IsExpanded);
        fileParams.Content.Set("ExpandedSymbolCategories", string.Join(",", data.SymbolSideBarUIState.ExpandedCategories));
        // The status callback is empty, so the outcome of the write is not reported.
        createDefaultParamsService.Init(fileParams, service => { });
      }
    }
    /// <summary>
    /// Saves every side-bar category not reported read-only as one entry, category text to
    /// comma-joined item names, the format ReadSideBarData splits back into folders.
    /// </summary>
    private void SaveFieldFolders() {
      using (var fileParams = new XLCreateDefaultParams()) {
        fileParams.Name.Set(fieldFoldersFileName);
        foreach (var cat in fieldManager.GetSideBarData()) {
          if (cat.IsReadOnlyCategory()) {
            continue;
          }
          fileParams.Content.Set(cat.Text, string.Join(",", cat.GetItemNames()));
        }
        createFieldFoldersService.Init(fileParams, service => { });
      }
    }
    /// <summary>
    /// Symbol counterpart of SaveFieldFolders, writing SymbolFolders.W.
    /// </summary>
    private void SaveSymbolFolders() {
      using (var fileParams = new XLCreateDefaultParams()) {
        fileParams.Name.Set(symbolFoldersFileName);
        foreach (var cat in symbolManager.GetSideBarData()) {
          if (cat.IsReadOnlyCategory()) {
            continue;
          }
          fileParams.Content.Set(cat.Text, string.Join(",", cat.GetItemNames()));
        }
        createSymbolFoldersService.Init(fileParams, service => { });
      }
    }
    /// <summary>
    /// Handler for the field manager's SaveDefaults event; names are written in the order the list
    /// gives them.
    /// </summary>
    private void SaveDefaultFields(IList<string> fields) {
      using (var fileParams = new XLCreateDefault()) {
        fileParams.Name.Set(defaultFieldsFileName);
        fileParams.AddRange(fields);
        createDefaultService.Init(fileParams, service => { });
      }
    }
    /// <summary>
    /// Adds the Defaults field category to the given list; nothing is added on error (after a
    /// message), on timeout, or when the reply has no names.
    /// </summary>
    private void ReadDefaultFields(CoreNameCategoryList fields) {
      using (var fileParams = new XLReadDefault()) {
        fileParams.Name.Set(defaultFieldsFileName);
        using (var svc = new ReadDefaultService(fileParams, (service) => { })) {
          if (svc.IsError) {
            MessageBox.Show(svc.ErrorView.GetString());
            return;
          }
          if (NodeSvcUtil.WaitForReply(svc.InnerNodeSvc, toutMs)) {
            var result = svc.RpView;
            if (result.Names.NotNull) {
              fields.Add(new CoreNameCategory("Defaults", result.GetDefaultNames()));
            }
          }
        }
      }
    }
    /// <summary>
    /// Keeps fields in step with symbols: with at least one symbol and no fields, the fields are
    /// filled from the first category ReadDefaultFields produced; with no symbols the fields are
    /// cleared. Existing fields are left alone while symbols remain.
    /// </summary>
    private void SymbolDataChanged(int size) {
      var defaultFields = new CoreNameCategoryList();
      ReadDefaultFields(defaultFields);
      if (symbolManager.GetSymbolData().Any()) {
        if (!fieldManager.GetFieldData().Any()) {
          // Fill in the fields from the defaults
          var firstDefaultFields = defaultFields.ToList().FirstOrDefault();
          // Nothing was read (error, timeout or no names), so the fields stay empty.
          if (firstDefaultFields == null) {
            return;
          }
          var fieldList = new List<string>(firstDefaultFields.Items.Count);
          foreach (var default_field in firstDefaultFields.Items) {
            fieldList.Add(default_field);
          }
          fieldManager.SetFieldData(fieldList);
        }
      } else {
        fieldManager.SetFieldData(new List<string>());
      }
    }
    /// <summary>
    /// Sends the current field selection to both the frequent and the recent field list; no file
    /// name is set, unlike the symbol updates.
    /// </summary>
    private void UpdateFieldDFFRList() {
      using (var fileParams = new XLUpdateFrequentWaterfallFieldListParams()) {
        fileParams.Add(fieldManager.GetFieldData().ToArray());
        updateFrequentFieldsService.Init(fileParams, service => { });
      }
      using (var fileParams = new XLUpdateRecentWaterfallFieldListParams()) {
        fileParams.Add(fieldManager.GetFieldData().ToArray());
        updateRecentFieldsService.Init(fileParams, service => { });
      }
    }
    /// <summary>
    /// Symbol counterpart of UpdateFieldDFFRList, naming the frequent and recent symbol files
    /// explicitly.
    /// </summary>
    private void UpdateSymbolFFRList() {
      using (var fileParams = new XLUpdateFrequentSymbolListParams()) {
        fileParams.Name.Set(frequentSymbolsFileName);
        fileParams.Add(symbolManager.GetSymbolData().ToArray());
        updateFrequentSymbolsService.Init(fileParams, service => { });
      }
      using (var fileParams = new XLUpdateRecentSymbolListParams()) {
        fileParams.Name.Set(recentSymbolsFileName);
        fileParams.Add(symbolManager.GetSymbolData().ToArray());
        updateRecentSymbolsService.Init(fileParams, service => { });
      }
    }
    /// <summary>
    /// WaterfallParameters.Execute may replace _wfParams through ref. If this window is not visible
    /// afterwards it is shown modally, which blocks until it closes.
    /// </summary>
    private void BtnParameters_Click(object sender, RoutedEventArgs e) {
      WaterfallParameters.Execute(ref _wfParams, this);
      if (Visibility != Visibility.Visible) {
        ShowDialog();
      }
    }
    /// <summary>
    /// Storage names used by the reads and writes here; each name that is read also has a write
    /// under the same name.
    /// </summary>
    private const string frequentSymbolsFileName = "FrequentWaterfallSymbols";
    private const string recentSymbolsFileName = "RecentWaterfallSymbols";
    private const string fieldFoldersFileName = "FieldFolders.W";
    private const string symbolFoldersFileName = "SymbolFolders.W";
    private const string uiStateFileName = "UIState.W";
    private const string defaultFieldsFileName = "DefaultFields.W";
    /// <summary>
    /// Copies the selection into _wfParams before validating, so even a rejected selection replaces
    /// the previous lists. Checks run in order: more than 500 symbols, no symbols, no fields; the
    /// first failure shows a message and stops, so 501 symbols and 0 fields reports only the symbol
    /// limit. Only a valid selection updates the frequent and recent lists and invokes the
    /// callback.
    /// </summary>
    private void RetrieveData_Click() {
      _wfParams.SymbolList.Clear();
      _wfParams.SymbolList.AppendRange(symbolManager.GetSymbolData().ToArray());
      _wfParams.FieldList.Clear();
      _wfParams.FieldList.AppendRange(fieldManager.GetFieldData().ToArray());
      if (_wfParams.SymbolList.Count > 500) {
        MessageBox.Show("You selected too many symbols. Please change your selection.", "Too Many Symbols", MessageBoxButton.OK, MessageBoxImage.Hand);
        return;
      }
      if (_wfParams.SymbolList.Count == 0) {
        MessageBox.Show("Symbol is empty.", "No Data", MessageBoxButton.OK, MessageBoxImage.Hand);
        return;
      }
      if (_wfParams.FieldList.Count == 0) {
        MessageBox.Show("Field is empty.", "No Data", MessageBoxButton.OK, MessageBoxImage.Hand);
        return;
      }
      UpdateFieldDFFRList();
      UpdateSymbolFFRList();
      _retreiveDataCallback.Invoke();
    }
    /// <summary>
    /// Escape closes the window, which raises Closed and so runs the saving in Window_Closed.
    /// </summary>
    private void Window_KeyDown(object sender, KeyEventArgs e) {
      if (e.Key == Key.Escape) {
        Close();
      }
    }
    /// <summary>
    /// Folders (only if the side bars were loaded) and panel state are saved on close, before the
    /// services are deinitialised. The save calls only Init on services that are deinitialised
    /// right afterwards, so Init has to finish the write before Deinit runs.
    /// </summary>
    private void Window_Closed(object sender, EventArgs e) {
      if (sideBarDataLoaded) {
        SaveFieldFolders();
        SaveSymbolFolders();
      }
      SaveUIState(GetUIState());
      // The read services were already deinitialised in ReadSideBarData; the autocomplete, create
      // and update services are released here.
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
    /// <summary>
    /// Set from outside; the Activated handler only resets it to false.
    /// </summary>
    public bool ShowParameters { get; set; }
    private void WaterFall_Activated(object sender, EventArgs e) {
      if (ShowParameters) {
        ShowParameters = false;
      }
    }
    /// <summary>
    /// Fixed seven-name field list handed to LoadFieldManager.
    /// </summary>
    private readonly IList<string> resetDefaultFields = new List<string> {
      "Time", "Symbol", "Price", "Size", "Conditions", "Bid", "Size (B/A)"
    };
    /// <summary>
    /// Remembers the requesting search box and its text, then starts a field autocomplete query on
    /// the shared service; the reply arrives in WaterfallFieldAutoComplete_StatusChanged.
    /// </summary>
    private void SetAutoSuggestFieldData(ItemSearch fieldSearch) {
      focusedSearch = fieldSearch;
      focusedSearchText = focusedSearch.GetText();
      using (var @params = new XLWaterfallFieldAutoCompleteParams()) {
        @params.Keyword.Set(focusedSearchText);
        fieldAutoCompleteService.Init(@params, WaterfallFieldAutoComplete_StatusChanged);
      }
    }
    /// <summary>
    /// On error the message is shown and the previous suggestion lists are left untouched.
    /// Otherwise null lists become empty ones, so OpenPopupIfFocused can read Count on all three.
    /// </summary>
    private void WaterfallFieldAutoComplete_StatusChanged(
      INodeSvcT<XLWaterfallFieldAutoCompleteParamsView, TFieldAutoCompleteView> service) {
      if (service.IsError) {
        var error = service.ErrorView;
        MessageBox.Show(error.GetString());
        return;
      }
      var result = service.RpView;
      AutoSuggest.SearchList = result.CompleteList.GetStringList() ?? new List<string>();
      AutoSuggest.HistoryList = result.RecentList.GetStringList() ?? new List<string>();
      AutoSuggest.FavoritesList = result.FrequentList.GetStringList() ?? new List<string>();
      OpenPopupIfFocused();
    }
    /// <summary>
    /// Symbol counterpart of SetAutoSuggestFieldData; the search type is ALL and the reply arrives
    /// in SymbolAutoComplete_StatusChanged.
    /// </summary>
    private void SetAutoSuggestSymbolData(ItemSearch symbolSearch) {
      focusedSearch = symbolSearch;
      focusedSearchText = focusedSearch.GetText();
      using (var @params = new XLSymbolAutoCompleteParams()) {
        @params.Keyword.Set(focusedSearchText);
        @params.SearchType.Set("ALL");
        symbolAutoCompleteService.Init(@params, SymbolAutoComplete_StatusChanged);
      }
    }
    /// <summary>
    /// Same handling as the field reply, except that the search results come from the server list.
    /// </summary>
    private void SymbolAutoComplete_StatusChanged(
      INodeSvcT<XLSymbolAutoCompleteParamsView, TSymbolAutoCompleteView> service) {
      if (service.IsError) {
        var error = service.ErrorView;
        MessageBox.Show(error.GetString());
        return;
      }
      var result = service.RpView;
      AutoSuggest.SearchList = result.ServerList.GetStringList() ?? new List<string>();
      AutoSuggest.HistoryList = result.RecentList.GetStringList() ?? new List<string>();
      AutoSuggest.FavoritesList = result.FrequentList.GetStringList() ?? new List<string>();
      OpenPopupIfFocused();
    }
    /// <summary>
    /// Opens the popup only when the requesting box still has focus, its text equals the text the
    /// query used, and at least one list is non-empty. If the query was sent for "AB" and the box
    /// holds "ABC" when the reply comes, the texts differ and no popup opens.
    /// </summary>
    private void OpenPopupIfFocused() {
      if (focusedSearch != null && focusedSearch.IsSearchTextBoxFocused() && focusedSearchText.Equals(focusedSearch.GetText())) {
        if (AutoSuggest.SearchList.Count > 0 || AutoSuggest.HistoryList.Count > 0 || AutoSuggest.FavoritesList.Count > 0) {
          focusedSearch.OpenPopup();
        }
      }
    }
    /// <summary>
    /// False until the combined wait in ReadSideBarData succeeds.
    /// </summary>
    private bool sideBarDataLoaded;
    /// <summary>
    /// Created once per window and deinitialised in Window_Closed, or in ReadSideBarData for the
    /// read services.
    /// </summary>
    private readonly DORLABEX.Common.Services.WaterfallFieldAutoCompleteService fieldAutoCompleteService = new WaterfallFieldAutoCompleteService();
    private readonly DORLABEX.Common.Services.SymbolAutoCompleteService symbolAutoCompleteService = new SymbolAutoCompleteService();
    private readonly CreateDefaultParamsService createFieldFoldersService = new CreateDefaultParamsService();
    private readonly CreateDefaultParamsService createSymbolFoldersService = new CreateDefaultParamsService();
    private readonly CreateDefaultParamsService createDefaultParamsService = new CreateDefaultParamsService();
    private readonly CreateDefaultService createDefaultService = new CreateDefaultService();
    private readonly ReadDefaultParamsService readFieldFoldersService = new ReadDefaultParamsService();
    private readonly ReadDefaultParamsService readSymbolFoldersService = new ReadDefaultParamsService();
    private readonly ReadDefaultParamsService readDefaultParamsService = new ReadDefaultParamsService();
    private readonly ReadDefaultService readDefaultFieldsService = new ReadDefaultService();
    /// <summary>
    /// Each read and update service is built for one list type, frequent or recent, fixed at
    /// construction.
    /// </summary>
    private readonly ReadWaterfallFieldDFFRListService readFrequentFieldsService = new ReadWaterfallFieldDFFRListService(ReadWaterfallFieldDFFRListService.SvcType.ReadFrequent);
    private readonly ReadWaterfallFieldDFFRListService readRecentFieldsService = new ReadWaterfallFieldDFFRListService(ReadWaterfallFieldDFFRListService.SvcType.ReadRecent);
    private readonly ReadSymbolFFRListService readFrequentSymbolsService = new ReadSymbolFFRListService(ReadSymbolFFRListService.SvcType.ReadFrequent);
    private readonly ReadSymbolFFRListService readRecentSymbolsService = new ReadSymbolFFRListService(ReadSymbolFFRListService.SvcType.ReadRecent);
    private readonly UpdateWaterfallFieldDFFRListService updateFrequentFieldsService = new UpdateWaterfallFieldDFFRListService(UpdateWaterfallFieldDFFRListService.SvcType.UpdateFrequent);
    private readonly UpdateWaterfallFieldDFFRListService updateRecentFieldsService = new UpdateWaterfallFieldDFFRListService(UpdateWaterfallFieldDFFRListService.SvcType.UpdateRecent);
    private readonly UpdateSymbolFFRListService updateFrequentSymbolsService = new UpdateSymbolFFRListService(UpdateSymbolFFRListService.SvcType.UpdateFrequent);
    private readonly UpdateSymbolFFRListService updateRecentSymbolsService = new UpdateSymbolFFRListService(UpdateSymbolFFRListService.SvcType.UpdateRecent);
  }
}
