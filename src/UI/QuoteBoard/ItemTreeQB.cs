using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using UI.QuoteBoard.Model;

namespace UI.QuoteBoard
{
    /// <summary>
    /// The underlying tree of the symbol filter: a check box per node, narrowed by SearchAndRedraw
    /// to the nodes whose name holds the search text (with their folders).
    /// </summary>
    public class ItemTreeQB : UserControl
    {
        private readonly TreeView treeView = new TreeView();
        private ItemDataQB root;
        private string searchText = string.Empty;
        private bool isExpanded;

        public ItemTreeQB()
        {
            Content = treeView;
        }

        /// <summary>Raised after a check box is clicked, so the owner can take the keyboard focus back.</summary>
        public event Action GetFocus;

        public bool IsExpanded
        {
            get { return isExpanded; }
            set { isExpanded = value; Redraw(); }
        }

        /// <summary>Shows the tree with the instruments of symbolIDs and the folders or names of symbols checked.</summary>
        public void Init(List<int> symbolIDs, List<string> symbols, ItemDataQB tree)
        {
            root = tree;
            searchText = string.Empty;
            if (root != null)
            {
                root.Initialize();
                Check(root, symbolIDs ?? new List<int>(), symbols ?? new List<string>());
            }
            Dispatcher.Invoke(Redraw);
        }

        public void ResetAndRedraw()
        {
            if (root != null)
                root.IsChecked = false;
            searchText = string.Empty;
            Redraw();
        }

        public void SearchAndRedraw(string text)
        {
            searchText = (text ?? string.Empty).Trim();
            Redraw();
        }

        /// <summary>
        /// The checked selection: a fully checked folder as its path, other checked instruments by
        /// upper-case name; with expandFolders every checked instrument by name.
        /// </summary>
        public List<string> GetSelected(bool expandFolders)
        {
            var result = new List<string>();
            if (root != null)
            {
                foreach (ItemDataQB child in root.Children)
                    Collect(child, expandFolders, result);
            }
            return result;
        }

        private static void Collect(ItemDataQB node, bool expandFolders, List<string> result)
        {
            if (node.UnderlyingID != null)
            {
                if (node.IsChecked == true)
                    result.Add(node.Name.ToUpper());
                return;
            }
            if (node.IsChecked == true && !expandFolders)
            {
                result.Add(node.GetFolderPath());
                return;
            }
            if (node.IsChecked != false)
            {
                foreach (ItemDataQB child in node.Children)
                    Collect(child, expandFolders, result);
            }
        }

        private static void Check(ItemDataQB node, List<int> symbolIDs, List<string> symbols)
        {
            foreach (ItemDataQB child in node.Children)
            {
                if (child.UnderlyingID != null)
                {
                    if (symbolIDs.Contains(child.UnderlyingID.Value))
                        child.IsChecked = true;
                }
                else if (symbols.Contains(child.GetFolderPath()))
                {
                    child.IsChecked = true;
                }
                else
                {
                    Check(child, symbolIDs, symbols);
                }
            }
        }

        private void Redraw()
        {
            treeView.Items.Clear();
            if (root == null)
                return;
            foreach (ItemDataQB child in root.Children)
            {
                TreeViewItem item = Build(child);
                if (item != null)
                    treeView.Items.Add(item);
            }
        }

        private TreeViewItem Build(ItemDataQB node)
        {
            var children = node.Children.Select(Build).Where(i => i != null).ToList();
            bool matches = searchText.Length == 0 || (node.Name ?? string.Empty).IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0;
            if (!matches && children.Count == 0)
                return null;

            var box = new CheckBox { Content = node.Name, IsThreeState = node.UnderlyingID == null };
            box.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(ItemDataQB.IsChecked)) { Source = node, Mode = BindingMode.TwoWay });
            box.Click += (s, e) => GetFocus?.Invoke();

            var item = new TreeViewItem { Header = box, IsExpanded = isExpanded || node.IsInitiallySelected };
            foreach (TreeViewItem child in children)
                item.Items.Add(child);
            return item;
        }
    }
}
