/*
 * Reference-counts IDisposable resources on two levels. Each EasyDisposer counts its own holds on
 * a resource, and a single shared CentralEasyDisposer counts how many EasyDisposers hold it,
 * disposing the resource when that count reaches zero. The first EasyDisposer creates the central
 * instance. The last one to release disposes it, together with any resources still registered
 * there. DisposableRefCount removes an entry as soon as its count hits zero, so a missing entry
 * and a zero count mean the same.
 */
using System;
using System.Collections;
using CommonUtility;

namespace DalleZo.Utility
{
	internal class DisposableCollection : CollectionBase
	{
		internal void Add(IDisposable item)
		{
			List.Add(item);
		}

		internal void Remove(IDisposable item)
		{
			List.Remove(item);
		}

		internal bool Contains(IDisposable item)
		{
			return List.Contains(item);
		}

		internal IDisposable this[int index]
		{
			get
			{
				return (IDisposable) List[index];
			}
		}
	}

	internal class DisposableRefCount : DictionaryBase
	{
		internal void CreateEntry(IDisposable obj)
		{
			int refCount = 1;
			object refCountObj = refCount;

			// Dictionary.Add throws if the resource already has an entry, so registering a
			// resource twice fails instead of raising its count.
			Dictionary.Add(obj, refCountObj);
		}

		internal int GetRefCount(IDisposable obj)
		{
			if (!Dictionary.Contains(obj))
				return 0;

			object refCountObj = Dictionary[obj];
			int result = (int) refCountObj;
			return result;
		}

		/// <summary>
		/// Decrements the reference count for the object. If the new reference count will become zero,
		/// the entry gets removed.
		/// </summary>
		/// <returns> -1 if tha object did not exist, otherwise the new ref count of the object
		/// <see cref="CreateEntry"/>
		internal int AddToRefCount(IDisposable obj, int toAdd)
		{
			if (!Dictionary.Contains(obj))
				return -1;

			// Example: a count of 1 plus -1 gives 0, so the entry is removed and 0 returned; a
			// later call on the same resource returns -1.
			int newRefCount = (int) Dictionary[obj] + toAdd;
			if (newRefCount == 0)
				Dictionary.Remove(obj);
			else
				Dictionary[obj] = newRefCount;
			return newRefCount;
		}

		/// <returns> -1 if tha object did not exist, otherwise the new ref count of the object
		internal int IncRefCount(IDisposable obj)
		{
			return AddToRefCount(obj, 1);
		}

		/// <returns> -1 if tha object did not exist, otherwise the new ref count of the object
		internal int DecRefCount(IDisposable obj)
		{
			return AddToRefCount(obj, -1);
		}

		internal int CreateOrIncRefCount(IDisposable obj)
		{
			int newRefCount = IncRefCount(obj);
			if (newRefCount == -1)
			{
				CreateEntry(obj);
				newRefCount = 1;
			}
			return newRefCount;
		}

		internal IDisposable[] GetAll()
		{
			// The keys are copied into an array so that callers can dispose or clear while walking
			// the result.
			IDisposable[] disposables = new IDisposable[Dictionary.Keys.Count];
			Dictionary.Keys.CopyTo(disposables, 0);
			return disposables;
		}
	}

	internal class CentralEasyDisposer : IDisposable
	{
		private DisposableRefCount myRefCounter = new DisposableRefCount();

		~CentralEasyDisposer()
		{
		}

		public void Dispose()
		{
			doCleanup();
		}

		internal void Register(IDisposable resource)
		{
			Param.NotNull(resource);
			myRefCounter.CreateEntry(resource);
		}

		internal bool IsRegistered(IDisposable resource)
		{
			Param.NotNull(resource);
			return myRefCounter.GetRefCount(resource) > 0;
		}

		internal bool Reuse(IDisposable resource)
		{
			Param.NotNull(resource);
			return myRefCounter.IncRefCount(resource) > 0;
		}

		internal void Release(IDisposable resource)
		{
			Param.NotNull(resource);

			// The resource is disposed only when the last EasyDisposer holding it lets go; an
			// unknown resource yields -1 and is left untouched.
			if (myRefCounter.DecRefCount(resource) == 0)
				resource.Dispose();
		}

		private void doCleanup()
		{
			// A null counter marks the central instance as finished, so a second Dispose does
			// nothing.
			if (myRefCounter == null) return;
			DestroyAll();
			myRefCounter = null;
		}

