/*
 * Base for two-operand nodes: it keeps the operands in the inherited Parameters array at slots 0
 * and 1 and exposes them as LeftNode and RightNode.
 */
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public abstract class ExpNodeBinary : ExpNode
    {
        /// <summary>
        /// This constructor is private, so every instance goes through the two-node constructor,
        /// which chains here first so that the array exists before SetParameter writes slots 0 and
        /// 1.
        /// </summary>
        private ExpNodeBinary()
            : base()
        {
            Parameters = new IExpNode[2];
        }

        public ExpNodeBinary(IExpNode leftNode, IExpNode rightNode)
            : this()
        {
            LeftNode = leftNode;
            RightNode = rightNode;
        }

        public virtual IExpNode LeftNode
        {
            get
            {
                return Parameters[0];
            }
            protected set
            {
                SetParameter(value, 0);
            }
        }

        public virtual IExpNode RightNode
        {
            get
            {
                return Parameters[1];
            }
            protected set
            {
                SetParameter(value, 1);
            }
        }
    }
}
