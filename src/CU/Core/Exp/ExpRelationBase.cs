/*
 * Shared base for the comparison nodes; its Calculate override simply defers to ExpNodeBaseP2.
 */
namespace CU.Core.Exp
{
	class ExpRelationBase : ExpNodeBaseP2
	{
		public ExpRelationBase(IExpValue v1, IExpValue v2) : base(v1, v2) { }

		private static double toDouble(bool flag) { return flag ? 1 : 0; }

		protected override object Calculate()
		{
			return base.Calculate();
		}
	}
}
