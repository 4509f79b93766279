using System.Linq;
using System.Threading;
using System;

namespace CU.Core
{
	/// <summary> Reference counted implementation. </summary>
	/// <remarks>
	/// Thread-safe counting based on interlocked increments and decrements.
	/// To initialize as disposed, pass zero in the constructor.
	/// </remarks>
	public abstract class CoreRefCountedBaseMT : ICoreRefCounted, IDisposable
	{
		/// <summary> Start from 1 if you are immediately using the object; start from 0 if not. </summary>
		protected CoreRefCountedBaseMT(int initRefCount = 1)
		{
			myRefCount = initRefCount;
		}

		/// <summary> Calls Release() for convenience, just in case the proper disposal pattern is not followed. </summary>
		~CoreRefCountedBaseMT()
		{	// if we reach this point and RefCount>0, the logic generating this object has a flaw because 
			// mentally they did not call Dispose(), or because this object has a reference to itself.
			Release();
		}

		public void Dispose()
		{
			Release();
		}

		/// <summary>
		/// An increment that lands at 1 or below means the count was already 0, that is released.
		/// It is undone so a released object cannot be revived.
		/// </summary>
		public void AddRef()
		{
			int rc = RefCountIncrement();

			// Check for the 'is being disposed' case, which is an error, and should not happen anyway
			if (rc <= 1)
				RefCountDecrement();
		}

		/// <summary>
		/// A decrement that goes below zero is undone, so extra Release calls are ignored. Only the
		/// call that reaches exactly 0 runs OnReleased, once per count.
		/// </summary>
		public void Release()
		{
			int rc = RefCountDecrement();

			if (rc < 0) // Protection from this object being called, while some accounting is processed incorrectly
				RefCountIncrement();
			else if (rc == 0)
			{
				// The object is done, so the finalizer must not call Release a second time.
				GC.SuppressFinalize(this);
				OnReleased();
			}
		}
		
		/// <summary> Current number of references to this object. </summary>
		public int RefCount
		{
			get { return myRefCount; }
		}

		public bool IsReleased
		{ 
			get { return myRefCount == 0; }
		}

		public static T SafeAddRef<T>(T shared)
		{
			ICoreRefCounted base_shared = shared as ICoreRefCounted;

			if (base_shared != null) base_shared.AddRef();
			return shared;
		}

		/// <summary>
		/// Works with any T, including interfaces, at the cost of a runtime cast. It always clears
		/// the reference, even when T is not ref-counted.
		/// </summary>
		public static void SafeRelease<T>(ref T shared)
		{
			// Cant be constrained to ICoreRefCounted in order to work with interfaces 
			// (interface can not be constrained to its base)
			ICoreRefCounted base_shared = shared as ICoreRefCounted;

			if (base_shared != null)
				base_shared.Release();

			shared = default;
		}
		
		protected abstract void OnReleased(); // Last Release() call indicates time to destruct the object


		#region Private Data Members

		/// <summary>
		/// Interlocked operations return the new value. The checks above rely on that value rather
		/// than on a second read of the field.
		/// </summary>
		private int RefCountIncrement() { return Interlocked.Increment(ref myRefCount); }
		private int RefCountDecrement() { return Interlocked.Decrement(ref myRefCount); }

		/// <summary> Current number of references to this object. </summary>
		private int myRefCount;

		#endregion
	}
}
