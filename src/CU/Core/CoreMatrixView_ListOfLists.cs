/*
 * Presents a list of row lists as a matrix view whose row count is the number of lists and whose
 * column count is fixed at construction. A null list gives a 0×0 view.
 */
using System;
using System.Collections.Generic;

namespace CU.Core {

	internal class CoreMatrixView_ListOfLists<T> : CoreMatrixViewBase<T> {
		#region Private
		private IList<IList<T>>	myData;
		private int				myNRows;
		private int				myNCols;
		#endregion // Private
		#region Construction
		public CoreMatrixView_ListOfLists(IList<IList<T>> data, bool isFixedWidth) {
			myData	= data;
			myNRows	= IsNull ? 0 : data.Count;
			// With isFixedWidth, the first row's length is taken as the width without scanning.
			// Otherwise the widest row is found: rows of 2, 5 and 3 items give 5 columns, while
			// fixed width would give 2.
			myNCols = IsNull ? 0 : isFixedWidth ? quickNCols(data) : discoverNCols(data);
		}
		#endregion // Construction
		#region ICoreMatrixView Members
		protected override int		getNRows() { return myNRows; }
		protected override int		getNCols() { return myNCols; }
		protected override T		getValue(int rowIndex, int colIndex)
		{
			// In ragged data, cells past the end of a shorter row read as the default value.
			var row = myData[rowIndex];
			return colIndex < row.Count ? row[colIndex] : default(T);
		}
		#endregion // ICoreMatrixView Members
		#region Properties
		public bool					IsNull { get { return myData == null; } }
		#endregion // Properties
		#region Implementation
		private static int quickNCols(IList<IList<T>> data) { return (data == null || data.Count == 0) ? 0 : data[0].Count; }
		private static int discoverNCols(IList<IList<T>> data)
		{
			if (data == null || data.Count == 0) {
				return 0;
			}
			int result = 0;
			foreach (var row in data) {
				result = Math.Max(result, row.Count);
			}
			return result;
		}
		#endregion // Implementation
	} // CoreMatrixView_ListOfLists

} // namespace CU.Core
