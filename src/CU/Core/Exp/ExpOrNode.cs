/*
 * Logical OR node; both operands are already evaluated, so it does not short-circuit.
 */
namespace CU.Core.Exp
{
	class ExpOrNode : ExpLogicalBaseP2
	{
		public ExpOrNode(IExpValue v1,IExpValue v2) : base(v1,v2) {}

		protected override bool calculate(bool b1, bool b2) { return (b1 | b2); }
	}
}
