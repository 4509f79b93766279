/*
 * Moves one per-field iterator for each requested field of a FieldBasedTimeSeries together, as a
 * single time series iterator. A CompositeTimeSeriesIterationAlgorithm built over those field
 * iterators owns the shared current time, the stepping and the head state. The static factories
 * choose where every field iterator starts: at the head, at the last entry at or before a given
 * time, or at the last bar. Each read looks up the field's own iterator and returns an undefined
 * marker when that iterator's time differs from the composite time, unless fill-forward is on.
 * Copying copies each field iterator and rebuilds the algorithm over the copies.
 */
using com.dallezo.jmaf.charts;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace com.dallezo.jmafkit.marketcenter.defaultseriesiterator
{
    public class MultiFieldBasedTimeSeriesIterator : TimeSeriesIteratorWithContext, TimeSeriesIterator, SimpleDateTimeIterator
    {

        /// <summary>
        /// Fixed at construction; when true, reads return the field iterator's value even when its
        /// time differs from the composite time.
        /// </summary>
        private readonly bool myFillForward;
        /// <summary>
        /// Has the same effect on reads as myFillForward but is switched at runtime by
        /// TurnForcedFillForward; the copy constructor does not carry it over, so a copy starts
        /// with it off.
        /// </summary>
        private bool myForcedFillForward;
        /// <summary>
        /// The values of this map are exactly the iterators handed to myIterationAlgorithm, so
        /// reads and stepping act on the same objects.
        /// </summary>
        private Dictionary<TimeSeriesField, FieldBasedTimeSeriesIterator> myFieldToFieldIterator;
        /// <summary>
        /// Kept so the copy constructor can enumerate the fields to copy.
        /// </summary>
        private HashSet<TimeSeriesField> myFields;

        /// <summary>
        /// With no field iterators this default algorithm is what Increment, Decrement, GetTime and
        /// AtHead use.
        /// </summary>
        private CompositeTimeSeriesIterationAlgorithm myIterationAlgorithm = new CompositeTimeSeriesIterationAlgorithm();

        /// <summary>
        /// Scratch values for the read methods: the field iterator's time and the composite time
        /// being compared.
        /// </summary>
        private DateTime myTmp1;
        private DateTime myTmp2;

        /// <summary>
        /// When other is null only myFillForward is set; otherwise every field is copied and gets
        /// its own algorithm.
        /// </summary>
        private MultiFieldBasedTimeSeriesIterator(MultiFieldBasedTimeSeriesIterator other)
        {
            if (other != null)
            {
                myFillForward = other.myFillForward;
                int c = other.myFields.Count();
                if (c > 0)
                {
                    myFieldToFieldIterator = new Dictionary<TimeSeriesField, FieldBasedTimeSeriesIterator>(c);
                    myFields = new HashSet<TimeSeriesField>(c);
                    foreach (TimeSeriesField field in other.myFields)
                    {
                        // The null-conditional MakeCopy below keeps a field with no iterator
                        // mapped to null instead of throwing.
                        FieldBasedTimeSeriesIterator iteri = CommonUtility.DictionaryUtility.SafeGet(other.myFieldToFieldIterator, field);
                        myFields.Add(field);
                        FieldBasedTimeSeriesIterator iter = iteri?.MakeCopy() as FieldBasedTimeSeriesIterator;
                        myFieldToFieldIterator[field] = iter;
                    }
                    // The algorithm is rebuilt over the copied iterators so that stepping the copy
                    // goes through them and not through those of other.
                    myIterationAlgorithm = new CompositeTimeSeriesIterationAlgorithm(
                            CompositeTimeSeriesIterationAlgorithm.ToSimpleDateTimeIteratorSet(
                                    new HashSet<FieldBasedTimeSeriesIterator>(myFieldToFieldIterator.Values)));
                }
                else
                {
                    myFieldToFieldIterator = new Dictionary<TimeSeriesField, FieldBasedTimeSeriesIterator>(0);
                    myFields = new HashSet<TimeSeriesField>(0);
                }
            }
            else
            {
                myFillForward = false;
            }
        }

        /// <summary>
        /// Positions every field iterator by dateTime, where DateTime.MinValue selects the head of
        /// each field.
        /// </summary>
        private MultiFieldBasedTimeSeriesIterator(bool fillForward, FieldBasedTimeSeries series, DateTime dateTime, params TimeSeriesField[] fields)
        {
            myFillForward = fillForward;
            if (series == null || fields == null)
            {
                myFieldToFieldIterator = new Dictionary<TimeSeriesField, FieldBasedTimeSeriesIterator>(0);
                myFields = new HashSet<TimeSeriesField>(0);
                myIterationAlgorithm = new CompositeTimeSeriesIterationAlgorithm();
                return;
            }
            int L = fields.Length;

            // With an empty field list the maps and field set stay empty while the default
            // algorithm is kept.
            myFieldToFieldIterator = new Dictionary<TimeSeriesField, FieldBasedTimeSeriesIterator>(0);
            myFields = new HashSet<TimeSeriesField>(0);
            if (L > 0)
            {
                myFieldToFieldIterator = new Dictionary<TimeSeriesField, FieldBasedTimeSeriesIterator>(L);
                myFields = new HashSet<TimeSeriesField>(L);

                foreach (TimeSeriesField field in fields)
                {
                    myFields.Add(field);
                    FieldBasedTimeSeriesIterator iter;
                    // DateTime.MinValue is the value GetHead passes; any other time puts each
                    // field at its last entry at or before dateTime.
                    if (dateTime == DateTime.MinValue)
                    {
                        iter = series.GetHeadFor(field);
                    }
                    else
                    {
                        iter = series.GetSmallerOrEqualIteratorFor(field, dateTime);
                    }

                    myFieldToFieldIterator[field] = iter;
                }
                // The values pass through a HashSet, so one iterator instance reachable from
                // several fields is stepped only once.
                myIterationAlgorithm = new CompositeTimeSeriesIterationAlgorithm(
                        CompositeTimeSeriesIterationAlgorithm.ToSimpleDateTimeIteratorSet(
                                new HashSet<FieldBasedTimeSeriesIterator>(myFieldToFieldIterator.Values)));
            }
        }

        /// <summary>
        /// Same setup as the positioned constructor, but every field starts at its last bar.
        /// </summary>
        private MultiFieldBasedTimeSeriesIterator(bool fillForward, FieldBasedTimeSeries series, params TimeSeriesField[] fields)
        {
            myFillForward = fillForward;
            if (series == null || fields == null)
            {
                myFieldToFieldIterator = new Dictionary<TimeSeriesField, FieldBasedTimeSeriesIterator>(0);
                myFields = new HashSet<TimeSeriesField>(0);
                myIterationAlgorithm = new CompositeTimeSeriesIterationAlgorithm();
                return;
            }
            int L = fields.Length;

            myFieldToFieldIterator = new Dictionary<TimeSeriesField, FieldBasedTimeSeriesIterator>(0);
            myFields = new HashSet<TimeSeriesField>(0);
            if (L > 0)
            {
                myFieldToFieldIterator = new Dictionary<TimeSeriesField, FieldBasedTimeSeriesIterator>(L);
                myFields = new HashSet<TimeSeriesField>(L);

                foreach (TimeSeriesField field in fields)
                {
                    myFields.Add(field);
                    FieldBasedTimeSeriesIterator iter = series.GetLastBarIteratorFor(field);
                    myFieldToFieldIterator[field] = iter;
                }
                myIterationAlgorithm = new CompositeTimeSeriesIterationAlgorithm(
                    CompositeTimeSeriesIterationAlgorithm.ToSimpleDateTimeIteratorSet(
                        new HashSet<FieldBasedTimeSeriesIterator>(myFieldToFieldIterator.Values)));
            }
        }

        /// <summary>
        /// The params overloads pass a null field array through to the constructors, which then
        /// build an empty iterator.
        /// </summary>
        public static TimeSeriesIterator GetHead(FieldBasedTimeSeries series, params TimeSeriesField[] fields)
        {
            return new MultiFieldBasedTimeSeriesIterator(false, series, DateTime.MinValue, fields);
        }

        public static TimeSeriesIterator GetSmallerOrEqual(FieldBasedTimeSeries series, DateTime dateTime, params TimeSeriesField[] fields)
        {
            return GetSmallerOrEqual(false, series, dateTime, fields);
        }

        public static TimeSeriesIterator GetSmallerOrEqual(bool fillForward, FieldBasedTimeSeries series, DateTime dateTime, params TimeSeriesField[] fields)
        {
            return new MultiFieldBasedTimeSeriesIterator(fillForward, series, dateTime, fields);
        }

        public static TimeSeriesIterator GetLastBarIterator(FieldBasedTimeSeries series, params TimeSeriesField[] fields)
        {
            return new MultiFieldBasedTimeSeriesIterator(false, series, fields);
        }

        /// <summary>
        /// These collection overloads call ToArray first, so a null collection throws there instead
        /// of giving an empty iterator.
        /// </summary>
        public static TimeSeriesIterator GetHead(FieldBasedTimeSeries series, ICollection<TimeSeriesField> fields)
        {
            return new MultiFieldBasedTimeSeriesIterator(false, series, DateTime.MinValue, fields.ToArray());
        }

        public static TimeSeriesIterator GetSmallerOrEqual(FieldBasedTimeSeries series, DateTime dateTime, ICollection<TimeSeriesField> fields)
        {
            return GetSmallerOrEqual(false, series, dateTime, fields);
        }

        public static TimeSeriesIterator GetSmallerOrEqual(bool fillForward, FieldBasedTimeSeries series, DateTime dateTime, ICollection<TimeSeriesField> fields)
        {
            return new MultiFieldBasedTimeSeriesIterator(fillForward, series, dateTime, fields.ToArray());
        }

        public static TimeSeriesIterator GetLastBarIterator(FieldBasedTimeSeries series, ICollection<TimeSeriesField> fields)
        {
            return new MultiFieldBasedTimeSeriesIterator(false, series, fields.ToArray());
        }

        /// <summary>
        /// Stepping goes only through the composite algorithm, which moves the field iterators and
        /// sets the time that the reads compare against.
        /// </summary>
        public virtual bool Increment()
        {
            return myIterationAlgorithm.Increment();
        }

        public virtual bool Decrement()
        {
            return myIterationAlgorithm.Decrement();
        }

        public virtual DateTime GetTime()
        {
            return myIterationAlgorithm.GetTime();
        }

        public virtual bool AtHead => myIterationAlgorithm.AtHead;

        /// <summary>
        /// Offset 0 reads the entry at the current position.
        /// </summary>
        public virtual object ReadField(TimeSeriesField field)
        {
            return ReadField(field, 0);
        }

        public virtual int ReadIntField(TimeSeriesField field)
        {
            return ReadIntField(field, 0);
        }

        public virtual double ReadDoubleField(TimeSeriesField field)
        {
            return ReadDoubleField(field, 0);
        }

        public virtual long ReadLongField(TimeSeriesField field)
        {
            return ReadLongField(field, 0);
        }

        /// <summary>
        /// True when at least one field iterator has history; false when there are no fields.
        /// </summary>
        public virtual bool HistoryAvailable => myFieldToFieldIterator.Values.Aggregate(false, (current, iter) => current | iter.HistoryAvailable);

        /// <summary>
        /// Example: composite time 10:01 while this field's iterator sits at 10:00 because the
        /// field has no 10:01 entry; without either fill-forward flag the result is null, with one
        /// of them it is the 10:00 value.
        /// </summary>
        public virtual object ReadField(TimeSeriesField field, int historyOffset)
        {
            FieldBasedTimeSeriesIterator iterator = CommonUtility.DictionaryUtility.SafeGet(myFieldToFieldIterator, field);
            if (iterator == null)
            {
                return null;
            }
            myTmp1 = iterator.GetTime();
            myTmp2 = GetTime();
            if (!myForcedFillForward && !myFillForward && myTmp1 != myTmp2)
            {
                return null;
            }
            return iterator.ReadField(historyOffset);
        }

        /// <summary>
        /// Same time check as ReadField, returning Price.undefinedInt for a missing iterator or a
        /// time mismatch.
        /// </summary>
        public virtual int ReadIntField(TimeSeriesField field, int historyOffset)
        {
            FieldBasedTimeSeriesIterator iterator = CommonUtility.DictionaryUtility.SafeGet(myFieldToFieldIterator, field);
            if (iterator == null)
            {
                return jmaf.util.Price.undefinedInt;
            }
            myTmp1 = iterator.GetTime();
            myTmp2 = GetTime();
            if (!myForcedFillForward && !myFillForward && myTmp1 != myTmp2)
            {
                return jmaf.util.Price.undefinedInt;
            }
            return iterator.ReadIntField(historyOffset);
        }

        /// <summary>
        /// Same time check as ReadField, returning Price.undefined for a missing iterator or a time
        /// mismatch.
        /// </summary>
        public virtual double ReadDoubleField(TimeSeriesField field, int historyOffset)
        {
            FieldBasedTimeSeriesIterator iterator = CommonUtility.DictionaryUtility.SafeGet(myFieldToFieldIterator, field);
            if (iterator == null)
            {
                return jmaf.util.Price.undefined;
            }
            myTmp1 = iterator.GetTime();
            myTmp2 = GetTime();
            if (!myForcedFillForward && !myFillForward && myTmp1 != myTmp2)
            {
                return jmaf.util.Price.undefined;
            }
            return iterator.ReadDoubleField(historyOffset);
        }

        /// <summary>
        /// Same time check as ReadField, with long.MinValue as the undefined result.
        /// </summary>
        public virtual long ReadLongField(TimeSeriesField field, int historyOffset)
        {
            FieldBasedTimeSeriesIterator iterator = CommonUtility.DictionaryUtility.SafeGet(myFieldToFieldIterator, field);
            if (iterator == null)
            {
                return long.MinValue;
            }
            myTmp1 = iterator.GetTime();
            myTmp2 = GetTime();
            if (!myForcedFillForward && !myFillForward && myTmp1 != myTmp2)
            {
                return long.MinValue;
            }
            return iterator.ReadLongField(historyOffset);
        }

        public SimpleDateTimeIterator MakeCopy()
        {
            return new MultiFieldBasedTimeSeriesIterator(this);
        }

        /// <summary>
        /// Takes the largest index among the field iterators, starting from 0: with indexes 5 and 7
        /// the result is 7, and with no fields it is 0.
        /// </summary>
        public virtual int BarIndex => myFieldToFieldIterator.Values.Aggregate(0, (current, iter) => Math.Max(current, iter.BarIndex));

        /// <summary>
        /// The key and value go to every field iterator, so each of them sees the same context.
        /// </summary>
        public void PutInContext(TimeSeriesContextKey key, object value)
        {
            foreach (FieldBasedTimeSeriesIterator iter in myFieldToFieldIterator.Values)
            {
                iter.PutInContext(key, value);
            }
        }

        public virtual bool Complete
        {
            get
            {
                // True only when no field iterator is incomplete, which also makes an iterator
                // with no fields complete.
                return myFieldToFieldIterator.Values.Any(iter => !iter.Complete) == false;
            }
        }

        public virtual void TurnForcedFillForward(bool onOff)
        {
            myForcedFillForward = onOff;
        }
    }
}
