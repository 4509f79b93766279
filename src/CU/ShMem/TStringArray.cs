/*
 * Builds an editable array of strings in flat memory by keeping one string handle per element in
 * an inner flat array of string-array type. Each append, replace and insert first turns its
 * argument into a handle, taken from a TString or allocated as a new flat string, then passes it
 * to the inner array and returns that array's boolean result. Searches and list export go through
 * the base proxy's read-only view, while Save and Load map the array to and from a text list.
 */
using System;
using System.Collections.Generic;

using CU.Core;

namespace CU.ShMem
{
	public class TStringArray : TFlatObjectProxyT<TStringArrayView>, IStrLoadSave, IEnumerable<TStringParam>
	{
		private TFlatArray<FlatHandle, TStringView, string> myInner;

		public TStringArray()
			:
			base(null, false)
		{
			// Created before SetInner so the base proxy wraps this array; every member below
			// reaches the data through myInner.
			myInner = new TFlatArray<FlatHandle, TStringView, string>(FlatType.StringArray);
			SetInner(myInner, true);
		}

		public uint Count
		{
			get { return myInner.Count; }
		}

		public bool Append(TString value)
		{
			return myInner.Append(value.GetHandle(true));
		}
		public bool Append(TStringView value)
		{
			return myInner.Append(FlatHandle.AllocString(value));
		}
		public bool Append(string value)
		{
			return myInner.Append(FlatHandle.AllocString(value));
		}

		public bool Replace(uint replacePos, TString s)
		{
			return myInner.Replace(replacePos, s.GetHandle(true));
		}
		public bool Replace(uint replacePos, TStringView s)
		{
			return myInner.Replace(replacePos, FlatHandle.AllocString(s));
		}
		public bool Replace(uint replacePos, string s)
		{
			return myInner.Replace(replacePos, FlatHandle.AllocString(s));
		}

		public bool Insert(uint insertPos, TString s)
		{
			return myInner.Insert(insertPos, s.GetHandle(true));
		}
		public bool Insert(uint insertPos, TStringView s)
		{
			return myInner.Insert(insertPos, FlatHandle.AllocString(s));
		}
		public bool Insert(uint insertPos, string s)
		{
			return myInner.Insert(insertPos, FlatHandle.AllocString(s));
		}

		public bool RemoveAt(uint removePos)
		{
			return myInner.Remove(removePos);
		}

		public void RemoveAll()
		{
			myInner.RemoveAll();
		}
		/// <summary>
		/// Clear goes through the base Release, whereas RemoveAll empties the inner array in place.
		/// </summary>
		public void Clear()
		{
			Release();
		}

		/// <summary>
		/// Stops at the first Append that fails and returns false; strings appended before it stay
		/// in the array.
		/// </summary>
		public bool AppendRange(IEnumerable<string> valueList)
		{
			foreach (var v in valueList)
			{
				if (!Append(v))
					return false;
			}
			return true;
		}

		public bool AppendRange(params string[] values)
		{
			return AppendRange((IEnumerable<string>)values);
		}

		public int IndexOf(TStringView s, bool ignoreCase, uint fromIndex=0)
		{
			return GetView().IndexOf(s, ignoreCase, fromIndex);
		}
		public int IndexOf(string s, bool ignoreCase, uint fromIndex=0)
		{
			return GetView().IndexOf(s, ignoreCase, fromIndex);
		}

		public bool Contains(TStringView s, bool ignoreCase)
		{
			return GetView().Contains(s, ignoreCase);
		}
		public bool Contains(string s, bool ignoreCase)
		{
			return GetView().Contains(s, ignoreCase);
		}


		public FlatHandle GetHandleAt(uint index)
		{
			return myInner.GetAt(index);
		}

		public TStringView GetViewAt(uint index)
		{
			return myInner.GetViewAt(index);
		}

		public string GetStringAt(uint index)
		{
			return myInner.GetXAt(index);
		}

		public List<string> GetStringList() => GetView().GetStringList();

		public override void Save(StrWriter wr)
		{
			StrLoadSave.BeginList(wr);
			int ai = 0;
			for (uint i = 0; i < Count; i++)
			{
				StrLoadSave.BeginListItem(wr, ref ai);
				StrLoadSave.TString.Save(wr, GetViewAt(i).ToString());
			}
			StrLoadSave.EndList(wr);
		}

		/// <summary>
		/// Existing items are removed before parsing, so a failed parse returns false and leaves
		/// the array empty. Each loaded TString is disposed right after its handle is appended.
		/// </summary>
		public override bool Load(StrReader rd)
		{
			RemoveAll();
			List<TString> stringList = new List<TString>();
			if (!StrLoadSave.TList<TString>.LoadNewItems(rd, stringList))
				return false;
			foreach(var s in stringList)
			{
				Append(s);
				s.Dispose();
			}
			return true;
		}

		//IEnumerable interface
		public IEnumerator<TStringParam> GetEnumerator()
		{
			return new ProxyEnumerator<TStringParam, FlatHandle>(myInner.GetEnumerator());
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

}
