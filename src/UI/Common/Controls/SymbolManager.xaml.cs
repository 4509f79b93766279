/*
 * A symbol editing panel that wires three child controls together: a favourites sidebar, an item
 * container holding the current symbols and an item search box. Symbols reach the container from
 * the search box, the advanced search dialog or a double-clicked favourite. When aliases are
 * enabled, symbols arriving through SetData or the search box also start an asynchronous alias
 * lookup, and its callback rewrites matching entries in place. LoadSymbolManager only stores
 * option flags that later code reads, so it needs to run before the control loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DORLABEX.Base;
using UI.Common.Data;
using UI.Common.Interfaces;
using UI.Common.Services;
using UI.Core;

namespace UI.Common.Controls
{
    public partial class SymbolManager
    {
        public SymbolManager()
        {
            InitializeComponent();

            // The sidebar and the container receive the two drag-drop format names in opposite
            // order.
            favouritesSideBar.LoadFavouritesSideBar(ItemType.Symbol, null, DragDropFormat.SymbolSideBar.ToString(), DragDropFormat.SymbolContainer.ToString());
            favouritesSideBar.SelectedItemDoubleClick += FavouritesSideBar_SelectedItemDoubleClick;

            itemContainer.LoadItemContainer(ItemType.Symbol, DragDropFormat.SymbolContainer.ToString(), DragDropFormat.SymbolSideBar.ToString(), false, true);
            itemContainer.DataChanged += SymbolDataChanged;

            itemSearch.AddData += AddSymbolData;
            itemSearch.SetAutoSuggestData += SetAutoSuggestSymbolData;
        }

        private bool isUOMMenuVisible;
        private bool showSearchBtn;
        private bool hasAliases;

        public void LoadSymbolManager(bool isUOMMenuVisible=false, bool showSearchBtn = true, bool hasAliases = true)
        {
            this.isUOMMenuVisible = isUOMMenuVisible;
            this.showSearchBtn = showSearchBtn;
            this.hasAliases = hasAliases;
        }
        public event Action<int> DataChanged;

        public void SetShowDescriptionMode(int showDescriptionMode)
        {
            favouritesSideBar.ShowDescriptionMode = showDescriptionMode;
            itemContainer.ShowDescriptionMode = showDescriptionMode;
        }

        /// <summary>
        /// Appends "s": SetLabel("Symbol") gives the heading "Symbols" and the search label "Add
        /// Symbols".
        /// </summary>
        public void SetLabel(string text)
        {
            tbLabel.Text = text + "s";

            itemContainer.SetItemType(text);
            itemSearch.SetLabel("Add " + text + "s");
        }

        /// <summary>
        /// Categories always go to the sidebar; items are optional and, when given, replace the
        /// container contents.
        /// </summary>
        public void SetData(ICoreCategoryList categories, ICoreNameList items = null)
        {
            favouritesSideBar.SetData(categories);
            if (items != null)
            {
                if(hasAliases)
                    CommonUIDataService.Instance.GetAliasTranslationAsync(items.ToList(), false, onAliases);
                itemContainer.SetData(items.ToList());
            }
        }

        public FavouriteCategoryViewModel[] GetSideBarData()
        {
            return favouritesSideBar.GetData();
        }

        public FavouriteSideBarUiState GetUIState()
        {
            return favouritesSideBar.GetUIState();
        }
        public void SetUIState(FavouriteSideBarUiState uiState)
        {
            favouritesSideBar.SetUIState(uiState);
        }
        private void SymbolDataChanged(int size)
        {
            if (DataChanged != null)  DataChanged(size);
        }

        public event Action<ItemSearch> SetAutoSuggestData;

        /// <summary>
        /// Handed to the search box in UserControl_Loaded. Shows a modal dialog owned by the
        /// hosting window and adds its results only when it returns true with at least one symbol.
        /// </summary>
        private void SearchCallback(string pattern)
        {
            AdvancedSymbolSearch advancedSymbolSearch = new AdvancedSymbolSearch(pattern);

            Window window = Window.GetWindow(this);
            advancedSymbolSearch.Owner = window;
            advancedSymbolSearch.ShowDialog();

            if (advancedSymbolSearch.DialogResult == true)
            {
                var symbols = advancedSymbolSearch.GetResult();

                if (symbols.Any())
                {
                    itemContainer.AddData(symbols.ToList());
                }
            }
        }

        public ICoreNameList GetSymbolData()
        {
            return new CoreNameList(itemContainer.GetData());
        }

        private void AddSymbolData(IList<string> items)
        {
            if (hasAliases)
                CommonUIDataService.Instance.GetAliasTranslationAsync(items, false, onAliases);
            itemContainer.AddData(items);
        }

        /// <summary>
        /// Works on the container's contents at the time it runs. Example: [A, B] with map {B: X}
        /// becomes [A, X]; with no matching key the container is left untouched.
        /// </summary>
        private void onAliases(Dictionary<string, string> aliasesMap)
        {
            List<string> itemstoUpdate = itemContainer.GetData().ToList();

            bool itemContainsAlias = false;
            for (int i = 0; i < itemstoUpdate.Count; i++)
            {
                if (aliasesMap.ContainsKey(itemstoUpdate[i]))
                {
                    itemstoUpdate[i] = aliasesMap[itemstoUpdate[i]];
                    itemContainsAlias = true;
                }
            }
            if (itemContainsAlias)
                itemContainer.SetData(itemstoUpdate);
        }

        private void SetAutoSuggestSymbolData()
        {
            if (SetAutoSuggestData != null)   SetAutoSuggestData(this.itemSearch);
        }
        /// <summary>
        /// The search box is configured here rather than in the constructor, so the showSearchBtn
        /// flag from LoadSymbolManager applies.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            itemContainer.IsUOMMenuVisible = isUOMMenuVisible;

            itemSearch.LoadItemSearch(ItemType.Symbol, SearchCallback, true, showSearchBtn);
        }

        /// <summary>
        /// The selected items are joined into one string and split again through SymbolListSvc
        /// before being added.
        /// </summary>
        private void FavouritesSideBar_SelectedItemDoubleClick(object sender, SelectedItemEventArgs e)
        {            
            string joined = SymbolListSvc.JoinList(e.SelectedItem.ToArray());

            itemContainer.AddData(SymbolListSvc.ToStringArray(joined));
        }

        /// <summary>
        /// The splitter can be used only while the sidebar is expanded.
        /// </summary>
        private void FavouritesSideBar_Expanded(object sender, RoutedEventArgs e)
        {
            itemSplitter.IsEnabled = true;
            itemSplitter.IsTabStop = true;
        }

        private void FavouritesSideBar_Collapsed(object sender, RoutedEventArgs e)
        {
            itemSplitter.IsEnabled = false;
            itemSplitter.IsTabStop = false;
        }

        private void ItemSplitter_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.SizeWE;
        }

        private void ItemSplitter_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// An expanded width of 200 dragged by +50 becomes 250, or 240 if Width is 240. If Width is
        /// unset (NaN) the comparison is false and no clamp applies. Setting the column back to
        /// Auto makes it follow the new width.
        /// </summary>
        private void ItemSplitter_DragDelta(object sender, DragDeltaEventArgs e)
        {
            favouritesSideBar.ExpandedWidth += e.HorizontalChange;

            if (favouritesSideBar.ExpandedWidth > Width)
                favouritesSideBar.ExpandedWidth = Width;

            favouritesColumnDef.Width = GridLength.Auto;

            UpdateLayout();
        }
    }
}
