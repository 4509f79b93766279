using System;
using DalleZo.Utility;

namespace DalleZo.Avalanche.Utility
{
	/// <summary>
	/// This class adds Reference counted behavior to status source.
	/// </summary>
	[Serializable]
	public abstract class RefCountedStatusSource : SimpleStatusSource, RefCounted
	{
		/// <summary>
		/// Creates new RefCountedStatusSource
		/// </summary>
		/// <remarks>
		/// Creates RefCountedStatusSource and sets its StatusCode to Ok.
		/// </remarks>
		protected RefCountedStatusSource() : base(StatusCode.Ok, new SimpleStatusDescription("OK"))
		{
			// A new object starts with a count of 1, owned by its creator.
			myRefCount = 1;
		}

		/// <summary>
		/// Creates new RefCountedStatusSource
		/// </summary>
		/// <param name="status">Initial StatusCode</param>
		/// <param name="statusDescription">Initial StatusDescription</param>
		/// <remarks>
		/// Creates RefCountedStatusSource with specified StatusCode and StatusDescription.
		/// </remarks>
		protected RefCountedStatusSource(StatusCode status, StatusDescription statusDescription) : base(status, statusDescription)
		{
			myRefCount = 1;
		}

		/// <summary>
		/// Creates new RefCountedStatusSource
		/// </summary>
		/// <param name="forcedRefCount">Initial ReferenceCount</param>
		/// <remarks>
		/// Creates RefCountedStatusSource with specified reference count, Ok status, and "OK" status descriptions.
		/// </remarks>
		protected RefCountedStatusSource(int forcedRefCount) : base(StatusCode.Ok, new SimpleStatusDescription("OK"))
		{
			// Lets a subclass start from any count, not just 1.
			myRefCount = forcedRefCount;
		}

		/// <summary>
		/// Creates new RefCountedStatusSource
		/// </summary>
		/// <param name="forcedRefCount">Initial ReferenceCount</param>
		/// <param name="status">Initial StatusCode</param>
		/// <param name="statusDescription">Initial StatusDescription</param>
		/// <remarks>
		/// Creates RefCountedStatusSource with specified reference count and StatusCode and StatusDescription.
		/// </remarks>
		protected RefCountedStatusSource(int forcedRefCount, StatusCode status, StatusDescription statusDescription) : base(status, statusDescription)
		{
			myRefCount = forcedRefCount;
		}

		/// <summary>
		/// Increments the Reference Count of this RefCountedObject.
		/// </summary>
		public virtual void IncrementRefCount()
		{
			myRefCount++;
		}

		/// <summary>
		/// Decrements the Reference Count of this RefCountedObject, Destroys object when ref count is 0.
		/// </summary>
		/// <remarks>
		/// When object is dispoed it calls Disposed event, and dispose() method.
		/// </remarks>
		public virtual void DecrementRefCount()
		{
			// Only the step to exactly 0 disposes. For example, create (1), increment (2),
			// decrement (1), decrement (0): the object is disposed on the second decrement. A
			// further decrement goes to -1 and does nothing.
			myRefCount--;
			if(myRefCount == 0)
			{
				// dispose runs before Disposed is raised, so handlers see an object that is
				// already released.
				dispose();
				if(Disposed != null) Disposed(this);
			}
		}

		/// <summary>
		/// Gets the Reference count of this RefCountedObject.
		/// </summary>
		public int RefCount
		{
			get
			{
				return GetRefCount();
			}
		}	

		/// <summary>
		/// Occured when RefCountedObject was disposed (Reference count was > 0 and reached 0.
		/// </summary>
		public event RefCountedDisposed Disposed;

		/// <summary>
		/// Disposes this RefCountedObject.
		/// </summary>
		protected abstract void dispose();

		/// <summary>
		/// Gets the Reference count of this RefCountedObject.
		/// </summary>
		protected int GetRefCount()
		{
			return myRefCount;
		}

		/// <summary>
		/// Not serialized, so a deserialized object has a count of 0 until something restores it.
		/// </summary>
		[NonSerialized]
		private int myRefCount;
	}
}
