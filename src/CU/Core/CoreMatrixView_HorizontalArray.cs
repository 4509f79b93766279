/*
 * Shows a one-dimensional array view as a matrix of one row, with as many columns as the array has
 * items. Reads ignore the row index and return the array item at the column index.
 */
namespace CU.Core {

	internal class CoreMatrixView_HorizontalArray<T> : CoreMatrixViewBase<T> {
		#region Private
		private ICoreArrayViewT<T>	myRow;
		#endregion // Private
		#region Construction
		public CoreMatrixView_HorizontalArray(ICoreArrayViewT<T> row) {
			myRow = row;
		}
		#endregion // Construction
		#region ICoreMatrixView Members
		protected override int		getNRows() { return 1; }
		protected override int		getNCols() { return myRow.Count; }
		protected override T		getValue(int rowIndex, int colIndex)
		{
			return myRow.GetAt(colIndex);
		}
		#endregion // ICoreMatrixView Members
	} // CoreMatrixView_HorizontalArray

} // namespace CU.Core
