/*
 * Lets the user pick a price field name, either from a short fixed list in the simple view or from
 * a searchable tree of quote fields in the expanded view. The constructor clones and filters the
 * quote fields from the shared data service and binds the control to itself. Each way of choosing
 * (a list click, Enter in the tree, or a double-click on a tree item) sets Result, closes the
 * hosting Popup and then raises ItemSelected, so subscribers can read Result in their handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using UI.Common.Data;
using UI.Common.Services;

namespace UI.Common.Controls
{
    /// <summary>
    /// Interaction logic for PriceFieldSelector.xaml
    /// </summary>
    public partial class PriceFieldSelector : UserControl, INotifyPropertyChanged
    {
        public ObservableCollection<FieldTreeItem> AvailableFields
        {
            get => availableFields;
            set => SetField(ref availableFields, value);
        }

        public bool IsSimpleView
        {
            get => isSimpleView;
            set => SetField(ref isSimpleView, value);
        }

        public event EventHandler ItemSelected;

        public string Result { get; set; }

        /// <summary>
        /// Fixed names shown in the simple view list; a click in that list returns one of these
        /// strings as Result.
        /// </summary>
        private readonly List<string> priceFields = new List<string> { "Last", "Bid", "Ask", "Open", "High", "Low", "Recent", "Midpoint", "Market", "OldSet", "RecSet" };
        private readonly List<FieldTreeItem> quotePriceFields;
        private ObservableCollection<FieldTreeItem> availableFields;
        private bool isSimpleView;

        public PriceFieldSelector(double width)
        {
            InitializeComponent();
            DataContext = this;
            Width = width;
            IsSimpleView = true;

            var uiDataService = CommonUIDataService.Instance;
            var quotesFields = uiDataService.GetFields(FieldType.Quotes).ToList();

            // Filtering is applied to this cloned list, which then stays as the unsearched
            // baseline that every search starts again from.
            quotePriceFields = quotesFields.Select(qf => qf.Clone()).ToList();
            PriceFieldsService.FilterPriceFields(quotePriceFields);
            AvailableFields = new ObservableCollection<FieldTreeItem>(quotePriceFields);

            lbPriceFields.ItemsSource = priceFields;
        }

        /// <summary>
        /// A ListBox sender with a selection makes a choice. Any other sender switches to the
        /// expanded view instead: the control grows to 170 by 220, clears IsSimpleView and focuses
        /// the search box.
        /// </summary>
        private void LbPriceFields_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            var lb = sender as ListBox;
            if (lb != null)
            {
                if (lb.SelectedItem != null)
                {
                    Result = lb.SelectedItem.ToString();
                    ((Parent as Popup).IsOpen) = false;
                    ItemSelected?.Invoke(this, EventArgs.Empty);
                }
            }
            else
            {
                Width = 170;
                Height = 220;
                IsSimpleView = false;
                dtbFieldSearch.Focus();
            }
        }

        private void TvAvailableFields_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys other than Return on the tree stay unhandled, so normal tree navigation keeps
            // working.
            e.Handled = false;
            if (sender == tvAvailableFields && e.Key == Key.Return)
            {
                if (tvAvailableFields.SelectedItem is FieldTreeItem fieldTreeItem)
                {
                    Result = fieldTreeItem.DisplayName;
                    // An empty DisplayName neither closes the popup nor raises the event, although
                    // Result has already been overwritten.
                    if (!string.IsNullOrEmpty(Result))
                    {
                        ((Parent as Popup).IsOpen) = false;
                        ItemSelected?.Invoke(this, EventArgs.Empty);
                        e.Handled = true;
                    }
                }
            }
        }

        private void TvAvailableFields_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var treeViewItem = e.Source as TreeViewItem;
            var position = e.GetPosition(treeViewItem);
            // Only a double-click on the item that is already selected, more than 20 units right
            // of its left edge, counts as a choice.
            if (treeViewItem != null && treeViewItem.IsSelected && position.X > 20)
            {
                if (treeViewItem.Header is FieldTreeItem fieldTreeItem)
                {
                    Result = fieldTreeItem.DisplayName;
                    if (!string.IsNullOrEmpty(Result))
                    {
                        ((Parent as Popup).IsOpen) = false;
                        ItemSelected?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        private void DtbFieldSearch_DelayedTextChanged(object sender, EventArgs e)
        {
            Mouse.OverrideCursor = Cursors.SizeWE;

            IEnumerable<FieldTreeItem> quotesFields = quotePriceFields;
            // Non-empty text flattens the tree to the children of each top-level item. It keeps
            // names that contain the trimmed text, ignoring case, and keeps only the first of any
            // duplicate names. Whitespace-only text passes this check but trims to empty, which
            // every name contains, so it lists all children. Empty text restores the full tree.
            if (dtbFieldSearch.Text.Length > 0)
            {
                quotesFields = quotesFields.SelectMany(x => x.Children)
                                           .Where(x => x.DisplayName.ToLower().Contains(dtbFieldSearch.Text.Trim().ToLower()))
                                           .GroupBy(x => x.DisplayName)
                                           .Select(x => x.First());
            }

            AvailableFields = new ObservableCollection<FieldTreeItem>(quotesFields);

            Mouse.OverrideCursor = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // Assigns and notifies only when the value differs by default equality, so setting the
            // same value again raises no PropertyChanged.
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
