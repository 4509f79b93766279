/*
 * Two-operand node dividing numbers; dividing by zero gives Infinity or NaN.
 */
namespace CU.Core.Exp
{
	class ExpDivNode : ExpNodeBaseP2
	{
		public ExpDivNode(IExpValue v1,IExpValue v2) : base(v1,v2) {}

		protected override object calculate(double d1, double d2) { return d1 / d2; }
	}
}
