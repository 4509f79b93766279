/*
 * Serves a fixed list of bars to series iterators by position and answers questions about fields
 * on them. Field filtering and more-data requests are delegated to the two callbacks given at
 * construction. Completeness comes from the request information, and a special child field of a
 * tick series is checked through its parent.
 */
using System;
using System.Collections.Generic;
using com.dallezo.jmafkit.marketcenter.defaultseriesiterator;
using com.dallezo.jmafkit.marketcenter.liberator.objects;
using com.dallezo.jmaf.charts;

namespace com.dallezo.jmafkit.marketcenter.liberator.data.seriesiterator
{
    public class CQSeriesIteratorSupplier : SeriesIteratorSupplier
    {
        private readonly CloudQuantDataSet myDataset;
        private readonly Aggregation myAggregation;
        private readonly TimeSeriesRequestInformation myRequestInfo;

        private readonly Func<TimeSeriesField, TimeSeriesField> filterDefaultField;
        private readonly Action<TimeSeriesField> requestMoreDataFor;

        /// <summary>
        /// This is the caller's list, stored without copying, so bars added to it later show up in
        /// ElementCount and in the position lookups.
        /// </summary>
        private readonly List<GenericBarData> myBars;

        public CQSeriesIteratorSupplier(CloudQuantDataSet dataset, Aggregation aggregation,
            TimeSeriesRequestInformation requestInfo, List<GenericBarData> bars,
           Func<TimeSeriesField, TimeSeriesField> filterDefaultField, Action<TimeSeriesField> requestMoreDataFor)
        {
            myDataset = dataset;
            myAggregation = aggregation;
            myRequestInfo = requestInfo;

            this.filterDefaultField = filterDefaultField;
            this.requestMoreDataFor = requestMoreDataFor;
            myBars = bars;
        }

        public virtual int ElementCount
        {
            get
            {

                return myBars.Count;
            }
        }


        public virtual bool Empty
        {
            get { return myBars.Count == 0; }
        }

        /// <summary>
        /// Positions are not checked here; an index outside 0 to ElementCount - 1 throws
        /// ArgumentOutOfRangeException from the list.
        /// </summary>
        public virtual DateTime GetSeriesElementDateAt(int pos)
        {

            return myBars[pos].DateTime;
        }

        public virtual Object GetSeriesElementAt(int pos)
        {


            return myBars[pos];

        }

        public virtual Aggregation Aggregation
        {
            get { return myAggregation; }
        }

        /// <summary>
        /// A field that the filter maps to null counts as absent. For any aggregation other than
        /// TICK, a special field is checked on the bar through its DefaultChildField rather than
        /// directly.
        /// </summary>
        public virtual bool HasValueForFieldAt(int atPos, TimeSeriesField field)
        {
            field = filterDefaultField(field);
            if (field == null)
                return false;

            GenericBarData bar = (GenericBarData) GetSeriesElementAt(atPos);

            if (Aggregation != Aggregation.TICK && field.IsSpecialField)
            {
                return bar.HasValueForField((field as SpecialTimeSeriesField).DefaultChildField);
            }
            else
            {
                return bar.HasValueForField(field);
            }
        }

        /// <summary>
        /// For a special child field whose parent is a tick field of this dataset, the request
        /// information is asked about the parent. Any other field is asked about directly.
        /// </summary>
        public virtual bool IsComplete(TimeSeriesField tsField)
        {
            return myRequestInfo.IsComplete(tsField.IsSpecialChildField && myDataset.IsTickTimeSeriesField(((SpecialChildTimeSeriesField)tsField).ParentField)
                ? ((SpecialChildTimeSeriesField)tsField).ParentField : tsField);
        }


        public virtual TimeSeriesField FilterDefaultField(TimeSeriesField field)
        {
            return filterDefaultField(field);
        }

        public virtual void RequestMoreDataFor(TimeSeriesField field)
        {
            requestMoreDataFor(field);
        }
    }
}
