using System;

namespace CU.Core
{
	/// <summary>
	/// Array of sorted values.
	/// </summary>
	public interface ICoreSortedArrayView	: ICoreArrayView
	{
		#region public methods
		/// <summary>
		/// Search relies on the sort order.
		/// </summary>
		bool ContainsObj(object objValue);
		int IndexOfObj(object objValue, ECoreCompare cc = ECoreCompare.EQ);
		#endregion
	}
}
