    //--------------------------------------------------------------------------
    using System;
    using System.Collections.Generic;
    //--------------------------------------------------------------------------
    namespace CU.ShMem {
    //--------------------------------------------------------------------------
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming")]
    [Serializable]
    public class TFlatObjectList<TView> : TFlatObjectProxyT<TView> {
        //----------------------
        public TFlatObjectList(ushort userID = 0)
            : base(null, false) {
            // The children live in an owning TFlatParent tagged with userID, which SetInner
            // installs as the proxy's inner object.
            myInner = new TFlatParent(userID, true);
            SetInner(myInner, true);
            }
        //----------------------
        protected void SetChild(uint index, IFlatObject child) {
            // Pads with TFlatNull placeholders until Count reaches index, so ReplaceAt then either
            // appends at index or replaces an existing child. Example: with 2 children and index
            // 5, nulls go in at 2, 3 and 4 and the child is appended at 5; with index 1 the old
            // child at 1 is disposed, because the inner parent owns its children.
            while (myInner.Count < index)
                myInner.Append(new TFlatNull());

            myInner.ReplaceAt((int)index, child);
            }
        //----------------------
        TFlatParent myInner;
        }
    //--------------------------------------------------------------------------
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming")]
    [Serializable]
    public class TFlatParent<TChild> : TFlatChild, IFlatParent, IFlatObject, IEnumerable<TChild>
        where TChild : IFlatObject {
        //----------------------------------------------------------------------
        public TFlatParent(ushort userID = 0, bool ownsChildren = true, params TChild[] children) {
            // Child handles are gathered into a TFlatArray<FlatHandle> typed as VarArray with
            // userID applied. ownsChildren decides whether Dispose, RemoveAt, RemoveRange,
            // RemoveAll and ReplaceAt dispose the children they drop; UnlinkAt never disposes.
            myUserID       = userID;
            var flatType   = FlatType.VarArray.ApplyUserID(userID);
            myResult       = new TFlatArray<FlatHandle>(flatType);
            myOwnsChildren = ownsChildren;
            // Constructor children go through AppendRange, which sets each child's parent and
            // index; with no children the params array is empty.
            AppendList(children);
            }
        //----------------------------------------------------------------------
        public void Dispose() {
            // IsDisposed stops a second call, which would otherwise reach myResult after it has
            // been disposed and set to null.
            if (IsDisposed)
                return;

            IsDisposed = true;
            myIsNull   = true;
            myIsDirty  = false;

            myResult.Dispose();
            myResult = null;

            // Children are disposed only when owned, but the list is cleared either way, so
            // unowned children are just dropped.
            if (myOwnsChildren)
                foreach (var child in myChildren)
                    child.Dispose();

            myChildren.Clear();
            }
        //----------------------------------------------------------------------
        public void Release() {
            // Every child is released and the parent marked null inside the scope opened by
            // ThrottleOnChanged(false); the children stay in the list.
            using (ThrottleOnChanged(false)) {
                foreach (var child in myChildren)
                    child.Release();
                myIsNull = true;
                }
            }
        //----------------------------------------------------------------------
        public uint Count {
            get {
                return (uint)ChildrenCount;
                }
            }

        public bool IsEmpty =>
            Count == 0;

        public int ChildrenCount =>
            myChildren.Count;
        //----------------------------------------------------------------------
        public void
        OnChildChanged(IFlatChild child) {
            // Setting myIsDirty makes the next PeekPtr rebuild the handle array from the current
            // children before returning a pointer.
            myIsDirty = true;
            OnChanged();
            }
        //----------------------------------------------------------------------
        public FlatHandle ResolveChildHandle(FlatHandle topParentHandle, int childIndex) {
            // Resolves this parent's own handle from the top-level handle and reads it as an array
            // of child handles. The handle at childIndex is returned, or a null handle when the
            // index is negative or past the end.
            var parentHandle = ResolveHandle(topParentHandle);
            var handles      = new TScalarArrayView<FlatHandle>(parentHandle);

            return childIndex < 0 || handles.Count <= childIndex ? 
                   FlatHandle.Null : 
                   handles.GetAt((uint)childIndex);
            }
        //----------------------------------------------------------------------
        public TChild GetChildAt(int index) {
            // An out-of-range index returns default(TChild), which is null for reference types,
            // instead of throwing; both indexers rely on this.
            if (0 > index || index >= myChildren.Count)
                return default;

            return myChildren[index];
            }

        public TChild GetChildAt(uint index) =>
            GetChildAt((int)index);

        public void Append(TChild child) {
            if (child == null)
                throw new ArgumentNullException();

            // The new index is the count before the add, which is the child's position once it is
            // appended.
            var index = myChildren.Count;
            child .SetParent(this, index);
            myChildren.Add(child);
            OnChanged();
            }

        /// <summary>
        /// The range is added first, and then every new element from the old count onward gets its
        /// parent and index.
        /// </summary>
        public void AppendRange(IEnumerable<TChild> children) {
            var index = myChildren.Count;
            myChildren.AddRange(children);
            reindexFrom(index);
            OnChanged();
            }

        public void AppendList(params TChild[] children) => 
            AppendRange(children);
        //----------------------
        public void Insert(int index, TChild child) {
            if (child == null)
                throw new ArgumentNullException();

            // Inserting shifts the later children up by one, so reindexFrom renumbers from index
            // to the end.
            myChildren.Insert(index, child);
            reindexFrom(index);
            OnChanged();
            }

        public void Insert(uint index, TChild child) => 
            Insert((int)index, child);

        public void InsertRange(int index, IEnumerable<TChild> children) {
            myChildren.InsertRange(index, children);
            reindexFrom(index);
            OnChanged();
            }

        public void InsertRange(uint index, IEnumerable<TChild> children) => 
            InsertRange((int)index, children);
        //----------------------
        public TChild UnlinkAt(int index) {
            // The child is removed without being disposed and handed to the caller. List.RemoveAt
            // throws for an invalid index, so the default from GetChildAt never reaches the
            // caller.
            var child = GetChildAt(index);
            myChildren.RemoveAt(index);
            OnChanged();
            return child;
            }

        public TChild UnlinkAt(uint index) => 
            UnlinkAt((int)index);
        //----------------------
        public void RemoveAt(int index) {
            if (myOwnsChildren)
                myChildren[index].Dispose();
            myChildren.RemoveAt(index);
            OnChanged();
            }

        public void RemoveAt(uint index) => 
            RemoveAt((int)index);

        public void RemoveRange(int index, int count) {
            // Each owned child in [index, index + count) is disposed before List.RemoveRange drops
            // the block.
            if (myOwnsChildren)
                for (var i = index; i < index + count; ++i)
                    myChildren[i].Dispose();
            myChildren.RemoveRange(index, count);
            OnChanged();
            }

        public void RemoveRange(uint index, uint count) => 
            RemoveRange((int)index, (int)count);

        public void RemoveFront(int count) =>
            RemoveRange(0, count);

        public void RemoveFront(uint count) =>
            RemoveRange(0, count);

        public void RemoveBack(int count) {
            // count must lie between 1 and ChildrenCount. Example: with 5 children, RemoveBack(2)
            // removes indices 3 and 4.
            if (count <= 0 || count > ChildrenCount)
                throw new ArgumentOutOfRangeException();
            RemoveRange(ChildrenCount - count, count);
            }

        public void RemoveBack(uint count) => 
            RemoveBack((int)count);

        public void RemoveAll() {
            if (myOwnsChildren)
                foreach (var child in myChildren)
                    child.Dispose();
            myChildren.Clear();
            OnChanged();
            }
        //----------------------
        public void
        ReplaceAt(int index, TChild child) {
            // An index equal to the count is accepted and becomes an append; only larger indices
            // throw at this check.
            if(index > ChildrenCount)
                throw new ArgumentOutOfRangeException();

            if (index == ChildrenCount) {
                Append(child);
                return;
                }

            // The old child is disposed only when owned. The new child's parent and index are
            // set here, and the handle array is marked stale and a change is raised.
            if(myOwnsChildren)
                myChildren[index].Dispose();

            child.SetParent(this, index);
            myChildren[index] = child;
            OnChildChanged(child);
            }
        //----------------------------------------------------------------------
        public TChild this[int index]  => GetChildAt(index);
        public TChild this[uint index] => GetChildAt(index);
        //----------------------------------------------------------------------
        public IEnumerator<TChild>
        GetEnumerator() =>
            myChildren.GetEnumerator();

        System.Collections.IEnumerator
        System.Collections.IEnumerable.GetEnumerator() =>
            myChildren.GetEnumerator();
        //----------------------------------------------------------------------
        public bool                         IsNull      => GetPtr(false).IsNull;
        public bool                         NotNull     => GetPtr(false).NotNull;
        public FlatType                     FlatType    => myResult.FlatType.ApplyUserID(myUserID);
        public FlatType                     StrongType  => myResult.StrongType;
        public TVarView                     GetVarView () => TVarView .FromPtr(PeekPtr());
        public TVarArrayView                GetVarArrayView()=> new TVarArrayView(PeekPtr());
        
        /// <summary>
        /// The handle is tagged with this parent's user ID, in line with FlatType.
        /// </summary>
        public FlatHandle                   GetHandle (bool addRef = true) => GetPtr(addRef).Handle.ForceUserID(myUserID);
        public FlatPtr                      GetPtr    (bool addRef) => PeekPtr().AddRefIf(addRef);
        /// <summary>
        /// The handle array is built lazily: it is rebuilt only while myIsDirty is set, and then
        /// the cached pointer is returned, or a null pointer when no child produced a handle.
        /// </summary>
        public FlatPtr                      PeekPtr   () {
            if (myIsDirty) {
                buildArray();
                myIsDirty = false;
                }

            return myIsNull ? FlatPtr.Null : myResult.PeekPtr();
            }
        //----------------------------------------------------------------------
        private void buildArray() {
            // With no children the result array is released and the parent reads as null.
            if (myChildren.Count == 0) {
                myResult.Release();
                myIsNull = true;
                return;
                }

            var h      = FlatHandle.Null;
            var isNull = true;
            // Each slot holds a handle taken with addRef, and isNull stays true only if every
            // child handle is null. Example: with three children where only the second has data,
            // myIsNull ends false.
            myResult.SetCount((uint)myChildren.Count);
            for (var i = 0u; i < myChildren.Count; ++i) {
                h       = myChildren[(int)i].GetHandle(true);
                isNull  = isNull && h.IsNull;
                myResult.Replace(i, h);
                }

            myIsNull = isNull;
            }
        //----------------------------------------------------------------------
        private TFlatArray<FlatHandle> myResult;
        private readonly List<TChild> myChildren = new List<TChild>();
        private readonly ushort myUserID;
        private bool myIsDirty;
        private bool myIsNull;
        private readonly bool myOwnsChildren;
        //----------------------------------------------------------------------
        private void
        reindexFrom(int fromChildIndex) {
            // Gives each child from fromChildIndex to the end its parent and current position,
            // after entries were added or shifted.
            for (var i = fromChildIndex; i < myChildren.Count; ++i)
                myChildren[i].SetParent(this, i);
            }
        //----------------------------------------------------------------------
        public virtual void Save(StrWriter wr) => 
            StrLoadSave.TList<TChild>.Save(wr, myChildren);

        public virtual bool Load(StrReader rd) => 
            StrLoadSave.TList<TChild>.LoadExistingItems(rd, myChildren);

        /// <summary>
        /// Loads into the existing children in place. The handle must be a var array whose count
        /// equals ChildrenCount. The first child that fails ends the loop with false, and the
        /// children before it stay loaded.
        /// </summary>
        public virtual bool Load(FlatHandle h) {
            var ptr = new FlatPtr(h);
            if(!ptr.IsVarArray)
                return false;

            var av = ptr.GetVarArrayView();
            if(av.Count != myChildren.Count)
                return false;

            for (var i = 0; i < av.Count; i++) {
                var th = av.GetHandleAt((uint)i);
                if (!myChildren[i].Load(th))
                    return false;
                }

            return true;
            }
        //----------------------------------------------------------------------
        }
    //--------------------------------------------------------------------------
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming")]
    [Serializable]
    public class TFlatParent : TFlatParent<IFlatObject> { 
        /// <summary>
        /// Non-generic form whose children are any IFlatObject; it starts with no children.
        /// </summary>
        public TFlatParent(ushort userID = 0, bool ownsChildren = true) 
            : base(userID, ownsChildren) {
            }
        }
    //--------------------------------------------------------------------------
    }
