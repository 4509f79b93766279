/*
 * Typed var-array view that builds each element as a TItemView from its stored handle through
 * TConstructor and passes counts and handles through to an inner TVarArrayView.
 */
namespace CU.ShMem
{
	public struct TVarArrayViewT<TItemView>
		where TItemView : unmanaged
	{
		private TVarArrayView myInner;

		public TVarArrayViewT(FlatPtr ptr)
		{
			myInner = new TVarArrayView(ptr);
		}

		public TVarArrayViewT(FlatHandle h)
		{
			myInner = new TVarArrayView(h);
		}

		public FlatPtr FlatPtr
		{
			get { return myInner.FlatPtr; }
		}

		public FlatHandle FlatHandle
		{
			get { return myInner.FlatHandle; }
		}

		public uint Count
		{
			get { return myInner.Count; }
		}

		public FlatHandle GetHandleAt(uint index)
		{
			return myInner.GetHandleAt(index);
		}

		public TItemView GetAt(uint index)
		{
			return TConstructor<TItemView, FlatHandle>.Construct(myInner.GetHandleAt(index));
		}

		/// <summary>
		/// Indexing builds a fresh item view on each access, as GetAt does.
		/// </summary>
		public TItemView this[uint index]
		{
			get { return GetAt(index); }
		}

	}
}
