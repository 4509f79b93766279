/*
 * Presents a RangedTimeSeriesAdapter as a TimeSeriesIterator that can stand on bar times with no
 * stored data: before the first arrived bar, inside arrived data, or past it. Two cursors work
 * together. The inner iterator walks stored samples and supplies field values, and the time
 * iterator steps through bar times where no sample exists. myCurrentTime is the reported position
 * and goes through the adapter's filters after each move. MinValue or MaxValue there means the
 * iterator sits before the start or past the end, which IsAtHead reports.
 */
using System;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche
{
    public class RangedTimeSeriesIterator : TimeSeriesIterator
    {
        /// <summary>
        /// Positions the iterator at or just before currentTime. It stays unpositioned for a
        /// MinValue start, when there is no last bar, when there is no series, or when no first bar
        /// has arrived and data is not ready. Otherwise the time is filtered backwards and clamped
        /// into the bar span. It is then matched to a stored sample where possible; if not, the
        /// time iterator is stepped until a bar time passes the filters unchanged.
        /// </summary>
        public RangedTimeSeriesIterator(RangedTimeSeriesAdapter adapter, DateTime currentTime)
        {
            myRts = adapter;
            myCurrentTime = currentTime;

            if (myCurrentTime == DateTime.MinValue)
                return;

            if (myRts.LastBar == DateTime.MinValue || 
                (myRts.FirstBarArrived == DateTime.MinValue && !myRts.IsDataReady())
                || myRts.Series == null)
            {
                myCurrentTime = DateTime.MinValue;
                return;
            }

            AdjustCurrentTimeToFilter(-1);

            if (!myRts.ContainsInBars(myCurrentTime))
            {
                // A time before FirstBar is kept only if the aggregation's IsInsideBar relates it
                // to FirstBar, and it then moves to FirstBar; a time after the span moves to
                // LastBar.
                if (myCurrentTime < myRts.FirstBar)
                {
                    // min data vs first time
                    if (!myRts.Aggregation.IsInsideBar(myRts.FirstBar, myCurrentTime))
                    {
                        myCurrentTime = DateTime.MinValue;
                        return;
                    }

                    myCurrentTime = myRts.FirstBar;
                }
                else
                    myCurrentTime = myRts.LastBar;
            }

            // MaxValue asks for the newest data, so the inner iterator is placed at the last
            // arrived bar.
            if (myCurrentTime == DateTime.MaxValue)
            {
                myInnerIterator = myRts.GetAdjustedSmallerOrEqualIterator(myRts.LastBarArrived, false);
            }
            else if (myRts.ContainsInArrivedBars(myCurrentTime))
            {
                myInnerIterator = myRts.GetAdjustedSmallerOrEqualIterator(myCurrentTime, false);
            }

            // When the stored sample lies inside the bar span, its time becomes the position and
            // no time iterator is created.
            if (myInnerIterator != null && myRts.ContainsInBars(myInnerIterator.Time))
            {
                myCurrentTime = myInnerIterator.Time;
                return;
            }

            // Do not iterate over inner iterator when filter occures - there could be holes in data.

            var max = myCurrentTime;

            // Stops when ApplyFilters leaves the time iterator's time unchanged, meaning a bar
            // time the filters accept; isAdjustedDateTooFarBack limits how far back from max the
            // search may go.
            do
            {
                myTimeIterator = myRts.GetTimeIterator(myCurrentTime);
                myCurrentTime = myRts.ApplyFilters(myTimeIterator.Time, -1);
            }
            while ((myCurrentTime != myTimeIterator.Time) && !myRts.isAdjustedDateTooFarBack(myCurrentTime, max, true));

            // The search hit its limit without an accepted time, so the iterator becomes
            // unpositioned.
            if (myCurrentTime != myTimeIterator.Time)
            {
                myCurrentTime = DateTime.MinValue;
                return;
            }

        }

        /// <summary>
        /// delta is passed to ApplyFilters as the direction: callers use -1 after moving back and 1
        /// after moving forward.
        /// </summary>
        private void AdjustCurrentTimeToFilter(int delta = -1)
        {
            myCurrentTime = myRts.ApplyFilters(myCurrentTime, delta);
        }

        /// <summary>
        /// Seats the inner iterator on the stored sample at or before the current time, even when
        /// the constructor settled on a time iterator.
        /// </summary>
        public void ForceSettingInternalInnerIterator()
        {
            myInnerIterator = myRts.GetAdjustedSmallerOrEqualIterator(myCurrentTime, false);
        }

        /// <summary>
        /// Fails and unpositions when already undefined, or when not all data has arrived and the
        /// requested start is not wholly after the last arrived bar. Otherwise it moves by
        /// position: before the first arrived bar (or when none arrived but a first bar exists) it
        /// steps bar times, within LastBar it steps stored data, and beyond LastBar it ends.
        /// </summary>
        public bool Increment()
        {
            if (myRts.Series == null)
                return false;

            if (Value.IsUndefined(myCurrentTime) || (!IsCompletelyInFuture && !myRts.HasAllDataArrived()))
            {
                myCurrentTime = DateTime.MinValue;
                return false;
            }

            if (myCurrentTime < myRts.FirstBarArrived || 
                (
                    myRts.FirstBarArrived == DateTime.MinValue && myRts.FirstBar != DateTime.MinValue
                )
                )
            {
                return IncrementBeforeData();
            }

            if (myCurrentTime <= myRts.LastBar)
            {
                return IncrementFromData();
            }

            return IncrementFromFuture();
        }

        /// <summary>
        /// Drops the time iterator once the position reaches the first arrived bar, so the next
        /// Increment switches to stored data. Passing LastBar into a different bar ends the
        /// iteration at MaxValue.
        /// </summary>
        private bool IncrementBeforeData()
        {
            if (myTimeIterator == null)
            {
                myTimeIterator = myRts.GetTimeIterator(myCurrentTime);
            }
            myTimeIterator.Increment();
            myCurrentTime = myTimeIterator.Time;
            AdjustCurrentTimeToFilter(1);
            if (myCurrentTime > myRts.FirstBarArrived || myRts.Aggregation.IsInsideBar(myCurrentTime, myRts.FirstBarArrived))
                myTimeIterator = null;
            if (myCurrentTime > myRts.LastBar)
            {
                if (!myRts.Aggregation.IsInsideBar(myRts.LastBar, myCurrentTime))
                {
                    myCurrentTime = DateTime.MaxValue;
                    return false;
                }
            }


            return true;
        }

        /// <summary>
        /// Increment sends only positions past LastBar here, so this ends at MaxValue; the last
        /// return covers the opposite case.
        /// </summary>
        private bool IncrementFromFuture()
        {
            if (myCurrentTime > myRts.LastBar)
            {
                myCurrentTime = DateTime.MaxValue;
                myTimeIterator = null;
                return false;
            }

            return myCurrentTime <= myRts.LastBar;
        }

        /// <summary>
        /// Uses the inner iterator, recreating it when it no longer sits on myCurrentTime. When it
        /// has no next sample, the time iterator is first advanced until it reaches the current
        /// bar, then stepped once more if it sits on that bar, so the next bar time becomes the
        /// position. Returns false once the position lies beyond LastBar.
        /// </summary>
        private bool IncrementFromData()
        {
            if (myInnerIterator == null || myCurrentTime != myInnerIterator.Time)
            {
                myInnerIterator = myRts.GetCurrentBarIterator(myCurrentTime);
            }

            if (myInnerIterator == null || !myInnerIterator.Increment())
            {
                myInnerIterator = null;

                if (myTimeIterator == null)
                {
                    myTimeIterator = myRts.GetTimeIterator(myCurrentTime);
                }

                // A time iterator at MinValue has no bar times to offer.
                if (myTimeIterator.Time == DateTime.MinValue)
                    return false;

                while (myTimeIterator.Time < myCurrentTime &&
                    (!myRts.Aggregation.IsInsideBar(myTimeIterator.Time, myCurrentTime)))
                {
                    myTimeIterator.Increment();
                }

                if (myTimeIterator.Time > myRts.LastBar)
                    return false;

                if (
                    myTimeIterator.Time == myCurrentTime ||
                    myRts.Aggregation.IsInsideBar(myTimeIterator.Time, myCurrentTime))
                {
                    myTimeIterator.Increment();
                }

                myCurrentTime = myTimeIterator.Time;
            }
            else
                myCurrentTime = myInnerIterator.Time;

            AdjustCurrentTimeToFilter(1);

            return myCurrentTime <= myRts.LastBar;
        }

        /// <summary>
        /// Past the last arrived bar, it steps bar times and attaches an inner iterator once
        /// arrived data is reached. Otherwise it steps stored data. Virtual adapters still after
        /// FirstBar fall back to bar times. If nothing succeeds, the iterator becomes unpositioned
        /// at MinValue.
        /// </summary>
        public bool Decrement()
        {
            if (myRts.Series == null)
                return false;

            if (Value.IsUndefined(myCurrentTime))
            {
                myCurrentTime = DateTime.MinValue;
                return false;
            }

            AdjustCurrentTimeToFilter(-1);


            if (myCurrentTime > myRts.LastBarArrived)
            {
                bool retVal = DecrementVirtual(true);
                if (retVal && myInnerIterator == null && myRts.ContainsInArrivedBars(myCurrentTime))
                    myInnerIterator = myRts.GetAdjustedSmallerOrEqualIterator(myCurrentTime, false);

                return retVal;
            }

            bool rval = false;

            if (myInnerIterator != null)
                rval = DecrementFromData();

            if (!rval && myRts.IsVirtual && myCurrentTime > myRts.FirstBar)
            {
                myInnerIterator = null;
                return DecrementVirtual(false);
            }

            // details: TE1942
            if (!rval)
            {
                myCurrentTime = DateTime.MinValue;
                myInnerIterator = null;
            }

            return rval;

        }

        /// <summary>
        /// Steps back until a sample's time survives the backward filter unchanged, which skips
        /// filtered-out samples. Fails at the start of stored data, or when the sample lies before
        /// FirstBar outside FirstBar's bar.
        /// </summary>
        private bool DecrementFromData()
        {

            if (myInnerIterator == null || myInnerIterator.Time != myCurrentTime)
                myInnerIterator = myRts.GetAdjustedSmallerOrEqualIterator(myCurrentTime, false);

            bool rval;
            do
            {
                rval = myInnerIterator.Decrement();

                if (rval && Value.IsDefined(myInnerIterator.Time))
                {
                    myCurrentTime = myRts.ApplyFilters(myInnerIterator.Time, -1);
                }
                else
                    return false;
            }
            while (rval && (myCurrentTime != myInnerIterator.Time));

            // min virtual date case
            if (!rval || (myInnerIterator.Time < myRts.FirstBar && !myRts.Aggregation.IsInsideBar(myInnerIterator.Time, myRts.FirstBar)))
                return false;

            return true;
        }

        /// <summary>
        /// Steps the time iterator back when it still lies in the current bar. For future
        /// positions, reaching the last arrived bar switches to that bar's stored sample. A time
        /// before FirstBar unrelated to its bar ends the iteration. After filtering, the position
        /// is re-synced either to a stored sample, or to fresh time iterators until the filtered
        /// time stays put.
        /// </summary>
        private bool DecrementVirtual(bool future)
        {
            if (myTimeIterator == null)
                myTimeIterator = myRts.GetTimeIterator(myCurrentTime);

            if (myRts.Aggregation.IsInsideBar(myTimeIterator.Time, myCurrentTime))
            {
                myTimeIterator.Decrement();
            }

            myCurrentTime = myTimeIterator.Time;

            if (future)
            {
                if (myRts.Aggregation.IsInsideBar(myRts.LastBarArrived, myCurrentTime) ||
                    myTimeIterator.Time <= myRts.LastBarArrived)
                {
                    myInnerIterator = myRts.GetCurrentBarIterator(myTimeIterator.Time);
                    if (myInnerIterator.Time != DateTime.MinValue)
                    {
                        myCurrentTime = myInnerIterator.Time;
                        myTimeIterator = null;
                    }
                }
            }

            if (myCurrentTime < myRts.FirstBar &&
                !myRts.Aggregation.IsInsideBar(myRts.FirstBar, myCurrentTime) &&
                !myRts.Aggregation.IsInsideBar(myCurrentTime, myRts.FirstBar))
            {
                myCurrentTime = DateTime.MinValue;
                return false;
            }

            AdjustCurrentTimeToFilter(-1);

            if (myTimeIterator == null && (myInnerIterator == null || myInnerIterator.Time != myCurrentTime))
            {
                myInnerIterator = myRts.GetAdjustedSmallerOrEqualIterator(myCurrentTime, false);
                myCurrentTime = myInnerIterator.Time;
            }

            if (myTimeIterator != null)
            {
                if (myRts.Aggregation.TruncateDateTime(myTimeIterator.Time, myRts.WeeklyBarDay) !=
                    myRts.Aggregation.TruncateDateTime(myCurrentTime, myRts.WeeklyBarDay))
                {
                    myTimeIterator = myRts.GetTimeIterator(myCurrentTime);
                    while (myTimeIterator.Time != myCurrentTime)
                    {
                        myCurrentTime = myTimeIterator.Time;
                        AdjustCurrentTimeToFilter(-1);
                        myTimeIterator = myRts.GetTimeIterator(myCurrentTime);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// False when nothing has arrived; Increment uses a true result to keep moving through
        /// future bars before all data has arrived.
        /// </summary>
        private bool IsCompletelyInFuture
        {
            get
            {
                if (Value.IsDefined(myRts.LastBarArrived))
                {
                    if (myRts.RequestedStartTime > myRts.LastBarArrived)
                        return (!myRts.Aggregation.IsInsideBar(myRts.LastBarArrived, myRts.RequestedStartTime));
                    else
                        return false;
                }
                else
                    return false;
            }
        }

        public bool IsAtHead()
        {
            return (myCurrentTime == DateTime.MinValue || myCurrentTime == DateTime.MaxValue);
        }
        
        /// <summary>
        /// True only when an inner iterator stands on a real sample rather than a MinValue or
        /// MaxValue sentinel.
        /// </summary>
        public bool HasData()
        {
            return ((myInnerIterator != null) && (myInnerIterator.Time != DateTime.MinValue &&  myInnerIterator.Time != DateTime.MaxValue));
        }

        public DateTime Time
        {
            get { return myCurrentTime; }
        }

        /// <summary>
        /// Positions on bar times without a sample read as the field type's undefined value; the
        /// typed readers below return int.MinValue, long.MinValue and NaN instead.
        /// </summary>
        public object ReadField(TimeSeriesField field)
        {
            if (myInnerIterator != null && !myInnerIterator.IsAtHead())
                return myInnerIterator.ReadField(field);
            return Value.GetUndefinedFor(field.FieldType);
        }

        public int ReadIntField(TimeSeriesField field)
        {
            if (myInnerIterator != null && !myInnerIterator.IsAtHead())
                return myInnerIterator.ReadIntField(field);
            return int.MinValue;
        }

        public long ReadLongField(TimeSeriesField field)
        {
            if (myInnerIterator != null && !myInnerIterator.IsAtHead())
                return myInnerIterator.ReadLongField(field);
            return long.MinValue;
        }

        public double ReadDoubleField(TimeSeriesField field)
        {
            if (myInnerIterator != null && !myInnerIterator.IsAtHead())
                return myInnerIterator.ReadDoubleField(field);
            return double.NaN;
        }

        /// <summary>
        /// The copy goes back through the constructor from the current time, so it shares no
        /// cursors, and the constructor's filtering and clamping can move it.
        /// </summary>
        public TimeSeriesIterator MakeCopy()
        {
            return new RangedTimeSeriesIterator(myRts, myCurrentTime);
        }

        private RangedTimeSeriesAdapter myRts;
        /// <summary>
        /// Cursor over stored samples; field reads go through it.
        /// </summary>
        private TimeSeriesIterator myInnerIterator;
        /// <summary>
        /// Cursor over bar times where no stored sample exists; set to null when the position moves
        /// back onto stored data.
        /// </summary>
        private TimeIterator myTimeIterator;
        private DateTime myCurrentTime;
    }
}
