using System;

namespace CU.Core
{
	/// <summary>
	/// Array of sorted values.
	/// </summary>
	public interface ICoreSortedArrayWriterT<T>	: ICoreSortedArrayWriter,
		ICoreSortedArrayViewT<T>
	{
		#region public methods
		/// <summary>
		/// Returns an index for the inserted or removed value.
		/// </summary>
		int	Insert(T value);
		int Remove(T value);
		#endregion
	}
}
