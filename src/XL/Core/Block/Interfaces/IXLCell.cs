/*
 * Cell content a block writes, as an object or as text, marked if it is a formula.
 */
#nullable enable

namespace XL.Core.Block.Interfaces
{
    public interface IXLCell
    {
        bool IsFormula { get; }

        object ToXLObject(IXLBlock xlBlock);

        string ToXLString(IXLBlock xlBlock);
    }
}
