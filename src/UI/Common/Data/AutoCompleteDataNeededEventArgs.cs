/*
 * Event data asking for auto-complete suggestions, carrying the unit directly under the selection,
 * the selected position and the whole formula; the values are fixed by the constructor unless a
 * subclass sets them.
 */
namespace UI.Common.Data
{
    public class AutoCompleteDataNeededEventArgs
    {
        public AutoCompleteDataNeededEventArgs(ExpUnit selectedUnit, int selectedPosition, ExpUnit formula)
        {
            DirectlySelectedUnit = selectedUnit;
            SelectedPosition = selectedPosition;
            Formula = formula;
        }

        public ExpUnit DirectlySelectedUnit { get; protected set; }

        public int SelectedPosition { get; protected set; }

        public ExpUnit Formula { get; protected set; }
    }
}
