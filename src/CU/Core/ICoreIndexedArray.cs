/*
 * Array with listeners that also builds indexers, either as keys from an optional comparer or
 * callback, or as sort orders with explicit uniqueness. It also finds, removes, replaces and
 * merges values.
 */
using System;
using System.Collections.Generic;

namespace CU.Core
{
	/// <summary>
	/// Array of values with primary key and secondary keys suppport.
	/// </summary>
	public interface ICoreIndexedArray<T>	: ICoreArrayWithListeners<T>
	{
		#region public properties
		ICoreArrayIndexer<T> PrimaryKey { get; }
		#endregion

		#region public methods
		/// <summary>
		/// The comparer is optional here, unlike in CreateSortOrder, where it must be passed.
		/// </summary>
		ICoreArrayIndexer<T> CreateKey(IComparer<T>	comparer = null);
		ICoreArrayIndexer<T> CreateKey(Func<T,T,int> cbCompare);
		ICoreArrayIndexer<T> CreateSortOrder(IComparer<T> comparer, bool isUnique);
		ICoreArrayIndexer<T> CreateSortOrder(Func<T,T,int> cbCompare, bool isUnique);

		int IndexOf(T value, ECoreCompare cc = ECoreCompare.EQ);
		bool Contains(T value);
		bool Remove(T value);
		bool Replace(T value);
		bool Merge(T value);
		bool Merge(IEnumerable<T> values);
		#endregion
	}
}
