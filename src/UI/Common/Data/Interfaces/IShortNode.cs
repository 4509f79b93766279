/*
 * Describes a settable tree node that holds child parameter nodes, definition text, a position and
 * a name token value.
 */
namespace UI.Common.Data.Interfaces
{
    public interface IShortNode
    {
        IShortNode[] Parameters { get; set; }
        string Definition { get; set; }
        int Position { get; set; }
        ExpTokenValue NameValue { get; set; }
    }
}
