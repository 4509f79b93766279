/*
 * Builds a flat-memory list that describes quote fields. It holds a table keyed by an integer id,
 * with one column per attribute, and a name index that maps names, captions and descriptions to
 * ids. Rows are written fluently: AddNew moves to a fresh id, and each setter writes into that row
 * and returns the list, or null on failure. Name and Caption setters update the index at once,
 * unless a ThrottleReindex scope is open. When the outermost scope ends, the whole index is
 * rebuilt from the columns. The table and the index are children 0 and 1 of a parent container,
 * and TQuoteFieldListView reads them by those positions.
 */
using System;
using System.Diagnostics.Contracts;

using CU.Core;
using CU.ShMem;



namespace DORLABEX.Base.Quotes
{
	//======================================================================
	// TQuoteFieldList
	//----------------------------------------------------------------------
	public class TQuoteFieldList : TFlatObjectProxyT<TQuoteFieldListView>
	{
		/// <summary>
		/// The view wraps the inner pointer from PeekPtr without calling AddRef.
		/// TQuoteFieldListReader's constructors, by contrast, do call AddRef.
		/// </summary>
		public static implicit operator TQuoteFieldListView(TQuoteFieldList fieldList)
		{
			return new TQuoteFieldListView(fieldList.PeekPtr());
		}


		/// <summary>
		/// Each column is keyed by the integer field id. The string-valued columns share the same
		/// FlatHandle/TStringView/string type set as NameIndexer, so their stored values can be fed
		/// to it directly.
		/// </summary>
		public readonly TDataColumn<int, int, int, FlatHandle, TStringView, string> Name = new TDataColumn<int, int, int, FlatHandle, TStringView, string>("Name");
		public readonly TDataColumn<int, int, int, FlatHandle, TStringView, string> AbbreviatedName = new TDataColumn<int, int, int, FlatHandle, TStringView, string>("AbbreviatedName");
		public readonly TDataColumn<int, int, int, FlatHandle, TStringView, string> Caption = new TDataColumn<int, int, int, FlatHandle, TStringView, string>("Caption");
		public readonly TDataColumn<int, int, int, FlatHandle, TStringView, string> AbbreviatedCaption = new TDataColumn<int, int, int, FlatHandle, TStringView, string>("AbbreviatedCaption");
		public readonly TDataColumn<int, int, int, FlatHandle, TStringView, string> RtdName = new TDataColumn<int, int, int, FlatHandle, TStringView, string>("RtdName");
		public readonly TDataColumn<int, int, int, FlatHandle, TStringView, string> Description = new TDataColumn<int, int, int, FlatHandle, TStringView, string>("Description");
		/// <summary>
		/// FieldType and DisplayType store FlatType values instead of strings.
		/// </summary>
		public readonly TDataColumn<int, int, int, FlatType, FlatType, FlatType> FieldType = new TDataColumn<int, int, int, FlatType, FlatType, FlatType>("FieldType");
		public readonly TDataColumn<int, int, int, FlatType, FlatType, FlatType> DisplayType = new TDataColumn<int, int, int, FlatType, FlatType, FlatType>("DisplayType");
		/// <summary>
		/// LRTCode is a plain integer column.
		/// </summary>
		public readonly TDataColumn<int, int, int, int, int, int> LRTCode = new TDataColumn<int, int, int, int, int, int>("LRTCode");
		public readonly TDataColumn<int, int, int, FlatHandle, TStringView, string> Unit = new TDataColumn<int, int, int, FlatHandle, TStringView, string>("Unit");
		/// <summary>
		/// The boolean columns are only ever written with true; see the bool setter.
		/// </summary>
		public readonly TDataColumn<int, int, int, bool, bool, bool> IsPresentable = new TDataColumn<int, int, int, bool, bool, bool>("IsPresentable");
		public readonly TDataColumn<int, int, int, bool, bool, bool> IsForexConvertible = new TDataColumn<int, int, int, bool, bool, bool>("IsForexConvertible");
		public readonly TDataColumn<int, int, int, bool, bool, bool> IsUnitConvertible = new TDataColumn<int, int, int, bool, bool, bool>("IsUnitConvertible");
		public readonly TDataColumn<int, int, int, bool, bool, bool> IsOption = new TDataColumn<int, int, int, bool, bool, bool>("IsOption");
		public readonly TDataColumn<int, int, int, bool, bool, bool> IsPrice = new TDataColumn<int, int, int, bool, bool, bool>("IsPrice");


