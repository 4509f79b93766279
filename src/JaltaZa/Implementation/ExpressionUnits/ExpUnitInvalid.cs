/*
 * Leaf unit for text that could not be parsed. It can record the expected token type and position,
 * and a position lookup returns the unit itself.
 */
using JaltaZa.Implementation.ExpressionTokens;
using System.Diagnostics;

namespace JaltaZa.Implementation.ExpressionUnits
{
    [DebuggerDisplay("{Definition}")]
    public class ExpUnitInvalid : ExpUnit
    {
        public ExpUnitInvalid()
        {
        }

        public ExpTokenType ExpectedType { get; set; }

        public int ExpectedPosition { get; set; }

        public override ExpUnit GetExactFormulaAtPosition(int position)
        {
            return this;
        }
    }
}
