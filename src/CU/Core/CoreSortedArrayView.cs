/*
 * Factory and extension methods for read-only sorted views: the Construct overloads wrap a list,
 * array, sequence, delegate or plain view, and the range and filter methods return narrower views.
 * None of them sort; the input is taken as already in comparer order, and the binary search in the
 * views depends on that. Index-based slicing goes through CoreSortedArrayView_Select, while value-
 * and predicate-based selection produces a plain view that fromUnsorted rewraps.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CU.Core
{
	public static class CoreSortedArrayView
	{
		public static ICoreSortedArrayViewT<T> Empty<T>()
		{
			return new CoreSortedArrayView_Empty<T>();
		}

		/// <summary>
		/// The list is referenced, not copied, so later changes to it show through the view.
		/// </summary>
		public static ICoreSortedArrayViewT<T> Construct<T>(IList<T> list)
		{
			return new CoreSortedArrayView_List<T>(list);
		}

		public static ICoreSortedArrayViewT<T> Construct<T>(T[] arr)
		{
			return new CoreSortedArrayView_Array<T>(arr);
		}

		public static ICoreSortedArrayViewT<T> Construct<T>(
			IEnumerable<T> items)
		{
			// ToArray takes a snapshot, so the view does not follow later changes to the source
			// sequence.
			return new CoreSortedArrayView_Array<T>(items.ToArray());
		}

		public static ICoreSortedArrayViewT<T> Construct<T>(
			int count, Func<int, T> dGetValueAt)
		{
			return new CoreSortedArrayView_GetValue<T>(count, dGetValueAt);
		}

		public static ICoreSortedArrayViewT<T> Construct<T>(ICoreArrayViewT<T> src)
		{
			return fromUnsorted(src);
		}

		public static ICoreSortedArrayViewT<T> Mid<T>(
			this ICoreSortedArrayViewT<T> src, int fromIndex, int count)
		{
			return CoreSortedArrayView_Select<T>.Mid(src, fromIndex, count);
		}

		public static ICoreSortedArrayViewT<T> Mid<T>(
			this ICoreSortedArrayViewT<T> src, int fromIndex)
		{
			return CoreSortedArrayView_Select<T>.Mid(src, fromIndex);
		}

		public static ICoreSortedArrayViewT<T> Left<T>(
			this ICoreSortedArrayViewT<T> src, int count)
		{
			return CoreSortedArrayView_Select<T>.Left(src, count);
		}

		public static ICoreSortedArrayViewT<T> Right<T>(
			this ICoreSortedArrayViewT<T> src, int count)
		{
			return CoreSortedArrayView_Select<T>.Right(src, count);
		}

		public static ICoreSortedArrayViewT<T> TrimLeft<T>(
			this ICoreSortedArrayViewT<T> src, int count)
		{
			return CoreSortedArrayView_Select<T>.TrimLeft(src, count);
		}

		public static ICoreSortedArrayViewT<T> TrimRight<T>(
			this ICoreSortedArrayViewT<T> src, int count)
		{
			return CoreSortedArrayView_Select<T>.TrimRight(src, count);
		}

		public static ICoreSortedArrayViewT<T> Select<T>(
			this ICoreSortedArrayViewT<T> src,
			Func<T, bool> dInclude)
		{
			ICoreArrayViewT<T> unsorted = CoreArrayView.Select((ICoreArrayViewT<T>)src, dInclude);

			return fromUnsorted(unsorted);
		}

		public static ICoreSortedArrayViewT<T> SelectFrom<T>(
			this ICoreSortedArrayViewT<T> src,
			T fromValue,
			bool includeFromValue = true)
		{
			ICoreArrayViewT<T> unsorted =
				src.SelectSortedFrom(fromValue, includeFromValue);

			return fromUnsorted(unsorted);
		}

		public static ICoreSortedArrayViewT<T> SelectTo<T>(
			this ICoreSortedArrayViewT<T> src,
			T toValue,
			bool includeToValue = false)
		{
			ICoreArrayViewT<T> unsorted
				= src.SelectSortedTo(toValue, includeToValue);

			return fromUnsorted(unsorted);
		}
		
		public static ICoreSortedArrayViewT<T> SelectRange<T>(
			this ICoreSortedArrayViewT<T> src,
			T fromValue, T toValue, bool includeToValue = false)
		{
			ICoreArrayViewT<T> unsorted
				= src.SelectSortedRange(fromValue, toValue, includeToValue);

			return fromUnsorted(unsorted);
		}
		
		/// <summary>
		/// Each access converts one source value; the result is searched with the comparer resolved
		/// for TDst, so dConvert must keep the order.
		/// </summary>
		public static ICoreSortedArrayViewT<TDst> Convert<TDst, TSrc>(
			ICoreSortedArrayViewT<TSrc> srcView, Func<TSrc, TDst> dConvert)
		{
			return new CoreSortedArrayView_Convert<TDst, TSrc>(srcView, dConvert);
		}

		/// <summary>
		/// Builds a five-element view and runs one lookup on it.
		/// </summary>
		public static void UnitTest()
		{
			ICoreSortedArrayViewT<int> view =
				Construct(new int[] { 1, 2, 3, 4, 5 });

			int index;
			index = view.IndexOf(3);
		}

		static ICoreSortedArrayViewT<T> fromUnsorted<T>(
			ICoreArrayViewT<T> unsorted)
		{ 	
			// A source that is already a sorted view is returned as is; anything else is wrapped
			// and searched with the comparer resolved for T, not with the source's own.
			if (unsorted is ICoreSortedArrayViewT<T> sorted)
				return sorted;

			return new CoreSortedArrayView_FromUnsorted<T>(unsorted);
		}
	}
}
