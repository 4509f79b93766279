using System;

namespace CU.Core
{
	/// <summary>
	/// Array of sorted values.
	/// </summary>
	public interface ICoreSortedArrayWriter	: ICoreSortedArrayView
	{
		#region public methods
		int	Insert(object objValue);
		int Remove(object objValue);
		#endregion
	}
}
