/*
 * A one-child node: the constructor gives the inherited Parameters a single slot, which ChildNode
 * reads and writes at index 0; it starts null.
 */
namespace UI.Common.Data
{
    public class ShortNodeUnary : ShortNode
    {
        public ShortNodeUnary()
        {
            Parameters = new Interfaces.IShortNode[1];
        }

        public Interfaces.IShortNode ChildNode 
        {
            get
            {
                return Parameters[0];
            }
            set
            {
                Parameters[0] = value;
            }
        } 
    }
}
