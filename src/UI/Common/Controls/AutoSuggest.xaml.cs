/*
 * Shows a popup of suggestions in three list boxes: search results, history and favorites. Their
 * data comes from static lists that every instance shares. Setting Filter narrows each box to the
 * items containing the text, and closes the popup when all three boxes are empty. Return or a
 * double-click on an item stores it in Result, raises ItemSelected and closes the popup. Left and
 * Right move between boxes, and Escape closes. On unload, focus goes back to the element given to
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace UI.Common.Controls
{
    /// <summary>
    /// Interaction logic for AutoSuggest.xaml
    /// </summary>
    public partial class AutoSuggest : UserControl
    {
        private readonly FrameworkElement fwkElement;

        /// <summary>
        /// Kept uppercase and trimmed, and items are uppercased before matching, so matching
        /// ignores case; " ab " becomes "AB" and matches "Cab".
        /// </summary>
        private string filter = string.Empty;
        /// <summary>
        /// Static, so these lists are shared by every instance; they must be assigned before
        /// SetLists or Filter, and FilterLists skips any list that is null.
        /// </summary>
        public static IList<string> SearchList = null;
        public static IList<string> HistoryList = null;
        public static IList<string> FavoritesList = null;

        public string Filter
        {
            set
            {
                filter = value.ToUpper().Trim();
                FilterLists();
            }
            get
            {
                return filter;
            }
        }

        public string Result { set; get; }

        public event EventHandler ItemSelected;

        /// <summary>
        /// Constructor
        /// </summary>
        public AutoSuggest(FrameworkElement fwkElem, double maxHeight = 300)
        {
            InitializeComponent();
            fwkElement = fwkElem;
            // A zero or negative height falls back to 300, so -5 gives 300.
            MaxHeight = maxHeight > 0 ? maxHeight : 300;
        }

        /// <summary>
        /// Set Lists
        /// </summary>
        public void SetLists()
        {
            // Binds the unfiltered lists; a later Filter set replaces these sources with filtered
            // copies.
            lbResults.ItemsSource = SearchList;
            lbHistory.ItemsSource = HistoryList;
            lbFavorites.ItemsSource = FavoritesList;
        }

        /// <summary>
        /// Filtra in base al filtro
        /// </summary>
        private void FilterLists()
        {
            if (SearchList != null)
            {
                // ToList makes a new list, so later changes to SearchList don't show until Filter
                // is set again.
                lbResults.ItemsSource = SearchList.Where(item => item.ToUpper().Contains(Filter)).ToList();
            }

            if (HistoryList != null)
            {
                lbHistory.ItemsSource = HistoryList.Where(item => item.ToUpper().Contains(Filter)).ToList();
            }

            if (FavoritesList != null)
            {
                lbFavorites.ItemsSource = FavoritesList.Where(item => item.ToUpper().Contains(Filter)).ToList();
            }

            // A null list leaves its box's earlier source bound, so that box's old items still
            // count here.
            if (lbResults.Items.Count == 0 &&
                lbHistory.Items.Count == 0 &&
                lbFavorites.Items.Count == 0)
            {
                ClosePopup();
            }
        }

        /// <summary>
        /// AutoSuggest_Unloaded
        /// </summary>
        private void AutoSuggest_Unloaded(object sender, RoutedEventArgs e)
        {
            // Puts keyboard focus back on the owning element so typing can go on after the popup
            // closes.
            if (fwkElement != null)
            {
                fwkElement.Focus();
            }
        }

        private void LbResults_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if ((sender is ListBox) &&
                (sender as ListBox).SelectedItem != null)
            {
                SelectResult((sender as ListBox).SelectedItem.ToString());
            }
            // Marked handled even when nothing is selected, so the double-click stops here.
            e.Handled = true;
        }

        private void LbResults_KeyDown(object sender, KeyEventArgs e)
        {
            if (sender is ListBox)
            {
                if (e.Key == Key.Return && (sender as ListBox).SelectedItem != null)
                {
                    SelectResult((sender as ListBox).SelectedItem.ToString());
                }
                else if (e.Key == Key.Left || e.Key == Key.Right)
                {
                    SelectNextListBox(sender as ListBox, e.Key);
                }
                else if (e.Key == Key.Escape)
                {
                    ClosePopup();
                }
            }
            // Every key is marked handled, whether or not a branch above acted on it.
            e.Handled = true;
        }

        /// <summary>
        /// SelectResult
        /// </summary>
        private void SelectResult(string result)
        {
            Result = result;
            // Raised before the popup closes, so handlers can read Result.
            ItemSelected?.Invoke(this, EventArgs.Empty);
            ClosePopup();
        }

        /// <summary>
        /// SelectNextListBox
        /// </summary>
        private void SelectNextListBox(ListBox lbCurrent, Key key)
        {
            // Repeats the caller's check, so any other key does nothing.
            if (key == Key.Left || key == Key.Right)
            {
                ListBox lbNext;
                // Right cycles Results, History, Favorites, then back to Results, and Left
                // reverses this; Left from Results wraps to Favorites.
                if (lbCurrent == lbResults)
                {
                    lbNext = key == Key.Left ? lbFavorites : lbHistory;
                }
                else if (lbCurrent == lbHistory)
                {
                    lbNext = key == Key.Left ? lbResults : lbFavorites;
                }
                else if (lbCurrent == lbFavorites)
                {
                    lbNext = key == Key.Left ? lbHistory : lbResults;
                }
                else
                {
                    return;
                }

                // Clears the selection in the box being left, so only one box shows a selection.
                lbCurrent.SelectedIndex = -1;
                lbNext.Focus();
                if (lbNext.Items.Count > 0)
                {
                    // Selects the first item and focuses its container; if no container exists
                    // yet, only the list box gets focus.
                    lbNext.SelectedIndex = 0;
                    (lbNext.ItemContainerGenerator.ContainerFromItem(lbNext.SelectedItem) as ListBoxItem)?.Focus();
                }
            }
        }

        /// <summary>
        /// ClosePopup
        /// </summary>
        private void ClosePopup()
        {
            (this.Parent as Popup).IsOpen = false;
        }
    }
}
