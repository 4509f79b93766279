/*
 * Base for two-operand nodes, which keep their operands in a two-slot Parameters array: slot 0 is
 * LeftNode and slot 1 is RightNode. The private constructor allocates the array first, so
 * SetParameter has a slot ready and subscribes to each operand's change events.
 */
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public abstract class ExpNodeBinary : ExpNode
    {
        private ExpNodeBinary()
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
