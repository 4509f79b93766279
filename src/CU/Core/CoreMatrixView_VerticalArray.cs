/*
 * Shows a one-dimensional array view as a matrix of one column, with as many rows as the array has
 * items. Reads ignore the column index and return the item at the row index.
 */
namespace CU.Core {

	internal class CoreMatrixView_VerticalArray<T> : CoreMatrixViewBase<T> {
		#region Private
		private ICoreArrayViewT<T>	myColumn;
		#endregion // Private
		#region Construction
		public CoreMatrixView_VerticalArray(ICoreArrayViewT<T> row) {
			myColumn = row;
		}
		#endregion // Construction
		#region ICoreMatrixView Members
		protected override int		getNRows() { return myColumn.Count; }
		protected override int		getNCols() { return 1; }
		protected override T		getValue(int rowIndex, int colIndex)
		{
			return myColumn.GetAt(rowIndex);
		}
		#endregion // ICoreMatrixView Members
	} // CoreMatrixView_VerticalArray

} // namespace CU.Core
