/*
 * Presents a flat array, whose items are expected to be in sorted order, as a searchable view with
 * no item type. Every item is read as a TVarView through GetVarViewAt. Each lookup hands SortUtil
 * that accessor, the index range 0 to Count and the static Compare. IndexOf picks one of the six
 * IndexOfXX searches from an ECoreCompare value, and IsSorted checks the order with the same
 * comparer. The explicit interface members let callers that hold only objects run the same
 * searches, because each object is first converted through TVarView.FromValue.
 */
using System;
using CU.Core;

namespace CU.ShMem
{
	/*****************************************************************************\
	|* SortedArrayView                                                           *|
	\*****************************************************************************/
	public struct SortedArrayView : ICoreSortedArrayView
	{
		//=========================================================================
		private FlatArrayView myView;

		//-------------------------------------------------------------------------
		public SortedArrayView(FlatPtr ptr)
		{
			myView = new FlatArrayView(ptr);
		}
		public SortedArrayView(FlatHandle hBlk)
		{
			myView = new FlatArrayView(hBlk);
		}

		//-------------------------------------------------------------------------
		public bool IsNull => myView.IsNull;
		public bool NotNull => myView.NotNull;

		//-------------------------------------------------------------------------
		public FlatType ArrayType => myView.ArrayType;
		public FlatType ItemType => myView.ItemType;
		public uint ItemSize => myView.ItemSize;
		public uint Count => myView.Count;

		//-------------------------------------------------------------------------
		public TVarView GetVarViewAt(uint index)
		{
			TVarView result = myView.GetVarViewAt(index);
			return result;
		}
		public object GetObjAt(uint index)
		{
			// Builds a TVarView for the index, then converts it to a boxed value.
			return GetVarViewAt(index).ToValueObject(false, false);
		}

		//-------------------------------------------------------------------------
		public int IndexOfEQ(TVarView item)
		{
			// SortUtil gets the item accessor as a delegate rather than an array, so no copy of
			// the items is built here.
			int index = SortUtil.IndexOfEQ(0, Count, GetVarViewAt, item, Compare);
			return index;
		}
		public int IndexOfLE(TVarView item)
		{
			int index = SortUtil.IndexOfLE(0, Count, GetVarViewAt, item, Compare);
			return index;
		}
		public int IndexOfLT(TVarView item)
		{
			int index = SortUtil.IndexOfLT(0, Count, GetVarViewAt, item, Compare);
			return index;
		}
		public int IndexOfGE(TVarView item)
		{
			int index = SortUtil.IndexOfGE(0, Count, GetVarViewAt, item, Compare);
			return index;
		}
		public int IndexOfGT(TVarView item)
		{
			int index = SortUtil.IndexOfGT(0, Count, GetVarViewAt, item, Compare);
			return index;
		}
		public int IndexOfII(TVarView item)
		{
			int index = SortUtil.IndexOfII(0, Count, GetVarViewAt, item, Compare);
			return index;
		}
		public int IndexOf(TVarView item, ECoreCompare cc)
		{
			// Less maps to IndexOfLE, Great to IndexOfGE, RevLess to IndexOfLT, RevGreat to
			// IndexOfGT and NegEqual to IndexOfII.
			switch (cc)
			{
			case ECoreCompare.Equal : return IndexOfEQ(item);
			case ECoreCompare.Less  : return IndexOfLE(item);
			case ECoreCompare.Great : return IndexOfGE(item);
			case ECoreCompare.RevLess  : return IndexOfLT(item);
			case ECoreCompare.RevGreat : return IndexOfGT(item);
			case ECoreCompare.NegEqual : return IndexOfII(item);
			default :
				// An unknown value is reported through DebugUtil.Failed and then falls through to
				// -1, the same negative result that Contains treats as not found.
				DebugUtil.Failed("Unknown ECoreCompare value");
				break;
			}
			return -1;
		}

		//-------------------------------------------------------------------------
		public bool Contains(TVarView item)
		{
			return IndexOfEQ(item) >= 0;
		}

		//-------------------------------------------------------------------------
		public bool IsSorted()
		{
			return SortUtil.IsSorted(0, Count, GetVarViewAt, Compare);
		}

		//-------------------------------------------------------------------------
		private static int Compare(TVarView v1, TVarView v2)
		{
			// The second argument true is passed on every comparison, as
			// TSortedArrayView.VarCompare also does, so both views order TVarView items alike.
			return v1.CompareTo(v2, true);
		}

		//-------------------------------------------------------------------------
		int ICoreArrayView.Count => (int)Count;
		Type ICoreArrayView.GetItemType()
		{
			// Items leave this view as boxed objects from TVarView, so no narrower type is
			// reported.
			return typeof(object);
		}
		object ICoreArrayView.GetObjAt(int index)
		{
			// A negative index turns into a large uint here before the lookup.
			return GetObjAt((uint)index);
		}
		bool ICoreSortedArrayView.ContainsObj(object objValue)
		{
			// The object is converted into a TVarView first, so any value that FromValue accepts
			// can be searched; TSortedArrayView uses a type test instead.
			return Contains(TVarView.FromValue(objValue));
		}
		int ICoreSortedArrayView.IndexOfObj(object objValue, ECoreCompare cc)
		{
			return IndexOf(TVarView.FromValue(objValue), cc);
		}


		//=========================================================================
	};
}
