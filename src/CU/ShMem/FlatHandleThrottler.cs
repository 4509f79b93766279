/*
 * Set accepts every FlatHandle and returns true; Get never yields one, always giving
 * FlatHandle.Null and false.
 */
using CU.Core;
using CU.Logger;

namespace CU.ShMem
{
	public class FlatHandleThrottler
	{
		private const bool IsThrottlingActive = false;

		public bool Set(FlatHandle data)
		{
			return true;
		}
		public bool Get(out FlatHandle data)
		{
			data = FlatHandle.Null;
			// False tells callers to ignore data, which holds only FlatHandle.Null.
			return false;
		}

		private bool myIsStarted;
		private bool myIsPending; // Always false if throttling is inactive.
		private FlatHandle myPending = FlatHandle.Null;
	}
}
