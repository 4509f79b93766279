/*
 * Unit for an argument or expression that has no tokens. It starts with an empty definition, so
 * length-based position checks can use it.
 */
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionUnits
{
    public class ExpUnitEmpty : ExpUnit
    {
        public ExpUnitEmpty()
        {
            Definition = string.Empty;
        }

        public override ExpUnit GetExactFormulaAtPosition(int position)
        {
            return this;
        }
    }
}
