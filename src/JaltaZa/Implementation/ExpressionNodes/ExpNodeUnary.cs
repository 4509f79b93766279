/*
 * Abstract base for one-operand nodes, storing the single child in slot 0 of Parameters.
 */
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public abstract class ExpNodeUnary : ExpNode
    {
        /// <summary>
        /// The public constructor chains here so the one-slot array exists before ChildNode is set.
        /// </summary>
        private ExpNodeUnary() => this.Parameters = new IExpNode[1];

        public ExpNodeUnary(IExpNode childNode) : this()
        {
            ChildNode = childNode;
        }

        public virtual IExpNode ChildNode { get => Parameters[0]; protected set => SetParameter(value, 0); }
    }
}
