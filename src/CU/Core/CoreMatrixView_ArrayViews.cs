/*
 * Exposes one row or one column of a matrix view as a one-dimensional array view. The generic
 * classes read typed cells through GetCell and take their length from the matrix's current column
 * or row count on each call. The object structs read through GetObjCell and fix their length when
 * built. Each item index maps to the cell in the fixed row or column, so item 2 of the row view
 * for row 5 reads cell (5,2).
 */
using System;

namespace CU.Core {

	internal class CoreMatrixRowView<T> : CoreArrayViewBase<T> {
		#region Private
		private ICoreMatrixViewT<T>	myMatrix;
		private int					myRowIndex;
		private int					myCount;
		#endregion // Private
		#region Construction
		public CoreMatrixRowView(ICoreMatrixViewT<T> matrix, int rowIndex) {
			myMatrix	= matrix;
			myRowIndex	= rowIndex;
			myCount		= myMatrix.Contains(rowIndex, 0) ? 0 : myMatrix.NCols;
		}
		#endregion // Construction
		#region ICoreMatrixView Members
		protected override int		getCount() { return myMatrix.NCols; }
		protected override T		getValueAt(int index)
		{
			return myMatrix.GetCell(myRowIndex, index);
		}
		#endregion // ICoreMatrixView Members
	} // CoreMatrixRowView

	internal class CoreMatrixColumnView<T> : CoreArrayViewBase<T> {
		#region Private
		private ICoreMatrixViewT<T>	myMatrix;
		private int					myColIndex;
		private int					myCount;
		#endregion // Private
		#region Construction
		public CoreMatrixColumnView(ICoreMatrixViewT<T> matrix, int colIndex) {
			myMatrix	= matrix;
			myColIndex	= colIndex;
			myCount		= myMatrix.Contains(0, colIndex) ? 0 : myMatrix.NRows;
		}
		#endregion // Construction
		#region ICoreMatrixView Members
		protected override int		getCount() { return myMatrix.NRows; }
		protected override T		getValueAt(int index)
		{
			return myMatrix.GetCell(index, myColIndex);
		}
		#endregion // ICoreMatrixView Members
	} // CoreMatrixColumnView

	internal struct CoreMatrixObjRowView : ICoreArrayView {
		#region Private
		private ICoreMatrixView		myMatrix;
		private int					myRowIndex;
		private int					myNCols;
		#endregion // Private
		#region Construction
		public CoreMatrixObjRowView(ICoreMatrixView matrix, int rowIndex) {
			myMatrix	= matrix;
			myRowIndex	= rowIndex;
			// Length is taken once at construction. If the matrix contains cell (rowIndex, 0) the
			// row has NCols items, otherwise it is empty, so an out-of-range row or a matrix with
			// no columns gives Count 0.
			myNCols		= myMatrix.Contains(rowIndex, 0) ? myMatrix.NCols : 0;
		}
		#endregion // Construction
		#region ICoreArrayView Members
		public Type	GetItemType() { return myMatrix.GetItemType(); }
		public int	Count { get { return myNCols; } }
		public object GetObjAt(int colIndex) { return myMatrix.GetObjCell(myRowIndex, colIndex); }
		#endregion // ICoreArrayView Members
	} // CoreMatrixObjRowView

	internal struct CoreMatrixObjColumnView : ICoreArrayView {
		#region Private
		private ICoreMatrixView		myMatrix;
		private int					myColIndex;
		private int					myNRows;
		#endregion // Private
		#region Construction
		public CoreMatrixObjColumnView(ICoreMatrixView matrix, int colIndex) {
			myMatrix	= matrix;
			myColIndex	= colIndex;
			// The same rule applies to columns: cell (0, colIndex) must be contained for the
			// column to report NRows items, otherwise Count is 0.
			myNRows		= myMatrix.Contains(0, colIndex) ? myMatrix.NRows : 0;
		}
		#endregion // Construction
		#region ICoreArrayView Members
		public Type	GetItemType() { return myMatrix.GetItemType(); }
		public int	Count { get { return myNRows; } }
		public object GetObjAt(int rowIndex) { return myMatrix.GetObjCell(rowIndex, myColIndex); }
		#endregion // ICoreArrayView Members
	} // CoreMatrixObjColumnView

} // namespace CU.Core
