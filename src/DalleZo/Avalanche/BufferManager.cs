/*
 * Keeps loaded time-series data in memory, grouped by symbol and aggregation, and works out which
 * aggregation periods still have to be loaded for a request. BufferManager is one shared instance
 * that maps each SymbolAggregation to a TimeIndexedBuffer. That buffer maps the lower bound of
 * each period to a PeriodBuffer built from a series iterator. Add creates the per-key buffer on
 * first use and stores it only after a period was accepted, and Invalidate drops stored periods.
 * GetMissingPeriods picks a strategy from the TimeRangeSpec: either a plain start/end range, or a
 * bar count walked forwards or backwards from one end, counting bars that pass the filter until
 * enough are found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonUtility;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Utility;

namespace DalleZo.Avalanche
{
    /// <summary>
    /// Holds the periods of one symbol/aggregation pair, and wraps dictionary access in its
    /// mutating and reading methods in a lock on sync.
    /// </summary>
    public class TimeIndexedBuffer
    {
        /// <summary>
        /// Passed to every PeriodBuffer it builds; BufferManager's missing-period lookups create
        /// instances with null here and only read from them.
        /// </summary>
        private TimeSeriesField[] fields;
        private readonly int pageSize;
        private readonly AggregationTraits aggregationTraits;
        

        /// <summary>
        /// Keys are set only in AddPeriod, always to AggregationTraits.LowerBound of a reference
        /// time, so two reference times in the same period share one entry.
        /// </summary>
        private Dictionary<DateTime, PeriodBuffer> buffers;

        private object sync = new object();

        public TimeIndexedBuffer(TimeSeriesField[] fields, int pageSize, AggregationTraits traits)
        {
            this.fields = fields;
            this.pageSize = pageSize;
            this.aggregationTraits = traits;
            this.buffers = new Dictionary<DateTime, PeriodBuffer>();

            // MinValue in both endpoints marks an empty buffer, and recalculateEndpoints restores
            // this once the dictionary is emptied.
            StartTime = DateTime.MinValue;
            EndTime = DateTime.MinValue;
        }

        private DateTime StartTime { get; set; }
        private DateTime EndTime { get; set; }

        /// <summary>
        /// Stores a buffer for the period containing refTime under that period's lower bound. An
        /// iterator whose Time is MinValue has no data at or before the period end, so an
        /// EmptyPeriodBuffer is stored instead; the key still exists, so GetPeriods reports the
        /// period as loaded. isLive is inverted before it reaches PeriodBuffer.
        /// </summary>
        public void AddPeriod(DateTime refTime, TimeSeriesIterator iter, bool isLive)
        {
            var lowerBoundReferenceTime = aggregationTraits.LowerBound(refTime);
            var upperBoundReferenceTime = aggregationTraits.UpperBound(refTime);

            // CanAddPeriod(start, end) looks only at its first argument, so this check comes down
            // to whether the period's lower-bound key is already present.
            Param.Check(CanAddPeriod(lowerBoundReferenceTime, refTime));

            PeriodBuffer buffer;

            if (iter.Time != DateTime.MinValue)
                buffer = new PeriodBuffer(pageSize, aggregationTraits, fields, iter, !isLive);
            else
                buffer = new EmptyPeriodBuffer(refTime, aggregationTraits);

            // The write, the endpoint update and the check are all done under sync, so the locked
            // readers never see a half-finished update.
            lock (sync)
            {
                buffers[lowerBoundReferenceTime] = buffer;
                recalculateEndpoints();
                checkInvariants();
            }

        }

        /// <summary>
        /// Matches only when referenceTime equals a stored lower bound, and the ContainsKey test
        /// runs before the lock. If StartTime or EndTime equals the period's lower or upper bound,
        /// only this entry is removed. Otherwise every period is cleared.
        /// </summary>
        internal void InvalidatePeriod(DateTime referenceTime)
        {
            if (buffers.ContainsKey(referenceTime))
            {
                lock (sync)
                {
                    var buffer = buffers[referenceTime];
                    buffer.Invalidate();
                    if (StartTime == aggregationTraits.LowerBound(referenceTime) || EndTime == aggregationTraits.UpperBound(referenceTime))
                    {
                        buffers.Remove(referenceTime);
                        recalculateEndpoints();
                    }
                    else
                    {
                        // Clear locks sync again on the same thread; C# monitors are re-entrant,
                        // so this nested lock does not deadlock.
                        Clear();
                    }
                    checkInvariants();
                }
            }
        }

        /// <summary>
        /// Resets both endpoints to MinValue only once the dictionary is empty; while periods
        /// remain it leaves StartTime and EndTime unchanged.
        /// </summary>
        private void recalculateEndpoints()
        {
            if (buffers.Count == 0)
            {
                StartTime = DateTime.MinValue;
                EndTime = DateTime.MinValue;
                return;
            }
        }

        private void Clear()
        {
            lock (sync)
            {
                buffers.Clear();
                recalculateEndpoints();
            }
        }

        private void checkInvariants()
        {
        }

        /// <summary>
        /// Converts a reference time into its period bounds; the result is true unless that period
        /// is already stored.
        /// </summary>
        public bool CanAddPeriod(DateTime referenceTime)
        {
            return CanAddPeriod(aggregationTraits.LowerBound(referenceTime), aggregationTraits.UpperBound(referenceTime));
        }

        /// <summary>
        /// Returns false only when the period containing startTime is already stored; endTime is
        /// never examined.
        /// </summary>
        public bool CanAddPeriod(DateTime startTime, DateTime endTime)
        {
            lock (sync)
            {
                if (buffers.ContainsKey(aggregationTraits.LowerBound(startTime)))
                    return false;
                   
                if (StartTime == DateTime.MinValue)
                    return true;

                
                return true;
            }
        }

        public List<DateTime> GetPeriods()
        {
            lock (sync)
            {
                // ToList builds a new sorted list, so callers can enumerate it outside the lock;
                // getMissingPeriodsPeriod subtracts it from the expected period times.
                return buffers.Keys.OrderBy(d => d).ToList();
            }

        }

        /// <summary>
        /// The result follows dictionary enumeration order, which is unspecified, so callers get
        /// the buffers unsorted.
        /// </summary>
        internal List<PeriodBuffer> GetBuffersForRange(TimeRangeSpec timeRange, TimeFilter timeFilter)
        {
            List<PeriodBuffer> list = new List<PeriodBuffer>();
            
            lock (sync)
            {
                foreach (var v in buffers.Keys)
                {
                    // Only the period key, which is its lower bound, is tested against the range.
                    // The period containing CalculatedStartTime is returned as well, since it
                    // overlaps the range. The filter is not applied here.
                    if (Is.Between(v, aggregationTraits.LowerBound(timeRange.CalculatedStartTime), timeRange.CalculatedEndTime))
                    {
                        list.Add(buffers[v]);
                    }
                }
            }

           

            return list;
        }

        /// <summary>
        /// Returns null when the period has not been loaded. The backward and forward bar-count
        /// walks rely on that null to fall back to counting candidate bar times.
        /// </summary>
        internal PeriodBuffer GetBufferForTime(DateTime value)
        {
            var aggregatedTime = aggregationTraits.LowerBound(value);
            lock (sync)
            {
                if (buffers.ContainsKey(aggregatedTime))
                    return buffers[aggregatedTime];
            }

            return null;
        }
    }

    
    /// <summary>
    /// As a struct key, its default equality and hash code combine both fields, each compared
    /// through its own Equals.
    /// </summary>
    public struct SymbolAggregation
    {
        public string SymbolName;
        public Aggregation Aggregation ;

        public SymbolAggregation(string symbolName, Aggregation aggregation)
        {
            SymbolName = symbolName;
            Aggregation = aggregation;
        }
    }


    public class BufferManager
    {
        private static BufferManager instance = null;

        Dictionary<SymbolAggregation, TimeIndexedBuffer> buffers = new Dictionary<SymbolAggregation, TimeIndexedBuffer>();
       
        /// <summary>
        /// Double-checked creation: the outer null test avoids taking instanceLock once the
        /// instance exists. The inner test stops two threads that both saw null from each creating
        /// an instance.
        /// </summary>
        public static BufferManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (instanceLock)
                    {
                        if (instance == null)
                        {
                            instance = new BufferManager();
                        }
                    }
                }

                return instance;
            }

        }

        private BufferManager()
        {
        }

        /// <summary>
        /// Static field initializers run before the first static member access, so this lock object
        /// exists by the time Instance first needs it.
        /// </summary>
        private static object instanceLock = new object();
       
        /// <summary>
        /// Loads the period of series containing referenceTime and returns false without changes
        /// when that period is already present. A new TimeIndexedBuffer takes its field list from
        /// this first series. It is put into buffers only after a period was accepted, so a
        /// rejected call leaves no empty entry.
        /// </summary>
        public bool Add(string symbolName, Aggregation aggregation, DateTime referenceTime, TimeSeries series)
        {
            TimeIndexedBuffer buffer;
            AggregationTraits traits = AggregationTraitsUtils.CreateTraits(aggregation);
            SymbolAggregation key = new SymbolAggregation(symbolName, aggregation);

           
            
            if (buffers.ContainsKey(key))
                buffer = buffers[key];
            else
                buffer = new TimeIndexedBuffer(series.Fields, traits.GetDefaultPageSize(), traits);

            if (!buffer.CanAddPeriod(referenceTime))
                return false;

            // Positioned at the last sample at or before the period's upper bound; AddPeriod turns
            // a MinValue Time on this iterator into an EmptyPeriodBuffer.
            TimeSeriesIterator iterator = series.GetSmallerOrEqualIterator(traits.UpperBound(referenceTime));
           

            if (buffer.CanAddPeriod(referenceTime))
            {
                // isLive is false here, so PeriodBuffer receives true as its last argument.
                buffer.AddPeriod(referenceTime, iterator, false);
                buffers[key] = buffer;
                return true;
            }

            return false;
        }


        /// <summary>
        /// Does nothing for an unknown key. referenceTime is passed on unchanged, so it invalidates
        /// a period only if it equals that period's lower bound.
        /// </summary>
        internal void Invalidate(string symbolName, Aggregation aggregation, DateTime referenceTime)
        {
            SymbolAggregation key = new SymbolAggregation(symbolName, aggregation);

            if (buffers.ContainsKey(key))
            {
                var buffer = buffers[key];
                buffer.InvalidatePeriod(referenceTime);
            }

        }

        /// <summary>
        /// With a bar count but neither CalculatedStartTime nor CalculatedEndTime set, nothing is
        /// reported missing.
        /// </summary>
        public List<DateTime> GetMissingPeriods(string symbolName, Aggregation aggregation, TimeRangeSpec timeRangeSpec, TimeFilter filter)
        {
            if (timeRangeSpec.BarCount == 0)
            {
                return getMissingPeriodsPeriod(symbolName, aggregation, timeRangeSpec);
            }
            else if (timeRangeSpec.CalculatedStartTime != DateTime.MinValue)
            {
                return getMissingPeriodsForwards(symbolName, aggregation, timeRangeSpec, filter);
            }
            else if (timeRangeSpec.CalculatedEndTime != DateTime.MinValue)
            {
                return getMissingPeriodsBackwards(symbolName, aggregation, timeRangeSpec, filter);
            }
            else
            {
                return new List<DateTime>();
            }
           
        }

        /// <summary>
        /// Walks back period by period from CalculatedEndTime and adds every visited time to the
        /// result, loaded or not. The loop runs while the total is at most BarCount, so it stops
        /// only once the total exceeds it. Example: BarCount 5 with 3 bars per period gives 3, then
        /// 6, so two times are returned, newest first. The first entry is CalculatedEndTime itself,
        /// not a period bound.
        /// </summary>
        private List<DateTime> getMissingPeriodsBackwards(string symbolName, Aggregation aggregation, TimeRangeSpec timeRangeSpec, TimeFilter filter)
        {

            AggregationTraits traits = AggregationTraitsUtils.CreateTraits(aggregation);
            var startTime = timeRangeSpec.CalculatedEndTime;

            SymbolAggregation key = new SymbolAggregation(symbolName, aggregation);
            TimeIndexedBuffer buffer = null;
            if (buffers.ContainsKey(key))
            {
                buffer = buffers[key];
            }
            else
            {
                // This throwaway buffer is never stored; GetBufferForTime on it returns null for
                // every time, so every period is counted by stepping through bar times.
                buffer = new TimeIndexedBuffer(null,traits.GetDefaultPageSize(), traits);
            }

            var currentBufferTime = startTime;
            int countBars = 0;

            List<DateTime> results = new List<DateTime>();

            do
            {
                results.Add(currentBufferTime);
                var currentBuffer = buffer.GetBufferForTime(currentBufferTime);
                if (currentBuffer != null)
                {
                    countBars += countBarsInBuffer(currentBuffer, timeRangeSpec, filter, aggregation, traits);
                }
                else
                {
                    countBars += countBarsBackwards(currentBufferTime, timeRangeSpec, filter, aggregation, traits);
                }

                // Steps to the upper bound one period back as computed by the traits.
                currentBufferTime = traits.NextUpperBound(currentBufferTime, -1);
            }
            while (countBars <= timeRangeSpec.BarCount);

            return results;
            

        }

        /// <summary>
        /// Counts filter-passing bar times, stepping back one bar from the earlier of
        /// currentBufferTime and CalculatedEndTime down to the period's lower bound, inclusive.
        /// </summary>
        private int countBarsBackwards(DateTime currentBufferTime, TimeRangeSpec timeRangeSpec, TimeFilter filter, Aggregation aggregation, AggregationTraits traits)
        {
            var currentBufferLowerBound = traits.LowerBound(currentBufferTime);
            var startTime = DateTimeUtils.Min(currentBufferTime, timeRangeSpec.CalculatedEndTime);

            int count = 0;
            for (var t = startTime; t >= currentBufferLowerBound; t = aggregation.IncrementDateTime(t, -1))
            {
                if (traits.IsValidDateTimeForFilter(t, filter, aggregation.AggregationType == AggregationType.Intraday))
                    count++;
            }

            return count;
            
        }

        /// <summary>
        /// Starts at the time the traits give for the first bar at CalculatedStartTime and visits
        /// periods forwards until the count reaches BarCount. Example: BarCount 5 with 3 bars per
        /// period gives 3, then 6, so two periods are visited. Finally, if the lower bound of the
        /// last bar time in the last visited period is a different period, that lower bound is
        /// appended too.
        /// </summary>
        private List<DateTime> getMissingPeriodsForwards(string symbolName, Aggregation aggregation, TimeRangeSpec timeRangeSpec, TimeFilter filter)
        {
            AggregationTraits traits = AggregationTraitsUtils.CreateTraits(aggregation);
            var startTime = timeRangeSpec.CalculatedStartTime;

            SymbolAggregation key = new SymbolAggregation(symbolName, aggregation);
            TimeIndexedBuffer buffer = null;
            if (buffers.ContainsKey(key))
            {
                buffer = buffers[key];
            }
            else
            {
                buffer = new TimeIndexedBuffer(null,traits.GetDefaultPageSize(), traits);
            }

            var currentBufferTime = traits.FirstTimeForBar(startTime, aggregation);
            int countBars = 0;

            List<DateTime> results = new List<DateTime>();
            

            do
            {
                results.Add(currentBufferTime);
                var currentBuffer = buffer.GetBufferForTime(currentBufferTime);
                if (currentBuffer != null)
                {
                    countBars += countBarsInBuffer(currentBuffer, timeRangeSpec, filter, aggregation, traits);
                }
                else
                {
                    countBars += countBarsForwards(currentBufferTime, timeRangeSpec, filter, aggregation, traits);
                }

                // Advancing only while more bars are needed leaves currentBufferTime on the last
                // visited period, which the check after the loop depends on.
                if (countBars < timeRangeSpec.BarCount)
                    currentBufferTime = traits.NextLowerBound(currentBufferTime, 1);
            }
            while (countBars < timeRangeSpec.BarCount);

            var nextLowerBound = traits.LowerBound(traits.LastTimeForBar(currentBufferTime, aggregation));
            if (nextLowerBound != currentBufferTime)
                results.Add(nextLowerBound);
        

            return results;
        }

        /// <summary>
        /// Counts filter-passing bar times from the later of CalculatedStartTime and
        /// currentBufferTime up to the period's upper bound, inclusive; CalculatedEndTime does not
        /// limit this count.
        /// </summary>
        private int countBarsForwards(DateTime currentBufferTime, TimeRangeSpec timeRangeSpec, TimeFilter filter, Aggregation aggregation, AggregationTraits traits)
        {
            var startTime = DateTimeUtils.Max(timeRangeSpec.CalculatedStartTime, currentBufferTime);
            var endTime = traits.UpperBound(currentBufferTime);


            int count = 0;
            for (var t = startTime; t <= endTime; t = aggregation.IncrementDateTime(t, 1))
            {
                if (traits.IsValidDateTimeForFilter(t, filter, aggregation.AggregationType == AggregationType.Intraday))
                    count++;
            }

            return count;
        }

        /// <summary>
        /// Counts filter-passing bar times across the spec's whole start-to-end span;
        /// currentBufferTime does not affect the result.
        /// </summary>
        private int countBarsForPeriod(DateTime currentBufferTime, TimeRangeSpec timeRangeSpec, TimeFilter filter, Aggregation aggregation, AggregationTraits traits)
        {

   
            var startTime = timeRangeSpec.CalculatedStartTime;
            var endTime = timeRangeSpec.CalculatedEndTime;


            int count = 0;
            for (var t = startTime; t <= endTime; t = aggregation.IncrementDateTime(t, 1))
            {
                if (traits.IsValidDateTimeForFilter(t, filter, aggregation.AggregationType == AggregationType.Intraday))
                    count++;
            }

            return count;
        }

        /// <summary>
        /// Counts over the overlap of the buffer's own StartTime to EndTime with the requested
        /// span; if they do not overlap, the start is after the end and the count is 0.
        /// </summary>
        private int countBarsInBuffer(PeriodBuffer buffer, TimeRangeSpec timeRangeSpec, TimeFilter filter, Aggregation aggregation, AggregationTraits traits)
        {
            var bufferStartTime = DateTimeUtils.Max(buffer.StartTime, timeRangeSpec.CalculatedStartTime);
            var bufferEndTime = DateTimeUtils.Min(buffer.EndTime, timeRangeSpec.CalculatedEndTime);

            int count = 0;
            for (var t = bufferStartTime; t <= bufferEndTime; t = aggregation.IncrementDateTime(t, 1))
            {
                if (traits.IsValidDateTimeForFilter(t, filter, aggregation.AggregationType == AggregationType.Intraday))
                    count++;
            }

            return count;
        }


        // For a given startTime and endTime, what periods do we not have
        private List<DateTime> getMissingPeriodsPeriod(string symbolName, Aggregation aggregation, TimeRangeSpec timeRangeSpec)
        {
            AggregationTraits traits = AggregationTraitsUtils.CreateTraits(aggregation);
            // Both ends are reduced to lower bounds so they compare directly with dictionary keys;
            // the checks below reject results equal to MinValue or MaxValue.
            var endTime = traits.LowerBound(timeRangeSpec.CalculatedEndTime);
            var startTime = traits.LowerBound(timeRangeSpec.CalculatedStartTime);

            Param.Check(endTime != DateTime.MinValue && endTime != DateTime.MaxValue);
            Param.Check(startTime != DateTime.MinValue && startTime != DateTime.MaxValue);

            

            var expectedPeriods = traits.GetTimesBetween(startTime, endTime).ToList();

            SymbolAggregation key = new SymbolAggregation(symbolName, aggregation);

            if (buffers.ContainsKey(key))
            {
                var buffer = buffers[key];
                var loadedPeriods = buffer.GetPeriods();
                // Except is a set difference, so duplicate expected times are also reduced to one.
                return expectedPeriods.Except(loadedPeriods).ToList();
            }

            return expectedPeriods;
        }

        public Dictionary<SymbolAggregation, List<DateTime>> GetCurrentDataDescription()
        {
            // Each list is a new sorted copy of the loaded period keys for its symbol and
            // aggregation.
            return buffers.ToDictionary(pair => pair.Key, pair => pair.Value.GetPeriods());
        }

        /// <summary>
        /// Only drops the dictionary entries; unlike InvalidatePeriod, it calls Invalidate on no
        /// PeriodBuffer.
        /// </summary>
        public void Clear()
        {
            this.buffers.Clear();
        }

        /// <summary>
        /// Returns an empty list for an unknown key; otherwise the stored periods whose key lies in
        /// the range, unsorted.
        /// </summary>
        internal List<PeriodBuffer> GetBuffers(string symbolName, Aggregation aggregation, TimeRangeSpec timeRange, TimeFilter timeFilter)
        {
            SymbolAggregation key = new SymbolAggregation(symbolName, aggregation);
            if (!buffers.ContainsKey(key))
                return new List<PeriodBuffer>();

            var buffer = buffers[key];
            var results = buffer.GetBuffersForRange(timeRange, timeFilter);
            return results;
        }
    }
}
