/*
 * Walks one range and yields only the elements the accept delegate passes, keeping both the
 * position in the input (CurrentIndex) and the count of accepted elements so far (ResultIndex).
 * Enumerating through IEnumerable uses a clone with its own iterator and the same delegate.
 */
using System.Collections;
using System.Collections.Generic;

namespace CU.ShMem
{
	public class TRangeFilterBase<T> : IEnumerator<T>, IEnumerable<T>
		where T : unmanaged
	{
		protected TRangeIterator<T> myRd;
		protected DAccept<T> myDAccept;
		private int myResultIndex;

		public TRangeFilterBase(DAccept<T> dAccept, TRange<T> r, DCompare<T> dCompare = null)
		{
			myRd = new TRangeIterator<T>(r, dCompare);
			myDAccept = dAccept;
			Reset();
		}
		public TRangeFilterBase(DAccept<T> dAccept, TRangeIterator<T> rd)
		{
			myRd = rd;
			myDAccept = dAccept;
			Reset();
		}
		public void Dispose()
		{
			if (myRd != null)
			{
				myRd.Dispose();
				myRd = null;
			}
			myDAccept = null;
			myResultIndex = -1;
		}
		/// <summary>
		/// Moves the iterator before the first element so the first MoveNext tests element 0.
		/// </summary>
		public void Reset()
		{
			myRd.Reset();
			myResultIndex = -1;
		}
		private TRangeFilterBase(TRangeFilterBase<T> other)
		{
			myRd = other.myRd.Clone();
			myDAccept = other.myDAccept;
			Reset();
		}
		protected TRangeFilterBase<T> Clone()
		{
			return new TRangeFilterBase<T>(this);
		}

		public bool IsCurrentValid
		{
			get
			{
				return myRd.IsCurrentValid;
			}
		}
		public T Current
		{
			get
			{
				// SafeCurrent throws IndexOutOfRangeException when the iterator is off the range,
				// such as before the first MoveNext.
				return myRd.SafeCurrent;
			}
		}
		public int CurrentIndex
		{
			get
			{
				return myRd.CurrentIndex;
			}
		} // index in input array
		public int ResultIndex
		{
			get
			{
				return myResultIndex;
			}
		} // index in result array

		public bool MoveNext()
		{
			// Rejected elements are skipped without changing ResultIndex; reaching the end returns
			// false.
			while (myRd.MoveNext())
			{
				if (myDAccept(myRd.Current))
				{
					myResultIndex++;
					return true;
				}
			}
			return false;
		}

		T IEnumerator<T>.Current
		{
			get
			{
				return Current;
			}
		}
		object IEnumerator.Current
		{
			get
			{
				return Current;
			}
		}
		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			return Clone();
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return Clone();
		}
	}
}
