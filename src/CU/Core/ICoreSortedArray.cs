/*
 * Mutable sorted array with untyped members: its capacity and reservation, clearing, adding,
 * removing or replacing by value, and removal by index.
 */
using System;

namespace CU.Core
{
	/// <summary>
	/// Array of sorted values.
	/// </summary>
	public interface ICoreSortedArray	: ICoreSortedArrayView
	{
		#region public properties
		int Capacity { get; }
		#endregion

		#region public methods
		bool Reserve(int minCapacity);
		void Clear();
		bool AddObj(object objValue);
		bool RemoveObj(object objValue);
		bool	ReplaceObj(object objValue);
		void RemoveAt(int index);
		#endregion
	}
}
