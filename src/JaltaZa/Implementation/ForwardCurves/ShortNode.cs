/*
 * Base node of the forward-curve tree. Children go in Parameters, which starts as an empty array,
 * alongside source text, position and a name token value.
 */
using JaltaZa.Implementation.ExpressionTokens;

namespace JaltaZa.Implementation.ForwardCurves
{
    public abstract class ShortNode : IShortNode
    {
        public ShortNode()
        {
            Parameters = new IShortNode[0];
        }

        public IShortNode[] Parameters { get; set; }

        public string Definition { get; set; }
        public int Position { get; set; }

        public ExpTokenValue NameValue { get; set; }
    }
}
