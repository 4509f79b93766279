/*
 * A WPF window where the user picks fixed-income fields and identifiers, then hands the choice
 * back through a callback. On construction it sets up the field and identifier side-bar managers
 * and reads eight stored items through node services. These are the frequent and recent fields and
 * identifiers, the default fields, the field and identifier folders, and the side-bar layout. It
 * waits on all eight together and builds category lists from the replies. Retrieving records the
 * chosen lists as frequent and recent, copies them into the shared parameters object and invokes
 * the callback. On close, folders and layout are written back and every create and update service
 * is deinitialised.
 */
using CommonUtility;
using CU.Core;
using CU.Logger;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common.Services;
using DORLABEX.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using UI.Common.Controls;
using UI.Common.Data;
using UI.Core;

namespace UI.FixedIncome
{
	public partial class FixedIncome : Window
	{
		/// <summary>
		/// Timeout in milliseconds, used both for the combined wait on the eight side-bar reads and
		/// for the single default-fields read.
		/// </summary>
		private const int toutMs = 5000;
		/// <summary>
		/// Set only when every side-bar read replied within the timeout; Window_Closed checks it so
		/// folders are written back only after they were loaded.
		/// </summary>
		private bool sideBarDataLoaded;

		/// <summary>
		/// The same names go into the read requests and the update requests for identifier lists,
		/// so both refer to one stored list.
		/// </summary>
		public const string FREQUENT_SYMBOL_LIST_FILE = "FrequentFixedIncomeSymbols";
		public const string RECENT_SYMBOL_LIST_FILE = "RecentFixedIncomeSymbols";

		/// <summary>
		/// Storage names; each is used by a read in ReadSideBarData and by the matching save
		/// method.
		/// </summary>
		private const string fieldFoldersFileName = "FieldFolders.FI";
		private const string symbolFoldersFileName = "SymbolFolders.FI";
		private const string uiStateFileName = "UIState.FI";
		private const string defaultFieldsFileName = "DefaultFields.FI";

		/// <summary>
		/// Invoked by RetrieveData only after parameters holds the chosen fields and identifiers.
		/// </summary>
		private readonly Action retrieveDataCallback;

		//for set data
		private XLFixedIncomeParams parameters;

		/// <summary>
		/// Fallback default fields: given to the field manager as its reset list, and used by
		/// ReadDefaultFields when no stored defaults arrive.
		/// </summary>
		private readonly IList<string> resetDefaultFields = new List<string>
		{
			"Primary Name (Issuer)",
			"Asset Type",
			"Bid Evaluation",
			"Next Coupon Payment Date",
			"Current Coupon Rate",
			"Coupon Type Method",
			"Issue Date",
			"Maturity Date",
			"Issue Amount",
			"Amount Outstanding",
			"Sale Type",
			"Federal Tax Status",
			"Bank Qualified",
			"Use Of Proceeds",
			"Interest Payment Frequency",
			"First Payment Date",
			"Accrual Date",
			"Instrument ID",
			"ISIN",
			"CUSIP",
			"Country of Issuer",
			"Incorporated State Code",
			"Organization Type",
			"Country of Risk",
			"Outstanding Indicator",
			"Primary Currency",
			"Sale Date",
			"Issue Price"
		};

		/// <summary>
		/// Recreated on each identifier change; after ReadDefaultFields it holds exactly one
		/// "Defaults" category.
		/// </summary>
		private CoreNameCategoryList defCategory;
		/// <summary>
		/// Search box and its text from the last auto-suggest request.
		/// </summary>
		private ItemSearch focusedSearch;
		private string focusedSearchText = string.Empty;

		/// <summary>
		/// Each stored item has its own service instance, so the reads can be in flight together
		/// and be waited on as a group; create and update services live until Window_Closed
		/// deinitialises them.
		/// </summary>
		private readonly CreateDefaultParamsService createFieldFoldersService = new CreateDefaultParamsService();
		private readonly CreateDefaultParamsService createSymbolFoldersService = new CreateDefaultParamsService();
		private readonly CreateDefaultParamsService createDefaultParamsService = new CreateDefaultParamsService();
		private readonly CreateDefaultService createDefaultService = new CreateDefaultService();

