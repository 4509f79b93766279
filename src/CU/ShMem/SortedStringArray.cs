/*
 * Keeps a set of strings in a flat string array. TSortedStringArray owns the data and changes it
 * through TSortedArray, while TSortedStringArrayView reads it. Every lookup and edit takes a
 * TStringParam and branches on IsHandleReady: a param that already has a flat handle is searched
 * or stored by that handle, and otherwise its .NET string is used. The owner's ContainsAny and
 * ContainsAll build a fresh view from PeekPtr and delegate to it. Strings are saved as a text list
 * and loaded back by inserting each one, and a small routine exercises insert, lookup and read.
 */
using System;
using System.Collections.Generic;

namespace CU.ShMem
{
	/*****************************************************************************\
	|* TSortedStringArray                                                        *|
	\*****************************************************************************/
	public class TSortedStringArray
		: TFlatObjectProxyT<TSortedStringArrayView>
		, IStrLoadSave
	{
		//=========================================================================
		private TSortedArray<FlatHandle, TStringView, string> myInner;

		//-------------------------------------------------------------------------
		public TSortedStringArray()
			: base(null, false)
		{
			myInner = new TSortedArray<FlatHandle, TStringView, string>
					(FlatType.StringArray);
			// Hands myInner to the base with the flag true, whereas TString calls SetInner with
			// only its array.
			SetInner(myInner, true);
		}

		//-------------------------------------------------------------------------
		public uint Count => myInner.Count;

		//-------------------------------------------------------------------------
		public void Clear()
		{
			// Goes through the base Release, while RemoveAll below goes through myInner.RemoveAll.
			Release();
		}

		//-------------------------------------------------------------------------
		public int IndexOf(TStringParam s)
		{
			if (!s.IsHandleReady)
			{
				// Without a ready handle, the X search compares against the plain string, so no
				// flat copy of s is made just to search.
				return myInner.IndexOfX(s.String);
			}
			return myInner.IndexOfT(s.FlatHandle);
		}
		public bool Contains(TStringParam s)
		{
			if (!s.IsHandleReady)
			{
				return myInner.ContainsX(s.String);
			}
			return myInner.ContainsT(s.FlatHandle);
		}
		public bool ContainsAny(TSortedStringArrayView sList)
		{
			return GetView().ContainsAny(sList);
		}
		public bool ContainsAny(TStringArrayView sList)
		{
			return GetView().ContainsAny(sList);
		}
		public bool ContainsAny(IEnumerable<string> sList)
		{
			return GetView().ContainsAny(sList);
		}
		public bool ContainsAll(TSortedStringArrayView sList)
		{
			return GetView().ContainsAll(sList);
		}
		public bool ContainsAll(TStringArrayView sList)
		{
			return GetView().ContainsAll(sList);
		}
		public bool ContainsAll(IEnumerable<string> sList)
		{
			return GetView().ContainsAll(sList);
		}

		//-------------------------------------------------------------------------
		public int Replace(TStringParam s)
		{
			// Replace is the insertion path that Add, Merge and Load all go through; Merge counts
			// only its non-negative results.
			if (!s.IsHandleReady)
			{
				return myInner.ReplaceX(s.String);
			}
			return myInner.Replace(s.FlatHandle);
		}
		public int Add(TStringParam s)
		{
			// A string that is already present returns -1 and never reaches Replace; a new one
			// returns whatever Replace returns.
			if (!Contains(s))
			{
				return Replace(s);
			}
			return -1;
		}

		//-------------------------------------------------------------------------
		public bool Remove(TStringParam s)
		{
			if (!s.IsHandleReady)
			{
				return myInner.RemoveX(s.String);
			}
			return myInner.RemoveT(s.FlatHandle);
		}
		public bool RemoveAt(uint pos)
		{
			return myInner.RemoveAt(pos);
		}
		public void RemoveAll()
		{
			myInner.RemoveAll();
		}

		//-------------------------------------------------------------------------
		public FlatHandle GetHandleAt(uint pos)
		{
			// The X item is cast back to a FlatHandle, since the inner array stores handles.
			return (FlatHandle)myInner.GetXAt(pos);
		}
		public TStringView		GetViewAt(uint pos)
		{
			return myInner.GetViewAt(pos);
		}
		public TVarView			GetVarViewAt(uint pos)
		{
			return myInner.GetVarViewAt(pos);
		}
		public string			GetStringAt(uint pos)
		{
			return GetViewAt(pos).GetString();
		}

		//-------------------------------------------------------------------------
		public int Merge(TStringArrayView toMerge)
		{
			int count = 0;
			// Each item goes through Replace, not Add, so no Contains check comes before the
			// insert.
			for (uint i = 0; i < toMerge.Count; i++)
			{
				if (Replace(toMerge.GetStringViewAt(i)) >= 0)
				{
					count++;
				}
			}
			return count;
		}

		//-------------------------------------------------------------------------
		public override void Save(StrWriter wr)
		{
			StrLoadSave.BeginList(wr);
			int count = 0;
			for (uint i = 0; i < Count; i++)
			{
				StrLoadSave.BeginListItem(wr, ref count);
				// Each item is written as its decoded text via ToString, not as its flat handle.
				StrLoadSave.TString.Save(wr, GetViewAt(i).ToString());
			}
			StrLoadSave.EndList(wr);
		}
		public override bool Load(StrReader rd)
		{
			List<TString> sList = new List<TString>();
			// Items are read into temporary TString objects first, so a parse failure returns
			// false before any insert and this method leaves the array untouched.
			if (!StrLoadSave.TList<TString>.LoadExistingItems(rd, sList))
				return false;

			// Entries already in the array are not removed; the loaded strings are inserted among
			// them.
			foreach (TString s in sList)
			{
				Replace(s);
				// Each temporary TString is disposed right after Replace has used it.
				s.Dispose();
			}
			return true;
		}
		//-------------------------------------------------------------------------
		public TSortedStringArrayView ConstructView(FlatHandle flatHandle)
		{
			return new TSortedStringArrayView(flatHandle);
		}
		public TSortedStringArrayView GetView()
		{
			// Builds a new view from the current pointer on every call.
			return new TSortedStringArrayView(PeekPtr());
		}
		public TSortedStringArrayView GetRecordItemView(FlatHandle recordHandle)
		{
			// The base resolves the record handle to this field's array handle before the array is
			// wrapped.
			FlatHandle arrayHandle = ResolveHandle(recordHandle);
			return ConstructView(arrayHandle);
		}

		//=========================================================================
	}

