/*
 * Logical negation node that inverts its operand's converted bool value.
 */
namespace CU.Core.Exp
{
    internal class ExpNotNode : ExpLogicalBaseP1
    {
        public ExpNotNode(IExpValue v) : base(v)
        {
        }

        protected override bool calculate(bool b)
        {
            return !b;
        }
    }
}
