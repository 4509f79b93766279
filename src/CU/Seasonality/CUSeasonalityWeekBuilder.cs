/*
 * Turns a timeline of weekly points into the two header axes of a seasonal grid. Master headers
 * are season years and detail headers are days of year, and a (detail, master) cell maps back to a
 * date aligned to the week-end weekday. SetTimeline takes that weekday from the first point and
 * finds the min, max and season cutoff. It sets TopDayOfYear from the max, then walks day by day
 * from weekStart(min) and feeds each kept day into myMasters and myDetails. The header strings are
 * cached until clearViews runs. Master headers repeat once per series, and master indexes wrap
 * modulo the season count.
 */
using System;
using System.Collections.Generic;
using CU.Core;

namespace CU.Seasonality
{
	using DOW = DayOfWeek;
	using CUDate = Date;
	

	public class CUSeasonalityWeekBuilder : ICUSeasonalityBuilder
	{
		CUSeasonalityYearHeaders myMasters = new CUSeasonalityYearHeaders();
		CUSeasonalityYearDetails myDetails = new CUSeasonalityYearDetails();

		/// <summary>
		/// When set, SetTimeline skips days outside this range.
		/// </summary>
		CUDayOfYearRange? myTimelineFilter;

		CUMonthSet? myTimelineMonthFilter;

		ICoreArrayViewT<string> myDetailHeadersView;
		ICoreArrayViewT<string> myMasterHeadersView;
		DateTime myMinT = DateTime.MaxValue;
		DateTime myMaxT = DateTime.MinValue;

		/// <summary>
		/// This is the earliest time SetTimeline keeps, derived in calculateMinMax. myWeekEndDOW
		/// below is set only by SetTimeline.
		/// </summary>
		DateTime myMinTLimit;

		DOW myWeekEndDOW;
		int mySeriesCount;
		bool myIsNewestOnTop;

		public DateTime TopTime
		{
			set
			{
				TopDayOfYear = value;
			}
		}

		public string TopTimeString
		{
			get
			{
				return TopDayOfYearString;
			}
		}

		public bool IsNewestOnTop
		{
			get
			{
				return myIsNewestOnTop;
			}

			set
			{
				if (myIsNewestOnTop == value)
				{
					return;
				}

				myIsNewestOnTop = value;
				clearViews();
			}
		}

		bool IsReversed
		{
			get
			{
				return !IsNewestOnTop;
			}
		}

		public CUDayOfYear TopDayOfYear
		{
			get
			{
				return myDetails.TopDayOfYear;
			}

			set
			{
				// The masters copy the details' pair flag so both axes format alike. Header text
				// depends on the top day, so both caches are dropped.
				myDetails.TopDayOfYear = value;
				myMasters.IsPair = myDetails.IsHeaderPair;
				clearViews();
			}
		}

		public string TopDayOfYearString
		{
			get
			{
				return myDetails.TopDayOfYearString;
			}
		}

		public void SetTimelineFilter(DateTime start, DateTime end)
		{
			myTimelineFilter = new CUDayOfYearRange(start, end);
		}

		public void SetTimelineFilter(DateTime start)
		{
			myTimelineFilter = new CUDayOfYearRange(start);
		}

		public void SetTimelineMonthFilter(CUMonthSet monthSet)
		{
			myTimelineMonthFilter = monthSet;
		}

		public void Clear()
		{
			myMasters.Clear();
			myDetails.Clear();
			clearViews();
			clearMinMax();
		}

		public void Add(DateTime t)
		{
			// This runs first. When t is a new maximum, it moves TopDayOfYear to t's day, so t
			// itself then stays in its calendar year.
			updateMinMax(t);

			int iYear = t.Year;
			CUDayOfYear doy = t;

			// Days after the top day count toward the next season. With a top day of 30 Jun, 15
			// Aug 2022 is filed under 2023, while 10 Mar 2022 stays under 2022.
			if (doy > TopDayOfYear)
			{
				iYear += 1;
			}

			// Both adds run, even if the first reports a change, so the master and detail sets
			// stay in step.
			bool isMasterChanged = myMasters.Add(iYear);
			bool isDetailChanged = myDetails.Add(doy);

			if (isMasterChanged || isDetailChanged)
			{
				clearViews();
			}
		}

