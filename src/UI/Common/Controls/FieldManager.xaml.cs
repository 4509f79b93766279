/*
 * A field-picking panel that combines a favourites side bar, an item container holding the chosen
 * fields, and a search box. The constructor wires the three child controls together.
 * LoadFieldManager supplies the field type and default-field settings that searches and field
 * lookups read later. SetData fills the side bar and caches its "Defaults" category, which
 * set-as-default requests from the search dialog rewrite. Side bar double-clicks and search
 * additions append to the container. An accepted search dialog replaces the container's contents,
 * and save-default and auto-suggest requests are relayed to the host through events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using UI.Common.Data;
using UI.Common.Interfaces;
using UI.Common.Services;
using UI.Core;

namespace UI.Common.Controls
{
    /// <summary>
    /// Interaction logic for FieldManager.xaml
    /// </summary>
    public partial class FieldManager : UserControl
    {
        /// <summary>
        /// Applied to the container only in the Loaded handler, so it must be set through
        /// LoadFieldManager before the control loads.
        /// </summary>
        private bool isUOMMenuVisible;
        private FieldType fieldType;
        private string defaultFieldsFileName;
        private IList<string> resetDefaultFields;
        /// <summary>
        /// Stays null until SetData runs, and SetAsDefaultFields dereferences it, so SetData must
        /// come before a dialog's set-as-default request.
        /// </summary>
        private FavouriteCategoryViewModel folderDefaultFields;

        /// <summary>
        /// Raised with the side bar's list unchanged whenever the side bar asks to save defaults.
        /// </summary>
        public event Action<IList<string>> SaveDefaults;
        /// <summary>
        /// Hands the search control itself to the host so the host can supply suggestion data.
        /// </summary>
        public event Action<ItemSearch> SetAutoSuggestData;

        public FieldManager()
        {
            InitializeComponent();

            // The side bar and the container get the same two drag-drop format names in swapped
            // order.
            this.favouritesSideBar.LoadFavouritesSideBar(ItemType.Field, null,
                DragDropFormat.FieldSideBar.ToString(), DragDropFormat.FieldContainer.ToString(), null);

            this.favouritesSideBar.SelectedItemDoubleClick += this.FavouritesSideBar_SelectedItemDoubleClick;
            this.favouritesSideBar.SaveDefaults += this.SaveDefaultFields;

            this.itemContainer.LoadItemContainer(ItemType.Field, DragDropFormat.FieldContainer.ToString(),
                DragDropFormat.FieldSideBar.ToString(), false, false, false);

            this.itemContainer.ProcessFieldInfo += this.SetFieldInfo;

            // The search control calls SearchCallback with the typed pattern.
            this.itemSearch.LoadItemSearch(ItemType.Field, this.SearchCallback, true, true, false);
            this.itemSearch.AddData += this.AddFieldData;
            this.itemSearch.SetAutoSuggestData += this.SetAutoSuggestFieldData;
        }

        /// <summary>
        /// Only stores settings; nothing is applied here.
        /// </summary>
        public void LoadFieldManager(FieldType fieldType, string defaultFieldsFileName, IList<string> resetDefaultFields, bool isUOMMenuVisible)
        {
            this.fieldType = fieldType;
            this.defaultFieldsFileName = defaultFieldsFileName;
            this.resetDefaultFields = resetDefaultFields;
            this.isUOMMenuVisible = isUOMMenuVisible;
        }

        public void SetData(ICoreCategoryList categories, ICoreNameList items = null)
        {
            this.favouritesSideBar.SetData(categories);
            // The category is found by the literal name "Defaults".
            this.folderDefaultFields = this.favouritesSideBar.GetCategory("Defaults");

            // A null items argument leaves the container's current contents as they are.
            if (items != null)
            {
                this.itemContainer.SetData(items.ToList());
            }
        }

        public FavouriteCategoryViewModel[] GetSideBarData()
        {
            return this.favouritesSideBar.GetData();
        }

        public FavouriteSideBarUiState GetUIState()
        {
            return this.favouritesSideBar.GetUIState();
        }

        public void SetUIState(FavouriteSideBarUiState uiState)
        {
            this.favouritesSideBar.SetUIState(uiState);
        }

        private void SaveDefaultFields(IList<string> items)
        {
            this.SaveDefaults?.Invoke(items);
        }

        private void SearchCallback(string pattern)
        {
            bool allowTimeDimension = false, useFinancialPeriods = false;

            // Only time-series fields turn on both the time dimension and financial periods; every
            // other type leaves both false.
            if (this.fieldType == FieldType.TimeSeries)
            {
                allowTimeDimension = true;
                useFinancialPeriods = true;
            }

            // The dialog is pre-filled with the container's current fields and the typed pattern.
            FieldSelection window = new FieldSelection(this.fieldType, this.itemContainer.GetData(),
                null, this.defaultFieldsFileName, this.resetDefaultFields,
                allowTimeDimension, useFinancialPeriods, false, false, false, false, null, pattern, false, false);

            Window parentWindow = Window.GetWindow(this);
            window.Owner = parentWindow;

            window.SetAsDefault += this.SetAsDefaultFields;
            window.ResetDefault += this.ResetDefaultFields;

            window.ShowDialog();

            // A dialog closed without a result gives null, which counts as false, so the container
            // is left unchanged.
            if (window.DialogResult.GetValueOrDefault())
            {
                this.itemContainer.SetData(window.GetResult().ToList());
            }
        }

        /// <summary>
        /// Replaces the cached Defaults category's items with one favourite item per name, keeping
        /// the given order.
        /// </summary>
        private void SetAsDefaultFields(IList<string> items)
        {
            this.folderDefaultFields.FavouriteItems.Clear();

            foreach (var item in items)
            {
                this.folderDefaultFields.FavouriteItems.Add(new FavouriteItemViewModel(item, this.folderDefaultFields, null));
            }
        }

        private void ResetDefaultFields()
        {
            this.SetAsDefaultFields(this.resetDefaultFields);
        }

        /// <summary>
        /// Runs the lookup for every field the container reports. The search looks through the leaf
        /// children of every field group for the current type, and the first display-name match
        /// wins. If nothing matches, the field's conversion flags stay as they were.
        /// </summary>
        private void SetFieldInfo(ItemViewModel field)
        {
            // Set Field Extra Info (Conversion Type) needed for Unit/Forex Conversion options
            FieldTreeItem fieldInfo = CommonUIDataService.Instance.GetFields(this.fieldType, false, null)
                .SelectMany(item => item.LeafChildren)
                .FirstOrDefault(item => item.DisplayName == field.GetItemName());

            if (fieldInfo != null)
            {
                field.UnitConvertible = fieldInfo.UnitConvertible;
                field.ForexConvertible = fieldInfo.ForexConvertible;
            }
        }

        public ICoreNameList GetFieldData()
        {
            // Wraps the container's current list in a new name list.
            return new CoreNameList(this.itemContainer.GetData());
        }

        public void SetFieldData(IList<string> items)
        {
            this.itemContainer.SetData(items);
        }

        private void AddFieldData(IList<string> items)
        {
            this.itemContainer.AddData(items);
        }

        private void SetAutoSuggestFieldData()
        {
            this.SetAutoSuggestData?.Invoke(this.itemSearch);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Pushes the value stored by LoadFieldManager into the container once the control has
            // loaded.
            this.itemContainer.IsUOMMenuVisible = this.isUOMMenuVisible;
        }

        #region SideBar
        #region Handlers
        private void FavouritesSideBar_SelectedItemDoubleClick(object sender, SelectedItemEventArgs e)
        {
            this.itemContainer.AddData(e.SelectedItem.ToList());
        }

        private void FavouritesSideBar_Expanded(object sender, RoutedEventArgs e)
        {
            // The splitter can be used and reached by tab only while the side bar is expanded.
            this.itemSplitter.IsEnabled = true;
            this.itemSplitter.IsTabStop = true;
        }

        private void FavouritesSideBar_Collapsed(object sender, RoutedEventArgs e)
        {
            this.itemSplitter.IsEnabled = false;
            this.itemSplitter.IsTabStop = false;
        }
        #endregion

        #region GridSplitter
        private void ItemSplitter_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Sets the cursor for the whole application while the pointer is over the splitter;
            // the leave handler clears it.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.SizeWE;
        }

        private void ItemSplitter_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Input.Mouse.OverrideCursor = null;
        }

        private void ItemSplitter_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // The width moves against the drag. For example, an ExpandedWidth of 300 with a change
            // of +20 becomes 280.
            this.favouritesSideBar.ExpandedWidth -= e.HorizontalChange;

            // Caps the side bar at the control's own width. For example, a drag of -600 from 300
            // with a Width of 500 gives 900, which is capped at 500.
            if (this.favouritesSideBar.ExpandedWidth > this.Width)
            {
                this.favouritesSideBar.ExpandedWidth = this.Width;
            }

            //resetting the star width to Auto allows the size to become dependent on wpf layout cycle, so the gridsplitter resizes properly
            this.favouritesColumnDef.Width = GridLength.Auto;
            this.UpdateLayout();
        }
        #endregion
        #endregion
    }
}
