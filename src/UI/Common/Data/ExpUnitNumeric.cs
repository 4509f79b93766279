/*
 * A leaf unit for a single numeric token.
 */
using System.Diagnostics;
using System.Linq;

namespace UI.Common.Data
{
	[DebuggerDisplay("{Definition}")]
	public class ExpUnitNumeric : ExpUnit
	{
		public override ExpUnit GetExactFormulaAtPosition(int position)
		{
			return this;
		}

		public object Value
		{
			get
			{
				// The parser builds this unit from exactly one ExpTokenNumeric, so the first token
				// holds the value.
				return (Tokens.First() as ExpTokenNumeric).Value;
			}
		}
	}
}
