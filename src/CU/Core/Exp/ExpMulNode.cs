/*
 * Two-operand node giving the product of two numbers.
 */
namespace CU.Core.Exp
{
	class ExpMulNode : ExpNodeBaseP2
	{
		public ExpMulNode(IExpValue v1,IExpValue v2) : base(v1,v2) {}

		protected override object calculate(double d1, double d2) { return d1 * d2; }
	}
}
