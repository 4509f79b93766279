/*
 * A name unit for an unfinished token; lookups return itself.
 */
namespace UI.Common.Data
{
	public class ExpUnitUnfinished : ExpUnitName
	{
		public override ExpUnit GetExactFormulaAtPosition(int position)
		{
			return this;
		}
	}
}
