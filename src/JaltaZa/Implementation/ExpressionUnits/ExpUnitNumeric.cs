/*
 * Leaf unit for one numeric token, exposing that token's value.
 */
using JaltaZa.Implementation.ExpressionTokens;
using JaltaZa.Interfaces;
using System.Diagnostics;
using System.Linq;

namespace JaltaZa.Implementation.ExpressionUnits
{
    [DebuggerDisplay("{Definition}")]
    public class ExpUnitNumeric : ExpUnit
    {
        public override ExpUnit GetExactFormulaAtPosition(int position)
        {
            return this;
        }

        /// <summary>
        /// Requires the first token to be an ExpTokenNumeric; any other type makes the cast yield
        /// null and the access throw.
        /// </summary>
        public object Value { get { return (Tokens.First() as ExpTokenNumeric).Value; } }
    }
}
