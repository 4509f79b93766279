using System;
using System.Collections;
using System.Collections.Generic;

namespace CU.Core
{
	//--------------------------------------------------------------------------
	// BinarySearchResult
	//--------------------------------------------------------------------------
	public struct BinarySearchResult {
		/// <summary>
		/// Negative raw index marks a search that could not run.
		/// </summary>
		public static readonly BinarySearchResult Error = new BinarySearchResult(-1, false);
		/// <summary>
		/// Position of the first item &gt;= the searched value; equals Count when every item is
		/// smaller.
		/// </summary>
		public readonly int RawIndexGE;
		public readonly bool IsEQ;

		public BinarySearchResult(int indexGE, bool isEq) { RawIndexGE = indexGE; IsEQ = isEq; }

		public bool IsError => RawIndexGE < 0;

		/// <returns>EQ index, -1 if not found</returns>
		public int IndexEQ() { return IsEQ ? RawIndexGE : -1; }
		/// <returns>GE index, -1 if not found</returns>
		public int IndexGE(int count) { return RawIndexGE < count ? RawIndexGE : -1; }
		/// <returns>GT index, -1 if not found</returns>
		public int IndexGT(int count) { int ix = IsEQ ? RawIndexGE + 1 : RawIndexGE; return ix < count ? ix : -1; }
		/// <returns>LE index, -1 if not found</returns>
		public int IndexLE() { int ix = IsEQ ? RawIndexGE : RawIndexGE - 1; return ix >= 0 ? ix : -1; }
		/// <returns>LT index, -1 if not found</returns>
		public int IndexLT() { return RawIndexGE - 1; }

		/// <summary>Valid index if search value does not already exist, -1 if it already exists</summary>
		public int InsertIndex() { return IsEQ ? -1 : RawIndexGE; }

		/// <returns>Index depending on CF result, -1 on failure</returns>
		public int Index(ECoreCompare cf, int count) {
			switch (cf) {
				case ECoreCompare.EQ: return IndexEQ();
				case ECoreCompare.GE: return IndexGE(count);
				case ECoreCompare.GT: return IndexGT(count);
				case ECoreCompare.LE: return IndexLE();
				case ECoreCompare.LT: return IndexLT();
				case ECoreCompare.II: return InsertIndex();
				default: return -1;
			}
		}
	}

	//--------------------------------------------------------------------------
	// CoreFind
	//--------------------------------------------------------------------------
	public static class CoreFind {
		/// <summary>Uses binary search assuming array is sorted. Returns index depending on comparison or -1 if no such item</summary>
		public static int BinaryEQ<T>(ICoreArrayViewT<T> arr, T value, IComparer<T> comparer = null) {
			// These wrappers all assume the array is sorted by the same comparer; otherwise
			// results are meaningless.
			return BinarySearch(arr,value,comparer).IndexEQ();
		}
		public static int BinaryGE<T>(ICoreArrayViewT<T> arr, T value, IComparer<T> comparer = null) {
			return BinarySearch(arr,value,comparer).IndexGE(arr.Count);
		}
		public static int BinaryGT<T>(ICoreArrayViewT<T> arr, T value, IComparer<T> comparer = null) {
			return BinarySearch(arr,value,comparer).IndexGT(arr.Count);
		}
		public static int BinaryLE<T>(ICoreArrayViewT<T> arr, T value, IComparer<T> comparer = null) {
			return BinarySearch(arr,value,comparer).IndexLE();
		}
		public static int BinaryLT<T>(ICoreArrayViewT<T> arr, T value, IComparer<T> comparer = null) {
			return BinarySearch(arr,value,comparer).IndexLT();
		}
		public static int Binary<T>(ICoreArrayViewT<T> arr, T value, ECoreCompare cf = ECoreCompare.EQ, IComparer<T> comparer = null) {
			return BinarySearch(arr,value,comparer).Index(cf,arr.Count);
		}
		/// <summary>Uses binary search assuming array is sorted. Returns valid index only if value doesn't exist.</summary>
		public static int BinaryInsert<T>(ICoreArrayViewT<T> arr, T value, IComparer<T> comparer = null) {
			return BinarySearch(arr, value, comparer).InsertIndex();
		}

