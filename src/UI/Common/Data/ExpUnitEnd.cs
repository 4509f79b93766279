/*
 * A leaf unit that answers any position lookup with itself.
 */
namespace UI.Common.Data
{
	public class ExpUnitEnd : ExpUnit
	{
		public override ExpUnit GetExactFormulaAtPosition(int position)
		{
			return this;
		}
	}
}
