/*
 * Splits the cache in two. Update and Remove work on myPending without the lock. FlushUpdates
 * merges the pending values into myData under the lock. GetRefreshData reads and empties myData
 * under that same lock. Updates reach Excel only after a flush.
 */
using System;
using CU.ShMem;

namespace XL.Rtd
{
	internal class RtdValueCacheMTX
	{
		public void Clear()
		{
			myPending.Clear();
			lock(this) myData.Clear();
		}

		public bool Update(int key, FlatPtr value) => myPending.Replace(key, value);
		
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

		private RtdValueCache myPending = new();
		private RtdValueCache myData = new();
	}
}
