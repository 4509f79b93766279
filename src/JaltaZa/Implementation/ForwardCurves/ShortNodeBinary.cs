/*
 * Two-child node with a fixed two-slot Parameters array: LeftNode is slot 0, RightNode is slot 1,
 * and both start null.
 */
namespace JaltaZa.Implementation.ForwardCurves
{
    public class ShortNodeBinary : ShortNode
    {
        public ShortNodeBinary()
        {
            Parameters = new IShortNode[2];
        }

        public IShortNode LeftNode { get { return Parameters[0]; } set { Parameters[0] = value; } }

        public IShortNode RightNode { get { return Parameters[1]; } set { Parameters[1] = value; } }
    }
}
