/*
 * Maps timestamps onto a grid of master dates (seasons) and detail times of day; a time later than
 * TopTimeOfDay is filed under the next date. Add and SetTimeline fill both header sets and track
 * the earliest and latest time. Add moves the top time to the time of day of each new latest item,
 * while SetTimeline resets the top time to the maximum. GetTimeAt inverts the mapping, rebuilding
 * a timestamp from a detail index and a master index. Header string views are built lazily and
 * dropped whenever the data, order, top time or series count changes.
 */
using System;
using System.Collections.Generic;
using CU.Core;

namespace CU.Seasonality
{
    public class CUSeasonalityDateBuilder: ICUSeasonalityBuilder
    {
        #region ICUSeasonalityBuilder implementation

        public DateTime TopTime { set { TopTimeOfDay = (CUTimeOfDay) value; } }
        public string TopTimeString { get { return TopTimeOfDayString; } }

        public bool IsNewestOnTop
        {
            get { return myIsNewestOnTop; }
            set
            {
                if (myIsNewestOnTop == value) return;
                myIsNewestOnTop = value;
                clearViews();
            }
        }

        /// <summary>
        /// Header order and index lookups are reversed unless newest is on top. Reversed is the
        /// default, since myIsNewestOnTop starts false.
        /// </summary>
        private bool IsReversed { get { return !IsNewestOnTop; } }

        public CUTimeOfDay TopTimeOfDay
        {
            get { return myDetails.TopTimeOfDay; }
            set
            {
                myDetails.TopTimeOfDay = value;
                myMasters.IsPair = !value.IsEndOfDay;
                clearViews();
            }
        }

        public string TopTimeOfDayString { get { return  myDetails.TopTimeOfDayString; } }

        /// <summary>
        /// Filters are read only by SetTimeline, so a filter set later takes effect at the next
        /// SetTimeline call; Add ignores the filters.
        /// </summary>
        public void SetTimelineFilter(DateTime start, DateTime end)
        {
            myTimelineFilter = new CUTimeOfDayRange(start, end);
        }

        public void SetTimelineFilter(DateTime start)
        {
            SetTimelineFilter(start, start);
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
        }

        public void Add(DateTime t)
        {
            // Can raise the latest time and, through TopTime, move TopTimeOfDay to this item's
            // time. That happens before the date is chosen below.
            updateMinMax(t);

            Date masterDate = Date.From(t); // Start at 00:00
            CUTimeOfDay detailTimeOfDay = (CUTimeOfDay)t;

            // A time after TopTimeOfDay belongs to the next date. With a top of 17:00, an older
            // item at 18:30 on day D goes to master D+1, while 17:00 stays on D. A strictly new
            // latest item always stays on its own date, because updateMinMax has just made its
            // time the top.
            if (!isUpDate(detailTimeOfDay)) masterDate += 1;
            bool clear1 = myMasters.Add(masterDate);
            bool clear2 = myDetails.Add(detailTimeOfDay);
            // Views are dropped only when one of the two Add calls reports a change.
            if (clear1 || clear2) clearViews();
        }

        /// <summary>
        /// Resets TopTimeOfDay to the maximum so values stay on their own date. Items before
        /// myMinTLimit, or outside the time or month filter, are skipped.
        /// </summary>
        public void SetTimeline(ICoreArrayViewT<DateTime> tList)
        {
            // Computes myMinTLimit from the whole list before any filtering. It also moves
            // TopTime, which the reset to MaxValue below overrides.
            calculateMinMax(tList);
            myMasters.Clear();
            myDetails.Clear();

            TopTimeOfDay = CUTimeOfDay.MaxValue;
            for (int i = 0; i < tList.Count; i++)
            {
                var t = tList.GetAt(i);
                if (myTimelineFilter != null && !myTimelineFilter.Value.Accept((CUTimeOfDay)t)) continue;
                if (myTimelineMonthFilter != null && !myTimelineMonthFilter.Value.Accept(t)) continue;
                // Skips items older than the window set by calculateMinMax. Without a season limit
                // the bound is the earliest time, so this check skips nothing.
                if (t < myMinTLimit) continue;
                myMasters.Add(t); // Exact...
                myDetails.Add(t);
            }

            clearViews();
        }

        public int SeasonCountLimit
        {
            get { return myMasters.CountLimit; }
            set { myMasters.CountLimit = value; }
        }

        public int DetailCount { get { return myDetails.Count; } }

        /// <summary>
        /// Seasons are repeated once per series, so 3 seasons and 2 series give 6 master columns.
        /// SeriesCount starts at 0, so this is 0 until it is set.
        /// </summary>
        public int MasterCount { get { return SeasonCount * mySeriesCount; } }

