/*
 * Logical exclusive-or node: true when exactly one operand is true.
 */
namespace CU.Core.Exp
{
	class ExpXorNode : ExpLogicalBaseP2
	{
		public ExpXorNode(IExpValue v1,IExpValue v2) : base(v1,v2) {}

		protected override bool calculate(bool b1, bool b2) { return (b1 ^ b2); }
	}
}