		private readonly ReadDefaultParamsService readFieldFoldersService = new ReadDefaultParamsService();
		private readonly ReadDefaultParamsService readSymbolFoldersService = new ReadDefaultParamsService();
		private readonly ReadDefaultParamsService readDefaultParamsService = new ReadDefaultParamsService();
		private readonly ReadDefaultService readDefaultFieldsService = new ReadDefaultService();
		private readonly ReadFixedIncomeFieldDFFRListService readFrequentFieldsService = new ReadFixedIncomeFieldDFFRListService(ReadFixedIncomeFieldDFFRListService.SvcType.ReadFrequent);
		private readonly ReadFixedIncomeFieldDFFRListService readRecentFieldsService = new ReadFixedIncomeFieldDFFRListService(ReadFixedIncomeFieldDFFRListService.SvcType.ReadRecent);
		private readonly ReadFIIdentifierFFRListService readFrequentSymbolsService = new ReadFIIdentifierFFRListService(ReadFIIdentifierFFRListService.SvcType.ReadFrequent);
		private readonly ReadFIIdentifierFFRListService readRecentSymbolsService = new ReadFIIdentifierFFRListService(ReadFIIdentifierFFRListService.SvcType.ReadRecent);
		private readonly UpdateFixedIncomeFieldDFFRListService updateFrequentFieldsService = new UpdateFixedIncomeFieldDFFRListService(UpdateFixedIncomeFieldDFFRListService.SvcType.UpdateFrequent);
		private readonly UpdateFixedIncomeFieldDFFRListService updateRecentFieldsService = new UpdateFixedIncomeFieldDFFRListService(UpdateFixedIncomeFieldDFFRListService.SvcType.UpdateRecent);
		private readonly UpdateFIIdentifierFFRListService updateFrequentSymbolsService = new UpdateFIIdentifierFFRListService(UpdateFIIdentifierFFRListService.SvcType.UpdateFrequent);
		private readonly UpdateFIIdentifierFFRListService updateRecentSymbolsService = new UpdateFIIdentifierFFRListService(UpdateFIIdentifierFFRListService.SvcType.UpdateRecent);

		/// <summary>
		/// The managers are loaded and parameters assigned before SetData, which fills the managers
		/// and reads the field and identifier lists from parameters. Without an owner the window
		/// centres on the screen.
		/// </summary>
		public FixedIncome(Window owner, XLFixedIncomeParams data, Action callback)
		{
			InitializeComponent();

			Owner = owner;
			if( Owner == null )
				WindowStartupLocation = WindowStartupLocation.CenterScreen;
			else
				WindowStartupLocation = WindowStartupLocation.CenterOwner;

			fieldManager.LoadFieldManager(FieldType.FixedIncome, defaultFieldsFileName, resetDefaultFields, false);
			// The stored list goes under defaultFieldsFileName, the name ReadSideBarData and
			// ReadDefaultFields read back.
			fieldManager.SaveDefaults += SaveDefaultFields;

			symbolManager.LoadSymbolManager(false, false, false);
			symbolManager.SetLabel("Identifier");
			// Every identifier change recomputes the field list through SymbolDataChanged.
			symbolManager.DataChanged += SymbolDataChanged;

			btnRetrieveData.RetrieveClick += BtnRetrieveData_Click;
			retrieveDataCallback = callback;
			parameters = data;
			SetData();
		}

		#region UI Data
		/// <summary>
		/// Builds side-bar categories from storage, preselects fields and identifiers from
		/// parameters, applies the saved layout, then logs each profiler record.
		/// </summary>
		public void SetData()
		{
			using( Log.GetAutoBlock("Profiler Test") )
			{
				//field / symbol list side bar
				var fieldCategories = new CoreNameCategoryList();
				var symbolCategories = new CoreNameCategoryList();
				var uiState = new UIStateData();
				// On timeout the three objects stay as created here: empty category lists and a
				// default layout.
				ReadSideBarData(ref fieldCategories, ref symbolCategories, ref uiState);

				// With parameters null, `null > 0` is false, so the list is null; an empty list
				// also gives null.
				var fieldList = parameters?.FieldList.Count > 0 ? new CoreNameList(parameters.FieldList.GetView().GetStringList()) : null;
				var identifierList = parameters?.SymbolList.Count > 0 ? new CoreNameList(parameters.SymbolList.GetView().GetStringList()) : null;

				fieldManager.SetData(fieldCategories, fieldList);
				symbolManager.SetData(symbolCategories, identifierList);

				SetUIState(uiState);
			}

			using( Log.GetAutoBlock("Profiler Test") )
				foreach( var profilerRecord in TProfiler.Records )
					using( Log.GetAutoBlock(profilerRecord.StrID) )
						Log.Write(profilerRecord.StrValues);
		}