		/// <returns>index of first item since min index is true on a condition or -1 if no such item</returns>
		public static int First<T>(ICoreArrayViewT<T> arr, Func<T,bool> condition, int minIndex = 0) {
			for(int ix = minIndex; ix < arr.Count; ix++) if(condition(arr.GetAt(ix))) return ix;
			return -1;
		}
		/// <returns>index of last item since max index is true on a condition or -1 if no such item</returns>
		public static int Last<T>(ICoreArrayViewT<T> arr, Func<T,bool> condition, int maxIndex) {
			// maxIndex is used as given, so it must be less than Count.
			for(int ix = maxIndex; ix >= 0; ix--) if(condition(arr.GetAt(ix))) return ix;
			return -1;
		}
		/// <returns>Index of last item on a condition</returns>
		public static int Last<T>(ICoreArrayViewT<T> arr, Func<T,bool> condition) {
			// An empty array gives maxIndex -1 and the loop returns -1 at once.
			return Last(arr,condition,arr.Count - 1);
		}

		private static bool IsCompare<T>(ECoreCompare cf, T x, T y, IComparer<T> comparer) {
			int compare = comparer.Compare(x,y);
			switch (cf) {
				case ECoreCompare.EQ: return compare == 0;
				case ECoreCompare.GE: return compare >= 0;
				case ECoreCompare.GT: return compare > 0;
				case ECoreCompare.LE: return compare <= 0;
				case ECoreCompare.LT: return compare < 0;
				default: return false;
			}
		}
		/// <returns>index of first item since min index that satisfies comparison result of item vs value, -1 if no such item</returns>
		/// <remarks>does not require sorted array</remarks>
		public static int First<T>(ICoreArrayViewT<T> arr, T value, ECoreCompare cf, IComparer<T> comparer = null, int minIndex = 0) {
			CoreUtil.ResolveComparerOrThrow(ref comparer);
			// Comparison is item against value, so GT finds items greater than value.
			for(int ix = minIndex; ix < arr.Count; ix++) if(IsCompare(cf,arr.GetAt(ix),value,comparer)) return ix;
			return -1;
		}
		/// <returns>index of last item that satisfies comparison result of item vs value, -1 if no such item</returns>
		/// <remarks>does not require sorted array</remarks>
		public static int Last<T>(ICoreArrayViewT<T> arr, T value, ECoreCompare cf, IComparer<T> comparer = null) {
			return Last(arr,value,cf,arr.Count - 1,comparer);
		}
		public static int Last<T>(ICoreArrayViewT<T> arr, T value, ECoreCompare cf, int maxIndex, IComparer<T> comparer = null) {
			CoreUtil.ResolveComparerOrThrow(ref comparer);
			for(int ix = maxIndex; ix >= 0; ix--) if(IsCompare(cf,arr.GetAt(ix),value,comparer)) return ix;
			return -1;
		}

		//--------------------------------------------------------------------------
		// UnitTest
		//--------------------------------------------------------------------------
		public static void UnitTest() {
			TestBinary();
		}

