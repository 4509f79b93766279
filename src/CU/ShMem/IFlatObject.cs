/*
 * Core contract for flat objects: disposable flat children with string and handle loading, null
 * checks, flat and strong types, release, and access as handle, pointer or TVarView. IFlatObjectT
 * adds a typed view, either current or built from a handle.
 */
using System;

namespace CU.ShMem
{
    public interface IFlatObject : IDisposable, IFlatChild, IStrLoadSave, IStrLoad, IStrSave, IFlatLoad
    {
        bool IsNull { get; }
        bool NotNull { get; }
        FlatType FlatType { get; }
        FlatType StrongType { get; }
        void Release();
        /// <summary>
        /// addRef defaults to true here, while GetPtr requires it to be passed.
        /// </summary>
        FlatHandle GetHandle(bool addRef = true);
        FlatPtr GetPtr(bool addRef);
        FlatPtr PeekPtr();
        TVarView GetVarView();
    }

    public interface IFlatObjectT<TView> : IFlatObject
    {
        TView ConstructView(FlatHandle flatHandle);
        TView GetView();
    }
}
