/*
 * Stores a grid of values of any flat type as a record with two members: a stored column count and
 * a list of rows, where row i is a TVarArray and item j of that row holds column j. Rows may be
 * shorter than the column count and cells past a row's end read as null, so growing the column
 * count changes no row, while shrinking it cuts longer rows. TVarMatrixView reads the same layout
 * from a handle, using a static prototype matrix to locate both members.
 */
using System;
using System.Runtime.InteropServices;

namespace CU.ShMem
{
	////////////////////////////////////////////////////////
	// TVarMatrix
	// rows: each row is a TVarArray
	// columns: each column <-> index within row.
	////////////////////////////////////////////////////////

	public class TVarMatrix : TFlatRecord
	{
		internal TScalar<int> myNCols;
		internal TVarArrayBuilder<TVarArray> myRows;

		/// <summary>
		/// Both members are created before AutoInit, then empty rows are appended up to nRows; the
		/// column count already equals nCols from myNCols' initial value.
		/// </summary>
		public TVarMatrix(uint nRows=0, uint nCols=0)
			:
			base(0)
		{
			myNCols = new TScalar<int>((Int32)nCols);
			myRows = new TVarArrayBuilder<TVarArray>();

			AutoInit();

			setNRows(nRows);
			setNCols(NCols);
		}
		public uint NRows
		{
			get { return getNRows(); }
			set { setNRows(value); }
		}

		public uint NCols
		{
			get { return getNCols(); }
			set { setNCols(value); }
		}

		/// <summary>
		/// Columns are set first, so any trimming visits only the rows that exist before the row
		/// count changes.
		/// </summary>
		public void SetSize(uint nRows, uint nCols)
		{
			NCols = nCols;
			NRows = nRows;
		}

		/// <summary>
		/// Both indices are checked against the current row count and the stored column count; an
		/// index out of range returns false and leaves the matrix unchanged.
		/// </summary>
		public bool Set(uint rowIndex, uint colIndex, FlatHandle hValue)
		{
			if (!verifyRowIndex(rowIndex))
				return false;
			if (!verifyColIndex(colIndex))
				return false;
			TVarArray row = myRows[rowIndex];
			row.Replace(colIndex, hValue);
			return true;
		}

		public bool Set(uint rowIndex, uint colIndex, FlatPtr ptr)
		{
			return Set(rowIndex, colIndex, ptr.Handle);
		}

		public bool Set(uint rowIndex, uint colIndex, IFlatObject item)
		{
			return Set(rowIndex, colIndex, item.GetHandle(true));
		}

		public bool Set(uint rowIndex, uint colIndex, TStringView s)
		{
			return Set(rowIndex, colIndex, FlatHandle.AllocString(s));
		}

		public bool Set(uint rowIndex, uint colIndex, string s)
		{
			return Set(rowIndex, colIndex, FlatHandle.AllocString(s));
		}

		public bool SetScalar<T>(uint rowIndex, uint colIndex, T value)
			where T : unmanaged
		{
			return Set(rowIndex, colIndex, FlatHandle.AllocScalar<T>(value));
		}

		public bool Set(uint rowIndex, uint colIndex, bool value)
		{
			return SetScalar(rowIndex, colIndex, value);
		}
		public bool Set(uint rowIndex, uint colIndex, byte value)
		{
			return SetScalar(rowIndex, colIndex, value);
		}
		public bool Set(uint rowIndex, uint colIndex, Int32 value)
		{
			return SetScalar(rowIndex, colIndex, value);
		}
		public bool Set(uint rowIndex, uint colIndex, Int64 value)
		{
			return SetScalar(rowIndex, colIndex, value);
		}
		public bool Set(uint rowIndex, uint colIndex, double value)
		{
			return SetScalar(rowIndex, colIndex, value);
		}
		public bool Set(uint rowIndex, uint colIndex, Date value)
		{
			return SetScalar(rowIndex, colIndex, value);
		}
		public bool Set(uint rowIndex, uint colIndex, DateTime value)
		{
			return SetScalar(rowIndex, colIndex, value);
		}

		public bool Clear(uint rowIndex, uint colIndex)
		{
			return Set(rowIndex, colIndex, FlatHandle.Null);
		}