        public int SeasonCount { get { return Math.Max(1, myMasters.Count); } }

        public int SeriesCount
        {
            get { return mySeriesCount; }
            set
            {
                mySeriesCount = value;
                clearViews();
            }
        }

        public ICoreArrayViewT<string> GetDetailHeaders()
        {
            return getDetailHeadersView();
        }

        public string GetDetailHeaderAt(int detailIndex)
        {
            return getDetailHeadersView().GetAt(detailIndex);
        }

        public ICoreArrayViewT<string> GetMasterHeaders()
        {
            return getMasterHeadersView();
        }

        public string GetMasterHeaderAt(int masterIndex)
        {
            return getMasterHeadersView().GetAt(masterIndex);
        }


        public DateTime GetTimeAt(int detailIndex, int masterIndex)
        {
            // Inverse of Add. With a top of 17:00, detail 18:30 under master D+1 gives 18:30 on
            // day D.
            CUTimeOfDay tod = getTimeOfDayAt(detailIndex);

            // Master indexes past the season count wrap around the seasons, matching the master
            // headers, which repeat once per series.
            Date masterDate = getUpDateAt(masterIndex);
            // Values are upper-bound inclusive
            if (!isUpDate(tod)) masterDate -= 1;

            return tod.ToDateTime(masterDate);
        }

        public bool TryGetTimeAt(int detailIndex, int masterIndex, out DateTime dt)
        {
            dt = GetTimeAt(detailIndex, masterIndex);
            return true;
        }

        

        #endregion
        #region Specific parsers instead of Reflection

        private static bool tryReadDigits(StrReader rd, int maxDigits, int minDigits, out int value)
        {
            // Commit is reached only when the digits are both read and parsed, so any failure
            // leaves the transaction uncommitted.
            using (var trn = rd.Begin())
            {
                value = 0;
                StrView digits;
                if (!rd.DigitCount(maxDigits, minDigits).TryRead(out digits)) return false;
                if (!StrUtil.TryParse(digits, out value)) return false;
                trn.Commit();
                return true;
            }
        }

        /// <summary>
        /// Reads hours and minutes of one or two digits each, separated by a colon, so 9:05 gives 9
        /// and 5. The result must also pass IsValid.
        /// </summary>
        public static bool TryParseDetail(StrReader rd, out CUTimeOfDay tod)
        {
            tod = default(CUTimeOfDay);
            using (var trn = rd.Begin())
            {
                if (!tryReadDigits(rd, 2, 1, out var hour)) return false;
                if (!rd.Skip(':', false)) return false;
                if (!tryReadDigits(rd, 2, 1, out var minute)) return false;

                tod = new CUTimeOfDay(hour, minute);
                if (!tod.IsValid) return false;

                trn.Commit();
                return true;
            }
        }

        /// <summary>
        /// Reads an integer day, a month short name and an integer year, with optional blanks
        /// between them. It rejects any combination that Date reports as not defined.
        /// </summary>
        public static bool TryParseMaster(StrReader rd, out Date d)
        {
            d = Date.MinValue;
            using (var trn = rd.Begin())
            {
                if (!rd.Integer.ReadValue(out int day)) return false;
                rd.SkipBlanks();
                if (!CUMonth.TryReadShortName(rd, out var month)) return false;
                rd.SkipBlanks();
                if (!rd.Integer.ReadValue(out int year)) return false;

                d = new Date(year, month.MonthInt, day);
                if (!d.IsDefined) return false;

                trn.Commit();
                return true;
            }
        }

        /// <summary>
        /// Same as TryParseMaster, then consumes a trailing backslash if one is present and reports
        /// it in hasHiDate.
        /// </summary>
        public static bool TryParseMasterExt(StrReader rd, out Date loDate, out bool hasHiDate)
        {
            loDate = Date.MinValue;
            hasHiDate = false;
            using (var trn = rd.Begin())
            {
                if (!rd.Integer.ReadValue(out int day)) return false;
                rd.SkipBlanks();
                if (!CUMonth.TryReadShortName(rd, out var month)) return false;
                rd.SkipBlanks();
                if (!rd.Integer.ReadValue(out int year)) return false;

                loDate = new Date(year, month.MonthInt, day);
                
                if (!loDate.IsDefined) return false;

                hasHiDate = rd.Skip('\\', false);

                trn.Commit();
                return true;
            }
        }