		/// <summary>
		/// This counts the nesting depth of open ThrottleReindex scopes. While it is above zero,
		/// UpdateNameIndexer does nothing, and EndUpdate rebuilds the index when the depth returns
		/// to zero.
		/// </summary>
		private int myBeginUpdateCount = 0;

		/// <summary>
		/// The table must stay child 0 of myResult, because TQuoteFieldListView.Table reads
		/// GetHandleAt(0).
		/// </summary>
		public readonly TDataTable<int /*ID*/> Table;
		/// <summary>
		/// The name index must stay child 1 of myResult, because TQuoteFieldListView.NameIndexer
		/// reads GetHandleAt(1).
		/// </summary>
		public readonly TFlatMap<FlatHandle, TStringView, string, int, int, int /*ID*/> NameIndexer;

		/// <summary>
		/// A value of -1 means there is no current row. Every setter fails until AddNew has been
		/// called.
		/// </summary>
		private int myCurrentID = -1;


		private TFlatParent myResult;


		//----------------------------------------------------------------------
		// public
		//----------------------------------------------------------------------
		//------------------
		public TQuoteFieldList() : base(null, false)
		{
			Table = new TDataTable<int>("QuoteFieldList");
			// The order of this list fixes each column's ParentIndex. TQuoteFieldListView finds
			// columns by the positions in its static instance, so every list must append them in
			// this same order.
			Table.Columns.AppendList(Name, AbbreviatedName, Caption, AbbreviatedCaption, RtdName, Description, FieldType, DisplayType, LRTCode, Unit, IsPresentable, IsForexConvertible, IsUnitConvertible, IsOption, IsPrice);

			NameIndexer = new TFlatMap<FlatHandle, TStringView, string, int, int, int>();

			myResult = new TFlatParent(0, true);
			// Appending Table before NameIndexer gives them the child positions 0 and 1 that the
			// view relies on.
			myResult.AppendList(Table, NameIndexer);
			SetInner(myResult, true);
		}

		//------------------
		public void RemoveAll()
		{
			Table.RemoveAll();
			NameIndexer.RemoveAll();
			// Resetting to -1 makes the next AddNew start again at id 0.
			myCurrentID = -1;
		}

		//------------------
		public void Reindex()
		{
			ReindexNames();
		}

		//------------------
		public IDisposable ThrottleReindex()
		{
			// Intended for use in a using block. Setters inside the block skip per-value indexing,
			// and a single full Reindex runs when the outermost block is disposed.
			return new ReindexThrottler(this);
		}

		//------------------
		public TQuoteFieldList AddNew()
		{
			// Ids are sequential from 0. The first AddNew creates id 0, and the fourth creates id
			// 3.
			myCurrentID += 1;

			// A negative result from ReplaceX means the key could not be placed. The null return
			// then breaks a fluent chain at its next call.
			if (Table.Keys.ReplaceX(myCurrentID) < 0)
			{
				return null;  // should never happen unless there's a bug
			}

			return this;
		}

		//------------------
		public TQuoteFieldList SetName(TStringParam value)
		{
			// Only Name and Caption are indexed as they are set. Description reaches the index
			// only through a full Reindex.
			return Set(Name, value, true);
		}

		//------------------
		public TQuoteFieldList SetAbbreviatedName(TStringParam value)
		{
			return Set(AbbreviatedName, value, false);
		}