		public void Add(CUDate d)
		{
			updateMinMax(d);

			int iYear = d.Year;
			CUDayOfYear doy = d;

			// Like Add(DateTime), this overload drops the header caches when a new season or day is added.
			if (!isUpYear(doy))
			{
				iYear += 1;
			}

			bool isMasterChanged = myMasters.Add(iYear);
			bool isDetailChanged = myDetails.Add(doy);

			if (isMasterChanged || isDetailChanged)
			{
				clearViews();
			}
		}

		private static void nextDate(ref DateTime t)
		{
			t = t.AddDays(1.0);
		}

		bool skipDate(DateTime t)
		{
			if ( myTimelineFilter.HasValue && ! myTimelineFilter.Value.Contains(t) )
			{
				return true;
			}

			if (myTimelineMonthFilter.HasValue && !myTimelineMonthFilter.Value.Accept(t))
			{
				return true;
			}

			return false;
		}

		static DateTime weekEnd(DateTime t, DayOfWeek weekEndDOW)
		{
			CUDate td = CUDate.From(t);
			CUDate weekEnd = CUDate.From(t);
			weekEnd = weekEnd.AlignUp(weekEndDOW);

			return weekEnd.ToDateTime();
		}

		static DateTime weekStart(DateTime t, DayOfWeek weekEndDOW)
		{
			DayOfWeek weekStartDOW = DateUtil.NextDOW(weekEndDOW);
			CUDate td = CUDate.From(t);
			CUDate weekStart = td.AlignDown(weekStartDOW);

			return weekStart.ToDateTime();
		}

		ICoreArrayViewT<DateTime> getFilteredTimeline(ICoreArrayViewT<DateTime> originalTimeline)
		{
			if (!myTimelineFilter.HasValue)
			{
				return originalTimeline;
			}

			Func<DateTime, bool> filterPredicate = t => myTimelineFilter.Value.Contains(t);
			return CoreArrayView.Select(originalTimeline, filterPredicate);
		}

		public void SetTimeline(ICoreArrayViewT<DateTime> tList)
		{
			// Every generated date is aligned up to this weekday. An empty timeline falls back to
			// today's weekday.
			myWeekEndDOW = CoreArrayView.GetFirst(tList, DateTime.Now).DayOfWeek;
			calculateMinMax(tList);
			myMasters.Clear();
			myDetails.Clear();
			// This is set before any day is added, so the top day stays fixed for the whole walk.
			TopTime = myMaxT;
			// Days before myMinTLimit are still dropped below. With no season limit, that limit is
			// myMinT itself.
			DateTime t = weekStart(myMinT, myWeekEndDOW);
			while (t <= myMaxT)
			{
				if (skipDate(t))
				{
					nextDate(ref t);
					continue;
				}

				// Only the SeasonCountLimit years ending at myMaxT are kept.
				if (t < myMinTLimit)
				{
					nextDate(ref t);
					continue;
				}

				// Every kept day feeds the headers, not just the timeline points, so the details
				// cover each day of the span.
				myMasters.Add(t);
				myDetails.Add(t);
				nextDate(ref t);
			}
			clearViews();
		}

		public int SeasonCountLimit
		{
			get
			{
				return myMasters.CountLimit;
			}
			set
			{
				myMasters.CountLimit = value;
			}
		}

		public int DetailCount
		{
			get
			{
				return myDetails.Count;
			}
		}

		public int MasterCount
		{
			get
			{
				// This is at least SeriesCount even with no seasons, because SeasonCount never
				// drops below 1. For example, 0 seasons and 3 series give 3.
				return SeasonCount * mySeriesCount;
			}
		}

		public int SeasonCount
		{
			get
			{
				return Math.Max(1, myMasters.Count);
			}
		}

		public int SeriesCount
		{
			get
			{
				return mySeriesCount;
			}

			set
			{
				mySeriesCount = value;
				clearViews();
			}
		}

