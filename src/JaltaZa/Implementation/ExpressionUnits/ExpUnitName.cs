/*
 * Leaf unit for a single name or literal token; the parser copies the token's Value into Name.
 */
using System.Diagnostics;

namespace JaltaZa.Implementation.ExpressionUnits
{
    [DebuggerDisplay("{Definition}")]
    public class ExpUnitName : ExpUnit
    {
        public string Name { get; set; }

        public override ExpUnit GetExactFormulaAtPosition(int position)
        {
            return this;
        }
    }
}
