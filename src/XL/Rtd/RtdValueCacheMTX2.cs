/*
 * Uses the same pending-then-flush split as RtdValueCacheMTX, but over RtdValueCache2, so a
 * refresh skips handles whose file does not resolve. Update and Remove touch myPending without the
 * lock; only the flush and refresh steps hold it.
 */
using System;
using CU.ShMem;

namespace XL.Rtd
{
	internal class RtdValueCacheMTX2
	{
		public void Clear()
		{
			myPending.Clear();
			lock(this) myData.Clear();
		}

		public bool Update(int key, FlatHandle value) => myPending.Replace(key, value);
		
		public bool Remove(int key)
		{
			var removedPending = myPending.Remove(key);
			bool removedData;
			lock(this) removedData = myData.Remove(key);
			return removedPending || removedData;
		}

		public bool FlushUpdates()
		{
			if(myPending.Count == 0) return false;
			lock(this) {
				myData.Merge(myPending);
				myPending.Clear();
				return true;
			}
		}

		public Array GetRefreshData(ref int topicCount)
		{
			lock(this) {
				var result = myData.GetRefreshData(ref topicCount);
				myData.Clear();
				return result;
			}
		}

		private RtdValueCache2 myPending = new();
		private RtdValueCache2 myData = new();
	}
}