		public CUDate GetDateAt(int detailIndex, int masterIndex)
		{
			CUDayOfYear doy = getDayOfYearAt(detailIndex);
			int upYear = getUpYearAt(masterIndex);

			// Days after the top day belong to the season labelled one year later. So season 2023
			// with a top day of 30 Jun maps 15 Aug to 2022.
			if (!isUpYear(doy))
			{
				upYear -= 1;
			}

			// AlignUp to myWeekEndDOW means the result can differ from the stored day.
			CUDate td = doy.GetDate(upYear).AlignUp(myWeekEndDOW);
			return td;
		}
		
		public DateTime GetTimeAt(int detailIndex, int masterIndex)
		{
			CUDate td = GetDateAt(detailIndex, masterIndex);
			try
			{
				return td.ToDateTime();
			}
			catch (Exception x)
			{
				GetDateAt(detailIndex, masterIndex);
				DebugUtil.ReportException(x);
				return DateTime.MinValue;
			}
		}

		public bool TryGetTimeAt(int detailIndex, int masterIndex, out DateTime dt)
		{
			// This returns true in every case, and a failed conversion shows only as
			// DateTime.MinValue.
			dt = GetTimeAt(detailIndex, masterIndex);
			return true;
		}
#region File Format

		/// <summary>
		/// Reads a day number, blanks and a month short name. The transaction is committed only
		/// once a valid day of year has been built.
		/// </summary>
		public static bool TryParseDetail(StrReader rd, out CUDayOfYear doy)
		{
			doy = CUDayOfYear.Invalid;
			using (var tx = rd.Begin())
			{
				int iDayOfMonth;
				if (!rd.Integer.ReadValue(out iDayOfMonth))
				{
					return false;
				}

				rd.SkipBlanks();

				CUMonth cuMonth;
				if (!CUMonth.TryReadShortName(rd, out cuMonth))
				{
					return false;
				}

				doy = new CUDayOfYear((byte)cuMonth.MonthInt, (byte)iDayOfMonth);
				if (!doy.IsValid)
				{
					return false;
				}

				tx.Commit();
				return true;
			}
		}

		public static bool TryParseMaster(StrReader rd, out int year)
		{
			bool result = rd.Integer.ReadValue(out year);

			return result;
		}

		/// <summary>
		/// Reads two details separated by ';', then a year, and returns the second detail in that
		/// year. The year is incremented when the second day does not compare above the first.
		/// </summary>
		public static bool TryParseItem(StrReader rd, out CUDate item)
		{
			item = CUDate.MinValue;
			using (var tx = rd.Begin())
			{
				CUDayOfYear loDOY;
				if (!TryParseDetail(rd, out loDOY))
				{
					return false;
				}

				rd.SkipBlanks();
				if (!rd.Skip(';',false))
				{
					return false;
				}

				CUDayOfYear hiDOY;
				if (!TryParseDetail(rd, out hiDOY))
				{
					return false;
				}

				int year;
				if (!TryParseMaster(rd, out year))
				{
					return false;
				}

				if (hiDOY <= loDOY)
				{
					year++;
				}

				item = hiDOY.GetDate(year);

				tx.Commit();
				return true;
			}
		}

		public static bool TryParseItem(StrReader rd, out DateTime item)
		{
			item = DateTime.MinValue;
			CUDate tsItem;
			if (!TryParseItem(rd, out tsItem))
			{
				return false;
			}

			item = tsItem.ToDateTime();
			return true;
		}
#endregion File Format

		public ICoreArrayViewT<string> GetDetailHeaders()
		{
			return getDetailHeaders();
		}

		public string GetDetailHeaderAt(int detailIndex)
		{
			return getDetailHeaders().GetAt(detailIndex);
		}

		public ICoreArrayViewT<string> GetMasterHeaders()
		{
			return getMasterHeaders();
		}

		public string GetMasterHeaderAt(int masterIndex)
		{
			return getMasterHeaders().GetAt(masterIndex);
		}

