/*
 * Adapts an untyped matrix view to a typed one by reading each cell as an object and keeping it
 * only if it is of type T.
 */
namespace CU.Core {

	internal class CoreMatrixView_Cast<T> : CoreMatrixViewBase<T> {
		#region Private
		private ICoreMatrixView	mySrc;
		private T				myNullValue;
		#endregion // Private
		#region Construction
		public static ICoreMatrixViewT<T>	Get(ICoreMatrixView src, T nullValue = default)
		{
			// A source that already implements the typed interface is returned as it is, so no
			// wrapper is added.
			var cast = src as ICoreMatrixViewT<T>;
			if (cast != null) {
				return cast;
			}
			else {
				return new CoreMatrixView_Cast<T>(src, nullValue);
			}
		}
		public CoreMatrixView_Cast(ICoreMatrixView src, T nullValue = default) {
			mySrc		= src;
			myNullValue	= nullValue;
		}
		#endregion // Construction
		#region ICoreMatrixView Members
		protected override int		getNRows() { return mySrc.NRows; }
		protected override int		getNCols() { return mySrc.NCols; }
		protected override T		getValue(int rowIndex, int colIndex)
		{
			var obj = mySrc.GetObjCell(rowIndex, colIndex);
			// Cells of another type, and null cells, read as the null value given at construction.
			if(obj is T) {
				T value	= (T)obj;
				return value;
			}
			else {
				return myNullValue;
			}
		}
		#endregion // ICoreMatrixView Members
	} // CoreMatrixView_Cast
}
