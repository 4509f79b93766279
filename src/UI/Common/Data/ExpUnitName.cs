/*
 * A leaf unit holding the text of a name or literal token; lookups return itself.
 */
using System.Diagnostics;

namespace UI.Common.Data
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
