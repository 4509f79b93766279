/*
 * A cell that also gives its raw content, apart from how Excel shows it.
 */
namespace XL.Core.Block.Interfaces
{
    public interface IXLValueCell : IXLCell
    {
        object GetContent();
    }
}
