/*
 * Presents several time series iterators as one, each paired with the fields it serves. Moves are
 * delegated to a CompositeTimeSeriesIterationAlgorithm built over the same iterator objects, so
 * stepping the composite moves the dictionary's keys. A read looks up the first iterator that
 * claims the field and returns its value only when that iterator's time equals the composite time.
 * Otherwise, or when no iterator claims the field, the read returns an undefined marker, null or
 * an empty ShortBarData. Context values are forwarded to the children that accept them.
 */
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.dallezo.jmafkit.marketcenter.defaultseriesiterator
{
    public class CompositeTimeSeriesIterator : com.dallezo.jmaf.charts.TimeSeriesIteratorWithContext
    {
        /// <summary>
        /// Holds the shared time; Increment, Decrement, GetTime and AtHead go straight to it.
        /// </summary>
        private CompositeTimeSeriesIterationAlgorithm myIterationAlgorithm;

        /// <summary>
        /// Scratch fields overwritten on every read; GetTime never returns them and reads the
        /// algorithm instead.
        /// </summary>
        private DateTime myTime;
        private DateTime myHelperReadTime;

        /// <summary>
        /// Field sets one child answers for; the aspect set also matches special child fields
        /// through their parent field.
        /// </summary>
        public class Fields
        {
            internal HashSet<TimeSeriesField> myFields;
            internal HashSet<TimeSeriesField> myAspectFields;

            public Fields(HashSet<TimeSeriesField> fields, HashSet<TimeSeriesField> aspectFields)
            {
                myFields = fields;
                myAspectFields = aspectFields;
            }

            public virtual bool ContainsField(TimeSeriesField field)
            {
                return myFields.Contains(field) || myAspectFields.Contains(field);
            }

            public virtual bool ContainsAspectField(TimeSeriesField aspectField)
            {
                return myAspectFields.Contains(aspectField);
            }
        }

        /// <summary>
        /// Dictionary keys can't be null, so every child handed to the algorithm is non-null.
        /// </summary>
        private Dictionary<TimeSeriesIterator, Fields> mySeriesIterators;

        public
     CompositeTimeSeriesIterator(Dictionary<TimeSeriesIterator, Fields> seriesIterators)
        {
            mySeriesIterators = seriesIterators;

            // The keys are gathered into a set for the algorithm, which starts its time at the
            // latest time among the children not at head.
            myIterationAlgorithm = new CompositeTimeSeriesIterationAlgorithm(
                CompositeTimeSeriesIterationAlgorithm.ToSimpleDateTimeIteratorSet(
                    mySeriesIterators.Keys.Select((it) =>
                    { return (SimpleDateTimeIterator)it; }).ToHashSet()));
        }

        public
     CompositeTimeSeriesIterator(CompositeTimeSeriesIterator other)
        {
            // Each child is copied through MakeCopy, while its Fields object is shared with the
            // source; this composite moves the copies, not the source's children.
            mySeriesIterators = new Dictionary<TimeSeriesIterator, Fields>();
            foreach (TimeSeriesIterator it in other.mySeriesIterators.Keys)
            {
                mySeriesIterators[(it.MakeCopy() as TimeSeriesIterator)] = other.mySeriesIterators[it];
            }
            myTime = other.myTime;
            myHelperReadTime = other.myHelperReadTime;

            // The algorithm is rebuilt rather than copied, so its time is recomputed as the latest
            // time among the copied children not at head, which can differ from the source's
            // current time.
            myIterationAlgorithm = new CompositeTimeSeriesIterationAlgorithm(
                CompositeTimeSeriesIterationAlgorithm.ToSimpleDateTimeIteratorSet(
                    mySeriesIterators.Keys.Select((it) =>
                    { return (SimpleDateTimeIterator)it; }).ToHashSet()));
        }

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

        public virtual bool AtHead
        {
            get
            {
                return myIterationAlgorithm.AtHead;
            }
        }

        public virtual object ReadField(TimeSeriesField field)
        {
            // Reads without an offset use history offset 0.
            return ReadField(field, 0);
        }

        public virtual int ReadIntField(TimeSeriesField field)
        {
            return ReadIntField(field, 0);
        }

        public virtual long ReadLongField(TimeSeriesField field)
        {
            return ReadLongField(field, 0);
        }

        public virtual double ReadDoubleField(TimeSeriesField field)
        {
            return ReadDoubleField(field, 0);
        }

        public virtual bool HistoryAvailable
        {
            get
            {
                // True if any child reports history, and false when there are no children.
                foreach (TimeSeriesIterator it in mySeriesIterators.Keys)
                {
                    if (it.HistoryAvailable)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public virtual object ReadField(TimeSeriesField field, int historyOffset)
        {
            TimeSeriesIterator inputIterator = FindIteratorBasedOn(field);
            // A field that no child claims gives an empty ShortBarData for special fields and null
            // otherwise.
            if (inputIterator == null)
            {
                if (field.IsSpecialField)
                {
                    return new ShortBarData();
                }
                return null;
            }

            // A child whose time differs from the composite time has no bar at this step, e.g.
            // composite at 10:01 with the claiming child at 10:00 returns the empty result and not
            // the 10:00 value.
            myHelperReadTime = inputIterator.GetTime();
            myTime = myIterationAlgorithm.GetTime();

            // check if this iterator is not behind on another one
            // (i.e. custom iterator defines on what to stop)
            if (myHelperReadTime != myTime)
            {
                // no bar data available atm
                if (field.IsSpecialField)
                {
                    return new ShortBarData();
                }
                return null;
            }
            return inputIterator.ReadField(field, historyOffset);
        }

        public virtual int ReadIntField(TimeSeriesField field, int historyOffset)
        {
            // Uses the same lookup and time check as ReadField, with Price.undefinedInt marking no
            // value.
            TimeSeriesIterator inputIterator = FindIteratorBasedOn(field);
            if (inputIterator == null)
            {
                return Price.undefinedInt;
            }

            myHelperReadTime = inputIterator.GetTime();
            myTime = myIterationAlgorithm.GetTime();

            // check if this iterator is not behind on another one
            // (i.e. custom iterator defines on what to stop)
            if (myHelperReadTime != myTime)
            {
                return Price.undefinedInt;
            }
            return inputIterator.ReadIntField(field, historyOffset);
        }

        public virtual long ReadLongField(TimeSeriesField field, int historyOffset)
        {
            TimeSeriesIterator inputIterator = FindIteratorBasedOn(field);
            if (inputIterator == null)
            {
                // The int undefined marker is widened to long here.
                return Price.undefinedInt;
            }

            myHelperReadTime = inputIterator.GetTime();
            myTime = myIterationAlgorithm.GetTime();

            // check if this iterator is not behind on another one
            // (i.e. custom iterator defines on what to stop)
            if (myHelperReadTime != myTime)
            {
                return Price.undefinedInt;
            }
            return inputIterator.ReadLongField(field, historyOffset);
        }

        public virtual double ReadDoubleField(TimeSeriesField field, int historyOffset)
        {
            TimeSeriesIterator inputIterator = FindIteratorBasedOn(field);
            if (inputIterator == null)
            {
                // Price.undefined marks a missing double.
                return Price.undefined;
            }

            myHelperReadTime = inputIterator.GetTime();
            myTime = myIterationAlgorithm.GetTime();

            // check if this iterator is not behind on another one
            // (i.e. custom iterator defines on what to stop)
            if (myHelperReadTime != myTime)
            {
                return Price.undefined;
            }
            return inputIterator.ReadDoubleField(field, historyOffset);
        }

        public virtual SimpleDateTimeIterator MakeCopy()
        {
            return new CompositeTimeSeriesIterator(this);
        }

        public virtual int BarIndex
        {
            get
            {
                // Always 0 for the composite, whatever the children's bar indexes are.
                return 0;
            }
        }

        public virtual void PutInContext(TimeSeriesContextKey key, object value)
        {
            // forward to all iterators
            foreach (TimeSeriesIterator iter in mySeriesIterators.Keys)
            {
                // Children without context support are skipped silently.
                if (!(iter is TimeSeriesIteratorWithContext))
                {
                    continue;
                }
                ((TimeSeriesIteratorWithContext)iter).PutInContext(key, value);
            }
        }

        /// <summary>
        /// Setting this tells the given child to use settle values where close, or open, high and
        /// low, are missing; children without context support are ignored.
        /// </summary>
        private TimeSeriesIterator ContextForInputIterator
        {
            set
            {
                if (!(value is TimeSeriesIteratorWithContext))
                {
                    return;
                }
                ((TimeSeriesIteratorWithContext)value).PutInContext(TimeSeriesContextKey.useSettleWhereNoCloseAvailable, true);
                ((TimeSeriesIteratorWithContext)value).PutInContext(TimeSeriesContextKey.useSettleWhereNoOpenHighLowAvailable, true);
            }
        }


        private TimeSeriesIterator FindIteratorBasedOn(TimeSeriesField field)
        {
            // Returns the first entry whose Fields serve the field, or whose aspect set holds the
            // parent of a special child field; if several entries match, the one returned depends
            // on dictionary enumeration order, and null means no child serves the field.
            foreach (KeyValuePair<TimeSeriesIterator, Fields> e in mySeriesIterators)
            {
                Fields f = e.Value;
                if (f.ContainsField(field) || (field.IsSpecialChildField && f.ContainsAspectField(((SpecialChildTimeSeriesField)field).ParentField)))
                {
                    return e.Key;
                }
            }
            return null;
        }
    }
}
