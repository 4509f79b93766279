/*
 * Comparison node giving true when the first number is strictly greater.
 */
namespace CU.Core.Exp
{
	class ExpGTNode : ExpRelationBase
	{
		public ExpGTNode(IExpValue v1,IExpValue v2) : base(v1,v2) {}

		protected override object calculate(double d1, double d2) { return d1 > d2; }
	}
}
