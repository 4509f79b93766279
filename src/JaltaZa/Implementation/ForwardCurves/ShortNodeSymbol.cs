/*
 * Named node with a Member. Column gives a ShortNodeColumn member's Name and null otherwise. Name
 * is virtual so ShortNodeForwardCurve can parse it on assignment.
 */
namespace JaltaZa.Implementation.ForwardCurves
{
    public class ShortNodeSymbol : ShortNode, IShortNodeWithMember
    {
        public virtual string Name { get; set; }

        public string Column
        {
            get
            {
                if (Member is ShortNodeColumn)
                    return (Member as ShortNodeColumn).Name;

                return null;
            }
        }

        public IShortNode Member { get; set; }
    }
}
