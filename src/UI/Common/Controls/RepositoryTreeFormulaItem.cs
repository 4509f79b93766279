/*
 * Represents a formula leaf in the repository tree, bound to a FormulaItem whose description it
 * shows and edits, and takes part in the parent folder's check-state propagation.
 */
using System;
using UI.Common.Data;
using UI.Common.Data.Interfaces;

namespace UI.Common.Controls {
    public class RepositoryTreeFormulaItem : RepositoryTreeBaseItem {
        private bool? myIsChecked = null;

        public FormulaItem BoundItem { get; protected set; }

        public override string Text {
            get {
                // An empty or null description falls back to the formula definition for display.
                if (!String.IsNullOrEmpty(base.Text))
                    return base.Text;

                return this.FormulaDefinition;
            }

            set {
                // Only a description that differs gets replaced. When the bound
                // description is null, the new value is stored as its description.
                if (BoundItem.Description != value) {
                    base.Text = value;
                    BoundItem.Description = value;
                }
            }
        }

        public string FormulaDefinition => BoundItem.Definition;

        public RepositoryTreeFormulaItem(FormulaItem formulaItem, RepositoryTreeFolderItem parent) {
            BoundItem = formulaItem;
            this.myText = formulaItem.Description;

            // The parent must be non-null, as its read-only flag is inherited; IsChecked is set
            // before Parent so construction does not make the parent re-verify.
            this.IsReadOnly = parent.IsReadOnly;
            this.IsChecked = false;
            this.Parent = parent;
        }

        public override bool? IsChecked {
            get => this.myIsChecked;
            set => SetIsChecked(value, false, true);
        }

        /// <summary>
        /// A leaf has no children, so there is nothing to recompute.
        /// </summary>
        public override void VerifyCheckState() {
        }

        public override void SetIsChecked(bool? value, bool updateChildren, bool updateParent) {
            // A leaf has no indeterminate state, so null is stored as false.
            if (value == null) {
                value = false;
            }
            if (value == this.myIsChecked)
                return;

            this.myIsChecked = value;

            if (updateParent && Parent != null) {
                Parent.VerifyCheckState();
            }

            FireCheckedChanged(this.myIsChecked);
            this.FirePropertyChanged("IsChecked");
        }
    }
}
