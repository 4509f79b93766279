/*
 * A 1×1 matrix view holding one value. Reads ignore the indices they are given and always return
 * that value.
 */
namespace CU.Core {

	internal class CoreMatrixView_SingleCell<T> : CoreMatrixViewBase<T> {
		#region Private
		private T		myValue;
		#endregion // Private
		#region Construction
		public CoreMatrixView_SingleCell(T value) {
			myValue	= value;
		}
		#endregion // Construction
		#region ICoreMatrixView Members
		protected override int		getNRows() { return 1; }
		protected override int		getNCols() { return 1; }
		protected override T		getValue(int rowIndex, int colIndex)
		{
			return myValue;
		}
		#endregion // ICoreMatrixView Members
	} // CoreMatrixView_SingleCell

} // namespace CU.Core
