/*
 * Presents a time window of a TimeSeries and tracks when data for that window has arrived. For
 * strong views the constructor takes a reference on the source, which dispose releases. The
 * constructor also clamps the window end to now and subscribes to the source's status and
 * bars-changed events. Dispose clears source, which makes both handlers ignore later events. As
 * bars arrive, source_BarsInRangeChanged walks back from LastTime to find the earliest bar seen.
 * It sets DataReady once FirstTime is reached or the source reports it is exhausted, then forwards
 * the change to the view's own subscribers.
 */
using CommonUtility;
using DalleZo.Utility;
using System;
using System.Collections.Generic;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
    public class TimeSeriesView : RefCountedImpl
    {
        /// <summary>
        /// Decides whether this view holds a reference on the source; dispose reads it to release
        /// only what the constructor took.
        /// </summary>
        private TimeSeriesView.ObservationType observationType;
        TimeSeries source;

        public enum ObservationType
        {
            Strong = 0,
            Weak = 1,
        }

        public TimeSeriesView(TimeSeries source)
            : this(source, DateTime.MinValue, DateTime.Now, ObservationType.Strong)
        { }

        public TimeSeriesView(TimeSeries source, ObservationType observationType)
            : this(source, DateTime.MinValue, DateTime.Now, observationType)
        { }
        bool dataReady;
        public TimeSeriesView(TimeSeries source, DateTime firstTime, DateTime lastTime, ObservationType observationType)
        {
            this.observationType = observationType;
            this.source = source;
            if (observationType == ObservationType.Strong)
            {
                // strong observation must be incremented. otherwise ref count is not required 
                source.IncrementRefCount();
            }

            this.source.StatusChangedEvent += source_StatusChangedEvent;

            FirstTime = firstTime;
            // The window never extends past the moment of construction, even if a later lastTime
            // is passed.
            this.LastTime = DateTimeUtils.Min(DateTime.Now, lastTime);
            dataReady = false;
            this.source.BarsInRangeChanged += new BarsInRangeChanged(source_BarsInRangeChanged);

            // Starts at now and is lowered to the earliest bar time seen in
            // source_BarsInRangeChanged.
            FirstReadyTime = DateTime.Now;
        }

        protected override void dispose()
        {
            if (observationType == ObservationType.Strong)
            {
                source.DecrementRefCount();
            }
            this.source = null;
        }

        public TimeSeries Source
        {
            get
            {
                return this.source;
            }
        }

        public event BarsInRangeChanged BarsInRangeChanged;

        public DateTime FirstTime { get; private set; }

        public DateTime LastTime { get; private set; }

        public DateTime FirstReadyTime { get; private set; }

        public delegate void ReadyChangedEvent(TimeSeriesView source);

        public event ReadyChangedEvent OnReadyChanged;
        public bool DataReady
        {
            get
            {
                return this.dataReady;
            }
            // Raises OnReadyChanged on every set, even when the value does not change, so
            // listeners can be told more than once.
            private set
            {
                dataReady = value;
                if (OnReadyChanged != null)
                {
                    OnReadyChanged(this);
                }
            }
        }

        /// <summary>
        /// Walks backward from the last bar at or before LastTime and inserts at the front, so the
        /// list comes out in ascending time order.
        /// </summary>
        public List<T> GetData<T>(TimeSeriesField field)
        {
            List<T> data = new List<T>();

            var TSIter = source.GetSmallerOrEqualIterator(LastTime);
            while (!TSIter.IsAtHead())
            {
                data.Insert(0, (T)TSIter.ReadField(field));

                // Stops after adding the first bar at or before FirstTime, so that boundary bar is
                // included, or when the iterator cannot move back.
                if (TSIter.Time <= FirstTime || !TSIter.Decrement())
                {
                    break;
                }
            }

            return data;
        }

        /// <summary>
        /// Widens the window to cover date, for example a date before FirstTime becomes the new
        /// FirstTime, then touches the data for the new bounds.
        /// </summary>
        public void Include(DateTime date)
        {
            if (date >= FirstTime && date <= LastTime)
            {
                return;
            }
            FirstTime = DateTimeUtils.Min(FirstTime, date);
            LastTime = DateTimeUtils.Max(LastTime, date);

            TouchData();
        }

        void source_StatusChangedEvent(StatusSource source)
        {
            if (this.source == null)
            {
                return;
            }

            // A successful status from an exhausted source means no more data will arrive, so the
            // view is marked ready instead of touching the data again.
            if (source.StatusCode == StatusCode.Ok && this.source.GetDataInfo().IsExhausted)
            {
                this.DataReady = true;
                return;
            }

            TouchData();
        }

        void TouchData()
        {
            // Only the calls on the source matter here; both iterators are discarded.
            var oIter = source.GetSmallerOrEqualIterator(LastTime);
            oIter = source.GetSmallerOrEqualIterator(FirstTime);
        }

        /// <summary>
        /// Number of bars counted from LastTime back toward FirstTime; recounted only when a change
        /// starts before FirstReadyTime.
        /// </summary>
        int dataCount;

        public int DataCount
        {
            get
            {
                return dataCount;
            }
        }

        void source_BarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField)
        {
            if (source != this.source)
            {
                return;
            }
            try
            {
                // A change at a single time is forwarded without recounting or touching readiness.
                if (from == to)
                {
                    RaiseBarsInRangeChanged(source, from, to, changedField);
                    return;
                }
                TimeSeriesDataInfo info = source.GetDataInfo();

                var timeSeriesIterator = source.GetSmallerOrEqualIterator(LastTime);
                // Only a change older than the earliest bar seen so far can move FirstReadyTime or
                // the count, so newer changes skip the walk.
                if (from < this.FirstReadyTime)
                {
                    dataCount = 0;
                    while (!timeSeriesIterator.IsAtHead())
                    {
                        // DateTime.MinValue is not a real bar time, so it never becomes
                        // FirstReadyTime.
                        if (this.FirstReadyTime > timeSeriesIterator.Time && timeSeriesIterator.Time != DateTime.MinValue)
                        {
                            this.FirstReadyTime = timeSeriesIterator.Time;
                        }
                        ++dataCount;
                        // Reaching FirstTime means the whole window is covered, so the view
                        // becomes ready and the change is forwarded at once.
                        if (timeSeriesIterator.Time <= this.FirstTime)
                        {
                            CommonUtility.Logger.Log.Info("Reached first specified time (at {0}) after {1} iterations", new object[] { this.FirstReadyTime, dataCount });
                            this.DataReady = true;
                            RaiseBarsInRangeChanged(source, from, to, changedField);
                            return;
                        }
                        timeSeriesIterator.Decrement();
                    }
                }
                // If the walk ran out before FirstTime, the view is ready only when the source has
                // no more data; otherwise the data is touched again.
                if (source.GetDataInfo().IsExhausted)
                {
                    if (!this.DataReady)
                    {
                        CommonUtility.Logger.Log.Info("Source exhausted at {0} with {1} data items", new object[] { this.FirstReadyTime, dataCount });
                    }
                    this.DataReady = true;
                }
                else
                {
                    TouchData();
                }

            }
            catch (Exception)
            {
            }



            // Exceptions above are swallowed, so subscribers still receive every change.
            RaiseBarsInRangeChanged(source, from, to, changedField);
        }

        void RaiseBarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField)
        {
            if (BarsInRangeChanged != null)
            {
                BarsInRangeChanged(source, from, to, changedField);
            }
        }

        /// <summary>
        /// Returns the field only when a bar sits exactly at dateTime, otherwise default(T).
        /// </summary>
        public T GetData<T>(DateTime dateTime, TimeSeriesField changedField)
        {
            var TSIter = source.GetSmallerOrEqualIterator(dateTime);
            if (TSIter.Time == dateTime)
            {
                return (T)TSIter.ReadField(changedField);
            }
            return default(T);
        }

        /// <summary>
        /// Returns one slot per time step from the step at or before start to the step at or before
        /// end, with default(T) where no bar is filled in.
        /// </summary>
        public T[] GetData<T>(DateTime start, DateTime end, TimeSeriesField changedField)
        {
            Param.Check(end >= start);
            Param.Check(start != DateTime.MinValue);
            Param.Check(start != DateTime.MaxValue);
            Param.Check(end != DateTime.MinValue);
            Param.Check(end != DateTime.MaxValue);

            var singleIterator = source.GetSmallerOrEqualTimeIterator(start);
            var dualIterator = source.GetSmallerOrEqualTimeIterator(end);

            // The range snaps down to existing time steps, so the result can begin before start.
            DateTime trueStartTime = singleIterator.Time;
            DateTime trueEndTime = dualIterator.Time;
            var timeIterator = source.GetSmallerOrEqualTimeIterator(trueStartTime);

            // Counts time steps up to the first one past trueEndTime, so length is the number of
            // steps in the range; timeIterator is then moved back to the last step in the range.
            int length = 0;
            // Counts the steps up to the first one past trueEndTime, then moves the step iterator
            // back to the last step in the range.
            while (timeIterator.Time <= trueEndTime) 
            {
                timeIterator.Increment();
                length++;
            }
            timeIterator.Decrement();

            var arr = new T[length];
            int i = length - 1;

            // Steps later than the last stored bar at or before trueEndTime get default(T),
            // filling the array from its end.
            var TSIter = source.GetSmallerOrEqualIterator(trueEndTime);
            while (TSIter.Time < timeIterator.Time && !TSIter.IsAtHead()) 
            {
                timeIterator.Decrement();
                arr[i] = default(T);
                i--;
            }

            if (i < 0)
            {
                i = 0;
            }

            // Copies bars backward, moving the step iterator and the array index in lockstep with
            // the bar iterator.
            while (TSIter.Time >= trueStartTime) 
            {
                if (TSIter.IsAtHead())
                {
                    break;
                }
                arr[i] = (T)TSIter.ReadField(changedField);
                TSIter.Decrement();

                timeIterator.Decrement();
                i--;
            }

            // Steps before the earliest copied bar, down to trueStartTime, are filled with
            // default(T).
            while (timeIterator.Time >= trueStartTime) 
            {
                arr[i] = default(T);
                timeIterator.Decrement();
                i--;
            }
            return arr;
        }
    }
}
