using System.Linq;
using System;

namespace CU.Core
{
	/// <summary> Converts values from one type to another on the fly. </summary>
	internal class CoreSortedArrayView_Convert<TDst, TSrc> :
		CoreSortedArrayViewBase<TDst>
	{
		/// <summary>
		/// A sorted view over converted values. Each conversion runs on every read.
		/// </summary>
		public CoreSortedArrayView_Convert(
			ICoreSortedArrayViewT<TSrc> srcView, Func<TSrc, TDst> dConvert)
		{
			mySrcView = srcView;
			myDConvert = dConvert;
		}

		protected override int getCount()
		{
			return mySrcView.Count;
		}

		protected override TDst getValueAt(int index)
		{
			return myDConvert(mySrcView.GetAt(index));
		}

		ICoreSortedArrayViewT<TSrc> mySrcView;
		Func<TSrc, TDst> myDConvert;
	}
}
