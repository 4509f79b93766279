/*
 * Ref-counted wrapper that starts with one reference; when the count drops to zero it disposes the
 * inner object once and clears it, so Inner then returns null.
 */
namespace CU.Core
{
	public class CoreRefCountedDisposableProxy<TInner> : CoreRefCountedBaseMT
		where TInner : class, System.IDisposable
	{
		public CoreRefCountedDisposableProxy(TInner inner) 
			: base(1) // Useful when the object is immediately used
		{
			myInner = inner;
		}

		protected override void OnReleased()
		{
			if (myInner != null)
			{ 
				myInner.Dispose();
				myInner = null;
			}
		}

		public TInner Inner
		{ 
			get { return myInner; }
		}

		TInner myInner;
	}
}