		//------------------
		public TQuoteFieldList SetCaption(TStringParam value)
		{
			return Set(Caption, value, true);
		}

		//------------------
		public TQuoteFieldList SetAbbreviatedCaption(TStringParam value)
		{
			return Set(AbbreviatedCaption, value, false);
		}

		//------------------
		public TQuoteFieldList SetRtdName(TStringParam value)
		{
			return Set(RtdName, value, false);
		}

		//------------------
		public TQuoteFieldList SetDescription(TStringParam value)
		{
			return Set(Description, value, false);
		}

		//------------------
		public TQuoteFieldList SetFieldType(FlatType value)
		{
			return Set(FieldType, value);
		}

		//------------------
		public TQuoteFieldList SetDisplayType(FlatType value)
		{
			return Set(DisplayType, value);
		}

		//------------------
		public TQuoteFieldList SetLRTCode(int value)
		{
			return Set(LRTCode, value);
		}

		//------------------
		public TQuoteFieldList SetUnit(TStringParam value)
		{
			return Set(Unit, value, false);
		}

		//------------------
		public TQuoteFieldList SetIsPresentable(bool value = true)
		{
			return Set(IsPresentable, value);
		}

		//------------------
		public TQuoteFieldList SetIsForexConvertible(bool value = true)
		{
			return Set(IsForexConvertible, value);
		}

		//------------------
		public TQuoteFieldList SetIsUnitConvertible(bool value = true)
		{
			return Set(IsUnitConvertible, value);
		}

		//------------------
		public TQuoteFieldList SetIsOption(bool value = true)
		{
			return Set(IsOption, value);
		}

		//------------------
		public TQuoteFieldList SetIsPrice(bool value = true)
		{
			return Set(IsPrice, value);
		}


		//----------------------------------------------------------------------
		// private 
		//----------------------------------------------------------------------
		//------------------
		private void UpdateNameIndexer(TStringParam value)
		{
			// Values set inside a throttle scope are not lost, because EndUpdate rebuilds the
			// index from the columns.
			if (myBeginUpdateCount > 0)
			{
				return;
			}

			// The value's handle is used as the key for the current row's id.
			NameIndexer.AddNew(value.FlatHandle, myCurrentID);
		}

		//------------------
		private void ReindexColumn(TDataColumn<int, int, int, FlatHandle, TStringView, string> col)
		{
			for (uint i = 0; i < col.Count; i++)
			{
				int id = col.GetKeyAt(i);
				var name = col.GetValueAt(i);
				if (name.IsNull)
				{
					continue;
				}

				NameIndexer.AddNew(name, id);
			}
		}

		//------------------
		private void ReindexNames()
		{
			reindexNames_v2();
		}

		//------------------
		private void reindexNames_v1()
		{
			NameIndexer.RemoveAll();

			ReindexColumn(Name);
			ReindexColumn(Caption);
			ReindexColumn(Description);
		}

		private void reindexNames_v2()
		{
			// The index is cleared first, so entries from removed or renamed rows do not survive
			// the rebuild.
			NameIndexer.RemoveAll();

			// Caption and Description are read at the same position i as Name. This relies on
			// those columns having an entry at every position where Name has one.
			for (uint i = 0; i < Name.Count; i++)
			{
				int id = Name.GetKeyAt(i);
				var name = Name.GetValueAt(i);
				// A row with no name is skipped entirely, including its caption and description.
				if (name.IsNull)
				{
					continue;
				}

				NameIndexer.AddNew(name, id);

				var caption = Caption.GetValueAt(i);
				// The caption is added only when it is not a case-insensitive match for the name.
				// For example, name "Last" with caption "last" adds nothing, while caption "Last
				// Price" adds a second key for the same id.
				if (caption.NotNull && !TStringView.IsEqualCI(name, caption))
				{
					NameIndexer.AddNew(caption, id);
				}

				var description = Description.GetValueAt(i);
				// The description is indexed only when it differs case-insensitively from both the
				// name and the caption.
				if (description.NotNull && !TStringView.IsEqualCI(name, description) && !TStringView.IsEqualCI(caption, description))
				{
					NameIndexer.AddNew(description, id);
				}
			}
		}

