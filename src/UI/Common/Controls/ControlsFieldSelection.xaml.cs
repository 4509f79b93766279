/*
 * A WPF dialog that lets the user move fields from an available list or tree into an ordered
 * selected list, and optionally tag a field with a currency, a currency mode and a unit of measure
 * written as a bracket suffix such as "Price[S:USD/kg]". The constructor loads InputFields, builds
 * SelectedFields from the caller's name strings, then builds AvailableFields through
 * SetAvailableFields, which filters InputFields by flex, legs, search text and the names already
 * selected. Commands, drag and drop, double-clicks and arrow keys all end in
 * AddFieldListToSelected or RemoveFieldListFromSelected, which keep the two collections in step
 * and cap the selection at ITEM_COUNT_LIMIT. After the dialog closes, GetResult returns either the
 * single checked field with the UOM button texts or every selected field with its suffix. Default
 * field sets are saved through CommonUIDataService and announced with the SetAsDefault and
 * ResetDefault events.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UI.Common.Data;
using UI.Common.Services;
using UI.Common.ViewModel;
using Xceed.Wpf.Toolkit;
using TextBox = System.Windows.Controls.TextBox;
using MessageBox = System.Windows.MessageBox;

#pragma warning disable 1591

namespace UI.Common.Controls
{
	public partial class FieldSelection : Window, INotifyPropertyChanged
	{
		/// <summary>
		/// Upper bound on SelectedFields.Count. The add commands are disabled at this count, and
		/// AddFieldListToSelected cuts a larger batch down to whatever room is left.
		/// </summary>
		private const int ITEM_COUNT_LIMIT = 2500;
		/// <summary>
		/// DoDefaultFieldsAction compares DefaultOptionSelected against these two labels to choose
		/// its branch.
		/// </summary>
		private const string SET_DEFAULT_LABEL = "Set as Default";
		private const string RESET_DEFAULT_LABEL = "Reset Default";

		#region Data members

		/// <summary>
		/// Flag read by the CanExecute predicates of both apply-all commands.
		/// </summary>
		public bool IsApplyAllEnabled
		{
			get => _isApplyAllEnabled;
			set
			{
				// InvalidateRequerySuggested makes WPF query CanExecute again, so the button
				// follows this flag at once instead of waiting for the next input event.
				SetField(ref _isApplyAllEnabled, value);
				CommandManager.InvalidateRequerySuggested();
			}
		}

		/// <summary>
		/// Chosen by the caller. It sets the title and hidden buttons in the constructor and
		/// decides whether a removed field goes back into AvailableFields.
		/// </summary>
		public FieldType FieldType;
		/// <summary>
		/// Noun used in the set and reset default message boxes. The constructor changes it to
		/// "Strategies" for FieldType.CScreenStrategies.
		/// </summary>
		private readonly string _itemType = "Fields";
		/// <summary>
		/// True when the reset default list holds both "Symbol" and "Last". Then the "Symbol" entry
		/// can never be removed from SelectedFields, and removed fields skip the first re-add
		/// branch in RemoveFieldListFromSelected.
		/// </summary>
		private bool isOptions = false;

		#endregion Data members

		#region Properties

		/// <summary>
		/// Master list that AvailableFields is always rebuilt from. Setting this property does not
		/// rebuild AvailableFields by itself.
		/// </summary>
		public List<FieldTreeItem> InputFields
		{
			get => _inputFields;
			set => SetField(ref _inputFields, value);
		}

		/// <summary>
		/// SetAvailableFields replaces this whole collection on every filter change, so a reference
		/// held elsewhere stops tracking the dialog.
		/// </summary>
		public ObservableCollection<FieldTreeItem> AvailableFields
		{
			get => _availableFields;
			set => SetField(ref _availableFields, value);
		}

		/// <summary>
		/// Holds copies made by CreateSimplifiedCopy rather than InputFields items, so UOM edits
		/// and display name rewrites here never touch the tree.
		/// </summary>
		public ObservableCollection<FieldTreeItem> SelectedFields
		{
			get => _selectedFields;
			set => SetField(ref _selectedFields, value);
		}

		public bool UomCurrenciesEnabled
		{
			get => _uomCurrenciesEnabled;
			set => SetField(ref _uomCurrenciesEnabled, value);
		}

		public bool UomMeasuresEnabled
		{
			get => _uomMeasuresEnabled;
			set => SetField(ref _uomMeasuresEnabled, value);
		}

		public bool UomCurrenciesModeEnabled
		{
			get => _uomCurrenciesModeEnabled;
			set => SetField(ref _uomCurrenciesModeEnabled, value);
		}

		/// <summary>
		/// Cleared when the symbol contains the "-IFND" marker. Every assignment of
		/// UomCurrenciesEnabled and UomMeasuresEnabled ANDs this value in, so that symbol keeps
		/// both pickers disabled.
		/// </summary>
		private bool enableCurrencyAndUOM = true;

		public bool ShowExpandedFields
		{
			get => _showExpandedFields;
			set
			{
				// SetField only suppresses the notification on an equal value. SetFlexList runs on
				// every assignment, rewriting display names and rebuilding AvailableFields.
				SetField(ref _showExpandedFields, value);
				SetFlexList(value);
			}
		}

		public bool ShowLegs
		{
			get => _showLegs;
			set
			{
				// Rebuilds AvailableFields so that leg items (IsLeg) are shown or hidden.
				SetField(ref _showLegs, value);
				SetAvailableFields();
			}
		}

		public EvaluationMeasuresViewModel EvaluationMeasuresViewModel { get; } = new EvaluationMeasuresViewModel();

		public string SearchFieldsText
		{
			get => _searchFieldsText;
			set
			{
				// FilterFields runs on every assignment, including null. The constructor relies on
				// this for its first rebuild with the caller's initial search text.
				SetField(ref _searchFieldsText, value);
				FilterFields(value);
			}
		}

		public string DefaultOptionSelected
		{
			get => _defaultOptionSelected;
			set
			{
				SetField(ref _defaultOptionSelected, value);
				// A blank value does nothing. ComboBox_DropDownOpened resets this property to
				// null, so choosing the same label again still counts as a change and runs the
				// action again.
				if (!string.IsNullOrWhiteSpace(value))
				{
					DoDefaultFieldsAction(value);
				}
			}
		}

		/// <summary>
		/// Visible only when the constructor got isFlexMode together with provided fields, and at
		/// least one field's Name differs from its FlexParentName.
		/// </summary>
		public Visibility IsFlexMode
		{
			get => _isFlexMode;
			set => SetField(ref _isFlexMode, value);
		}

		public Visibility IsLegsMode
		{
			get => _isLegsMode;
			set => SetField(ref _isLegsMode, value);
		}

		public Visibility UseApplyAllButton
		{
			get => _useApplyAllButton;
			set => SetField(ref _useApplyAllButton, value);
		}

		public Visibility MultiSelectMode
		{
			get => _multiSelectMode;
			set => SetField(ref _multiSelectMode, value);
		}

		public bool AreFlexAndLegsEnabled
		{
			get => _areFlexAndLegsEnabled;
			set => SetField(ref _areFlexAndLegsEnabled, value);
		}

		/// <summary>
		/// Does not call SetField, so no PropertyChanged is raised. It changes controls directly: a
		/// 700-wide window with a star-sized second column, or a 400-wide window with the selected
		/// list and set-default button collapsed.
		/// </summary>
		public bool IsSecondColumnVisible
		{
			get => _isSecondColumnVisible;
			set
			{
				_isSecondColumnVisible = value;
				FieldSelectionDlg.Width = value ? 700 : 400;
				columnTwo.Width = value ? new GridLength(1, GridUnitType.Star) : GridLength.Auto;
				borderOfSelectedItems.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
				btnSetAsDefault.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		public bool IsAddToAllMode
		{
			get => _isAddToAllMode;
			set
			{
				SetField(ref _isAddToAllMode, value);
				// ApplyAllButtonText and ApplyAllButtonCommand are computed from this flag, so
				// both are announced here to make the split button relabel and rebind.
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ApplyAllButtonText"));
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ApplyAllButtonCommand"));
			}
		}

		public string ApplyAllButtonText
		{
			get => IsAddToAllMode ? "Add to all" : "Apply to all";
		}

		public ICommand ApplyAllButtonCommand
		{
			get => IsAddToAllMode ? AddToAllCommand : ApplyToAllCommand;
		}

		#endregion Properties

		#region Constructors

		/// <summary>
		/// Order matters: InputFields and the three UOM lists must exist before
		/// InitializeSelectedFields, which matches names and parses suffixes against them.
		/// SelectedFields must exist before InitializeAvailableFields, because already-selected
		/// names are left out of the available list. Commands are created near the end, and
		/// DataContext is set last so bindings read the finished state.
		/// </summary>
		public FieldSelection(FieldType fieldType, IList<string> selectedFields,
			string symbol = null,
			string defFieldsFileName = null, IList<string> resetDefFields = null,
			bool isCurrencyAndUOMVisible = false,
			bool allowDuplicate = false,
			bool useApplyAllButton = false,
			bool isFlexMode = false,
			bool isLegsMode = false,
			bool oneSelectMode = false,
			List<FieldTreeItem> providedFields = null,
			string field = null,
			bool shouldHideSetAsDefaultButton = false,
			bool IsEvaluationMeasuresVisible = false)
		{
			InitializeComponent();

			FieldType = fieldType;
			// Currency/UOM panel, set-default button and evaluation measures panel are shown or
			// hidden from the flags. The MarketDepth branch below may hide the set-default button
			// again.
			spCurrencyAndUOM.Visibility = isCurrencyAndUOMVisible ? Visibility.Visible : Visibility.Collapsed;
			btnSetAsDefault.Visibility =
				shouldHideSetAsDefaultButton ? Visibility.Collapsed : Visibility.Visible;
			evaluationMeasures.Visibility = IsEvaluationMeasuresVisible ? Visibility.Visible : Visibility.Collapsed;

			// Only the presence of this marker is tested. Blank or null symbols leave currency and
			// UOM enabled.
			if (!string.IsNullOrWhiteSpace(symbol) && symbol.Contains("-IFND"))
			{
				enableCurrencyAndUOM = false;
			}

			if (resetDefFields != null)
			{
				// With a null reset list, isOptions stays false.
				isOptions = resetDefFields.Contains("Symbol") && resetDefFields.Contains("Last");
			}

			if (fieldType == FieldType.CScreenStrategies)
			{
				Title = "Strategy Selection";
				lAvailableItems.Content = "Available Strategies";
				lSelectedItems.Content = "Selected Strategies";
				_itemType = "Strategies";
			}
			else if (fieldType == FieldType.MarketDepth || fieldType == FieldType.MarketDepthBonds)
			{
				// Market depth field types get neither the reset button nor the set-default
				// button.
				btnReset.Visibility = Visibility.Collapsed;
				btnSetAsDefault.Visibility = Visibility.Collapsed;
			}

			_allowDuplicate = allowDuplicate;

			// Single-select mode is expressed as a collapsed MultiSelectMode. Many handlers branch
			// on this value instead of the constructor flag.
			MultiSelectMode = oneSelectMode ? Visibility.Collapsed : Visibility.Visible;
			// Writes the backing fields directly, without notifications. This is enough because
			// DataContext is not assigned until the end of the constructor.
			_useApplyAllButton = useApplyAllButton && !oneSelectMode ? Visibility.Visible : Visibility.Collapsed;
			_isFlexMode = Visibility.Collapsed;

			if (providedFields == null)
			{
				// Fields come from the data service. Every root and descendant has IsSelected
				// cleared so the dialog opens with nothing checked.
				InputFields = new List<FieldTreeItem>(CommonUIDataService.Instance.GetFields(fieldType));

				foreach (var root in InputFields)
				{
					if (root.IsSelected)
						root.IsSelected = false;

					if (root.Children != null)
						foreach (var child in root.AllChildren)
							if (child.IsSelected)
								child.IsSelected = false;
				}
			}
			else
			{
				// Caller-provided fields are used as they are, selection state included.
				InputFields = providedFields;
				if (isFlexMode)
				{
					// Flex mode is turned on only if some field's Name differs case-insensitively
					// from its FlexParentName. A null FlexParentName counts as different, e.g.
					// Name "Price" with no parent name turns it on.
					if (providedFields.Any(x => x.Name.ToLower() != x.FlexParentName?.ToLower()))
					{
						_isFlexMode = Visibility.Visible;
					}
				}
			}

			_isLegsMode = isLegsMode && !oneSelectMode ? Visibility.Visible : Visibility.Collapsed;
			// This value is computed again when SearchFieldsText is assigned below, through
			// FilterFields.
			AreFlexAndLegsEnabled = _isFlexMode == Visibility.Visible | isLegsMode;

			// Reset default names are stored lowercased. Later lookups compare them against
			// lowercased display names.
			_resetDefFields = resetDefFields != null && resetDefFields.Any()
				? resetDefFields.Select(x => x.ToLower()).ToList()
				: new List<string>();
			_defFieldsFileName = defFieldsFileName;

			_uomCurrenciesInputList = CommonUIDataService.Instance.GetUomCurrencies().ToList();
			_uomMeasuresInputList = CommonUIDataService.Instance.GetUomMeasures().ToList();
			_uomCurrencyModesInputList = CommonUIDataService.Instance.GetUomCurrencyModes().ToList();

			if (selectedFields == null) 
				selectedFields = new List<string>();
			
			// In single-select mode this only creates an empty SelectedFields. The preselection
			// for that mode happens further down.
			InitializeSelectedFields(selectedFields);
			InitializeAvailableFields();

			// Starts with unfiltered lists. FilterUoms also clears IsSelected on every top-level
			// item.
			uomCurrencies.ItemsSource = FilterUoms(string.Empty, _uomCurrenciesInputList);
			uomMeasures.ItemsSource = FilterUoms(string.Empty, _uomMeasuresInputList);
			uomCurrencyMode.ItemsSource = new ObservableCollection<UnitOfMeasureItem>(_uomCurrencyModesInputList);

			SearchFieldsText = field;
			
			// Single-select preselection. For "Price[S:USD/kg]", the text before '[' gives
			// "Price", leading dots are trimmed, and the available leaf whose display name matches
			// case-insensitively is checked.
			if (oneSelectMode && selectedFields != null && selectedFields.Any())
			{
				var fullSelectedField = selectedFields.First();
				var selectedFieldSimple = fullSelectedField;
				// IndexOf > 0 means a bracket at position 0 is not treated as a suffix.
				if (fullSelectedField.IndexOf("[") > 0)
				{
					selectedFieldSimple = fullSelectedField.Substring(0, fullSelectedField.IndexOf("["));
				}

				if (selectedFieldSimple.Contains("."))
				{
					selectedFieldSimple = selectedFieldSimple.TrimStart('.');
				}

				var toSelect = GetLeafs(AvailableFields)
					.FirstOrDefault(x => x.DisplayName.ToLower() == selectedFieldSimple.ToLower());
				if (toSelect != null)
				{
					toSelect.IsSelected = true;
					UomCurrenciesEnabled = toSelect.ForexConvertible && enableCurrencyAndUOM;
					UomMeasuresEnabled = toSelect.UnitConvertible && enableCurrencyAndUOM;

					// Check if field is UOM; Add it to Measures label
					if (fullSelectedField.IndexOf("[") > 0)
					{
						// Takes the text between the first '[' and the next ']', e.g. "S:USD/kg",
						// then splits it on '/' into at most two parts.
						var uomString = fullSelectedField.Substring(fullSelectedField.IndexOf("[") + 1);
						uomString = uomString.Substring(0, uomString.IndexOf("]"));
						var uomCurrency = string.Empty;
						var uomMeasurement = string.Empty;

						var uomValues = uomString.Split(new[] { '/' }, 2, StringSplitOptions.RemoveEmptyEntries);
						foreach (var uom in uomValues)
						{
							var excludeCurrencyMode = string.Empty;
							var uomPosibleCurrency = uom;

							// A two-letter mode prefix is split off before the currency lookup and
							// put back on the stored value. "S:USD" looks up "USD" and keeps
							// "S:USD".
							if (uom.StartsWith("S:") || uom.StartsWith("E:") || uom.StartsWith("M:"))
							{
								excludeCurrencyMode = uom.Substring(0, 2);
								uomPosibleCurrency = uom.Substring(2);
							}

							// Currency codes are matched with exact case here.
							var foundCurrency = _uomCurrenciesInputList.FirstOrDefault(x => x.Code == uomPosibleCurrency);
							if (foundCurrency != null)
							{
								uomCurrency = excludeCurrencyMode + foundCurrency.Code;
							}
							else
							{
								// A part that is not a currency is looked up, prefix included,
								// among the children of the measure groups.
								var parentMeasurement = _uomMeasuresInputList.Where(x => x.Children != null).SelectMany(x => x.Children)
									.FirstOrDefault(x => x.Code == uom);
								if (parentMeasurement != null)
								{
									uomMeasurement = parentMeasurement.Code;
								}
							}
						}

						// Shows the parsed values on the buttons and selects them in the pick
						// lists.
						SetCurrencyAndUomCombos(uomCurrency, uomMeasurement, toSelect.ForexConvertible, toSelect.UnitConvertible);
					}
				}
			}

			mainFieldTree.Focus();

			// The evaluation measures panel can swap the current field, and the OK button control
			// closes the dialog with a true result.
			EvaluationMeasuresViewModel.ChangeField += ChangeSelectedField;
			btnOk.OkClick += BtnOK_Click;

			#region Command initialization

			// In a tree the top-level items are groups, so a checked leaf under any group also
			// enables Add.
			_addCommand = new CommandBase(Add, _ =>
				AvailableFields.Any(x => x.IsSelected ||
				                         (x.Children != null &&
				                          x.LeafChildren.Any(c => c.IsSelected))) &&
				SelectedFields.Count < ITEM_COUNT_LIMIT);
			// AddAll stays enabled while any available item exists, even if every one is already
			// selected.
			_addAllCommand =
				new CommandBase(AddAll, _ => AvailableFields.Any() && SelectedFields.Count < ITEM_COUNT_LIMIT);
			_deleteAllCommand = new CommandBase(DeleteAll, _ => SelectedFields.Any());
			_deleteCommand = new CommandBase(Delete, _ => SelectedFields.Any(x => x.IsSelected));
			_applyToAllCommand = new CommandBase(ApplyToAll, _ => IsApplyAllEnabled);
			_addToAllCommand = new CommandBase(AddToAll, _ => IsApplyAllEnabled);
			_cancelCommand = new CommandBase(Cancel, _ => true);
			_submitCommand = new CommandBase(Submit, _ => true);

			#endregion Command initialization

			// Subscribes to the static ItemRow event only when the apply-all button is shown. The
			// flag tells FieldSelection_Closed to unsubscribe. A null AreAllFieldsLoaded delegate
			// counts as loaded.
			if (useApplyAllButton && !oneSelectMode)
			{
				_subscribedToFieldsLoading = true;
				ItemRow.FieldsLoadingCompleted += OnFieldsLoadingCompleted;
				IsApplyAllEnabled = ItemRow.AreAllFieldsLoaded?.Invoke() ?? true;
			}

			Closed += FieldSelection_Closed;

			DataContext = this;
		}

		#endregion Constructors

		#region Commands

		public ICommand AddCommand
		{
			get => _addCommand;
		}

		public ICommand AddAllCommand
		{
			get => _addAllCommand;
		}

		public ICommand DeleteAllCommand
		{
			get => _deleteAllCommand;
		}

		public ICommand DeleteCommand
		{
			get => _deleteCommand;
		}

		public ICommand ApplyToAllCommand
		{
			get => _applyToAllCommand;
		}

		public ICommand AddToAllCommand
		{
			get => _addToAllCommand;
		}

		public ICommand SubmitCommand
		{
			get => _submitCommand;
		}

		public ICommand CancelCommand
		{
			get => _cancelCommand;
		}

		#endregion Commands

		#region Command logic

		/// <summary>
		/// If any available item has children, the list is treated as a tree and only checked
		/// leaves are collected. Otherwise checked flat items are collected.
		/// </summary>
		private void Add(object args)
		{
			IEnumerable<FieldTreeItem> leafs = AvailableFields.Any(x => x.Children != null && x.Children.Any())
				? AvailableFields.SelectMany(x => x.LeafChildren).Where(x => x.IsSelected)
				: AvailableFields.Where(x => x.IsSelected);

			AddFieldListToSelected(leafs.ToList());
		}

		private void AddAll(object args)
		{
			IEnumerable<FieldTreeItem> itemsBeingAdded = AvailableFields.Any(x => x.Children != null && x.Children.Any())
				? AvailableFields.SelectMany(x => x.LeafChildren)
				: AvailableFields;

			// Drops items with a null DisplayName and keeps one item for each display name, so a
			// leaf that appears under several groups is added once.
			var leafs = itemsBeingAdded
				.Where(p => p.DisplayName != null)
				.GroupBy(p => p.DisplayName)
				.Select(grp => grp.FirstOrDefault());

			AddFieldListToSelected(leafs.ToList());
		}

		private void DeleteAll(object args)
		{
			if (isOptions)
			{
				// In isOptions mode the "Symbol" entry is kept.
				RemoveFieldListFromSelected(SelectedFields.Where(x => x.DisplayName != "Symbol").ToList());
			}
			else
			{
				RemoveFieldListFromSelected(SelectedFields.ToList());
			}
		}

		private void Delete(object args)
		{
			if (isOptions)
			{
				RemoveFieldListFromSelected(SelectedFields.Where(x => x.IsSelected && x.DisplayName != "Symbol").ToList());
			}
			else
			{
				RemoveFieldListFromSelected(SelectedFields.Where(x => x.IsSelected).ToList());
			}
		}

		private void ApplyToAll(object args)
		{
			// Handlers get names in the same format as GetResult. The sequence is lazy and reads
			// SelectedFields when the handler enumerates it.
			ApplyToAllEvent?.Invoke(SelectedFields.Select(x => adjustedDisplayName(x)));
		}

		private void AddToAll(object args)
		{
			AddToAllEvent?.Invoke(SelectedFields.Select(x => adjustedDisplayName(x)));
		}

		private void BtnOK_Click()
		{
			// A true DialogResult is what a ShowDialog caller checks before it reads GetResult.
			DialogResult = true;
			Close();
		}

		private void Submit(object args)
		{
			DialogResult = true;
			Close();
		}

		private void Cancel(object args)
		{
			DialogResult = false;
			Close();
		}

		#endregion Command logic

		public event Action<IList<string>> SetAsDefault;

		public event Action ResetDefault;

		public event Action<IEnumerable<string>> ApplyToAllEvent;

		public event Action<IEnumerable<string>> AddToAllEvent;

		/// <summary>
		/// Builds the result name from the internal Name plus any bracket suffix on the display
		/// name. Name "Price" with DisplayName "Px[USD]" gives "Price[USD]". With no bracket the
		/// bare Name is returned, and an empty Name falls back to the DisplayName.
		/// </summary>
		private string adjustedDisplayName(FieldTreeItem item)
		{
			if (string.IsNullOrEmpty(item.Name))
			{
				return item.DisplayName;
			}

			var i = item.DisplayName.IndexOf('[');

			if (i < 0)
			{
				return item.Name;
			}

			return item.Name + item.DisplayName.Substring(i);
		}

		/// <summary>
		/// In multi-select mode the selected list is the result. In single-select mode it is the
		/// first checked available leaf, combined with the current UOM button texts.
		/// </summary>
		public IEnumerable<string> GetResult()
		{
			if (MultiSelectMode == Visibility.Visible)
			{
				return SelectedFields.Select(x => adjustedDisplayName(x));
			}

			FieldTreeItem selectedField = AvailableFields.Any(x => x.Children != null && x.Children.Any())
				? AvailableFields.SelectMany(x => x.LeafChildren).FirstOrDefault(x => x.IsSelected)
				: AvailableFields.FirstOrDefault(x => x.IsSelected);

			if (selectedField != null)
			{
				var currency = uomCurrenciesButton.Content?.ToString();
				// The mode prefix is added only when a currency is present, e.g. mode "Spot" with
				// "USD" gives "S:USD". FormatUomDisplayName then returns "Name[S:USD/kg]" when the
				// measure is "kg".
				currency = !string.IsNullOrWhiteSpace(currency)
					? TranslateCurrencyMode(uomCurrencyModeButton.Content?.ToString()) + currency
					: currency;

				return new List<string>
				{
					FormatUomDisplayName(selectedField.Name, currency, uomMeasuresButton.Content?.ToString())
				};
			}
			else
			{
				return new List<string>();
			}
		}

		private void FieldSelectionDlg_ContentRendered(object sender, EventArgs e)
		{
			// Until the window has rendered, TreeView_SelectedItemChanged ignores events, so
			// selection changes made during setup do not clear the UOM buttons.
			_allowUomChanges = true;
		}

		private void ListBox_Drop(object sender, DragEventArgs e)
		{
			var droppedTreeData = e.Data.GetData("TreeView") as FieldTreeItem;
			if (droppedTreeData != null)
			{
				// Dropping a tree group adds all of its leaves. Dropping a single item adds just
				// that item.
				List<FieldTreeItem> newFields = droppedTreeData.Children != null && droppedTreeData.Children.Any()
					? droppedTreeData.LeafChildren
					: new List<FieldTreeItem> { droppedTreeData };
				AddFieldListToSelected(newFields.ToList());
			}

			var droppedListBoxData = e.Data.GetData("ListBox") as FieldTreeItem;
			if (droppedListBoxData != null)
			{
				// Reorders within the selected list: the dragged item is removed, then inserted at
				// the target's old index. Dragging A onto C in A,B,C gives index 2, then B,C, then
				// B,C,A.
				var target = (e.OriginalSource as FrameworkElement)?.DataContext as FieldTreeItem;

				if (target != null)
				{
					var oldIndex = SelectedFields.IndexOf(target);
					SelectedFields.Remove(droppedListBoxData);
					SelectedFields.Insert(oldIndex, droppedListBoxData);
				}
			}
		}

		private void TreeView_Drop(object sender, DragEventArgs e)
		{
			// Dragging a selected item back onto the tree removes it from the selection.
			var data = e.Data.GetData("ListBox") as FieldTreeItem;
			if (data != null)
			{
				RemoveFieldListFromSelected(new List<FieldTreeItem> { data });
			}
		}

		private void TreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (MultiSelectMode != Visibility.Visible)
			{
				return;
			}

			var target = (e.OriginalSource as TextBlock)?.DataContext as FieldTreeItem;

			if (target != null)
			{
				// Double-clicking a group in the tree does nothing. Only leaves are added, and
				// only in multi-select mode.
				if (target.Children == null || !target.Children.Any())
				{
					AddFieldListToSelected(new[] { target }.ToList());
				}
			}
		}

		private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			var target = (e.OriginalSource as TextBlock)?.DataContext as FieldTreeItem;

			// The click may land on the item's text or on its border, so both are tried.
			target = target ?? (e.OriginalSource as Border)?.DataContext as FieldTreeItem;

			if (target != null)
			{
				RemoveFieldListFromSelected(new[] { target }.ToList());
			}
		}

		private void ListBox_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// The key is marked handled up front and released again in the default case, so only
			// these four keys are taken from the list box.
			e.Handled = true;

			switch (e.Key)
			{
				case Key.Escape:
					SelectedFields.ToList().ForEach(x => x.IsSelected = false);
					break;
				case Key.Left:
					// Left removes the checked items. Up and Down move the single highlight,
					// starting from the last checked item.
					Delete(new object());
					break;
				case Key.Up:
					SelectPrevious(SelectedFields.ToList(), SelectedFields.Where(x => x.IsSelected).LastOrDefault());
					break;
				case Key.Down:
					SelectNext(SelectedFields.ToList(), SelectedFields.Where(x => x.IsSelected).LastOrDefault());
					break;
				default:
					e.Handled = false;
					break;
			}
		}

		private void TreeView_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Tells whether Up and Down should walk the leaves of a tree or the items of a flat
			// list.
			var hasLeafs = AvailableFields.Any(x => x.Children != null && x.Children.Any());
			e.Handled = true;

			switch (e.Key)
			{
				case Key.Escape:
					AvailableFields.ToList().ForEach(x => x.IsSelected = false);
					break;
				case Key.Right:
					if (MultiSelectMode == Visibility.Visible)
					{
						// Right moves the checked fields across, but only in multi-select mode.
						Add(new object());
					}

					break;
				case Key.Up:
					SelectPrevious(AvailableFields.ToList(), hasLeafs
						? AvailableFields.SelectMany(x => x.LeafChildren).Where(x => x.IsSelected).LastOrDefault()
						: AvailableFields.Where(x => x.IsSelected).LastOrDefault());
					break;
				case Key.Down:
					SelectNext(AvailableFields.ToList(), hasLeafs
						? AvailableFields.SelectMany(x => x.LeafChildren).Where(x => x.IsSelected).LastOrDefault()
						: AvailableFields.Where(x => x.IsSelected).LastOrDefault());
					break;
				default:
					e.Handled = false;
					break;
			}
		}

		/// <summary>
		/// _allowUomChanges also serves as a guard against re-entry. It is false while the handler
		/// runs, so any nested SelectedItemChanged raised by the IsSelected changes below is
		/// skipped.
		/// </summary>
		private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if (_allowUomChanges)
			{
				_allowUomChanges = false;

				if (MultiSelectMode != Visibility.Visible && e.NewValue != null)
				{
					// UOM buttons are cleared only when moving between two different fields. The
					// first selection (OldValue null) keeps the values set by the constructor
					// preselection.
					var selectedItemOld = e.OldValue == null ? string.Empty : (e.OldValue as FieldTreeItem)?.DisplayName;
					var selectedItem = (e.NewValue as FieldTreeItem)?.DisplayName;
					var newFieldDifferent = selectedItemOld != selectedItem;
					if (newFieldDifferent && e.OldValue != null)
					{
						uomCurrenciesButton.Content = string.Empty;
						uomMeasuresButton.Content = string.Empty;
						uomCurrencyModeButton.Content = string.Empty;
					}

					UomCurrenciesModeEnabled = false;
					IEnumerable<FieldTreeItem> availableFieldsLeafs = GetLeafs(AvailableFields);

					// Keeps a single check: every other checked leaf with a different display name
					// is unchecked.
					availableFieldsLeafs
						.Where(x => x.IsSelected && x.DisplayName != selectedItem)
						.ToList()
						.ForEach(x => x.IsSelected = false);

					FieldTreeItem toBeProcessed = availableFieldsLeafs.FirstOrDefault(x => x.IsSelected);

					// The pickers are enabled only if the remaining checked leaf can be converted.
					this.UomCurrenciesEnabled = toBeProcessed != null && toBeProcessed.ForexConvertible && enableCurrencyAndUOM;
					this.UomMeasuresEnabled = toBeProcessed != null && toBeProcessed.UnitConvertible && enableCurrencyAndUOM;

					EvaluationMeasuresViewModel.Field = toBeProcessed;
				}

				_allowUomChanges = true;
			}
		}

		private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Shows the first checked selected field's stored UOM on the buttons. With nothing
			// checked, the buttons are cleared and disabled.
			var toBeProcessed = SelectedFields.FirstOrDefault(x => x.IsSelected);
			EvaluationMeasuresViewModel.Field = toBeProcessed;
			SetCurrencyAndUomCombos(toBeProcessed?.UomCurrency, toBeProcessed?.UomUnit, toBeProcessed?.ForexConvertible ?? false,
				toBeProcessed?.UnitConvertible ?? false);
		}

		private void ApplyModeApply_Click(object sender, RoutedEventArgs e)
		{
			IsAddToAllMode = false;
			applyAllSplitButton.IsOpen = false;
		}

		private void ApplyModeAdd_Click(object sender, RoutedEventArgs e)
		{
			IsAddToAllMode = true;
			applyAllSplitButton.IsOpen = false;
		}

		/// <summary>
		/// Raised by ItemRow. The flag is read again from AreAllFieldsLoaded, so the last field
		/// load to finish enables the button.
		/// </summary>
		private void OnFieldsLoadingCompleted(string symbolName)
		{
			IsApplyAllEnabled = ItemRow.AreAllFieldsLoaded?.Invoke() ?? true;
		}

		/// <summary>
		/// For ("E:EUR", "kg", true, true): the measures button shows "kg", the currency button
		/// shows "EUR" and the mode button shows "Exp. Day". The pick lists are then selected to
		/// match.
		/// </summary>
		private void SetCurrencyAndUomCombos(string fullCurrencyString, string uomUnit, bool forexConvertible, bool unitConvertible)
		{
			uomMeasuresButton.Content = uomUnit;

			string uomMeasuresValue = fullCurrencyString;

			if (!string.IsNullOrWhiteSpace(uomMeasuresValue))
			{
				if (uomMeasuresValue.StartsWith("S:") || uomMeasuresValue.StartsWith("E:") || uomMeasuresValue.StartsWith("M:"))
				{
					uomMeasuresValue = uomMeasuresValue.Substring(2);
				}
			}

			uomCurrenciesButton.Content = uomMeasuresValue;

			UomCurrenciesEnabled = forexConvertible && enableCurrencyAndUOM;
			UomMeasuresEnabled = unitConvertible && enableCurrencyAndUOM;

			var currencyMode = TranslateCodeToCurrencyMode(fullCurrencyString);
			uomCurrencyModeButton.Content = currencyMode;

			// Setting directly the values combobox, auto-selection of the uom Lists
			if (!string.IsNullOrWhiteSpace(fullCurrencyString) || !string.IsNullOrWhiteSpace(uomUnit))
			{
				// While this flag is set, the three selection handlers return early, so selecting
				// items here does not write back into a field or close a popup.
				_uomActionInProgress = true;
				foreach (var item in uomMeasures.ItemsSource)
					if ((item as UnitOfMeasureItem).Children != null &&
					    (item as UnitOfMeasureItem).Children.Any())
					{
						(item as UnitOfMeasureItem).Children.ToList()
							.ForEach(x => x.IsSelected = !string.IsNullOrWhiteSpace(uomUnit) && x.Code == uomUnit);
					}
					else
					{
						(item as UnitOfMeasureItem).IsSelected = !string.IsNullOrWhiteSpace(uomUnit) && (item as UnitOfMeasureItem).Code == uomUnit;
					}

				foreach (var item in uomCurrencies.ItemsSource)
				{
					(item as UnitOfMeasureItem).IsSelected = !string.IsNullOrWhiteSpace(fullCurrencyString) && (item as UnitOfMeasureItem).Code == uomMeasuresValue;
				}

				foreach (var item in uomCurrencyMode.ItemsSource)
				{
					(item as UnitOfMeasureItem).IsSelected = (item as UnitOfMeasureItem).Code == currencyMode;
				}

				_uomActionInProgress = false;
			}

			// The mode picker is enabled only with a currency shown, currency enabled and a
			// selected currency item flagged IsIdFx.
			UomCurrenciesModeEnabled = !string.IsNullOrWhiteSpace(uomMeasuresValue) && UomCurrenciesEnabled && _uomCurrenciesInputList.Where(x => x.IsSelected).Any(x => x.IsIdFx);
		}

		private void ChangeSelectedField(string fieldName)
		{
			// Swaps the field in the active collection: AvailableFields in single-select mode,
			// SelectedFields in multi-select mode.
			if (MultiSelectMode != Visibility.Visible)
			{
				var toBeProcessed = ChangeSelectedField(AvailableFields, fieldName);
				EvaluationMeasuresViewModel.Field = toBeProcessed;
			}
			else
			{
				var toBeProcessed = ChangeSelectedField(SelectedFields, fieldName);
				EvaluationMeasuresViewModel.Field = toBeProcessed;
			}
		}

		/// <summary>
		/// Replaces the checked item with a fresh, checked copy of the InputFields item whose
		/// DisplayName equals fieldName, at the same index. Expects one item to be checked and the
		/// name to match. The copy carries no UOM values.
		/// </summary>
		private FieldTreeItem ChangeSelectedField(ObservableCollection<FieldTreeItem> collectiom, string fieldName)
		{
			FieldTreeItem toBeProcessed = collectiom.FirstOrDefault(x => x.IsSelected);
			var availableItemOldIndex = collectiom.IndexOf(toBeProcessed);

			collectiom.RemoveAt(availableItemOldIndex);

			FieldTreeItem newField =
				CreateSimplifiedCopy(InputFields.FirstOrDefault(x => x.DisplayName == fieldName));

			newField.IsSelected = true;
			collectiom.Insert(availableItemOldIndex, newField);
			return newField;
		}

		private void UomMeasures_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if (_uomActionInProgress)
			{
				e.Handled = true;
				return;
			}

			var selectedItem = e.NewValue as UnitOfMeasureItem;
			// Only leaves (Children null) count as a unit. The code "default" clears the unit.
			var uom = selectedItem != null && selectedItem.Children == null ? selectedItem.Code : string.Empty;
			if (!string.IsNullOrWhiteSpace(uom))
			{
				if (!_uomSearchInProgress)
				{
					uomMeasuresButton.IsOpen = false;
				}

				uomMeasuresButton.Content = uom.ToLower() != "default" ? uom : string.Empty;

				if (MultiSelectMode == Visibility.Visible)
				{
					var selectedField = SelectedFields.FirstOrDefault(x => x.IsSelected);
					// Strips the old suffix, stores the new unit and rebuilds the suffix. With
					// unit "kg", "Price[USD]" becomes "Price[USD/kg]".
					selectedField.DisplayName = selectedField.DisplayName.IndexOf("[") > 0 ? selectedField.DisplayName.Substring(0, selectedField.DisplayName.IndexOf("[")) : selectedField.DisplayName;
					selectedField.UomUnit = uom.ToLower() != "default" ? uom : string.Empty;
					selectedField.DisplayName = FormatUomDisplayName(selectedField.DisplayName, selectedField.UomCurrency, selectedField.UomUnit);
				}
			}
		}

		private void UomCurrencies_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (_uomActionInProgress)
			{
				e.Handled = true;
				return;
			}

			if (!_uomSearchInProgress)
			{
				uomCurrenciesButton.IsOpen = false;
			}

			var selectedItem = (e.Source as ListBox)?.SelectedItem as UnitOfMeasureItem;
			var uom = selectedItem?.Code;
			if (!string.IsNullOrWhiteSpace(uom))
			{
				uomCurrenciesButton.Content = uom.ToLower() != "default" ? uom : string.Empty;

				if (MultiSelectMode == Visibility.Visible)
				{
					var selectedField = SelectedFields.FirstOrDefault(x => x.IsSelected);
					selectedField.DisplayName = selectedField.DisplayName.IndexOf("[") > 0 ? selectedField.DisplayName.Substring(0, selectedField.DisplayName.IndexOf("[")) : selectedField.DisplayName;
					// The current mode prefix is put before the new currency, e.g. "Exp. Day" with
					// "EUR" gives "E:EUR".
					selectedField.UomCurrency = uom.ToLower() != "default" ? TranslateCurrencyMode(uomCurrencyModeButton.Content?.ToString()) + uom : string.Empty;
					selectedField.DisplayName = FormatUomDisplayName(selectedField.DisplayName, selectedField.UomCurrency, selectedField.UomUnit);
				}
			}

			// Without a currency, or without a selected IsIdFx currency, the mode is cleared from
			// the button.
			UomCurrenciesModeEnabled = !string.IsNullOrWhiteSpace(uomCurrenciesButton.Content?.ToString()) && _uomCurrenciesInputList.Where(x => x.IsSelected).Any(x => x.IsIdFx);
			if (!UomCurrenciesModeEnabled)
			{
				uomCurrencyModeButton.Content = string.Empty;
			}
		}

		private void UomCurrencyMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (_uomActionInProgress)
			{
				e.Handled = true;
				return;
			}

			if (!_uomSearchInProgress)
			{
				uomCurrencyModeButton.IsOpen = false;
			}

			var selectedItem = (e.Source as ListBox)?.SelectedItem as UnitOfMeasureItem;
			var uom = selectedItem?.Code;
			uomCurrencyModeButton.Content = uom;
			if (MultiSelectMode == Visibility.Visible)
			{
				var selectedField = SelectedFields.FirstOrDefault(x => x.IsSelected);
				// Builds the stored currency again with the new mode prefix. Currency "USD" with
				// mode "Exp. Month" becomes "M:USD". With no currency the value is empty.
				selectedField.DisplayName = selectedField.DisplayName.IndexOf("[") > 0 ? selectedField.DisplayName.Substring(0, selectedField.DisplayName.IndexOf("[")) : selectedField.DisplayName;
				selectedField.UomCurrency = string.IsNullOrWhiteSpace(uomCurrenciesButton.Content?.ToString()) ? string.Empty :
					TranslateCurrencyMode(uomCurrencyModeButton.Content?.ToString()) + uomCurrenciesButton.Content?.ToString();
				selectedField.DisplayName = FormatUomDisplayName(selectedField.DisplayName, selectedField.UomCurrency, selectedField.UomUnit);
			}
		}

		private void UomCurrencySearch_TextChanged(object sender, TextChangedEventArgs e)
		{
			// While the list is being replaced, the selection handlers leave the drop-down open.
			// FilterUoms also clears earlier selections.
			_uomSearchInProgress = true;
			uomCurrencies.ItemsSource = FilterUoms((sender as WatermarkTextBox)?.Text, _uomCurrenciesInputList);
			_uomSearchInProgress = false;
		}

		private void UomMeasureSearch_TextChanged(object sender, TextChangedEventArgs e)
		{
			_uomSearchInProgress = true;
			uomMeasures.ItemsSource = FilterUoms((sender as WatermarkTextBox)?.Text, _uomMeasuresInputList);
			_uomSearchInProgress = false;
		}

		private void ComboBox_DropDownOpened(object sender, EventArgs e)
		{
			// Clearing the value lets the same label, picked again, count as a change.
			DefaultOptionSelected = null;
		}

		private void FieldSelection_Closed(object sender, EventArgs e)
		{
			if (_subscribedToFieldsLoading)
			{
				// Removes the handler from the static ItemRow event, so the closed window is no
				// longer referenced from it.
				ItemRow.FieldsLoadingCompleted -= OnFieldsLoadingCompleted;
			}
		}

		/// <summary>
		/// "Price[USD]" becomes "Price". A bracket at index 0 is kept as part of the name.
		/// </summary>
		private string GetFieldNameWithoutUoM(string name)
		{
			if (name == null)
				return null;

			return name.IndexOf("[") > 0 ? name.Substring(0, name.IndexOf("[")) : name;
		}

		private void AddAditionalFields(IList<FieldTreeItem> additionalFields)
		{
			// Extends the master list and rebuilds AvailableFields to include the new items.
			InputFields.AddRange(additionalFields);
			SetAvailableFields();
		}

		private void InitializeAvailableFields()
		{
			if (IsFlexMode == Visibility.Visible)
			{
				// In flex mode, expanded view is switched on when any preselected field is outside
				// the default short list. The ShowExpandedFields setter then rebuilds
				// AvailableFields.
				var flexShortList = InputFields.Where(x => x.FlexIsDefaultField).Select(x => x.DisplayName).ToList();
				ShowExpandedFields = SelectedFields.Any(x => !flexShortList.Contains(x.DisplayName));
			}
			else
			{
				SetAvailableFields();
			}
		}

		/// <summary>
		/// Matches each given name, with its suffix stripped, against the leaves by Name (or
		/// DisplayName when Name is null), ignoring case. Names with no match are dropped.
		/// fixedInputFields keeps the original strings of the matches in the same order, so index i
		/// refers to the same field in both lists.
		/// </summary>
		private void InitializeSelectedFields(IList<string> selectedFields)
		{
			if (MultiSelectMode != Visibility.Visible)
			{
				SelectedFields = new ObservableCollection<FieldTreeItem>();
				return;
			}

			IEnumerable<FieldTreeItem> allLeafs = GetLeafs(InputFields);
			IList<string> selectedFieldsWithoutUoms = selectedFields.Select(x => x.IndexOf("[") > 0 ? x.Substring(0, x.IndexOf("[")) : x).ToList();
			IList<string> fixedInputFields = new List<string>();
			SelectedFields = new ObservableCollection<FieldTreeItem>();

			for (int i = 0; i < selectedFieldsWithoutUoms.Count; i++)
			{
				FieldTreeItem toAdd = allLeafs.Where(x => (x.Name?.ToLower() ?? x.DisplayName.ToLower()) == selectedFieldsWithoutUoms[i].ToLower()).FirstOrDefault();

				if (toAdd != null)
				{
					SelectedFields.Add(CreateSimplifiedCopy(toAdd));
					fixedInputFields.Add(selectedFields[i]);
				}
			}

			for (int i = 0; i < fixedInputFields.Count; i++)
			{
				string item = fixedInputFields[i];

				// Check if field is UOM; Add it to Measures label
				if (item.IndexOf("[") > 0)
				{
					var selectedField = SelectedFields[i];
					var uomString = item.Substring(item.IndexOf("[") + 1);
					uomString = uomString.Substring(0, uomString.IndexOf("]"));

					// Suffixes are parsed as in the constructor preselection, except that
					// currencies match without regard to case and the list's own Code spelling is
					// stored.
					var uomValues = uomString.Split(new char[] { '/' }, 2, StringSplitOptions.RemoveEmptyEntries);
					for (int j = 0; j < uomValues.Length; j++)
					{
						var uom = uomValues[j];
						var excludeCurrencyMode = string.Empty;
						var uomPosibleCurrency = uom;

						if (uom.StartsWith("S:") || uom.StartsWith("E:") || uom.StartsWith("M:"))
						{
							excludeCurrencyMode = uom.Substring(0, 2);
							uomPosibleCurrency = uom.Substring(2);
						}

						var foundCurrency = _uomCurrenciesInputList.FirstOrDefault(x => string.Equals(x.Code, uomPosibleCurrency, StringComparison.OrdinalIgnoreCase));
						if (foundCurrency != null)
						{
							selectedField.UomCurrency = excludeCurrencyMode + foundCurrency.Code;
						}
						else
						{
							var parentMeasurement = _uomMeasuresInputList.Where(x => x.Children != null).SelectMany(x => x.Children)
								.FirstOrDefault(x => x.Code == uom);
							if (parentMeasurement != null)
							{
								selectedField.UomUnit = parentMeasurement.Code;
							}
						}
					}

					// Adds the parsed suffix to the copied display name.
					selectedField.DisplayName = FormatUomDisplayName(selectedField.DisplayName, selectedField.UomCurrency, selectedField.UomUnit);
				}
			}
		}

		/// <summary>
		/// Looks one level deep: if any top item has children, returns LeafChildren of every top
		/// item. Otherwise the input is returned as it is.
		/// </summary>
		private IEnumerable<FieldTreeItem> GetLeafs(IEnumerable<FieldTreeItem> inputCollection)
		{
			if (inputCollection.Any(x => x.Children != null && x.Children.Any()))
			{
				return inputCollection.SelectMany(x => x.LeafChildren);
			}

			return inputCollection;
		}

		private void SetFlexList(bool showExpandedFields)
		{
			// Expanded view shows each field's Name. Collapsed view shows FlexParentName for
			// default flex fields. Selected fields keep their UOM suffix either way.
			if (showExpandedFields)
			{
				foreach (var field in SelectedFields)
				{
					field.DisplayName = FormatUomDisplayName(field.Name, field.UomCurrency, field.UomUnit);
				}

				InputFields.ForEach(x =>
				{
					x.DisplayName = x.Name;
				});
			}
			else
			{
				foreach (var field in SelectedFields.Where(x => x.FlexIsDefaultField))
				{
					field.DisplayName = FormatUomDisplayName(field.FlexParentName, field.UomCurrency, field.UomUnit);
				}

				InputFields.Where(x => x.FlexIsDefaultField).ToList().ForEach(x =>
				{
					x.DisplayName = x.FlexParentName;
				});
			}

			// The panel is told both the view and whether the dialog is in single-select mode.
			EvaluationMeasuresViewModel.SetFieldsExpandedFlag(showExpandedFields, MultiSelectMode != Visibility.Visible);
			SetAvailableFields();
		}

		/// <summary>
		/// Children, selection and UOM values are not copied, so a copy starts with no UOM suffix
		/// data.
		/// </summary>
		public FieldTreeItem CreateSimplifiedCopy(FieldTreeItem input)
		{
			return
				new FieldTreeItem
				{
					Id = input.Id,
					DisplayName = input.DisplayName,
					Name = input.Name,
					FlexParentName = input.FlexParentName,
					FlexIsDefaultField = input.FlexIsDefaultField,
					IsCompositeField = input.IsCompositeField,
					LegsNo = input.LegsNo,
					IsLeg = input.IsLeg,
					UnitConvertible = input.UnitConvertible,
					ForexConvertible = input.ForexConvertible,
					EvalFlavor = input.EvalFlavor
				};
		}

		private void AddFieldListToSelected(IEnumerable<FieldTreeItem> fields)
		{
			if (SelectedFields.Count >= ITEM_COUNT_LIMIT)
			{
				MessageBox.Show($"A maximum of {ITEM_COUNT_LIMIT} fields can be selected. You have already reached this limit.", "Max Number of Fields", MessageBoxButton.OK, MessageBoxImage.Information);
				return;
			}

			var newFields = fields.ToList();
			// Duplicates are judged by DisplayName against the current selection.
			if (!_allowDuplicate)
			{
				var alreadySelected = SelectedFields.Select(x => x.DisplayName).ToList();
				newFields = fields.Where(x => !alreadySelected.Contains(x.DisplayName)).ToList();
			}

			var leafsCount = newFields.Count();
			// Keeps the cap: with 2490 selected and 15 new, leafsCount becomes 10, only the first
			// 10 are added and the notice below is shown.
			if (SelectedFields.Count + newFields.Count() > ITEM_COUNT_LIMIT)
			{
				leafsCount = ITEM_COUNT_LIMIT - SelectedFields.Count;
			}

			for (int i = 0; i < leafsCount; i++)
			{
				SelectedFields.Add(CreateSimplifiedCopy(newFields[i]));
			}

			// Moves the highlight in the available list past the last requested field.
			SelectNext(AvailableFields.ToList(), fields.LastOrDefault());

			if (!_allowDuplicate)
			{
				// Added fields leave a flat available list. A tree keeps its leaves.
				if (!AvailableFields.Any(x => x.Children != null && x.Children.Any()))
				{
					for (int i = 0; i < leafsCount; i++)
					{
						AvailableFields.Remove(newFields[i]);
					}
				}
			}

			if (leafsCount < newFields.Count())
			{
				MessageBox.Show($"Not all fields were added because the maximum selection limit of {ITEM_COUNT_LIMIT} has been reached.", "Max Number of Fields", MessageBoxButton.OK, MessageBoxImage.Information);
			}
		}

		/// <summary>
		/// Unchecks everything, then checks the item after currentlySelected. A null or missing
		/// current item gives index -1, so the first item is checked. When the current item is
		/// last, it is left unchecked and nothing is checked.
		/// </summary>
		private void SelectNext(List<FieldTreeItem> inputCollection, FieldTreeItem currentlySelected)
		{
			if (!inputCollection.Any())
			{
				return;
			}

			var inputFieldTree = inputCollection;

			bool isTree = inputCollection.Any(x => x.Children != null && x.Children.Any());
			if (isTree)
			{
				inputCollection.SelectMany(x => x.AllChildren).ToList().ForEach(x => x.IsSelected = false);
				// In a tree the walk goes over leaves only, and the parents of the new leaf are
				// expanded so it is visible.
				inputCollection = inputCollection.SelectMany(x => x.LeafChildren).ToList();
			}
			else
			{
				inputCollection.ForEach(x => x.IsSelected = false);
			}

			var currentlySelectedIndex = currentlySelected != null ? inputCollection.IndexOf(currentlySelected) : -1;
			if (currentlySelectedIndex == inputCollection.Count - 1)
			{
				currentlySelected.IsSelected = false;
				return;
			}

			var newIndex = currentlySelectedIndex + 1;
			var itemToSelect = inputCollection.ElementAt(newIndex);

			if (isTree)
			{
				foreach (var item in FieldTreeItem.GetAllParents(inputFieldTree, itemToSelect))
				{
					item.IsExpanded = true;
				}
			}

			itemToSelect.IsSelected = true;
		}

		/// <summary>
		/// Mirror of SelectNext going upward. With a null current item, or the first item current,
		/// nothing moves. The first item is checked again if it was current.
		/// </summary>
		private void SelectPrevious(List<FieldTreeItem> inputCollection, FieldTreeItem currentlySelected)
		{
			if (!inputCollection.Any())
			{
				return;
			}

			var inputFieldTree = inputCollection;

			var isTree = inputCollection.Any(x => x.Children != null && x.Children.Any());
			if (isTree)
			{
				inputCollection.SelectMany(x => x.AllChildren).ToList().ForEach(x => x.IsSelected = false);
				inputCollection = inputCollection.SelectMany(x => x.LeafChildren).ToList();
			}
			else
			{
				inputCollection.ForEach(x => x.IsSelected = false);
			}

			var currentlySelectedIndex = currentlySelected != null ? inputCollection.IndexOf(currentlySelected) : 0;
			if (currentlySelectedIndex == 0)
			{
				if (currentlySelected != null)
					currentlySelected.IsSelected = true;
				return;
			}

			var newIndex = currentlySelectedIndex - 1;
			var itemToSelect = inputCollection.ElementAt(newIndex);

			if (isTree)
			{
				foreach (var item in FieldTreeItem.GetAllParents(inputFieldTree, itemToSelect))
				{
					item.IsExpanded = true;
				}
			}

			itemToSelect.IsSelected = true;
		}

		private void RemoveFieldListFromSelected(IEnumerable<FieldTreeItem> fields)
		{
			// A flat FixedIncome list restores removed fields from the flattened descendants of
			// InputFields.
			var treeVersionCheck =
				AvailableFields.Any(x => x.Children != null && x.Children.Any());

			var allInputs =
				!treeVersionCheck && FieldType == FieldType.FixedIncome
					? InputFields.SelectMany(x => x.AllChildren).ToList()
					: null;

			// Moves the highlight first, so after the removal the field that followed the last
			// removed one is checked.
			SelectNext(SelectedFields.ToList(), fields.LastOrDefault());
			// Disabled fields stay in the selection.
			foreach (FieldTreeItem field in fields.Where(x => !x.IsDisabled))
			{
				bool alreadyExists = false;

				// there is no need to re-add in some cases
				if (FieldType != FieldType.BondCurves && !_allowDuplicate)
				{
					// A removed field goes back to AvailableFields only if it matches the current
					// search text and is not already listed. BondCurves and lists that allow
					// duplicates never re-add.
					if (string.IsNullOrWhiteSpace(SearchFieldsText) || field.DisplayName.ToLower().Contains(SearchFieldsText.ToLower()))
					{
						foreach (FieldTreeItem item in AvailableFields)
						{
							if (item.DisplayName == GetFieldNameWithoutUoM(field.DisplayName))
							{
								alreadyExists = true;
								break;
							}
						}

						// The general branch excludes Quotes, FixedIncome and isOptions.
						// FixedIncome re-adds only when the available list is flat.
						if (FieldType != FieldType.Quotes && FieldType != FieldType.FixedIncome && !isOptions && !alreadyExists)
						{
							AvailableFields.Add(InputFields.First(x => x.DisplayName == GetFieldNameWithoutUoM(field.DisplayName)));
						}
						else if (FieldType == FieldType.FixedIncome && !treeVersionCheck)
						{
							AvailableFields.Add(allInputs.First(x => x.DisplayName == field.DisplayName && x.Children == null));
						}
					}
				}

				// In isOptions mode "Symbol" is skipped. Every other field is removed.
				if (!isOptions || field.DisplayName != "Symbol")
					SelectedFields.Remove(field);
			}
		}

		private void FilterFields(string pattern)
		{
			SetAvailableFields();

			// Flex and legs toggles work only while the search box is empty.
			AreFlexAndLegsEnabled = ((IsFlexMode == Visibility.Visible || IsLegsMode == Visibility.Visible) && string.IsNullOrWhiteSpace(pattern));
		}

		/// <summary>
		/// Rebuilds AvailableFields from InputFields: clear root selection, keep only default flex
		/// fields when collapsed, drop legs when hidden, then apply the search. isTree is taken
		/// before the search flattens the tree, so search results from a tree keep selected names
		/// and keep tree order.
		/// </summary>
		private void SetAvailableFields()
		{
			foreach (var input in InputFields)
			{
				input.IsSelected = false;
			}

			IEnumerable<FieldTreeItem> listToSet = InputFields;

			if (IsFlexMode == Visibility.Visible && !ShowExpandedFields)
			{
				listToSet = listToSet.Where(x => x.FlexIsDefaultField);
			}

			if (IsLegsMode == Visibility.Visible && !ShowLegs)
			{
				listToSet = listToSet.Where(x => !x.IsLeg);
			}

			var isTree = listToSet.Any(x => x.Children != null && x.Children.Any());
			if (!string.IsNullOrWhiteSpace(SearchFieldsText))
			{
				if (isTree)
				{
					listToSet = listToSet.SelectMany(x => x.LeafChildren);
				}

				// Search ignores case and surrounding spaces, and keeps one item for each display
				// name.
				listToSet = listToSet.Where(x => x.DisplayName.ToLower().Contains(SearchFieldsText.Trim().ToLower()))
					.GroupBy(x => x.DisplayName)
					.Select(x => x.First());
			}

			if (!_allowDuplicate && !isTree)
			{
				IEnumerable<string> selectedFields = SelectedFields.Select(x => x.DisplayName);
				listToSet = listToSet.Where(x => !selectedFields.Contains(x.DisplayName));
			}

			if (!isTree)
			{
				listToSet = listToSet.OrderBy(x => x.DisplayName);
			}

			if (MultiSelectMode != Visibility.Visible)
			{
				// In single-select mode, groups are switched to single selection.
				listToSet.Where(x => x.Children != null && x.Children.Any()).ToList().ForEach(x => x.OneSelectionMode = true);
			}

			AvailableFields = new ObservableCollection<FieldTreeItem>(listToSet);
		}

		private void DoDefaultFieldsAction(string value)
		{
			if (value == RESET_DEFAULT_LABEL)
			{
				// Reset clears the selection, then adds available leaves in the order of the reset
				// list. Names with no matching leaf are skipped.
				RemoveFieldListFromSelected(SelectedFields.ToList());

				IEnumerable<FieldTreeItem> availableFieldsLeafs = GetLeafs(AvailableFields);
				var itemsToSelect = _resetDefFields.Select(x => x.ToLower())
					.Select(x =>
						availableFieldsLeafs.FirstOrDefault(f =>
							f.DisplayName.ToLower() == x))
					.Where(x => x != null);

				AddFieldListToSelected(itemsToSelect);
			}

			// When a file name was given, the resulting list is saved for both labels.
			if (!string.IsNullOrWhiteSpace(_defFieldsFileName))

				CommonUIDataService.Instance.SetDefaultFields(_defFieldsFileName, GetResult());

			if (value == SET_DEFAULT_LABEL)
			{
				SetAsDefault?.Invoke(GetResult().ToList());
			}

			if (value == RESET_DEFAULT_LABEL)
			{
				ResetDefault?.Invoke();
			}
		}

		/// <summary>
		/// Clears IsSelected on every top-level item first. Blank search returns the whole list.
		/// Otherwise Code or Description is matched ignoring case, and grouped lists are flattened
		/// to their matching children.
		/// </summary>
		private ObservableCollection<UnitOfMeasureItem> FilterUoms(string value, List<UnitOfMeasureItem> input)
		{
			input.ForEach(x => x.IsSelected = false);

			if (string.IsNullOrWhiteSpace(value))
			{
				return new ObservableCollection<UnitOfMeasureItem>(input);
			}

			if (input.Any(x => x.Children != null && x.Children.Any()))
			{
				return new ObservableCollection<UnitOfMeasureItem>(
					input.Where(x => x.Children != null).SelectMany(x => x.Children)
						.Where(x => x.Code.ToLower().Contains(value.Trim().ToLower()) || x.Description.ToLower().Contains(value.Trim().ToLower())).ToList());
			}
			else
			{
				return new ObservableCollection<UnitOfMeasureItem>(input
					.Where(x => x.Code.ToLower().Contains(value.Trim().ToLower()) || x.Description.ToLower().Contains(value.Trim().ToLower())).ToList());
			}
		}

		private string FormatUomDisplayName(string simpleName, string currency, string measure)
		{
			var curr = string.IsNullOrWhiteSpace(currency) ? string.Empty : currency;
			var meas = string.IsNullOrWhiteSpace(measure) ? string.Empty : measure;
			// ("Price", "S:USD", "kg") gives "Price[S:USD/kg]". ("Price", "", "kg") gives
			// "Price[kg]". Blank currency and measure give "Price".
			var newUom = curr + ((!string.IsNullOrWhiteSpace(curr) && !string.IsNullOrWhiteSpace(meas)) ? "/" : "") + meas;
			newUom = !string.IsNullOrWhiteSpace(newUom) ? "[" + newUom + "]" : string.Empty;
			return simpleName + newUom;
		}

		/// <summary>
		/// Maps the mode label to its code prefix. Null or unknown labels give an empty prefix.
		/// </summary>
		private string TranslateCurrencyMode(string fullItem)
		{
			switch (fullItem)
			{
				case "Spot":
					return "S:";

				case "Exp. Day":
					return "E:";

				case "Exp. Month":
					return "M:";

				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Reads the two-letter prefix of a stored currency and returns the mode label. A currency
		/// without a prefix maps to an empty label.
		/// </summary>
		private string TranslateCodeToCurrencyMode(string codeAndCurrency)
		{
			if (string.IsNullOrWhiteSpace(codeAndCurrency))
			{
				return string.Empty;
			}

			switch (codeAndCurrency.Substring(0, 2))
			{
				case "S:":
					return "Spot";

				case "E:":
					return "Exp. Day";

				case "M:":
					return "Exp. Month";

				default:
					return string.Empty;
			}
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Assigns and notifies only on change. The property name comes from the calling member.
		/// </summary>
		protected void SetField<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
		{
			if (!System.Collections.Generic.EqualityComparer<T>.Default.Equals(field, value))
			{
				field = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
				}
			}
		}

		#endregion INotifyPropertyChanged Members

		private void SetAsDefaultClick(object sender, RoutedEventArgs e)
		{
			// Saves when a file name is set. Listeners are notified in any case, and a
			// confirmation is shown.
			if (!string.IsNullOrWhiteSpace(_defFieldsFileName))

				CommonUIDataService.Instance.SetDefaultFields(_defFieldsFileName, GetResult());

			SetAsDefault?.Invoke(GetResult().ToList());
			MessageBox.Show("Default " + _itemType.ToLower() + " are saved!", "Default " + _itemType, MessageBoxButton.OK, MessageBoxImage.Information);
		}

		private void ResetDefaultClick(object sender, RoutedEventArgs e)
		{
			// For CScreen with nothing selected, the selection is first seeded from the reset
			// list. The clear-and-re-add below then runs just as in DoDefaultFieldsAction.
			tbSearch.Text = string.Empty;

			if (FieldType == FieldType.CScreen && SelectedFields.Count == 0)
				InitializeSelectedFields(_resetDefFields);

			RemoveFieldListFromSelected(SelectedFields.ToList());

			IEnumerable<FieldTreeItem> availableFieldsLeafs = GetLeafs(AvailableFields);

			IEnumerable<FieldTreeItem> itemsToSelect = _resetDefFields.Select(x => x.ToLower())
				.Select(x =>
					availableFieldsLeafs.FirstOrDefault(f =>
						f.DisplayName.ToLower() == x))
				.Where(x => x != null);

			AddFieldListToSelected(itemsToSelect);

			if (!string.IsNullOrWhiteSpace(_defFieldsFileName))

				CommonUIDataService.Instance.SetDefaultFields(_defFieldsFileName, GetResult());

			ResetDefault?.Invoke();
			MessageBox.Show("Default " + _itemType.ToLower() + " are reset!", "Default " + _itemType, MessageBoxButton.OK, MessageBoxImage.Information);
		}

		private void ExpandSelectedParent()
		{
			// Expands the whole subtree of the parent of the selected container.
			var parent = mainFieldTree.SelectedItem as TreeViewItem;
			(parent?.Parent as TreeViewItem)?.ExpandSubtree();
		}

		#region Data members

		/// <summary>
		/// Set while SetCurrencyAndUomCombos selects pick list items, so the selection handlers
		/// ignore those changes.
		/// </summary>
		private bool _uomActionInProgress = false;
		/// <summary>
		/// Set while a UOM list is being filtered, so selection handlers keep the drop-down open.
		/// </summary>
		private bool _uomSearchInProgress = false;
		private bool _allowDuplicate = false;
		/// <summary>
		/// True once the window has rendered, and false while TreeView_SelectedItemChanged runs.
		/// </summary>
		private volatile bool _allowUomChanges = false;
		private string _defFieldsFileName;
		private List<string> _resetDefFields;
		/// <summary>
		/// Records the subscription to ItemRow.FieldsLoadingCompleted so the handler is removed on
		/// close.
		/// </summary>
		private bool _subscribedToFieldsLoading = false;

		#region Properties

		private bool _isApplyAllEnabled;
		private List<FieldTreeItem> _inputFields;
		private ObservableCollection<FieldTreeItem> _availableFields;
		private ObservableCollection<FieldTreeItem> _selectedFields;
		private List<UnitOfMeasureItem> _uomCurrenciesInputList;
		private List<UnitOfMeasureItem> _uomMeasuresInputList;
		private List<UnitOfMeasureItem> _uomCurrencyModesInputList;
		private bool _uomCurrenciesEnabled;
		private bool _uomMeasuresEnabled;
		private bool _uomCurrenciesModeEnabled;
		private bool _showExpandedFields;
		private bool _showLegs;
		private string _searchFieldsText;
		private string _defaultOptionSelected;
		private Visibility _isFlexMode;
		private Visibility _isLegsMode;
		private Visibility _useApplyAllButton;
		private Visibility _multiSelectMode;
		private bool _areFlexAndLegsEnabled;
		private bool _isSecondColumnVisible;
		private bool _isAddToAllMode;

		#endregion Properties

		#region Commands

		readonly CommandBase _addCommand;
		readonly CommandBase _addAllCommand;
		readonly CommandBase _deleteAllCommand;
		readonly CommandBase _deleteCommand;
		readonly CommandBase _applyToAllCommand;
		readonly CommandBase _addToAllCommand;
		readonly CommandBase _submitCommand;
		readonly CommandBase _cancelCommand;

		#endregion Commands

		#endregion Data members
	}
}