		private void DestroyAll()
		{
			foreach (IDisposable resource in myRefCounter.GetAll())
				resource.Dispose();

			myRefCounter.Clear();
		}

	}

	public class EasyDisposer : IDisposable
	{
		/// <summary>
		/// These fields are shared by all EasyDisposer instances. The use count is the number of
		/// instances not yet released, and the lock guards both of them and every call into the
		/// central disposer.
		/// </summary>
		static private CentralEasyDisposer ourCentralDisposer;
		static private int ourCentralDisposerUseCnt;
		static private readonly object ourCentralDisposerLock = new object();

		private bool myIsReleased;
		private DisposableRefCount myRefCounter = new DisposableRefCount();

		public EasyDisposer()
		{
			lock (ourCentralDisposerLock)
			{
				if (ourCentralDisposer == null)
					ourCentralDisposer = new CentralEasyDisposer();
				++ourCentralDisposerUseCnt;
			}
		}

		~EasyDisposer()
		{
			ReleaseAll();
		}

		public void Dispose()
		{
			ReleaseAll();
		}

		public void Register(IDisposable resource)
		{
			Param.NotNull(resource);
			lock (ourCentralDisposerLock)
				ourCentralDisposer.Register(resource);
			myRefCounter.CreateEntry(resource);
		}

		public bool Reuse(IDisposable resource)
		{
			if (resource == null)
				return false;

			// check the local first
			if (myRefCounter.GetRefCount(resource) > 0)
			{
				// A repeated hold by this disposer raises only the local count, because the
				// central count tracks disposers, not holds.
				myRefCounter.IncRefCount(resource);
				return true;
			}

			lock (ourCentralDisposerLock)
			{
				if (ourCentralDisposer.Reuse(resource))
				{
					// This is this disposer's first hold on a resource that another disposer
					// registered, so the local entry starts at 1.
					myRefCounter.CreateEntry(resource);
					return true;
				}
			}
			return false;
		}

		public void RegisterOrReuse(IDisposable resource)
		{
			Param.NotNull(resource);
			lock (ourCentralDisposerLock)
			{
				// Monitor locks are re-entrant for the same thread, so Reuse and Register can take
				// this lock again inside.
				if (ourCentralDisposer.IsRegistered(resource))
					Reuse(resource);
				else
					Register(resource);
			}
		}

		public bool Release(IDisposable resource)
		{
			if (resource == null)
				return false;

			// Example: a resource held twice here has a local count of 2. The first Release leaves
			// 1 and returns true; the second reaches 0 and passes the release on to the central
			// counter.
			int refCnt = myRefCounter.DecRefCount(resource);
			if (refCnt == 0)
			{
				lock (ourCentralDisposerLock)
					ourCentralDisposer.Release(resource);
			}
			return refCnt >= 0;	// -1 means not there
		}

		public IDisposable Replace(IDisposable oldResource, IDisposable newResource)
		{
			// The new resource is taken before the old one is released, so Replace(r, r) raises
			// r's count to 2 and drops it back to 1, never reaching zero.
			if (newResource != null)
				RegisterOrReuse(newResource);
			if (oldResource != null)
				Release(oldResource);
			return newResource;
		}

		public void ReleaseAll()
		{
			lock (ourCentralDisposerLock)
			{
				// The flag makes ReleaseAll run once, so Dispose followed by the finalizer cannot
				// decrement the use count twice.
				if (myIsReleased) return;
				IDisposable[] disposables = myRefCounter.GetAll();
				// Each resource is released centrally once, whatever its local count, because the
				// central count tracks disposers, not holds.
				for(int i = 0; i < disposables.Length; ++i)
					ourCentralDisposer.Release(disposables[i]);

				myRefCounter.Clear();

				// When the last disposer releases, it tears down the central instance and disposes
				// anything still registered; the next constructor creates a fresh one.
				if (--ourCentralDisposerUseCnt == 0)
				{
					ourCentralDisposer.Dispose();
					ourCentralDisposer = null;
				}

				myIsReleased = true;
			}
		}

		/// <summary>
		/// The variable is passed by ref so the caller's reference is set to null after disposal; a
		/// null variable is ignored.
		/// </summary>
		public static void DoDispose(ref EasyDisposer disposer)
		{
			if (disposer != null)
			{
				disposer.Dispose();
				disposer = null;
			}
		}
	}
}
