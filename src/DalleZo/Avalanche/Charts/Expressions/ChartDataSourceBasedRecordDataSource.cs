/*
 * Exposes a chart data source as a record data source. The constructor holds a reference to the
 * source and its time series and resolves the series' default field by name. GetRecord then lazily
 * builds one TimeSeriesBasedRecord from that series, field and offset. References pair up: each
 * value returned from GetChartDataSource, GetRecord and GetErgonomicName carries one reference for
 * the caller, and dispose releases what this object holds. After deserialization, the callback
 * restores the source's count and the series.
 */
using System;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Expressions;
using System.Runtime.Serialization;
using DalleZo.Utility;

namespace DalleZo.Avalanche.Charts.Expressions
{
    using TimeSeriesField = TimeSeriesSuite.TimeSeriesField;

    /// <summary>
    /// A record based on a chart data source
    /// </summary>
    [Serializable]
    public class ChartDataSourceBasedRecordDataSource : RefCountedImpl, RecordDataSource, System.Runtime.Serialization.IDeserializationCallback
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ChartDataSourceBasedRecordDataSource(ChartDataSource dataSource, int timeSeriesOffset)
        {
            // The source stays held for this object's lifetime and is released in dispose.
            myDataSource = dataSource;
            myDataSource.IncrementRefCount();

            // Kept as held; dispose decrements it, and the deserialization callback fetches it
            // again because it is not serialized.
            myTimeSeries = dataSource.GetTimeSeries();
            myTimeSeriesOffset = timeSeriesOffset;

            String s = myTimeSeries.DefaultField.Name;
            // A series with no default field name gets TimeSeriesField.None and skips the lookup.
            if (s == null)
            {
                myDefaultField = TimeSeriesField.None;
                return;
            }

            // Names are compared without regard to case using the invariant culture, so a default
            // name "close" finds a field named "Close".
            foreach (TimeSeriesField f in myTimeSeries.Fields)
            {
                if (f.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture)
                    == s.ToUpper(System.Globalization.CultureInfo.InvariantCulture))
                {
                    myDefaultField = f;
                    return;
                }
            }
            // Drops this object's own reference before throwing, so the references taken above are
            // not left held by an object the caller never receives.
            DecrementRefCount();
            throw new ExpressionException("Field " + s + " not found", new InputPosition(0, 0));
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ChartDataSourceBasedRecordDataSource(ChartDataSource dataSource)
            : this(dataSource, -1)
        {
        }

        /// <summary>
        /// Implement RecordDataSource
        /// </summary>       
        /// <returns></returns>
        public ChartDataSource GetChartDataSource()
        {
            // The caller gets its own reference and must decrement it.
            myDataSource.IncrementRefCount();
            return myDataSource;
        }
        /// <summary>
        /// Implement RecordDataSource
        /// </summary>       
        /// <returns></returns>
        public Record GetRecord()
        {
            // The record is built on first request and cached; it is not serialized, so after
            // deserialization it is rebuilt here.
            if (myRecord == null)
            {
                CreateRecord();
            }
            // Each call adds a reference for the caller; the cached reference is released in
            // dispose.
            myRecord.IncrementRefCount();
            return myRecord;
        }
        private void CreateRecord()
        {
            myRecord = new TimeSeriesBasedRecord(myTimeSeries, myDefaultField, myTimeSeriesOffset);
        }
        /// <summary>
        /// Implement RecordDataSource
        /// </summary>       
        /// <returns></returns>
        public LiveFormatDef GetFormatDef()
        {
            return myDataSource.GetFormatDef();
        }
        /// <summary>
        /// Implement RecordDataSource
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            String s = myDataSource.GetName(KindOfName.ShortAsDisplayed);
            // -1 means no offset, as passed by the one-argument constructor; with name "X" and
            // offset 3 the result is "X(3)".
            if (myTimeSeriesOffset != -1)
            {
                return s + "(" + myTimeSeriesOffset.ToString() + ")";
            }
            return s;
        }
        /// <summary>
        /// Implement RecordDataSource
        /// </summary>
        /// <returns></returns>
        public ErgonomicName GetErgonomicName()
        {
            var c = new DalleZo.Avalanche.Utility.CompoundErgonomicName();
            var e = myDataSource.GetErgonomicName();
            c.Append(e);
            // The source's name is released once appended, so the caller owns only the compound
            // name.
            e.DecrementRefCount();
            if (myTimeSeriesOffset != -1)
            {
                c.Append("(" + myTimeSeriesOffset.ToString() + ")");
            }
            return c;
        }
        /// <summary>
        /// Implement RecordDataSource
        /// </summary>
        /// <returns></returns>
        public TimeZoneOffset GetTimeZoneOffset()
        {
            return myDataSource.GetTimeZoneOffset();
        }


        /// <summary>
        /// Implement RefCountImpl
        /// </summary>     
        /// <returns></returns>
        protected override void dispose()
        {
            // Releases the references taken in the constructor or in the deserialization callback.
            myTimeSeries.DecrementRefCount();
            myDataSource.DecrementRefCount();

            myTimeSeries = null;
            myDataSource = null;
            // Only a record already built by GetRecord holds a reference to release.
            if (myRecord != null)
            {
                myRecord.DecrementRefCount();
                myRecord = null;
            }
        }

        /// <summary>
        /// Implement IDeserializationCallback
        /// </summary>   
        /// <returns></returns>
        void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(object sender)
        {
            // Deserialization runs no constructor, so the source's reference is taken again here
            // and the non-serialized series is fetched anew.
            myDataSource.IncrementRefCount();
            myTimeSeries = myDataSource.GetTimeSeries();
        }

        private ChartDataSource myDataSource;
        [NonSerialized]
        private TimeSeries myTimeSeries;
        /// <summary>
        /// Serialized, so the constructor's name lookup is not repeated after deserialization.
        /// </summary>
        private TimeSeriesField myDefaultField;
        private int myTimeSeriesOffset;
        [NonSerialized]
        private TimeSeriesBasedRecord myRecord;
    }
}
