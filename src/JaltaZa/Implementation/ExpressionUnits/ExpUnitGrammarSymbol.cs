/*
 * Leaf unit for a single grammar-symbol token, keeping the symbol type that ParseConstFormula
 * copies from that token.
 */
using JaltaZa.Implementation.ExpressionTokens;
using JaltaZa.Interfaces;
using System.Diagnostics;

namespace JaltaZa.Implementation.ExpressionUnits
{
    [DebuggerDisplay("{Definition}")]
    public class ExpUnitGrammarSymbol : ExpUnit
    {
        public override ExpUnit GetExactFormulaAtPosition(int position)
        {
            return this;
        }

        public GrammarSymbolType SymbolType { get; set; }
    }
}
