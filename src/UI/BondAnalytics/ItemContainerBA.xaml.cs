/*
 * Holds an editable list of bond analytics rows in a GridView ListView. Rows come in as bare
 * symbols or as semicolon-delimited definitions and can be exported in the same two forms. Every
 * row enters through InsertItemData, which splits comma-separated symbols, drops rows that fail
 * IsValid and focuses the new row's price editor. The ListView also supports column reorder and
 * sort, context-menu commands that copy one row's field to every row, and drag-and-drop, both to
 * reorder rows and to accept symbol lists from elsewhere. LoadItemContainerBA must supply the two
 * data-format names before any drag or drop can match. The drag handlers share startDragPoint,
 * isDropped, draggedList, dragAdorner and itemUnderDragCursor.
 */
using DORLABEX.IPA.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using UI.BondAnalytics.Model;
using UI.Common;
using UI.Common.Controls;
using UI.Common.Data;
using UI.Common.Helpers;
using UI.Core;

namespace UI.BondAnalytics
{
    /// <summary>
    /// Interaction logic for ItemContainerBA.xaml
    /// </summary>
    public partial class ItemContainerBA : UserControl
    {
        /// <summary>
        /// Format name under which this control offers its own rows when a drag starts; on drop,
        /// data in this format is treated as a reorder within the list. Null until
        /// LoadItemContainerBA runs.
        /// </summary>
        private string dragFormat;

        /// <summary>
        /// Format name of symbol lists accepted from outside this list; such drops insert new rows.
        /// </summary>
        private string dropFormat;

        /// <summary>
        /// Window-relative point of the last left-button press. PreviewMouseMove measures the
        /// pointer's travel from here against the system drag thresholds.
        /// </summary>
        private Point startDragPoint;

        /// <summary>
        /// Translucent image of the dragged row that follows the cursor during a drag; null
        /// whenever no drag is running.
        /// </summary>
        private DragAdorner dragAdorner;

        /// <summary>
        /// Backing field for ItemUnderDragCursor; only that property's setter should write it, so
        /// the drag-state flags stay in step.
        /// </summary>
        private ListViewItem itemUnderDragCursor;

        /// <summary>
        /// The ListView's SelectedItems captured when a drag starts. The reorder branch of Drop
        /// reads it and then resets it to null.
        /// </summary>
        private IList draggedList;

        /// <summary>
        /// While true, ItemList_CollectionChanged raises no count event. Drop sets it during a
        /// reorder, because each move is a remove plus an insert and the row count does not change
        /// overall.
        /// </summary>
        private bool preventItemListCollectionChanged;

        /// <summary>
        /// True when no drag is in progress. It is cleared before DoDragDrop and set again after it
        /// returns, so the mouse-move handler cannot start a second drag inside the first.
        /// </summary>
        private bool isDropped = true;

        /// <summary>
        /// Header of the column last sorted; null until the first header click.
        /// </summary>
        private GridViewColumnHeader listViewSortColumnHeader;

        /// <summary>
        /// Arrow adorner on that header. Its Direction is read on the next click to decide whether
        /// to flip the sort order.
        /// </summary>
        private SortAdorner listViewSortAdorner;

        /// <summary>
        /// Receives the row count after it changes.
        /// </summary>
        public delegate void ItemNumberChanged(int size);

        /// <summary>
        /// Raised with the new count after adds, removes and resets, but not during a reorder drop.
        /// An external drop raises it once more at the end.
        /// </summary>
        public event ItemNumberChanged OnItemNumberChanged;

        /// <summary>
        /// The constructor subscribes to this instance's CollectionChanged and makes it the
        /// ListView's ItemsSource. Sorting, selection and every import and export work on it
        /// directly.
        /// </summary>
        public ObservableCollection<ItemDataBA> ItemList { get; set; } = new ObservableCollection<ItemDataBA>();

