/*
 * Three-child node with a fixed three-slot Parameters array, exposed as FirstNode, SecondNode and
 * ThirdNode for slots 0 to 2; all slots start null.
 */
namespace JaltaZa.Implementation.ForwardCurves
{
    public class ShortNodeTernary : ShortNode
    {
        public ShortNodeTernary()
        {
            Parameters = new IShortNode[3];
        }

        public IShortNode FirstNode { get { return Parameters[0]; } set { Parameters[0] = value; } }

        public IShortNode SecondNode { get { return Parameters[1]; } set { Parameters[1] = value; } }

        public IShortNode ThirdNode { get { return Parameters[2]; } set { Parameters[2] = value; } }
    }
}
