/*
 * Event data asking a handler to parse definition text; the handler sets Formula to the result and
 * marks IsHandled.
 */
namespace UI.Common.Data
{
    public class FormulaParsingNeededEventArgs
    {
        public FormulaParsingNeededEventArgs(string formulaDefinition)
        {
            FormulaDefinition = formulaDefinition;
        }

        public string FormulaDefinition { get; protected set; }

        public bool IsHandled { get; set; }

        public ExpUnit Formula { get; set; }
    }
}
