/*
 * Name unit for an unfinished token; the parser sets Name from its quote-trimmed text.
 */
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionUnits
{
    public class ExpUnitUnfinished : ExpUnitName
    {
        public override ExpUnit GetExactFormulaAtPosition(int position)
        {
            return this;
        }

    }
}
