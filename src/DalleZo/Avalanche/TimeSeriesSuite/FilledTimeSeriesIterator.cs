/*
 * Walks a filled time series adapter's timeline by index and answers field reads for each slot
 * using two iterators over the underlying ranged series. One is kept at the latest ranged bar not
 * after the current time (or inside its bar), the other at the nearest bar at or after it. When
 * the ranged data has a value in the current slot's bar, that value is returned directly.
 * Otherwise the adapter's fill option decides whether to return undefined, carry the earlier bar
 * forward, take the later bar, or interpolate between the two. The constructors position both
 * inner iterators, and Increment and Decrement realign them after every index step.
 */
#region Using directives

using System;
using System.Linq;
using CommonUtility;

#endregion

namespace DalleZo.Avalanche.TimeSeriesSuite
{
    public class FilledTimeSeriesIterator : TimeSeriesIterator
    {
        /// <summary>
        /// Adapter whose Timeline supplies the slot times; also supplies the aggregation, fill
        /// option and ranged data used by every read.
        /// </summary>
        private FilledTimeSeriesAdapter myTimeSeries;
        /// <summary>
        /// Position in myTimeSeries.Timeline; -1 or any value outside the timeline marks the
        /// iterator invalid, and Time then reports DateTime.MinValue.
        /// </summary>
        private int myIndex;
        /// <summary>
        /// Ranged iterator walked back until it sits at or before Time, or inside Time's bar; it is
        /// the source for direct reads, forward fill and the lower end of interpolation.
        /// </summary>
        private RangedTimeSeriesIterator myInternalIterator;
        /// <summary>
        /// Ranged iterator held at the nearest bar at or after Time; backward fill reads from it,
        /// and interpolation uses it as the upper end.
        /// </summary>
        private RangedTimeSeriesIterator myGreaterOrEqualIterator;

        /// <summary>
        /// An out-of-range index or an empty timeline leaves myIndex at -1 and the inner iterators
        /// null, so the readers fall back to null, 0 or NaN.
        /// </summary>
        public FilledTimeSeriesIterator(
            FilledTimeSeriesAdapter timeSeries, int index)
        {
            if (timeSeries == null)
            {
                throw new ArgumentNullException("timeSeries");
            }
            myTimeSeries = timeSeries;
            myIndex = index;

            // If there is no data in given timeSeries.
            if (myTimeSeries.Timeline.Count == 0)
            {
                myIndex = -1;
                return;
            }
            // Index is out of the range of given timeSeries.
            if (index < 0 || index >= myTimeSeries.Timeline.Count)
            {
                myIndex = -1;
                return;
            }

            // Only reached for a valid index, so Time is a real timeline entry when the inner
            // iterators are positioned.
            createInternalIterators();
        }

        public FilledTimeSeriesIterator(
                FilledTimeSeriesAdapter timeSeries, DateTime index)
        {
            if (timeSeries == null)
                throw new ArgumentNullException("timeSeries");

            // A time that Value.IsDefined rejects would make every bar comparison below
            // meaningless, so it is refused outright.
            if (!Value.IsDefined(index))
                throw new ArgumentException("Index must be defined");

            myTimeSeries = timeSeries;

            // The time is first truncated to its bar start, using the adapter's weekly bar day, so
            // a time in the middle of a bar still matches that bar's timeline entry exactly.
            if (myTimeSeries.Timeline.Contains(timeSeries.Aggregation.TruncateDateTime(index, timeSeries.WeeklyBarDay)))
                myIndex = myTimeSeries.Timeline.IndexOf(timeSeries.Aggregation.TruncateDateTime(index, timeSeries.WeeklyBarDay));
            else
            {
                // we have to check that index in interval of RangedTimeSeries!
                if (myTimeSeries.Timeline.Count > 0 && myTimeSeries.Timeline.Last() > index)
                    if (!myTimeSeries.Aggregation.IsInsideBar(myTimeSeries.Timeline.Last(), index))
                    {
                        myIndex = -1;
                        return;
                    }
                // FindIndex takes the first entry not after the requested time; if no entry
                // qualifies it yields -1, which leaves the iterator invalid.
                myIndex = myTimeSeries.Timeline.FindIndex(dt => { return dt <= index; });
            }

            createInternalIterators();
        }