		//------------------
		private int BeginUpdate()
		{
			// Returns the new nesting depth.
			return ++myBeginUpdateCount;
		}

		//------------------
		private int EndUpdate()
		{
			// Going below zero is reported through DebugUtil.Failed and skips the reindex.
			// Returning to exactly zero rebuilds the index once for the whole scope.
			if (--myBeginUpdateCount < 0)
			{
				DebugUtil.Failed("Unbalanced EndUpdate");
			}
			else if (myBeginUpdateCount == 0)
			{
				Reindex();
			}

			return myBeginUpdateCount;
		}

		//------------------
		private TQuoteFieldList Set(TDataColumn<int, int, int, FlatHandle, TStringView, string> col, TStringParam value, bool isIndexed)
		{
			if (!VerifyCurrentID())
			{
				return null;
			}

			// AddRef is called on the value's handle before it is merged into the table cell of
			// the current row.
			bool sts = Table.MergeCellVV(myCurrentID, col, value.FlatHandle.AddRef());
			if (!VerifySetStatus(sts))
			{
				return null;
			}

			if (isIndexed)
			{
				// The index is updated only after the merge has succeeded.
				UpdateNameIndexer(value);
			}

			return this;
		}

		//------------------
		private TQuoteFieldList Set(TDataColumn<int, int, int, FlatType, FlatType, FlatType> col, FlatType value)
		{
			if (!VerifyCurrentID())
			{
				return null;
			}

			bool sts = Table.MergeCell(myCurrentID, col, value);
			if (!VerifySetStatus(sts))
			{
				return null;
			}

			return this;
		}

		//------------------
		private TQuoteFieldList Set(TDataColumn<int, int, int, int, int, int> col, int value)
		{
			if (!VerifyCurrentID())
			{
				return null;
			}

			bool sts = Table.MergeCell(myCurrentID, col, value);
			if (!VerifySetStatus(sts))
			{
				return null;
			}

			return this;
		}

		//------------------
		private TQuoteFieldList Set(TDataColumn<int, int, int, bool, bool, bool> col, bool value)
		{
			// A false value writes nothing and returns the list without checking the current id.
			// For example, SetIsPrice(false) before any AddNew still returns this.
			if (!value)
			{
				return this;
			}

			if (!VerifyCurrentID())
			{
				return null;
			}

			bool sts = Table.MergeCell(myCurrentID, col, value);
			if (!VerifySetStatus(sts))
			{
				return null;
			}

			return this;
		}

		//------------------
		private bool VerifyCurrentID()
		{
			// The id is -1 before the first AddNew and again after RemoveAll.
			if (myCurrentID < 0)
			{
				return false;
			}
			return true;
		}


		//------------------
		private bool VerifySetStatus(bool sts)
		{
			if (!sts)
			{
				return false;
			}

			return true;
		}


		//======================================================================
		// ReindexThrottler
		//----------------------------------------------------------------------
		private class ReindexThrottler : IDisposable
		{
			//----------------------------------------------------------------------
			private TQuoteFieldList myList;

			//------------------
			public ReindexThrottler(TQuoteFieldList list)
			{
				// Opening a throttler raises the list's nesting depth at once.
				myList = list;
				myList.BeginUpdate();
			}

			//----------------------------------------------------------------------
			// IDisposable
			//----------------------------------------------------------------------
			//------------------
			public void Dispose()
			{
				// Disposing lowers the depth, which may trigger the full Reindex.
				myList.EndUpdate();
				// Clearing the reference makes a second Dispose throw instead of decrementing the
				// depth twice.
				myList = null;
			}
		}
	}
}
