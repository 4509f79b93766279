/*
 * Builds the union, difference and intersection of sorted views by merging them in one pass with
 * sorted iterators. Results go into a builder that is cleared first, after the comparer is
 * resolved. Each method returns false as soon as the builder refuses an element, or a reservation
 * where one is checked, which leaves a partial result. The multi-input forms repeatedly take the
 * smallest current value and advance every iterator that holds it.
 */
using System;
using System.Collections.Generic;

namespace CU.Core
{

	public class CoreJoin
	{
		// Simple joins

		public static bool SortedUnion<T>(ICoreArrayBuilderT<T> result, ICoreArrayViewT<T> v1, ICoreArrayViewT<T> v2, IComparer<T> comparer = null)
		{
			CoreUtil.ResolveComparerOrThrow<T>(ref comparer);
			result.Clear();

			// A union holds at least as many items as the larger input, so that count is reserved
			// up front.
			int maxCount = Math.Max(v1.Count, v2.Count);
			if (!result.Reserve(maxCount))
				return false;

			var rd1 = CoreArrayView.GetSortedIterator(v1, 0, comparer);
			var rd2 = CoreArrayView.GetSortedIterator(v2, 0, comparer);

			// Equal items are written once, taken from v1, and both sides advance. Example: {1, 3,
			// 5} with {3, 4} yields {1, 3, 4, 5}.
			while (rd1.IsCurrentValid && rd2.IsCurrentValid)
			{
				int comp = comparer.Compare(rd1.Current, rd2.Current);
				if (comp < 0)
				{
					if (!result.Add(rd1.Current))
						return false;
					rd1.MoveNext();
				}
				else if (comp > 0)
				{
					if (!result.Add(rd2.Current))
						return false;
					rd2.MoveNext();
				}
				else
				{
					if (!result.Add(rd1.Current))
						return false;
					rd1.MoveNext();
					rd2.MoveNext();
				}
			}

			// Once one side is exhausted, the tail of the other is copied.
			if (!copyRemaining(result, rd1))
				return false;
			return copyRemaining(result, rd2);
		}

		public static bool SortedDifference<T>(ICoreArrayBuilderT<T> result, ICoreArrayViewT<T> v1, ICoreArrayViewT<T> v2, IComparer<T> comparer = null)
		{
			CoreUtil.ResolveComparerOrThrow<T>(ref comparer);
			result.Clear();

			if (v1.Count > v2.Count)
			{
				int reserveSize = v1.Count - v2.Count;
				result.Reserve(reserveSize);
			}

			var rd1 = CoreArrayView.GetSortedIterator(v1, 0, comparer);
			var rd2 = CoreArrayView.GetSortedIterator(v2, 0, comparer);

			// Items of v1 below the current v2 item are kept, v2 items below v1 are skipped, and
			// equal items are dropped from both. Example: {1, 2, 4} minus {2, 3} yields {1, 4}.
			while (rd1.IsCurrentValid && rd2.IsCurrentValid)
			{
				int comp = comparer.Compare(rd1.Current, rd2.Current);
				if (comp < 0)
				{
					if (!result.Add(rd1.Current))
						return false;
					rd1.MoveNext();
				}
				else if (comp > 0)
				{
					rd2.MoveNext();
				}
				else
				{
					rd1.MoveNext();
					rd2.MoveNext();
				}
			}

			// Anything left in v1 is kept once v2 runs out. Leftovers in v2 never matter. The
			// return value of copyRemaining is passed on, so an add failure here reports false.
			return copyRemaining(result, rd1);
		}

		public static bool SortedIntersection<T>(ICoreArrayBuilderT<T> result, ICoreArrayViewT<T> v1, ICoreArrayViewT<T> v2, IComparer<T> comparer = null)
		{
			CoreUtil.ResolveComparerOrThrow<T>(ref comparer);
			result.Clear();

			var rd1 = CoreArrayView.GetSortedIterator(v1, 0, comparer);
			var rd2 = CoreArrayView.GetSortedIterator(v2, 0, comparer);

			// An item is written only when both sides hold it. The loop ends when either side runs
			// out, since nothing after that can match. Example: {1, 3, 5} and {3, 4, 5} yield {3,
			// 5}.
			while (rd1.IsCurrentValid && rd2.IsCurrentValid)
			{
				int comp = comparer.Compare(rd1.Current, rd2.Current);
				if (comp < 0)
				{
					rd1.MoveNext();
				}
				else if (comp > 0)
				{
					rd2.MoveNext();
				}
				else
				{
					if (!result.Add(rd1.Current))
						return false;
					rd1.MoveNext();
					rd2.MoveNext();
				}
			}
			return true;
		}

		// Multiple joins

