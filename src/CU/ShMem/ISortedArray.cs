/*
 * Flat-object sorted array of one item type, read by unsigned index and searched by exact,
 * less-or-equal or greater-or-equal value.
 */
namespace CU.ShMem
{
    public interface ISortedArray : IFlatObject
    {
        FlatType ItemType { get; }

        uint Count { get; }

        TVarView GetVarViewAt(uint index);

        int IndexOfV(TVarValueView value);
        int IndexOfLEV(TVarValueView value);
        int IndexOfGEV(TVarValueView value);

        TVarValueView GetVAt(uint index);

        int ReplaceV(TVarValueView value);
    }

}
