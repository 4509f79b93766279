/*
 * Event data that names the formula definition found to be cyclic.
 */
namespace UI.Common.Data
{
    public class FormulaCyclicEventArgs
    {
        public FormulaCyclicEventArgs(FormulaDefinition formula)
        {
            Formula = formula;
        }

        public FormulaDefinition Formula { get; set; }
    }
}
