/*
 * A cursor over a quote-field list view that is also the current item. Enumeration hands out the
 * reader itself as Current, and every property reads the row at the cursor. The constructors take
 * a reference on the flat memory, which Dispose releases. The Find methods move the cursor
 * straight to a row by name, decorated name or id, and report whether it landed on a valid row.
 */
using CU;
using CU.Core;
using CU.ShMem;
using System;
using System.Collections;
using System.Collections.Generic;

namespace DORLABEX.Base.Quotes
{
	//======================================================================
	// TQuoteFieldListReader
	//----------------------------------------------------------------------
	public class TQuoteFieldListReader : IDisposable, IQuoteFieldInfo, IEnumerator<IQuoteFieldInfo>
	{
		private TQuoteFieldListView myView;
		/// <summary>
		/// This is a position in the view's key array, not a field id. A value of -1 means before
		/// the first row.
		/// </summary>
		private int myCurrentIndex;


		//----------------------------------------------------------------------
		// public
		//----------------------------------------------------------------------
		//------------------
		public TQuoteFieldListReader(CU.ShMem.FlatPtr ptr)
		{
			// AddRef keeps the shared memory alive until Dispose calls Release.
			myView = new TQuoteFieldListView(ptr.AddRef());
			// Starting at -1 makes the first MoveNext land on position 0.
			Reset();
		}

		//------------------
		public TQuoteFieldListReader(CU.ShMem.FlatHandle h)
		{
			myView = new TQuoteFieldListView(h.AddRef());
			Reset();
		}



		//----------------------------------------------------------------------
		// IDisposable
		//----------------------------------------------------------------------
		//------------------
		public void Dispose()
		{
			myView.FlatPtr.Release();
			myView = TQuoteFieldListView.Null;
		}


		//----------------------------------------------------------------------
		// IQuoteFieldInfo
		//----------------------------------------------------------------------
		public int ID => myView.GetIDAt(myCurrentIndex);
		/// <summary>
		/// Each property first resolves ID through GetIDAt. An out-of-range cursor gives -1, which
		/// the view treats as not found, because TQuoteFieldList assigns ids starting from 0.
		/// </summary>
		public string Name => myView.GetName(ID);
		public string AbbreviatedName => myView.GetAbbreviatedName(ID);
		public string Caption => myView.GetCaption(ID);
		public string AbbreviatedCaption => myView.GetAbbreviatedCaption(ID);
		public string RtdName => myView.GetRtdName(ID);
		public string Description => myView.GetDescription(ID);
		public FlatType FieldType => myView.GetFieldType(ID);
		public FlatType DisplayType => myView.GetDisplayType(ID);
		public int LRTCode => myView.GetLRTCode(ID);
		public string Unit => myView.GetUnit(ID);
		public bool IsPresentable => myView.GetIsPresentable(ID);
		public bool IsForexConvertible => myView.GetIsForexConvertible(ID);
		public bool IsUnitConvertible => myView.GetIsUnitConvertible(ID);
		public bool IsOption => myView.GetIsOption(ID);
		public bool IsPrice => myView.GetIsPrice(ID);


		//----------------------------------------------------------------------
		// IEnumerator
		//----------------------------------------------------------------------
		//------------------
		public bool IsCurrentValid => 0 <= myCurrentIndex && myCurrentIndex < myView.Count;
		/// <summary>
		/// Current is the reader itself, so a saved item changes whenever the cursor moves. Copy
		/// values out before the next MoveNext or Find call.
		/// </summary>
		public IQuoteFieldInfo Current => this;
		object IEnumerator.Current => Current;

		//------------------
		public void Reset()
		{
			myCurrentIndex = -1;
		}

		//------------------
		public bool MoveNext()
		{
			++myCurrentIndex;
			// Past the end this returns false, but the index keeps increasing on further calls.
			return IsCurrentValid;
		}

		//------------------
		private static string removeDecorators(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return name;
			}

			// Everything from the first '[' onward is cut off. For example, "Last[X]" becomes
			// "Last", and a name with no bracket is returned unchanged.
			int start = name.IndexOf('[');
			if (start < 0)
			{
				return name;
			}

			return name.Substring(0, start);
		}

		//------------------
		public bool FindByDecoratedName(string name)
		{
			return FindByName(removeDecorators(name));
		}

		//------------------
		public bool FindByName(string name)
		{
			// An unknown name gives -1, so the method returns false and the previous cursor
			// position is lost.
			myCurrentIndex = myView.IndexOfName(name);
			return IsCurrentValid;
		}

		//------------------
		public bool FindByID(int id)
		{
			// The cursor is set to the id's position in the key array. IsCurrentValid reports
			// whether that position lies within the rows.
			myCurrentIndex = myView.IndexOfID(id);
			return IsCurrentValid;
		}

	}
}
