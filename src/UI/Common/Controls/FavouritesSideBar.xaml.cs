/*
 * Implements a WPF side bar that shows favourites as a two-level tree of folder view models
 * (Items) holding entry view models, and lets the user add, rename, delete, reorder and drag them.
 * Callers first call LoadFavouritesSideBar to set the drag and drop clipboard formats and the
 * formula callback, then SetData and SetUIState to fill the tree and restore expansion. Each edit
 * changes the view models in place, and many edits then raise DataChanged with a snapshot of every
 * folder's names. Any change to a folder whose text is "Defaults" also raises SaveDefaults. Drag,
 * drop and rename logic shares private fields (the edited item, the dragged item, the last press
 * point, the dropped flag), so their event handlers depend on each other's order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using UI.Common.Data;
using UI.Common.Interfaces;
using UI.Core;

namespace UI.Common.Controls
{
    /// <summary>
    /// Interaction logic for FavouritesSideBar.xaml
    /// </summary>
    public partial class FavouritesSideBar : UserControl
    {
        /// <summary>
        /// Pointer position, in treeFavourites coordinates, of the last left-button press; DragOver
        /// and Drop compare against it so a drag must move more than 10 pixels on one axis before
        /// it counts.
        /// </summary>
        private Point _lastMouseDown;
        /// <summary>
        /// Container found under the pointer at the last drop; cleared again when a drag leaves the
        /// tree.
        /// </summary>
        private TreeViewItem _targetItem;
        /// <summary>
        /// Alternating flag that suppresses the second of two successive double-click
        /// notifications; see TreeItemDoubleClicked.
        /// </summary>
        private bool _sentForDoubleClick;
        /// <summary>
        /// Tree selection captured on each mouse move; it becomes the source of an internal drag
        /// and stays set until the next move.
        /// </summary>
        private FavouritesBaseItemViewModel _draggedItem;

        /// <summary>
        /// The target item is the item where all data will be added or inserted.
        /// </summary>
        private FavouritesBaseItemViewModel _target;
        /// <summary>
        /// Set by the first processed Drop so further Drop calls in the same drag do nothing;
        /// MouseMove and DragOver set it back to false.
        /// </summary>
        private bool _dropped;
        /// <summary>
        /// Backing field for IsExpanded; only the property setter changes it, so UiStateChanged
        /// fires on every real change.
        /// </summary>
        private bool _isExpanded;
        /// <summary>
        /// Text the edited item had when editing began; StopEditing writes it back when the new
        /// text fails validation.
        /// </summary>
        private string _previousItemNameInEditableMode;
        /// <summary>
        /// Item currently being renamed, or null when nothing is being edited; while set, drags and
        /// double-clicks are ignored.
        /// </summary>
        private FavouritesBaseItemViewModel _itemInEditableMode;
        /// <summary>
        /// Takes (formula, user name) and returns the edited (formula, user name); null means the
        /// Edit Formula menu entry is not offered.
        /// </summary>
        private Func<string, string, Tuple<string, string>> _editFormulaCallback;

        /// <summary>
        /// Width of the control when it is expanded.
        /// </summary>
        public static readonly DependencyProperty ExpandedWidthProperty =
            DependencyProperty.Register("ExpandedWidth", typeof(double), typeof(FavouritesSideBar), new PropertyMetadata(Constants.DefaultSidebarWidth));

        /// <summary>
        /// The expanded width of the control. When the control is expanded this value gets set.
        /// </summary>
        public double ExpandedWidth
        {
            get
            {
                return (double)GetValue(ExpandedWidthProperty);
            }

            set
            {
                // Widths below 100 are raised to 100, e.g. setting 80 stores 100 and sizes the
                // tree to 81. Only assignments through this CLR setter clamp and resize; WPF
                // bindings and styles call SetValue directly and skip this code.
                if (value < 100)
                {
                    value = 100;
                }
                SetValue(ExpandedWidthProperty, value);
                // The tree is null until InitializeComponent has run, so early assignments only
                // store the value.
                if (treeFavourites != null)
                {
                    // The tree is kept 19 units narrower than the stored width.
                    treeFavourites.Width = ExpandedWidth - 19;
                }
            }
        }

        /// <summary>
        /// The name of the control where data is to be inserted.
        /// </summary>
        public static readonly DependencyProperty ConnectedControlNameProperty =
            DependencyProperty.Register("ConnectedControlName", typeof(string), typeof(FavouritesSideBar), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Gets or sets the name of the connected control.
        /// </summary>
        /// <value>
        /// The name of the connected control.
        /// </value>
        public string ConnectedControlName
        {
            get
            {
                return (string)GetValue(ConnectedControlNameProperty);
            }

            set
            {
                SetValue(ConnectedControlNameProperty, value);
            }

        }

        /// <summary>
        /// one of events that this control invokes
        /// </summary>
        public event EventHandler<SelectedItemEventArgs> SelectedItemDoubleClick;
        /// <summary>
        /// one of events that this control invokes
        /// </summary>
        public event EventHandler<DataChangedEventArgs> DataChanged;
        /// <summary>
        /// one of events that this control invokes
        /// </summary>
        public event EventHandler<UiStateChangedEventArgs> UiStateChanged;


        /// <summary>
        /// This event should be fired whenever the parameters of a sensor are updated
        /// </summary>
        /// <value>
        /// The save defaults.
        /// </value>
        public event Action<IList<string>> SaveDefaults;

        /// <summary>
        /// Raises SaveDefaults with the folder's current entry names, but only when the folder's
        /// text is exactly "Defaults"; every other folder is ignored, so callers may pass any
        /// folder after changing it.
        /// </summary>
        private void FireSaveDefaults(FavouriteCategoryViewModel category)
        {
            if(category.Text == "Defaults")
            {
                SaveDefaults?.Invoke(category.GetItemNames().ToList());
            }
        }

        /// <summary>
        /// states whether the control is expanded or not
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }

            set
            {
                // Assigning the current value again raises nothing; a change raises UiStateChanged
                // first and PropertyChanged after it.
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    InvokeUiStateChangedEvent();
                    this.NotifyPropertyChanged();
                }
            }
        }


        /// <summary>
        /// A variable that specifies whether this control should show description or filename
        /// </summary>
        public int ShowDescriptionMode { get; set; }
        /// <summary>
        /// String passed by the texts displayed by this control
        /// </summary>
        public ObservableCollection<FavouriteCategoryViewModel> Items { get; set; } = new ObservableCollection<FavouriteCategoryViewModel>();


        /// <summary>
        /// Clipboard format used for drags that start in this tree; it stays "UnknownFormat" until
        /// LoadFavouritesSideBar sets it.
        /// </summary>
        private string _dragFormatName = "UnknownFormat";
        /// <summary>
        /// Clipboard format accepted from outside the tree; dropped data in this format is added as
        /// new entries.
        /// </summary>
        private string _dropFormatName = "UnknownFormat";

        /// <summary>
        /// InitializeComponent constructor
        /// </summary>
        public FavouritesSideBar()
        {
            // InitializeComponent has to run first so the named XAML elements exist before
            // handlers are attached.
            this.InitializeComponent();
            // A StopEditing raised by EditableTextBlock commits or reverts the current rename
            // through this control's validation.
            EditableTextBlock.StopEditing += StopEditing;
        }

        /// <summary>
        /// Gets the data that is saved in this control at the category specified by the category argument
        /// </summary>
        /// <param name="category">Name of the category from which all sensor names are required</param>
        /// <returns>Array containing all the names of the sensors</returns>

        public IList<string> GetData(string category)
        {
            // Takes the first folder whose text equals the argument and returns its entry texts in
            // order; returns null when no folder has that name or its entry list is null.
            return Items.Where(item => item.Text == category)?.FirstOrDefault()?.FavouriteItems?.ToList().Select(data => data.Text).ToList();
        }

        /// <summary>
        // Gets all data that is stored in this control
        /// </summary>
        /// <returns>A list of all core categories</returns>

        public ICoreCategoryList GetCoreCategories()
        {
            // Capacity matches the folder count, since exactly one category is added per folder.
            var CategoryList = new List<ICoreCategory>(Items.Count);
            foreach (var item in Items)
            {

                // The entries are looked up by folder name, so if two folders share a name, both
                // get the entries of the first one.
                CategoryList.Add(new CoreNameCategory(item.Text, GetData(item.Text)));
            }
            return new CoreNameCategoryList(CategoryList);
        }

        /// <summary>
        /// Gets the category with the name specified by the category argument
        /// </summary>
        /// <param name="category">Name of the category that is required</param>
        /// <returns>The category with the given name, or null if there is none</returns>
        public FavouriteCategoryViewModel GetCategory(string category)
        {
            // Returns the first folder whose text matches, or null when there is none.
            return Items.Where(item => item.Text == category)?.FirstOrDefault();
        }

        /// <summary>
        /// returns all data gathered in the favourite side bar
        /// </summary>
        /// <returns>all categories and favourite sensors</returns>
        public FavouriteCategoryViewModel[] GetData()
        {
            // Copies the folder references into a new array; the folders are the same objects the
            // tree displays.
            return Items.ToArray();
        }

        /// <summary>
        /// sets the data in the control
        /// </summary>
        /// <param name="categories">categories to be added in the control</param>
        public void SetData(ICoreCategoryList categories)
        {
            // New folders are appended after any existing ones; nothing is cleared first, so
            // calling this twice duplicates the data.
            foreach (var item in categories)
            {
                var categoryItem = new FavouriteCategoryViewModel(item.Name);
                for (int i = 0; i < item.Items.Count(); i++)
                {
                    // Name and tooltip are read by the same index, so each entry keeps the tooltip
                    // from its own position.
                    categoryItem.FavouriteItems.Add(new FavouriteItemViewModel(item.Items[i], categoryItem, item.Items.GetToolTip(i)));
                }
                Items.Add(categoryItem);
            }

        }

        /// <summary>
        /// Sets the state of UI by using the ui state data
        /// </summary>
        /// <param name="uiState">The state of various controls in the SensorSelectorWindow</param>
        public void SetUIState(FavouriteSideBarUiState uiState)
        {
            // Assigning IsExpanded may raise UiStateChanged before the folders below are expanded.
            IsExpanded = uiState.IsExpanded;
            foreach (var item in uiState.ExpandedCategories)
            {
                // Each saved name expands every folder with that text; folders not named in the
                // state are left as they are, not collapsed.
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].Text == item)
                    {
                        Items[i].IsExpanded = true;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the state of UI parameters used by SensorSelectorWindow,  which are stored in the UI state
        /// </summary>
        /// <returns>The state of various controls in the SensorSelectorWindow</returns>
        public FavouriteSideBarUiState GetUIState()
        {
            // Collects the texts of the expanded folders in tree order; SetUIState reads this list
            // back.
            List<string> categoriesExpanded = new List<string>();
            foreach (var item in Items)
            {
                if (item.IsExpanded == true)
                {
                    categoriesExpanded.Add(item.Text);
                }
            }
            return new FavouriteSideBarUiState
            {
                IsExpanded = this.IsExpanded,
                ExpandedCategories = categoriesExpanded.ToArray()

            };
        }
        private void InvokeUiStateChangedEvent()
        {
            // The arguments are built from a fresh GetUIState call, so listeners get the expansion
            // state at the moment of the change.
            var args = GetUiStateChangedArgs();
            UiStateChanged?.Invoke(this, args);
        }

        private UiStateChangedEventArgs GetUiStateChangedArgs()
        {
            UiStateChangedEventArgs args = new UiStateChangedEventArgs();
            var favouriteState = GetUIState();
            args.IsExpanded = favouriteState.IsExpanded;
            args.ExpandedCategories = favouriteState.ExpandedCategories;
            return args;
        }


        /// <summary>
        /// Loads the favourites side bar.
        /// </summary>
        /// <param name="type">The type of data you are loading (e.g. Sensor, Filter, Plugin, etc.)</param>
        /// <param name="target">The target file. This is the item that is being dropped into.</param>
        /// <param name="dragFormatName">Name of the drag format.</param>
        /// <param name="dropFormatName">Name of the drop format.</param>
        /// <param name="editFormulaCallback">The callback to invoke when editing a formula</param>
        public void LoadFavouritesSideBar(ItemType type, FavouritesBaseItemViewModel target, string dragFormatName, string dropFormatName, Func<string, string, Tuple<string, string>> editFormulaCallback = null)
        {
            (ExpanderManager.Header as TextBlock).Text = type.ToString() + " Manager";
            // Only the Field type turns the header glyph by 90 degrees and expands the manager to
            // the left; other types keep the XAML layout.
            if (type == ItemType.Field)
            {
                ExpanderAngle.Angle = 90;
                ExpanderManager.ExpandDirection = ExpandDirection.Left;
            }
            // Stored in a field, but the drag-over code declares its own local variable with the
            // same name.
            _target = target;
            _dragFormatName = dragFormatName;
            _dropFormatName = dropFormatName;
            _editFormulaCallback = editFormulaCallback;
            // Bindings in the XAML resolve against this control, so Items and the public
            // properties become their source from here on.
            this.DataContext = this;
        }

        private void AddButtonIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Sets the add button's tooltip to match its enabled state, so a disabled button
            // explains itself.
            if (btnAdd.IsEnabled)
            {
                btnAdd.ToolTip = "Add item";
            }
            else
            {
                btnAdd.ToolTip = "Selected item is read only";
            }
        }
        /// <summary>
        /// Same tooltip rule as the add button, applied to the remove button.
        /// </summary>
        private void RemoveButtonIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if(btnRemove.IsEnabled)
            {
                btnRemove.ToolTip = "Remove item";
            }
            else
            {
                btnRemove.ToolTip = "Selected item is read only";
            }
        }
        private void AddItemClick(object sender, RoutedEventArgs e)
        {
            if (treeFavourites.SelectedItem != null)
            {
                var category = (treeFavourites.SelectedItem as FavouriteCategoryViewModel);
                // Read-only folders take no new entries; when an entry is selected, AddItem
                // inserts next to it whatever its folder.
                if (category != null && category.IsReadOnly)
                {
                    return;
                }
                var item = AddItem(Constants.NewItemName);
                if (item != null)
                {
                    // Ends any edit in progress so its validation runs before the new entry goes
                    // into edit mode.
                    this.StopEditing();
                    this.StartEditing(item);
                    // The snapshot is taken after the new entry is inserted, so listeners see it
                    // under the placeholder name.
                    var dataArgs = this.PrepareDataChangedEventArgs();
                    DataChanged?.Invoke(this, dataArgs);
                    treeFavourites.Focus();
                }
            }
        }

        private FavouriteItemViewModel AddItem(string text)
        {
            // Only real names are normalized, e.g. " abc " becomes "ABC"; the placeholder name is
            // kept as it is so the user can rename it.
            if (text != Constants.NewItemName)
            {
                text = text.Trim().ToUpper();
            }

            FavouriteCategoryViewModel parentCategory;
            int indexSelectedLeaf;
            // A selected folder gives that folder and index -1; a selected entry gives its parent
            // and its own position.
            this.PrepareSelectedItemIndex(out parentCategory, out indexSelectedLeaf);
            if (parentCategory != null)
            {
                // The folder is expanded so the new, selected entry is visible.
                parentCategory.IsExpanded = true;
                FavouriteItemViewModel newItem = new FavouriteItemViewModel(text, parentCategory, null) { IsSelected = true };
                InsertItem(parentCategory, indexSelectedLeaf, newItem);
                return newItem;
            }
            return null;
        }

        private void PrepareSelectedItemIndex(out FavouriteCategoryViewModel parentCategory, out int indexSelectedLeaf)
        {
            // Only one of these two casts can succeed; with a folder selected, selectedItem stays
            // null and is not read.
            FavouriteItemViewModel selectedItem = treeFavourites.SelectedItem as FavouriteItemViewModel;
            parentCategory = treeFavourites.SelectedItem as FavouriteCategoryViewModel;
            indexSelectedLeaf = -1;
            if (parentCategory == null)
            {
                // When the selection is an entry, its parent folder becomes the target and the new
                // entry takes the entry's position.
                parentCategory = selectedItem.Parent;
                if (parentCategory != null)
                {
                    indexSelectedLeaf = parentCategory.FavouriteItems.IndexOf(selectedItem);
                }

            }
        }

        private static void InsertItem(FavouriteCategoryViewModel parentCategory, int indexSelectedItem, FavouriteItemViewModel item)
        {
            // A valid index puts the new entry in the selected entry's slot and pushes the
            // selected entry down one; otherwise it goes to the top of the folder.
            if (indexSelectedItem > -1)
            {
                parentCategory.FavouriteItems.Insert(indexSelectedItem, item);
            }
            else
            {
                parentCategory.FavouriteItems.Insert(0, item);
            }
        }

        private void RemoveItemClick(object sender, RoutedEventArgs e)
        {
            var selectedItem = treeFavourites.SelectedItem as FavouritesBaseItemViewModel;
            if (selectedItem != null)
            {
                // Nothing is removed unless the user confirms with OK; the dialog is owned by the
                // window that contains this control.
                if (MessageBox.Show(Window.GetWindow(this.Parent), "Are you sure that you want to delete " + selectedItem.Text, "Confirmation", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    RemoveItem(selectedItem);
                    // DataChanged carries the state after removal, so listeners can persist it
                    // directly.
                    var dataArgs = this.PrepareDataChangedEventArgs();
                    DataChanged?.Invoke(this, dataArgs);
                    treeFavourites.Focus();
                }
            }
        }

        private void RemoveItem(FavouritesBaseItemViewModel selectedItem)
        {
            // Read-only folders and entries are never removed here; MoveSelectedItem relies on
            // this to leave read-only sources in place.
            if (selectedItem.IsReadOnly)
            {
                return;
            }

            var category = selectedItem as FavouriteCategoryViewModel;
            if (category != null)
            {
                // Removing a folder drops all its entries with it and does not raise SaveDefaults.
                Items.Remove(category);
            }
            else
            {
                var item = selectedItem as FavouriteItemViewModel;
                var parentCategory = item.Parent;
                parentCategory.FavouriteItems.Remove(item);
                // Only removing an entry notifies SaveDefaults, and only when its parent is
                // "Defaults".
                FireSaveDefaults(parentCategory);
            }

        }

        private void AddFolderClick(object sender, RoutedEventArgs e)
        {
            var selectedItem = treeFavourites.SelectedItem as FavouritesBaseItemViewModel;
            if (selectedItem != null)
            {
                // The old selection is cleared so the new folder, created already selected, is the
                // only one shown as selected.
                selectedItem.IsSelected = false;
            }
            AddFolder();
            var dataArgs = this.PrepareDataChangedEventArgs();
            DataChanged?.Invoke(this, dataArgs);
            treeFavourites.Focus();
        }

        private void AddFolder()
        {
            // The position is found before the new folder is inserted, so it refers to the list as
            // the user sees it.
            var insertAfterItem = GetInsertionIndexForFolder();
            FavouriteCategoryViewModel category = new FavouriteCategoryViewModel(this.NewFolderName()) { IsSelected = true };
            this.StopEditing();
            // The new folder goes into rename mode straight away; editing is started before
            // insertion, so the folder is already in edit mode when it appears.
            this.StartEditing(category);
            Items.Insert(insertAfterItem, category);
        }

        private string NewFolderName()
        {
            // Tries the base name, then the base name with " (1)", " (2)" and so on, e.g. with the
            // base name and its (1) variant taken it returns the (2) variant. Count+1 distinct
            // candidates against Count existing names means one of them is always free.
            for (int i = 0; i <= Items.Count; i++)
            {
                string proposedName = (i == 0) ?
                    Constants.NewFolderName : String.Format("{0} ({1})", Constants.NewFolderName, i);
                if (!this.ContainsFolderName(proposedName))
                {
                    return proposedName;
                }
            }
            return Constants.NewFolderName;
        }

        private bool ContainsFolderName(string name)
        {
            // Exact, case-sensitive match on folder text.
            foreach (var item in Items)
            {
                if (item.Text.Equals(name))
                {
                    return true;
                }
            }
            return false;
        }

        private DataChangedEventArgs PrepareDataChangedEventArgs()
        {
            return new DataChangedEventArgs { Model = GetDataModel() };
        }

        private FavouritesSideBarModel GetDataModel()
        {
            // A new model is built each time, so a DataChanged receiver gets copies of the names,
            // not the live view models.
            FavouritesSideBarModel model = new FavouritesSideBarModel(null);
            for (int i = 0; i < Items.Count; i++)
            {
                FavouriteCategoryViewModel category = Items[i];
                string[] items = new string[category.FavouriteItems.Count];
                for (int j = 0; j < category.FavouriteItems.Count; j++)
                {
                    // Only texts are copied; tooltips do not reach DataChanged listeners.
                    items[j] = category.FavouriteItems[j].Text;
                }
                model.Items.Add(new CoreNameCategory(category.Text, items));
            }
            return model;
        }

        /// <summary>
        /// Returns the index a new or moved folder is inserted at. The new folder takes the
        /// position of the folder given (or of the selected folder, or of the selected entry's
        /// parent), pushing that folder down. With nothing selected it starts at 0.
        /// </summary>
        private int GetInsertionIndexForFolder(FavouritesBaseItemViewModel referentItem = null)
        {
            int insertAfterItem = 0;
            if (referentItem == null)
            {
                referentItem = treeFavourites.SelectedItem as FavouritesBaseItemViewModel;
            }
            if (referentItem is FavouriteCategoryViewModel)
            {
                insertAfterItem = Items.IndexOf(referentItem as FavouriteCategoryViewModel);
            }
            else if (referentItem is FavouriteItemViewModel)
            {
                insertAfterItem = Items.IndexOf((referentItem as FavouriteItemViewModel).Parent);
            }

            // Read-only folders are stepped over so nothing is placed in front of them, e.g. Items
            // [Defaults (read-only), A, B] with Defaults selected gives index 1, before A; with
            // nothing selected it also gives 1.
            while (insertAfterItem < Items.Count && Items[insertAfterItem].IsReadOnly)
            {
                insertAfterItem++;
            }
            return insertAfterItem;
        }

        private void MoveSelectedItem(FavouritesBaseItemViewModel source, FavouritesBaseItemViewModel target)
        {
            // A drop over empty space has no target view model, and this null check turns it into
            // a no-op.
            if (source == null || target == null)
            {
                return;
            }

            FavouriteItemViewModel insertAfterItem;
            FavouriteCategoryViewModel insertInFolder;
            GetInsertFolderAndItem(target, out insertAfterItem, out insertInFolder);

            // The copy is inserted first and the original removed only if that succeeded; because
            // RemoveItem skips read-only items, moving a read-only source leaves it in place, so
            // in effect it is copied.
            if (this.MoveItem(source, insertAfterItem, insertInFolder))
            {
                this.RemoveItem(source);
            }
        }

        private bool MoveItem(FavouritesBaseItemViewModel source, FavouriteItemViewModel insertAfterItem, FavouriteCategoryViewModel insertInFolder)
        {
            if (source is FavouriteCategoryViewModel)
            {
                // Folders are moved as new copies; the original is removed afterwards by reference
                // in MoveSelectedItem.
                FavouriteCategoryViewModel newSource = new FavouriteCategoryViewModel(source as FavouriteCategoryViewModel);
                // The destination is the target folder, or the target entry's parent, and it then
                // follows the same read-only skipping as a new folder.
                int insertAfterIndex = GetInsertionIndexForFolder(insertInFolder);
                Items.Insert(insertAfterIndex, newSource);
                newSource.IsSelected = true;
            }
            else if (source is FavouriteItemViewModel)
            {
                // Dropping an entry into the folder it is already in is refused, so entries are
                // not reordered within one folder this way.
                if (insertInFolder.FavouriteItems.Contains(source))
                {
                    // Don't move files that are inside the destination folder.
                    return false;
                }
                // The copy is bound to the destination folder as its parent, so later removal and
                // SaveDefaults act on the new folder.
                FavouriteItemViewModel item = new FavouriteItemViewModel(source as FavouriteItemViewModel, insertInFolder);
                InsertItem(insertAfterItem, insertInFolder, item);
                item.IsSelected = true;
                // The destination is expanded so the moved, selected entry is visible.
                insertInFolder.IsExpanded = true;
            }
            return true;
        }

        private void InsertItem(FavouriteItemViewModel insertAfterItem, FavouriteCategoryViewModel insertInFolder, FavouriteItemViewModel item)
        {
            // A null or foreign reference gives -1 and the entry goes to the top; otherwise it
            // takes the target entry's position, in front of it.
            int insertAfterIndex = insertInFolder.FavouriteItems.IndexOf(insertAfterItem);
            if (insertAfterIndex > -1)
            {
                insertInFolder.FavouriteItems.Insert(insertAfterIndex, item);
            }
            else
            {
                insertInFolder.FavouriteItems.Insert(0, item);
            }
            // Only the destination is reported here; the source folder is reported by RemoveItem
            // when the original leaves it.
            this.FireSaveDefaults(insertInFolder);
        }

        private static void GetInsertFolderAndItem(FavouritesBaseItemViewModel target, out FavouriteItemViewModel insertAfterItem, out FavouriteCategoryViewModel insertInFolder)
        {
            insertAfterItem = null;
            // A folder target means "insert at the top of this folder"; an entry target means
            // "insert at this entry's position in its parent".
            insertInFolder = target as FavouriteCategoryViewModel;
            if (insertInFolder == null)
            {
                insertAfterItem = target as FavouriteItemViewModel;
                insertInFolder = insertAfterItem.Parent;
            }
        }

        private void TreeItemDoubleClicked(object sender, MouseButtonEventArgs e)
        {
            // Ignored while renaming, so double-clicking inside the edit box does not raise
            // SelectedItemDoubleClick.
            if ((e.ChangedButton == MouseButton.Left) && (_itemInEditableMode == null))
            {
                if (treeFavourites.SelectedItem is FavouriteCategoryViewModel)
                {
                    // Marking a folder double-click as handled stops it from bubbling further
                    // through the tree.
                    e.Handled = true;
                }
                var selectedItemArgs = PrepareSelectedItemDoubleClickEventArgs();
                // The flag alternates, so of two successive calls only the first raises
                // SelectedItemDoubleClick. A double-click on a nested entry reaches this handler
                // through the entry's container and its folder's container. A folder double-click
                // reaches it once, so the flag stays clear for folders.
                if (!_sentForDoubleClick)
                {
                    // An empty folder gives no names, so its double-click raises nothing but still
                    // updates the flag.
                    if (selectedItemArgs.SelectedItem.Count > 0)
                    {
                        SelectedItemDoubleClick?.Invoke(this, selectedItemArgs);
                    }
                    _sentForDoubleClick = !(treeFavourites.SelectedItem is FavouriteCategoryViewModel);
                }
                else
                {
                    _sentForDoubleClick = false;
                }
            }
        }
        private SelectedItemEventArgs PrepareSelectedItemDoubleClickEventArgs()
        {
            // A folder double-click sends all its entries; an entry double-click sends just that
            // entry.
            return new SelectedItemEventArgs { SelectedItem = GetCoreNameList() };
        }

        private ICoreNameList GetCoreNameList()
        {
            var selectedItems = GetSelectedItems();
            var names = GetStringsFromSelectedItems(selectedItems);
            // Tooltips are taken in the same order as the names, so index i in the list pairs a
            // name with its tooltip.
            var tips = selectedItems.Select(i => i.Tooltip);
            return new CoreNameList(names, tips);
        }

        private static string[] GetStringsFromSelectedItems(FavouriteItemViewModel[] items)
        {
            string[] names = new string[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                // A null slot, which occurs when the selection is neither a folder nor an entry,
                // gives a null name instead of throwing.
                names[i] = items[i]?.Text;
            }

            return names;
        }

        private FavouriteItemViewModel[] GetSelectedItems()
        {
            FavouriteItemViewModel[] selectedItems;
            FavouriteCategoryViewModel selectedCategory = treeFavourites.SelectedItem as FavouriteCategoryViewModel;
            if (selectedCategory != null)
            {
                // Entries are copied out in display order at the time of the call.
                selectedItems = selectedCategory.FavouriteItems.ToArray();
            }
            else
            {
                selectedItems = new FavouriteItemViewModel[1] { treeFavourites.SelectedItem as FavouriteItemViewModel };
            }

            return selectedItems;
        }

        private void TreeViewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem treeViewItem = sender as TreeViewItem;
            if (treeViewItem != null)
            {
                // The pressed item is scrolled fully into view before any drag or edit starts.
                treeViewItem.BringIntoView();
            }
            if (e.ChangedButton == MouseButton.Left)
            {
                // Only left presses count as a drag origin; right presses keep the previous point.
                _lastMouseDown = e.GetPosition(treeFavourites);
            }
        }

        private void TreeViewDragLeave(object sender, DragEventArgs e)
        {
            // Marked handled so the leave event is not processed further up the tree.
            _targetItem = null;
            e.Handled = true;
        }

        /// <summary>
        /// Looks for a parent of type TreeViewItem
        /// </summary>
        /// <param name="element">Element where there's a mouse event triggered</param>
        /// <returns>TreeViewItem where the item is placed</returns>
        private TreeViewItem GetNearestContainer(UIElement element)
        {
            TreeViewItem container = element as TreeViewItem;
            // Climbs visual parents until a TreeViewItem is found; returns null when the top is
            // reached or an element is not a UIElement.
            while ((container == null) && (element != null))
            {
                element = VisualTreeHelper.GetParent(element) as UIElement;
                container = element as TreeViewItem;
            }
            return container;
        }

        private void TreeViewDrop(object sender, DragEventArgs e)
        {
            // A drop that reaches this handler again after being processed in the same drag is
            // ignored.
            if (_dropped)
            {
                return;
            }
            else
            {
                Point currentPosition = e.GetPosition(treeFavourites);

                // A drop within 10 pixels of the press on both axes is ignored, e.g. press at
                // (50,50): a drop at (55,58) does nothing, a drop at (50,61) is handled.
                if ((Math.Abs(currentPosition.X - _lastMouseDown.X) > 10.0) ||
                    (Math.Abs(currentPosition.Y - _lastMouseDown.Y) > 10.0))
                {
                    _dropped = true;
                    _targetItem = GetNearestContainer(e.OriginalSource as UIElement);
                    // External data in the drop format is checked first; if the data object also
                    // carries the drag format, it is still treated as external data.
                    if (e.Data.GetDataPresent(_dropFormatName))
                    {
                        var retData = e.Data.GetData(_dropFormatName);
                        var dropTarget = GetObjectFromDataPoint(e.GetPosition(treeFavourites));

                        if (retData is ICoreNameList)
                        {
                            CoreNameList draggedData = retData as CoreNameList;
                            // The target is the view model under the pointer; DropItem ignores
                            // anything that is neither a folder nor an entry.
                            DropItem(dropTarget, draggedData);
                        }
                    }
                    else if (e.Data.GetDataPresent(_dragFormatName))
                    {
                        // A drag that started in this tree moves the entry or folder captured on
                        // mouse move to the item under the pointer.
                        MoveSelectedItem(_draggedItem, GetObjectFromDataPoint(e.GetPosition(treeFavourites)) as FavouritesBaseItemViewModel);
                    }
                }
            }
        }
        private void DropItem(object dropTarget, ICoreNameList draggedData)
        {
            // The data is appended to a folder target, or to the folder of an entry target; any
            // other target changes nothing.
            if (dropTarget is FavouriteCategoryViewModel)
            {
                DropToCategory(draggedData, dropTarget);
            }
            else if (dropTarget is FavouriteItemViewModel)
            {
                DropToItem(draggedData, dropTarget);
            }
        }

        private void DropToItem(ICoreNameList draggedData, object dropTarget)
        {
            var favouriteItem = dropTarget as FavouriteItemViewModel;
            // Only the first dragged name is used, and it is appended at the end of the entry's
            // folder, not at the entry's position.
            if (!favouriteItem.IsReadOnly)
            {
                var category = favouriteItem.Parent;
                category.FavouriteItems.Add(new FavouriteItemViewModel(draggedData[0], category, draggedData.GetToolTip(0)));
                category.IsExpanded = true;
                this.FireSaveDefaults(category);
            }
        }

        private void DropToCategory(ICoreNameList draggedData, object dropTarget)
        {
            var category = dropTarget as FavouriteCategoryViewModel;
            // A read-only folder still takes drops when its text is "Defaults"; every other
            // read-only folder refuses them.
            if (!category.IsReadOnly || category.Text == "Defaults")
            {
                // All names are appended in drag order with their matching tooltips; an empty list
                // adds nothing but still notifies SaveDefaults.
                for (int i = 0; i < draggedData.Count; i++)
                {
                    category.FavouriteItems.Add(new FavouriteItemViewModel(draggedData[i], category, draggedData.GetToolTip(i)));
                    category.IsExpanded = true;
                }
                this.FireSaveDefaults(category);
            }
        }

        private object GetObjectFromDataPoint(Point pt)
        {
            // Hit-tests the tree at the point, then climbs visual parents until the tree's item
            // generator maps an element back to a data item.
            UIElement element = treeFavourites.InputHitTest(pt) as UIElement;
            if (element != null)
            {
                object origObject = DependencyProperty.UnsetValue;
                while (origObject == DependencyProperty.UnsetValue)
                {
                    origObject = treeFavourites.ItemContainerGenerator.ItemFromContainer(element);
                    if (origObject == DependencyProperty.UnsetValue)
                        element = VisualTreeHelper.GetParent(element) as UIElement;
                    // Reaching the tree itself means the point is not over an item, so there is no
                    // target.
                    if (element == treeFavourites)
                        return null;
                }

                if (origObject != DependencyProperty.UnsetValue)
                    return origObject;
            }
            return null;
        }

        private void TreeViewMouseMove(object sender, MouseEventArgs e)
        {
            // The selection is captured on every move, even without a button pressed, so a later
            // drop knows what was dragged.
            _draggedItem = treeFavourites.SelectedItem as FavouritesBaseItemViewModel;

            // Dragging starts only with the left button held, something selected and no rename in
            // progress.
            if ((e.LeftButton == MouseButtonState.Pressed) && (_draggedItem != null) && _itemInEditableMode == null)
            {
                // The flag is cleared so the first Drop of this new drag is processed.
                _dropped = false;
                LinkedList<string> strings = AddStrings();
                LinkedList<string> tips = AddToolTips();
                // Names and tooltips go in as parallel lists: a folder drag carries all its
                // entries, an entry drag carries one.
                ICoreNameList namesAndtips = new CoreNameList(strings, tips);

                // Read-only items may only be copied out; others allow Move. DoDragDrop does not
                // return until the drag ends.
                DragDrop.DoDragDrop(this.treeFavourites, new DataObject(_dragFormatName, namesAndtips),
                   _draggedItem.IsReadOnly ? DragDropEffects.Copy : DragDropEffects.Move);
            }
        }

        private LinkedList<string> AddStrings()
        {
            // An empty folder gives an empty list, so dropping it elsewhere adds nothing.
            LinkedList<string> strings = new LinkedList<string>();
            FavouriteCategoryViewModel category = _draggedItem as FavouriteCategoryViewModel;
            if (category != null)
            {
                foreach (var item in (category).FavouriteItems)
                {
                    strings.AddLast(item.Text);
                }
            }
            else if (_draggedItem is FavouriteItemViewModel)
            {
                strings.AddLast(_draggedItem.Text);
            }
            return strings;
        }

        private LinkedList<string> AddToolTips()
        {
            // Built in the same order as AddStrings so each tooltip lines up with its name.
            LinkedList<string> tips = new LinkedList<string>();
            FavouriteCategoryViewModel category = _draggedItem as FavouriteCategoryViewModel;
            if (category != null)
            {
                foreach (var item in (category).FavouriteItems)
                {
                    tips.AddLast(item.Tooltip);
                }
            }
            else if (_draggedItem is FavouriteItemViewModel)
            {
                tips.AddLast(_draggedItem.Tooltip);
            }
            return tips;
        }

        private void TreeViewDragOver(object sender, DragEventArgs e)
        {
            try
            {
                // Clearing the flag on every drag-over keeps the next Drop from being skipped.
                _dropped = false;
                // The effect defaults to None, so any early exit, including the catch below,
                // refuses the drop.
                e.Effects = DragDropEffects.None;
                // Only data in one of the two configured formats is considered.
                if (e.Data.GetDataPresent(_dragFormatName) || e.Data.GetDataPresent(_dropFormatName))
                {
                    Point currentPos = e.GetPosition(treeFavourites);

                    // Same 10-pixel threshold as Drop, so small jitters near the press point show
                    // no drop effect.
                    if ((Math.Abs(currentPos.X - _lastMouseDown.X) > 10.0) ||
                        (Math.Abs(currentPos.Y - _lastMouseDown.Y) > 10.0))
                    {
                        TreeViewItem treeViewItem = GetNearestContainer(e.OriginalSource as UIElement);

                        // For a data-bound tree the container's Header is the item's view model;
                        // this local shadows the field of the same name.
                        FavouritesBaseItemViewModel _targetItem = treeViewItem.Header as FavouritesBaseItemViewModel;
                        // The first branch covers drags with a captured source item;
                        // CheckDropTarget then decides whether the hovered item can take it.
                        if (_draggedItem != null && CheckDropTarget(_draggedItem, _targetItem, e))
                        {
                            // The test is: Ctrl held, or a read-only item that is a non-folder or
                            // an entry with a parent folder. Other items dragged without Ctrl
                            // show Move.
                            if (e.KeyStates.HasFlag(DragDropKeyStates.ControlKey) || (_draggedItem.IsReadOnly &&
                                (!(_draggedItem is FavouriteCategoryViewModel) || (_draggedItem is FavouriteItemViewModel && (_draggedItem as FavouriteItemViewModel).Parent != null))
                                ))
                            {
                                e.Effects = DragDropEffects.Copy;
                            }
                            else
                            {
                                e.Effects = DragDropEffects.Move;
                            }
                        }
                        else if (_draggedItem == null)
                        {
                            FavouritesBaseItemViewModel _target = GetNearestContainer(e.OriginalSource as UIElement).Header as FavouritesBaseItemViewModel;
                            if (e.Data.GetDataPresent(_dropFormatName) && !_target.IsReadOnly)
                            {
                                e.Effects = DragDropEffects.Copy;
                            }
                            else
                            {
                                e.Effects = DragDropEffects.None;
                            }
                        }
                        else
                        {
                            e.Effects = DragDropEffects.None;
                        }
                    }
                }

                // Handled is set only when no exception occurred.
                e.Handled = true;
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// this function is used to check whether data can be dropped at a specific item type
        /// it checks if the dragged item is category (for example) and prevents it from being droppped in folders
        /// </summary>
        /// <param name="_sourceItem">item that is being dragged</param>
        /// <param name="_targetItem">target item where the item is to be dropped</param>
        /// <param name="e">event args passed by the method called upon dragging over</param>
        /// <returns>whether the dragged item can be dropped at a specific location</returns>
        private bool CheckDropTarget(FavouritesBaseItemViewModel _sourceItem, FavouritesBaseItemViewModel _targetItem, DragEventArgs e)
        {
            // A folder cannot land on an entry, because folders only exist at the top level.
            if ((_sourceItem is FavouriteCategoryViewModel) && (_targetItem is FavouriteItemViewModel))
            {
                return false;
            }
            // Entries cannot go onto a read-only item, but folders can, since their new position
            // skips past read-only folders anyway.
            if (_targetItem.IsReadOnly && !(_sourceItem is FavouriteCategoryViewModel))
            {
                return false;
            }

            // When called from DragOver the dragged item is already non-null, so this final test
            // passes there.
            return (e.Data.GetDataPresent(_dropFormatName) || _draggedItem != null);
        }

        private void OnTreeFavouritesMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Any mouse release in the tree commits or reverts the current rename.
            StopEditing();
        }

        /// <summary>
        /// Starts editing the specified item.
        /// </summary>
        /// <param name="item">The item to edit.</param>
        private void StartEditing(FavouritesBaseItemViewModel item)
        {
            // Only one item is edited at a time; callers run StopEditing first so the previous
            // edit is validated before this one replaces it.
            _itemInEditableMode = item;
            _itemInEditableMode.IsInEditableMode = true;
            _previousItemNameInEditableMode = item.Text;
        }

        /// <summary>
        /// Stops the editing.
        /// </summary>
        private void StopEditing()
        {
            // Nothing to do when no edit is active, so this can be called freely from mouse, key
            // and menu handlers.
            if (_itemInEditableMode == null)
            {
                return;
            }

            var item = _itemInEditableMode as FavouriteItemViewModel;
            if (item != null)
            {
                // An entry may take any non-blank name; a blank or whitespace name is put back to
                // the text it had before editing.
                if (String.IsNullOrWhiteSpace(item.Text))
                {
                    MessageBox.Show("Name cannot be empty.", "Invalid Name", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    item.Text = _previousItemNameInEditableMode;
                }
                // Reported even if the name did not change, so "Defaults" listeners get a fresh
                // list after each entry edit.
                this.FireSaveDefaults(item.Parent);
            }
            else
            {
                var category = _itemInEditableMode as FavouriteCategoryViewModel;
                if (category != null)
                {
                    // Folder checks run in this order and the first failure wins: duplicate name,
                    // invalid file-name character, blank, then a name the category reports as
                    // read-only. Each failure shows a message and restores the earlier text.
                    if (IsDuplicateFolderName(category))
                    {
                        MessageBox.Show("Folder name " + category.Text + " already exists.", "Duplicate Name", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        category.Text = _previousItemNameInEditableMode;
                    }

                    else if (IsValidFolderName(category.Text))
                    {
                        MessageBox.Show("Folder name " + category.Text + " has an invalid character.", "Invalid Name", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        category.Text = _previousItemNameInEditableMode;
                    }
                    else if (String.IsNullOrWhiteSpace(category.Text))
                    {
                        MessageBox.Show("Folder name cannot be empty.", "Invalid Name", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        category.Text = _previousItemNameInEditableMode;
                    }
                    else if (category.IsReadOnlyCategory())
                    {
                        MessageBox.Show("Folder cannot be named " + category.Text + ".", "Invalid Name", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        category.Text = _previousItemNameInEditableMode;
                    }
                }
            }
            // The edit flag is cleared on every path, valid or not, so drags and double-clicks
            // work again afterwards.
            _itemInEditableMode.IsInEditableMode = false;
            _itemInEditableMode = null;
        }

        private bool IsDuplicateFolderName(FavouriteCategoryViewModel category)
        {
            foreach (var item in Items)
            {
                // The folder being edited is skipped by reference; comparison is exact and
                // case-sensitive, so "new" and "New" are not duplicates.
                if (item != category && item.Text.Equals(category.Text))
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsValidFolderName(string name)
        {

            // True when the name contains any character from Path.GetInvalidFileNameChars; an
            // empty string gives false.
            return name.IndexOfAny(Path.GetInvalidFileNameChars()) != -1;
        }

        private void treeFavourites_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem treeViewItem = this.GetNearestContainer(e.OriginalSource as UIElement);

            // Right-clicking empty tree space shows no menu: the event is handled and the tree's
            // menu is removed.
            if (treeViewItem == null)
            {
                e.Handled = true;
                (e.Source as TreeView).ContextMenu = null;
                return;
            }

            FavouritesBaseItemViewModel selectedNode = treeViewItem.Header as FavouritesBaseItemViewModel;
            if (selectedNode != null)
            {
                // The clicked node is selected first because every menu command acts on
                // treeFavourites.SelectedItem.
                selectedNode.IsSelected = true;
            }

            // A fresh menu is built on each right-click so the enabled states match the clicked
            // node.
            ContextMenu contextMenu = new ContextMenu();
            var RenameMenuItem = new MenuItem { Header = "_Rename" };
            RenameMenuItem.Click += this.RenameClick;
            // The enabled states only cover the clicked node; the handlers check read-only again
            // themselves.
            RenameMenuItem.IsEnabled = !selectedNode.IsReadOnly;
            RenameMenuItem.InputGestureText = "F2";
            contextMenu.Items.Add(RenameMenuItem);

            MenuItem DeleteMenuItem = new MenuItem { Header = "Delete", InputGestureText = "Del" };
            DeleteMenuItem.Click += this.Delete_Click;
            DeleteMenuItem.Icon = new Image { Source = new BitmapImage(new Uri("/CommonUI;component/Resources/Images/del.png", UriKind.Relative)) };
            DeleteMenuItem.IsEnabled = !selectedNode.IsReadOnly;
            contextMenu.Items.Add(DeleteMenuItem);

            // Edit Formula appears only when a callback was passed to LoadFavouritesSideBar, and
            // is enabled only for writable entries, never folders.
            if (_editFormulaCallback != null)
            {
                var editFormulaMenuItem = new MenuItem { Header = "Edit Formula" };
                editFormulaMenuItem.Click += this.EditFormula_Click;
                editFormulaMenuItem.IsEnabled = !selectedNode.IsReadOnly && !(selectedNode is FavouriteCategoryViewModel);
                contextMenu.Items.Add(editFormulaMenuItem);
            }

            MenuItem AddFolderMenuItem = new MenuItem { Header = "Add Folder" };
            AddFolderMenuItem.Click += this.AddFolder_Click;
            AddFolderMenuItem.Icon = new Image { Source = new BitmapImage(new Uri("/CommonUI;component/Resources/Images/folder.png", UriKind.Relative)) };
            AddFolderMenuItem.IsEnabled = !selectedNode.IsReadOnly;
            contextMenu.Items.Add(AddFolderMenuItem);

            MenuItem AddMenuItem = new MenuItem { Header = "Add" };
            AddMenuItem.Click += this.AddLeaf_Click;
            AddMenuItem.Icon = new Image { Source = new BitmapImage(new Uri("/CommonUI;component/Resources/Images/add.png", UriKind.Relative)) };
            AddMenuItem.IsEnabled = !selectedNode.IsReadOnly;
            contextMenu.Items.Add(AddMenuItem);

            (e.Source as FrameworkElement).ContextMenu = contextMenu;

        }



        private void RenameClick(object sender, RoutedEventArgs e)
        {
            SetCurrentItemInEditMode();
        }

        private void SetCurrentItemInEditMode()
        {
            var item = treeFavourites.SelectedItem as FavouritesBaseItemViewModel;
            // Read-only items cannot be renamed; for others the previous edit is finished before
            // this one starts.
            if (!item.IsReadOnly)
            {
                StopEditing();
                StartEditing(item);
            }
        }
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            DeleteFavNode(treeFavourites.SelectedItem as FavouritesBaseItemViewModel);
        }

        private void EditFormula_Click(object sender, RoutedEventArgs e)
        {
            var item = treeFavourites.SelectedItem as FavouritesBaseItemViewModel;
            // An entry keeps its formula in Tooltip and a user name in Text; when the tooltip is
            // blank or equals the text there is no separate user name.
            string formula = item.Tooltip?.Trim();
            string user = item.Text?.Trim();
            if (String.IsNullOrWhiteSpace(formula) || formula == user)
            {
                // E.g. Text "a+b" with no tooltip calls the callback with ("a+b", null); Text
                // "SPEED" with Tooltip "a+b" calls it with ("a+b", "SPEED").
                formula = item.Text.Trim();
                user = null;
            }

            var edit = _editFormulaCallback.Invoke(formula, user);
            formula = edit.Item1;
            user = edit.Item2;

            // Opening an edit before changing the text records the old text, so StopEditing can
            // restore it if the new name is blank.
            SetCurrentItemInEditMode();
            // A non-blank user name is shown; otherwise the formula itself becomes the display
            // text. The tooltip always takes the formula.
            item.Text = !String.IsNullOrWhiteSpace(user) ? user : formula;
            item.Tooltip = formula;
            StopEditing();
        }

        private void DeleteFavNode(FavouritesBaseItemViewModel fvBaseItem, bool bAskForPermission = true, bool bSelectPrev = true)
        {

            if (fvBaseItem != null)
            {
                // Read-only entries are never deleted here; read-only folders pass this check, so
                // callers must check them.
                if (fvBaseItem.IsReadOnly && !(fvBaseItem is FavouriteCategoryViewModel))
                    return;

                Window win = Window.GetWindow(this.Parent);
                // bAskForPermission false skips the dialog; otherwise only OK deletes.
                if ((!bAskForPermission) ||
                    (MessageBox.Show(win, "Are you sure that you want to delete " + fvBaseItem.Text + "?", "Confirmation", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK))
                {


                    if (fvBaseItem is FavouriteCategoryViewModel)
                    {
                        // After removing a folder, the one now in its place is selected, or the
                        // new last one if the last was removed, e.g. [A,B,C] deleting C selects B,
                        // deleting A selects B. Removing the only folder selects nothing.
                        int index = Items.IndexOf(fvBaseItem as FavouriteCategoryViewModel);
                        Items.RemoveAt(index);
                        if (index >= Items.Count)
                        {
                            index--;
                        }
                        if (index > -1 & bSelectPrev)
                        {
                            Items[index].IsSelected = true;
                        }
                    }
                    else
                    {
                        FavouriteItemViewModel item = fvBaseItem as FavouriteItemViewModel;
                        if (item != null)
                        {
                            FavouriteCategoryViewModel category = (fvBaseItem as FavouriteItemViewModel).Parent;
                            if (category != null)
                            {
                                // Entries follow the same rule inside their folder; if the folder
                                // becomes empty, the folder itself is selected.
                                int index = category.FavouriteItems.IndexOf(item);
                                if (index > -1)
                                {
                                    category.FavouriteItems.RemoveAt(index);
                                    if (category.FavouriteItems.Count > 0)
                                    {
                                        if (index < category.FavouriteItems.Count)
                                        {
                                            category.FavouriteItems[index].IsSelected = true;
                                        }
                                        else
                                        {
                                            category.FavouriteItems[index - 1].IsSelected = true;
                                        }
                                    }
                                    else
                                    {
                                        category.IsSelected = true;
                                    }
                                    this.treeFavourites.Focus();
                                    // DataChanged is not raised on this path; only SaveDefaults
                                    // is, and only for "Defaults".
                                    this.FireSaveDefaults(category);
                                }

                            }
                        }
                    }
                }

            }
        }


        private void AddFolder_Click(object sender, RoutedEventArgs e)
        {
            // Unlike AddFolderClick, the old selection is not cleared and no DataChanged is
            // raised.
            AddFolder();
        }

        private void AddLeaf_Click(object sender, RoutedEventArgs e)
        {
            if (treeFavourites.SelectedItem != null)
            {
                var category = (treeFavourites.SelectedItem as FavouriteCategoryViewModel);
                // Same guard and placement as AddItemClick, but without DataChanged or refocusing
                // the tree.
                if (category != null && category.IsReadOnly)
                {
                    return;
                }
                var item = AddItem(Constants.NewItemName);

                if (item != null)
                {
                    this.StopEditing();
                    this.StartEditing(item);
                }

            }
        }

        private void TreeViewItemKeyDown(object sender, KeyEventArgs e)
        {
            // Keys are handled only when the container raising the event holds a folder, while
            // Delete and F2 act on the tree's current selection.
            if (((sender as TreeViewItem).Header as FavouriteCategoryViewModel) != null)
            {
                switch (e.Key)
                {
                    case Key.Delete:
                        {
                            DeleteItem();
                            break;
                        }

                    case Key.F2:
                        {
                            SetCurrentItemInEditMode();
                            break;
                        }
                    case Key.Enter:
                        {
                            EnterPressed();
                            break;
                        }
                }
            }
        }

        private void DeleteItem()
        {
            // Read-only items, folders included, are refused before DeleteFavNode asks for
            // confirmation.
            var item = treeFavourites.SelectedItem as FavouritesBaseItemViewModel;
            if (!item.IsReadOnly)
            {
                DeleteFavNode(item);
            }
        }

        private void EnterPressed()
        {
            // Enter commits the current rename through the usual validation.
            this.StopEditing();
        }

        /// <summary>
        /// Enables/disables the remove button of the side bar, depending on whether the selected item is read only.
        /// </summary>
        public void SetRemoveButtonEnableMode()
        {
            // Disabled when nothing is selected; otherwise enabled exactly when the selection is
            // not read-only.
            this.IsRemoveButtonEnabled = false;
            if (treeFavourites.SelectedItem != null)
            {
                this.IsRemoveButtonEnabled = !((treeFavourites.SelectedItem as FavouritesBaseItemViewModel).IsReadOnly);
            }
        }
        /// <summary>
        /// property used for the remove button of the side bar
        /// </summary>
        public static readonly DependencyProperty IsRemoveButtonEnabledProperty =
            DependencyProperty.Register("IsRemoveButtonEnabled", typeof(bool), typeof(FavouritesSideBar), new PropertyMetadata(true));

        /// <summary>
        /// states whether the remove button of the side bar is enabled
        /// </summary>
        public bool IsRemoveButtonEnabled
        {
            get
            {
                return (bool)GetValue(IsRemoveButtonEnabledProperty);
            }

            set
            {
                SetValue(IsRemoveButtonEnabledProperty, value);
            }
        }

        private void SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Keeps the remove button's state in line with every selection change.
            this.SetRemoveButtonEnableMode();
        }
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// notifying property changed
        /// </summary>
        /// <param name="propertyName">string containing the property name</param>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName fills in the calling property's name, e.g. "IsExpanded" from that
            // property's setter.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
