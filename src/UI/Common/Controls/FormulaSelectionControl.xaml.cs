/*
 * Wraps a repository formula tree for pickers: it hands repositories and filters to the inner tree
 * and maps the tree's selected node to the repository item behind it. Selection changes and
 * double-clicks on a selected formula node are raised again as this control's own events, carrying
 * that item rather than the raw tree node.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UI.Common.Data;
using UI.Common.Data.EventArgs;
using UI.Common.Data.Interfaces;

namespace UI.Common.Controls
{
    public partial class FormulaSelectionControl : UserControl
    {
        #region Public Methods

        public FormulaSelectionControl()
        {
            InitializeComponent();
        }

        public void SetRepositories(IEnumerable<IRepository> repositories)
        {
            this.formulaTreeControl.SetRepositories(repositories);
        }

        public FormulaItem SelectedFormula
        {
            // Null when nothing is selected or when the selected item is not a FormulaItem, as the
            // as-cast gives null instead of throwing.
            get { return this.SelectedItem as FormulaItem; }
        }

        public RepositoryItem SelectedItem
        {
            get
            {
                // Folder nodes give their BoundDirectoryItem and formula nodes their BoundItem;
                // any other node type, or no selection, gives null.
                var item = this.formulaTreeControl.SelectedItem as RepositoryTreeBaseItem;

                if (item is RepositoryTreeFolderItem)
                {
                    return (item as RepositoryTreeFolderItem).BoundDirectoryItem;
                }

                if (item is RepositoryTreeFormulaItem)
                {
                    return (item as RepositoryTreeFormulaItem).BoundItem;
                }

                return null;
            }
        }

        private void OnTreeNodeDoubleClick(object sender, MouseButtonEventArgs mouseEvtArgs)
        {
            // Right-button double-clicks are ignored; null event args do not stop the handler.
            if (mouseEvtArgs != null && mouseEvtArgs.ChangedButton == MouseButton.Right)
            {
                return;
            }

            if (this.SelectedItem != null)
            {
                // Only a TreeViewItem whose header is a formula node goes on, so double-clicking a
                // folder raises nothing.
                if (!(sender is TreeViewItem item))
                {
                    return;
                }

                if (!(item.Header is RepositoryTreeFormulaItem))
                {
                    return;
                }

                // Requiring the clicked node to be selected ties the event to that node, so the
                // item read from SelectedItem belongs to the node that was double-clicked.
                if ((item.Header as RepositoryTreeFormulaItem).IsSelected)
                {
                    var evtArgs = new RowDoubleClickEventArgs(this.SelectedItem);
                    this.FireRowDoubleClick(this, evtArgs);
                }
            }
        }

        public event RowDoubleClickEventHandler RowDoubleClick;
        protected void FireRowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // With no subscribers this does nothing.
            this.RowDoubleClick?.Invoke(sender, e);
        }

        private void formulaTreeControl_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The tree's raw node values are dropped; listeners get the mapped RepositoryItem from
            // SelectedItem instead.
            this.FireSelectedItemChanged();
        }


        public event Action<object, RepositoryItem> SelectedItemChanged;
        protected void FireSelectedItemChanged()
        {
            this.SelectedItemChanged?.Invoke(this, this.SelectedItem);
        }

        public void CancelFilter()
        {
            this.formulaTreeControl.CancelFilter();
        }

        public void SetFilter(string filter)
        {
            // Filtering is done entirely by the inner tree, and CancelFilter undoes it there.
            this.formulaTreeControl.ApplyFilter(filter);
        }

        public void SetFormulaTypeFilter(IEnumerable<string> filter)
        {
            this.formulaTreeControl.SetFormulaTypeFilter(filter);
        }
        #endregion //Public Methods
    }
}
