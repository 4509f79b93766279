/*
 * Slim node shape holding child parameters, definition text, a position and a token name value.
 * The derived interface adds one Member node.
 */
using JaltaZa.Implementation.ExpressionTokens;

namespace JaltaZa.Implementation.ForwardCurves
{
    public interface IShortNode
    {
        IShortNode[] Parameters { get; set; }
        string Definition { get; set; }
        int Position { get; set; }
        ExpTokenValue NameValue { get; set; }
    }

    public interface IShortNodeWithMember : IShortNode
    {
        IShortNode Member { get; set; }
    }
}
