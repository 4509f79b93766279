using System;
using CommonUtility;

namespace DalleZo.Avalanche.TimeSeriesSuite.Studies {
	/// <summary>
	/// Internal class - it cannot be used or subclassed outside of AvalancheFramework
	/// </summary>
	internal class CachingTimeSeriesIterator : TimeSeriesIterator {
		private readonly TimeSeriesIterator myInner;
		private readonly CachingTimeSeriesIteratorSource myDataSource;
		private TimeSeriesCache myCache;
		private int myCachePosition;

		public CachingTimeSeriesIterator(TimeSeriesIterator inner, CachingTimeSeriesIteratorSource dataSource) {
			this.myInner = inner;
			this.myDataSource = dataSource;
		}

		#region TimeSeriesIterator Members

		public bool Increment() {
			bool result = myInner.Increment();

			// If cache exists, we need to deal with it
			if (result && myCache != null) {
				// If this takes us to end of cached region, we need to expand it.
				// Note that after expanding it, this may be beyond the last valid element of the cache.
				// The code should continue to work fine because of the while loop in EnsureCacheIsOk.
				if (myCachePosition == myCache.Size)
					myCache.Expand();
				++myCachePosition;
			}

			return result;
		}

		public bool Decrement() {
			bool result = myInner.Decrement();
			if(result)
				--myCachePosition;
			return result;
		}

		public bool IsAtHead() {
			return myInner.IsAtHead();
		}

		public DateTime Time {
			get { return myInner.Time; }
		}

		public object ReadField(TimeSeriesField field) {
			// This will never be called!
			throw new NotSupportedException();
		}

		public int ReadIntField(TimeSeriesField field) {
			throw new NotSupportedException();
		}

		public long ReadLongField(TimeSeriesField field) {
			throw new NotSupportedException();
		}

		public double ReadDoubleField(TimeSeriesField field) {
			EnsureCacheIsOk();

			double result;
			if (myCachePosition >= 0 && myCachePosition < myCache.Size) {
				try {
					result = myCache.ReadDoubleField(myCachePosition, field);
				} catch {
					// Somehow the cache got broken by RefCount corruption from GlobalSVSSubscriptionManager
					// Rebuild and requery one final time
					myCache = null;
					// Fallback computes the value directly from a new study iterator on the inner
					// iterator.
					result = myDataSource.RecreateStudyIterator(myInner).ReadDoubleField(field);
				}
			} else {
				// If cache is still broken after above assertion, attempt an end-around
				// Do one last check here to ensure the read is even possible after the previous
				// EnsureCacheIsOk call
				myCache = null;
				return myDataSource.RecreateStudyIterator(myInner).ReadDoubleField(field);
			}

			return result;
		}

		public TimeSeriesIterator MakeCopy() {
			return new CachingTimeSeriesIterator(this);
		}
		#endregion

		private void EnsureCacheIsOk() {
			// If the cache doesn't exist, throw it out & get a new one that does exist
			bool cacheWasExpanded = false;
			if (myCache != null && myCachePosition >= 0) {
				// While cache exists and our current position
				// exceeds its limits, keep expanding the cache.
				while (myCachePosition >= myCache.Size) {
					cacheWasExpanded = myCache.Expand();
					if (!cacheWasExpanded)
						break;
				}
			}

			// If the cache was successfully expanded, we need to do nothing else
			// Otherwise, make the cache always big enough & set cache position correctly
			// so that it can be read from.
			if (cacheWasExpanded)
				return;

			// Otherwise fetch a cache covering Time, grow it until its last time reaches Time, and
			// relocate the position.
			myCache = myDataSource.GetCacheFor(Time);
			while (myCache.GetTimeAt(myCache.Size - 1) < Time) {
				if (!myCache.Expand())
					break;
			}

			myCachePosition = myCache.GetTimeIndex(Time);
		}

		private CachingTimeSeriesIterator(CachingTimeSeriesIterator other) {
			myInner = other.myInner.MakeCopy();
			// The copy shares the cache object with the original while owning a separate inner
			// iterator.
			myCache = other.myCache;
			myCachePosition = other.myCachePosition;
			this.myDataSource = other.myDataSource;
		}
	}
}
