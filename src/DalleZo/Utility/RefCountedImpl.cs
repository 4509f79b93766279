/*
 * Base class for shared objects with counted holders. A new instance starts at one reference,
 * holders increment and decrement the count, and reaching zero runs the subclass dispose and then
 * raises Disposed. Returning null from InitializeLifetimeService gives a remoted instance an
 * unlimited lease.
 */
using System;

namespace DalleZo.Utility
{
	[Serializable]
	public abstract class RefCountedImpl: MarshalByRefObject, RefCounted
	{
		/// <summary>
		/// Not serialized, so a deserialized copy starts at zero.
		/// </summary>
		[NonSerialized]
		private int myRefCount; 
		

		protected RefCountedImpl()
		{
			myRefCount = 1;
		}

		protected RefCountedImpl( int forcedRefCount )
		{
			myRefCount = forcedRefCount;
		}

		override public object InitializeLifetimeService()
		{
			return null;
		}

		protected abstract void dispose();
		
		//IRefCounted
		public virtual void IncrementRefCount()
		{
			myRefCount++;
		}

		public virtual void DecrementRefCount()
		{
			myRefCount--;
			
			// Only the exact step to zero disposes; further decrements make the count negative
			// without disposing again.
			if (myRefCount == 0)
			{
				dispose();

				if (Disposed != null)
					Disposed(this); // notify owner

			}
		}

		public int RefCount
		{
			get { return GetRefCount(); }
		}


		public int GetRefCount()
		{
			return myRefCount;
		}

		public event RefCountedDisposed Disposed;
	}
}