		public static bool SortedUnion<T>(ICoreArrayBuilderT<T> result, IEnumerable<ICoreArrayViewT<T>> inputs, IComparer<T> comparer = null)
		{
			CoreUtil.ResolveComparerOrThrow<T>(ref comparer);
			result.Clear();

			// inputs is enumerated here and again in getSortedIterators, so it must give the same
			// views both times.
			int maxCount = CoreJoin.maxCount(inputs);
			if (!result.Reserve(maxCount))
				return false;

			var rds = getSortedIterators(inputs, comparer);
			// leaveValid drops exhausted iterators on each pass. When one iterator is left, its
			// tail is copied directly.
			while (leaveValid(rds))
			{
				// Catch simple case

				if (rds.Count == 1)
					return copyRemaining(result, rds[0]);

				// Collect

				var current = minCurrent(rds, comparer);

				if (!result.Add(current))
					return false;

				// Every iterator positioned on the written value advances, so a value present in
				// several inputs is written once.
				moveNextAllWithCurrent(rds, current, comparer);
			}
			return true;
		}

		public static bool SortedIntersection<T>(ICoreArrayBuilderT<T> result, IEnumerable<ICoreArrayViewT<T>> inputs, IComparer<T> comparer = null)
		{
			CoreUtil.ResolveComparerOrThrow<T>(ref comparer);
			result.Clear();

			int minCount = CoreJoin.minCount(inputs);
			if (!result.Reserve(minCount))
				return false;

			var rds = getSortedIterators(inputs, comparer);
			// The Count check stops an empty input list from passing allValid, which is true for
			// no iterators, and then reaching rds[0] in minCurrent. The loop stops once any
			// iterator is exhausted, since no later value can be in all inputs.
			while (rds.Count > 0 && allValid(rds))
			{
				var current = minCurrent(rds, comparer);

				// The value is written only when every iterator held it. Example: {1, 2, 3}, {2,
				// 3} and {3} pass over 1 and 2 and yield {3}.
				if (moveNextAllWithCurrent(rds, current, comparer))
				{
					if (!result.Add(current))
						return false;
				}
			}

			return true;
		}

		// Helpers

		private static bool copyRemaining<T>(ICoreArrayBuilderT<T> result, ICoreIteratorT<T> rd)
		{
			while (rd.IsCurrentValid)
			{
				if (!result.Add(rd.Current))
					return false;
				rd.MoveNext();
			}
			return true;
		}

		private static void removeExausted<T>(List<ICoreSortedIteratorT<T>> rds)
		{
			// Walks backwards so RemoveAt does not shift items still to be checked.
			for (int i = rds.Count - 1; i >= 0; i--)
				if (rds[i].IsAfterLast)
					rds.RemoveAt(i);
		}

		private static bool leaveValid<T>(List<ICoreSortedIteratorT<T>> rds)
		{
			removeExausted(rds);
			return rds.Count > 0;
		}

		private static bool allValid<T>(List<ICoreSortedIteratorT<T>> rds)
		{
			foreach (var rd in rds)
				if (rd.IsAfterLast)
					return false;
			return true;
		}

		private static T minCurrent<T>(List<ICoreSortedIteratorT<T>> rds, IComparer<T> comparer)
		{
			T minCurrent = rds[0].Current;
			for (int i = 1; i < rds.Count; i++)
			{
				var current = rds[i].Current;
				if (comparer.Compare(minCurrent, current) > 0)
					minCurrent = current;
			}
			return minCurrent;
		}

		private static bool moveNextAllWithCurrent<T>(List<ICoreSortedIteratorT<T>> rds, T current, IComparer<T> comparer)
		{
			int countMov = 0;
			for (int i = 0; i < rds.Count; i++)
			{
				var rd = rds[i];
				var val = rd.Current;
				if (comparer.Compare(val, current) == 0)
				{
					rd.MoveNext();
					countMov++;
				}
			}
			return countMov == rds.Count;
		}

		private static List<ICoreSortedIteratorT<T>> getSortedIterators<T>(IEnumerable<ICoreArrayViewT<T>> inputs, IComparer<T> comparer)
		{
			var rds = new List<ICoreSortedIteratorT<T>>();
			foreach (var input in inputs)
				rds.Add(CoreArrayView.GetSortedIterator(input, 0, comparer));
			return rds;
		}

		private static int maxCount<T>(IEnumerable<ICoreArrayViewT<T>> inputs)
		{
			int maxCount = 0;
			foreach (var source in inputs)
				maxCount = Math.Max(maxCount, source.Count);
			return maxCount;
		}

		private static int minCount<T>(IEnumerable<ICoreArrayViewT<T>> inputs)
		{
			int minCount = int.MaxValue;
			foreach (var source in inputs)
				minCount = Math.Min(minCount, source.Count);
			// With no inputs, the int.MaxValue start value would remain, so 0 is returned instead.
			return minCount == int.MaxValue ? 0 : minCount;
		}
	}
}
