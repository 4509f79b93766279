/*
 * Keeps a set of distinct times of day and presents them reordered around a top time of day. The
 * stored items are split at that top time, each part is reversed, and the two parts are joined
 * into one cached view. A second cached view holds "HH:mm" labels built from the first. Any change
 * to the items or the top time drops both caches through clearViews, so the next GetAt, ToArray or
 * string call rebuilds them from the current state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CU.Core;

namespace CU.Seasonality
{
	internal class CUSeasonalityDateDetails
	{
		/// <summary>
		/// The top label is formatted here and again only when TopTimeOfDay changes, so
		/// TopTimeOfDayString never formats on read.
		/// </summary>
		public CUSeasonalityDateDetails(CUTimeOfDay topTimeOfDay)
		{
			myTopTimeOfDay = topTimeOfDay;
			myTopTimeOfDayStr = FormatItem(myTopTimeOfDay);
		}

		public CUSeasonalityDateDetails() : this(CUTimeOfDay.MaxValue)
		{
		}

		#region properties
		public int Count
		{
			get { return myItems.Count; }
		}

		public CUTimeOfDay TopTimeOfDay
		{
			get { return myTopTimeOfDay; }
			set 
			{
				// Setting an equal value returns early, which keeps the cached views.
				if (myTopTimeOfDay == value)
					return;
				myTopTimeOfDay = value;
				myTopTimeOfDayStr = FormatItem(myTopTimeOfDay);
				clearViews();
			}
		}

		public string TopTimeOfDayString
		{
			get { return myTopTimeOfDayStr; }
		}
		#endregion

		#region methods
		/// <summary>
		/// Clears everything
		/// </summary>
		public void Clear()
		{
			myItems.Clear();
			clearViews();
		}

		/// <summary>
		/// Adds a single <see cref="CUTimeOfDay"/> value
		/// </summary>
		/// <param name="tod"></param>
		public bool Add(CUTimeOfDay tod)
		{
			// When the sorted store reports no insertion, false is returned and the cached views
			// stay intact.
			bool result = myItems.Add(tod);
			if (result == false)
				return false;

			clearViews();
			return true;
		}

		/// <summary>
		/// Adds a single <see cref="DateTime"/> value
		/// </summary>
		/// <param name="t"></param>
		public bool Add(DateTime t)
		{
			var tod = new CUTimeOfDay(t);
			return Add(tod);
		}

		public bool AddList(IEnumerable<CUTimeOfDay> items)
		{
			// Success is judged by comparing counts, so the result is true only if at least one
			// new item was stored; an empty or all-duplicate sequence returns false and keeps the
			// caches.
			int savedCount = Count;

			foreach (var item in items)
			{
				myItems.Add(item);
			}

			if (myItems.Count == savedCount)
				return false;

			clearViews();
			return true;
		}

		public bool AddList(IEnumerable<DateTime> items)
		{
			return AddList(convertEnumerable(items));
		}

		/// <summary>
		/// Positions follow the joined view built by ToArrayView, not the sorted order of the
		/// store.
		/// </summary>
		public CUTimeOfDay GetAt(int index)
		{
			return ToArrayView().GetAt(index);
		}

		public string GetStringAt(int index)
		{
			return ToStringArrayView().GetAt(index);
		}

		public ICoreArrayViewT<CUTimeOfDay> ToArrayView()
		{
			if (myArrayView == null)
			{
				// Both slices come from the sorted store split at myTopTimeOfDay; reversing each
				// and joining left before right fixes the row order that callers index into.
				var leftPart = CoreArrayView.GetReversed(CoreSortedArrayView.SelectTo(myItems, myTopTimeOfDay, true));
				var rightPart = CoreArrayView.GetReversed(CoreSortedArrayView.SelectFrom(myItems, myTopTimeOfDay, false));
				myArrayView = CoreArrayView.Join(new ICoreArrayViewT<CUTimeOfDay>[]
					{
						leftPart, rightPart
					});
			}
			return myArrayView;
		}

		public ICoreArrayViewT<string> ToStringArrayView()
		{
			if (myStringArrayView == null)
			{
				var arrayView = ToArrayView();
				// Labels are derived from the reordered view, so the label at index i always
				// belongs to the time at index i.
				myStringArrayView = CoreArrayView.Convert<string, CUTimeOfDay>(arrayView, FormatItem);
			}
			return myStringArrayView;
		}

		public CUTimeOfDay[] ToArray()
		{
			return CoreArrayView.ToArray(ToArrayView());
		}

		public string[] ToStringArray()
		{
			return CoreArrayView.ToArray(ToStringArrayView());
		}

		#endregion
		#region private
		private void clearViews()
		{
			myArrayView = null;
			myStringArrayView = null;
		}
		#endregion

		#region static
		public static string FormatItem(CUTimeOfDay tod)
		{
			return formatTimeOfDay(tod);
		}
		#endregion

		#region private static
		private static string formatD2(int value)
		{
			// Pads to two digits: 7 gives "07" and 12 stays "12".
			if (value < 10)
				return "0" + value.ToString();
			return value.ToString();
		}

		private static string formatTimeOfDay(CUTimeOfDay tod)
		{
			// Example: hour 9 and minute 5 give "09:05".
			string s1 = formatD2(tod.Hour);
			string s2 = formatD2(tod.Minute);
			return s1 + ":" + s2;
		}
		#endregion
		#region private static
		private static IEnumerable<CUTimeOfDay> convertEnumerable(IEnumerable<DateTime> srcEnumerable)
		{
			// Each DateTime is converted to its time of day, so the DateTime overload of AddList
			// can reuse the CUTimeOfDay overload.
			CUTimeOfDay convert(DateTime t) { return new CUTimeOfDay(t); }
			return new ProxyEnumerable<CUTimeOfDay, DateTime>(srcEnumerable, convert);
		}
		#endregion
// fields
		private CoreSortedArray<CUTimeOfDay> myItems = new CoreSortedArray<CUTimeOfDay>();
		private CUTimeOfDay myTopTimeOfDay;
		private string myTopTimeOfDayStr;
		/// <summary>
		/// Null means the view must be rebuilt; ToArrayView sets it lazily and clearViews resets
		/// it.
		/// </summary>
		private ICoreArrayViewT<CUTimeOfDay> myArrayView;
		private ICoreArrayViewT<string> myStringArrayView;
	}
}
