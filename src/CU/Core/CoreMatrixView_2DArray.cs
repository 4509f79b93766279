/*
 * Presents a two-dimensional array as a zero-based matrix view, shifting every read by the array's
 * own lower bounds. A null array yields a 0×0 view.
 */
namespace CU.Core {
	internal class CoreMatrixView_2DArray<T> : CoreMatrixViewBase<T> {
		#region Private
		private int			myMinRow;
		private int			myMinCol;
		private T[,]		myData;
		#endregion // Private
		#region Construction
		public CoreMatrixView_2DArray(T[,] data) {
			myData	= data;
			// Lower bounds are captured once so that arrays not starting at 0 still read
			// correctly. For example, bounds (1,1) make view cell (0,0) read data[1,1].
			myMinRow	= data == null ? 0 : myData.GetLowerBound(0);
			myMinCol	= data == null ? 0 : myData.GetLowerBound(1);
		}
		#endregion // Construction
		#region ICoreMatrixView Members
		protected override int		getNRows() { return IsNull ? 0 : myData.GetLength(0); }
		protected override int		getNCols() { return IsNull ? 0 : myData.GetLength(1); }
		protected override T		getValue(int rowIndex, int colIndex)
		{
			return myData[dataRowIndex(rowIndex), dataColIndex(colIndex)];
		}
		#endregion // ICoreMatrixView Members
		#region Properties
		public bool					IsNull { get { return myData == null; } }
		#endregion // Properties
		#region Implementation
		private int dataRowIndex(int rowIndex) { return rowIndex + myMinRow; }
		private int dataColIndex(int colIndex) { return colIndex + myMinCol; }
		#endregion // Implementation
	} // CoreMatrixView_2DArray

} // namespace CU.Core
