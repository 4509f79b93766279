/*
 * A leaf unit for input that failed to parse, carrying an expected token type and position;
 * lookups return itself.
 */
using System.Diagnostics;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
	[DebuggerDisplay("{Definition}")]
	public class ExpUnitInvalid : ExpUnit
	{
		public ExpTokenType ExpectedType { get; set; }
		public int ExpectedPosition { get; set; }

		public override ExpUnit GetExactFormulaAtPosition(int position)
		{
			return this;
		}
	}
}
