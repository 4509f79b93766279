/*
 * Sorting helpers that work through the ICoreArray interfaces with GetAt, SetAt and Swap, so any
 * array type exposing them can be checked or sorted in place. QSort runs a recursive partition
 * sort and hands ranges of four or fewer items to a small exchange sort; BubbleSort applies that
 * exchange sort to the whole range. SortLastItem keeps an array ordered after one item has been
 * appended, using CoreFind.BinaryInsert to find its slot and ShiftItems to open a gap. Overloads
 * taking a Func wrap it in DelegateComparer and forward to the IComparer versions.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CU.Core
{
	//--------------------------------------------------------------------------
	// CoreSort
	//--------------------------------------------------------------------------
	/// <summary>Searching and sorting methods operate on ICoreArray to allow copy-less/pin-free or strong/weak referenced byte array types to all use the same code</summary>
	public class CoreSort {
		/// <summary>Returns true if array is sorted</summary>
		public static bool IsSorted<T>(ICoreArrayViewT<T> arr, IComparer<T> comparer = null) {
			// When no comparer can be resolved the answer is false, even for an empty array.
			if(!CoreUtil.ResolveComparer(ref comparer)) return false;
			if (arr.Count < 2) return true;

			T last = arr.GetAt(0);
			for(int ix = 1; ix < arr.Count; ix++) {
				T item = arr.GetAt(ix);
				// Only a strictly greater predecessor fails the check, so equal neighbours such as
				// {1,2,2,3} pass.
				if(comparer.Compare(last,item) > 0) {
					return false;
				}
				last = item;
			}
			return true;
		}
		public static bool SortLastItem<T>(ICoreArrayRangeT<T> arr, IComparer<T> comparer = null) {
			CoreUtil.ResolveComparerOrThrow(ref comparer);
			if (arr.Count < 2) return false; // Nothing to do - alreadys sorted
			int lastIndex = arr.Count - 1;
			T item = arr.GetAt(lastIndex);
			// Items before the last are expected to be in order already. For {1,3,5,2} the search
			// for 2 gives index 1, ShiftItems moves 3 and 5 up one slot over the old last position
			// giving {1,3,3,5}, and SetAt writes 2 at index 1 for {1,2,3,5}.
			int index = CoreFind.BinaryInsert(arr,item,comparer);
			if (index < 0 || index == lastIndex) return false; // Not inserted, nothing to do - alreadys sorted

			int fromCount = (lastIndex - index); // fromIndex
			int offset = 1;
			ShiftItems(arr,index,fromCount,offset);
			arr.SetAt(index,item);
			return true;
		}
		//--------------------------------------------------------------------------
		// QSort
		//--------------------------------------------------------------------------
		/// <summary>QSort entire array </summary>
		public static void QSort<T>(ICoreArrayRangeT<T> arr, IComparer<T> comparer = null) {
			CoreUtil.ResolveComparerOrThrow(ref comparer);
			// An empty array gives right = -1, which falls into the small-range path and does
			// nothing.
			qsortPartition(arr,0,arr.Count - 1,comparer);
		}
		/// <summary>BubbleSort entire array</summary>
		public static void BubbleSort<T>(ICoreArrayRangeT<T> arr, IComparer<T> comparer = null) {
			CoreUtil.ResolveComparerOrThrow(ref comparer);
			bubbleSortPartition(arr,0,arr.Count - 1,comparer);
		}
		public static bool IsSorted<T>(ICoreArrayViewT<T> arr, Func<T,T,int> dCompare) {
			return IsSorted(arr,new DelegateComparer<T>(dCompare));
		}
		public static bool SortLastItem<T>(ICoreArrayRangeT<T> arr, Func<T,T,int> dCompare) {
			return SortLastItem(arr,new DelegateComparer<T>(dCompare));
		}
		public static void QSort<T>(ICoreArrayRangeT<T> arr, Func<T,T,int> dCompare) {
			QSort(arr,new DelegateComparer<T>(dCompare));
		}
		public static void BubbleSort<T>(ICoreArrayRangeT<T> arr, Func<T,T,int> dCompare) {
			BubbleSort(arr,new DelegateComparer<T>(dCompare));
		}

		//--------------------------------------------------------------------------
		// Move
		//--------------------------------------------------------------------------
		private static void Move <T>(ICoreArrayRangeT<T> arr, int fromIndex, int toIndex) {
			arr.SetAt(toIndex,arr.GetAt(fromIndex));
		}
		private static void ShiftItems <T>(ICoreArrayRangeT<T> arr, int fromIndex, int fromCount, int offset) {
			if (offset == 0 || fromCount == 0) return;
			// Direction matters because source and target ranges overlap, and copying in the wrong
			// order would overwrite items before they are read. For fromIndex 1, count 2, offset
			// 1, index 2 moves to 3 first, then index 1 moves to 2.
			if (offset >= 0) {
				// Moving up / Insert: copy from high index to low index
				int fromIndex0 = fromIndex + fromCount - 1;
				int toIndex = fromIndex0 + offset;
				while (fromCount-- > 0) Move(arr,fromIndex0--,toIndex--);
			} else {
				// Moving down / Remove: copy from low index to high index
				int fromIndex0 = fromIndex;
				int toIndex = fromIndex + offset;
				while (fromCount-- > 0) Move(arr,fromIndex0++,toIndex++);
			}
		}
		//--------------------------------------------------------------------------
		// qsort private methods
		//--------------------------------------------------------------------------
		private static void QSort<T>(ICoreArrayRangeT<T> arr, int left, int right, IComparer<T> comparer) {
			if(left < right) {
				int pivot = QSortPartition(arr,left,right,comparer);
				if(pivot > 1) QSort(arr,left,pivot - 1,comparer);
				if(pivot + 1 < right) QSort(arr, pivot + 1,right,comparer);
			}
		}
		private static int QSortPartition<T>(ICoreArrayRangeT<T> arr, int left, int right, IComparer<T> comparer) {
			T pivot = arr.GetAt(left);
			while(true) {
				while(comparer.Compare(arr.GetAt(left),pivot) < 0) left++;
				while(comparer.Compare(arr.GetAt(right),pivot) > 0) right--;
				if(left >= right) return right;

				T leftValue = arr.GetAt(left);
				T rightValue = arr.GetAt(right);
				if(comparer.Compare(leftValue,rightValue) == 0) return right;
				CoreArrayRange.Swap(arr,left,right);
			}
		}

		//--------------------------------------------------------------------------
		// qsortPartion/bubbleSortPartition
		//--------------------------------------------------------------------------
		private static void qsortPartition<T>(ICoreArrayRangeT<T> arr, int left, int right, IComparer<T> comparer) {
			// Cutoff to use bubble sort
			if ((right - left) <= 3) { bubbleSortPartition(arr,left,right,comparer); return; }
			int i = left;
			int j = right;
			// The pivot value is copied before any swap, so swaps that later move the item at left
			// do not change what is compared against.
			T pivot = arr.GetAt(left);
			while (true) {
				while (comparer.Compare(arr.GetAt(i),pivot) < 0) i++;
				while (comparer.Compare(arr.GetAt(j),pivot) > 0) j--;
				// After a swap both indices step past the swapped pair; the loop ends once i
				// passes j, leaving left..j no greater than the pivot and i..right no smaller.
				if (i <= j) {
					CoreArrayRange.Swap(arr,i,j);
					i++;
					j--;
				}
				if (i <= j) continue;
				break;
			}
			// A side is recursed into only when it holds at least two items.
			if (left < j) qsortPartition(arr,left,j,comparer);
			if (i < right) qsortPartition(arr,i,right,comparer);
		}
		private static void bubbleSortPartition<T>(ICoreArrayRangeT<T> arr, int left, int right, IComparer<T> comparer) {
			// Used for small partitions where the count is low
			for(int ixI = left; ixI < right; ixI++) for(int ixJ = ixI; ixJ <= right; ixJ++) {
				// Each outer position ixI is compared with every later position and swapped
				// whenever out of order, so after the pass for ixI the smallest item of ixI..right
				// sits at ixI.
				if (comparer.Compare(arr.GetAt(ixI),arr.GetAt(ixJ)) > 0) {
					CoreArrayRange.Swap(arr, ixI, ixJ);
				}
			}
		}

		//--------------------------------------------------------------------------
		// UnitTest
		//--------------------------------------------------------------------------
		public static void UnitTest() {
			int reverseCompare(int x, int y) { return (y - x); }
			// reverseCompare flips the order, so this sort yields {6,5,4,3,2,1}.
			QSort(new CoreArray<int>(new int[6]{2,4,6,5,3,1}), reverseCompare);
		}

		//--------------------------------------------------------------------------
		// DelegateComparer
		//--------------------------------------------------------------------------
		private struct DelegateComparer<T> : IComparer<T> {
			/// <summary>
			/// Lets the Func overloads reuse the IComparer code paths unchanged.
			/// </summary>
			public DelegateComparer(Func<T,T,int> dCompare) { myDCompare = dCompare; }
			public int Compare(T x, T y) { return myDCompare(x,y); }
			private Func<T,T,int> myDCompare;
		}
	}
}
