/*
 * Combines several input time series into one series whose fields, timing and change events are
 * merged from the inputs. The constructor only copies the inputs. Initialize then subscribes to
 * each input and runs UpdateFields, which works out which fields each input contributes and drops
 * any field offered by more than one input, except the default fields. Those per-series field maps
 * feed the composite iterators behind Head, LastBarIterator and GetSmallerOrEqualIterator, so
 * Initialize must run before any iterator is requested. Time and aggregation queries go to the
 * shared CompositeSchedule, and Clone and Dispose share a reference count that tears the inputs
 * down at zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.charts.util;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using com.dallezo.jmafkit.marketcenter.liberator.data;

namespace com.dallezo.jmafkit.marketcenter.defaultseriesiterator
{
    /// <summary>
    /// Composite series is a TimeSeries implementation that is composed of (includes) other series. Using a composite
    /// series allows overlaying target series with other series in JMaf charts.
    /// <para>
    /// Time series will have:
    /// - special fields, i.e. "new high"
    /// - regular fields, i.e "open", "close", "high"...
    /// - a default field, "StandardFields.value"
    ///
    /// Any special fields in input series are considered special fields of the composite, while any regular field is considered a standard or a regular field of composite.
    /// Fields supplied by more than one input series are left out of the composite, except for the default fields.
    /// </para>
    /// </summary>
    public class CompositeTimeSeries : com.dallezo.jmaf.util.CompositeStatus, TimeSeries, SymbolNameProvider, SeriesSymbolType
    {
        /// <summary>
        /// Starts at 1 for the creator's reference; Clone adds one and Dispose subtracts one, and
        /// teardown happens only when it reaches exactly zero.
        /// </summary>
        private int myRefCounter = 1;
        /// <summary>
        /// Inputs in construction order; order matters because several members answer from the
        /// first input or from the first input that has a value.
        /// </summary>
        protected internal readonly IList<TimeSeries> mySeries;
        /// <summary>
        /// Every input is added to this schedule, and all time, session and aggregation queries are
        /// delegated to it.
        /// </summary>
        private readonly CompositeSchedule mySchedule;
        private readonly HashSet<TimeSeriesObserver> myObservers = new HashSet<TimeSeriesObserver>();
        /// <summary>
        /// One inner observer instance is registered on every input, so events from any input reach
        /// the composite's own observers through it.
        /// </summary>
        private readonly CompositeTimeSeriesObserver myListener;

        // fields that are covered by an composite time series.
        private HashSet<TimeSeriesField> myFields;
        /// <summary>
        /// Array snapshot of myFields, rebuilt whenever the set is replaced, and returned as-is by
        /// TimeSeriesFields and PossibleFieldCombinations.
        /// </summary>
        protected internal TimeSeriesField[] myFieldsHelperArray;
        // fields that are aspects covered by names time series.
        private HashSet<TimeSeriesField> myAspectFields;
        /// <summary>
        /// Array snapshot of myAspectFields, rebuilt together with the set and returned by
        /// SpecialTimeSeriesFields.
        /// </summary>
        protected internal TimeSeriesField[] myAspectFieldsHelperArray;
         // mappings of the series to its fields
        private readonly Dictionary<TimeSeries, HashSet<TimeSeriesField>> mySeriesToFields;
        /// <summary>
        /// Filled by UpdateFields with the fields each input is allowed to supply after duplicates
        /// are removed; CreateMapOfIterators reads this map with the indexer and throws
        /// KeyNotFoundException for an input that has no entry yet.
        /// </summary>
        private readonly Dictionary<TimeSeries, HashSet<TimeSeriesField>> mySeriesToAspectFields;
        
        
        //Use these variables ONLY in special service methods that explicitly require them.
        protected internal SpecialTimeSeriesField mySpecialDefaultField = null;
        protected internal TimeSeriesField myUsualDefaultField = null; // default field may not be one of well-known fields, kept in memory if it exists.

        /// <summary>
        /// Leaves the field sets empty and does not subscribe to the inputs; callers must follow up
        /// with Initialize.
        /// </summary>
        public CompositeTimeSeries(ICollection<TimeSeries> series)
        {
            myListener = new CompositeTimeSeriesObserver(this);
            mySchedule = new CompositeSchedule();
            // The collection is copied, so later changes to the caller's collection do not affect
            // the composite.
            mySeries = new List<TimeSeries>(series);

            myFields = new HashSet<TimeSeriesField>();
            myFieldsHelperArray = new TimeSeriesField[0];

            myAspectFields = new HashSet<TimeSeriesField>();
            myAspectFieldsHelperArray = new TimeSeriesField[0];
            
            // Sized to the input count, since each map ends up with exactly one entry per input.
            mySeriesToFields = new Dictionary<TimeSeries, HashSet<TimeSeriesField>>(mySeries.Count);
            mySeriesToAspectFields = new Dictionary<TimeSeries, HashSet<TimeSeriesField>>(mySeries.Count);
        }

        /// <summary>
        /// Only the two series kinds that accept field requests receive the name; all other inputs
        /// ignore it.
        /// </summary>
        public void AddFieldRequest(string fieldName)
        {
            foreach (var ts in mySeries)
            {
                if(ts is McFlexTimeSeries flexTimeSeries)
                    flexTimeSeries.AddFieldRequest(fieldName);
                else if(ts is CloudQuantTimeSeries cqts)
                    cqts.AddFieldRequestByName(fieldName);
            }
        }

        /// <summary>
        /// Combines the inputs with OR and stops at the first input that reports the field as
        /// requested.
        /// </summary>
        public bool IsFieldRequested(string fieldName)
        {
            var result = false;
            foreach (var ts in mySeries)
            {
                if (ts is McFlexTimeSeries flexTimeSeries)
                    result |= flexTimeSeries.IsFieldRequested(fieldName);
                
                else if(ts is CloudQuantTimeSeries cqts)
                    result |= cqts.IsFieldRequestedByName(fieldName);
                
                else
                {
                    // Plain inputs have no request list, so a field counts as requested when its
                    // name matches one of the input's fields, ignoring case.
                    result |= ts.TimeSeriesFields.Any(f => string.Compare(f.Name, fieldName, true) == 0);
                }
                if (result)
                    break;
            }

            return result;
        }
        
        // We have to track which series is contributing a field to a composite series ts.
        // The outcome is we keep track of a map Series -> Set<Fields>. Iterators will also receive the map,
        // since iterators have to know which fields each series contributes.

        public virtual TimeSeriesField[] TimeSeriesFields => myFieldsHelperArray;

        public virtual TimeSeriesField[] SpecialTimeSeriesFields => myAspectFieldsHelperArray;

        /// <summary>
        /// Default field, reference fields, bar count and the symbol-type flags all come from the
        /// first input. With no inputs the first three fall back to the generic default, null and
        /// an empty array.
        /// </summary>
        public virtual TimeSeriesField DefaultField => mySeries.Count <= 0 ? StandardFields.defaultDoubleField : mySeries[0].DefaultField;

        public virtual TimeSeriesField TimeSeriesReferenceField => mySeries.Count <= 0 ? null : mySeries[0].TimeSeriesReferenceField;

        public virtual TimeSeriesField[] AllTimeSeriesReferenceFields => mySeries.Count <= 0
            ? new TimeSeriesField[0]
            : mySeries[0].AllTimeSeriesReferenceFields;

        /// <summary>
        /// Offers a single combination, which holds every merged field.
        /// </summary>
        public virtual TimeSeriesField[][] PossibleFieldCombinations => new[]{myFieldsHelperArray};


        /// <summary>
        /// Returns the first non-null value found, scanning the inputs in order, and returns null
        /// when no input has one.
        /// </summary>
        public virtual object ReadRecordField(ActiveField field)
        {
            object retVal = null;
            foreach (var ts in mySeries)
            {
                var valueRead = ts.ReadRecordField(field);
                if (valueRead != null)
                {
                    // For int fields an int value must pass Price.IsDefined, or the scan moves on
                    // to the next input. Example: input A returns an undefined int and input B
                    // returns a defined one, so B's value is returned.
                    if (field.Type == typeof(int) && valueRead.GetType() == typeof(int))
                    {
                        if (Price.IsDefined((int) valueRead))
                        {
                            retVal = valueRead;
                            break;
                        }
                    }
                    else
                    {
                        retVal = valueRead;
                        break;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Each input's last-bar iterator is paired with the fields that input contributes. With no
        /// inputs an empty iterator is returned so callers never get null.
        /// </summary>
        public virtual TimeSeriesIterator LastBarIterator
        {
            get
            {
                return mySeries.Count > 0
                    ? new CompositeTimeSeriesIterator(CreateMapOfIterators(true, DateTime.MinValue))
                    : new EmptyTimeSeriesIterator();
            }
        }

        /// <summary>
        /// Positions every input at its bar at or before d, then merges them through a composite
        /// iterator.
        /// </summary>
        public virtual TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
        {
            return mySeries.Count > 0 ? new CompositeTimeSeriesIterator(CreateMapOfIterators(false, d)) : new EmptyTimeSeriesIterator();
        }

        /// <summary>
        /// Head is built by asking each input for its iterator at or before DateTime.MinValue.
        /// </summary>
        public virtual TimeSeriesIterator Head
        {
            get
            {
                return mySeries.Count > 0 ? new CompositeTimeSeriesIterator(CreateMapOfIterators(false, DateTime.MinValue)) : new EmptyTimeSeriesIterator();
            }
        }

        /// <summary>
        /// Adding an observer that is already registered has no effect.
        /// </summary>
        public virtual void AddObserver(TimeSeriesObserver o)
        {
            if (!myObservers.Contains(o))
                myObservers.Add(o);
        }

        public virtual void RemoveObserver(TimeSeriesObserver o)
        {
            if (myObservers.Count > 0 && myObservers.Contains(o))
                myObservers.Remove(o);
        }

        /// <summary>
        /// Counts bars of the first input only, not the merged timeline; with no inputs it is 0.
        /// </summary>
        public virtual int BarCount => mySeries.Count > 0 ? mySeries[0].BarCount : 0;

        /// <summary>
        /// True only when every input is complete, so an empty composite counts as complete;
        /// IsTradingClosed follows the same all-inputs rule.
        /// </summary>
        public virtual bool Complete
        {
            get
            {
                foreach(var ts in mySeries)
                {
                    if (!ts.Complete)
                        return false;
                }
                return true;
            }
        }

        public virtual bool DataSourceExhausted => Complete;

        public bool IsTradingClosed
        {
            get
            {
                foreach(var ts in mySeries)
                {
                    if (!ts.IsTradingClosed)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Whole-series completeness wins first. Otherwise each requested field needs at least one
        /// input reporting it complete on its own; an empty field collection yields true.
        /// </summary>
        public virtual bool IsComplete(ICollection<TimeSeriesField> fields)
        {
            if (Complete)
            {
                return true;
            }

            // Fields still waiting for an input that is complete for them; the result is true once
            // this pool is empty.
            var fieldPool = new HashSet<TimeSeriesField>(fields);
            var fieldListCombinations = new HashSet<List<TimeSeriesField>>();
            foreach (var field in fields)
            {
                fieldListCombinations.Add(new List<TimeSeriesField> {field});
            }

            // Each one-element list is checked against every input. Example: fields {open,
            // volume}, with input A complete for open and B complete for volume, empties the pool
            // and returns true.
            foreach (var fieldList in fieldListCombinations)
            {
                foreach (var ts in mySeries)
                {
                    if (ts.IsComplete(fieldList))
                    {
                        fieldPool.Remove(fieldList[0]);
                    }
                }
            }

            return fieldPool.Count == 0;
        }

        /// <summary>
        /// True if any input restricts; MultiTickAspect below uses the same any-input rule. Both
        /// are false when there are no inputs.
        /// </summary>
        public virtual bool Restricting
        {
            get
            {
                foreach(var ts in mySeries)
                {
                    if (ts.Restricting)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public virtual bool MultiTickAspect
        {
            get
            {
                foreach(var ts in mySeries)
                {
                    if (ts.MultiTickAspect)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Clone returns the same instance rather than a copy, and only raises the reference count,
        /// so each Clone must be paired with a Dispose.
        /// </summary>
        public virtual object Clone()
        {

            myRefCounter++;
            return this;
        }

        public virtual bool DependsOn(TimeSeries ts)
        {
            return mySeries.Contains(ts);
        }

        public virtual HashSet<TimeSeries> Inputs => new HashSet<TimeSeries>(mySeries);

        public virtual TimeIterator LastTimeIterator => mySchedule.LastTimeIterator;

        public virtual TimeIterator GetSmallerOrEqualTimeIterator(DateTime d)
        {
            return mySchedule.GetSmallerOrEqualTimeIterator(d);
        }

        public virtual Aggregation Aggregation => mySchedule.Aggregation;

        public virtual bool AreAggregationsCompatible()
        {
            return mySchedule.AreAggregationsCompatible();
        }

        public virtual int IntradayMinutesAggregation => mySchedule.IntradayMinutesAggregation;

        public virtual CanonicalSession[] Sessions => mySchedule.Sessions;

        public virtual object Identity => this;

        /// <summary>
        /// Earliest first time among the inputs; with no inputs the result stays DateTime.MaxValue.
        /// </summary>
        public virtual DateTime FirstTime
        {
            get
            {
                var retVal = DateTime.MaxValue;

                foreach(var ts in mySeries)
                {
                    var tsFirst = ts.FirstTime;
                    if (tsFirst < retVal)
                    {
                        retVal = tsFirst;
                    }
                }
        
                return retVal;
            }
        }

        /// <summary>
        /// Latest last time among the inputs, starting from default(DateTime), which is also the
        /// result when there are no inputs.
        /// </summary>
        public virtual DateTime LastTime
        {
            get
            {
                var retVal = new DateTime();

                var tsLast = new DateTime();
                foreach(var ts in mySeries)
                {
                    tsLast = ts.LastTime;
                    if (tsLast > retVal)
                    {
                        retVal = tsLast;
                    }
                }
        
                return retVal;
            }
        }

        public virtual DateTime GetFirstTime(StretchPeriod stretchPeriod)
        {
            return mySchedule.GetFirstTime(stretchPeriod);
        }

        public virtual DateTime GetLastTime(StretchPeriod stretchPeriod)
        {
            return mySchedule.GetLastTime(stretchPeriod);
        }

        /// <summary>
        /// Example: a new instance cloned once has a count of 2. The first Dispose leaves it at 1
        /// and does nothing; the second reaches 0 and tears down the inputs.
        /// </summary>
        public virtual void Dispose()
        {
            if (--myRefCounter == 0)
            {
                foreach(var ts in mySeries)
                {
                    // Unsubscribes before disposing each input, so it sends no more events to this
                    // composite, and removes it from the schedule.
                    ts.RemoveStatusListener(this);
                    ts.RemoveObserver(myListener);
                    ts.Dispose();
                    mySchedule.Remove(ts);
                }

                mySeries.Clear();
                myObservers.Clear();
                myFields.Clear();
                myAspectFields.Clear();
                mySeriesToFields.Clear();
                mySeriesToAspectFields.Clear();
            }
        }

        /// <summary>
        /// Uses the symbol of the first input that can provide one and falls back to an empty
        /// string.
        /// </summary>
        public virtual string Symbol
        {
            get
            {
                foreach (var ts in mySeries)
                {
                    if (ts is SymbolNameProvider provider)
                    {
                        return provider.Symbol;
                    }
                }
                return "";
            }
        }


        public virtual int ReferenceCounter => myRefCounter;


        protected internal virtual CompositeTimeSeriesObserver GlobalObserver => myListener;

        protected internal virtual CompositeSchedule Schedule => mySchedule;

        /// <summary>
        /// Returns a copy, so subclasses can iterate it while the real input list is cleared or
        /// changed.
        /// </summary>
        protected internal virtual IList<TimeSeries> SourceSeries => new List<TimeSeries>(mySeries);

        /// <summary>
        /// Subscriptions must come before the field computation so that field changes raised
        /// afterwards trigger a recompute. Returns this so construction and initialization can be
        /// chained.
        /// </summary>
        public virtual CompositeTimeSeries Initialize()
        {
            UpdateSchedulerAndStartObservingInputSources(mySchedule, myListener, mySeries);
            UpdateFields();
            return this;
        }

        /// <summary>
        /// Registers the composite as status listener, attaches the shared observer and adds the
        /// input to the schedule, for each series given; the parameters let subclasses supply their
        /// own schedule, observer or series list.
        /// </summary>
        protected internal virtual void UpdateSchedulerAndStartObservingInputSources(
            CompositeSchedule schedule, CompositeTimeSeriesObserver globalObserver, IList<TimeSeries> series)
        {
            foreach (var ts in series)
            {
                ts.AddStatusListener(this);
                ts.AddObserver(globalObserver);
                schedule.Add(ts);
            }
        }

        /// <summary>
        /// Rebuilds both field sets and both per-series maps from scratch. Runs from Initialize and
        /// again each time an input reports changed fields.
        /// </summary>
        protected internal virtual void UpdateFields()
        {
            // handle default, if one time series has default, then we have to have one in final resultin set.
            bool hasDefaultField = false, hasSpecialDefault = false;
            var duplicatedFields = new HashSet<TimeSeriesField>();
            var duplicatedAspects = new HashSet<TimeSeriesField>();
            myFields.Clear();
            myAspectFields.Clear();

            foreach (var ts in mySeries)
            {
                var fields = new List<TimeSeriesField>(ts.TimeSeriesFields);
                // Only the first input that offers the default value field keeps it, so the merged
                // set and the per-series map hold it just once.
                if (hasDefaultField)
                {
                    // removing "value", keep other fields
                    fields.Remove(StandardFields.defaultDoubleField);
                }
                // Duplicates must be collected before the union; afterwards every field of this
                // input would already be in myFields and would look duplicated.
                CollectDuplicatedFields(fields, myFields, duplicatedFields);
                myFields.UnionWith(fields);
                hasDefaultField = hasDefaultField || myFields.Contains(StandardFields.defaultDoubleField);
                // --- Special fields are separated from regular now
                var aspects = new List<TimeSeriesField>(ts.SpecialTimeSeriesFields);
                // An input with no special fields is treated as offering the special default, and
                // as with the value field only the first input keeps it.
                if (aspects.Count == 0)
                {
                    aspects.Add(StandardFields.specialDefaultField);
                }
                if (hasSpecialDefault)
                {
                    aspects.Remove(StandardFields.specialDefaultField);
                }
                CollectDuplicatedFields(aspects, myAspectFields, duplicatedAspects);
                myAspectFields.UnionWith(aspects);
                hasSpecialDefault = hasSpecialDefault || myAspectFields.Contains(StandardFields.specialDefaultField);

                // Example: input A has {value, open, close} and input B has {value, close,
                // volume}. B loses value here, so A maps to {value, open, close} and B to {close,
                // volume}, with close marked duplicated.
                mySeriesToFields[ts] = new HashSet<TimeSeriesField>(fields);
                mySeriesToAspectFields[ts] = new HashSet<TimeSeriesField>(aspects);
            }

            // remove duplicated fields
            if (duplicatedFields.Count > 0)
            {
                // Continuing the example, close is dropped, leaving the merged set {value, open,
                // volume}, with A mapping to {value, open} and B mapping to {volume}.
                myFields = myFields.Except(duplicatedFields).ToHashSet();
                foreach (var ts in new List<TimeSeries>(mySeriesToFields.Keys))
                {
                    mySeriesToFields[ts] = mySeriesToFields[ts].Except(duplicatedFields).ToHashSet();
                }
            }
            // remove duplicated aspects
            if (duplicatedAspects.Count > 0)
            {
                myAspectFields = myAspectFields.Except(duplicatedAspects).ToHashSet();
                foreach (var ts in new List<TimeSeries>(mySeriesToAspectFields.Keys))
                {
                    mySeriesToAspectFields[ts] = mySeriesToAspectFields[ts].Except(duplicatedAspects).ToHashSet();
                }
            }

            // The arrays are refreshed last, so the field properties reflect the final sets only
            // once the rebuild is done.
            myFieldsHelperArray = myFields.ToArray();
            myAspectFieldsHelperArray = myAspectFields.ToArray();
        }

        /// <summary>
        /// Marks every field of the current input already present in allFields. The two default
        /// fields are never marked, because the caller already keeps them once.
        /// </summary>
        private void CollectDuplicatedFields(List<TimeSeriesField> currentSeriesFields, HashSet<TimeSeriesField> allFields, HashSet<TimeSeriesField> duplicatedFields)
        {
            foreach (var field in currentSeriesFields)
            {
                if(field != StandardFields.defaultDoubleField
                   && field != StandardFields.specialDefaultField
                   && allFields.Contains(field))
                {
                    duplicatedFields.Add(field);
                }
            }
        }

        /// <summary>
        /// Special fields are looked up in the aspect set and all other fields in the regular set.
        /// </summary>
        protected internal virtual bool HasSupportFor(TimeSeriesField field)
        {
            return !field.IsSpecialField ? myFields.Contains(field) : myAspectFields.Contains(field);
        }

        /// <summary>
        /// Replaces the merged regular fields and refreshes the array, but leaves the per-series
        /// maps, and so the iterators, unchanged.
        /// </summary>
        protected internal virtual HashSet<TimeSeriesField> Fields
        {
            set
            {
                myFields.Clear();
                myFields.UnionWith(value);
                myFieldsHelperArray = myFields.ToArray();
            }
        }

        /// <summary>
        /// Same as Fields, for the aspect set and its array.
        /// </summary>
        protected internal virtual HashSet<TimeSeriesField> AspectFields
        {
            set
            {
                myAspectFields.Clear();
                myAspectFields.UnionWith(value);
                myAspectFieldsHelperArray = myAspectFields.ToArray();
            }
        }

        /// <summary>
        /// Reads mySeries[0], so it needs at least one input, and is false when that input does not
        /// implement SeriesSymbolType.
        /// </summary>
        public bool IsDWMStock => mySeries[0] is SeriesSymbolType && ((SeriesSymbolType)mySeries[0]).IsDWMStock;

        public bool IsDWMStkFutOrOpt => mySeries[0] is SeriesSymbolType && ((SeriesSymbolType)mySeries[0]).IsDWMStkFutOrOpt;

        public bool IsFactSetCapable => mySeries[0] is SeriesSymbolType && ((SeriesSymbolType)mySeries[0]).IsFactSetCapable;

        protected internal virtual void NotifyTimeSeriesObserversOnTimeLineChange(DateTime before, DateTime after)
        {
            // An exception from one observer is printed to the console and does not stop the rest
            // from being notified.
            foreach (TimeSeriesObserver o in myObservers)
                try
                {
                    o.OnTimelineChanged(this, before, after);
                }
                catch (Exception thr)
                {
                    Console.WriteLine(thr.ToString());
                    Console.Write(thr.StackTrace);
                }
        }

        protected internal virtual void NotifyTimeSeriesObserversOnBarsInRangeChange(DateTime rangeMin, DateTime rangeMax)
        {
            foreach (TimeSeriesObserver o in myObservers)
                try
                {
                    o.OnBarsInRangeChanged(this, rangeMin, rangeMax);
                }
                catch (Exception thr)
                {
                    Console.WriteLine(thr.ToString());
                    Console.Write(thr.StackTrace);
                }
        }

        protected internal virtual void NotifyTimeSeriesObserversOnFieldsChanged()
        {
            foreach (var o in myObservers)
            {
                try
                {
                    o.OnFieldsChanged(this);
                }
                catch (Exception thr)
                {
                    Console.WriteLine(thr.ToString());
                    Console.Write(thr.StackTrace);
                }
            }
        }

        /// <summary>
        /// Forwards every input event to the composite's observers with the composite as the
        /// source; the input that raised the event is not passed on.
        /// </summary>
        protected internal class CompositeTimeSeriesObserver : TimeSeriesObserver
        {
            private readonly CompositeTimeSeries outerInstance;

            public CompositeTimeSeriesObserver(CompositeTimeSeries outerInstance)
            {
                this.outerInstance = outerInstance;
            }
            
            public virtual void OnTimelineChanged(TimeSeries source, DateTime before, DateTime after)
            {
                outerInstance.NotifyTimeSeriesObserversOnTimeLineChange(before, after);
            }

            public virtual void OnBarsInRangeChanged(TimeSeries source, DateTime rangeFirst, DateTime rangeLast)
            {
                outerInstance.NotifyTimeSeriesObserversOnBarsInRangeChange(rangeFirst, rangeLast);
            }

            public virtual void OnFieldsChanged(TimeSeries source)
            {
                // Fields are recomputed before observers are told, so they read the new arrays
                // when they query the composite.
                outerInstance.UpdateFields();
                outerInstance.NotifyTimeSeriesObserversOnFieldsChanged();
            }
        }

        /// <summary>
        /// Keys are each input's fresh iterator and values are the fields that input may supply; d
        /// is ignored when isLast is true.
        /// </summary>
        private Dictionary<TimeSeriesIterator, CompositeTimeSeriesIterator.Fields> CreateMapOfIterators(bool isLast, DateTime d)
        {
            var mapOfIters = new Dictionary<TimeSeriesIterator, CompositeTimeSeriesIterator.Fields>();
            foreach (var ts in mySeries)
            {
                if (isLast)
                {
                    mapOfIters[ts.LastBarIterator] = new CompositeTimeSeriesIterator.Fields(mySeriesToFields[ts], mySeriesToAspectFields[ts]);
                }
                else
                {
                    mapOfIters[ts.GetSmallerOrEqualIterator(d)] = new CompositeTimeSeriesIterator.Fields(mySeriesToFields[ts], mySeriesToAspectFields[ts]);
                }
            }

            return mapOfIters;
        }

        /// <summary>
        /// Returns the first input whose contributed set, regular or special as the field requires,
        /// contains the field. For open, high, low and close the first input is returned even when
        /// it does not contribute them.
        /// </summary>
        private TimeSeries FindSeriesFor(TimeSeriesField field)
        {
            var canBasicStillBeSupported = true;

            foreach (var ts in mySeries)
            {
                if (field.IsSpecialField && mySeriesToAspectFields[ts].Contains(field) ||
                    !field.IsSpecialField && mySeriesToFields[ts].Contains(field) ||
                    (
                        canBasicStillBeSupported &&
                        (
                            field == StandardFields.open ||
                            field == StandardFields.high ||
                            field == StandardFields.low ||
                            field == StandardFields.close
                        )
                    )
                )
                {
                    return ts;
                }

                // Cleared after the first input, so the open, high, low and close shortcut applies
                // to the first input only, and null is returned when no later input contributes
                // the field.
                canBasicStillBeSupported = false;
            }

            return null;
        }

    }
}
