/*
 * Abstract base for expression nodes: children sit in Parameters, which starts as an empty array
 * rather than null, alongside the node's definition, position and name token.
 */
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public abstract class ShortNode : IShortNode
    {
        public ShortNode()
        {
            this.Parameters = new IShortNode[0];
        }

        public IShortNode[] Parameters { get; set; }

        public string Definition { get; set; }

        public int Position { get; set; }

        public ExpTokenValue NameValue { get; set; }
    }
}
