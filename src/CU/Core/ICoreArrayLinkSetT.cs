/*
 * Adds and removes links that feed a destination array, list or sorted array from a source view.
 * Each RemoveLink names only the destination, and only the sorted destination accepts an optional
 * filter, which defaults to null.
 */
using System;
using System.Collections.Generic;

namespace CU.Core
{
	/// <summary>
	/// Ensemble de liens sur un tableau.
	/// </summary>
	public	interface	ICoreArrayLinkSetT<T>
	{
		bool AddLink(ICoreArrayT<T> dstArray, ICoreArrayViewT<T> srcArray);
		bool RemoveLink(ICoreArrayT<T> dstArray);

		bool AddLink(IList<T> dstList, ICoreArrayViewT<T> srcArray);
		bool RemoveLink(IList<T> dstList);

		bool AddLink(ICoreSortedArrayT<T> dstArray, ICoreArrayViewT<T> srcArray, Func<T,bool> /* nullable */ dAccept = null);
		bool RemoveLink(ICoreSortedArrayT<T> dstArray);
	}
}
