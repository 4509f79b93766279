/*
 * Lets the user switch the evaluation flavor of a set of items and renames each item to match.
 * SetEvaluationMeasures must run first: it takes the first non-empty EvalFlavor among the items,
 * hands it to EvaluationMeasuresViewModel and keeps the list. On OK, SetResult asks the view model
 * for the new flavor and rewrites every stored item's Name and EvalFlavor in place. Cancel only
 * closes the popup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using UI.Common.Data;
using UI.Common.ViewModel;

namespace UI.Common.Controls
{
    /// <summary>
    /// Interaction logic for EvaluationMeasuresPopup.xaml
    /// </summary>
    public partial class EvaluationMeasuresPopup : UserControl
    {
        public EvaluationMeasuresViewModel EvaluationMeasuresViewModel { get; } = new EvaluationMeasuresViewModel();

        /// <summary>
        /// Set only by SetEvaluationMeasures and read by SetResult; the same item objects are
        /// edited, so the caller sees the renames.
        /// </summary>
        private List<ItemViewModel> selectedItems;

        public EvaluationMeasuresPopup()
        {
            InitializeComponent();
            DataContext = this;
        }

        public void SetEvaluationMeasures(List<ItemViewModel> selectedItems)
        {
            string evalFlavor = null;
            foreach (var item in selectedItems)
            {
                if (!string.IsNullOrEmpty(item.EvalFlavor))
                {
                    evalFlavor = item.EvalFlavor;
                    break;
                }
            }
            EvaluationMeasuresViewModel.SetEvalFlavor(evalFlavor);
            EvaluationMeasuresViewModel.InitControls(evalFlavor);
            this.selectedItems = selectedItems;
        }

        private void SetResult()
        {
            string newEvalFlavor = EvaluationMeasuresViewModel.GetNewEvaluationFlavor();
            foreach (var item in selectedItems)
            {
                string name = item.Name;
                string oldEvalFlavor = item.EvalFlavor;
                // "Close" is stripped so the flavor suffix sits at the end of the name, then
                // appended again to every name: "Sales X Close" going from flavor "X" to "AE"
                // becomes "Sales", then "Sales Close".
                name = RemoveEnding(name, "Close");
                name = GetNewItemName(name, oldEvalFlavor, newEvalFlavor);
                name = AddEnding(name, "Close");
                item.Name = name;
                item.EvalFlavor = newEvalFlavor;
            }
        }

        /// <summary>
        /// "AE" and "MC" put no suffix on the name: moving onto one of them strips the old suffix,
        /// and moving between the two leaves the name unchanged.
        /// </summary>
        private string GetNewItemName(string itemName, string oldEvalFlavor, string newEvalFlavor)
        {
            if (IsDefaultEvalutionField(newEvalFlavor) && !IsDefaultEvalutionField(oldEvalFlavor))
            {
                itemName = RemoveEnding(itemName, oldEvalFlavor);
            }
            else if (!IsDefaultEvalutionField(newEvalFlavor) && IsDefaultEvalutionField(oldEvalFlavor))
            {
                // From "AE", a flavor that is not snapshot-only adds only its part after the first
                // word; from "MC", or toward a snapshot-only flavor, the whole flavor is added.
                bool newIsOnlySnapFlavor = EvaluationMeasuresViewModel.IsOnlySnapshotFlavor(newEvalFlavor);
                if (oldEvalFlavor == "AE" && !newIsOnlySnapFlavor)
                {
                    itemName = AddEnding(itemName, GetSnapFrom(newEvalFlavor));
                }
                else if ((oldEvalFlavor == "MC")
                    || (oldEvalFlavor == "AE" && newIsOnlySnapFlavor))
                {
                    itemName = AddEnding(itemName, newEvalFlavor);
                }
            }
            else if (!IsDefaultEvalutionField(newEvalFlavor) && !IsDefaultEvalutionField(oldEvalFlavor))
            {
                bool oldIsOnlySnapFlavor = EvaluationMeasuresViewModel.IsOnlySnapshotFlavor(oldEvalFlavor);
                bool newIsOnlySnapFlavor = EvaluationMeasuresViewModel.IsOnlySnapshotFlavor(newEvalFlavor);
                // With equal snapshot-only states the whole old flavor is swapped for the whole
                // new one; otherwise the side that is not snapshot-only goes through GetSnapFrom.
                if (oldIsOnlySnapFlavor == newIsOnlySnapFlavor)
                {
                    itemName = RemoveEnding(itemName, oldEvalFlavor);
                    itemName = AddEnding(itemName, newEvalFlavor);
                }
                else if (oldIsOnlySnapFlavor && !newIsOnlySnapFlavor)
                {
                    itemName = RemoveEnding(itemName, oldEvalFlavor);
                    itemName = AddEnding(itemName, GetSnapFrom(newEvalFlavor));
                }
                else
                {
                    itemName = RemoveEnding(itemName, GetSnapFrom(oldEvalFlavor));
                    itemName = AddEnding(itemName, newEvalFlavor);
                }
            }
            return itemName;
        }

        private bool IsDefaultEvalutionField(string evalFlavor)
        {
            if (evalFlavor == "AE" || evalFlavor == "MC")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Drops the first space-separated word: "A B C" gives "B C", and a single word gives an
        /// empty string.
        /// </summary>
        private string GetSnapFrom(string evalFlavor)
        {
            var splitted = evalFlavor.Split(' ');
            return string.Join(" ", splitted.Skip(1));
        }

        /// <summary>
        /// After the cut, surrounding spaces are trimmed, so "Sales Close" minus "Close" gives
        /// "Sales".
        /// </summary>
        private string RemoveEnding(string text, string ending)
        {
            if (text == null || ending == null || !text.EndsWith(ending))
            {
                return text;
            }
            return text.Substring(0, text.Length - ending.Length).Trim(' ');
        }

        private string AddEnding(string text, string ending)
        {
            if (text == null || ending == null)
            {
                return text;
            }
            return text + " " + ending;
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            SetResult();
            ClosePopup();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            ClosePopup();
        }

        /// <summary>
        /// Requires the control's direct Parent to be a Popup.
        /// </summary>
        private void ClosePopup()
        {
            (this.Parent as Popup).IsOpen = false;
        }
    }
}
