using System;
using System.Collections;
using System.Collections.Generic;

namespace CU.Core
{
	/// <summary>
	/// Index des éléments d'un tableau.
	/// </summary>
	public interface ICoreArrayIndexer<T> 
		:	ICoreArrayListenerT<T>,
			ICoreSortedArrayViewT<T>,	// comparing value with T
			IDisposable
	{
		#region public methods
		/// <summary>
		/// Searches with the comparer of this index and returns an index in the source array.
		/// </summary>
		int GetSrcIndexOf(T value, ECoreCompare cc = ECoreCompare.EQ);
		/// <summary>
		/// Linked targets are kept up to date from the source array; RemoveLink stops that.
		/// </summary>
		bool AddLink(IList<T> dstList);
		bool RemoveLink(IList<T> dstList);

		bool AddLink(ICoreArrayT<T> dstArray);
		bool RemoveLink(ICoreArrayT<T> dstArray);
		#endregion
	}
}
