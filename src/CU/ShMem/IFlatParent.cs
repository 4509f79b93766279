/*
 * Parent side of the flat tree. A parent counts its children, is told when one changes, and
 * resolves a child's handle by index from the top parent's handle. IFlatParent<TChild> adds typed
 * access by index, and IFlatRecord adds access by name.
 */
using System;

using CU.ShMem;

namespace CU.ShMem
{
    public interface IFlatParent
    {
        Int32 ChildrenCount { get; }
        void OnChildChanged(IFlatChild child);
        FlatHandle ResolveChildHandle(FlatHandle topParentHandle, Int32 childIndex);
    }

    public interface IFlatParent<TChild> : IFlatParent
        where TChild : IFlatObject
    {
        TChild GetChildAt(Int32 index);
    }

    public interface IFlatRecord<TChild> : IFlatParent<TChild>
        where TChild : IFlatObject
    {
        Int32 IndexOfName(string name);
        string GetNameAt(Int32 index);

        TChild GetChild(string childName);

        /// <summary>
        /// The indexer takes a child name, in the same way as GetChild.
        /// </summary>
        TChild this[string name] { get; }
    }
}