        /// <summary>
        /// Column order, expressed as the header Tag strings in display order. The getter reads the
        /// current order; the setter rearranges the existing columns to match a saved order.
        /// </summary>
        public IList<string> HeaderColumnOrder
        {
            get
            {
                IList<string> headerColumnOrder = new List<string>();
                GridViewColumnCollection gridViewColumns = (lvItemPanel.View as GridView).Columns;
                if (gridViewColumns != null)
                {
                    foreach (GridViewColumn gridViewColumn in gridViewColumns)
                    {
                        GridViewColumnHeader gridViewColumnHeader = gridViewColumn.Header as GridViewColumnHeader;
                        // A header whose Tag is not a string contributes a null entry.
                        headerColumnOrder.Add(gridViewColumnHeader.Tag as string);
                    }
                }
                return headerColumnOrder;
            }
            set
            {
                // Only a List<string> is honoured. Null, empty or any other IList<string>
                // implementation leaves the columns as they are.
                List<string> newHeaderOrder = value as List<string>;
                if (newHeaderOrder != null && newHeaderOrder.Count() > 0)
                {
                    var columns = (lvItemPanel.View as GridView).Columns;
                    // The buffer is sized to the larger of the two counts, so every index IndexOf
                    // can return fits. Example: columns A, B, C with value ["B","A","C","D"] give
                    // a buffer of length 4; A goes to slot 1, B to 0, C to 2, and slot 3 stays
                    // empty.
                    var temp = new GridViewColumn[Math.Max(columns.Count(), value.Count)];

                    for (int columnIndex = 0; columnIndex < columns.Count(); columnIndex++)
                    {
                        var column = columns[columnIndex];
                        GridViewColumnHeader header = column.Header as GridViewColumnHeader;
                        if (header != null)
                        {
                            int index = value.IndexOf(header.Tag as string);
                            if (index > -1)
                            {
                                temp[index] = column;
                            }
                            else
                            {
                                // Returning before the Clear leaves the columns untouched. A
                                // single header that is not a GridViewColumnHeader, or whose tag
                                // is missing from the list, cancels the whole reorder.
                                return; // pre-condition failed
                            }
                        }
                        else
                        {
                            return; // pre-condition failed
                        }
                    }
                    (lvItemPanel.View as GridView).Columns.Clear();
                    // Any slot that no column claimed stays null and is skipped here.
                    foreach (var tempColumn in temp)
                    {
                        // Rebuilding by Clear and Add raises Reset and Add notifications, not
                        // Move, so the handler that pins the first column does not undo this
                        // reorder.
                        if (tempColumn != null)
                        {
                            (lvItemPanel.View as GridView).Columns.Add(tempColumn);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches the native two-int POINT layout that GetCursorPos fills.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct Win32Point
        {
            public int X;
            public int Y;
        }

        /// <summary>
        /// Reads the cursor position in screen pixels directly from the OS. This lets
        /// GetMousePosition work inside drag events and other handlers that carry no usable mouse
        /// arguments.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(ref Win32Point pt);

        /// <summary>
        /// Index of the first row, scanning from the top, whose generated container contains the
        /// cursor; -1 if none does. Rows with no container give null, and IsMouseOver returns false
        /// for them. The scan runs again on every read, and several handlers read it more than
        /// once.
        /// </summary>
        private int IndexUnderDragCursor
        {
            get
            {
                int index = -1;
                for (int i = 0; i < lvItemPanel.Items.Count; i++)
                {
                    ListViewItem item = GetListViewItem(i);
                    if (IsMouseOver(item))
                    {
                        index = i;
                        break;
                    }
                }

                return index;
            }
        }

        /// <summary>
        /// Setter works in two passes. Pass 0 clears IsUnderDragCursor on the old item. Pass 1
        /// stores the new value and sets the flag on it. Assigning the current value again does
        /// nothing, and a null on either side skips that pass's flag update.
        /// </summary>
        private ListViewItem ItemUnderDragCursor
        {
            get
            {
                return itemUnderDragCursor;
            }

            set
            {
                if (itemUnderDragCursor == value)
                {
                    return;
                }

                for (int i = 0; i < 2; i++)
                {
                    if (i == 1)
                    {
                        itemUnderDragCursor = value;
                    }

                    if (itemUnderDragCursor != null)
                    {
                        ListViewItem listViewItem = GetListViewItem(itemUnderDragCursor);
                        if (listViewItem != null)
                        {
                            ListViewItemDragState.SetIsUnderDragCursor(listViewItem, i == 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// InitializeComponent must run first so lvItemPanel exists. The ItemList handler is
        /// attached before the collection is bound, so every later change is observed.
        /// </summary>
        public ItemContainerBA()
        {
            InitializeComponent();

            (lvItemPanel.View as GridView).Columns.CollectionChanged += GridViewColumnHeader_CollectionChanged;
            ItemList.CollectionChanged += ItemList_CollectionChanged;

            lvItemPanel.ItemsSource = ItemList;
            lvItemPanel.PreviewMouseRightButtonDown += ItemPanel_PreviewMouseRightButtonDown;
            lvItemPanel.PreviewMouseLeftButtonDown += ItemPanel_PreviewMouseLeftButtonDown;
            lvItemPanel.PreviewMouseMove += ItemPanel_PreviewMouseMove;
            lvItemPanel.DragEnter += ItemPanel_DragEnter;
            lvItemPanel.DragOver += ItemPanel_DragOver;
            lvItemPanel.Drop += ItemPanel_Drop;
            lvItemPanel.KeyDown += ItemPanel_KeyDown;
        }

        /// <summary>
        /// Until this runs, both format fields are null, and no drag payload or drop check uses a
        /// real format name.
        /// </summary>
        public void LoadItemContainerBA(string dragName, string dropName)
        {
            dragFormat = dragName;
            dropFormat = dropName;
        }

        /// <summary>
        /// Symbols in the current list order, which a header-click sort changes.
        /// </summary>
        public IList<string> GetData()
        {
            return ItemList.Select((ItemDataBA item) => item.Symbol).ToList();
        }

        /// <summary>
        /// One line per row with seven semicolon fields: upper-case symbol, date as yyyyMMdd in
        /// invariant culture, price type upper-cased with underscores turned into spaces, price,
        /// quantity type, quantity, and Yes or No. Price and quantity use current-culture
        /// formatting, matching the parsing in AddFullDefinitionData, and a null value becomes an
        /// empty field.
        /// </summary>
        public IList<string> GetFullDefinitionData()
        {
            return ItemList.Select((ItemDataBA i) =>
                i.Symbol.ToUpper() + ";" +
                i.Date.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + ";" +
                i.PriceType.ToString().ToUpper().Replace('_', ' ') + ";" + i.Price.ToString() + ";" +
                i.QuantityType.ToString().ToUpper() + ";" + i.Quantity.ToString() + ";" +
                (i.Calculate ? "Yes" : "No")).ToList();
        }

        /// <summary>
        /// Each string becomes a row with default settings. A comma-separated string expands to
        /// several rows through InsertItemData.
        /// </summary>
        public void AddData(IList<string> items)
        {
            foreach (string item in items)
            {
                InsertItemData(new ItemDataBA(item, DateTime.MinValue));
            }
        }

        [SuppressMessage("Design", "CA1031:Do not catch general exception types")]
        public void AddFullDefinitionData(IList<string> fullDefinitionItems)
        {
            foreach (string fullDefinitionItem in fullDefinitionItems)
            {
                try
                {
                    string[] ss = fullDefinitionItem.Split(';');
                    if (!string.IsNullOrEmpty(ss[0]))
                    {
                        DateTime date;
                        // The date field is cut at its first space when that space is at position
                        // 8 or later, so eight digits followed by a time part still parse. A date
                        // that does not parse falls back to today.
                        if (!DateTime.TryParseExact((ss[1].IndexOf(' ') > 7 ? ss[1].Substring(0, ss[1].IndexOf(' ')) : ss[1]), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                        {
                            date = DateTime.Today;
                        }

                        EIPAInputType priceType = default(EIPAInputType);
                        // Spaces become underscores and matching ignores case, reversing the
                        // export. On failure, TryParse leaves the enum default.
                        Enum.TryParse<EIPAInputType>(ss[2].Replace(' ', '_'), true, out priceType);

                        double? price = null;
                        // Parsing uses the current culture; an empty or non-numeric field leaves
                        // the price null.
                        if (double.TryParse(ss[3], out double resultPrice))
                        {
                            price = resultPrice;
                        }

                        EIPAQuantityType quantityType = default(EIPAQuantityType);
                        Enum.TryParse<EIPAQuantityType>(ss[4].Replace(' ', '_'), true, out quantityType);

                        double? quantity = null;
                        if (double.TryParse(ss[5], out double resultQuantity))
                        {
                            quantity = resultQuantity;
                        }

                        // Literal True or False parse directly. Otherwise only "No" (any case)
                        // means false, so "Yes", an empty field or any other text turns Calculate
                        // on.
                        if (!bool.TryParse(ss[6], out bool calculate))
                        {
                            calculate = !string.Equals(ss[6], "No", StringComparison.OrdinalIgnoreCase);
                        }

                        InsertItemData(new ItemDataBA(ss[0], DateTime.MinValue, date, calculate, priceType, price, quantityType, quantity));
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// When index lies inside the list, every split row is inserted at that same index, so a
        /// comma list lands in reverse order. Example: "A,B" at index 2 puts B at 2 and A at 3.
        /// Otherwise rows are appended. Focus moves to the price editor of each row as it is
        /// placed, and each move forces a layout pass.
        /// </summary>
        private void InsertItemData(ItemDataBA item, int index = -1)
        {
            IList<ItemDataBA> groupItemBAList = SplitItems(item);
            foreach (ItemDataBA itemBA in groupItemBAList)
            {
                if (itemBA.IsValid())
                {
                    if (index > -1 && index < ItemList.Count())
                    {
                        ItemList.Insert(index, itemBA);
                        SetFocusToPriceInRow(index);
                    }
                    else
                    {
                        ItemList.Add(itemBA);
                        SetFocusToPriceInRow(ItemList.Count() - 1);
                    }
                }
            }
        }

        [SuppressMessage("Design", "CA1031:Do not catch general exception types")]
        private IList<ItemDataBA> SplitItems(ItemDataBA input)
        {
            // A symbol with no comma returns the same instance unchanged. It is not trimmed or
            // upper-cased here.
            if (!input.Symbol.Contains(','))
            {
                return new List<ItemDataBA>() { input };
            }

            IList<ItemDataBA> splits = new List<ItemDataBA>();
            try
            {
                // Example: " a, ,b " becomes "A" and "B". Blank pieces are dropped, and each piece
                // copies every setting except the symbol from the input row. An exception returns
                // whatever was built before it occurred.
                IList<string> symbols = input.Symbol.Trim().ToUpper().Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => !string.IsNullOrEmpty(s)).ToList();
                foreach (string symbol in symbols)
                {
                    splits.Add(new ItemDataBA(symbol, DateTime.MinValue, input.Date, input.Calculate, input.PriceType, input.Price, input.QuantityType, input.Quantity));
                }
            }
            catch (Exception)
            {
            }

            return splits;
        }

        /// <summary>
        /// Sets the Calculate flag on every row.
        /// </summary>
        public void CalculateAll(bool calculate)
        {
            foreach (ItemDataBA item in ItemList)
            {
                item.Calculate = calculate;
            }
        }

        /// <summary>
        /// Sets the per-row IsSelected flag. The right-click, keyboard and drag logic rely on this
        /// flag rather than on the ListView's own selection.
        /// </summary>
        private void SelectAll(bool select)
        {
            foreach (ItemDataBA item in ItemList)
            {
                item.IsSelected = select;
            }
        }

        /// <summary>
        /// Removes the row bound to the button's DataContext. Returning true tells the caller to
        /// mark the event handled.
        /// </summary>
        private bool DeleteButton(Button btn)
        {
            if (btn != null)
            {
                ItemDataBA item = btn.DataContext as ItemDataBA;
                if (item != null)
                {
                    ItemList.Remove(item);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null for an out-of-range index or while the generator has not finished creating
        /// containers. It can also return null for a row that has no container.
        /// </summary>
        private ListViewItem GetListViewItem(int index)
        {
            if (index < 0 || index >= lvItemPanel.Items.Count)
            {
                return null;
            }

            if (lvItemPanel.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                return null;
            }

            return lvItemPanel.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
        }

        /// <summary>
        /// Same guard as the index overload, but looks up the container by item object.
        /// </summary>
        private ListViewItem GetListViewItem(ListViewItem item)
        {
            if (lvItemPanel.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                return null;
            }

            return lvItemPanel.ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;
        }

        /// <summary>
        /// This and the four Apply handlers below copy one field from the ListView's SelectedIndex
        /// row to every row. They do nothing when the ListView has no selection.
        /// </summary>
        private void MenuItem_ApplyDate_Click(object sender, RoutedEventArgs e)
        {
            if (lvItemPanel.SelectedIndex > -1)
            {
                DateTime date = (lvItemPanel.Items[lvItemPanel.SelectedIndex] as ItemDataBA).Date;
                foreach (ItemDataBA item in ItemList)
                {
                    item.Date = date;
                }
            }
        }

        /// <summary>
        /// Copies the selected row's price type to every row.
        /// </summary>
        private void MenuItem_ApplyPriceType_Click(object sender, RoutedEventArgs e)
        {
            if (lvItemPanel.SelectedIndex > -1)
            {
                EIPAInputType priceType = (lvItemPanel.Items[lvItemPanel.SelectedIndex] as ItemDataBA).PriceType;
                foreach (ItemDataBA item in ItemList)
                {
                    item.PriceType = priceType;
                }
            }
        }

        /// <summary>
        /// Copies the selected row's price, including null, to every row.
        /// </summary>
        private void MenuItem_ApplyPrice_Click(object sender, RoutedEventArgs e)
        {
            if (lvItemPanel.SelectedIndex > -1)
            {
                double? price = (lvItemPanel.Items[lvItemPanel.SelectedIndex] as ItemDataBA).Price;
                foreach (ItemDataBA item in ItemList)
                {
                    item.Price = price;
                }
            }
        }

        /// <summary>
        /// Copies the selected row's quantity, including null, to every row.
        /// </summary>
        private void MenuItem_ApplyQuantity_Click(object sender, RoutedEventArgs e)
        {
            if (lvItemPanel.SelectedIndex > -1)
            {
                double? quantity = (lvItemPanel.Items[lvItemPanel.SelectedIndex] as ItemDataBA).Quantity;
                foreach (ItemDataBA item in ItemList)
                {
                    item.Quantity = quantity;
                }
            }
        }

        /// <summary>
        /// Copies the selected row's quantity type to every row.
        /// </summary>
        private void MenuItem_ApplyQuantityType_Click(object sender, RoutedEventArgs e)
        {
            if (lvItemPanel.SelectedIndex > -1)
            {
                EIPAQuantityType quantityType = (lvItemPanel.Items[lvItemPanel.SelectedIndex] as ItemDataBA).QuantityType;
                foreach (ItemDataBA item in ItemList)
                {
                    item.QuantityType = quantityType;
                }
            }
        }

        private void MenuItem_CheckCalculate_Click(object sender, RoutedEventArgs e)
        {
            CalculateAll(true);
        }

        private void MenuItem_UncheckCalculate_Click(object sender, RoutedEventArgs e)
        {
            CalculateAll(false);
        }

        private void MenuItem_SelectAll_Click(object sender, RoutedEventArgs e)
        {
            SelectAll(true);
        }

        private void MenuItem_UnselectAll_Click(object sender, RoutedEventArgs e)
        {
            SelectAll(false);
        }

        /// <summary>
        /// Removes only the ListView's SelectedIndex row. The Delete key, by contrast, removes
        /// every row whose IsSelected flag is set.
        /// </summary>
        private void MenuItem_Delete_Click(object sender, RoutedEventArgs e)
        {
            if (lvItemPanel.SelectedIndex > -1)
            {
                ItemList.Remove(lvItemPanel.Items[lvItemPanel.SelectedIndex] as ItemDataBA);
            }
        }

        /// <summary>
        /// Clear raises a Reset notification, so listeners are told the count is 0.
        /// </summary>
        private void MenuItem_DeleteAll_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Are you sure that you want to delete all symbols?", "Delete All", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                ItemList.Clear();
            }
        }

        /// <summary>
        /// A second click on the same column while it is ascending switches to descending. Any
        /// other click, including a third click on the same column, sorts ascending. The old arrow
        /// adorner is removed each time.
        /// </summary>
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = sender as GridViewColumnHeader;
            string sortBy = headerClicked.Tag.ToString();

            if (listViewSortColumnHeader != null)
            {
                AdornerLayer.GetAdornerLayer(listViewSortColumnHeader).Remove(listViewSortAdorner);
                // View SortDescriptions are cleared and never re-added. Ordering is left to
                // MergeSort, which receives ItemList itself.
                lvItemPanel.Items.SortDescriptions.Clear();
            }

            ListSortDirection direction = ListSortDirection.Ascending;
            if (listViewSortColumnHeader == headerClicked && listViewSortAdorner.Direction == direction)
            {
                direction = ListSortDirection.Descending;
            }

            listViewSortColumnHeader = headerClicked;
            listViewSortAdorner = new SortAdorner(listViewSortColumnHeader, direction);
            AdornerLayer.GetAdornerLayer(listViewSortColumnHeader).Add(listViewSortAdorner);

            // The header Tag, with spaces removed, names the property to sort by; for example, a
            // Tag of "Price Type" becomes "PriceType".
            SortAlgorithms.MergeSort<ItemDataBA>((ObservableCollection<ItemDataBA>)lvItemPanel.ItemsSource, new SortDescription(sortBy?.Replace(" ", ""), direction));
        }

        /// <summary>
        /// Keeps every column at least 60 wide by resetting any narrower width back to 60.
        /// </summary>
        private void GridViewColumnHeader_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.NewSize.Width <= 60)
            {
                ((GridViewColumnHeader)sender).Column.Width = 60;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Stops the first column from being moved. Any Move that ends at or starts from position 0
        /// is reversed. Example: dragging column 0 to 2 triggers Move(2, 0), which puts it back.
        /// </summary>
        private void GridViewColumnHeader_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            GridViewColumnCollection collection = sender as GridViewColumnCollection;
            if (e.Action == NotifyCollectionChangedAction.Move)
            {
                if (e.NewStartingIndex == 0 || e.OldStartingIndex == 0)
                {
                    // The reversal is deferred because the collection is still raising this
                    // notification. The handler is detached during the reversal so the corrective
                    // Move does not trigger itself.
                    Dispatcher.BeginInvoke(
                        new Action(
                            () =>
                            {
                                GridView gridView = lvItemPanel.View as GridView;
                                gridView.Columns.CollectionChanged -= GridViewColumnHeader_CollectionChanged;
                                collection.Move(e.NewStartingIndex, e.OldStartingIndex);
                                gridView.Columns.CollectionChanged += GridViewColumnHeader_CollectionChanged;
                            }));
                }
            }
        }

        /// <summary>
        /// Toggles the IsSelected flag of the clicked button's row.
        /// </summary>
        private void BtnMain_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                ItemDataBA item = btn.DataContext as ItemDataBA;
                item.IsSelected = !item.IsSelected;
            }
        }

        /// <summary>
        /// A middle-button press on the row button deletes that row.
        /// </summary>
        private void BtnMain_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Middle && e.ButtonState == MouseButtonState.Pressed)
            {
                Button btn = sender as Button;
                if (DeleteButton(btn))
                {
                    e.Handled = true;
                }
            }
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (DeleteButton(btn))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Opens the shared row context menu directly and marks the event handled, so it goes no
        /// further up.
        /// </summary>
        private void DtpInputDate_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            ContextMenu ctxRowMenu = this.TryFindResource("ContextMenuBA") as ContextMenu;
            if (ctxRowMenu != null)
            {
                ctxRowMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// Up and Down arrows move focus to the same kind of control in the neighbouring row.
        /// </summary>
        private void DudPrice_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                MoveToNeighborControl<Xceed.Wpf.Toolkit.DecimalUpDown>(sender, e.Key);
            }
        }

        /// <summary>
        /// Same arrow-key navigation as the price editor.
        /// </summary>
        private void DudQuantity_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                MoveToNeighborControl<Xceed.Wpf.Toolkit.DecimalUpDown>(sender, e.Key);
            }
        }

        /// <summary>
        /// Move and Replace actions do not change the count, so they are ignored.
        /// </summary>
        private void ItemList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!preventItemListCollectionChanged && OnItemNumberChanged != null)
            {
                if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
                {
                    OnItemNumberChanged(ItemList.Count());
                }
            }
        }

        /// <summary>
        /// Right-clicking a row makes it the only row with IsSelected set and attaches the context
        /// menu to the ListView. The event is marked handled to stop the default right-click
        /// behaviour. Clicks outside any row are left alone.
        /// </summary>
        private void ItemPanel_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IndexUnderDragCursor > -1)
            {
                SelectAll(false);
                (lvItemPanel.Items[IndexUnderDragCursor] as ItemDataBA).IsSelected = true;
                ContextMenu ctxRowMenu = this.TryFindResource("ContextMenuBA") as ContextMenu;
                (e.Source as ListView).ContextMenu = ctxRowMenu;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only the press position is recorded here; the drag itself starts in PreviewMouseMove.
        /// </summary>
        private void ItemPanel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            startDragPoint = e.GetPosition(null);
        }

        /// <summary>
        /// Starts a drag when no drag is running, the left button is held over a row, and the
        /// pointer has moved past the system threshold on either axis. The payload lists the
        /// symbols of all rows with IsSelected set. draggedList instead keeps the ListView's
        /// SelectedItems, which the reorder drop uses.
        /// </summary>
        private void ItemPanel_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            Point currentPosition = e.GetPosition(null);
            Vector diff = startDragPoint - currentPosition;

            if (isDropped && e.LeftButton == MouseButtonState.Pressed && IndexUnderDragCursor > -1)
            {
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance
                    || Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    isDropped = false;

                    ItemList[IndexUnderDragCursor].IsSelected = true;
                    draggedList = lvItemPanel.SelectedItems;

                    ICoreNameList selecteds = new CoreNameList(ItemList.Where((ItemDataBA item) => item.IsSelected).Select(selected => selected.Symbol).ToList());
                    DataObject dragData = new DataObject(dragFormat, selecteds);
                    ListViewItem itemToDrag = GetListViewItem(IndexUnderDragCursor);
                    AdornerLayer adornerLayer = InitializeAdornerLayer(itemToDrag, lvItemPanel.SelectedItems.Count);
                    // DoDragDrop blocks until the drop or cancel completes, and this control's own
                    // Drop handler runs inside it. Only after it returns are the adorner removed
                    // and isDropped reset.
                    DragDrop.DoDragDrop(lvItemPanel, dragData, DragDropEffects.Move | DragDropEffects.Copy);

                    FinishDragOperation(itemToDrag, adornerLayer);
                    isDropped = true;
                }
            }
        }

        /// <summary>
        /// External symbol lists are offered as Copy. The adorner is shown again if it is not
        /// already visible.
        /// </summary>
        private void ItemPanel_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(dropFormat))
            {
                e.Effects = DragDropEffects.Copy;
            }

            if (dragAdorner != null && dragAdorner.Visibility != Visibility.Visible)
            {
                UpdateDragAdornerLocation();
                dragAdorner.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Copy is shown for external data or when Ctrl is held; otherwise Move. The highlighted
        /// row follows the cursor.
        /// </summary>
        private void ItemPanel_DragOver(object sender, DragEventArgs e)
        {
            UpdateDragAdornerLocation();

            if (e.Data.GetDataPresent(dropFormat) || e.KeyStates.HasFlag(DragDropKeyStates.ControlKey))
            {
                e.Effects = DragDropEffects.Copy;
            }
            else
            {
                e.Effects = DragDropEffects.Move;
            }

            int index = IndexUnderDragCursor;
            ItemUnderDragCursor = index < 0 ? null : lvItemPanel.Items[index] as ListViewItem;

            ScrollViewer scrollViewer = GUIHelper.FindVisualChild<ScrollViewer>(lvItemPanel);
            double tolerance = e.GetPosition(lvItemPanel).Y;
            double verticalPos = 10;
            double offset = 3;

            // Auto-scroll: a pointer within 10 units of the top or bottom edge shifts the offset
            // by 3 on each DragOver. Example: at Y=4 the offset decreases by 3.
            if (tolerance < verticalPos)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - offset);
            }
            else if (tolerance > lvItemPanel.ActualHeight - verticalPos)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + offset);
            }

            e.Handled = true;
        }

