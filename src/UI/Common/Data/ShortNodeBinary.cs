/*
 * Two-operand node whose LeftNode and RightNode read and write Parameters[0] and Parameters[1].
 * The constructor replaces the empty base array with two slots, both null until set, so the
 * recursive walks in ShortNodeAnalyzer see the operands as ordinary parameters.
 */
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public class ShortNodeBinary : ShortNode
    {
        public ShortNodeBinary()
        {
            this.Parameters = new IShortNode[2];
        }

        public IShortNode LeftNode
        {
            get
            {
                return this.Parameters[0];
            }
            set
            {
                this.Parameters[0] = value;
            }
        }
        public IShortNode RightNode
        {
            get
            {
                return this.Parameters[1];
            }
            set
            {
                this.Parameters[1] = value;
            }
        }
    }
}
