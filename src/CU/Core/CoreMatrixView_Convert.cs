/*
 * Shows a source matrix as a matrix of another element type, converting each cell as it is read.
 * Get reuses the source only when it already has the target type and no converter is given;
 * otherwise the wrapper keeps the source's size and applies the given function or a CoreConvert
 * converter.
 */
using System;

namespace CU.Core {

	internal partial class CoreMatrixView_Convert<TDst, TSrc> : CoreMatrixViewBase<TDst> {
		#region Private
		private ICoreMatrixViewT<TSrc>	mySrc;
		private Func<TSrc, TDst>	myDConvert;
		#endregion // Private
		#region Construction
		/// <summary>
		/// The source is reused only when it already has the target type and no converter was
		/// given.
		/// </summary>
		public static ICoreMatrixViewT<TDst>	Get(ICoreMatrixViewT<TSrc> src, Func<TSrc, TDst> dConvert = null)
		{
			var cast = src as ICoreMatrixViewT<TDst>;
			if (cast != null && dConvert == null) {
				return cast;
			}
			else {
				return new CoreMatrixView_Convert<TDst, TSrc>(src, dConvert);
			}
		}
		public CoreMatrixView_Convert(ICoreMatrixViewT<TSrc> src, Func<TSrc, TDst> dConvert = null) {
			mySrc		= src;
			// Without a converter, defaultConvert asks CoreConvert for a converter again on every
			// cell read.
			myDConvert	= dConvert ?? defaultConvert;
		}
		static TDst	defaultConvert(TSrc value) { return CoreConvert.GetConverter<TDst, TSrc>().GetValue(value); }
		#endregion // Construction
		#region ICoreMatrixView Members
		protected override int		getNRows() { return mySrc.NRows; }
		protected override int		getNCols() { return mySrc.NCols; }
		protected override TDst		getValue(int rowIndex, int colIndex)
		{
			// Nothing is cached, so later changes in the source show on the next read.
			var value = mySrc.GetCell(rowIndex, colIndex);
			return myDConvert(value);
		}
		#endregion // ICoreMatrixView Members
	} // CoreMatrixView_Convert
}
