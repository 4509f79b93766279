using System.Collections.Generic;


namespace CU.Core
{
	/// <summary> Empty view 
	/// (for implementing IEnumerable). </summary>
	internal class CoreSortedArrayView_Empty<T> :
		CoreSortedArrayViewBase<T>
	{
		/// <summary>
		/// With a count of 0, getValueAt is never reached.
		/// </summary>
		protected override int getCount()
		{
			return 0;
		}

		protected override T getValueAt(int index)
		{
			DebugUtil.Failed("Unexpected call");
			return default;
		}
	}
}
