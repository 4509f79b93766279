/*
 * Holds a set of distinct years and exposes them in reversed store order, optionally trimmed to a
 * count limit, with a cached label view built from that order. Count applies the same limit rule
 * as the view, so both agree on length. Labels depend on the pair flag, which is read when the
 * label view is built. CountLimit, IsPair changes, Clear and every add that stores a new year drop
 * the caches, so the next read rebuilds them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CU.Core;

namespace CU.Seasonality
{
	/// <summary>
	/// Provides convenience functionality for representing single foldable year headers
	/// </summary>
	internal class CUSeasonalityYearHeaders
	{
		private CoreSortedArray<int> myItems = new CoreSortedArray<int>();
		private ICoreArrayViewT<int> myArrayView;
		private ICoreArrayViewT<string> myStringArrayView;
		/// <summary>
		/// A value of zero or less means no limit.
		/// </summary>
		private int myCountLimit;
		private bool myIsPair;

		public CUSeasonalityYearHeaders(bool isPair = false)
		{
			myIsPair = isPair;
		}

		#region properties
		public int CountLimit
		{
			get { return myCountLimit; }
			set
			{
				// The caches are cleared even when the value is unchanged.
				myCountLimit = value;
				clearViews();
			}
		}

		/// <summary>
		/// Returns unique, distinct years count
		/// </summary>
		public int Count
		{
			get
			{
				if (myCountLimit <= 0)
					return myItems.Count;

				// Example: five stored years with a limit of 3 give a Count of 3, and a limit of 8
				// gives 5.
				return Math.Min(myItems.Count, myCountLimit);
			}
		}

		/// <summary>
		/// Gets and sets within-single-year date visibility
		/// </summary>
		public bool IsPair
		{
			get { return myIsPair; }
			set
			{
				if (myIsPair == value)
					return;
				myIsPair = value;
				// The label view must be rebuilt because formatItem reads myIsPair at the time it
				// is built.
				clearViews();
			}
		}
		#endregion

		#region methods

		#region Adding
		/// <summary>
		/// Empties collection of years
		/// </summary>
		public void Clear()
		{
			myItems.Clear();
			clearViews();
		}

		/// <summary>
		/// Adds a year
		/// </summary>
		/// <param name="year"></param>
		public bool Add(int year)
		{
			// Year 0 is rejected with a debug failure and false, leaving the set and the caches
			// unchanged.
			if (year == 0)
			{
				DebugUtil.Failed("Invalid year value");
				return false;
			}

			bool isDone = myItems.Add(year);
			if (isDone == false)
				return false;

			clearViews();
			return true;
		}

		/// <summary>
		/// Adds year of a <see cref="Date"/>
		/// </summary>
		/// <param name="d"></param>
		public bool Add(Date d)
		{
			return Add(d.Year);
		}

		public bool Add(DateTime dt)
		{
			return Add(dt.Year);
		}

		public bool AddList(IEnumerable<int> years)
		{
			// Success means the count grew; an empty or all-duplicate sequence returns false and
			// keeps the caches.
			int lastCount = myItems.Count;
			foreach (var year in years)
			{
				myItems.Add(year);
			}
			if (lastCount == myItems.Count)
				return false;

			clearViews();
			return true;
		}

		public bool AddList(IEnumerable<Date> dates)
		{
			return AddList(convertEnumerable(dates));
		}

		public bool AddList(IEnumerable<DateTime> dateTimes)
		{
			return AddList(convertEnumerable(dateTimes));
		}
		#endregion

		#region Views
		public ICoreArrayViewT<int> ToArrayView()
		{
			return getArrayView();
		}

		public ICoreArrayViewT<string> ToStringArrayView()
		{
			return getStringArrayView();
		}

		public int GetAt(int index)
		{
			return getArrayView().GetAt(index);
		}

		public string GetStringAt(int index)
		{
			return getStringArrayView().GetAt(index);
		}

		private ICoreArrayViewT<string> getStringArrayView()
		{
			if (myStringArrayView == null)
			{
				var arrayView = getArrayView();
				myStringArrayView = CoreArrayView.Convert<string, int>(arrayView, formatItem);
			}
			return myStringArrayView;
		}

		private ICoreArrayViewT<int> getArrayView()
		{
			if (myArrayView == null)
			{
				// Reversal happens before trimming, so the limit keeps the first entries of the
				// reversed order.
				myArrayView = CoreArrayView.GetReversed(myItems);
				// Trimming applies only when the limit is positive and smaller than the view;
				// otherwise the whole reversed view is used.
				if (myCountLimit > 0 && myCountLimit < myArrayView.Count)
				{
					myArrayView = CoreArrayView.Left(myArrayView, myCountLimit);
				}
			}
			return myArrayView;
		}
		#endregion

		private void clearViews()
		{
			myArrayView = null;
			myStringArrayView = null;
		}

		private string formatItem(int year)
		{
			// The current pair flag is read here, so labels reflect IsPair as it was when the
			// string view was built.
			return formatYear(year, myIsPair);
		}
		#endregion

		#region private static
		private static string formatYear(int upYear, bool isPair)
		{
			string result;
			if (isPair == false)
			{
				// For year Y, the single form is an apostrophe followed by Y, and the pair form is
				// Y-1, a backslash, then Y.
				result = string.Format("'{0}", upYear);
			}
			else
			{
				result = string.Format("{0}\\{1}", upYear - 1, upYear);
			}

			return result;
		}
		#endregion

		#region private static
		private static IEnumerable<int> convertEnumerable(IEnumerable<Date> srcEnumerable)
		{
			// Each Date is reduced to its year, so the Date overload of AddList can reuse the int
			// overload.
			int convert(Date d) { return d.Year; }
			return new ProxyEnumerable<int, Date>(srcEnumerable, convert);
		}

		private static IEnumerable<int> convertEnumerable(IEnumerable<DateTime> srcEnumerable)
		{
			int convert(DateTime t) { return t.Year; }
			return new ProxyEnumerable<int, DateTime>(srcEnumerable, convert);
		}
		#endregion
	}
}
