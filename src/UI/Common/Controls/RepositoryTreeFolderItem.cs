/*
 * Represents a folder node in the repository tree, wrapping a DirectoryItem and holding child
 * folder and formula nodes. Text and IsExpanded changes are written through to the bound directory
 * item, and AllFormulaItemsRecursive collects the formula leaves depth first. The three-state
 * check box works with both children and parent: checking the folder pushes the value down, and
 * each change makes the parent recompute its own state from its children through VerifyCheckState.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UI.Common.Data;

namespace UI.Common.Controls {
    public class RepositoryTreeFolderItem : RepositoryTreeBaseItem {
        private readonly ObservableCollection<RepositoryTreeBaseItem> myRepositoryItems;
        public ObservableCollection<RepositoryTreeBaseItem> RepositoryItems => myRepositoryItems;

        public DirectoryItem BoundDirectoryItem { get; protected set; }

        private bool _isExpanded = false;

        public override string Text {
            get => base.Text;

            set {
                base.Text = value;

                BoundDirectoryItem.Definition = value;
            }
        }

        public string Tooltip {
            get; set;
        }

        public bool IsExpanded {
            get => _isExpanded;

            set {
                if (value != _isExpanded) {
                    _isExpanded = value;
                    FirePropertyChanged("IsExpanded");
                    if (BoundDirectoryItem != null)
                        BoundDirectoryItem.IsExpanded = _isExpanded;
                }
            }
        }

        public List<RepositoryTreeFormulaItem> AllFormulaItemsRecursive {
            get {
                List<RepositoryTreeFormulaItem> result = new List<RepositoryTreeFormulaItem>();

                foreach (RepositoryTreeBaseItem item in RepositoryItems) {
                    if (item is RepositoryTreeFormulaItem) {
                        result.Add(item as RepositoryTreeFormulaItem);
                    }
                    else if (item is RepositoryTreeFolderItem) {
                        RepositoryTreeFolderItem folderItem = item as RepositoryTreeFolderItem;

                        result.AddRange(folderItem.AllFormulaItemsRecursive);
                    }
                }

                return result;
            }
        }

        private RepositoryTreeFolderItem(DirectoryItem boundDirectoryItem) {
            this.myRepositoryItems = new ObservableCollection<RepositoryTreeBaseItem>();

            // Runs before Parent is assigned and while there are no children, so it only sets this
            // node's own state and raises the change events.
            this.IsChecked = false;
        }

        public RepositoryTreeFolderItem(DirectoryItem boundDirectoryItem, bool isReadonly, RepositoryTreeFolderItem parent) : this(boundDirectoryItem) {
            BoundDirectoryItem = boundDirectoryItem;

            this.myText = boundDirectoryItem.Definition;
            this.IsReadOnly = isReadonly;
            this.Parent = parent;

            // Copies the stored expansion back through the setter; the directory item is written
            // only when its value differs from the default false.
            IsExpanded = boundDirectoryItem.IsExpanded;
        }

        private bool? myIsChecked;

        public override bool? IsChecked {
            get => this.myIsChecked;
            set => SetIsChecked(value, true, true);
        }

        public override void SetIsChecked(bool? value, bool updateChildren, bool updateParent) {
            if (value == this.myIsChecked)
                return;

            this.myIsChecked = value;
            // A null (indeterminate) value is not pushed down; children are set with updateParent
            // false so none of them makes this folder re-verify while the loop runs.
            if (updateChildren && this.myIsChecked.HasValue) {
                foreach (RepositoryTreeBaseItem item in this.RepositoryItems) {
                    item.SetIsChecked(this.myIsChecked, true, false);
                }
            }

            if (updateParent && Parent != null) {
                Parent.VerifyCheckState();
            }

            FireCheckedChanged(this.myIsChecked);
            this.FirePropertyChanged("IsChecked");
        }

        public override void VerifyCheckState() {
            bool? state;

            state = null;
            // All children equal gives their shared value, and any difference gives null: children
            // true, true, false yield null. With no children the state is null.
            for (int i = 0; i < this.RepositoryItems.Count; i++) {
                bool? current = this.RepositoryItems[i].IsChecked;
                if (i == 0) {
                    state = current;
                }
                else if (state != current) {
                    state = null;
                    break;
                }
            }

            // updateChildren is false so the computed state does not overwrite the children; the
            // result then propagates further up.
            SetIsChecked(state, false, true);
        }
    }
}
