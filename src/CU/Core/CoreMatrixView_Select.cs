/*
 * Exposes a rectangular window of a source matrix view as a zero-based view. The static factories
 * turn a row or column request into a start index and count through SelectIndexCalc, then keep the
 * other dimension whole. Top, Bottom, TrimTop and TrimBottom use the Left, Right, TrimLeft and
 * TrimRight calculations on the row count. Every read adds the window's start row and column to
 * the requested indices before passing them to the source.
 */
namespace CU.Core {

	internal class CoreMatrixView_Select<T> : CoreMatrixViewBase<T> {
		#region Private
		private ICoreMatrixViewT<T>	mySrc;
		private int					myFromRow;
		private int					myRowCount;
		private int					myFromCol;
		private int					myColCount;
		#endregion // Private
		#region Construction
		public static CoreMatrixView_Select<T> MidRows<T>(ICoreMatrixViewT<T> src, int fromRow, int rowCount) {
			var rowIndex	= SelectIndexCalc.Mid(src.NRows, fromRow, rowCount);
			// Rows are narrowed to the calculated range, while all columns of the source are kept.
			return new CoreMatrixView_Select<T>(src, rowIndex.FromIndex, rowIndex.Count, 0, src.NCols);
		}
		public static CoreMatrixView_Select<T> MidRows<T>(ICoreMatrixViewT<T> src, int fromRow) {
			var rowIndex	= SelectIndexCalc.Mid(src.NRows, fromRow);
			// The two-argument form gets a start and count from SelectIndexCalc using only the
			// start row, then defers to the three-argument form.
			return MidRows(src, rowIndex.FromIndex, rowIndex.Count);
		}
		public static CoreMatrixView_Select<T> Top<T>(ICoreMatrixViewT<T> src, int rowCount) {
			var rowIndex	= SelectIndexCalc.Left(src.NRows, rowCount);
			return MidRows(src, rowIndex.FromIndex, rowIndex.Count);
		}
		public static CoreMatrixView_Select<T> Bottom<T>(ICoreMatrixViewT<T> src, int rowCount) {
			var rowIndex	= SelectIndexCalc.Right(src.NRows, rowCount);
			return MidRows(src, rowIndex.FromIndex, rowIndex.Count);
		}
		public static CoreMatrixView_Select<T> TrimTop<T>(ICoreMatrixViewT<T> src, int rowCount) {
			var rowIndex	= SelectIndexCalc.TrimLeft(src.NRows, rowCount);
			return MidRows(src, rowIndex.FromIndex, rowIndex.Count);
		}
		public static CoreMatrixView_Select<T> TrimBottom<T>(ICoreMatrixViewT<T> src, int rowCount) {
			var rowIndex	= SelectIndexCalc.TrimRight(src.NRows, rowCount);
			return MidRows(src, rowIndex.FromIndex, rowIndex.Count);
		}
		public static CoreMatrixView_Select<T> MidCols<T>(ICoreMatrixViewT<T> src, int fromRow, int rowCount) {
			var colIndex	= SelectIndexCalc.Mid(src.NCols, fromRow, rowCount);
			// Columns are narrowed while every source row is kept. The parameters named fromRow
			// and rowCount here give the column start and count.
			return new CoreMatrixView_Select<T>(src, 0, src.NRows, colIndex.FromIndex, colIndex.Count);
		}
		public static CoreMatrixView_Select<T> MidCols<T>(ICoreMatrixViewT<T> src, int fromRow) {
			var colIndex	= SelectIndexCalc.Mid(src.NCols, fromRow);
			return MidCols(src, colIndex.FromIndex, colIndex.Count);
		}
		public static CoreMatrixView_Select<T> Left<T>(ICoreMatrixViewT<T> src, int rowCount) {
			var colIndex	= SelectIndexCalc.Left(src.NCols, rowCount);
			return MidCols(src, colIndex.FromIndex, colIndex.Count);
		}
		public static CoreMatrixView_Select<T> Right<T>(ICoreMatrixViewT<T> src, int rowCount) {
			var colIndex	= SelectIndexCalc.Right(src.NCols, rowCount);
			return MidCols(src, colIndex.FromIndex, colIndex.Count);
		}
		public static CoreMatrixView_Select<T> TrimLeft<T>(ICoreMatrixViewT<T> src, int rowCount) {
			var colIndex	= SelectIndexCalc.TrimLeft(src.NCols, rowCount);
			return MidCols(src, colIndex.FromIndex, colIndex.Count);
		}
		public static CoreMatrixView_Select<T> TrimRight<T>(ICoreMatrixViewT<T> src, int rowCount) {
			var colIndex	= SelectIndexCalc.TrimRight(src.NCols, rowCount);
			return MidCols(src, colIndex.FromIndex, colIndex.Count);
		}
		private CoreMatrixView_Select(ICoreMatrixViewT<T> inner, int fromRow, int rowCount, int fromCol, int colCount) {
			mySrc		= inner;
			myFromRow	= fromRow;
			myRowCount	= rowCount;
			myFromCol	= fromCol;
			myColCount	= colCount;
			// When the inner view is itself a selection, the new window is rebased onto that
			// selection's source by adding its start offsets, so reads skip one level. For
			// example, starting at row 2 inside a selection that starts at row 3 reads source rows
			// from 5 onward. The counts stay as passed.
			var cast	= inner as CoreMatrixView_Select<T>;
			if(cast != null) {
				mySrc		= cast.mySrc;
				myFromRow	+= cast.myFromRow;
				myFromCol	+= cast.myFromCol;
			}
		}
		#endregion // Construction
		#region ICoreMatrixView Members
		protected override int		getNRows() { return myRowCount; }
		protected override int		getNCols() { return myColCount; }
		protected override T		getValue(int rowIndex, int colIndex)
		{
			return mySrc.GetCell(myFromRow + rowIndex, myFromCol + colIndex);
		}
		#endregion // ICoreMatrixView Members
	} // CoreMatrixView_Select

} // namespace CU.Core
