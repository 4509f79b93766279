/*
 * A named node with a Member; OutputField is Member's Name when Member is a ShortNodeColumn, else
 * null.
 */
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public class ShortNodeStudy : ShortNode, IShortNodeWithMember
    {
        public string Name { get; set; }

        public string OutputField =>
            (Member as ShortNodeColumn)?.Name;

        public IShortNode Member { get; set; }
    }
}
