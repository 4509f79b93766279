/*
 * One-child node whose single Parameters slot is exposed as ChildNode and starts null.
 */
namespace JaltaZa.Implementation.ForwardCurves
{
    public class ShortNodeUnary : ShortNode
    {
        public ShortNodeUnary()
        {
            Parameters = new IShortNode[1];
        }

        public IShortNode ChildNode { get { return Parameters[0]; } set { Parameters[0] = value; } }
    }
}
