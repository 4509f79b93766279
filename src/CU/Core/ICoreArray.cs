/*
 * Adds untyped growth and shrinking to a writable range: reserving capacity, clearing, appending,
 * inserting, removing and swapping by index.
 */
using System;

namespace CU.Core
{
	/// <summary>
	/// Array of T.
	/// </summary>
	public interface ICoreArray	: ICoreArrayRange
	{
		#region public methods
		bool	Reserve(int minCapacity);
		void	Clear();
		bool	AppendObj(object objValue);
		bool	InsertObjAt(int index, object objValue);
		void	RemoveAt(int index);
		void	Swap(int	i, int j);
		#endregion
	}
}
