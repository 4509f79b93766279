using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    /// <summary>
    /// Represents a node that includes one child node, 
    /// e.g an operator - $A1, not operator - !true
    /// </summary>
    public abstract class ExpNodeUnary : ExpNode
    {
        private ExpNodeUnary()
        {
            // The parameter array has exactly one slot, which ChildNode reads and writes at index
            // 0.
            this.Parameters = new IExpNode[1];
        }

        public ExpNodeUnary(IExpNode childNode)
            : this()
        {
            ChildNode = childNode;
        }

        /// <summary>
        /// Gets the value calculation operator.
        /// </summary>
        public virtual IExpNode ChildNode
        {
            get
            {
                return this.Parameters[0];
            }
            protected set
            {
                SetParameter(value, 0);
            }
        }
    }
}
