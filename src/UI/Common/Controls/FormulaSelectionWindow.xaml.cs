/*
 * Hosts a formula picker dialog built from a selection control and a filter text box. The filter
 * box gets initial focus, and filter requests and cancels are passed on to the selection control.
 * The dialog closes with DialogResult true on a row double click, on Return outside the filter
 * box, or on OK. Callers supply repositories and an optional type filter before showing it and
 * read SelectedFormula after it closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using UI.Common.Data;
using UI.Common.Data.EventArgs;
using UI.Common.Data.Interfaces;

namespace UI.Common.Controls {
    public partial class FormulaSelectionWindow : Window {

        public FormulaSelectionWindow() {
            InitializeComponent();

            this.filterTextControl.Focus();

            // Besides Focus(), the filter box is recorded as the focused element of this window's
            // focus scope, so it regains keyboard focus whenever the window is activated.
            System.Windows.Input.FocusManager.SetFocusedElement(this, this.filterTextControl);

            this.formulaSelectionControl.RowDoubleClick += new RowDoubleClickEventHandler(formulaSelectionControl_RowDoubleClick);
            this.formulaSelectionControl.SelectedItemChanged += this.formulaSelectionControl_SelectedItemChanged;

            // OK is enabled only for a FormulaItem, so a selected folder or other repository item
            // leaves it disabled; the SelectedItemChanged handler keeps this in step afterwards.
            this.btnOK.IsEnabled = this.formulaSelectionControl.SelectedItem is FormulaItem;
        }

        private void formulaSelectionControl_SelectedItemChanged(object sender, RepositoryItem selectedItem) {
            this.btnOK.IsEnabled = selectedItem is FormulaItem;
        }

        public void SetRepositories(IEnumerable<IRepository> repositories) {
            this.formulaSelectionControl.SetRepositories(repositories);
        }

        public void SetFormulaTypeFilter(IEnumerable<string> filter) {
            this.formulaSelectionControl.SetFormulaTypeFilter(filter);
        }

        private void formulaSelectionControl_RowDoubleClick(object sender, RowDoubleClickEventArgs e) {
            if (this.SelectedFormula != null) {
                // The handler unsubscribes and sets DialogResult only once; in WPF, setting
                // DialogResult on a modal window closes it, so a further double click before
                // closing cannot set it again.
                if (!DialogResult.HasValue) {
                    this.formulaSelectionControl.RowDoubleClick -= new RowDoubleClickEventHandler(formulaSelectionControl_RowDoubleClick);
                    DialogResult = true;
                }
            }
        }

        public FormulaItem SelectedFormula => this.formulaSelectionControl.SelectedFormula;

        private void filterTextControl_FilterClicked(FilterTextControl sender, string filter) {
            Filter(filter);
        }

        private void Filter(string filter) {
            this.formulaSelectionControl.SetFilter(filter);
        }

        private void filterTextControl_FilterCanceled(FilterTextControl sender) {
            this.formulaSelectionControl.CancelFilter();
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            IInputElement focusedControl = System.Windows.Input.FocusManager.GetFocusedElement(this);

            if (e.Key == System.Windows.Input.Key.Return) {
                // Return inside the filter box runs the filter instead of closing. Return anywhere
                // else accepts the dialog while a formula is selected.
                if (focusedControl != null && focusedControl.Equals(this.filterTextControl.tbFilter)) {
                    this.filterTextControl.DoFilter();
                    e.Handled = true;
                }
                else {
                    if (this.SelectedFormula != null) {
                        DialogResult = true;
                    }
                    // Return is marked handled even when nothing is selected, so it does not reach
                    // other controls.
                    e.Handled = true;
                }
            }
            else if (e.Key == System.Windows.Input.Key.Escape) {
                // Escape is handled only in the filter box, where it cancels the filter; elsewhere
                // it stays unhandled and keeps routing.
                if (focusedControl != null && focusedControl.Equals(this.filterTextControl.tbFilter)) {
                    this.filterTextControl.CancelFilter();
                    e.Handled = true;
                }
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e) {
            DialogResult = true;
        }
    }
}