        public bool IsRealTime()
        {
            // True when the current slot and the present UTC moment truncate to the same bar
            // start. An invalid iterator reports DateTime.MinValue as its Time, which is compared
            // in the same way.
            return myTimeSeries.Aggregation.TruncateDateTime(Time, myTimeSeries.WeeklyBarDay)== myTimeSeries.Aggregation.TruncateDateTime(DateTime.UtcNow, myTimeSeries.WeeklyBarDay);
        }


        /// <summary>
        /// Starts both ranged iterators at internal position 0 and steps them back together until
        /// myInternalIterator reaches Time or its bar. myGreaterOrEqualIterator moves only while
        /// the other is still after Time, so it stops one bar later, at the first bar at or after
        /// Time.
        /// </summary>
        private void createInternalIterators()
        {
            if (myTimeSeries == null)
                return;

            myInternalIterator = myTimeSeries.GetInternalIterAt(0) as RangedTimeSeriesIterator;
            myGreaterOrEqualIterator = myTimeSeries.GetInternalIterAt(0) as RangedTimeSeriesIterator;

            if (myInternalIterator == null || myGreaterOrEqualIterator == null)
                return;

            // Position 0 already lies before Time's bar, so both iterators stay there and no walk
            // is needed.
            if (myInternalIterator.Time < Time && !myTimeSeries.Aggregation.IsInsideBar(myInternalIterator.Time, Time))
                return;

            while (myInternalIterator.Time > Time && !myTimeSeries.Aggregation.IsInsideBar(myInternalIterator.Time, Time))
            {
                HeartbeatManager.LockFreeUpdateTimerIfNeeded();
                if (!myInternalIterator.Decrement())
                    break;
                // The second iterator follows only when the first is still past Time, which is
                // what leaves it one step behind on the nearest later bar.
                if (myInternalIterator.Time > Time && !myTimeSeries.Aggregation.IsInsideBar(myInternalIterator.Time, Time))
                    myGreaterOrEqualIterator.Decrement();
            }
            // Applied for ForwardEnd fill or a fixed time range; these two paths read from
            // myInternalIterator even when it is outside Time's bar.
            if ((myTimeSeries.Fill.HasValue && myTimeSeries.Fill == EFillOption.ForwardEnd) || myTimeSeries.TimeRange.IsFixed)
                myInternalIterator.ForceSettingInternalInnerIterator();
        }

        /// <summary>
        /// Also false after Increment or Decrement has stepped past either end, because they change
        /// myIndex before checking it.
        /// </summary>
        bool IsValid()
        {
            return myIndex >= 0 && myIndex < myTimeSeries.Timeline.Count;
        }

        /// <summary>
        /// Moves to the next lower timeline index. The loops below push both ranged iterators
        /// forward until they reach the new Time, which relies on lower indices holding later
        /// times. Returns false, with myIndex already at -1, when the step passes index 0.
        /// </summary>
        public bool Increment()
        {
            if (!IsValid())
                return false;

            if (--myIndex < 0)
                return false;

            if (myInternalIterator == null)
                return false;

            // Advancing stops at the head or when Increment fails, so at the latest data the
            // later-side iterator can remain before Time.
            while (myGreaterOrEqualIterator.Time < Time && !myTimeSeries.Aggregation.IsInsideBar(myGreaterOrEqualIterator.Time, Time))
            {
                if (myGreaterOrEqualIterator.IsAtHead() || !myGreaterOrEqualIterator.Increment())
                    break;
            }

            // Advances the lower iterator until it reaches or passes Time's bar. The check below
            // undoes one step if it went past, leaving it on the latest bar not after Time.
            while (myInternalIterator.Time < Time && !myTimeSeries.Aggregation.IsInsideBar(myInternalIterator.Time, Time) && !myInternalIterator.IsAtHead())
            {
                if (!myInternalIterator.Increment())
                    break;
            }

            if (myInternalIterator.Time > Time)
            {
                if (!myTimeSeries.Aggregation.IsInsideBar(myInternalIterator.Time, Time))
                    myInternalIterator.Decrement();
            }
            return true;
        }

