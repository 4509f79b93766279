/*
 * Event data for an auto-complete value that has been committed, carrying the chosen token
 * together with the unit under the selection, the selected position and the whole formula; the
 * setters are protected, so values come from the constructor or a subclass.
 */
namespace UI.Common.Data
{
    public class AutoCompleteDataCommitedEventArgs
    {
        public AutoCompleteDataCommitedEventArgs(ExpTokenValue commitedValue, ExpUnit selectedUnit, int selectedPosition, ExpUnit formula)
        {
            DirectlySelectedUnit = selectedUnit;
            SelectedPosition = selectedPosition;
            Formula = formula;
            CommitedValue = commitedValue;
        }

        public ExpUnit DirectlySelectedUnit { get; protected set; }

        public int SelectedPosition { get; protected set; }

        public ExpUnit Formula { get; protected set; }

        public ExpTokenValue CommitedValue { get; protected set; }
    }
}
