/*
 * A ShortNodeUnfinished subtype that also holds a reference to a parent node.
 */
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public class ShortNodeUnfinishedMember : ShortNodeUnfinished
    {
        public IShortNode ParentNode { get; set; }
    }
}