        /// <summary>
        /// Parses "lo;hi" followed by the extended date. When the range runs past midnight into the
        /// next date and hi is before lo, hi is placed on the following date.
        /// </summary>
        public static bool TryParseItem(StrReader rd, out DateTime item)
        {
            item = DateTime.MinValue;
            using (var trn = rd.Begin())
            {
                if (!TryParseDetail(rd, out var loTod)) return false;
                if (!rd.Skip(';', false)) return false;
                if (!TryParseDetail(rd, out var hiTod)) return false;

                if (!TryParseMasterExt(rd, out var date, out var hasHiDate)) return false;
                // Only hi's time goes into the result; lo serves just to detect the wrap. For
                // 22:00;02:00 on day D with a backslash the item is 02:00 on D+1, and without the
                // backslash it is 02:00 on D.
                var masterDate = hasHiDate && hiTod < loTod ? date+1 : date;

                item = hiTod.ToDateTime(masterDate);

                trn.Commit();
                return true;
            }
        }

        #endregion
        #region Implementation

        private Date getUpDateAt(int masterIndex)
        {
            // At least one master must exist, because the index is taken modulo the master count.
            // With 3 masters, index 4 maps to season 1.
            int index = masterIndex % myMasters.Count;
            return IsReversed ? myMasters.ToArrayView().GetReversed().GetAt(index) : myMasters.GetAt(index);
        }

        private CUTimeOfDay getTimeOfDayAt(int detailIndex)
        {
            return IsReversed ? myDetails.ToArrayView().GetReversed().GetAt(detailIndex) : myDetails.GetAt(detailIndex);
        }

        private bool isUpDate(CUTimeOfDay tod) { return tod <= TopTimeOfDay; }

        ICoreArrayViewT<string> getDetailHeadersView()
        {
            if (myDetailHeadersView == null) myDetailHeadersView = myDetails.ToStringArrayView().GetReversedIf(IsReversed);
            return myDetailHeadersView;
        }

        ICoreArrayViewT<string> getMasterHeadersView()
        {
            if (myMasterHeadersView == null) myMasterHeadersView = myMasters.ToStringArrayView().GetReversedIf(IsReversed).Repeat(mySeriesCount);
            return myMasterHeadersView;
        }

        private void clearViews() { myDetailHeadersView = null; myMasterHeadersView = null; }
        private void clearMinMax() { myMinT = DateTime.MaxValue; myMaxT = DateTime.MinValue; }

        /// <summary>
        /// Each new latest time sets TopTime, which goes through TopTimeOfDay and therefore also
        /// clears the views.
        /// </summary>
        private void updateMinMax(DateTime t)
        {
            if (myMinT > t) myMinT = t;
            if (myMaxT < t){ myMaxT = t; TopTime = myMaxT; } // Auto-latest timeline
        }

        private void updateMinMax(IEnumerable<DateTime> tList) { foreach(var t in tList) updateMinMax(t); }
        private void calculateMinMax(IEnumerable<DateTime> tList)
        {
            clearMinMax();
            updateMinMax(tList);

            // A limit of N keeps at most N years ending at the latest time. The bound is the
            // latest time minus N years plus one day, and SetTimeline skips items before it. A max
            // still at MinValue means no item was later than MinValue, as with an empty list.
            if (myMasters.CountLimit != 0 && myMaxT != DateTime.MinValue)
                myMinTLimit = myMaxT.AddYears(-myMasters.CountLimit).AddDays(1);
            else
                myMinTLimit = myMinT;
        }

        /// <summary>
        /// Same steps as the IEnumerable overloads, but for array views; SetTimeline uses these.
        /// </summary>
        private void updateMinMax(ICoreArrayViewT<DateTime> tList)
        {
            for (int i = 0; i < tList.Count; i++)
                updateMinMax(tList.GetAt(i));
        }

        private void calculateMinMax(ICoreArrayViewT<DateTime> tList)
        {
            clearMinMax();
            updateMinMax(tList);

            if (myMasters.CountLimit != 0 && myMaxT != DateTime.MinValue)
                myMinTLimit = myMaxT.AddYears(-myMasters.CountLimit).AddDays(1);
            else
                myMinTLimit = myMinT;
        }

        #endregion
        #region Data Members

        CUTimeOfDayRange? myTimelineFilter;
        CUMonthSet? myTimelineMonthFilter;


        CU.Core.ICoreArrayViewT<string> myDetailHeadersView; // Reversed for report
        CU.Core.ICoreArrayViewT<string> myMasterHeadersView; // Reversed for report

        CUSeasonalityDateHeaders myMasters = new CUSeasonalityDateHeaders(false, 0);
        CUSeasonalityDateDetails myDetails = new CUSeasonalityDateDetails();

        /// <summary>
        /// Only SetTimeline recalculates myMinTLimit; Add updates the min and max but leaves this
        /// bound unchanged.
        /// </summary>
        DateTime myMinTLimit; DateTime myMinT = DateTime.MaxValue; DateTime myMaxT = DateTime.MinValue;

        int mySeriesCount;
        bool myIsNewestOnTop;

        #endregion
    }
}
