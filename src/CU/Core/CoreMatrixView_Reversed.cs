/*
 * Mirrors a matrix view top to bottom or left to right without copying, by mapping each read index
 * onto the opposite end of the source. Sizes pass straight through from the source on each call.
 */
namespace CU.Core {

	internal class CoreMatrixView_ReversedVertical<T> : CoreMatrixViewBase<T> {
		#region Private
		private ICoreMatrixViewT<T>	mySrc;
		#endregion // Private
		#region Construction
		public static ICoreMatrixViewT<T>	Get(ICoreMatrixViewT<T> src)
		{
			// Reversing a view that is already reversed this way returns its source, since two
			// flips cancel out.
			var cast = src as CoreMatrixView_ReversedVertical<T>;
			if(cast != null) {
				return cast.mySrc;
			}
			return new CoreMatrixView_ReversedVertical<T>(src);
		}
		private CoreMatrixView_ReversedVertical(ICoreMatrixViewT<T> src) {
			mySrc = src;
		}
		#endregion // Construction
		#region ICoreMatrixView Members
		protected override int		getNRows() { return mySrc.NRows; }
		protected override int		getNCols() { return mySrc.NCols; }
		protected override T		getValue(int rowIndex, int colIndex)
		{
			return mySrc.GetCell(reversedRowIndex(rowIndex), colIndex);
		}
		#endregion // ICoreMatrixView Members
		#region Implementation
		/// <summary>
		/// Row r maps to NRows - 1 - r. With 5 rows, view row 0 reads source row 4 and view row 4
		/// reads source row 0.
		/// </summary>
		private int					reversedRowIndex(int rowIndex) { return mySrc.NRows - 1 - rowIndex; }
		#endregion // Implementation
	}

	internal class CoreMatrixView_ReversedHorizontal<T> : CoreMatrixViewBase<T> {
		#region Private
		private ICoreMatrixViewT<T>	mySrc;
		#endregion // Private
		#region Construction
		public static ICoreMatrixViewT<T>	Get(ICoreMatrixViewT<T> src)
		{
			// A second horizontal reversal likewise unwraps to the source.
			var cast = src as CoreMatrixView_ReversedHorizontal<T>;
			if(cast != null) {
				return cast.mySrc;
			}
			return new CoreMatrixView_ReversedHorizontal<T>(src);
		}
		private CoreMatrixView_ReversedHorizontal(ICoreMatrixViewT<T> src) {
			mySrc = src;
		}
		#endregion // Construction
		#region ICoreMatrixView Members
		protected override int		getNRows() { return mySrc.NRows; }
		protected override int		getNCols() { return mySrc.NCols; }
		protected override T		getValue(int rowIndex, int colIndex)
		{
			return mySrc.GetCell(rowIndex, reversedColIndex(colIndex));
		}
		#endregion // ICoreMatrixView Members
		#region Implementation
		/// <summary>
		/// Column c maps to NCols - 1 - c, using the source's current column count on each read.
		/// </summary>
		private int					reversedColIndex(int colIndex) { return mySrc.NCols - 1 - colIndex; }
		#endregion // Implementation
	} // CoreMatrixView_ReversedHorizontal

} // namespace CU.Core
