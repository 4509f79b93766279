/*
 * Wraps an inner time series and presents its bars with gaps filled forward, backward or by
 * time-weighted linear interpolation, depending on the fill option. When filling is on, bar
 * queries build a chronological cache by reading the inner series from its last bar back to its
 * head, fill the undefined values, and return iterators over snapshots of that cache. With no fill
 * option, or when the cache is empty, these queries defer to the inner series. The proxy observes
 * the inner series: whole-range, field and timeline changes clear the cache, a change at the
 * newest time patches the tail, and other range changes reread and refill a slice. After a patch,
 * its own observers receive a range widened to cover where fills may have spread. Most other
 * members forward to the inner series, and Clone and Dispose share one reference count that
 * decides when the inner series is detached and disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonUtility;
using com.dallezo.jmaf.tuple;
using com.dallezo.util;
using com.dallezo.jmafkit.marketcenter;
using com.dallezo.jmafkit.marketcenter.defaultseriesiterator;

namespace com.dallezo.jmaf.charts
{
    public class FillingTimeSeriesProxy : TimeSeries, StatusSource, Schedule, IDisposable, TimeSeriesObserver
    {
        /// <summary>
        /// Inner series that every forwarding member reads; the final Dispose sets it to null.
        /// </summary>
        private TimeSeries myTimeSeries;
        private readonly EFillOption myFillOption;
        /// <summary>
        /// Observers of the proxy itself; every notification they get names the proxy as its
        /// source, not the inner series.
        /// </summary>
        private readonly FastVector myObservers = new FastVector();
        /// <summary>
        /// Starts at 1 for the creator; each Clone adds one and each Dispose takes one away.
        /// </summary>
        private int myReferenceCount = 1;
        /// <summary>
        /// Filled bars in ascending time order, and empty until built; an empty list makes bar
        /// queries fall back to the inner series. FindIndexSmallerOrEqual's binary search depends
        /// on this order, and a rebuild replaces the list with ApplyFill's result.
        /// </summary>
        private List<GenericBarData> myBars = new List<GenericBarData>();

        public FillingTimeSeriesProxy(TimeSeries underlying, EFillOption fillOption)
        {
            myTimeSeries = underlying ?? throw new ArgumentNullException("underlying");
            myFillOption = fillOption;
            // Registering as an observer lets the cache be cleared or patched when the inner data
            // changes; Dispose removes this registration.
            myTimeSeries.AddObserver(this);
        }

        /// <summary>
        /// Field metadata and most status members below pass straight through to the inner series
        /// and ignore the cache.
        /// </summary>
        public TimeSeriesField[] TimeSeriesFields => myTimeSeries.TimeSeriesFields;
        public TimeSeriesField[] SpecialTimeSeriesFields => myTimeSeries.SpecialTimeSeriesFields;
        public TimeSeriesField DefaultField => myTimeSeries.DefaultField;
        public TimeSeriesField TimeSeriesReferenceField => myTimeSeries.TimeSeriesReferenceField;
        public TimeSeriesField[] AllTimeSeriesReferenceFields => myTimeSeries.AllTimeSeriesReferenceFields;
        public TimeSeriesField[][] PossibleFieldCombinations => myTimeSeries.PossibleFieldCombinations;
        /// <summary>
        /// The cache is built on demand; with no fill option or no cached bars the underlying
        /// series' iterator is returned.
        /// </summary>
        public TimeSeriesIterator LastBarIterator
        {
            get
            {
                if (myFillOption == EFillOption.None)
                    return myTimeSeries.LastBarIterator;
                EnsureBarsPopulated();
                if (myBars.Count == 0)
                    return myTimeSeries.LastBarIterator;
                // Because the cache is chronological, the last index is the newest bar.
                return new FillingTimeSeriesIterator(this, myBars, myBars.Count - 1);
            }
        }
        /// <summary>
        /// Starts at head (position -1) over the cache as it stands now. Unlike LastBarIterator it
        /// does not build the cache, so an unbuilt cache yields an iterator with no bars.
        /// </summary>
        public TimeSeriesIterator Head => new FillingTimeSeriesIterator(this, myBars, -1);
        public bool DataSourceExhausted => myTimeSeries.DataSourceExhausted;
        public bool IsTradingClosed => myTimeSeries.IsTradingClosed;
        /// <summary>
        /// Reports the filled count once the cache is built; before that, or when the build found
        /// no bars, it reports the inner count.
        /// </summary>
        public int BarCount => myBars.Count > 0 ? myBars.Count : myTimeSeries.BarCount;
        public bool Complete => myTimeSeries.Complete;
        public bool Restricting => myTimeSeries.Restricting;
        public bool MultiTickAspect => myTimeSeries.MultiTickAspect;
        public int Status => myTimeSeries.Status;
        public StatusDescription StatusDescription => myTimeSeries.StatusDescription;
        public TimeIterator LastTimeIterator => myTimeSeries.LastTimeIterator;
        public Aggregation Aggregation => myTimeSeries.Aggregation;
        public int IntradayMinutesAggregation => myTimeSeries.IntradayMinutesAggregation;
        public com.dallezo.jmaf.charts.util.CanonicalSession[] Sessions => myTimeSeries.Sessions;
        public object Identity => myTimeSeries.Identity;
        public DateTime LastTime => myTimeSeries.LastTime;
        public DateTime FirstTime => myTimeSeries.FirstTime;

        /// <summary>
        /// Gives the nested iterator access to the inner series.
        /// </summary>
        internal TimeSeries InnerSeries => myTimeSeries;

        public void AddObserver(TimeSeriesObserver o)
        {
            CommonUtility.Param.Check(o != null);
            myObservers.AddElement(o);
        }

        public void RemoveObserver(TimeSeriesObserver o)
        {
            CommonUtility.Param.Check(o != null);
            myObservers.RemoveElement(o);
        }

        /// <summary>
        /// Status listeners are registered on the inner series directly and are not kept by the
        /// proxy.
        /// </summary>
        public void AddStatusListener(StatusListener statusListener) => myTimeSeries.AddStatusListener(statusListener);
        public void RemoveStatusListener(StatusListener statusListener) => myTimeSeries.RemoveStatusListener(statusListener);

        public bool AreAggregationsCompatible() => myTimeSeries.AreAggregationsCompatible();

        public object Clone()
        {
            // Returns this same instance, not a copy. Because of the increment, each clone needs
            // its own Dispose before the inner series is released.
            myReferenceCount++;
            return this;
        }

        /// <summary>
        /// True for the proxy itself, its direct inner series, or anything the inner series depends
        /// on, so dependency checks see through the proxy.
        /// </summary>
        public bool DependsOn(TimeSeries ts) =>
            ReferenceEquals(this, ts) || ReferenceEquals(myTimeSeries, ts) || myTimeSeries.DependsOn(ts);

        public void Dispose()
        {
            // Only the Dispose that brings the count to zero or below detaches and disposes the
            // inner series. For example, after one Clone the first Dispose leaves the count at 1
            // and returns.
            myReferenceCount--;
            if (myReferenceCount > 0)
                return;
            // Later Dispose calls find the inner series null, so they only lower the count
            // further.
            if (myTimeSeries != null)
            {
                // The observer is removed before the inner series is disposed, which stops further
                // callbacks into this proxy.
                myTimeSeries.RemoveObserver(this);
                myTimeSeries.Dispose();
                myTimeSeries = null;
            }
        }

        /// <summary>
        /// These time and record queries are answered by the inner series, not by the filled cache.
        /// </summary>
        public DateTime GetFirstTime(StretchPeriod stretchPeriod) => myTimeSeries.GetFirstTime(stretchPeriod);
        public DateTime GetLastTime(StretchPeriod stretchPeriod) => myTimeSeries.GetLastTime(stretchPeriod);
        public TimeIterator GetSmallerOrEqualTimeIterator(DateTime d) => myTimeSeries.GetSmallerOrEqualTimeIterator(d);
        public bool IsComplete(ICollection<TimeSeriesField> fields) => myTimeSeries.IsComplete(fields);
        public object ReadRecordField(ActiveField field) => myTimeSeries.ReadRecordField(field);

        public TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
        {
            // With no fill option the cache is never built, and the inner iterator is used
            // directly.
            if (myFillOption == EFillOption.None)
                return myTimeSeries.GetSmallerOrEqualIterator(d);
            EnsureBarsPopulated();
            if (myBars.Count == 0)
                return myTimeSeries.GetSmallerOrEqualIterator(d);
            // A date before the first cached bar gives -1, so the iterator starts at head; a date
            // after the last cached bar gives the newest bar.
            int index = FindIndexSmallerOrEqual(d);
            return new FillingTimeSeriesIterator(this, myBars, index);
        }

        public void OnBarsInRangeChanged(TimeSeries source, DateTime rangeFirst, DateTime rangeLast)
        {
            // While the inner series reports status 1, the change is neither applied to the cache
            // nor passed to observers.
            if (myTimeSeries.Status == 1)
                return;

            DateTime notifyFirst = rangeFirst;
            DateTime notifyLast = rangeLast;
            // Without a built cache there is nothing to patch, so the change is forwarded as
            // received and the cache is built later on demand.
            if (myBars.Count > 0 && myFillOption != EFillOption.None)
            {
                // A MinValue to MaxValue range means the whole series changed, so the cache is
                // dropped and rebuilt on next access. A single instant at or after the inner
                // LastTime counts as an update to the newest bar, and any other range rereads and
                // refills the affected slice. Both patch paths replace the notify bounds with a
                // widened range.
                if (rangeFirst == DateTime.MinValue && rangeLast == DateTime.MaxValue)
                    myBars.Clear();
                else if (rangeFirst == rangeLast && rangeFirst >= myTimeSeries.LastTime)
                    UpdateLastBar(rangeFirst, out notifyFirst, out notifyLast);
                else
                    UpdateHistoricRange(rangeFirst, rangeLast, out notifyFirst, out notifyLast);
            }
            // Observers receive the proxy as source together with the possibly widened range.
            for (int i = 0; i < myObservers.Size; i++)
                ((TimeSeriesObserver)myObservers.Get(i)).OnBarsInRangeChanged(this, notifyFirst, notifyLast);
        }

        public void OnFieldsChanged(TimeSeries source)
        {
            // Cached bars hold values only for the fields read when they were built, so any field
            // change drops them and the next access rebuilds them.
            myBars.Clear();
            for (int i = 0; i < myObservers.Size; i++)
                ((TimeSeriesObserver)myObservers.Get(i)).OnFieldsChanged(this);
        }

        private TimeSeriesField[] RequestedFields
        {
            get
            {
                TimeSeriesField[] fields;
                // The fields read into each bar depend on the inner Identity. McFlexTimeSeries
                // gives only the fields it reports as requested, MyEmptyTimeSeries gives none, and
                // CompositeTimeSeries gives the union of its inputs' fields chosen the same way.
                // Any other identity uses all of the inner series' fields.
                if (myTimeSeries.Identity is McTimeSeries)
                    fields = myTimeSeries.TimeSeriesFields;
                else if (myTimeSeries.Identity is McFlexTimeSeries fts)
                    fields = fts.TimeSeriesFields.Where(fld => fts.IsFieldRequested(fld.Name)).ToArray();
                else if (myTimeSeries.Identity is com.dallezo.jmaf.charts.util.MyEmptyTimeSeries)
                    fields = new TimeSeriesField[0];
                else if (myTimeSeries.Identity is CompositeTimeSeries ctsInner)
                {
                    // The set keeps a field shared by several inputs from appearing twice.
                    var fieldSet = new HashSet<TimeSeriesField>();
                    // Inputs whose identity is MyEmptyTimeSeries contribute no fields.
                    foreach (TimeSeries innerInput in ctsInner.Inputs)
                    {
                        if (innerInput.Identity is McTimeSeries)
                            fieldSet.UnionWith(innerInput.TimeSeriesFields);
                        else if (innerInput.Identity is McFlexTimeSeries cfts)
                            fieldSet.UnionWith(cfts.TimeSeriesFields.Where(fld => cfts.IsFieldRequested(fld.Name)));
                        else if (!(innerInput.Identity is com.dallezo.jmaf.charts.util.MyEmptyTimeSeries))
                            fieldSet.UnionWith(innerInput.TimeSeriesFields);
                    }
                    // The array follows the set's enumeration order, not the order of the inputs.
                    fields = fieldSet.ToArray();
                }
                else
                    fields = myTimeSeries.TimeSeriesFields;
                return fields;
            }
        }

        // Fields to fill: every requested field except volume / open-interest which should remain undefined between data points
        private TimeSeriesField[] FillableFields => RequestedFields
            .Where(fld => !fld.Name.Contains("Volume") && !fld.Name.Contains("OpenInterest"))
            .ToArray();

        /// <summary>
        /// Copies the iterator's current bar into a standalone GenericBarData stamped with its
        /// time. Each field is read with the typed reader matching its FieldClass, or with
        /// ReadField for any other class. Undefined values are stored as read, so the fill passes
        /// can find them with IsUndefined.
        /// </summary>
        private GenericBarData barFromIterator(TimeSeriesIterator it, TimeSeriesField[] fields)
        {
            GenericBarData bar = new GenericBarData(it.GetTime());
            foreach (TimeSeriesField fld in fields)
            {
                if (fld.FieldClass == typeof(double))
                    bar.SetValueFor(fld, it.ReadDoubleField(fld));
                else if (fld.FieldClass == typeof(int))
                    bar.SetValueFor(fld, it.ReadIntField(fld));
                else if (fld.FieldClass == typeof(long))
                    bar.SetValueFor(fld, it.ReadLongField(fld));
                else
                    bar.SetValueFor(fld, it.ReadField(fld));
            }
            return bar;
        }

        public void OnTimelineChanged(TimeSeries source, DateTime before, DateTime after)
        {
            // A timeline change can move bar times, so the whole cache is dropped and rebuilt on
            // next access.
            myBars.Clear();
            for (int i = 0; i < myObservers.Size; i++)
                ((TimeSeriesObserver)myObservers.Get(i)).OnTimelineChanged(this, before, after);
        }

        // ---------------------------------------------------------------------
        // Filling logic
        // ---------------------------------------------------------------------

        private void EnsureBarsPopulated()
        {
            // The cache is kept when it is nonempty and its size matches the inner BarCount; for a
            // CompositeTimeSeries identity, a cache at least as large also counts as current.
            // Otherwise it is rebuilt from scratch, so a cache of 100 bars against an inner count
            // of 101 causes a full reread.
            if (myBars.Count > 0 && (myBars.Count == myTimeSeries.BarCount ||
                (myTimeSeries.Identity is CompositeTimeSeries && myBars.Count >= myTimeSeries.BarCount))) return;
            myBars.Clear();
            List<GenericBarData> raw = new List<GenericBarData>();
            TimeSeriesIterator lastBarIt = myTimeSeries.LastBarIterator;
            TimeSeriesField[] rf = RequestedFields;
            // Walks from the newest bar back until the iterator reaches head, collecting raw bars
            // newest first.
            while (!lastBarIt.AtHead)
            {
                GenericBarData aBar = barFromIterator(lastBarIt, rf);
                raw.Add(aBar);
                lastBarIt.Decrement();
            }
            // Reversing puts the bars in ascending time order, which the fill passes and the
            // binary search expect.
            raw.Reverse();
            // When no bars were read the cache stays empty, so callers fall back to the inner
            // series.
            if (raw.Count == 0) return;
            myBars = ApplyFill(raw);
        }

        private List<GenericBarData> ApplyFill(List<GenericBarData> raw)
        {
            // Each fill mode fills the bars in place and returns the same list; any other option,
            // None included, returns the bars unchanged.
            switch (myFillOption)
            {
                case EFillOption.Forward: return ApplyForwardFill(raw);
                case EFillOption.Backward: return ApplyBackwardFill(raw);
                case EFillOption.Interpolate: return ApplyInterpolateFill(raw);
                default: return raw;
            }
        }

        /// <summary>
        /// Carries each fillable field's most recent defined value into later undefined slots, with
        /// each field handled on its own. Leading undefined values stay undefined because nothing
        /// precedes them: NaN, 5, NaN, 7 becomes NaN, 5, 5, 7.
        /// </summary>
        private List<GenericBarData> ApplyForwardFill(List<GenericBarData> raw)
        {
            if (raw.Count == 0) return raw;
            TimeSeriesField[] fields = FillableFields;
            var last = new Dictionary<TimeSeriesField, object>();
            foreach (GenericBarData bar in raw)
            {
                foreach (TimeSeriesField fld in fields)
                {
                    object val = bar.GetRawValueFor(fld);
                    if (IsUndefined(fld, val))
                    {
                        if (last.TryGetValue(fld, out object fillVal))
                            bar.SetValueFor(fld, fillVal);
                    }
                    else
                    {
                        // A defined value is left as it is and becomes the new carry value for its
                        // field.
                        last[fld] = val;
                    }
                }
            }
            return raw;
        }

        /// <summary>
        /// Mirrors forward fill by walking from newest to oldest, so each undefined slot takes the
        /// next later defined value and trailing undefined values stay: NaN, 5, NaN, 7 becomes 5,
        /// 5, 7, 7.
        /// </summary>
        private List<GenericBarData> ApplyBackwardFill(List<GenericBarData> raw)
        {
            if (raw.Count == 0) return raw;
            TimeSeriesField[] fields = FillableFields;
            var last = new Dictionary<TimeSeriesField, object>();
            for (int idx = raw.Count - 1; idx >= 0; idx--)
            {
                GenericBarData bar = raw[idx];
                foreach (TimeSeriesField fld in fields)
                {
                    object val = bar.GetRawValueFor(fld);
                    if (IsUndefined(fld, val))
                    {
                        if (last.TryGetValue(fld, out object fillVal))
                            bar.SetValueFor(fld, fillVal);
                    }
                    else
                    {
                        last[fld] = val;
                    }
                }
            }
            return raw;
        }

        /// <summary>
        /// Fills each fillable field on its own. Double, int and long fields use time-weighted
        /// interpolation, and fields of any other class are forward filled.
        /// </summary>
        private List<GenericBarData> ApplyInterpolateFill(List<GenericBarData> raw)
        {
            if (raw.Count == 0) return raw;
            TimeSeriesField[] fields = FillableFields;
            foreach (TimeSeriesField fld in fields)
            {
                if (fld.FieldClass == typeof(double))
                    InterpolateDoubleField(raw, fld);
                else if (fld.FieldClass == typeof(int))
                    InterpolateIntField(raw, fld);
                else if (fld.FieldClass == typeof(long))
                    InterpolateLongField(raw, fld);
                else
                {
                    // String / object: fall back to forward fill
                    object last = null;
                    foreach (GenericBarData bar in raw)
                    {
                        object val = bar.GetRawValueFor(fld);
                        if (IsUndefined(fld, val))
                        {
                            // A null carry value means no defined value has been seen yet, so
                            // leading gaps stay.
                            if (last != null) bar.SetValueFor(fld, last);
                        }
                        else
                        {
                            last = val;
                        }
                    }
                }
            }
            return raw;
        }

        /// <summary>
        /// Linear interpolation between surrounding defined values by time;
        /// after the last defined value, that value is carried forward.
        /// </summary>
        private static void InterpolateDoubleField(List<GenericBarData> bars, TimeSeriesField field)
        {
            int n = bars.Count;
            // -1 means no defined value has been seen yet; undefined bars before the first defined
            // one are left as they are.
            int lastDefined = -1;
            for (int i = 0; i < n; i++)
            {
                // Only NaN counts as undefined here, which matches IsUndefined for doubles.
                double val = bars[i].GetDoubleValueFor(field);
                if (!double.IsNaN(val))
                {
                    // A gap exists only when two defined values are more than one index apart. The
                    // bars between them get values weighted by their time position: 10 at tick 0
                    // and 20 at tick 3, with a gap bar at tick 1, gives frac 1/3 and about 13.33.
                    if (lastDefined >= 0 && (i - lastDefined) > 1)
                    {
                        // interpolate the gap
                        double left = bars[lastDefined].GetDoubleValueFor(field);
                        long leftTicks = bars[lastDefined].DateTime.Ticks;
                        long rightTicks = bars[i].DateTime.Ticks;
                        long dt = rightTicks - leftTicks;
                        for (int j = lastDefined + 1; j < i; j++)
                        {
                            // Equal endpoint times would divide by zero, so the midpoint is used
                            // instead.
                            double frac = dt == 0 ? 0.5 : (double)(bars[j].DateTime.Ticks - leftTicks) / dt;
                            bars[j].SetValueFor(field, left + frac * (val - left));
                        }
                    }
                    lastDefined = i;
                }
            }
            // trailing fill: carry the last defined value forward
            if (lastDefined >= 0)
            {
                double forwardFill = bars[lastDefined].GetDoubleValueFor(field);
                for (int i = lastDefined + 1; i < n; i++)
                    if (double.IsNaN(bars[i].GetDoubleValueFor(field)))
                        bars[i].SetValueFor(field, forwardFill);
            }
        }

        /// <summary>
        /// Integer counterpart of the double interpolation. Gaps between defined values are filled
        /// by time weight, trailing gaps take the last defined value, and leading gaps stay.
        /// </summary>
        private static void InterpolateIntField(List<GenericBarData> bars, TimeSeriesField field)
        {
            int n = bars.Count;
            int lastDefined = -1;
            for (int i = 0; i < n; i++)
            {
                object raw = bars[i].GetRawValueFor(field);
                // A value that is null, not an int, or int.MinValue counts as undefined here.
                if (raw is int iv && iv != int.MinValue)
                {
                    if (lastDefined >= 0 && (i - lastDefined) > 1)
                    {
                        int left = (int)bars[lastDefined].GetRawValueFor(field);
                        long leftTicks = bars[lastDefined].DateTime.Ticks;
                        long dt = bars[i].DateTime.Ticks - leftTicks;
                        for (int j = lastDefined + 1; j < i; j++)
                        {
                            long jTicks = bars[j].DateTime.Ticks;
                            // The arithmetic runs in long and the division truncates, so results
                            // lean toward the left value. With 10 at tick 0 and 13 at tick 4, tick
                            // 1 gets 10 (1*3/4 = 0) and tick 2 gets 11 (6/4 = 1).
                            long val = dt == 0 ? (left + iv) / 2 : (jTicks - leftTicks) * (iv - left) / dt + left;
                            bars[j].SetValueFor(field, (int)val);
                        }
                    }
                    lastDefined = i;
                }
            }
            if (lastDefined >= 0)
            {
                // Every undefined bar after the last defined int takes that int.
                int forwardFill = (int)bars[lastDefined].GetRawValueFor(field);
                for (int i = lastDefined + 1; i < n; i++)
                {
                    object raw = bars[i].GetRawValueFor(field);
                    if (raw is int iv && iv != int.MinValue) continue;
                    bars[i].SetValueFor(field, forwardFill);
                }
            }
        }

        /// <summary>
        /// Uses the same scheme as the int version, with long.MinValue as the undefined marker and
        /// the result stored as a long with no narrowing.
        /// </summary>
        private static void InterpolateLongField(List<GenericBarData> bars, TimeSeriesField field)
        {
            int n = bars.Count;
            int lastDefined = -1;
            for (int i = 0; i < n; i++)
            {
                object raw = bars[i].GetRawValueFor(field);
                if (raw is long lv && lv != long.MinValue)
                {
                    if (lastDefined >= 0 && (i - lastDefined) > 1)
                    {
                        long left = (long)bars[lastDefined].GetRawValueFor(field);
                        long leftTicks = bars[lastDefined].DateTime.Ticks;
                        long dt = bars[i].DateTime.Ticks - leftTicks;
                        for (int j = lastDefined + 1; j < i; j++)
                        {
                            long jTicks = bars[j].DateTime.Ticks;
                            long val = dt == 0 ? (left + lv) / 2 : (jTicks - leftTicks) * (lv - left) / dt + left;
                            bars[j].SetValueFor(field, val);
                        }
                    }
                    lastDefined = i;
                }
            }
            if (lastDefined >= 0)
            {
                long forwardFill = (long)bars[lastDefined].GetRawValueFor(field);
                for (int i = lastDefined + 1; i < n; i++)
                {
                    object raw = bars[i].GetRawValueFor(field);
                    if (raw is long lv && lv != long.MinValue) continue;
                    bars[i].SetValueFor(field, forwardFill);
                }
            }
        }

        /// <summary>
        /// Handles a change at or after the inner last time by reading the inner bar at or before
        /// barTime and merging it into the tail of the cache.
        /// </summary>
        private void UpdateLastBar(DateTime barTime, out DateTime notifyFirst, out DateTime notifyLast)
        {
            TimeSeriesIterator it = myTimeSeries.GetSmallerOrEqualIterator(barTime);
            // When the inner series has no bar at or before the time, the cache is left alone and
            // only that instant is reported.
            if (it.AtHead)
            {
                notifyFirst = barTime;
                notifyLast = barTime;
                return;
            }
            DateTime lastTime = it.GetTime();
            TimeSeriesField[] fields = RequestedFields;
            GenericBarData raw = barFromIterator(it, fields);
            int lastIdx = myBars.Count - 1;
            // A bar with the same time as the cached newest bar replaces it with the fresh,
            // unfilled bar, and a later bar is appended. An earlier time means the change did not
            // land on the cache's tail, so the historic path handles it.
            if (myBars[lastIdx].DateTime == lastTime)
                myBars[lastIdx] = raw;
            else if (lastTime > myBars[lastIdx].DateTime)
            {
                myBars.Add(raw);
                lastIdx = myBars.Count - 1;
            }
            else
            {
                // Not the actual last bar — treat as historic
                UpdateHistoricRange(lastTime, lastTime, out notifyFirst, out notifyLast);
                return;
            }
            // The fresh bar may carry undefined values, so filling restarts at the nearest earlier
            // bar with a defined fillable value and runs to the end. With one cached bar, lastIdx
            // - 1 is -1 and the anchor is 0.
            int anchor = FindFillAnchorBefore(lastIdx - 1);
            RefillTail(anchor);
            // The report covers the anchor to the newest bar and is then widened by fill mode.
            ExpandNotifyRange(anchor, myBars.Count - 1, out notifyFirst, out notifyLast);
        }

        /// <summary>
        /// Rereads the inner bars covering a changed range plus one cached neighbour on each side,
        /// fills them, splices them over the old cached slice, and refills outward from the nearest
        /// anchor.
        /// </summary>
        private void UpdateHistoricRange(DateTime rangeFirst, DateTime rangeLast,
            out DateTime notifyFirst, out DateTime notifyLast)
        {
            // With cached times 1 to 10 at indices 0 to 9 and a range of 4 to 6, fromIdx 3 becomes
            // 2 and toIdx 5 becomes 6, so inner bars from time 3 to 7 are reread. A range that
            // starts before the cache clamps fromIdx to 0.
            int fromIdx = FindIndexSmallerOrEqual(rangeFirst);
            if (fromIdx > 0) fromIdx -= 1;
            if (fromIdx < 0) fromIdx = 0;
            int toIdx = FindIndexSmallerOrEqual(rangeLast);
            // A range that ends before every cached bar makes toIdx the last index, so the reread
            // reaches the newest cached bar.
            if (toIdx < 0) toIdx = myBars.Count - 1;
            if (toIdx < myBars.Count - 1) toIdx = toIdx + 1;
            DateTime firstCached = myBars[fromIdx].DateTime;
            DateTime lastCached = myBars[toIdx].DateTime;
            List<GenericBarData> fresh = new List<GenericBarData>();
            // Reads backward from the newer bound and stops at the first bar older than the older
            // bound; the inner series may now hold more or fewer bars in this span than the cache
            // did.
            TimeSeriesIterator it = myTimeSeries.GetSmallerOrEqualIterator(lastCached);
            TimeSeriesField[] fields = RequestedFields;
            while (!it.AtHead)
            {
                DateTime t = it.GetTime();
                if (t < firstCached) break;
                GenericBarData raw = barFromIterator(it, fields);
                fresh.Add(raw);
                it.Decrement();
            }
            fresh.Reverse();
            // With no inner bars in the span, the cache is left as it is and the original range is
            // reported.
            if (fresh.Count == 0)
            {
                notifyFirst = rangeFirst;
                notifyLast = rangeLast;
                return;
            }
            // The new slice is filled on its own and cannot see values outside it; RefillSegment
            // below joins it to its neighbours.
            List<GenericBarData> filled = ApplyFill(fresh);
            // The bar counts may differ, so the old slice is removed and the new one inserted
            // instead of being overwritten index by index; hi is the last index of the new slice.
            int removeCount = toIdx - fromIdx + 1;
            myBars.RemoveRange(fromIdx, removeCount);
            myBars.InsertRange(fromIdx, filled);
            int hi = fromIdx + filled.Count - 1;
            int anchor = FindFillAnchorBefore(fromIdx);
            RefillSegment(anchor, hi);
            ExpandNotifyRange(anchor, hi, out notifyFirst, out notifyLast);
        }

        /// <summary>
        /// Turns mutated cache indices into times, using the inner FirstTime or LastTime for an
        /// index outside the cache, then widens the range by fill mode because a changed value can
        /// alter filled values beyond the mutated bars.
        /// </summary>
        private void ExpandNotifyRange(int mutatedLo, int mutatedHi, out DateTime notifyFirst, out DateTime notifyLast)
        {
            notifyFirst = (mutatedLo >= 0 && mutatedLo < myBars.Count) ? myBars[mutatedLo].DateTime : myTimeSeries.FirstTime;
            notifyLast = (mutatedHi >= 0 && mutatedHi < myBars.Count) ? myBars[mutatedHi].DateTime : myTimeSeries.LastTime;
            switch (myFillOption)
            {
                case EFillOption.Forward:
                    // fills may continue to the end of the underlying data
                    notifyLast = myTimeSeries.LastTime;
                    break;
                case EFillOption.Backward:
                    // fills may start from the beginning of the underlying data
                    notifyFirst = myTimeSeries.FirstTime;
                    break;
                case EFillOption.Interpolate:
                    // fills can span in both directions
                    notifyFirst = myTimeSeries.FirstTime;
                    notifyLast = myTimeSeries.LastTime;
                    break;
            }
        }

        /// <summary>
        /// Scans back from fromIdx for the nearest bar with at least one defined fillable field and
        /// returns its index. When there is none, or fromIdx is negative, it returns 0, so
        /// refilling starts at the first cached bar.
        /// </summary>
        private int FindFillAnchorBefore(int fromIdx)
        {
            TimeSeriesField[] fields = FillableFields;
            for (int i = fromIdx; i >= 0; i--)
            {
                foreach (TimeSeriesField fld in fields)
                {
                    if (!IsUndefined(fld, myBars[i].GetRawValueFor(fld)))
                        return i;
                }
            }
            return 0;
        }

        private void RefillTail(int anchorIdx)
        {
            RefillSegment(anchorIdx, myBars.Count - 1);
        }

        /// <summary>
        /// Clamps the bounds to the cache and returns at once for an empty range; with fill option
        /// None no case matches and nothing changes.
        /// </summary>
        private void RefillSegment(int fromIdx, int toIdx)
        {
            if (fromIdx < 0) fromIdx = 0;
            if (toIdx >= myBars.Count) toIdx = myBars.Count - 1;
            if (fromIdx > toIdx) return;
            TimeSeriesField[] fields = FillableFields;
            switch (myFillOption)
            {
                case EFillOption.Forward: RefillForward(fields, fromIdx, toIdx); break;
                case EFillOption.Backward: RefillBackward(fields, fromIdx, toIdx); break;
                case EFillOption.Interpolate: RefillInterpolate(fields, fromIdx, toIdx); break;
            }
        }

        private void RefillForward(TimeSeriesField[] fields, int fromIdx, int toIdx)
        {
            var last = new Dictionary<TimeSeriesField, object>();
            // Seeding from the bar just before the segment lets leading gaps continue the earlier
            // fill instead of staying undefined.
            if (fromIdx > 0)
            {
                foreach (TimeSeriesField fld in fields)
                {
                    object val = myBars[fromIdx - 1].GetRawValueFor(fld);
                    if (!IsUndefined(fld, val)) last[fld] = val;
                }
            }
            for (int i = fromIdx; i <= toIdx; i++)
            {
                foreach (TimeSeriesField fld in fields)
                {
                    object val = myBars[i].GetRawValueFor(fld);
                    if (IsUndefined(fld, val))
                    {
                        if (last.TryGetValue(fld, out object fillVal))
                            myBars[i].SetValueFor(fld, fillVal);
                    }
                    else
                    {
                        last[fld] = val;
                    }
                }
            }
        }

        private void RefillBackward(TimeSeriesField[] fields, int fromIdx, int toIdx)
        {
            var last = new Dictionary<TimeSeriesField, object>();
            // Seeding from the bar just after the segment lets trailing gaps take the next later
            // value.
            if (toIdx < myBars.Count - 1)
            {
                foreach (TimeSeriesField fld in fields)
                {
                    object val = myBars[toIdx + 1].GetRawValueFor(fld);
                    if (!IsUndefined(fld, val)) last[fld] = val;
                }
            }
            for (int i = toIdx; i >= fromIdx; i--)
            {
                foreach (TimeSeriesField fld in fields)
                {
                    object val = myBars[i].GetRawValueFor(fld);
                    if (IsUndefined(fld, val))
                    {
                        if (last.TryGetValue(fld, out object fillVal))
                            myBars[i].SetValueFor(fld, fillVal);
                    }
                    else
                    {
                        last[fld] = val;
                    }
                }
            }
        }

        private void RefillInterpolate(TimeSeriesField[] fields, int fromIdx, int toIdx)
        {
            // Interpolate on the sub-range — values after toIdx and before fromIdx may influence but would require including them.
            // For simplicity, materialize the sub-slice into a separate list, interpolate it, then copy back.
            var sub = myBars.GetRange(fromIdx, toIdx - fromIdx + 1);
            // The numeric interpolators see only the slice, so leading gaps in it stay undefined
            // for numeric fields and trailing gaps take the slice's last defined value.
            foreach (TimeSeriesField fld in fields)
            {
                if (fld.FieldClass == typeof(double))
                    InterpolateDoubleField(sub, fld);
                else if (fld.FieldClass == typeof(int))
                    InterpolateIntField(sub, fld);
                else if (fld.FieldClass == typeof(long))
                    InterpolateLongField(sub, fld);
                else
                {
                    // Non-numeric fields are forward filled, seeded from the bar before the slice
                    // when that bar holds a defined value.
                    object last = fromIdx > 0 ? myBars[fromIdx - 1].GetRawValueFor(fld) : null;
                    if (IsUndefined(fld, last)) last = null;
                    foreach (GenericBarData bar in sub)
                    {
                        object val = bar.GetRawValueFor(fld);
                        if (IsUndefined(fld, val))
                        {
                            if (last != null) bar.SetValueFor(fld, last);
                        }
                        else
                        {
                            last = val;
                        }
                    }
                }
            }
            // Writes the slice's entries back over list positions fromIdx onward.
            for (int i = 0; i < sub.Count; i++)
                myBars[fromIdx + i] = sub[i];
        }

        /// <summary>
        /// Binary search over the ascending cache for the last bar at or before d; it returns -1
        /// when the cache is empty or d precedes the first bar. For times 1, 3, 5 and d = 4: mid 1
        /// (3 ≤ 4) sets result 1 and lo 2, then mid 2 (5 &gt; 4) sets hi 1, and the loop ends
        /// returning 1.
        /// </summary>
        private int FindIndexSmallerOrEqual(DateTime d)
        {
            if (myBars.Count == 0) return -1;
            int lo = 0, hi = myBars.Count - 1;
            int result = -1;
            while (lo <= hi)
            {
                int mid = (lo + hi) / 2;
                int cmp = myBars[mid].DateTime.CompareTo(d);
                // On an equal time the search keeps moving right, so duplicate times resolve to
                // the last of them.
                if (cmp <= 0) { result = mid; lo = mid + 1; }
                else hi = mid - 1;
            }
            return result;
        }

        /// <summary>
        /// Null is undefined for every field. Double, int and long fields also treat NaN,
        /// int.MinValue and long.MinValue as undefined, while a value of another runtime type
        /// counts as defined for them. Fields of any other class are undefined only when null.
        /// </summary>
        private static bool IsUndefined(TimeSeriesField field, object val)
        {
            if (val == null)
                return true;
            if (field.FieldClass == typeof(double))
                return val is double d && double.IsNaN(d);
            if (field.FieldClass == typeof(int))
                return val is int i && i == int.MinValue;
            if (field.FieldClass == typeof(long))
                return val is long l && l == long.MinValue;
            return false;
        }

        // ---------------------------------------------------------------------
        // Fill iterator — walks filled bars
        // ---------------------------------------------------------------------

        private sealed class FillingTimeSeriesIterator : TimeSeriesIterator, SimpleDateTimeIterator
        {
            private readonly FillingTimeSeriesProxy mySeries;
            private readonly List<GenericBarData> myBars;
            /// <summary>
            /// Position in the snapshot: -1 is head, before the first bar, and any other value is a
            /// bar index.
            /// </summary>
            private int myPos;

            public FillingTimeSeriesIterator(FillingTimeSeriesProxy series, List<GenericBarData> bars, int pos)
            {
                mySeries = series;
                // Copying the list means later cache changes such as Clear or splicing do not
                // shift or remove the entries this iterator walks.
                myBars = new List<GenericBarData>(bars);
                myPos = pos;
            }

            public bool Increment()
            {
                // On the newest bar, Increment returns false without moving.
                if (myPos + 1 < myBars.Count)
                {
                    myPos++;
                    return true;
                }
                return false;
            }

            public bool Decrement()
            {
                // Stepping back from the first bar moves to head and returns false, which ends the
                // newest-to-head loops that walk iterators back to head.
                if (myPos > 0)
                {
                    myPos--;
                    return true;
                }
                if (myPos < 0)
                {
                    TimeSeriesIterator it = mySeries.InnerSeries.GetSmallerOrEqualIterator(DateTime.MinValue);
                    if (mySeries.Identity is McSemiFlexTimeSeries)
                        it.Decrement();
                }
                myPos = -1;
                return false;
            }

            public DateTime GetTime()
            {
                // At head, or at a position past the snapshot, the time reported is
                // DateTime.MinValue.
                if (myPos < 0 || myBars.Count <= myPos)
                    return DateTime.MinValue;
                return myBars[myPos].DateTime;
            }

            public bool AtHead => myPos < 0;

            /// <summary>
            /// The copy takes its own snapshot of this iterator's list at the same position.
            /// </summary>
            public SimpleDateTimeIterator MakeCopy() =>
                new FillingTimeSeriesIterator(mySeries, myBars, myPos);

            public int BarIndex => myPos;
            /// <summary>
            /// True only when an earlier bar exists, which excludes head and the first bar.
            /// </summary>
            public bool HistoryAvailable => myPos > 0;

            public object ReadField(TimeSeriesField field)
            {
                // At head each reader returns the undefined marker for its type (null, MinValue or
                // NaN), the same markers IsUndefined checks for.
                if (myPos < 0)
                    return null;
                return myBars[myPos].GetValueFor(field);
            }

            public int ReadIntField(TimeSeriesField field)
            {
                if (myPos < 0)
                    return int.MinValue;
                return myBars[myPos].GetIntValueFor(field);
            }

            public long ReadLongField(TimeSeriesField field)
            {
                if (myPos < 0)
                    return long.MinValue;
                return myBars[myPos].GetLongValueFor(field);
            }

            public double ReadDoubleField(TimeSeriesField field)
            {
                if (myPos < 0)
                    return double.NaN;
                return myBars[myPos].GetDoubleValueFor(field);
            }

            public object ReadField(TimeSeriesField field, int historyOffset)
            {
                // historyOffset counts back from the current bar: 0 reads it and 1 reads the
                // previous bar, so position 5 with offset 2 reads bar 3. An offset that lands
                // outside the snapshot returns the type's undefined marker.
                int idx = myPos - historyOffset;
                if (idx < 0 || idx >= myBars.Count) return null;
                return myBars[idx].GetValueFor(field);
            }

            public int ReadIntField(TimeSeriesField field, int historyOffset)
            {
                int idx = myPos - historyOffset;
                if (idx < 0 || idx >= myBars.Count) return int.MinValue;
                return myBars[idx].GetIntValueFor(field);
            }

            public long ReadLongField(TimeSeriesField field, int historyOffset)
            {
                int idx = myPos - historyOffset;
                if (idx < 0 || idx >= myBars.Count) return long.MinValue;
                return myBars[idx].GetLongValueFor(field);
            }

            public double ReadDoubleField(TimeSeriesField field, int historyOffset)
            {
                int idx = myPos - historyOffset;
                if (idx < 0 || idx >= myBars.Count) return double.NaN;
                return myBars[idx].GetDoubleValueFor(field);
            }
        }
    }
}