        /// <summary>
        /// Moves to the next higher timeline index, walking myInternalIterator back to the new Time
        /// and dragging myGreaterOrEqualIterator down behind it. Returns false when the step passes
        /// the last index.
        /// </summary>
        public bool Decrement()
        {
            if (!IsValid())
                return false;

            if (++myIndex >= myTimeSeries.Timeline.Count)
                return false;

            if (myInternalIterator == null)
                return false;

            // When the lower iterator still sits at or after the new Time, the old upper bound is
            // too late. The upper iterator is stepped back until it is no later than the lower
            // one, and the lower one then moves below Time.
            if (myInternalIterator.HasData() && myInternalIterator.Time != DateTime.MinValue && (myInternalIterator.Time >= Time || myTimeSeries.Aggregation.IsInsideBar(myInternalIterator.Time, Time)) && myGreaterOrEqualIterator.Time != myInternalIterator.Time)
            {
                myGreaterOrEqualIterator.Decrement();
                if (myGreaterOrEqualIterator.Time != myInternalIterator.Time)
                    while (myGreaterOrEqualIterator.Time > myInternalIterator.Time)
                        myGreaterOrEqualIterator.Decrement();
            }

            while (myInternalIterator.Time > Time && !myTimeSeries.Aggregation.IsInsideBar(myInternalIterator.Time, Time))
            {
                bool retVal = myInternalIterator.Decrement();
                // Running out of older ranged data fails the step only when there is no fill
                // option and no requested timeline. Otherwise the slot is kept and later reads
                // resolve it through fill.
                if (!retVal)
                    if(!myTimeSeries.Fill.HasValue && myTimeSeries.RequestedTimeline==null)
                        return false; 
                if (!retVal)
                    break;
            }

            // Realigns the upper iterator once more after the lower one has moved, so it never
            // stays above a lower iterator that still lies at or after Time.
            if (myInternalIterator.HasData() && myInternalIterator.Time != DateTime.MinValue && (myInternalIterator.Time >= Time|| myTimeSeries.Aggregation.IsInsideBar(myInternalIterator.Time,Time)) && myGreaterOrEqualIterator.Time != myInternalIterator.Time)
            {
                while (myGreaterOrEqualIterator.Time > myInternalIterator.Time)
                    myGreaterOrEqualIterator.Decrement();
            }

            return true;
        }

        /// <summary>
        /// Also true for any iterator whose index was invalid from construction, since myIndex is
        /// then -1.
        /// </summary>
        public bool IsAtHead()
        {
            return myIndex < 0;
        }

