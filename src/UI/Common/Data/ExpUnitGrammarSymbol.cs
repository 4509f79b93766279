/*
 * A leaf unit for one grammar symbol token that records its symbol type; lookups return itself.
 */
using System.Diagnostics;

namespace UI.Common.Data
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