	/*****************************************************************************\
	|* TSortedStringArrayView                                                    *|
	\*****************************************************************************/
	public struct TSortedStringArrayView
	{
		//=========================================================================
		private TFlatArrayView<FlatHandle, TStringView, string> myView;

		//-------------------------------------------------------------------------
		public TSortedStringArrayView(FlatPtr ptr)
		{
			myView = new TFlatArrayView<FlatHandle, TStringView, string>(ptr);
		}

		//-------------------------------------------------------------------------
		public TSortedStringArrayView(FlatHandle flatHandle)
		{
			myView = new TFlatArrayView<FlatHandle, TStringView, string>(flatHandle);
		}

		//-------------------------------------------------------------------------
		public bool IsNull => myView.IsNull;
		public bool NotNull => myView.NotNull;

		//-------------------------------------------------------------------------
		public uint Count => myView.Count;

		//-------------------------------------------------------------------------
		public TVarView GetVarViewAt(uint index)
		{
			return myView.GetVarViewAt(index);
		}
		public TStringView GetStringViewAt(uint index)
		{
			// The stored item is cast to a FlatPtr and wrapped as a string view.
			return new TStringView((FlatPtr)myView.GetAt(index));
		}
		public string GetStringAt(uint index)
		{
			return GetStringViewAt(index).GetString();
		}

		//-------------------------------------------------------------------------
		public TRange<FlatHandle> GetRange()
		{
			return myView.GetRange();
		}

