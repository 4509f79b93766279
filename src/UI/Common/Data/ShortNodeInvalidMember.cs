/*
 * A ShortNodeInvalid subtype that also keeps a reference to a parent node.
 */
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public class ShortNodeInvalidMember : ShortNodeInvalid
    {
        public IShortNode ParentNode { get; set; }
    }
}
