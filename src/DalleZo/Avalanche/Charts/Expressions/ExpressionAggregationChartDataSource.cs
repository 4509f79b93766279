/*
 * Wraps another chart data source so that its time series is regrouped by
 * ExpressionAggregationTimeSeries into bars of the parent aggregation. Names, fields, format,
 * time-zone offset and extended info are passed through to the wrapped source, and only the time
 * series is replaced. That series is built on first request and cached. A reference on the wrapped
 * source is held from construction, or from deserialization, until dispose.
 */
using System;
using System.Runtime.Serialization;
using DalleZo.Avalanche;
using DalleZo.Avalanche.TimeSeriesSuite;


namespace DalleZo.Avalanche.Charts.Expressions
{
    public class ExpressionAggregationChartDataSource : ArithmeticResultChartDataSource, QuestionablyLinear, IDeserializationCallback
    {
        ChartDataSource myDataSource;
        ExpressionTimeSeriesPropertiesProxy myTimeSeriesProperties;
        TimeSeries myTimeSeries;

        /// <summary>
        /// Takes a reference on the wrapped source, which dispose releases. Setting
        /// SpecialIntradayHandling on the shared properties is one of the conditions
        /// ExpressionAggregationTimeSeries checks before it regroups; without it that series only
        /// forwards.
        /// </summary>
        public ExpressionAggregationChartDataSource(ChartDataSource ds, ExpressionTimeSeriesPropertiesProxy tsp)
        {
            myDataSource = ds;
            myDataSource.IncrementRefCount();
            myTimeSeriesProperties = tsp;
            tsp.SpecialIntradayHandling = true;
        }

        public bool IsLinear
        {
            get
            {
                // Linearity follows the wrapped source.
                return IsDataSourceLinear(myDataSource);
            }
        }

        public override bool IsAggregationSpecific()
        {
            return myDataSource.IsAggregationSpecific();
        }

        public override bool IsWithDefaultField()
        {
            return true;
        }

        public override ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime d)
        {
            return myDataSource.GetExtendedTimeSeriesInfoAtTime(d);
        }

        public override ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime d1, DateTime d, DateTime d2)
        {
            return myDataSource.GetExtendedTimeSeriesInfoAtTime(d1, d, d2);
        }

        public override bool TimeSeriesHasFirstTime
        {
            get { return myDataSource.TimeSeriesHasFirstTime; }
        }

        public override String GetNameAsEntered()
        {
            return myDataSource.GetName(KindOfName.ShortAsEntered);
        }

        public override String GetCommonName()
        {
            return myDataSource.GetName(KindOfName.Common);
        }

        public override String GetIndividualName()
        {
            return myDataSource.GetName(KindOfName.Individual);
        }

        public override ErgonomicName GetErgonomicName()
        {
            return myDataSource.GetErgonomicName();
        }

        public override TimeSeriesField[] Fields
        {
            get { return myDataSource.Fields; }
        }

        public override TimeZoneOffset GetTimeZoneOffset()
        {
            return myDataSource.GetTimeZoneOffset();
        }

        public override LiveFormatDef GetFormatDef()
        {
            return myDataSource.GetFormatDef();
        }

        /// <summary>
        /// Builds the regrouping wrapper once and caches it. The wrapper takes its own reference on
        /// the source series, so the reference returned by GetTimeSeries is released at once. Each
        /// call adds a reference for the caller to release, and the cache holds one more until
        /// dispose.
        /// </summary>
        public override TimeSeries GetTimeSeries()
        {
            if (myTimeSeries == null)
            {
                TimeSeries ts = myDataSource.GetTimeSeries();
                myTimeSeries = new ExpressionAggregationTimeSeries(ts, 
                    myTimeSeriesProperties);
                ts.DecrementRefCount();
            }
            myTimeSeries.IncrementRefCount();
            return myTimeSeries;
        }

        /// <summary>
        /// Releases the cached series only if GetTimeSeries ever built it, then releases the
        /// wrapped source.
        /// </summary>
        protected override void dispose()
        {
            base.dispose();
            if (myTimeSeries != null)
            {
                myTimeSeries.DecrementRefCount();
            }
            myDataSource.DecrementRefCount();

        }

        /// <summary>
        /// Takes the reference on the wrapped source again for an instance restored by
        /// deserialization, to balance the release in dispose.
        /// </summary>
        protected override void OnDeserialization()
        {
            base.OnDeserialization();
            myDataSource.IncrementRefCount();
        }

        /// <summary>
        /// Sends the framework's callback to the overridable OnDeserialization.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(Object sender)
        {
            OnDeserialization();
        }
    }
}
