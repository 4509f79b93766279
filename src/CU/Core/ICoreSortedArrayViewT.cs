/*
 * Typed sorted view that is also an IComparer<T>, so it can compare two values as well as search
 * for them. IndexOf defaults to the EQ comparison.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CU.Core
{
	/// <summary>
	/// Array of sorted values.
	/// </summary>
	public interface ICoreSortedArrayViewT<T>	: ICoreSortedArrayView,
		ICoreArrayViewT<T>, IComparer<T>
	{
		#region public methods
		bool Contains(T value);
		int IndexOf(T value, ECoreCompare cc = ECoreCompare.EQ);
		#endregion
	}
}
