/*
 * Abstract base for nodes with three operands. It keeps them in a three-slot Parameters array and
 * exposes each slot as First, Second or ThirdNode.
 */
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public abstract class ExpNodeTernary : ExpNode
    {
        /// <summary>
        /// The public constructor chains here so that the array exists before the property setters
        /// write into slots 0 to 2.
        /// </summary>
        private ExpNodeTernary() => this.Parameters = new ExpNode[3];

        public ExpNodeTernary(IExpNode firstNode, IExpNode secondNode, IExpNode thirdNode) : this()
        {
            FirstNode = firstNode;
            SecondNode = secondNode;
            ThirdNode = thirdNode;
        }

        /// <summary>
        /// Writes go through SetParameter with the slot index rather than assigning the array
        /// directly.
        /// </summary>
        public virtual IExpNode FirstNode { get => Parameters[0]; protected set => SetParameter(value, 0); }
        public virtual IExpNode SecondNode { get => Parameters[1]; protected set => SetParameter(value, 1); }
        public virtual IExpNode ThirdNode { get => Parameters[2]; protected set => SetParameter(value, 2); }
    }
}
