/*
 * Swaps the rows and columns of a source view without copying. Sizes are exchanged and each read
 * passes its indices to the source in reverse order, so a 2×3 source gives a 3×2 view whose cell
 * (2,1) reads source cell (1,2).
 */
namespace CU.Core {

	internal class CoreMatrixView_Transposed<T> : CoreMatrixViewBase<T> {
		#region Private
		private ICoreMatrixViewT<T>	mySrc;
		#endregion // Private
		#region Construction
		public static ICoreMatrixViewT<T>	Get(ICoreMatrixViewT<T> src)
		{
			// Transposing a transposed view returns its source.
			var cast = src as CoreMatrixView_Transposed<T>;
			if(cast != null) {
				return cast.mySrc;
			}
			return new CoreMatrixView_Transposed<T>(src);
		}
		private CoreMatrixView_Transposed(ICoreMatrixViewT<T> src) {
			mySrc		= src;
		}
		#endregion // Construction
		#region ICoreMatrixView Members
		protected override int		getNRows() { return mySrc.NCols; }
		protected override int		getNCols() { return mySrc.NRows; }
		protected override T		getValue(int rowIndex, int colIndex)
		{
			return mySrc.GetCell(colIndex, rowIndex);
		}
		#endregion // ICoreMatrixView Members
	} // CoreMatrixView_Transposed

} // namespace CU.Core