		/// <summary>
		/// Returns TVarView.Null for an index out of range or for a column past the end of a
		/// shorter row. Example: with 10 columns and a row of 3 items, column 5 gives Null.
		/// </summary>
		public TVarView Get(uint rowIndex, uint colIndex)
		{
			if (!this.verifyRowIndex(rowIndex))
				return TVarView.Null;
			if (!this.verifyColIndex(colIndex))
				return TVarView.Null;
			TVarArray row = myRows[rowIndex];
			if (row.Count <= colIndex)
				return TVarView.Null;
			return row.GetVarViewAt(colIndex);
		}

		public void InsertRow(uint rowIndex, TVarArray row)
		{
			myRows.Insert(rowIndex, row);
		}

		public void InsertRow(uint rowIndex)
		{
			InsertRow(rowIndex, new TVarArray());
		}

		public void InsertRowRange(uint rowIndex, System.Collections.Generic.IEnumerable<TVarArray> rows)
		{
			if (!this.verify((rowIndex <= myRows.Count), "Invalid row insertion index"))
				return;
			myRows.InsertRange(rowIndex, rows);
		}

		/// <summary>
		/// Builds insertCount new empty rows and inserts them together at rowIndex; AppendRowRange
		/// passes NRows to add them at the end.
		/// </summary>
		public void InsertRowRange(uint rowIndex, uint insertCount)
		{
			if (!this.verify((rowIndex <= myRows.Count), "Invalid row insertion index"))
				return;
			TVarArray[] temp = new TVarArray[insertCount];
			for (uint i = 0; i < insertCount; i++)
				temp[i] = new TVarArray();
			myRows.InsertRange(rowIndex, temp);
		}

		public void AppendRow(TVarArray row)
		{
			myRows.Append(row);
		}

		public void AppendRow()
		{
			AppendRow(new TVarArray());
		}

		public void AppendRowRange(uint appendCount)
		{
			InsertRowRange(myRows.Count, appendCount);
		}

		public TVarArray UnlinkRow(uint rowIndex)
		{
			return myRows.UnlinkAt(rowIndex);
		}

		public void DeleteRow(uint rowIndex)
		{
			myRows.RemoveAt(rowIndex);
		}

		public void DeleteRowRange(uint rowIndex, uint count)
		{
			myRows.RemoveRange(rowIndex, count);
		}

		/// <summary>
		/// Only rows that already hold a cell at colIndex get a null handle inserted there; shorter
		/// rows need nothing, since their missing cells read as null anyway. Example: inserting at
		/// 2 shifts cells 2..4 of a five-item row to 3..5 and leaves a two-item row as it is. The
		/// column count then grows by one.
		/// </summary>
		public bool InsertColumn(uint colIndex)
		{
			if (!this.verify((colIndex <= getNCols()), "Invalid column insertion index"))
				return false;
			foreach (TVarArray ar in myRows)
			{
				if (ar.Count > colIndex)
					ar.Insert(colIndex, FlatHandle.Null);
			}
			setNCols(getNCols() + 1);
			return true;
		}

		public bool InsertColumnRange(uint colIndex, uint nCols)
		{
			if (!this.verify((colIndex <= getNCols()), "Invalid column insertion index"))
				return false;
			FlatHandle[] tempItems = new FlatHandle[nCols];
			foreach (TVarArray ar in myRows)
			{
				if (ar.Count > colIndex)
					ar.InsertRange(colIndex, tempItems);
			}
			setNCols(getNCols() + nCols);
			return true;
		}

		/// <summary>
		/// Only the stored count grows; rows stay as they are until their cells are set.
		/// </summary>
		public void AppendColumn()
		{
			setNCols(getNCols() + 1);
		}

		public void AppendColumnRange(uint nCols)
		{
			setNCols(getNCols() + nCols);
		}

		/// <summary>
		/// Removes the cell at colIndex from each row long enough to hold it, shifting later cells
		/// left.
		/// </summary>
		public bool DeleteColumn(uint colIndex)
		{
			if (!this.verifyColIndex(colIndex))
				return false;
			foreach (TVarArray ar in myRows)
			{
				if (ar.Count > colIndex)
					ar.Remove(colIndex);
			}
			return true;
		}

		public bool DeleteColumnRange(uint colIndex, uint nCols)
		{
			if (!this.verifyColIndex(colIndex))
				return false;
			foreach (TVarArray ar in myRows)
			{
				if (ar.Count > colIndex)
					ar.RemoveRange(colIndex, nCols);
			}
			return true;
		}