		//-------------------------------------------------------------------------
		public List<TStringView> GetStringViewList()
		{
			// A null view gives null, not an empty list; an array that exists but is empty gives
			// an empty list. The other three getters follow the same rule.
			if (IsNull)
			{
				return null;
			}
			List<TStringView> result = new List<TStringView>();
			for (uint i = 0; i < Count; i++)
			{
				result.Add(GetStringViewAt(i));
			}
			return result;
		}
		public List<string> GetStringList()
		{
			if (IsNull)
			{
				return null;
			}
			List<string> result = new List<string>();
			for (uint i = 0; i < Count; i++)
			{
				result.Add(GetStringAt(i));
			}
			return result;
		}
		public TStringView[] GetStringViewArray()
		{
			if (IsNull)
			{
				return null;
			}
			// The array is sized from Count up front, then filled by index.
			TStringView[] result = new TStringView[Count];
			for (uint i = 0; i < Count; i++)
			{
				result[i] = GetStringViewAt(i);
			}
			return result;
		}
		public string[] GetStringArray()
		{
			if (IsNull)
			{
				return null;
			}
			string[] result = new string[Count];
			for (uint i = 0; i < Count; i++)
			{
				result[i] = GetStringAt(i);
			}
			return result;
		}

		//-------------------------------------------------------------------------
		public int IndexOf(TStringParam s)
		{
			// Uses the same handle-or-string branch as the owner's IndexOf, but the closed
			// TSortUtil runs it over this view's range.
			if (!s.IsHandleReady)
			{
				return TSortUtil.IndexOfEQX(GetRange(), s.String);
			}
			return TSortUtil.IndexOfEQ(GetRange(), s.FlatHandle);
		}
		public bool Contains(TStringParam s)
		{
			return IndexOf(s) >= 0;
		}
		public bool ContainsAny(TSortedStringArrayView sList)
		{
			// Each item of sList costs one search of this array; an empty sList gives false.
			for (uint i = 0; i < sList.Count; i++)
			{
				if (Contains(sList.GetStringViewAt(i)))
				{
					return true;
				}
			}
			return false;
		}
		public bool ContainsAny(TStringArrayView sList)
		{
			for (uint i = 0; i < sList.Count; i++)
			{
				if (Contains(sList.GetStringViewAt(i)))
				{
					return true;
				}
			}
			return false;
		}
		public bool ContainsAny(IEnumerable<string> sList)
		{
			// Each string reaches Contains through its TStringParam conversion.
			foreach (string value in sList)
			{
				if (Contains(value))
				{
					return true;
				}
			}
			return false;
		}
		public bool ContainsAll(TSortedStringArrayView sList)
		{
			// An empty sList gives true, since no item fails the test; the first missing item ends
			// the loop.
			for (uint i = 0; i < sList.Count; i++)
			{
				if (!Contains(sList.GetStringViewAt(i)))
				{
					return false;
				}
			}
			return true;
		}
		public bool ContainsAll(TStringArrayView sList)
		{
			for (uint i = 0; i < sList.Count; i++)
			{
				if (!Contains(sList.GetStringViewAt(i)))
				{
					return false;
				}
			}
			return true;
		}
		public bool ContainsAll(IEnumerable<string> sList)
		{
			foreach (string s in sList)
			{
				if (!Contains(s))
				{
					return false;
				}
			}
			return true;
		}

		//=========================================================================
		private class TSortUtil : TSortUtil<FlatHandle, TStringView, string> {}
	}

	/*****************************************************************************\
	|* TSortedStringArrayUnitTest                                                *|
	\*****************************************************************************/
	public struct TSortedStringArrayUnitTest
	{
		//=========================================================================
		public static void Execute()
		{
			// Inserts "a" and "c", looks up both and also "b", which was never inserted, then
			// reads the results and discards them without any assert.
			TSortedStringArray sList = new TSortedStringArray();
			sList.Replace("a");
			sList.Replace("c");
			int index1 = sList.IndexOf("a");
			int index2 = sList.IndexOf("b");
			int index3 = sList.IndexOf("c");
			sList.GetVarViewAt((uint)index1).GetString();
			sList.GetVarViewAt((uint)index2).GetString();
			sList.GetVarViewAt((uint)index3).GetString();
			sList.GetView().GetStringArray();
		}

		//=========================================================================
	}
}
