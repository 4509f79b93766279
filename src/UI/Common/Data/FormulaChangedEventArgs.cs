/*
 * Event data that names the formula definition that changed.
 */
namespace UI.Common.Data
{
    public class FormulaChangedEventArgs
    {
        public FormulaChangedEventArgs(FormulaDefinition formula)
        {
            Formula = formula;
        }

        public FormulaDefinition Formula { get; set; }
    }
}
