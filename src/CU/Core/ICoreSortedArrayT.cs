using System;

namespace CU.Core
{
	/// <summary>
	/// Array of sorted values.
	/// </summary>
	public interface ICoreSortedArrayT<T>	
		:	ICoreSortedArray,
			ICoreSortedArrayViewT<T>, 
			ICoreArrayBuilderT<T>
	{
		#region public methods
		/// <summary>
		/// Returns false when no entry compares equal to value.
		/// </summary>
		bool	Remove(T value);
		bool	Replace(T value);
		#endregion
	}
}
