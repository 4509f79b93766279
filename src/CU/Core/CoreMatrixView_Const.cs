/*
 * A matrix view of fixed size in which every cell reads as the same stored value. The indices
 * passed to reads are ignored, so any requested cell returns that value.
 */
namespace CU.Core {

	internal class CoreMatrixView_Const<T> : CoreMatrixViewBase<T> {
		#region Private
		private int	myNRows;
		private int	myNCols;
		private T	myValue;
		#endregion // Private
		#region Construction
		public CoreMatrixView_Const(int nRows, int nCols, T value) {
			myNRows = nRows;
			myNCols = nCols;
			myValue = value;
		}
		#endregion // Construction
		#region ICoreMatrixView Members
		protected override int		getNRows() { return myNRows; }
		protected override int		getNCols() { return myNCols; }
		protected override T		getValue(int rowIndex, int colIndex)
		{
			return myValue;
		}
		#endregion // ICoreMatrixView Members
	}

} // namespace CU.Core
