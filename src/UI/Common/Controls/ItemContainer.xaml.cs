/*
 * Shows a list box of named items backed by ItemListViewModel and lets the user select, delete,
 * reorder and drag them between containers. The public data methods change ItemList and then
 * report the new count through DataChanged. LoadItemContainer has to run before any dragging,
 * because it sets the two data formats that the drag and drop handlers test. When a drag leaves
 * one container, the selected names travel as an ICoreNameList, and the receiving container
 * inserts them. If Shift is held at the drop, the static isDragDropped flag tells the source to
 * remove its copies once DoDragDrop returns. Right-clicking an item builds a context menu that can
 * open one UOM or EM popup at a time.
 */
using DORLABEX.Base;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

using UI.Common.Data;
using UI.Common.Helpers;
using UI.Core;

namespace UI.Common.Controls
{  
    public partial class ItemContainer : UserControl
    {
        #region Properties

        /// <summary>
        /// Used only in the text of the delete-all confirmation dialogs.
        /// </summary>
        string itemType;
        /// <summary>
        /// Format under which this container offers its selected names when a drag starts. Data in
        /// this format from another container is copied in when it is dropped.
        /// </summary>
        string dragFormat;
        /// <summary>
        /// Format of outside drag sources. Data in this format is always accepted, and with
        /// autolisting on it is reshaped before insertion.
        /// </summary>
        string dropFormat;

        /// <summary>
        /// Mouse position at the last left press, taken relative to the root element so that
        /// PreviewMouseMove can measure the distance from it.
        /// </summary>
        Point startDragPoint;
        /// <summary>
        /// Static, so it is shared by every ItemContainer. The drop target sets it during the drop,
        /// and the source reads and resets it after DoDragDrop returns.
        /// </summary>
        private static bool isDragDropped;
        /// <summary>
        /// False only while this container is running its own drag. It blocks a second drag from
        /// starting, and it lets DragEnter and Drop tell a reorder within this container apart from
        /// a copy from another one.
        /// </summary>
        bool isDropped = true;
        bool hasAutolisting = false;

        /// <summary>
        /// Anchor index for Shift range selection. A plain click sets it, and a finished drag
        /// clears it to null.
        /// </summary>
        int? firstSelectedItemIndex = null;

        Popup runningPopup;

        /// <summary>
        /// The argument is ItemList.Count after the change.
        /// </summary>
        public event Action<int> DataChanged;
        /// <summary>
        /// Raised once for each selected item before a UOM or EM popup is filled, so that
        /// subscribers can prepare the item.
        /// </summary>
        public event Action<ItemViewModel> ProcessFieldInfo;
        public bool IsUOMMenuVisible { get; set; } = false;
        public bool IsEMMenuVisible { get; set; } = false;
        public int ShowDescriptionMode { get; set; } = 0;
        public int MaximumNumberOfItems { get; set; } = 50;

        public ItemListViewModel ItemList { get; } = new ItemListViewModel();

        #endregion

        #region Init

        /// <summary>
        /// The panel's drag events and the key handler are wired here. The per-button handlers
        /// below are attached by name elsewhere.
        /// </summary>
        public ItemContainer()
        {
            InitializeComponent();

            // The list box shows the collection that GetAll returns, so every data method below
            // works on ItemList rather than on the list box.
            lbItemPanel.ItemsSource = ItemList.GetAll();

            lbItemPanel.DragEnter += ItemPanel_DragEnter;
            lbItemPanel.DragOver += ItemPanel_DragOver;
            lbItemPanel.Drop += ItemPanel_Drop;
            PreviewKeyDown += ItemPanel_PreviewKeyDown;

        }

        /// <summary>
        /// Stores the item type text, both drag formats and the menu and autolisting switches. Drag
        /// and drop depends on the formats set here.
        /// </summary>
        public void LoadItemContainer(ItemType type, string dragName, string dropName, bool isUOMVisible = false, bool autolisting = false, bool isEvaluationMeasuresVisible = false)
        {
            itemType = type.ToString();

            dragFormat = dragName;
            dropFormat = dropName;

            IsUOMMenuVisible = isUOMVisible;
            hasAutolisting = autolisting;
            IsEMMenuVisible = isEvaluationMeasuresVisible;
        }

