/*
 * Keeps a set of distinct days of the year and presents them reordered around a top day. The
 * stored days are split at that top day, each part is reversed, and the parts are joined into a
 * cached view, with a cached label view built from it. Any change to the days or to the top day
 * drops both caches, and the next read rebuilds them. After each add that stores something new, a
 * top day of February 28 moves to February 29 when that day is present. IsHeaderPair reports
 * whether the top day is earlier than the first or the last stored day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CU.Core;

namespace CU.Seasonality
{
	internal class CUSeasonalityYearDetails
	{
		public CUSeasonalityYearDetails(CUDayOfYear topDayOfYear)
		{
			myTopDayOfYear = topDayOfYear;
			// The default constructor passes CUDayOfYear.YearEnd, and isHeaderPair always answers
			// false for that top.
			myTopDayOfYearStr = formatItem(myTopDayOfYear);
		}

		public CUSeasonalityYearDetails() : this(CUDayOfYear.YearEnd)
		{
		}

		#region properties
		public int Count
		{
			get { return myItems.Count; }
		}

		public CUDayOfYear TopDayOfYear
		{
			get { return myTopDayOfYear; }
			set 
			{
				// Setting an equal value returns early, which keeps the cached views.
				if (myTopDayOfYear == value)
					return;
				myTopDayOfYear = value;
				myTopDayOfYearStr = formatItem(myTopDayOfYear);
				clearViews();
			}
		}

		public string TopDayOfYearString
		{
			get { return myTopDayOfYearStr; }
		}

		public bool IsHeaderPair
		{
			get { return isHeaderPair(); }
		}

		#endregion

		#region methods
		public void Clear()
		{
			myItems.Clear();
			clearViews();
		}

		/// <summary>
		/// Adds a <see cref="CUDayOfYear"/> item
		/// </summary>
		/// <param name="item"></param>
		public bool Add(CUDayOfYear item)
		{
			// When no insertion happens, false is returned, the caches are kept and the Feb 29
			// check is skipped.
			bool result = myItems.Add(item);
			if (result == false)
				return false;

			clearViews();
			// This runs after the insert, so a newly added Feb 29 can pull a Feb 28 top onto
			// itself.
			fixFeb29();
			return true;
		}

		public bool AddList(IEnumerable<CUDayOfYear> items)
		{
			// Success means the count grew; an empty or all-duplicate sequence returns false and
			// leaves the caches and the top day untouched.
			int savedCount = myItems.Count;
			foreach (var item in items)
			{
				myItems.Add(item);
			}

			if (savedCount == myItems.Count)
				return false;

			clearViews();
			fixFeb29();
			return true;
		}

		public bool AddList(IEnumerable<Date> items)
		{
			return AddList(convertEnumerable(items));
		}

		public bool AddList(IEnumerable<DateTime> items)
		{
			return AddList(convertEnumerable(items));
		}

		public CUDayOfYear GetAt(int index)
		{
			return ToArrayView().GetAt(index);
		}

		public string GetStringAt(int index)
		{
			return ToStringArrayView().GetAt(index);
		}

		public ICoreArrayViewT<string> ToStringArrayView()
		{
			if (myStringArrayView == null)
			{
				var arrayView = ToArrayView();
				myStringArrayView = CoreArrayView.Convert<string, CUDayOfYear>(arrayView, formatItem);
			}
			return myStringArrayView;
		}

		public ICoreArrayViewT<CUDayOfYear> ToArrayView()
		{
			if (myArrayView == null)
			{
				// The split of the sorted store is taken at myTopDayOfYear; each part is reversed,
				// and the left part comes first in the joined view.
				var leftPart = CoreArrayView.GetReversed(CoreSortedArrayView.SelectTo(myItems, myTopDayOfYear, true));
				var rightPart = CoreArrayView.GetReversed(CoreSortedArrayView.SelectFrom(myItems, myTopDayOfYear, false));
				myArrayView = CoreArrayView.Join(new ICoreArrayViewT<CUDayOfYear>[]
					{
						leftPart, rightPart
					});
			}
			return myArrayView;
		}
		#endregion

		#region private
		private void clearViews()
		{
			myArrayView = null;
			myStringArrayView = null;
		}

		private void fixFeb29()
		{
			// The split in ToArrayView is then taken at Feb 29 rather than Feb 28 whenever Feb 29
			// is stored.
			if (myTopDayOfYear.IsFeb28 && myItems.Contains(CUDayOfYear.Feb29))
				myTopDayOfYear = CUDayOfYear.Feb29;
		}

		private bool isHeaderPair()
		{
			// A year-end top or an empty store never yields paired headers.
			if (myTopDayOfYear.IsYearEnd || CoreArrayView.IsEmpty(myItems))
				return false;

			var firstItem = CoreArrayView.GetFirst(myItems, default(CUDayOfYear));
			var lastItem = CoreArrayView.GetLast(myItems, default(CUDayOfYear));

			// The result is true when the top day is earlier than either the first or the last
			// stored day; when every stored day is at or before the top, it is false.
			return !(myTopDayOfYear >= firstItem && myTopDayOfYear >= lastItem);
		}

		private static string formatDay(int iDay)
		{
			if (iDay < 10)
				return "0" + iDay.ToString();

			return iDay.ToString();
		}
		private static string formatMonth(int iMonth)
		{
			return CUMonth.GetShortName(iMonth);
		}
		private static string formatDayOfYear(CUDayOfYear doy)
		{
			// Example: day 5 of month 3 gives "05 " followed by CUMonth.GetShortName(3).
			return formatDay(doy.Day) + " " + formatMonth(doy.Month);
		}

		private static string formatItem(CUDayOfYear doy)
		{
			return formatDayOfYear(doy);
		}

		private static IEnumerable<CUDayOfYear> convertEnumerable(IEnumerable<Date> srcEnumerable)
		{
			// Each Date is reduced to its day of year, so the Date overload of AddList can reuse
			// the CUDayOfYear overload.
			CUDayOfYear convert(Date d) { return new CUDayOfYear(d); }
			return new ProxyEnumerable<CUDayOfYear, Date>(srcEnumerable, convert);
		}

		private static IEnumerable<CUDayOfYear> convertEnumerable(IEnumerable<DateTime> srcEnumerable)
		{
			CUDayOfYear convert(DateTime t) { return new CUDayOfYear(t); }
			return new ProxyEnumerable<CUDayOfYear, DateTime>(srcEnumerable, convert);
		}
		#endregion
// fields
		private CoreSortedArray<CUDayOfYear> myItems = new CoreSortedArray<CUDayOfYear>();
		private CUDayOfYear myTopDayOfYear;
		private string myTopDayOfYearStr;
		private ICoreArrayViewT<CUDayOfYear> myArrayView;
		private ICoreArrayViewT<string> myStringArrayView;
	}
}
