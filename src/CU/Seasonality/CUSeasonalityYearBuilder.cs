/*
 * Builds the two header axes of a seasonal grid from the points of a timeline. Master headers are
 * season years and detail headers are days of year, and a (detail, master) cell maps back to a
 * calendar date. SetTimeline first narrows the timeline with the day-of-year filter, then takes
 * min, max and the season cutoff from what remains. It sets TopDayOfYear from the max and adds
 * each surviving point to myMasters and myDetails. Header strings are cached until clearViews
 * runs. TryGetDateAt and TryGetTimeAt flag 29 Feb in a non-leap year as a failure.
 */
using System;
using System.Collections.Generic;
using CU.Core;

namespace CU.Seasonality
{
	using DOW = DayOfWeek;
	using CUDate = Date;
	


	public class CUSeasonalityYearBuilder : ICUSeasonalityBuilder
	{

		CUSeasonalityYearHeaders myMasters = new CUSeasonalityYearHeaders();
		CUSeasonalityYearDetails myDetails = new CUSeasonalityYearDetails();

		/// <summary>
		/// Applied before min and max are computed, so it also shapes the top day and the season
		/// cutoff.
		/// </summary>
		CUDayOfYearRange? myTimelineFilter;

		/// <summary>
		/// Checked per point after the cutoff, so it does not affect min, max or TopDayOfYear.
		/// </summary>
		CUMonthSet? myTimelineMonthFilter;

		ICoreArrayViewT<string> myDetailHeadersView;
		ICoreArrayViewT<string> myMasterHeadersView;
		DateTime myMinT = DateTime.MaxValue;
		DateTime myMaxT = DateTime.MinValue;

		/// <summary>
		/// This is the earliest time SetTimeline keeps, derived in calculateMinMax from
		/// SeasonCountLimit.
		/// </summary>
		DateTime myMinTLimit;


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
				// The masters copy the details' pair flag so both axes format the same way, and
				// both header caches are dropped.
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
			// When t is a new maximum, this moves TopDayOfYear to t's day first, so t itself stays
			// in its calendar year.
			updateMinMax(t);

			int iYear = t.Year;
			CUDayOfYear doy = t;

			// With a top day of 30 Jun, 15 Aug 2022 is filed under season 2023, while 10 Mar 2022
			// stays under 2022.
			if (doy > TopDayOfYear)
			{
				iYear += 1;
			}

			// Both adds always run, so the master and detail sets stay in step.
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

			// This is the same test as doy > TopDayOfYear in Add(DateTime).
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

		ICoreArrayViewT<DateTime> getFilteredTimeline(ICoreArrayViewT<DateTime> originalTimeline)
		{
			if (!myTimelineFilter.HasValue)
			{
				return originalTimeline;
			}

			// The lambda reads myTimelineFilter each time it runs, not a copy taken here.
			Func<DateTime, bool> filterPredicate = t => myTimelineFilter.Value.Contains(t);
			return CoreArrayView.Select(originalTimeline, filterPredicate);
		}

		public void SetTimeline(ICoreArrayViewT<DateTime> originalTimeline)
		{
			// Filtering first means min, max, TopDayOfYear and the cutoff all come from in-range
			// points only.
			ICoreArrayViewT<DateTime> tList = getFilteredTimeline(originalTimeline);
			calculateMinMax(tList);
			myMasters.Clear();
			myDetails.Clear();
			// This is set before adding, so every point is placed against the final top day.
			TopTime = myMaxT;
			for (int i = 0; i <tList.Count; i++)
			{
				DateTime t = tList.GetAt(i);
				// Entries outside the season limit window or the month filter are left out of headers.
				if (t < myMinTLimit)
				{
					continue;
				}
				if (myTimelineMonthFilter.HasValue && !myTimelineMonthFilter.Value.Accept(t))
				{
					continue;
				}

				// Only the timeline points themselves are added, so the details hold just the days
				// that occur in the data.
				myMasters.Add(t);
				myDetails.Add(t);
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
				// SeasonCount never drops below 1, so 0 seasons and 3 series give 3.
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

			// A day after the top day belongs to the season one year later. With a top day of 30
			// Jun, season 2023 maps 15 Aug to 2022.
			if (!isUpYear(doy))
			{
				upYear -= 1;
			}

			// Unlike TryGetDateAt, this does not check 29 Feb against the year.
			return doy.GetDate(upYear);
		}
		
		public DateTime GetTimeAt(int detailIndex, int masterIndex)
		{
			CUDate td = GetDateAt(detailIndex, masterIndex);
			// Conversion failures are reported and become DateTime.MinValue.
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

		public bool TryGetDateAt(int detailIndex, int masterIndex, out CUDate d)
		{
			CUDayOfYear doy = getDayOfYearAt(detailIndex);
			int upYear = getUpYearAt(masterIndex);

			if (!isUpYear(doy))
			{
				upYear -= 1;
			}

			d = doy.GetDate(upYear);
			// This is false only for 29 Feb in a non-leap year, such as 2023 after the adjustment.
			// d is still assigned.
			return !doy.IsFeb29 || DateTime.IsLeapYear(upYear);
		}

		public bool TryGetTimeAt(int detailIndex, int masterIndex, out DateTime dt)
		{
			CUDate d;
			// A rejected 29 Feb gives false and MinValue without attempting conversion.
			if (!TryGetDateAt(detailIndex, masterIndex, out d))
			{
				dt = DateTime.MinValue;
				return false;
			}

			try
			{
				dt = d.ToDateTime();
				return true;
			}
			catch (Exception x)
			{
				DebugUtil.ReportException(x);
				dt = DateTime.MinValue;
				return false;
			}
		}
		#region File Format

		/// <summary>
		/// Reads a day number, blanks and a month short name, and commits only after a valid day of
		/// year is built.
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
		/// Reads the first year, then consumes a following backslash if there is one. Digits after
		/// the backslash stay in the reader, and the backslash check runs even when no year was
		/// read.
		/// </summary>
		public static bool TryParseMasterExt(StrReader rd, out int loYear, out bool hasHiYear)
		{
			bool result = rd.Integer.ReadValue(out loYear);
			hasHiYear = rd.Skip('\\', false);

			return result;
		}

		/// <summary>
		/// Reads two details separated by ';', then a year, and returns the second detail in that
		/// year. The year is incremented only when a backslash followed it and the second day does
		/// not compare above the first.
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
				if (!rd.Skip(';', false))
				{
					return false;
				}

				CUDayOfYear hiDOY;
				if (!TryParseDetail(rd, out hiDOY))
				{
					return false;
				}

				int year;
				bool hasHiYear;
				if (!TryParseMasterExt(rd, out year, out hasHiYear))
				{
					return false;
				}

				if (hasHiYear && hiDOY <= loDOY)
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
			// Master headers repeat per series, so with 3 seasons, index 4 selects season 1. With
			// zero seasons, the modulo divides by zero.
			int iIdx = masterIndex % myMasters.Count;
			int iUpYear;

			// This uses the same condition as the header views, so a header index and its year
			// agree.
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
				// The possibly reversed season list is repeated once per series, and the result is
				// cached until clearViews.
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
			// These are sentinels, so the first time updated becomes both min and max.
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
