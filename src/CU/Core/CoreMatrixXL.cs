/*
 * Holds a modifiable matrix of objects in an array whose indices start at 1, while callers use
 * zero-based indices, so every read and write adds 1 to both indices. Writes go through SetCell,
 * which changes only cells the view contains. SetObjCell, ClearCell and Clear all reuse SetCell.
 */
using System;

namespace CU.Core {
	/// <summary>
	/// A modifiable matrix using offset initialisation to representate indexing that does not start at 0.
	/// I.e. matrix[1, 7] uses tight boundaries offset by one to reference matrix[0, 6]
	/// </summary>
	public class CoreMatrixXL : CoreMatrixViewBase<object>, ICoreMatrixT<object> {
		#region Private
		private object[,]		myData;
		#endregion // Private
		#region Construction
		public CoreMatrixXL(int nRows, int nCols) {
			myData = ConstructBase1(nRows, nCols);
		}
		#endregion // Construction
		#region ICoreMatrix
		public bool		SetCell(int rowIndex, int colIndex, object value)
		{
			if(Contains(rowIndex, colIndex)) {
				// Zero-based cell (0,6) lands in array slot [1,7]. The same shift applies to
				// anyone reading the Data array directly.
				myData[rowIndex+1, colIndex+1]	= value;
				return true;
			}
			return false;
		}
		public bool		SetObjCell(int rowIndex, int colIndex, object value)
		{
			return SetCell(rowIndex, colIndex, value);
		}
		public bool		ClearCell(int rowIndex, int colIndex)
		{
			return SetCell(rowIndex, colIndex, null);
		}
		public void		Clear()
		{
			for(int i = 0; i < NRows; i++) {
				for(int j = 0; j < NCols; j++) {
					ClearCell(i, j);
				}
			}
		}
		#endregion // ICoreMatrix - SetCell etc.
		#region Properties
		public object[,]	Data { get { return myData; } }
		#endregion // Properties
		#region ICoreMatrixView Members
		protected override int		getNRows() { return myData.GetLength(0); }
		protected override int		getNCols() { return myData.GetLength(1); }
		protected override object	getValue(int rowIndex, int colIndex)
		{
			return myData[rowIndex+1, colIndex+1];
		} 
		#endregion // ICoreMatrixView Members
		#region Implementation
		private static object[,]	ConstructBase1(int nRows, int nCols)
		{
			var lengths = new[] { nRows, nCols };
			var lowerBounds = new[] { 1, 1 };
			// Array.CreateInstance with lower bounds of 1 builds the array. The cast to object[,]
			// works because the array is two-dimensional with object elements.
			return (object[,])Array.CreateInstance(typeof(object), lengths, lowerBounds);
		}
		#endregion // Implementation
	} // CoreMatrixXL

} // namespace CU.Core