        public void SetItemType(String text)
        {
            itemType = text;
        }
        #endregion

        #region Data

        public IList<string> GetData()
        {
            return ItemList.GetAllNames();
        }

        /// <summary>
        /// Clear raises no event, so a reload raises DataChanged only once, with the final count.
        /// </summary>
        public void SetData(IList<string> items)
        {
            ItemList.Clear();
            AddData(items);
        }

        public void AddData(IList<string> items)
        {
            ItemList.AddRange(items);
            DataChanged?.Invoke(ItemList.Count);
        }

        /// <summary>
        /// Inserts before the item at index. Drop uses this to place names in front of the item
        /// under the cursor.
        /// </summary>
        public void InsertData(int index, IList<string> items)
        {
            ItemList.InsertRange(index, items);
            DataChanged?.Invoke(ItemList.Count);
        }

        public void RemoveData(ItemViewModel item)
        {
            ItemList.Remove(item);
            DataChanged?.Invoke(ItemList.Count);
        }

        public void RemoveData(IList<ItemViewModel> items)
        {
            ItemList.RemoveRange(items);
            DataChanged?.Invoke(ItemList.Count);
        }

        #endregion

        #region Context Menus

        private void MenuItem_UOM_Click(object sender, RoutedEventArgs e)
        {
            // A menu item has no link to the item it acts on, so the button is recovered through
            // the context menu's PlacementTarget and the item through the button's DataContext.
            var btn = (((MenuItem)sender).Parent as ContextMenu).PlacementTarget as Button;
            (btn.DataContext as ItemViewModel).IsSelected = true;
            OpenUOMPopup(btn);
        }

        private void MenuItem_EM_Click(object sender, RoutedEventArgs e)
        {
            var btn = (((MenuItem)sender).Parent as ContextMenu).PlacementTarget as Button;
            (btn.DataContext as ItemViewModel).IsSelected = true;
            OpenEMPopup(btn);
        }

        private void MenuItem_Delete_Click(object sender, RoutedEventArgs e)
        {
            var btn = (((MenuItem)sender).Parent as ContextMenu).PlacementTarget as Button;
            var item = btn.DataContext as ItemViewModel;
            RemoveData(item);
        }

