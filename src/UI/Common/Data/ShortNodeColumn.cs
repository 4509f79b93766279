/*
 * Node that adds a column name and a reference to its parent node.
 */
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public class ShortNodeColumn : ShortNode
    {
        public IShortNode ParentNode { get; set; }
        public string Name { get; set; }
    }
}
