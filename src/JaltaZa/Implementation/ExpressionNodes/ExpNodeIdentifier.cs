/*
 * Node whose recalculation does nothing, leaving its Value and flags as they are.
 */
using JaltaZa.Implementation.Values;
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public class ExpNodeIdentifier : ExpNode
    {
        public override void CalculateValue()
        {
        }
    }
}
