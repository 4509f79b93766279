/*
 * Column gives Member's Name when Member is a ShortNodeColumn, otherwise null; Name is virtual.
 */
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public class ShortNodeSymbol : ShortNode, IShortNodeWithMember
    {
        public virtual string Name { get; set; }

        public string Column =>
            (Member as ShortNodeColumn)?.Name;

        public IShortNode Member { get; set; }
    }
}