		private uint getNRows()
		{
			return myRows.Count;
		}

		/// <summary>
		/// Grows by appending new empty rows and shrinks by removing rows from the end. Example:
		/// going from 3 to 5 rows appends two; going from 5 to 3 removes the last two.
		/// </summary>
		private void setNRows(uint nRows)
		{
			if (nRows == myRows.Count)
				return;
			if (nRows < myRows.Count)
			{
				myRows.RemoveBack(myRows.Count - nRows);
				return;
			}
			for (uint i = myRows.Count; i < nRows; i++)
			{
				TVarArray row = new TVarArray();
				myRows.Append(row);
			}
		}

		private uint getNCols()
		{
			return (uint)myNCols.Value;
		}

		/// <summary>
		/// Only a smaller count changes rows; a larger one only updates the stored value.
		/// </summary>
		private void setNCols(uint nCols)
		{
			if (nCols < getNCols())
				trimNCols(nCols);
			myNCols.Set((Int32)nCols);
		}

		/// <summary>
		/// Rows longer than nCols are cut to nCols; null rows and shorter rows are skipped.
		/// Example: trimming to 4 cuts a seven-item row and leaves a two-item row untouched.
		/// </summary>
		private void trimNCols(uint nCols)
		{
			foreach (TVarArray ar in myRows)
			{
				if ((ar != null) && (ar.Count > nCols))
					ar.SetCount(nCols);
			}
		}

		private bool verify(bool isValid, string errorMessage)
		{
			return isValid;
		}

		private bool verifyRowIndex(uint rowIndex)
		{
			return this.verify((rowIndex < myRows.Count), "Invalid row index");
		}

		private bool verifyColIndex(uint colIndex)
		{
			return this.verify((colIndex < getNCols()), "Invalid column index");
		}

		/// <summary>
		/// Resolves the record link from rootHandle to give a view of this matrix inside an
		/// enclosing record.
		/// </summary>
		public TVarMatrixView GetRecordItemView(FlatHandle rootHandle)
		{
			return new TVarMatrixView(ResolveRecordLinkHandle(rootHandle));
		}
	}

	[StructLayout(LayoutKind.Sequential, Pack=1)]
	public struct TVarMatrixView
	{
		private FlatHandle myHandle;

		public TVarMatrixView(FlatHandle handle)
		{
			myHandle = handle;
		}

		public uint NRows
		{
			get {  return myRows.Count; }
		}

		public uint NCols
		{
			get { return (uint)myNCols.Value; }
		}

		/// <summary>
		/// Follows the same rules as TVarMatrix.Get, and a null row also reads as Null.
		/// </summary>
		public TVarView Get(uint rowIndex, uint colIndex)
		{
			if ((rowIndex >= NRows) || (colIndex >= NCols))
				return TVarView.Null;
			TVarArrayView row = myRows.GetVarArrayViewAt(rowIndex);
			if (row.IsNull || (colIndex >= row.Count))
				return TVarView.Null;
			return row.GetVarViewAt(colIndex);
		}

		/////////////
		// implementation

		private TScalarView<Int32> myNCols
		{
			get { return ourRecord.myNCols.GetRecordItemView(myHandle); }
		}

		private TVarArrayView myRows
		{
			get { return new TVarArrayView(ourRecord.myRows.ResolveHandle(myHandle)); }
		}

		//for member access only
		private static TVarMatrix ourRecord = new TVarMatrix(0,0);
	}


	public class TVarMatrix_UnitTest
	{
		/// <summary>
		/// Fills four cells of a 10 by 10 matrix with an int, a string, a DateTime and a Date, then
		/// reads them back through a view built from the matrix handle.
		/// </summary>
		public static void Execute()
		{
			TVarMatrix m = new TVarMatrix(10, 10);
			m.Set(0, 0, 3);
			m.Set(0, 1, "abc");
			m.Set(2, 4, DateTime.Now);
			m.Set(4, 2, Date.Today);

			TVarMatrixView mv = new TVarMatrixView(m.GetHandle());
			var x = mv.Get(0, 0);
			var y = mv.Get(0, 1);
			var z = mv.Get(2, 4);
			var w = mv.Get(4, 2);
		}
	}
}