        private void ItemPanel_Drop(object sender, DragEventArgs e)
        {
            // Reorder within this list. The first dragged row goes to the target index, and each
            // later row goes right after the previous one, keeping them contiguous in selection
            // order. Example: rows A B C D, dragging [A, B] onto D (index 3): removing A leaves B
            // C D, and 3 equals the count, so A is appended; then B goes after A, giving C D A B.
            if (e.Data.GetDataPresent(dragFormat))
            {
                try
                {
                    // Count events are suppressed for the whole remove-and-insert sequence. The
                    // finally block clears the flag even if the move throws.
                    preventItemListCollectionChanged = true;
                    IList<ItemDataBA> items = draggedList.Cast<ItemDataBA>().ToList();
                    if (items != null && items.Count() > 0)
                    {
                        int index = IndexUnderDragCursor;
                        if (index == -1)
                        {
                            // Dropping below the last row targets the end of the list.
                            index = lvItemPanel.Items.Count;
                        }

                        for (int i = 0; i < items.Count(); i++)
                        {
                            ItemDataBA item = items[i];
                            ItemList.Remove(item);
                            if (i > 0)
                            {
                                index = ItemList.IndexOf(items[i - 1]) + 1;
                            }
                            if (index < ItemList.Count())
                            {
                                ItemList.Insert(index, item);
                                ItemList[index].IsSelected = true;
                            }
                            else
                            {
                                // At the end of the list the row goes through InsertItemData,
                                // which also re-checks IsValid and moves focus.
                                InsertItemData(item);
                                ItemList[ItemList.Count() - 1].IsSelected = true;
                            }
                        }
                    }
                    draggedList = null;
                }
                finally
                {
                    preventItemListCollectionChanged = false;
                }
            }
            else if (e.Data.GetDataPresent(dropFormat))
            {
                // External symbols are inserted in order starting at the row under the cursor, or
                // at the end. Each name may expand into several rows.
                ICoreNameList items = e.Data.GetData(dropFormat) as ICoreNameList;
                if (items != null)
                {
                    int index = IndexUnderDragCursor;
                    if (index == -1)
                    {
                        index = lvItemPanel.Items.Count;
                    }

                    foreach (string item in items.ToList())
                    {
                        InsertItemData(new ItemDataBA(item, DateTime.MinValue), index++);
                    }

                    // Each insert has already raised the count event; this call reports the final
                    // count once more.
                    OnItemNumberChanged?.Invoke(ItemList.Count());
                }
            }
        }

