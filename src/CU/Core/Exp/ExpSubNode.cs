/*
 * Two-operand node giving the first number minus the second.
 */
namespace CU.Core.Exp
{
	class ExpSubNode : ExpNodeBaseP2
	{
		public ExpSubNode(IExpValue v1,IExpValue v2) : base(v1,v2) {}

		protected override object calculate(double d1, double d2) { return d1 - d2; }
	}
}
