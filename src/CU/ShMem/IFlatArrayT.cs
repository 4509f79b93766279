/*
 * Typed flat array that reads an item by unsigned index, either as the stored item or as its view.
 */
using System;

using CU.ShMem;

namespace CU.ShMem
{
    public interface IFlatArrayT<TItem, TItemView, TXItem, TArrayView> : IFlatObjectT<TArrayView>, IFlatArray
        where TItem : unmanaged where TItemView : unmanaged where TArrayView : unmanaged
    {
        TItem GetAt(UInt32 index);
        TItemView GetViewAt(UInt32 index);
    }
}