		int getUpYearAt(int masterIndex)
		{
			// The index wraps because master headers repeat per series, so with 3 seasons, index 4
			// selects season 1. This needs at least one season, or the modulo divides by zero.
			int iIdx = masterIndex % myMasters.Count;
			int iUpYear;

			// This reverses under the same condition as the header views, so a header index and
			// its year agree.
			if (IsReversed)
			{
				iUpYear = CoreArrayView.GetReversed(myMasters.ToArrayView()).GetAt(iIdx);
			}
			else
			{
				iUpYear = myMasters.GetAt(iIdx);
			}

			return iUpYear;
		}

		CUDayOfYear getDayOfYearAt(int detailIndex)
		{
			CUDayOfYear doy;

			if (IsReversed)
			{
				doy = CoreArrayView.GetReversed(myDetails.ToArrayView()).GetAt(detailIndex);
			}
			else
			{
				doy = myDetails.GetAt(detailIndex);
			}

			return doy;
		}

		bool isUpYear(CUDayOfYear doy)
		{
			return doy <= TopDayOfYear;
		}
		ICoreArrayViewT<string> getDetailHeaders()
		{
			if (myDetailHeadersView == null)
			{
				myDetailHeadersView = CoreArrayView.GetReversedIf(myDetails.ToStringArrayView(), IsReversed);
			}

			return myDetailHeadersView;
		}

		ICoreArrayViewT<string> getMasterHeaders()
		{
			if (myMasterHeadersView == null)
			{
				myMasterHeadersView = CoreArrayView.Repeat(CoreArrayView.GetReversedIf(myMasters.ToStringArrayView(), IsReversed), mySeriesCount);
			}

			return myMasterHeadersView;
		}

		void clearViews()
		{
			myDetailHeadersView = null;
			myMasterHeadersView = null;
		}

		void clearMinMax()
		{
			myMinT = DateTime.MaxValue;
			myMaxT = DateTime.MinValue;
		}

		void updateMinMax(DateTime t)
		{
			if (myMinT > t)
			{
				myMinT = t;
			}

			if (myMaxT < t)
			{
				myMaxT = t;
				// A new maximum moves TopDayOfYear, which also clears the header views.
				TopTime = myMaxT;
			}
		}

		void updateMinMax(CUDate d)
		{
			updateMinMax(d.ToDateTime());
		}

		void updateMinMax(IEnumerable<DateTime> tList)
		{
			foreach (DateTime t in tList)
			{
				updateMinMax(t);
			}
		}

		void updateMinMax(IEnumerable<CUDate> dList)
		{
			foreach (CUDate d in dList)
			{
				updateMinMax(d);
			}
		}

		void calculateMinMax(IEnumerable<DateTime> tList)
		{
			clearMinMax();
			updateMinMax(tList);

			if (myMasters.CountLimit != 0 && myMaxT != DateTime.MinValue)
			{
				// Max 30 Jun 2023 with a limit of 2 gives 1 Jul 2021. An empty list leaves myMaxT
				// at MinValue and takes the else branch.
				myMinTLimit = myMaxT.AddYears(-myMasters.CountLimit).AddDays(1.0);
			}
			else
			{
				myMinTLimit = myMinT;
			}
		}

		void updateMinMax(ICoreArrayViewT<DateTime> tList)
		{
			for (int i = 0; i < tList.Count; i++)
			{
				updateMinMax(tList.GetAt(i));
			}
		}

		void updateMinMax(ICoreArrayViewT<CUDate> dList)
		{
			for (int i = 0; i < dList.Count; i++)
			{
				updateMinMax(dList.GetAt(i));
			}
		}

		void calculateMinMax(ICoreArrayViewT<DateTime> tList)
		{
			clearMinMax();
			updateMinMax(tList);

			if (myMasters.CountLimit != 0 && myMaxT != DateTime.MinValue)
			{
				myMinTLimit = myMaxT.AddYears(-myMasters.CountLimit).AddDays(1.0);
			}
			else
			{
				myMinTLimit = myMinT;
			}
		}
	}
}
