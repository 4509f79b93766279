/*
 * Read-only struct over the flat memory built by TQuoteFieldList, where child 0 is the data table
 * and child 1 is the name index. To find a column, it borrows the column objects of a static
 * TQuoteFieldList only for their ParentIndex, meaning their position among the table's columns.
 * This works because every list appends its columns in the same order. Lookups by id go through
 * Table.Keys, and lookups by name go through NameIndexer to an id and then to a position.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

using CU;
using CU.Core;
using CU.ShMem;

using TVarArrayView = CU.ShMem.TVarArrayView;



namespace DORLABEX.Base.Quotes
{
	//======================================================================
	// TQuoteFieldListView
	//----------------------------------------------------------------------
	public struct TQuoteFieldListView : IEnumerable<IQuoteFieldInfo>
	{
		/// <summary>
		/// This is the parent container whose children 0 and 1 are read by Table and NameIndexer.
		/// </summary>
		private TVarArrayView myResult;


		// init
		//----------------------------------------------------------------------
		//----------------------------------------------------------------------
		//------------------
		public static TQuoteFieldListView Null => new TQuoteFieldListView(FlatPtr.Null);

		//------------------
		public TQuoteFieldListView(FlatPtr ptr)
		{
			myResult = new TVarArrayView(ptr);
		}

		//------------------
		public TQuoteFieldListView(FlatHandle h)
		{
			myResult = new TVarArrayView(h);
		}


		// props
		//------------------
		public FlatPtr FlatPtr => myResult.FlatPtr;

		//------------------
		public FlatHandle FlatHandle => myResult.FlatHandle;



		// private / misc
		//------------------
		private TVarView getValue(int fieldID, IDataColumn ourListColumn)
		{
			// This is the column's position inside the static list's table, and it is reused as
			// the position in this view's table. A negative value means the column is not
			// attached, which gives TVarView.Null.
			int parentIndex = ((IFlatChild) ourListColumn).ParentIndex;
			if (parentIndex < 0)
			{
				return TVarView.Null;
			}

			// An unknown id, such as the -1 produced for an invalid reader position, yields
			// TVarView.Null.
			if (!Table.Keys.Contains(fieldID))
			{
				return TVarView.Null;
			}

			// The column is fetched by position in this view's table, and its map is then queried
			// by field id.
			return Table.Columns.GetAt((uint) parentIndex).Map.GetValueVarView(fieldID);
		}

		//------------------
		private string getString(int fieldID, IDataColumn col)
		{
			return getValue(fieldID, col).GetString();
		}

		//------------------
		private FlatType getFlatType(int fieldID, IDataColumn col)
		{
			return getValue(fieldID, col).GetFlatType();
		}

		//------------------
		private int getInt(int fieldID, IDataColumn col)
		{
			return getValue(fieldID, col).GetInt();
		}

		//------------------
		private bool getBool(int fieldID, IDataColumn col)
		{
			return getValue(fieldID, col).GetBool();
		}


		// misc
		//------------------
		public int Count { get { return (int) Table.Keys.Count; } }

		//------------------
		public bool IsValidIndex(int index)
		{
			return 0 <= index && index < Count;
		}

		//------------------
		public int GetIDAt(int index)
		{
			if (!IsValidIndex(index))
			{
				// Out-of-range positions return -1, which no id created by TQuoteFieldList.AddNew
				// uses.
				return -1;
			}

			return Table.Keys.GetAt((uint) index);
		}

		//------------------
		public bool ContainsID(int id)
		{
			return Table.Keys.Contains(id);
		}

		//------------------
		public bool ContainsName(string name)
		{
			return NameIndexer.ContainsX(name);
		}

		//------------------
		public int IndexOfID(int id)
		{
			return Table.Keys.IndexOfEQ(id);
		}

		//------------------
		public int IndexOfName(string name)
		{
			// Checking first ensures GetValueXX is only called for names that are present. Missing
			// names give -1.
			if (!NameIndexer.ContainsX(name))
			{
				return -1;
			}

			int id = NameIndexer.GetValueXX(name);
			// The id is converted to a key-array position, which is the form the reader's cursor
			// expects.
			return IndexOfID(id);
		}


		// properties
		//------------------
		public string GetName(int id)
		{
			// ourList.Name only supplies its column position; the values come from this view's own
			// table.
			return getString(id, ourList.Name);
		}

		//------------------
		public string GetAbbreviatedName(int id)
		{
			return getString(id, ourList.AbbreviatedName);
		}

		//------------------
		public string GetCaption(int id)
		{
			return getString(id, ourList.Caption);
		}

		//------------------
		public string GetAbbreviatedCaption(int id)
		{
			return getString(id, ourList.AbbreviatedCaption);
		}

		//------------------
		public string GetRtdName(int id)
		{
			return getString(id, ourList.RtdName);
		}

		//------------------
		public string GetDescription(int id)
		{
			return getString(id, ourList.Description);
		}

		//------------------
		public FlatType GetFieldType(int id)
		{
			return getFlatType(id, ourList.FieldType);
		}

		//------------------
		public FlatType GetDisplayType(int id)
		{
			return getFlatType(id, ourList.DisplayType);
		}

		//------------------
		public int GetLRTCode(int id)
		{
			return getInt(id, ourList.LRTCode);
		}

		//------------------
		public string GetUnit(int id)
		{
			return getString(id, ourList.Unit);
		}

		//------------------
		public bool GetIsPresentable(int id)
		{
			return getBool(id, ourList.IsPresentable);
		}

		//------------------
		public bool GetIsForexConvertible(int id)
		{
			return getBool(id, ourList.IsForexConvertible);
		}

		//------------------
		public bool GetIsUnitConvertible(int id)
		{
			return getBool(id, ourList.IsUnitConvertible);
		}

		//------------------
		public bool GetIsOption(int id)
		{
			return getBool(id, ourList.IsOption);
		}

		//------------------
		public bool GetIsPrice(int id)
		{
			return getBool(id, ourList.IsPrice);
		}


		// enumerators
		//------------------
		public TQuoteFieldListReader GetReader()
		{
			// Each reader takes its own reference on the memory, so the caller must dispose it.
			return new TQuoteFieldListReader(myResult.FlatPtr);
		}

		//------------------
		public IEnumerator<IQuoteFieldInfo> GetEnumerator()
		{
			return GetReader();
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}


		// inners
		//------------------
		public TSortedArrayView<int, int, int> IDArray => Table.Keys;

		//------------------
		public TDataTableView<int, int, int> Table => new TDataTableView<int, int, int>(myResult.GetHandleAt(0));

		//------------------
		public FlatMapViewTT<FlatHandle, TStringView, string, int, int, int> NameIndexer => new FlatMapViewTT<FlatHandle, TStringView, string, int, int, int>(myResult.GetHandleAt(1));



		//----------------------------------------------------------------------
		// implementation
		//----------------------------------------------------------------------
		//------------------
		private static TQuoteFieldList ourList = new TQuoteFieldList();
	}
}
