using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    /// <summary>
    /// Represents a node that includes three child nodes, 
    /// </summary>
    public abstract class ExpNodeTernary : ExpNode
    {
        private ExpNodeTernary()
        {
            // The parameter array is fixed at three slots; FirstNode, SecondNode and ThirdNode map
            // to indexes 0, 1 and 2.
            this.Parameters = new IExpNode[3];
        }

        /// <summary>
        /// Children are set through SetParameter in order, so slot 0 is assigned before slots 1 and
        /// 2.
        /// </summary>
        public ExpNodeTernary(IExpNode firstNode, IExpNode secondNode, IExpNode thirdNode)
            : this()
        {
            FirstNode = firstNode;
            SecondNode = secondNode;
            ThirdNode = thirdNode;
        }

        /// <summary>
        /// Gets the first child node.
        /// </summary>
        public virtual IExpNode FirstNode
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

        /// <summary>
        /// Gets the second child node.
        /// </summary>
        public virtual IExpNode SecondNode
        {
            get
            {
                return this.Parameters[1];
            }
            protected set
            {
                SetParameter(value, 1);
            }
        }

        /// <summary>
        /// Gets the third child node.
        /// </summary>
        public virtual IExpNode ThirdNode
        {
            get
            {
                return this.Parameters[2];
            }
            protected set
            {
                SetParameter(value, 2);
            }
        }
    }
}
