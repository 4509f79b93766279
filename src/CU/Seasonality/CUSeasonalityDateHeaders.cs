/*
 * Holds a sorted set of Date values and serves it through two cached views used as headers. Each
 * change to the contents, the count limit or pair mode drops both views. getArrayView and
 * getStringArrayView rebuild them on the next read. The Date view reverses the stored order and
 * then keeps at most CountLimit leading entries. The string view formats that same view through
 * FormatItem, so both views use the same indexes. The repeated outputs multiply the string view by
 * DataSourceCount.
 */
using System;
using System.Collections.Generic;
using CU.Core;

namespace CU.Seasonality
{
	
	internal class CUSeasonalityDateHeaders
	{
		/// <summary>
		/// Each change here must be followed by clearViews, or the cached views would keep showing
		/// the old contents.
		/// </summary>
		CoreSortedArray<Date> myItems = new CoreSortedArray<Date>();

		/// <summary>
		/// Lazily built caches, where null means stale; they are rebuilt on the next access through
		/// getArrayView or getStringArrayView.
		/// </summary>
		ICoreArrayViewT<Date> myArrayView;
		ICoreArrayViewT<string> myStringArrayView;

		bool myIsPair;
		int myDataSourceCount;

		public CUSeasonalityDateHeaders(bool isPair = false, int dataSourceCount = 0)
		{
			myIsPair = isPair;
			myDataSourceCount = dataSourceCount;
		}

		/// <summary>
		/// Zero or below means no limit (see Count and getArrayView). Setting this always drops the
		/// views, even when the value is unchanged.
		/// </summary>
		public int CountLimit
		{
			get
			{
				return myCountLimit;
			}

			set
			{
				myCountLimit = value;
				clearViews();
			}
		}

		int myCountLimit;

		public int Count
		{
			get
			{
				// With 5 items, a limit of 3 gives 3 and a limit of 0 gives 5.
				if (myCountLimit <= 0)
				{
					return myItems.Count;
				}

				return Math.Min(myItems.Count, myCountLimit);
			}
		}
		

		public bool IsPair
		{
			get
			{
				return myIsPair;
			}

			set
			{
				if (myIsPair == value)
				{
					return;
				}

				myIsPair = value;
				clearViews();
			}
		}

		public int DataSourceCount
		{
			get
			{
				return myDataSourceCount;
			}

			set
			{
				if (value == myDataSourceCount)
				{
					return;
				}

				// No cached view depends on this value, because ToRepeatedStringArray reads it on
				// each call, so nothing is cleared.
				myDataSourceCount = value;
			}
		}

		public void IncrementDataSourceCount()
		{
			myDataSourceCount += 1;
		}

		public int RepeatedCount
		{
			get
			{
				// For example, 4 headers and 3 data sources give 12.
				return Count * DataSourceCount;
			}
		}

		public void Clear()
		{
			myItems.Clear();
			clearViews();
		}

		public bool Add(Date d)
		{
			// False means myItems.Add reported no change, so the caches stay valid.
			if (!myItems.Add(d))
			{
				return false;
			}

			clearViews();
			return true;
		}

		public bool Add(DateTime t)
		{
			return Add(Date.From(t));
		}

		public bool AddList(IEnumerable<Date> dates)
		{
			// Success is judged by whether the count changed, so a batch that adds no new entry
			// returns false and keeps the caches.
			int oldCount = myItems.Count;
			foreach (Date d in dates)
			{
				myItems.Add(d);
			}

			if (oldCount == myItems.Count)
			{
				return false;
			}

			clearViews();
			return true;
		}

		public bool AddList(IEnumerable<DateTime> times)
		{
			return AddList(convertEnumerable(times));
		}
		public ICoreArrayViewT<string> ToStringArrayView()
		{
			return getStringArrayView();
		}

		public ICoreArrayViewT<Date> ToArrayView()
		{
			return getArrayView();
		}

		public Date GetAt(int index)
		{
			return getArrayView().GetAt(index);
		}

		public string GetStringAt(int index)
		{
			return getStringArrayView().GetAt(index);
		}

		public string[] ToLegacySingleSeasonStringArray()
		{
			return CoreArrayView.ToArray(getStringArrayView());
		}

		public string[] ToRepeatedStringArray()
		{
			// The string view is repeated DataSourceCount times, so 2 headers and 3 sources give 6
			// entries.
			return CoreArrayView.ToArray(CoreArrayView.Repeat(getStringArrayView(), DataSourceCount));
		}

		public Date[] ToRepeatedArray()
		{
			return CoreArrayView.ToArray(getArrayView());
		}

		public Date GetUpDateAt(int index)
		{
			return GetAt(index);
		}

		public Date GetDownDateAt(int index)
		{
			// This uses Date's own minus operator. formatDate applies the same step for the lower
			// half of a pair header.
			return GetAt(index) - 1;
		}
		public Date GetDateAt(int index, bool isDownYear = false)
		{
			if (!isDownYear)
			{
				return GetUpDateAt(index);
			}

			return GetDownDateAt(index);
		}

		ICoreArrayViewT<string> getStringArrayView()
		{
			if (myStringArrayView == null)
			{
				var av = getArrayView();
				// FormatItem reads myIsPair, which is why changing IsPair must clear this cache.
				myStringArrayView = CoreArrayView.Convert<string, Date>(av, FormatItem);
			}

			return myStringArrayView;
		}

		ICoreArrayViewT<Date> getArrayView()
		{
			if (myArrayView == null)
			{
				// Reversal comes before truncation. With items [a,b,c,d] and a limit of 2, the
				// view is [d,c].
				myArrayView = CoreArrayView.GetReversed(myItems);
				if (myCountLimit > 0 && myCountLimit < myArrayView.Count)
				{
					myArrayView = CoreArrayView.Left(myArrayView, myCountLimit);
				}
			}

			return myArrayView;
		}

		void clearViews()
		{
			myArrayView = null;
			myStringArrayView = null;
		}

		public string FormatItem(Date d)
		{
			return formatDate(d, myIsPair);
		}

		private static string formatDay(int iDay)
		{
			// Single digits are padded, so 7 becomes "07".
			if (iDay < 10)
			{
				return "0" + iDay.ToString();
			}

			return iDay.ToString();
		}
		private static string formatMonth(int iMonth)
		{
			// Any failure in the month-name lookup gives "???" instead of propagating.
			try
			{
				return CUMonth.GetShortName(iMonth);
			}
			catch (Exception)
			{
				return "???";
			}
		}

		private static string formatDate(Date d)
		{
			string sDay = formatDay(d.Day);
			string sMonth = formatMonth(d.Month);
			string sYear = d.Year.ToString();

			return sDay + " " + sMonth + " " + sYear;
		}
		private static string formatDate(Date upDate, bool isPair)
		{
			try
			{
				if (isPair)
				{
					// The pair header is upDate - 1 and upDate joined by a backslash. An exception
					// in either part turns the whole header into "???".
					string sLoHdr = formatDate(upDate - 1);
					string sHiHdr = formatDate(upDate);
					return sLoHdr + "\\" + sHiHdr;
				}

				return formatDate(upDate);
			}
			catch (Exception)
			{
				return "???";
			}
		}

		static IEnumerable<Date> convertEnumerable(IEnumerable<DateTime> srcEnumerable)
		{
			Date convert(DateTime t)
			{
				return Date.From(t);
			}

			// Each DateTime goes through Date.From as AddList iterates.
			return new ProxyEnumerable<Date, DateTime>(srcEnumerable, new DConvert<Date, DateTime>(convert));
		}
	}
}