		/// <summary>
		/// GetUIState captures the current side-bar layout for SaveUIState; SetUIState applies one
		/// read by ReadSideBarData.
		/// </summary>
		private UIStateData GetUIState()
		{
			return new UIStateData
			{
				FieldSideBarUIState = fieldManager.GetUIState(),
				SymbolSideBarUIState = symbolManager.GetUIState()
			};
		}

		private void SetUIState(UIStateData data)
		{
			fieldManager.SetUIState(data.FieldSideBarUIState);
			symbolManager.SetUIState(data.SymbolSideBarUIState);
		}

		/// <summary>
		/// Each Init sends its request, and the request object is disposed once Init returns. All
		/// eight are started before WaitForAll blocks for up to toutMs on their replies.
		/// </summary>
		private void ReadSideBarData(ref CoreNameCategoryList fieldCategories, ref CoreNameCategoryList symbolCategories, ref UIStateData uiState)
		{
			using( var request = new XLReadFrequentFIFieldListParams() )
				readFrequentFieldsService.Init(request);
			using( var request = new XLReadRecentFIFieldListParams() )
				readRecentFieldsService.Init(request);
			using( var request = new XLReadDefault() )
			{
				request.Name.Set(defaultFieldsFileName);
				readDefaultFieldsService.Init(request);
			}
			using( var request = new XLReadDefaultParams() )
			{
				request.Name.Set(fieldFoldersFileName);
				readFieldFoldersService.Init(request);
			}
			using( var request = new XLReadFrequentFIIdentifierListParams() )
			{
				request.Name.Set(FREQUENT_SYMBOL_LIST_FILE);
				readFrequentSymbolsService.Init(request);
			}
			using( var request = new XLReadRecentFIIdentifierListParams() )
			{
				request.Name.Set(RECENT_SYMBOL_LIST_FILE);
				readRecentSymbolsService.Init(request);
			}
			using( var request = new XLReadDefaultParams() )
			{
				request.Name.Set(symbolFoldersFileName);
				readSymbolFoldersService.Init(request);
			}
			using( var request = new XLReadDefaultParams() )
			{
				request.Name.Set(uiStateFileName);
				readDefaultParamsService.Init(request);
			}

			// If any reply is missing, no category is added and sideBarDataLoaded stays false. The
			// services are deinitialised below either way.
			if( NodeSvcUtil.WaitForAll(toutMs,
				readFieldFoldersService,
				readSymbolFoldersService,
				readDefaultParamsService,
				readDefaultFieldsService,
				readFrequentFieldsService,
				readRecentFieldsService,
				readFrequentSymbolsService,
				readRecentSymbolsService) )
			{
				sideBarDataLoaded = true;
				var frequentResult = readFrequentFieldsService.RpView;
				// A null Names list still adds an empty "Frequent" category. Categories therefore
				// keep a fixed order: Frequent, Recent, Defaults, then folders.
				fieldCategories.Add(new CoreNameCategory("Frequent", frequentResult.Names.NotNull ? frequentResult.GetFrequentNames() : Array.Empty<string>()));

				var recentResult = readRecentFieldsService.RpView;
				fieldCategories.Add(new CoreNameCategory("Recent", recentResult.Names.NotNull ? recentResult.GetRecentNames() : Array.Empty<string>()));

				var defaultResult = readDefaultFieldsService.RpView;
				var names = defaultResult.Names;
				var values = defaultResult.Values;
				// Stored defaults pair each name with a long value, and names are ordered by that
				// value. Example: names A, B, C with values 2, 0, 1 give B, C, A.
				if( names.IsNull || values.IsNull )
					fieldCategories.Add(new CoreNameCategory("Defaults", Enumerable.Empty<string>()));
				else
					fieldCategories.Add(new CoreNameCategory("Defaults", Enumerable.Range(0, (int)names.Count).
						Select(index => new { Name = names.GetStringAt((uint)index), Value = values.GetScalarAt<long>((uint)index) }).
						OrderBy(item => item.Value).Select(item => item.Name)));

				var folderResult = readFieldFoldersService.RpView;
				for( uint index = 0; index < folderResult.Count; index++ )
				{
					// Each folder entry maps a folder name to one comma-joined string; a null or
					// empty string gives an empty folder.
					var category = folderResult.GetNameAt(index).GetString();
					var categoryValue = folderResult.GetValueAt(index).GetString();

					// Field names are split without unescaping, matching SaveFieldFolders, which
					// joins them as they are.
					fieldCategories.Add(new CoreNameCategory(category, string.IsNullOrEmpty(categoryValue) ? Array.Empty<string>() : categoryValue.Split(',')));
				}

				var frequentSymbolResult = readFrequentSymbolsService.RpView;
				symbolCategories.Add(new CoreNameCategory("Frequent", frequentSymbolResult.Names.NotNull ? frequentSymbolResult.GetFrequentNames() : Array.Empty<string>()));

				var recentSymbolResult = readRecentSymbolsService.RpView;
				symbolCategories.Add(new CoreNameCategory("Recent", recentSymbolResult.Names.NotNull ? recentSymbolResult.GetRecentNames() : Array.Empty<string>()));

				var identifierFolderResult = readSymbolFoldersService.RpView;
				for( uint index = 0; index < identifierFolderResult.Count; index++ )
				{
					var category = identifierFolderResult.GetNameAt(index).GetString();
					var categoryValue = identifierFolderResult.GetValueAt(index).GetString();
					// SaveSymbolFolders escaped each identifier with EscapePunctuation before
					// joining, so every piece is unescaped after the split.
					var splitValues = string.IsNullOrEmpty(categoryValue) ? Array.Empty<string>() : categoryValue.Split(',');
					for( var j = 0; j < splitValues.Length; j++ )
						splitValues[j] = StringUtility.UnescapePunctuation(splitValues[j]);
					symbolCategories.Add(new CoreNameCategory(category,  splitValues));
				}

				var uiStateResult = readDefaultParamsService.RpView;
				// A count of zero means no layout is stored and uiState keeps its defaults. The
				// keys match those written by SaveUIState.
				if( uiStateResult.Count > 0 )
				{
					uiState.FieldSideBarUIState.IsExpanded = uiStateResult.GetValue("IsFieldSideBarExpanded").GetBool();
					uiState.FieldSideBarUIState.ExpandedCategories = uiStateResult.GetValue("ExpandedFieldCategories").GetString().Split(',');
					uiState.SymbolSideBarUIState.IsExpanded = uiStateResult.GetValue("IsSymbolSideBarExpanded").GetBool();
					uiState.SymbolSideBarUIState.ExpandedCategories = uiStateResult.GetValue("ExpandedSymbolCategories").GetString().Split(',');
				}
			}

			// Runs whether or not the wait succeeded.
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
		/// Expanded category names are joined with commas here and split on commas in
		/// ReadSideBarData.
		/// </summary>
		private void SaveUIState(UIStateData data)
		{
			using( var createRequest = new XLCreateDefaultParams() )
			{
				createRequest.Name.Set(uiStateFileName);
				createRequest.Content.Set("IsFieldSideBarExpanded", data.FieldSideBarUIState.IsExpanded);
				createRequest.Content.Set("ExpandedFieldCategories", string.Join(",", data.FieldSideBarUIState.ExpandedCategories));
				createRequest.Content.Set("IsSymbolSideBarExpanded", data.SymbolSideBarUIState.IsExpanded);
				createRequest.Content.Set("ExpandedSymbolCategories", string.Join(",", data.SymbolSideBarUIState.ExpandedCategories));
				// The reply is ignored; the service stays alive until Window_Closed deinitialises
				// it.
				createDefaultParamsService.Init(createRequest, _ => { }, null);
			}
		}

		/// <summary>
		/// Read-only categories are skipped, so only the remaining folders are stored, each as its
		/// name mapped to comma-joined field names.
		/// </summary>
		private void SaveFieldFolders()
		{
			using( var createRequest = new XLCreateDefaultParams() )
			{
				createRequest.Name.Set(fieldFoldersFileName);
				foreach( var category in fieldManager.GetSideBarData() )
				{
					if( category.IsReadOnlyCategory() )
						continue;

					createRequest.Content.Set(category.Text, string.Join(",", category.GetItemNames()));
				}
				createFieldFoldersService.Init(createRequest, _ => { }, null);
			}
		}

		/// <summary>
		/// As SaveFieldFolders, except each identifier is escaped before joining, so the comma
		/// split in ReadSideBarData is applied to the escaped text.
		/// </summary>
		private void SaveSymbolFolders()
		{
			using( var createRequest = new XLCreateDefaultParams() )
			{
				createRequest.Name.Set(symbolFoldersFileName);
				foreach( var category in symbolManager.GetSideBarData() )
				{
					if( category.IsReadOnlyCategory() )
						continue;

					createRequest.Content.Set(
						category.Text,
						string.Join(",", category.FavouriteItems.Select(i => StringUtility.EscapePunctuation(i.Text))));
				}
				createSymbolFoldersService.Init(createRequest, _ => { }, null);
			}
		}

		/// <summary>
		/// Raised by the field manager's SaveDefaults event; the reply is ignored.
		/// </summary>
		private void SaveDefaultFields(IList<string> fields)
		{
			using( var createRequest = new XLCreateDefault() )
			{
				createRequest.Name.Set(defaultFieldsFileName);
				createRequest.AddRange(fields);
				createDefaultService.Init(createRequest, _ => { }, null);
			}
		}

		/// <summary>
		/// Creates its own service and waits up to toutMs for one reply. defCategory must be
		/// non-null, as SymbolDataChanged sets it just before the call. A "Defaults" category is
		/// added from the stored names only if defCategory is still empty. After an error, a
		/// timeout or null names, resetDefaultFields fills it instead.
		/// </summary>
		private void ReadDefaultFields()
		{
			using( var readRequest = new XLReadDefault() )
			{
				readRequest.Name.Set(defaultFieldsFileName);
				using( var service = new ReadDefaultService(readRequest, _ => { }) )
				{
					if( service.IsError )
					{
						MessageBox.Show(service.ErrorView.GetString());
					}
					else if( NodeSvcUtil.WaitForReply(service.InnerNodeSvc, toutMs) )
					{
						var view = service.RpView;
						if( view.Names.NotNull )
						{
							if( defCategory == null )
								defCategory = new CoreNameCategoryList();
							if( !defCategory.Any() )
								defCategory.Add(new CoreNameCategory("Defaults", view.GetDefaultNames()));
						}
					}
				}
			}

			if( !defCategory.Any() )
				defCategory.Add(new CoreNameCategory("Defaults", resetDefaultFields));
		}

		/// <summary>
		/// With identifiers present and no fields chosen, the fields are filled from the "Defaults"
		/// category. With no identifiers the field list is cleared. Otherwise the chosen fields are
		/// kept.
		/// </summary>
		private void SymbolDataChanged(int size)
		{
			defCategory = new CoreNameCategoryList();
			ReadDefaultFields();

			if( symbolManager.GetSymbolData().Any() )
			{
				if( !fieldManager.GetFieldData().Any() )
				{
					var category = defCategory.ToList().FirstOrDefault();
					if( category == null )
						return;

					// Copies the category's items into a new list before handing them to the field
					// manager.
					var itemList = new List<string>(category.Items.Count);
					foreach( var item in category.Items )
						itemList.Add(item);

					fieldManager.SetFieldData(itemList);
				}
			}
			else
			{
				fieldManager.SetFieldData(new List<string>());
			}
		}

		#endregion UI Data

		#region T2dataManager

		#region Search Autocomplete
		private void SetAutoSuggestFieldData(ItemSearch fieldSearch)
		{
			// Returns at once when auto-suggest is turned off in the plugin settings.
			if(DORLABEX.Common.CommonPluginSettings.CurrentSettings.ShowSearchAutoSuggest == false)
				return;

			focusedSearch = fieldSearch;
			focusedSearchText = focusedSearch.GetText();

			using(var request = new XLFixedIncomeFieldAutoCompleteParams())
			{
				request.Keyword.Set(focusedSearchText);
			}
		}

		/// <summary>
		/// An error reply is shown in a message box and nothing changes. Otherwise the three
		/// suggestion lists are filled, and a null list becomes an empty one.
		/// </summary>
		private void FixedIncomeFieldAutoComplete_StatusChanged(INodeSvcT<XLFixedIncomeFieldAutoCompleteParamsView, TFieldAutoCompleteView>  service)
		{
			if(service.IsError)
			{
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

		private void SetAutoSuggestSymbolData(ItemSearch symbolSearch)
		{
		}

		private void OpenPopupIfFocused()
		{
		}
		#endregion

		#endregion

		#region Event Handler
		/// <summary>
		/// Execute takes parameters by ref, so it can replace the object. The window is then shown
		/// modally if it is not yet visible.
		/// </summary>
		private void BtnParameters_Click(object sender, RoutedEventArgs e)
		{
			FixedIncomeParameters.Execute(ref parameters, this);
			if(Visibility != Visibility.Visible)
				ShowDialog();
		}

		/// <summary>
		/// Fields are checked before identifiers, so when both are empty only the field message
		/// appears. Usage lists are updated before the data is retrieved.
		/// </summary>
		private void BtnRetrieveData_Click()
		{
			var fields = fieldManager.GetFieldData().ToArray();
			var symbols = symbolManager.GetSymbolData().ToArray();

			// 예외처리 추가 : fields 리스트가 비었을 때, 알림 메세지 표시
			if(fields.Length == 0)
			{
				MessageBox.Show("Field list is empty.", "No Data", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}

			// 예외처리 추가 : symbols 리스트가 비었을 때, 알림 메세지 표시
			if(symbols.Length == 0)
			{
				MessageBox.Show("Symbol list is empty.", "No Data", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}

			UpdateFIFieldDFFRList(fields);
			UpdateIdentifierFFRList(symbols);

			RetrieveData(fields, symbols);
		}

		private void Window_KeyDown(object sender, KeyEventArgs e)
		{
			// Escape closes the window, which raises Window_Closed and its saves.
			if(e.Key == Key.Escape)
				Close();
		}

		private void Window_Closed(object sender, EventArgs e)
		{
			using( TProfiler.BeginEvent("QuoteTable:Window_Closed") )
			{
				// Folders (only if the side bars were loaded) and side bar layout are written on
				// close so they persist between sessions. The create and update services are
				// deinitialised only after their requests are sent.
				if( sideBarDataLoaded )
				{
					SaveFieldFolders();
					SaveSymbolFolders();
				}
				SaveUIState(GetUIState());

				createFieldFoldersService.Deinit();
				createSymbolFoldersService.Deinit();
				createDefaultParamsService.Deinit();
				createDefaultService.Deinit();

				updateFrequentFieldsService.Deinit();
				updateRecentFieldsService.Deinit();
				updateFrequentSymbolsService.Deinit();
				updateRecentSymbolsService.Deinit();
			}

			// Logs each profiler record after the saves and deinitialisation.
			using( Log.GetAutoBlock("Profiler Test") )
				foreach( var profilerRecord in TProfiler.Records )
					using( Log.GetAutoBlock(profilerRecord.StrID) )
						Log.Write(profilerRecord.StrValues);
		}
		#endregion

		#region T2dataManager
		/// <summary>
		/// The same field array is sent as both a frequent and a recent update. Each retrieval
		/// calls Init again on the same service instances.
		/// </summary>
		private void UpdateFIFieldDFFRList(string[] fields)
		{
			using( var updateRequest = new XLUpdateFrequentFIFieldListParams() )
			{
				updateRequest.Add(fields);
				updateFrequentFieldsService.Init(updateRequest);
			}

			using( var updateRequest = new XLUpdateRecentFIFieldListParams() )
			{
				updateRequest.Add(fields);
				updateRecentFieldsService.Init(updateRequest);
			}
		}

		/// <summary>
		/// The identifier updates carry the same list names that ReadSideBarData reads, so the next
		/// window shows these identifiers.
		/// </summary>
		private void UpdateIdentifierFFRList(string[] symbols)
		{
			using( var updateRequest = new XLUpdateFrequentSymbolListParams() )
			{
				updateRequest.Name.Set(FREQUENT_SYMBOL_LIST_FILE);
				updateRequest.Add(symbols);
				updateFrequentSymbolsService.Init(updateRequest);
			}

			using( var updateRequest = new XLUpdateRecentSymbolListParams() )
			{
				updateRequest.Name.Set(RECENT_SYMBOL_LIST_FILE);
				updateRequest.Add(symbols);
				updateRecentSymbolsService.Init(updateRequest);
			}
		}

		#endregion
		/// <summary>
		/// Creates parameters when absent. Both lists are cleared before appending, so they hold
		/// exactly this selection.
		/// </summary>
		private void RetrieveData(string[] fields, string[] symbols)
		{
			if( parameters == null )
				parameters = new XLFixedIncomeParams();
			parameters.FieldList.Clear();
			parameters.FieldList.AppendRange(fields);
			parameters.SymbolList.Clear();
			parameters.SymbolList.AppendRange(symbols);

			retrieveDataCallback();
		}
	}
}
