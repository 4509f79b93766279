/*
 * Reads a flat array of string handles without changing it, wrapping each stored handle as a
 * string view on demand. Export methods return null when the view itself is null and otherwise
 * fill a list or array with Count items. Searches are linear scans that compare each element
 * through its string view.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using CU.Core;

namespace CU.ShMem
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct TStringArrayView : ICoreArrayViewT<string>
	{
		private TFlatArrayView<FlatHandle, TStringView, string> myView;

		public TStringArrayView(FlatPtr ptr)
		{
			myView = new TFlatArrayView<FlatHandle, TStringView, string>(ptr);
		}

		public TStringArrayView(FlatHandle flatHandle)
		{
			myView = new TFlatArrayView<FlatHandle, TStringView, string>(flatHandle);
		}

		public bool IsNull
		{
			get { return myView.IsNull; }
		}

		public bool NotNull
		{
			get { return myView.NotNull; }
		}

		public FlatPtr FlatPtr
		{
			get { return myView.FlatPtr; }
		}

		public uint Count
		{
			get { return myView.Count; }
		}

		public TVarView GetVarViewAt(uint index)
		{
			return myView.GetVarViewAt(index);
		}

		/// <summary>
		/// Each element is a handle, wrapped in a FlatPtr so the string view reads the string it
		/// points to.
		/// </summary>
		public TStringView GetStringViewAt(uint index)
		{
			return new TStringView(new FlatPtr(myView.GetAt(index)));
		}

		public string GetStringAt(uint index)
		{
			return GetStringViewAt(index).GetString();
		}

		public TRange<FlatHandle> GetRange()
		{
			return myView.GetRange();
		}

		public List<TStringView> GetStringViewList()
		{
			if (IsNull)
				return null;
			List<TStringView> result = new List<TStringView>();
			for (uint i = 0; i < Count; i++)
				result.Add(GetStringViewAt(i));
			return result;
		}

		public List<string> GetStringList()
		{
			if (IsNull)
				return null;
			List<string> result = new List<string>();
			for (uint i = 0; i < Count; i++)
				result.Add(GetStringAt(i));
			return result;
		}

		public TStringView[] GetStringViewArray()
		{
			if (IsNull)
				return null;
			TStringView[] result = new TStringView[Count];
			for (uint i = 0; i < Count; i++)
				result[i] = GetStringViewAt(i);
			return result;
		}

		public string[] GetStringArray()
		{
			if (IsNull)
				return null;
			string[] result = new string[Count];
			for (uint i = 0; i < Count; i++)
				result[i] = GetStringAt(i);
			return result;
		}

		/// <summary>
		/// Scans from fromIndex up to Count and returns the first equal position, or -1; a
		/// fromIndex at or past Count returns -1 at once. Example: with items a, b, a and fromIndex
		/// 1, a is found at 2.
		/// </summary>
		public int IndexOf(TStringView s, bool ignoreCase, uint fromIndex=0)
		{
			for (uint i = fromIndex; i < Count; i++)
			{
				if (GetStringViewAt(i).IsEqual(s, ignoreCase))
					return (int)i;
			}
			return -1;
		}

		public int IndexOf(string s, bool ignoreCase, uint fromIndex=0)
		{
			for (uint i = fromIndex; i < Count; i++)
			{
				if (GetStringViewAt(i).IsEqual(s, ignoreCase))
					return (int)i;
			}
			return -1;
		}

		/// <summary>
		/// Contains searches from index 0.
		/// </summary>
		public bool Contains(TStringView s, bool ignoreCase)
		{
			return IndexOf(s, ignoreCase) >= 0;
		}

		public bool Contains(string s, bool ignoreCase)
		{
			return IndexOf(s, ignoreCase) >= 0;
		}

		//ICoreArrayView interface

		Type ICoreArrayView.GetItemType()
		{
			return typeof(string);
		}

		/// <summary>
		/// The interface members cast between int and uint, so a negative index becomes a large
		/// uint.
		/// </summary>
		int ICoreArrayView.Count
		{
			get { return (int)myView.Count; }
		}

		string ICoreArrayViewT<string>.GetAt(int index)
		{
			return GetStringAt((uint)index);
		}

		object ICoreArrayView.GetObjAt(int index)
		{
			return GetStringAt((uint)index);
		}
	}

}
