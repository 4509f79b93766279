/*
 * The text a value contributes inside a formula, worked out against the given block.
 */
namespace XL.Core.Block.Interfaces
{
    public interface IXLArgument
    {
        string ToArgumentString(IXLBlock xlBlock);
    }
}