        public DateTime Time
        {
            get
            {
                if (IsValid())
                    return myTimeSeries.Timeline[myIndex];
                else
                    return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Dispatches int, long and double fields to the typed readers and handles any other field
        /// type with the same fill rules. Typed readers return their own undefined markers, but
        /// undefined int and long values come back here boxed as double.NaN, not as the field's
        /// type.
        /// </summary>
        public Object ReadField(TimeSeriesField field)
        {
            if(field==null||field==StandardFields.None)
            return null;
            
            if (myInternalIterator == null)
                return null;
            Object returnVal;
            // For weekly aggregations, a ranged bar in the same week but not at the slot's exact
            // time counts as missing for this slot.
            if (myTimeSeries.Aggregation.IsInsideBar(myInternalIterator.Time, Time) && (myTimeSeries.Aggregation.AggregationType == AggregationType.Weekly || myTimeSeries.Aggregation.AggregationType == AggregationType.WeeklyAverage))
            {
                if (myInternalIterator.Time != Time)
                    return Value.GetUndefinedFor(field.FieldType);
            }
            if (field.FieldType == typeof(int))
            {
                int val = ReadIntField(field);
                return Value.IsDefined(val)?(object)val:double.NaN;
            }
            if (field.FieldType == typeof(long)) 
            {
                long val = ReadLongField(field);
                return Value.IsDefined(val)?(object)val:double.NaN;
            }
            if (field.FieldType == typeof(double))
                return ReadDoubleField(field);
            
            if (myInternalIterator == null)
                return null;

            returnVal = Value.GetUndefinedFor(field.FieldType);

            if (myTimeSeries.Aggregation.IsInsideBar(myInternalIterator.Time, Time))
            {
                var res = myInternalIterator.ReadField(field);
                // A null from the ranged data falls through to the fill rules only when a fill
                // other than None is set.
                if (res != null || myTimeSeries.Fill == null || myTimeSeries.Fill == EFillOption.None)
                    return res;
            }

            switch (myTimeSeries.Fill)
            {
                case EFillOption.None:
                    return returnVal;
                // Backward fill takes the value from the nearest later bar, provided that bar is
                // defined and lies at or after Time or within its bar.
                case EFillOption.Backwards:
                    {
                        if (Value.IsDefined(myGreaterOrEqualIterator.Time)
                           && (myGreaterOrEqualIterator.Time >= Time || myTimeSeries.Aggregation.IsInsideBar(myGreaterOrEqualIterator.Time, Time)))
                            return myGreaterOrEqualIterator.ReadField(field);
                        else
                            return returnVal;
                    }
                case EFillOption.Forward:
                    {
                        // At tick aggregation or finer, slots later than the current UTC time are
                        // never filled forward.
                        if (myTimeSeries.Aggregation.AggregationType <= AggregationType.Tick && Time > DateTime.UtcNow)// for future data
                            return returnVal;
                       // Forward fill stops after the last ranged bar unless the time range is
                       // fixed or Time shares that bar.
                       if(myTimeSeries.RangedTimeSeries.LastBar< Time && !myTimeSeries.TimeRange.IsFixed && !(myTimeSeries.Aggregation.IsInsideBar(myTimeSeries.RangedTimeSeries.LastBar, Time)))
                                return returnVal;
                        return myInternalIterator.ReadField(field);
                    }
                case EFillOption.ForwardEnd:
                    {
                        // ForwardEnd carries the earlier bar with no end-of-data or future-time
                        // limit.
                        return myInternalIterator.ReadField(field);
                    }
                // Non-numeric fields cannot be blended, so Interpolate returns the earlier bar's
                // value when a suitable later bar exists.
                case EFillOption.Interpolate:
                    {
                        if (myTimeSeries.RangedTimeSeries.LastBar < Time && !myTimeSeries.TimeRange.IsFixed && !myTimeSeries.Aggregation.IsInsideBar(myTimeSeries.RangedTimeSeries.LastBar, Time))
                            return returnVal;
                        if (Value.IsDefined(myGreaterOrEqualIterator.Time))
                        {
                            if (myGreaterOrEqualIterator.Time >= Time || myTimeSeries.TimeRange.IsFixed || myTimeSeries.Aggregation.IsInsideBar(myGreaterOrEqualIterator.Time, Time))
                                return myInternalIterator.ReadField(field);
                        }
                        return returnVal;
                    }
            }

            return returnVal;
        }

        /// <summary>
        /// Linear interpolation on ticks between it1 and it2. For example, with it1 at tick 100
        /// holding 10, it2 at tick 200 holding 20, and barTime at tick 150, the result is 50 * 10 /
        /// 100 + 10 = 15. A NaN at either end yields NaN.
        /// </summary>
        private double InterpolateDoubleField(DateTime barTime, TimeSeriesIterator it1, TimeSeriesIterator it2, TimeSeriesField field)
        {
            double val1 = it1.ReadDoubleField(field);
            if (double.IsNaN(val1))
                return double.NaN;

            double val2 = it2.ReadDoubleField(field);
            if (double.IsNaN(val2))
                return double.NaN;

            // Equal ticks would divide by zero, so the earlier value is returned.
            if (it2.Time.Ticks == it1.Time.Ticks)
                return val1;

            return (barTime.Ticks - it1.Time.Ticks) * (val2 - val1)
                / (it2.Time.Ticks - it1.Time.Ticks) + val1;
        }

        /// <summary>
        /// Same formula as the double version in integer arithmetic, so the quotient truncates
        /// toward zero. Int64.MinValue at either end is treated as undefined and returned.
        /// </summary>
        private Int64 InterpolateLongField(DateTime barTime, TimeSeriesIterator it1, TimeSeriesIterator it2, TimeSeriesField field)
        {
            long val1 = it1.ReadLongField(field);
            long val2 = it2.ReadLongField(field);
            if (val1 == Int64.MinValue || val2 == Int64.MinValue)
                return Int64.MinValue;

            if (it2.Time.Ticks == it1.Time.Ticks)
                return val1;

            return (barTime.Ticks - it1.Time.Ticks) * (val2 - val1)
           / (it2.Time.Ticks - it1.Time.Ticks) + val1;
        }

        /// <summary>
        /// The tick difference is long, so the product and division run in long before the cast
        /// back to int. For example, ticks 0 and 3 with values 1 and 2 and barTime at tick 1 give 1
        /// * 1 / 3 = 0, plus 1, which is 1. Int32.MinValue marks undefined.
        /// </summary>
        private int InterpolateIntField(DateTime barTime, TimeSeriesIterator it1, TimeSeriesIterator it2, TimeSeriesField field)
        {
            int val1 = it1.ReadIntField(field);
            int val2 = it2.ReadIntField(field);
            if (val1 == Int32.MinValue || val2 == Int32.MinValue)
                return Int32.MinValue;

            if (it2.Time.Ticks == it1.Time.Ticks)
                return val1;

            return (int)((barTime.Ticks - it1.Time.Ticks) * (val2 - val1)
           / (it2.Time.Ticks - it1.Time.Ticks) + val1);
        }

        /// <summary>
        /// Returns 0 rather than Int32.MinValue when no ranged iterator exists, so callers cannot
        /// tell that case from a real zero.
        /// </summary>
        public Int32 ReadIntField(TimeSeriesField field)
        {
            if (myInternalIterator == null)
                return 0;
            Int32 ret = myInternalIterator.ReadIntField(field);

            // A ranged value counts as this slot's own value only when it lies in Time's bar and
            // the aggregation is not intraday, is one-minute, or matches Time exactly. With
            // multi-minute intraday bars an inexact match goes through the fill rules instead.
            if (myTimeSeries.Aggregation.IsInsideBar(myInternalIterator.Time, Time) && (!myTimeSeries.Aggregation.IsIntraday || myTimeSeries.Aggregation.IntradayMinutes == 1 || myInternalIterator.Time == Time))
            {
                var val = ret;
                if (Value.IsDefined(val) || myTimeSeries.Fill == null || myTimeSeries.Fill == EFillOption.None)
                    return val;
            }

            // Int32.MinValue is the undefined int that the interpolation helpers also test for.
            Int32 returnVal = Int32.MinValue;

            // ALWAYS and without exceptions return undefined result for OpenInterest aggregation
            if (field == StandardFields.OpenInterest)
                return returnVal;

            switch (myTimeSeries.Fill)
            {
                case EFillOption.None:
                    return returnVal;
                // Same fill branches as ReadField. Interpolate here computes a value between the
                // earlier and later ranged bars at Time's ticks.
                case EFillOption.Backwards:
                    {
                        if (Value.IsDefined(myGreaterOrEqualIterator.Time)
                            && (myGreaterOrEqualIterator.Time >= Time || myTimeSeries.Aggregation.IsInsideBar(myGreaterOrEqualIterator.Time, Time)))
                            return myGreaterOrEqualIterator.ReadIntField(field);
                        else
                            return returnVal;
                    }
                case EFillOption.Forward:
                    {
                        if (myTimeSeries.Aggregation.AggregationType <= AggregationType.Tick && Time > DateTime.UtcNow)// for future data
                            return returnVal;
                        if (myTimeSeries.RangedTimeSeries.LastBar < Time && !myTimeSeries.TimeRange.IsFixed && !(myTimeSeries.Aggregation.IsInsideBar(myTimeSeries.RangedTimeSeries.LastBar, Time)))
                            return returnVal;
                        return myInternalIterator.ReadIntField(field);
                    }
                case EFillOption.ForwardEnd:
                    {
                        return myInternalIterator.ReadIntField(field);
                    }
                case EFillOption.Interpolate:
                    {
                        if (myTimeSeries.RangedTimeSeries.LastBar < Time && !myTimeSeries.TimeRange.IsFixed && !myTimeSeries.Aggregation.IsInsideBar(myTimeSeries.RangedTimeSeries.LastBar, Time))
                            return returnVal;
                        if (Value.IsDefined(myGreaterOrEqualIterator.Time))
                        {
                            if (myGreaterOrEqualIterator.Time >= Time || myTimeSeries.TimeRange.IsFixed || myTimeSeries.Aggregation.IsInsideBar(myGreaterOrEqualIterator.Time, Time))
                                return this.InterpolateIntField(Time, myInternalIterator, myGreaterOrEqualIterator, field);
                        }
                        return returnVal;
                    }
            }

            return returnVal;
        }
        /// <summary>
        /// Checks if DateTime object is VALID
        /// </summary>
        /// <param name="dateTime">DateTime object to check</param>
        /// <returns>True if the time series accepts the given time</returns>
        private bool isDateTimeValid(DateTime dateTime)
        {
            return this.myTimeSeries.isDateTimeValid(dateTime);
        }
        
        /// <summary>
        /// Mirrors ReadIntField for 64-bit fields, with Int64.MinValue as the undefined value and 0
        /// when no ranged iterator exists.
        /// </summary>
        public Int64 ReadLongField(TimeSeriesField field)
        {
            if (myInternalIterator == null)
                return 0;

            long ret = myInternalIterator.ReadLongField(field);
            if (myTimeSeries.Aggregation.IsInsideBar(myInternalIterator.Time, Time) && (!myTimeSeries.Aggregation.IsIntraday || myTimeSeries.Aggregation.IntradayMinutes == 1 || myInternalIterator.Time == Time))
            {
                var val = ret;
                
                if (Value.IsDefined(val) || myTimeSeries.Fill == null || myTimeSeries.Fill == EFillOption.None)
                    return val;
            }

            Int64 returnVal = Int64.MinValue;
            // Any field whose display name contains "Volume" is never filled, so a missing volume
            // stays undefined instead of copying another bar's total.
            if (field.DisplayName.Contains("Volume"))//Because volume is SUM
                return returnVal;

            switch (myTimeSeries.Fill)
            {
                case EFillOption.None:
                    return returnVal;
                case EFillOption.Backwards:
                    {
                        if (Value.IsDefined(myGreaterOrEqualIterator.Time)
                            && (myGreaterOrEqualIterator.Time >= Time || myTimeSeries.Aggregation.IsInsideBar(myGreaterOrEqualIterator.Time, Time)))
                            return myGreaterOrEqualIterator.ReadLongField(field);
                        else
                            return returnVal;
                    }
                // This Forward branch checks only the end of the ranged data, not whether Time
                // lies in the future.
                case EFillOption.Forward:
                    if (myTimeSeries.RangedTimeSeries.LastBar < Time && !myTimeSeries.TimeRange.IsFixed && !(myTimeSeries.Aggregation.IsInsideBar(myTimeSeries.RangedTimeSeries.LastBar, Time)))
                        return returnVal;
                    return myInternalIterator.ReadLongField(field);
                case EFillOption.ForwardEnd:
                    {
                        return myInternalIterator.ReadLongField(field);
                    }
                case EFillOption.Interpolate:
                    {
                        if (myTimeSeries.RangedTimeSeries.LastBar < Time && !myTimeSeries.TimeRange.IsFixed && !myTimeSeries.Aggregation.IsInsideBar(myTimeSeries.RangedTimeSeries.LastBar, Time))
                            return returnVal;
                        if (Value.IsDefined(myGreaterOrEqualIterator.Time))
                        {
                            if (myGreaterOrEqualIterator.Time >= Time || myTimeSeries.TimeRange.IsFixed || myTimeSeries.Aggregation.IsInsideBar(myGreaterOrEqualIterator.Time, Time))
                                return this.InterpolateLongField(Time, myInternalIterator, myGreaterOrEqualIterator, field);
                        }
                        return returnVal;
                    }
            }

            return returnVal;
        }

        /// <summary>
        /// Double counterpart of the typed readers: NaN marks undefined, including when no ranged
        /// iterator exists, and volume fields are never filled.
        /// </summary>
        public Double ReadDoubleField(TimeSeriesField field)
        {
            if (myInternalIterator == null)
                return double.NaN;
            Double ret = myInternalIterator.ReadDoubleField(field);
            if (myTimeSeries.Aggregation.IsInsideBar(myInternalIterator.Time, Time) && (!myTimeSeries.Aggregation.IsIntraday || myTimeSeries.Aggregation.IntradayMinutes == 1 || myInternalIterator.Time == Time))
            {
                var val = ret;
                if (!Double.IsNaN(val) || myTimeSeries.Fill == null || myTimeSeries.Fill == EFillOption.None)
                    return val;
            }

            double returnVal = double.NaN;
            if (field.DisplayName.Contains("Volume"))
                return returnVal;

            switch (myTimeSeries.Fill)
            {
                case EFillOption.None:
                    return returnVal;
                case EFillOption.Backwards:
                    {
                        if (Value.IsDefined(myGreaterOrEqualIterator.Time)
                            && (myGreaterOrEqualIterator.Time >= Time || myTimeSeries.Aggregation.IsInsideBar(myGreaterOrEqualIterator.Time, Time)))
                            return myGreaterOrEqualIterator.ReadDoubleField(field);
                        else
                            return returnVal;
                    }
                case EFillOption.Forward:
                    {
                        if (myTimeSeries.Aggregation.AggregationType <= AggregationType.Tick && Time > DateTime.UtcNow)// for future data
                            return returnVal;
                        if (myTimeSeries.RangedTimeSeries.LastBar < Time && !myTimeSeries.TimeRange.IsFixed && !(myTimeSeries.Aggregation.IsInsideBar(myTimeSeries.RangedTimeSeries.LastBar, Time)))
                            return returnVal;
                        return myInternalIterator.ReadDoubleField(field);
                    }
                case EFillOption.ForwardEnd:
                    {
                        return myInternalIterator.ReadDoubleField(field);
                    }
                case EFillOption.Interpolate:
                    {
                        if (myTimeSeries.RangedTimeSeries.LastBar < Time && !myTimeSeries.TimeRange.IsFixed && !myTimeSeries.Aggregation.IsInsideBar(myTimeSeries.RangedTimeSeries.LastBar, Time))
                            return returnVal;
                        if (Value.IsDefined(myGreaterOrEqualIterator.Time))
                        {
                            if (myGreaterOrEqualIterator.Time >= Time || myTimeSeries.TimeRange.IsFixed || myTimeSeries.Aggregation.IsInsideBar(myGreaterOrEqualIterator.Time, Time))
                                return this.InterpolateDoubleField(Time, myInternalIterator, myGreaterOrEqualIterator, field);
                        }
                        return returnVal;
                    }
            }

            return double.NaN;
        }

        /// <summary>
        /// Builds a new iterator from the same index, so its ranged iterators are positioned afresh
        /// rather than shared. A copy of an invalid iterator is invalid and has no ranged
        /// iterators.
        /// </summary>
        public TimeSeriesIterator MakeCopy()
        {
            return new FilledTimeSeriesIterator(myTimeSeries, myIndex);
        }
    }
}
