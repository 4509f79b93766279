/*
 * Leaf unit with no data of its own; it answers every position lookup with itself.
 */
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionUnits
{
    public class ExpUnitEnd : ExpUnit
    {
        public override ExpUnit GetExactFormulaAtPosition(int position)
        {
            return this;
        }
    }
}
