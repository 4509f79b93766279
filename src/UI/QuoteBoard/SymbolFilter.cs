/*
 * Shows a modal window where the user searches a tree of symbols and picks which ones to filter
 * on. The tree can be created empty, showing a progress indicator, and filled later through
 * SetFilterTree. On OK, the selected symbols go to the ApplyFilter callback, but only when there
 * are no more than 1000 of them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using UI.Common.Helpers;
using UI.QuoteBoard.Model;

namespace UI.QuoteBoard
{
    /// <summary>
    /// Interaction logic for symbols filter window
    /// </summary>
    public partial class SymbolFilter : Window
    {
        public delegate void SetFilterDelegate(ItemDataQB treeData);
        public delegate void ApplyFilterDelegate(List<string> symbols);

        public SetFilterDelegate SetFilter;
        public ApplyFilterDelegate ApplyFilter;

        private const int SELECTION_LIMIT = 1000;
        private const string SELECTION_LIMIT_MSG = "You selected too many symbols. Please change your selection.";

        public SymbolFilter(List<int> symbolIDs, List<string> symbols, ItemDataQB treeData)
        {
            InitializeComponent();
            itemTree.GetFocus += ItemTree_GetFocus;
            itemTree.Init(symbolIDs, symbols, treeData);
            // With no tree data, the search and reset controls are hidden and the progress
            // indicator is shown until SetFilterTree supplies data.
            DisplayCircularProgressBar(treeData == null);
            ItemTree_GetFocus();
        }

        public void SetFilterTree(ItemDataQB treeData, bool displayCircularProgressBar)
        {
            // Dispatcher.Invoke lets a non-UI thread call this; the tree is re-initialised from
            // treeData alone, with empty id and symbol lists.
            this.Dispatcher.Invoke(() => { itemTree.Init(new List<int>(), new List<string>(), treeData); });

            this.Dispatcher.Invoke(() => { DisplayCircularProgressBar(displayCircularProgressBar); });
        }

        private void DisplayCircularProgressBar(bool display)
        {
            lSearch.Visibility = GUIHelper.BoolToVisibility(!display);
            bSearch.Visibility = GUIHelper.BoolToVisibility(!display);
            btnReset.Visibility = GUIHelper.BoolToVisibility(!display);
            spProgressBar.Visibility = GUIHelper.BoolToVisibility(display);
        }

        private void ItemTree_GetFocus()
        {
            dtbSearch.Focus();
        }

        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            itemTree.ResetAndRedraw();
            dtbSearch.Text = String.Empty;
            ItemTree_GetFocus();
        }

        private void DtbSearch_DelayedTextChanged(object sender, EventArgs e)
        {
            Mouse.OverrideCursor = Cursors.SizeWE;
            itemTree.SearchAndRedraw(dtbSearch.Text);
            // The tree expands only when the trimmed text is longer than two characters, so "ab"
            // leaves it collapsed and "abc" expands it.
            itemTree.IsExpanded = dtbSearch.Text.Trim().Length > 2;
            Mouse.OverrideCursor = null;
        }

        private void ItemTree_MouseLeftButtonDownUp(object sender, MouseButtonEventArgs e)
        {
            ItemTree_GetFocus();
        }

        #region Controls

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            List<string> selectedSymbols = itemTree.GetSelected(false);
            if (selectedSymbols.Count > SELECTION_LIMIT)
            {
                MessageBox.Show(SELECTION_LIMIT_MSG, "Selected Symbols", MessageBoxButton.OK, MessageBoxImage.Warning);
                // The window stays open so the user can narrow a selection of, for example, 1001
                // symbols.
                return;
            }

            // ApplyFilter is optional; without a subscriber, the dialog still closes with a true
            // result.
            ApplyFilter?.Invoke(selectedSymbols);
            DialogResult = true;
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        #endregion
    }
}
