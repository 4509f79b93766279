/*
 * Wraps a typed flat array view with searches over items expected in sorted order. There are four
 * search families that differ in the kind of probe: the stored TItem, the external TXItem (X
 * suffix), any TX (T suffix), and a TVarView (VV suffix). The first three pass the TRange from
 * GetRange to the closed TSortUtil. The VV family passes SortUtil an index accessor and compares
 * with VarCompare. IsSorted orders TItems with a comparer from TFlatValueComparer, and the
 * explicit interface members expose TXItem values to code that knows only the ICore array
 * interfaces.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using CU.Core;

namespace CU.ShMem
{
	/*****************************************************************************\
	|* TSortedArrayView                                                          *|
	\*****************************************************************************/
	public struct TSortedArrayView<TItem, TItemView, TXItem>
		: ICoreSortedArrayViewT<TXItem>
		, IComparer<TXItem>
		where TItem : unmanaged
		where TItemView : unmanaged
	{
		//=========================================================================
		private TFlatArrayView<TItem, TItemView, TXItem> myView;

		//-------------------------------------------------------------------------
		public TSortedArrayView(FlatPtr ptr)
		{
			myView = new TFlatArrayView<TItem, TItemView, TXItem>(ptr);
		}

		//-------------------------------------------------------------------------
		public TSortedArrayView(FlatHandle hBlk)
		{
			myView = new TFlatArrayView<TItem, TItemView, TXItem>(hBlk);
		}

		//-------------------------------------------------------------------------
		public bool IsNull => myView.IsNull;
		public bool NotNull => myView.NotNull;

		//-------------------------------------------------------------------------
		public FlatPtr FlatPtr => myView.FlatPtr;
		public FlatHandle FlatHandle => myView.FlatHandle;
		public FlatType ArrayType => myView.ArrayType;
		public FlatType ItemType => myView.ItemType;
		public uint ItemSize => myView.ItemSize;
		public uint Count => myView.Count;

		//-------------------------------------------------------------------------
		public TItem UncheckedGetAt(uint index)
		{
			// Forwards to UncheckedGetItemAt instead of the GetAt that the next method uses.
			return myView.UncheckedGetItemAt(index);
		}
		public TItem GetAt(uint index)
		{
			return myView.GetAt(index);
		}
		public TXItem GetAtX(uint index)
		{
			return myView.GetXAt(index);
		}

		//-------------------------------------------------------------------------
		public T GetAtT<T>(uint index)
		{
			// Reads the item as whatever type T the caller chooses.
			return myView.GetTAt<T>(index);
		}

		//-------------------------------------------------------------------------
		public TItemView GetViewAt(uint index)
		{
			return myView.GetViewAt(index);
		}

		//-------------------------------------------------------------------------
		public TVarView GetVarViewAt(uint index)
		{
			return myView.GetVarViewAt(index);
		}
		public object GetObjAt(uint index)
		{
			// Boxes through TVarView; the explicit ICoreArrayView.GetObjAt returns GetAtX values
			// instead.
			return GetVarViewAt(index).ToValueObject(false, false);
		}

		//-------------------------------------------------------------------------
		public TRange<TItem> GetRange()
		{
			// Each search and copy below asks for its own range through this call.
			return myView.GetRange();
		}
		public TItem[] GetArray()
		{
			return GetRange().GetArray();
		}
		public List<TItem> GetList()
		{
			return GetRange().GetList();
		}
		/// <summary>
		/// Every read of Value builds a new array through GetArray.
		/// </summary>
		public TItem[] Value => GetArray();

		//-------------------------------------------------------------------------
		public bool IsSorted()
		{
			// Uses the TItem-to-TItem comparer from GetComparer, not VarCompare, so it checks the
			// order that the TItem search family uses.
			return GetRange().IsSorted(GetItemCompare());
		}

		//-------------------------------------------------------------------------
		public int IndexOfEQ(TItem item)
		{
			return TSortUtil.IndexOfEQ(GetRange(), item);
		}
		public int IndexOfLE(TItem item)
		{
			return TSortUtil.IndexOfLE(GetRange(), item);
		}
		public int IndexOfGE(TItem item)
		{
			return TSortUtil.IndexOfGE(GetRange(), item);
		}
		public int IndexOfII(TItem item)
		{
			return TSortUtil.IndexOfII(GetRange(), item);
		}
		public int IndexOfLT(TItem item)
		{
			return TSortUtil.IndexOfLT(GetRange(), item);
		}
		public int IndexOfGT(TItem item)
		{
			return TSortUtil.IndexOfGT(GetRange(), item);
		}
		public bool Contains(TItem item)
		{
			return TSortUtil.Contains(GetRange(), item);
		}

		//-------------------------------------------------------------------------
		public int IndexOfEQX(TXItem item)
		{
			return TSortUtil.IndexOfEQX(GetRange(), item);
		}
		public int IndexOfLEX(TXItem item)
		{
			return TSortUtil.IndexOfLEX(GetRange(), item);
		}
		public int IndexOfGEX(TXItem item)
		{
			return TSortUtil.IndexOfGEX(GetRange(), item);
		}
		public int IndexOfIIX(TXItem item)
		{
			return TSortUtil.IndexOfIIX(GetRange(), item);
		}
		public int IndexOfLTX(TXItem item)
		{
			return TSortUtil.IndexOfLTX(GetRange(), item);
		}
		public int IndexOfGTX(TXItem item)
		{
			return TSortUtil.IndexOfGTX(GetRange(), item);
		}
		public int IndexOfX(TXItem item, ECoreCompare cc)
		{
			// Less maps to the LE search, Great to GE, NegEqual to II, RevLess to LT and RevGreat
			// to GT. Any other value is reported through DebugUtil.Failed and returns -1.
			switch (cc)
			{
			case ECoreCompare.Equal : return IndexOfEQX(item);
			case ECoreCompare.Less  : return IndexOfLEX(item);
			case ECoreCompare.Great : return IndexOfGEX(item);
			case ECoreCompare.NegEqual : return IndexOfIIX(item);
			case ECoreCompare.RevLess  : return IndexOfLTX(item);
			case ECoreCompare.RevGreat : return IndexOfGTX(item);
			default :
				DebugUtil.Failed("Unknown ECoreCompare value");
				break;
			}
			return -1;
		}
		public bool ContainsX(TXItem item)
		{
			return TSortUtil.ContainsX(GetRange(), item);
		}

		//-------------------------------------------------------------------------
		public int IndexOfEQT<TX>(TX item)
		{
			return TSortUtil.IndexOfEQT<TX>(GetRange(), item);
		}
		public int IndexOfLET<TX>(TX item)
		{
			return TSortUtil.IndexOfLET<TX>(GetRange(), item);
		}
		public int IndexOfGET<TX>(TX item)
		{
			return TSortUtil.IndexOfGET<TX>(GetRange(), item);
		}
		public int IndexOfIIT<TX>(TX item)
		{
			return TSortUtil.IndexOfIIT<TX>(GetRange(), item);
		}
		public int IndexOfLTT<TX>(TX item)
		{
			return TSortUtil.IndexOfLTT(GetRange(), item);
		}
		public int IndexOfGTT<TX>(TX item)
		{
			return TSortUtil.IndexOfGTT(GetRange(), item);
		}
		public bool ContainsT<TX>(TX item)
		{
			return TSortUtil.ContainsT<TX>(GetRange(), item);
		}

		//-------------------------------------------------------------------------
		public int IndexOfEQVV(TVarView item)
		{
			// Unlike the other families, SortUtil receives 0, Count and the GetVarViewAt accessor
			// instead of a range, and compares with VarCompare.
			int index = SortUtil.IndexOfEQ(0, Count, GetVarViewAt, item, VarCompare);
			return index;
		}
		public int IndexOfLEVV(TVarView item)
		{
			int index = SortUtil.IndexOfLE(0, Count, GetVarViewAt, item, VarCompare);
			return index;
		}
		public int IndexOfGEVV(TVarView item)
		{
			int index = SortUtil.IndexOfGE(0, Count, GetVarViewAt, item, VarCompare);
			return index;
		}
		public int IndexOfIIVV(TVarView item)
		{
			int index = SortUtil.IndexOfII(0, Count, GetVarViewAt, item, VarCompare);
			return index;
		}
		public int IndexOfLTVV(TVarView item)
		{
			int index = SortUtil.IndexOfLT(0, Count, GetVarViewAt, item, VarCompare);
			return index;
		}
		public int IndexOfGTVV(TVarView item)
		{
			int index = SortUtil.IndexOfGT(0, Count, GetVarViewAt, item, VarCompare);
			return index;
		}
		public bool ContainsVV(TVarView item)
		{
			return IndexOfEQVV(item) >= 0;
		}

		//-------------------------------------------------------------------------
		public TFlatArrayReader<TItem, TItemView, TXItem> GetReader()
		{
			return myView.GetReader();
		}

		//-------------------------------------------------------------------------
		int IComparer<TXItem>.Compare(TXItem x, TXItem y)
		{
			// Compares TXItem values with CoreUtil.DefaultCompare, separately from the flat
			// comparers used by the searches.
			return CoreUtil.DefaultCompare(x, y);
		}

		//=========================================================================
		private class TSortUtil : TSortUtil<TItem, TItemView, TXItem> {}

		//-------------------------------------------------------------------------
		internal TFlatArrayView<TItem, TItemView, TXItem> InnerView => myView;

		//-------------------------------------------------------------------------
		private static IFlatValueComparer<T1, T2> GetComparer<T1, T2>()
		{
			// The comparer instance is picked by the item and view types and by both operand
			// types.
			return TFlatValueComparer<TItem, TItemView, T1, T2>.Instance;
		}
		private static DCompare<TItem> GetItemCompare()
		{
			return GetComparer<TItem, TItem>().Compare;
		}
		private static DXCompare<TItem, TX> GetXCompare<TX>()
		{
			return GetComparer<TItem, TX>().Compare;
		}
		private static int VarCompare(TVarView v1, TVarView v2)
		{
			// Passes true on every call, as SortedArrayView.Compare does.
			return v1.CompareTo(v2, true);
		}

		#region ICoreArrayView Members
		int ICoreArrayView.Count => (int)Count;

		Type ICoreArrayView.GetItemType()
		{
			// Reports TXItem, which matches GetObjAt below, since it returns GetAtX values.
			return typeof(TXItem);
		}
		object ICoreArrayView.GetObjAt(int index)
		{
			return GetAtX((uint)index);
		}
		#endregion ICoreArrayView Members

		#region ICoreSortedArrayView Members
		bool ICoreSortedArrayView.ContainsObj(object objValue)
		{
			// Only a value that already is a TXItem is searched. Null or any other type gives
			// false without a search: a boxed int is not matched when TXItem is long.
			if (objValue is TXItem value)
			{
				return ContainsX(value);
			}
			return false;
		}
		int ICoreSortedArrayView.IndexOfObj(object objValue, ECoreCompare cc)
		{
			if (objValue is TXItem value)
			{
				return IndexOfX(value, cc);
			}
			// Returns -1 for an object that fails the type test, the same as a miss.
			return -1;
		}
		#endregion ICoreSortedArrayView Members

		#region ICoreArrayViewT<TXItem> Members
		TXItem ICoreArrayViewT<TXItem>.GetAt(int index)
		{
			// Casts the int index to uint without a check.
			return GetAtX((uint)index);
		}
		#endregion ICoreArrayViewT<TXItem> Members

		#region ICoreSortedArrayViewT<TXItem> Members
		bool ICoreSortedArrayViewT<TXItem>.Contains(TXItem value)
		{
			return ContainsX(value);
		}
		int ICoreSortedArrayViewT<TXItem>.IndexOf(TXItem value, ECoreCompare cc)
		{
			return IndexOfX(value, cc);
		}
		#endregion ICoreSortedArrayViewT<TXItem> Members
		//=========================================================================
	};
}