		//--------------------------------------------------------------------------
		// BinarySearch
		//--------------------------------------------------------------------------
		public static BinarySearchResult BinarySearch<T>(ICoreArrayViewT<T> arr, T value, IComparer<T> comparer = null) {
			// When no comparer can be resolved, this returns "insert at 0, not found" rather than
			// an error result.
			if(!CoreUtil.ResolveComparer(ref comparer)) return new BinarySearchResult(0,false);
			int left = 0;
			int right = arr.Count - 1;
			while (left <= right) {
				// For collections below int.MaxValue/2 items, left+right does not overflow.
				int middle = (left+right)/2;
				int cmp = comparer.Compare(value,arr.GetAt(middle));
				// With duplicate keys, any equal item may be returned, not necessarily the first.
				if (cmp == 0) return new BinarySearchResult(middle,true);
				if (cmp < 0) right = middle - 1; else left = middle + 1;
			}
			// When the loop ends, left is the first index whose item is greater than value.
			// Example: 5 in {2,4,6} ends with left 2.
			return new BinarySearchResult(left,false);
		}
		//--------------------------------------------------------------------------
		// Test
		//--------------------------------------------------------------------------
		private static void VerifyBinary<T>(T value, ICoreArrayViewT<T> view, IComparer<T> comparer, int index, bool isEQ) {
			BinarySearchResult br = BinarySearch(view, value, comparer);
			bool isOk = (br.RawIndexGE == index && br.IsEQ == isEQ);
		}
		private static void TestBinary() {
			CoreArray<int> view = new CoreArray<int>(new int[3]{2,4,6});
			IComparer<int> comparer = Comparer<int>.Default;
			VerifyBinary(1,view,comparer,0,false);
			VerifyBinary(2,view,comparer,0,true);
			VerifyBinary(3,view,comparer,1,false);
			VerifyBinary(4,view,comparer,1,true);
			VerifyBinary(5,view,comparer,2,false);
			VerifyBinary(6,view,comparer,2,true);
			VerifyBinary(7,view,comparer,3,false);
		}

		//--------------------------------------------------------------------------
		// CoreFind - BinarySearch with compare callback
		//--------------------------------------------------------------------------
		/// <summary>Uses binary search assuming array is sorted. Returns index depending on comparison or -1 if no such item</summary>
		public static int BinaryEQ<T,TKey>(ICoreArrayViewT<T> arr, TKey key, Func<TKey,T,int> cbCompare) {
			return BinarySearch(arr,key,cbCompare).IndexEQ();
		}
		public static int BinaryGE<T,TKey>(ICoreArrayViewT<T> arr, TKey key, Func<TKey,T,int> cbCompare) {
			return BinarySearch(arr,key,cbCompare).IndexGE(arr.Count);
		}
		public static int BinaryGT<T, TKey>(ICoreArrayViewT<T> arr, TKey key, Func<TKey,T,int> cbCompare) {
			return BinarySearch(arr,key,cbCompare).IndexGT(arr.Count);
		}
		public static int BinaryLE<T,TKey>(ICoreArrayViewT<T> arr, TKey key, Func<TKey,T,int> cbCompare) {
			return BinarySearch(arr,key,cbCompare).IndexLE();
		}
		public static int BinaryLT<T, TKey>(ICoreArrayViewT<T> arr, TKey key, Func<TKey,T,int> cbCompare) {
			return BinarySearch(arr,key,cbCompare).IndexLT();
		}
		public static int Binary<T,TKey>(ICoreArrayViewT<T> arr, TKey key, ECoreCompare cf, Func<TKey,T,int> cbCompare) {
			return BinarySearch(arr,key,cbCompare).Index(cf,arr.Count);
		}

		/// <summary>
		/// Same search, but cbCompare takes the key first and the stored item second, so items can
		/// be looked up by a different key type.
		/// </summary>
		public static BinarySearchResult BinarySearch<T, TKey>(ICoreArrayViewT<T> arr, TKey key,Func<TKey,T,int> cbCompare) {
			int left = 0;
			int right = arr.Count - 1;
			while (left <= right) {
				int middle = (left+right)/2;
				int cmp = cbCompare(key,arr.GetAt(middle));
				if (cmp == 0) return new BinarySearchResult(middle,true);
				if (cmp < 0) right = middle - 1; else left = middle + 1;
			}
			return new BinarySearchResult(left,false);
		}
	}
}
