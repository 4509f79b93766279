    //--------------------------------------------------------------------------
    using System;
    //--------------------------------------------------------------------------
    namespace CU.ShMem {
    //--------------------------------------------------------------------------
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming")]
    [Serializable]
    public sealed class TFlatNull : TFlatChild, IFlatObjectT<TFlatNullView> { 
        /// <summary>
        /// Dispose and Release do nothing, because the object refers to no block; every accessor
        /// below returns a fixed null handle, pointer or view.
        /// </summary>
        public void Dispose() { }
        //----------------------
        public bool IsNull => true;
        public bool NotNull => false;
        //----------------------
        public FlatType FlatType => FlatType.None;
        public FlatType StrongType => FlatType.None;
        //----------------------
        public void Release() {}
        /// <summary>
        /// Both methods ignore addRef, since there is no reference to count.
        /// </summary>
        public FlatHandle GetHandle(bool addRef) => FlatHandle.Null;
        public FlatPtr GetPtr(bool addRef) => FlatPtr.Null;

        public FlatPtr PeekPtr() => FlatPtr.Null;
        public TVarView GetVarView() => TVarView.Null;
        public TFlatNullView ConstructView(FlatHandle flatHandle)=> new TFlatNullView(flatHandle);
        /// <summary>
        /// GetView returns a default view and does not go through ConstructView.
        /// </summary>
        public TFlatNullView GetView() => default;
        public void Save(StrWriter wr) => StrLoadSave.TNull.Save(wr);
        public bool Load(StrReader rd) => StrLoadSave.TNull.Load(rd);
        /// <summary>
        /// Loading from a handle succeeds only when the handle is null, so a TFlatNull matches only
        /// an empty slot.
        /// </summary>
        public bool Load(FlatHandle h) => h.IsNull;
        }
    //--------------------------------------------------------------------------
    }
