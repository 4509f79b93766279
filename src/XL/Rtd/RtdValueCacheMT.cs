/*
 * Wraps one RtdValueCache behind a lock on this object, so updates and Excel's refresh take turns.
 * A refresh returns all values and leaves the cache empty.
 */
using System;
using CU.ShMem;

namespace XL.Rtd
{
	internal class RtdValueCacheMT
	{
		public void Clear()
		{
			lock(this) myData.Clear();
		}

		public bool Update(int key, FlatPtr value)
		{
			lock(this) return myData.Replace(key, value);
		}

		public bool Remove(int key)
		{
			lock(this) return myData.Remove(key);
		}

		public Array GetRefreshData(ref int topicCount)
		{
			lock(this) {
				var result = myData.GetRefreshData(ref topicCount);
				myData.Clear();
				return result;
			}
		}

		private RtdValueCache myData = new();
	}
}
