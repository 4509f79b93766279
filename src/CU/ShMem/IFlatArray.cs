using System;

using CU.ShMem;

namespace CU.ShMem
{
    /// <summary>
    /// Untyped array of items of one flat type.
    /// </summary>
    public interface IFlatArray : IFlatObject
    {
        FlatType ItemType { get; }
        UInt32 Count { get; }
        TVarView GetVarViewAt(UInt32 index);
        bool AppendV(TVarValueView value); /* append/set/insert function return 'true' if new element was added to the array (array size has grown) */
        bool SetV(TVarValueView value);
        bool InsertV(UInt32 insertPos, TVarValueView value);
        TVarValueView GetVAt(UInt32 index);
    }
}
