using System.Linq;
using System;

namespace CU.Core
{
	/// <summary> Reference counted implementation. </summary>
	/// <remarks>
	/// Single-thread implementation based on 'Reference counting - countdown' idea:
	/// http://www.drdobbs.com/cpp/counting-objects-in-cc/198800316.
	/// To initialize as disposed, pass zero in the constructor.
	/// </remarks>
	public abstract class CoreRefCountedBaseST : ICoreRefCounted, IDisposable
	{
		/// <summary> Start from 1 if you are immediately using the object; start from 0 if not. 
		/// 'useFinalizer' is an expert option, you likely never also define the destructor, 
		/// because it can have performance penalty </summary>
		protected CoreRefCountedBaseST(int initRefCount = 1, bool useFinalizer = false)
		{
			// The finalizer is suppressed by default, so a leaked reference here never triggers
			// OnReleased.
			myRefCount = initRefCount;

			// C++-way, some like destructors. Some not, also because it can trigger perf penalty
			if (!useFinalizer) 
				GC.SuppressFinalize(this);
		}

		/// <summary> Calls Release() for convenience, just in case the proper disposal pattern is not followed. </summary>
		~CoreRefCountedBaseST()
		{	// if we reach this point and RefCount>0, the logic generating this object has a flaw because 
			// mentally they did not call Dispose(), or because this object has a reference to itself.
			Release();
		}

		public void Dispose()
		{
			Release();
		}

		/// <summary>
		/// Same rules as the thread-safe version, but not atomic. Use it from one thread only.
		/// </summary>
		public void AddRef()
		{
			if (!VerifyThreadID())
				return;

			if (++myRefCount <= 1)
				// Check for the 'is being disposed' case, which is an error, and should not happen anyway
				myRefCount--;
		}

		public void Release()
		{
			if (!VerifyThreadID())
				return;

			// The count is restored when it goes below zero, so extra Release calls have no
			// effect. OnReleased runs only on the transition to 0.
			if (--myRefCount < 0)
				// Protection from this object being called, while some accounting is processed incorrectly
				myRefCount++;
			else if (myRefCount == 0)
			{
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

		/// <summary>
		/// Always returns true, so the thread check never blocks.
		/// </summary>
		bool VerifyThreadID()
		{ 
			return true;
		}

		static int CurrentThreadID
		{
			get { return System.Environment.CurrentManagedThreadId; }
		}

		public static T SafeAddRef<T>(T shared)
			where T : ICoreRefCounted
		{
			if(shared != null) 
				shared.AddRef();
			return shared;
		}

		/// <summary>
		/// A null argument is left untouched. Otherwise the reference is released and set to
		/// default.
		/// </summary>
		public static void SafeRelease<T>(ref T shared)
			where T : ICoreRefCounted
		{
			if (shared == null)
				return;

			shared.Release();
			shared = default;
		}
		
		protected abstract void OnReleased(); // Last Release() call indicates time to destruct the object


		#region Private Data Members

		/// <summary> Current number of references to this object. </summary>
		private int myRefCount;

		#endregion
	}
}