        private void MenuItem_DeleteAll_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Are you sure that you want to delete all " + itemType + "s?", "Delete All", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // ToList passes RemoveData a separate list rather than the collection it removes
                // from.
                RemoveData(ItemList.GetAll().ToList());
            }
        }

        #endregion

        #region Events

        private void BtnItemDelete_Click(object sender, RoutedEventArgs e)
        {
            Button btn = e.Source as Button;
            if (btn != null)
            {
                var item = btn.DataContext as ItemViewModel;
                if (item != null)
                {
                    RemoveData(item);
                }
            }

            // Marking the event handled stops the delete click from bubbling further.
            e.Handled = true;
        }

        private void BtnItem_Click(object sender, RoutedEventArgs e)
        {

            // The button's Tag holds an int that ItemList.Get uses to find the item the button
            // shows.
            ItemViewModel item = ItemList.Get((int)((Button)sender).Tag);

            // A plain click, with neither Ctrl nor Shift as the sole modifier, starts a new
            // selection. Ctrl leaves the current selection and only adds this item below.
            if (Keyboard.Modifiers != ModifierKeys.Control && Keyboard.Modifiers != ModifierKeys.Shift)
            {
                ItemList.SelectAll(false);
                firstSelectedItemIndex = ItemList.IndexOf(item); // If the user presses control or shift key, dont set new value to "firstSelectedItemIndex".
            }

            // Shift with an anchor selects from the anchor to the clicked item. For example, with
            // the anchor at 2, Shift-clicking the item at 5 calls Select(true, 2, 5). Without an
            // anchor, only the clicked item is selected.
            if (Keyboard.Modifiers == ModifierKeys.Shift && firstSelectedItemIndex != null)
            {
                ItemList.Select(true, firstSelectedItemIndex.Value, ItemList.IndexOf(item));
            }

            item.IsSelected = true;
        }

        private void BtnItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A middle-button press deletes the item at once, with no confirmation.
            if (e.ChangedButton == MouseButton.Middle && e.ButtonState == MouseButtonState.Pressed)
            {
                ItemViewModel item = ItemList.Get((int)((Button)sender).Tag);
                RemoveData(item);

                e.Handled = true;
            }
            else if (e.ChangedButton == MouseButton.Right && e.ButtonState == MouseButtonState.Pressed)
            {

                // ContextMenu
                ContextMenu cm = new ContextMenu();

                // UOM
                if (IsUOMMenuVisible == true)
                {
                    // The UOM entry is disabled for item names that contain "AGG@".
                    var item = ItemList.Get((int)((Button)sender).Tag);
                    MenuItem miUOM = new MenuItem
                    {
                        Icon = new Image
                        {
                            Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/UI.Common;component/Themes/Images/UoM.png", UriKind.Relative))
                        },
                        Header = "_Units of Measure",
                        InputGestureText = "U",
                        IsEnabled = !item.Name.Contains("AGG@")
                    };
                    miUOM.Click += MenuItem_UOM_Click;
                    cm.Items.Add(miUOM);
                }
                if (IsEMMenuVisible == true)
                {
                    var item = ItemList.Get((int)((Button)sender).Tag);
                    MenuItem miEM = new MenuItem
                    {
                        Header = "_Evaluation Measures",
                        InputGestureText = "E"
                    };
                    miEM.Click += MenuItem_EM_Click;
                    cm.Items.Add(miEM);
                }

                // Delete
                MenuItem miDelete = new MenuItem
                {
                    Header = "_Delete",
                    InputGestureText = "D"
                };
                miDelete.Click += MenuItem_Delete_Click;
                cm.Items.Add(miDelete);

                cm.Items.Add(new Separator());

                // Delete All
                MenuItem miDeleteAll = new MenuItem
                {
                    Header = "Delete _All",
                    InputGestureText = "A"
                };
                miDeleteAll.Click += MenuItem_DeleteAll_Click;
                cm.Items.Add(miDeleteAll);

                (sender as Button).ContextMenu = cm;

                // The menu is built again on every right press and attached to the button, so its
                // entries reflect the current IsUOMMenuVisible and IsEMMenuVisible values.
                e.Handled = true;
            }
        }

        #endregion

        #region Events - Drag and Drop Support for Column Name and duplicated items Panels

        // Detect start drag point based on first left mouse down
        private void BtnItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            startDragPoint = e.GetPosition(null);
            // Left unhandled so the button still receives its click and selection still works.
            e.Handled = false;
        }

        // Start dragging when the mouse left button is down
        private void BtnItem_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            Point currentMousePoint = e.GetPosition(null);
            Vector diff = startDragPoint - currentMousePoint;

            // A drag starts only when no drag from this container is already running, the left
            // button is down, and the pointer has moved past the system drag threshold on either
            // axis since the press.
            if (isDropped && e.LeftButton == MouseButtonState.Pressed && (System.Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                 System.Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance))
            {
                isDropped = false;

                int id = (int)((Button)sender).Tag;
                // The item under the pointer joins the selection, so the whole selection is
                // dragged even if this item was not selected.
                ItemList.Get(id).IsSelected = true;

                ICoreNameList namelist = new CoreNameList(ItemList.GetSelectedNames());

                DataObject dataToDrag = new DataObject(dragFormat, namelist);
                // DoDragDrop blocks until the drop finishes or is cancelled. By the time it
                // returns, any target's Drop handler has already set isDragDropped.
                DragDrop.DoDragDrop(lbItemPanel, dataToDrag, DragDropEffects.Copy | DragDropEffects.Move);

                // Keep a track of dragdropped item in a flag.
                if (isDragDropped == true)
                {
                    RemoveData(ItemList.GetSelected());
                }
                else
                {
                    ItemList.SelectAll(false);
                }

                // This state is reset after every drag, whether it ended in a drop or not, so the
                // next press starts cleanly.
                firstSelectedItemIndex = null;
                isDragDropped = false;
                isDropped = true;

                e.Handled = true;
            }
        }
        #endregion

        #region Events - Drag and Drop Methods for DropperPanel

        private void ItemPanel_DragEnter(object sender, DragEventArgs e)
        {
            // Stays None unless the data carries one of this container's two formats.
            e.Effects = DragDropEffects.None;

            if (e.Data.GetDataPresent(dropFormat))
            {
                e.Effects = DragDropEffects.Copy;
            }
            else if (e.Data.GetDataPresent(dragFormat))
            {
                // isDropped true means the drag came from another container with the same format,
                // so it is a copy. False means the drag is this container's own, so the selected
                // items are moved in front of the item under the cursor as soon as the drag
                // enters.
                if (isDropped)
                {
                    e.Effects = DragDropEffects.Copy;
                }
                else
                {
                    e.Effects = DragDropEffects.Move;
                    var target = GetObjectFromDataPoint(e.GetPosition(lbItemPanel)) as ItemViewModel;
                    if (target != null)
                    {
                        ItemList.MoveSelected(target);
                    }
                }
            }

            e.Handled = true;
        }

        private void ItemPanel_DragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;

            if (e.Data.GetDataPresent(dragFormat) || e.Data.GetDataPresent(dropFormat))
            {
                if (isDropped)
                {
                    e.Effects = DragDropEffects.Copy;
                }
                else
                {
                    e.Effects = DragDropEffects.Move;
                }

                //Auto Scrolling
                ScrollViewer myScrollViewer = GUIHelper.FindVisualChild<ScrollViewer>(lbItemPanel);
                // The view scrolls by 3 units on each DragOver while the pointer is within 10 of
                // the top or bottom edge. For example, with ActualHeight 200, a pointer at Y 195
                // is past 190, so the view scrolls down by 3.
                double pos = e.GetPosition(lbItemPanel).Y;
                double margin = 10;
                double scrollSpeed = 3;

                if (pos < margin)
                {
                    myScrollViewer.ScrollToVerticalOffset(myScrollViewer.VerticalOffset - scrollSpeed);
                }
                else if (pos > lbItemPanel.ActualHeight - margin)
                {
                    myScrollViewer.ScrollToVerticalOffset(myScrollViewer.VerticalOffset + scrollSpeed);
                }
            }

            e.Handled = true;
        }

        private void ItemPanel_Drop(object sender, DragEventArgs e)
        {
            // External data is checked first, so the same drop can never be handled as both an
            // external and a peer drop.
            ICoreNameList droppedList = e.Data.GetDataPresent(dropFormat) ? e.Data.GetData(dropFormat) as ICoreNameList : null;
            if (droppedList != null)
            {
                IList<string> items;
                if (hasAutolisting == true)
                {
                    // With autolisting on, the names pass through SymbolListSvc JoinList and
                    // ToStringArray, with 20000 as the second argument, before they are inserted.
                    items = SymbolListSvc.ToStringArray(SymbolListSvc.JoinList(droppedList.ToArray()), 20000);
                }
                else
                {
                    items = droppedList.ToList();
                }

                var target = GetObjectFromDataPoint(e.GetPosition(lbItemPanel)) as ItemViewModel;

                // A drop on empty space, or anywhere GetObjectFromDataPoint finds no item, gives a
                // null target and index -1, so the names are appended.
                int index = ItemList.IndexOf(target);
                if (index > -1)
                {
                    InsertData(index, items);
                }
                else
                {
                    AddData(items);
                }
            }
            else if (isDropped && e.Data.GetDataPresent(dragFormat))
            {
                // Only other containers reach here, because during this container's own drag
                // isDropped is false and its reorder has already happened in DragEnter.
                ICoreNameList namelist = e.Data.GetData(dragFormat) as ICoreNameList;
                if (namelist != null)
                {
                    var target = GetObjectFromDataPoint(e.GetPosition(lbItemPanel)) as ItemViewModel;

                    int index = ItemList.IndexOf(target);
                    if (index > -1)
                    {
                        InsertData(index, namelist.ToList());
                    }
                    else
                    {
                        AddData(namelist.ToList());
                    }

                    // The key state has to be exactly Shift. The source then removes its selected
                    // items after DoDragDrop returns, which makes the drop a move. Any other key
                    // state leaves the drop a copy.
                    if (e.KeyStates == DragDropKeyStates.ShiftKey)
                    {
                        isDragDropped = true;
                    }
                }
            }

            e.Handled = true;
        }

        #endregion

        #region Events - Keyboard

        private void ItemPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handled in the preview phase so that Ctrl+A and Delete work wherever focus sits
            // inside the control.
            if (e.Key == Key.A && Keyboard.Modifiers == ModifierKeys.Control)
            {
                ItemList.SelectAll(true);
                e.Handled = true;
            }
            else if (e.Key == Key.Delete)
            {
                int count = ItemList.GetSelected().Count;
                // Confirmation is asked only when more than one item is selected and the selection
                // covers the whole list. For example, 3 of 5 selected are removed at once, while 5
                // of 5 selected ask first.
                if (count == 1 || count < ItemList.Count || MessageBox.Show("Are you sure that you want to delete all " + itemType + "s?", "Delete All", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    RemoveData(ItemList.GetSelected());
                }
                e.Handled = true;
            }
        }

        #endregion

        #region UOM and EvaluationMeasures Support

        private void Popup_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes either popup kind. This matters most for the EM popup, which stays
            // open when the user clicks elsewhere.
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                ClosePopup();
            }
        }

        private void Popup_Closed(object sender, EventArgs e)
        {
            // Remove reference to show that, popup is closed.
            runningPopup = null;
        }

        /// <summary>
        /// The item that was right-clicked is selected before this runs, so the popup covers it
        /// along with any other selected items.
        /// </summary>
        private void OpenUOMPopup(Button btn)
        {
            UnitsOfMeasurePopup uomPopup = new UnitsOfMeasurePopup();

            foreach (var item in ItemList.GetSelected())
            {
                ProcessFieldInfo?.Invoke(item);
            }

            uomPopup.SetCurrenciesAndMeasures(ItemList.GetSelected().ToList());
            ShowPopup(uomPopup, btn);

        }

        private void OpenEMPopup(Button btn)
        {
            EvaluationMeasuresPopup evaluationMeasuresPopup = new EvaluationMeasuresPopup();

            foreach (var item in ItemList.GetSelected())
            {
                ProcessFieldInfo?.Invoke(item);
            }

            evaluationMeasuresPopup.SetEvaluationMeasures(ItemList.GetSelected().ToList());

            // The EM popup passes staysOpen as true, while the UOM popup uses the default of false
            // and closes when the user clicks outside it.
            ShowPopup(evaluationMeasuresPopup, btn, true);
        }

        private void ShowPopup(UserControl control, FrameworkElement caller, bool staysOpen = false)
        {
            // Only one popup can be open at a time. A request made while runningPopup is set is
            // ignored until Closed or ClosePopup clears it.
            if (runningPopup == null)
            {
                var popUp = new Popup()
                {
                    Child = control,
                    PlacementTarget = caller,
                    Placement = PlacementMode.Bottom,
                    StaysOpen = staysOpen,
                    AllowsTransparency = true
                };

                popUp.Closed += Popup_Closed;
                popUp.KeyDown += Popup_KeyDown;

                //Show the popup.
                popUp.IsOpen = true;
                runningPopup = popUp;
            }
        }

        private void ClosePopup()
        {
            if (runningPopup != null)
            {
                runningPopup.IsOpen = false;
            }

            // The reference is cleared here as well as in Popup_Closed, so the next ShowPopup
            // works even if Closed does not fire.
            runningPopup = null;
        }

        #endregion

        #region Helpers

        private object GetObjectFromDataPoint(Point point)
        {
            // Hit testing returns the innermost visual under the point, which is usually a child
            // of an item container rather than the container itself.
            UIElement element = lbItemPanel.InputHitTest(point) as UIElement;

            if (element != null)
            {
                object data = DependencyProperty.UnsetValue;

                // The loop walks up the visual tree from that element until the list box's
                // generator recognises an item container and returns its data item. If the walk
                // reaches the list box itself, no item lies under the point and null is returned.
                while (data == DependencyProperty.UnsetValue)
                {
                    data = lbItemPanel.ItemContainerGenerator.ItemFromContainer(element);

                    if (data == DependencyProperty.UnsetValue)
                    {
                        element = VisualTreeHelper.GetParent(element) as UIElement;
                    }

                    if (element == lbItemPanel)
                    {
                        return null;
                    }
                }

                if (data != DependencyProperty.UnsetValue)
                {
                    return data;
                }

            }

            return null;
        }

        #endregion
    }
}
