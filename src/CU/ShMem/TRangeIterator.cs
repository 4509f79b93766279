/*
 * Moves a raw pointer through the contiguous memory of a TRange, so a position is valid only while
 * the range contains the pointer; one before the start and the end pointer serve as before-first
 * and after-last. Sorted lookups ask the range's SortedIndexOf methods for an index under the
 * iterator's comparer and jump there. When T is FlatHandle, element reads can take an extra
 * reference, and the static helpers reinterpret the element's bytes as a handle to add or release
 * references; for other T they do nothing. The three-type-parameter subclass supplies a comparer
 * built once per type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CU.Core;

namespace CU.ShMem
{
	public class TRangeIterator<T> : CoreRefCountedBaseMT, ICoreSortedIteratorT<T>
		where T : unmanaged // std::ForwardIterator
	{
		private TRange<T> myRange;
		private DCompare<T> myCompare;
		private unsafe T *myCurrent;

		//
		// Constructors
		//
		public unsafe TRangeIterator(TRange<T> range, DCompare<T> dCompare, bool verifyIsSorted = false) : base(1)
		{ // std::ForwardIterator begin
			myRange = range;
			myCompare = dCompare;
			// A null comparer falls back to TSortUtil's default comparison for T.
			if (myCompare == null)
			{
				myCompare = TSortUtil<T, T, T>.Compare;
			}
			myCurrent = myRange.PtrBegin;
			
			if (verifyIsSorted)
			{
				// Throws a plain Exception when the range is not sorted under the chosen comparer.
				VerifyIsSorted(true);
			}
		}
		private unsafe TRangeIterator(TRangeIterator<T> other) : base(1)
		{
			myRange = other.myRange;
			myCompare = other.myCompare;
			// The clone points into the same memory with the same comparer and position, but moves
			// independently.
			myCurrent = other.myCurrent;
		}
		protected override void OnReleased()
		{
		}
		public TRangeIterator<T> Clone()
		{
			return new TRangeIterator<T>(this);
		}

		ICoreSortedIteratorT<T> ICoreSortedIteratorT<T>.Clone()
		{
			return Clone();
		}
		ICoreIteratorT<T> ICoreIteratorT<T>.Clone()
		{
			return Clone();
		}
		ICoreSortedIterator ICoreSortedIterator.Clone()
		{
			return Clone();
		}
		ICoreIterator ICoreIterator.Clone()
		{
			return Clone();
		}

		public unsafe bool IsCurrentValid
		{
			get
			{
				return myRange.Contains(myCurrent);
			}
		}
		public unsafe bool IsBeforeFirst
		{
			get
			{
				return myCurrent < myRange.PtrBegin;
			}
		}
		public unsafe bool IsAfterLast
		{
			get
			{
				return myCurrent >= myRange.PtrEnd;
			}
		}
		public bool VerifyCurrent(bool throwIfNotValid)
		{
			if (IsCurrentValid)
			{
				return true;
			}
			if (throwIfNotValid)
			{
				throw new IndexOutOfRangeException();
			}
			return false;
		}
		public unsafe T Current
		{
			get
			{
				return *myCurrent;
			}
		}
		public unsafe int CurrentIndex
		{
			get
			{
				return myRange.PtrOffset(myCurrent);
			}
			set
			{
				// No bounds check; an index outside the range leaves the cursor invalid.
				myCurrent = myRange.PtrBegin + value;
			}
		}
		public unsafe T GetAt(int index, bool addRef = false)
		{ // std::ForwardIterator
			// Unlike SafeGetAt, does no Contains check of its own; with addRef set and T being
			// FlatHandle, the caller receives an extra reference to release.
			return AddRefIf(*myRange.PtrAt((uint)index), addRef);
		}
		public T SafeGetAt(int index, bool addRef = false)
		{
			// Negative indices become large unsigned values before the range check.
			if (!myRange.Contains((uint)index))
			{
				return default(T);
			}
			return GetAt(index, addRef);
		}
		public unsafe T SafeCurrent
		{
			get
			{
				// VerifyCurrent(true) throws IndexOutOfRangeException when the cursor is off the
				// range.
				if (VerifyCurrent(true) == false)
				{
					return default(T);
				}
				return Current;
			}
			set
			{
				if (VerifyCurrent(true) == false)
				{
					return;
				}
				*myCurrent = value;
			}
		}
		public int SafeCurrentIndex
		{
			get
			{
				if (IsCurrentValid == false)
				{
					return -1;
				}
				return CurrentIndex;
			}
			set
			{
				// The cursor moves before the check, so a bad index throws but leaves the cursor
				// at that out-of-range position.
				CurrentIndex = value;
				VerifyCurrent(true);
			}
		}


		public unsafe void MoveToEnd()
		{ // std::ForwardIterator end
			myCurrent = myRange.PtrEnd;
		}
		public unsafe bool MoveTo(int index)
		{
			// An index of -1 lands on the before-first position and returns false.
			myCurrent = myRange.PtrBegin + index;
			return IsCurrentValid;
		}
		public unsafe void Reset()
		{
			myCurrent = myRange.PtrBegin - 1;
		}
		public unsafe bool MoveFirst()
		{
			myCurrent = myRange.PtrFront;
			return IsCurrentValid;
		}
		public unsafe bool MoveLast()
		{
			myCurrent = myRange.PtrBack;
			return IsCurrentValid;
		}
		public unsafe void MoveBeforeFirst()
		{
			myCurrent = myRange.PtrBegin - 1;
		}
		public unsafe void MoveAfterLast()
		{
			myCurrent = myRange.PtrEnd;
		}
		public unsafe bool MoveNext()
		{ // std::ForwardIterator next
			// Pre-increment moves first and then tests, so stepping off the end leaves the cursor
			// after-last.
			return myRange.Contains(++myCurrent);
		}
		public unsafe bool MovePrev()
		{ // std::BidirectionalIterator prev
			return myRange.Contains(--myCurrent);
		}

		public int Count
		{
			get
			{
				return (int)myRange.Count;
			}
		}
		public unsafe int CountBeforeCurrent
		{
			get
			{
				// Equals the current index; the before-first position gives -1.
				return (int)(myCurrent - myRange.PtrBegin);
			}
		}
		public unsafe int CountFromCurrent
		{
			get
			{
				if (IsCurrentValid == false)
				{
					return 0;
				}
				// Elements from the cursor to the end inclusive: in a range of 5 with the cursor
				// at index 2 this is 3.
				return (int)(myRange.PtrEnd - myCurrent);
			}
		}

		// 
		// Sorted methods
		//
		public int Compare(T value1, T value2)
		{
			return myCompare(value1, value2);
		}
		public int CompareCurrentTo(T value)
		{
			return myCompare(Current, value);
		}
		public bool IsSorted
		{
			get
			{
				return myRange.IsSorted(myCompare);
			}
		}
		public bool VerifyIsSorted(bool throwIfNotSorted)
		{
			if (IsSorted)
			{
				return true;
			}
			if (throwIfNotSorted)
			{
				throw new Exception();
			}
			return false;
		}
		public bool Find(T value, ECoreCompare cc = ECoreCompare.EQ)
		{
			switch (cc)
			{
				case ECoreCompare.EQ:
					return FindEQ(value);
				case ECoreCompare.LT:
					return FindLT(value);
				case ECoreCompare.LE:
					return FindLE(value);
				case ECoreCompare.GT:
					return FindGT(value);
				case ECoreCompare.GE:
					return FindGE(value);
					
			}
			return false;
		}
		public bool FindEQ(T value)
		{
			return MoveTo(myRange.SortedIndexOfEQ(value, myCompare));
		}
		public bool FindGE(T value)
		{
			return MoveTo(myRange.SortedIndexOfGE(value, myCompare));
		}
		public bool FindLE(T value)
		{
			return MoveTo(myRange.SortedIndexOfLE(value, myCompare));
		}
		public bool FindGT(T value)
		{
			
			// If the element FindGE lands on compares equal to value, one MoveNext steps past it;
			// otherwise it is already greater.
			if (FindGE(value) == false)
			{
				return false;
			}
			if (myCompare(value, Current) != 0)
			{
				return true;
			}
			return MoveNext();
		}
		public bool FindLT(T value)
		{
			if (FindLE(value) == false)
			{
				return false;
			}
			// Mirror of FindGT: an equal match from FindLE is left with one MovePrev.
			if (myCompare(value, Current) != 0)
			{
				return true;
			}

			return MovePrev();
		}
		public bool Find(object objValue, ECoreCompare cc = ECoreCompare.EQ)
		{
			// A boxed value of another type returns false without moving the cursor.
			if (objValue is T)
			{
				T value = (T)objValue;
				return Find(value, cc);
			}
			return false;
		}

		public bool FindEQ(object objValue)
		{
			if (objValue is T)
			{
				T value = (T)objValue;
				return FindEQ(value);
			}
			return false;
		}
		public bool FindGE(object objValue)
		{
			if (objValue is T)
			{
				T value = (T)objValue;
				return FindGE(value);
			}
			return false;
		}
		public bool FindLE(object objValue)
		{
			if (objValue is T)
			{
				T value = (T)objValue;
				return FindLE(value);
			}
			return false;
		}
		public bool FindGT(object objValue)
		{
			if (objValue is T)
			{
				T value = (T)objValue;
				return FindGT(value);
			}
			return false;
		}
		public bool FindLT(object objValue)
		{
			if (objValue is T)
			{
				T value = (T)objValue;
				return FindLT(value);
			}
			return false;
		}

		//
		// IEnumerator
		//
		T IEnumerator<T>.Current
		{
			get
			{
				// Interface access goes through SafeCurrent, so reading before the first MoveNext
				// throws IndexOutOfRangeException.
				return SafeCurrent;
			}
		}
		object IEnumerator.Current
		{
			get
			{
				return SafeCurrent;
			}
		}

		//
		// FlatHandle specializations
		//
		private static bool IsFlatHandle
		{
			get
			{
				return typeof(T) == typeof(FlatHandle);
			}
		}
		private static unsafe FlatHandle AsFlatHandle(T item)
		{
			// Reinterprets the bytes of item as a FlatHandle; callers check IsFlatHandle first.
			return *(FlatHandle*)&item;
		}
		private static T AddRef(T item)
		{
			if (IsFlatHandle)
			{
				AsFlatHandle(item).AddRef();
			}
			return item;
		}
		private static T AddRefIf(T item, bool addRef)
		{
			if (IsFlatHandle & addRef)
			{
				AsFlatHandle(item).AddRef();
			}
			return item;
		}
		private static T Release(T item)
		{
			if (IsFlatHandle)
			{
				AsFlatHandle(item).Release();
			}
			return item;
		}
		private static void Replace(ref T dst, T src)
		{
			if (IsFlatHandle)
			{
				// AddRef comes before Release so that replacing a handle with itself never drops
				// its count before the new reference is taken.
				AsFlatHandle(src).AddRef();
				AsFlatHandle(dst).Release();
			}
			dst = src;
		}
	}

	public class TRangeIterator<TItem, TItemView, TXItem> : TRangeIterator<TItem>
		where TItem : unmanaged
		where TItemView : unmanaged 
	{
		private static DCompare<TItem> ourCompare;

		public TRangeIterator(TRange<TItem> range, bool verifyIsSorted = false) : base(range, ourCompare, verifyIsSorted)
		{
		}

		static TRangeIterator()
		{
			// Runs once per closed generic type before any instance exists, so ourCompare is set
			// when the constructor passes it to the base; a null result would fall back to the
			// base default.
			ourCompare = TSortUtil<TItem, TItemView, TXItem>.GetDefaultCompareItem();
		}

		private class TSortUtil : TSortUtil<TItem, TItemView, TXItem>
		{
		}
	}

}
