/*
 * Merges two sorted ranges in one forward pass to enumerate their union, difference or
 * intersection. The base class holds two range iterators, both placed on their first element by
 * Reset, and each subclass's MoveNext compares the two current elements and calls Move1, Move2 or
 * MoveBoth, which record the source indices of the emitted element and then advance the chosen
 * iterators. Index1 and Index2 are -1 for a side that did not contribute, and ResultIndex counts
 * emitted elements from 0. Enumerating through IEnumerable works on a clone, so it leaves this
 * instance's position alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CU.Core;

namespace CU.ShMem
{
	public class TRangeJoinBase<T> : IEnumerator<T>, IEnumerable<T>
		where T : unmanaged
	{
		protected TRangeIterator<T> myRd1;
		protected TRangeIterator<T> myRd2;

		public TRangeJoinBase(TRange<T> r1, TRange<T> r2, DCompare<T> dCompare = null)
		{
			myRd1 = new TRangeIterator<T>(r1, dCompare);
			myRd2 = new TRangeIterator<T>(r2, dCompare);
			Reset();
		}
		public TRangeJoinBase(TRangeIterator<T> rd1, TRangeIterator<T> rd2)
		{
			myRd1 = rd1;
			myRd2 = rd2;
			Reset();
		}
		private TRangeJoinBase(TRangeJoinBase<T> other)
		{
			myRd1 = other.myRd1.Clone();
			myRd2 = other.myRd2.Clone();
			Reset();
		}
		private TRangeJoinBase<T> Clone()
		{
			return new TRangeJoinBase<T>(this);
		}
		/// <summary>
		/// Disposes both iterators, including ones handed to the iterator constructor.
		/// </summary>
		public void Dispose()
		{
			if (myRd1 != null)
			{
				myRd1.Dispose();
				myRd1 = null;
			}
			if (myRd2 != null)
			{
				myRd2.Dispose();
				myRd2 = null;
			}
		}

		public void Reset()
		{
			myRd1.MoveFirst();
			myRd2.MoveFirst();
			myResultIndex = -1;
			myIndex1 = -1;
			myIndex2 = -1;
		}

		public virtual int MinCount
		{
			get
			{
				return 0;
			}
		}
		public virtual int MaxCount
		{
			get
			{
				return myRd1.Count + myRd2.Count;
			}
		}
		/// <summary>
		/// Runs the whole join from the start, so it leaves the join exhausted; call Reset before
		/// enumerating again.
		/// </summary>
		public int ExactCount()
		{
			Reset();
			int total = 0;
			while (MoveNext())
			{
				total++;
			}
			return total;
		}

		protected int myResultIndex;
		protected int myIndex1;
		protected int myIndex2;

		public virtual bool MoveNext()
		{
			return false;
		}

		public int ResultIndex
		{
			get
			{
				return myResultIndex;
			}
		}
		public bool IsIndex1
		{
			get
			{
				return myIndex1 >= 0;
			}
		}
		public bool IsIndex2
		{
			get
			{
				return myIndex2 >= 0;
			}
		}
		public int Index1
		{
			get
			{
				return myIndex1;
			}
		}
		public int Index2
		{
			get
			{
				return myIndex2;
			}
		}

		T IEnumerator<T>.Current
		{
			get
			{
				return GetCurrent();
			}
		}
		object IEnumerator.Current
		{
			get
			{
				return GetCurrent();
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
		/// <summary>
		/// Prefers side 1's element when both sides matched; SafeGetAt on side 2 range-checks the
		/// index, which is -1 after MoveEnd.
		/// </summary>
		public T GetCurrent(bool addRef = false)
		{
			if (IsIndex1)
			{
				return myRd1.GetAt(myIndex1, addRef);
			}
			else
			{
				return myRd2.SafeGetAt(myIndex2, addRef);
			}
		}
		/// <summary>
		/// Records the iterator's index before advancing it, because between calls the iterators
		/// sit on the next unread element.
		/// </summary>
		protected bool Move1()
		{
			myIndex1 = myRd1.CurrentIndex;
			myIndex2 = -1;

			myRd1.MoveNext();
			myResultIndex++;
			return true;
		}
		protected bool Move2()
		{
			myIndex1 = -1;
			myIndex2 = myRd2.CurrentIndex;

			myRd2.MoveNext();
			myResultIndex++;
			return true;
		}
		protected bool MoveBoth()
		{
			myIndex1 = myRd1.CurrentIndex;
			myIndex2 = myRd2.CurrentIndex;
			myRd1.MoveNext();
			myRd2.MoveNext();
			myResultIndex++;
			return true;
		}
		/// <summary>
		/// Clears both indices and ResultIndex so IsIndex1, IsIndex2 and ResultIndex all report no
		/// current element.
		/// </summary>
		protected bool MoveEnd()
		{
			myIndex1 = -1;
			myIndex2 = -1;
			myResultIndex = -1;
			return false;
		}

	}

	public class TRangeUnion<T> : TRangeJoinBase<T>
		where T : unmanaged
	{
		public TRangeUnion(TRange<T> r1, TRange<T> r2, DCompare<T> dCompare = null) : base (r1, r2, dCompare)
		{
		}
		public TRangeUnion(TRangeIterator<T> rd1, TRangeIterator<T> rd2) : base(rd1, rd2)
		{
		}
		public override int MinCount
		{
			get
			{
				return Math.Max(myRd1.Count, myRd2.Count);
			}
		}
		public override int MaxCount
		{
			get
			{
				return myRd1.Count + myRd2.Count;
			}
		}

		/// <summary>
		/// Emits equal elements once, with both indices set. Tracing [1,3,5] with [3,4]: 1 from
		/// side 1, 3 from both, 4 from side 2, 5 from side 1, then the end.
		/// </summary>
		public override bool MoveNext()
		{
			if (myRd1.IsCurrentValid == false)
			{
				if (myRd2.IsCurrentValid == false)
				{
					return MoveEnd();
				}
				return Move2();
			}
			if (myRd2.IsCurrentValid == false)
			{
				return Move1();
			}
			int c = myRd1.CompareCurrentTo(myRd2.Current);
			if (c < 0)
			{
				return Move1();
			}
			if (c > 0)
			{
				return Move2();
			}
			return MoveBoth();
		}
	}

	public class TRangeDifference<T> : TRangeJoinBase<T>
		where T : unmanaged
	{
		public TRangeDifference(TRange<T> r1, TRange<T> r2, DCompare<T> dCompare = null) : base(r1, r2, dCompare)
		{
		}
		public TRangeDifference(TRangeIterator<T> rd1, TRangeIterator<T> rd2) : base(rd1, rd2)
		{
		}
		public override int MaxCount
		{
			get
			{
				return myRd1.Count;
			}
		}
		public override int MinCount
		{
			get
			{
				return Math.Max(0, myRd1.Count - myRd2.Count);
			}
		}

		/// <summary>
		/// Skips side 1 elements equal to side 2's current one and advances side 2 past smaller
		/// elements; [1,3,5] minus [3,4] emits 1 and 5.
		/// </summary>
		public override bool MoveNext()
		{
			while (true)
			{
				if (myRd1.IsCurrentValid == false)
				{
					return MoveEnd();
				}
				// Once side 2 is exhausted every remaining side 1 element is emitted.
				if (myRd2.IsCurrentValid == false)
				{
					break;
				}
				int c = myRd1.CompareCurrentTo(myRd2.Current);
				if (c < 0)
				{
					break;
				}
				if (c == 0)
				{
					myRd1.MoveNext();
					continue;
				}
				myRd2.MoveNext();
			}
			return Move1();
		}
	}

	public class TRangeIntersection<T> : TRangeJoinBase<T>
		where T : unmanaged
	{
		public TRangeIntersection(TRange<T> r1, TRange<T> r2, DCompare<T> dCompare = null) : base(r1, r2, dCompare)
		{
		}
		public TRangeIntersection(TRangeIterator<T> rd1, TRangeIterator<T> rd2) : base(rd1, rd2)
		{
		}
		public override int MaxCount
		{
			get
			{
				return Math.Min(myRd1.Count, myRd2.Count);
			}
		}
		public override int MinCount
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Advances whichever side is smaller until they match; [1,3,5] with [3,4] emits only 3,
		/// with side 1's element returned as current.
		/// </summary>
		public override bool MoveNext()
		{
			while (myRd1.IsCurrentValid && myRd2.IsCurrentValid)
			{
				int c = myRd1.CompareCurrentTo(myRd2.Current);
				if (c == 0)
				{
					return MoveBoth();
				}
				if (c < 0)
				{
					myRd1.MoveNext();
				}
				else
				{
					myRd2.MoveNext();
				}
			}
			return MoveEnd();
		}
	}
}
