/*
 * TFlatChild tracks whether an object has changed and reports changes to an optional parent. A
 * throttle can hold those reports back until it is disposed. TFlatObject owns one
 * reference-counted FlatPtr; Link, Alloc and Unlink swap that pointer and call OnChanged, which
 * lets the parent see the change. Text loading converts a parsed value into a newly allocated
 * block, while handle loading adds a reference to the given block. TFlatObjectT builds typed views
 * of the block through TConstructor.
 */
using CU.Core;
using System;

namespace CU.ShMem {
	public class TFlatChild: IFlatChild {
		private bool myIsChanged, myIsChangeThrottle;
		protected bool IsDisposed;

		public TFlatChild() {
		}

		public void SetParent(IFlatParent parent, int parentIndex) {
			Parent = parent;
			ParentIndex = parentIndex;
		}

		public IFlatParent Parent { get; private set; }
		public int ParentIndex { get; private set; }
		
		/// <summary>
		/// With no parent the given handle is used as is; otherwise the parent resolves it using
		/// this child's index.
		/// </summary>
		public FlatHandle ResolveHandle(FlatHandle topHandle) => 
			Parent == null ? topHandle : Parent.ResolveChildHandle(topHandle, ParentIndex);
		public FlatHandle ResolveRecordLinkHandle(FlatHandle recordHandle) => 
			ResolveHandle(recordHandle);
		protected void OnChanged() {
			// The flag is set even when notification is suppressed, so EndThrottle can report it
			// later.
			myIsChanged = true;
			if (Parent == null || myIsChangeThrottle || IsDisposed)
				return;
			Parent.OnChildChanged(this);
		}
		private void EndThrottle() {
			myIsChangeThrottle = false;
			if (!myIsChanged || Parent == null)
				return;
			// A throttled period ends with at most one notification, and only if something was
			// marked changed.
			Parent.OnChildChanged(this as IFlatObject);
		}
		protected IDisposable ThrottleOnChanged(bool forceChanged = false) {
			// Returns null when a change is already marked, a throttle is active, there is no
			// parent, or the object is disposed. Nested calls therefore get null, and only the
			// outermost throttle reports.
			if (myIsChanged || myIsChangeThrottle || Parent == null || IsDisposed) 
				return null;
			myIsChanged |= forceChanged;
			myIsChangeThrottle = true;
			return new TThrottle(EndThrottle);
		}
		public void ClearChanged() {
			myIsChanged = false;
		}

		private class TThrottle: IDisposable {
			private Action myOnDispose;
			public TThrottle(Action onDispose) {
				myOnDispose = onDispose;
			}
			public void Dispose() {
				// Clearing the action after invoking it keeps a repeated Dispose from ending the
				// throttle twice.
				myOnDispose?.Invoke();
				myOnDispose = null;
			}
		}
	}

	public abstract class TFlatObject: TFlatChild, IFlatObject {
		protected FlatPtr Ptr;

		/// <summary>
		/// By default the value is read and written as text through its variant view.
		/// </summary>
		public virtual bool Load(StrReader rd) {
			if (!StrLoadSave.TAny.Load(rd, out object objValue))
				return false;
			// A null value links FlatPtr.Null; any other value is allocated into a new block.
			Link(objValue == null ? FlatPtr.Null : TFlatConverter<object>.AllocPtr(objValue));
			return true;
		}
		public virtual void Save(StrWriter wr) => GetVarView().Save(wr);
		/// <summary>
		/// By default the object takes its own reference to the block.
		/// </summary>
		public virtual bool Load(FlatHandle handle) {
			var ptr = new FlatPtr(handle);
			// Reloading the handle already held adds no second reference.
			if (ptr != Ptr)
				Link(ptr.AddRef());
			return true;
		}

		public virtual void Dispose() {
			if (IsDisposed)
				return;
			IsDisposed = true;
			Ptr.Release();
			Ptr = FlatPtr.Null;
		}
		/// <summary>
		/// Unlike Dispose, this does not mark the object disposed, so it can be linked again, and
		/// it raises no change.
		/// </summary>
		public void Release() {
			Ptr.Release();
			Ptr = FlatPtr.Null;
		}
		
		public bool IsNull  => Ptr.IsNull;
		public bool NotNull => Ptr.NotNull;
		
		public bool IsDirty => false;

		public byte   SizeIndex => Ptr.BlockSizeIndex;
		public byte   StorageID => Ptr.StorageID;
		public ushort UserID    => Ptr.UserID;
		public ushort RefCount  => Ptr.RefCount;

		public virtual FlatType FlatType   => Ptr.FlatType;
		public virtual FlatType StrongType => FlatType.None;

		public uint       BlockSize      => Ptr.BlockSize;
		public byte       BlockSizeIndex => Ptr.BlockSizeIndex;
		public TVoidRange BlockRange     => Ptr.BlockRange;
		public TVoidRange BlockDataRange => Ptr.BlockDataRange;

		public bool IsShared => Ptr.RefCount > 1;
		public void AddRef() => Ptr.AddRef();

		public FlatPtr   GetPtr(bool   addRef) => Ptr.AddRefIf(addRef);
		/// <summary>
		/// By default the caller receives its own added reference.
		/// </summary>
		public FlatHandle GetHandle(bool addRef = true) => Ptr.AddRefIf(addRef).Handle;
		public FlatPtr   PeekPtr() => Ptr;

		public TVarView   GetVarView() => TVarView.FromPtr(Ptr);
		
		public unsafe bool Alloc(byte sizeIndex, FlatType flatType) {
			// The current block is released before allocating, and OnChanged runs even when
			// allocation fails.
			Ptr.Release();
			Ptr = (FlatPtr)Allocator.Alloc(sizeIndex, flatType);
			OnChanged();
			return Ptr.NotNull;
		}
		public void Link(FlatPtr ptr) {
			// Linking the pointer already held returns early, so that pointer is not released.
			if (ptr == Ptr)
				return;
			Ptr.Release();
			Ptr = ptr;
			OnChanged();
		}
		public void Link(FlatHandle handle) {
			Link(new FlatPtr(handle));
		}
		/// <summary>
		/// The reference passes to the caller without being released.
		/// </summary>
		public FlatPtr Unlink() {
			var ptr = Ptr;
			Ptr = FlatPtr.Null;
			OnChanged();
			return ptr;
		}
	}

	public abstract class TFlatObjectT<TView>: TFlatObject, IFlatObjectT<TView> {
		public TView ConstructView(FlatHandle flatHandle) => TConstructor<TView, FlatHandle>.Construct(flatHandle);
		/// <summary>
		/// Built from the current pointer with no added reference.
		/// </summary>
		public TView GetView()                            => TConstructor<TView, FlatPtr>.Construct(PeekPtr());
		public TView GetRecordItemView(FlatHandle rootHandle) => ConstructView(ResolveHandle(rootHandle));
	}
}
