/*
 * Child side of the flat parent link. It records its parent and slot index, and resolves its own
 * handle from the top parent's handle.
 */
using System;

using CU.ShMem;

namespace CU.ShMem
{
    public interface IFlatChild /* such as FlatString, FlatArray, FlatMap, etc */
    {
        void SetParent(IFlatParent parent, Int32 parentIndex);
        IFlatParent Parent { get; }
        Int32 ParentIndex { get; }

        FlatHandle ResolveHandle(FlatHandle topParentHandle);
    }
}
