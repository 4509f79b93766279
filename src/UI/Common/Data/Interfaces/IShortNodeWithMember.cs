/*
 * Adds one more settable member node to the short node shape.
 */
namespace UI.Common.Data.Interfaces
{
    public interface IShortNodeWithMember : IShortNode
    {
        IShortNode Member { get; set; }
    }
}