        /// <summary>
        /// Escape clears every row's IsSelected flag and is marked handled only if some row was
        /// selected, so otherwise it passes on. Ctrl+A checks only the left Ctrl key.
        /// </summary>
        private void ItemPanel_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                bool isSelected = false;
                foreach (ItemDataBA item in ItemList.Where((ItemDataBA item) => item.IsSelected))
                {
                    isSelected = true;
                    item.IsSelected = false;
                }

                if (isSelected)
                {
                    e.Handled = true;
                    return;
                }
            }
            else if (e.Key == Key.A && Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                foreach (ItemDataBA item in ItemList)
                {
                    item.IsSelected = true;
                }

                e.Handled = true;
                return;
            }
            else if (e.Key == Key.Delete)
            {
                // The ToList snapshot is needed because removing rows while enumerating the live
                // filter would modify the collection during enumeration.
                foreach (ItemDataBA item in ItemList.Where((ItemDataBA item) => item.IsSelected).ToList())
                {
                    ItemList.Remove(item);
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// Converts the OS cursor position from screen pixels into relativeTo's own coordinates.
        /// </summary>
        private Point GetMousePosition(Visual relativeTo)
        {
            Win32Point mouse = default(Win32Point);
            GetCursorPos(ref mouse);
            return relativeTo.PointFromScreen(new Point((double)mouse.X, (double)mouse.Y));
        }

        /// <summary>
        /// Compares the cursor with the bounds of the target's descendants, both in the target's
        /// coordinate space. A null target, meaning a row with no container, counts as not hovered.
        /// </summary>
        private bool IsMouseOver(Visual target)
        {
            if (target == null)
            {
                return false;
            }

            Rect bounds = VisualTreeHelper.GetDescendantBounds(target);
            Point mousePos = GetMousePosition(target);

            return bounds.Contains(mousePos);
        }

        /// <summary>
        /// Paints a copy of the dragged row with a VisualBrush, at 70% opacity, over the ListView.
        /// Returns null when the row has no container, so FinishDragOperation then skips adorner
        /// removal.
        /// </summary>
        private AdornerLayer InitializeAdornerLayer(ListViewItem itemToDrag, int numItems)
        {
            AdornerLayer adornerLayer = null;
            if (itemToDrag != null)
            {
                VisualBrush brush = new VisualBrush(itemToDrag);
                dragAdorner = new DragAdorner(lvItemPanel, itemToDrag.RenderSize, brush, numItems);
                dragAdorner.Opacity = 0.7;
                adornerLayer = AdornerLayer.GetAdornerLayer(lvItemPanel);
                adornerLayer.Add(dragAdorner);
            }
            return adornerLayer;
        }

        /// <summary>
        /// Horizontal position is the cursor X. Vertical position is the cursor Y plus row 0's
        /// offset inside the list. Example: row 0 at Y=25 and cursor at Y=100 give 125. If row 0
        /// has no container, the adorner is not moved.
        /// </summary>
        private void UpdateDragAdornerLocation()
        {
            if (dragAdorner != null)
            {
                Point position = GetMousePosition(lvItemPanel);
                double left = position.X;

                ListViewItem item = GetListViewItem(0);
                if (item != null)
                {
                    Point pos = item.TranslatePoint(new Point(0, 0), lvItemPanel);
                    double top = pos.Y + position.Y;
                    dragAdorner.SetOffsets(left, top);
                }
            }
        }

        /// <summary>
        /// Clears the drag-state flags on the dragged row and on the highlighted row, then removes
        /// the adorner and nulls it, so a later DragEnter has nothing to show.
        /// </summary>
        private void FinishDragOperation(ListViewItem draggedItem, AdornerLayer adornerLayer)
        {
            ListViewItemDragState.SetIsBeingDragged(draggedItem, false);

            if (ItemUnderDragCursor != null)
            {
                ItemUnderDragCursor = null;
            }

            if (adornerLayer != null && dragAdorner != null)
            {
                adornerLayer.Remove(dragAdorner);
                dragAdorner = null;
            }
        }

        /// <summary>
        /// Up stops at row 0 and Down stops at the last row. Example: with 5 rows, Down from row 4
        /// stays on row 4. Any exception is swallowed, so the keystroke simply has no effect.
        /// </summary>
        [SuppressMessage("Design", "CA1031:Do not catch general exception types")]
        private void MoveToNeighborControl<T>(object sender, Key key) where T : FrameworkElement
        {
            try
            {
                FrameworkElement fe = sender as T;
                if (fe?.DataContext is ItemDataBA item)
                {
                    int index = ItemList.IndexOf(item);
                    switch (key)
                    {
                        case Key.Up:
                            SetFocusToControlInRow<T>(index <= 0 ? 0 : --index);
                            break;
                        case Key.Down:
                            SetFocusToControlInRow<T>(index >= ItemList.Count() - 1 ? ItemList.Count() - 1 : ++index);
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Forces a layout pass first so the target row's container is current, then focuses the
        /// first T found inside it.
        /// </summary>
        private void SetFocusToControlInRow<T>(int index) where T : UIElement
        {
            UpdateLayout();
            ListViewItem next = (ListViewItem)lvItemPanel.ItemContainerGenerator.ContainerFromIndex(index);
            if (next != null)
            {
                T test = GUIHelper.FindVisualChild<T>(next);
                if (test != null)
                {
                    FocusHelper.Focus(test);
                }
            }
        }

        /// <summary>
        /// Focuses the DecimalUpDown named "dudPrice" in the given row, after a layout pass so a
        /// row just added has its container.
        /// </summary>
        private void SetFocusToPriceInRow(int index)
        {
            UpdateLayout();
            Xceed.Wpf.Toolkit.DecimalUpDown test = GUIHelper.GetDescendantByType(lvItemPanel.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem, typeof(Xceed.Wpf.Toolkit.DecimalUpDown), "dudPrice") as Xceed.Wpf.Toolkit.DecimalUpDown;
            if (test != null)
            {
                FocusHelper.Focus(test);
            }
        }
    }
}
