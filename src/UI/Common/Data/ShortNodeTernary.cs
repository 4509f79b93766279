/*
 * A three-child node: the constructor sizes the inherited Parameters to three slots, and
 * FirstNode, SecondNode and ThirdNode read and write slots 0, 1 and 2 directly.
 */
namespace UI.Common.Data
{
    public class ShortNodeTernary : ShortNode
    {
        public ShortNodeTernary()
        {
            // The accessors index this array, so it must exist before they are used, and all three
            // slots start null until assigned.
            Parameters = new Interfaces.IShortNode[3];
        }


        public Interfaces.IShortNode FirstNode 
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

        public Interfaces.IShortNode SecondNode 
        {
            get
            {
                return Parameters[1];
            }
            set 
            {
                Parameters[1] = value;
            }
        }

        public Interfaces.IShortNode ThirdNode 
        {
            get
            {
                return Parameters[2];
            }
            set
            {
                Parameters[2] = value;
            }
        }
    }
}
