/*
 * Provides a chart data source whose series has the same double at every time. The constructor and
 * the deserializing constructor both go through Init. Init builds a ConstDoubleTimeSeries, a name
 * taken from the value, a fixed price format and a zero time-zone offset, passes them to SetAll,
 * and then releases its own references. The series gives out ConstDoubleTimeSeriesIterator
 * objects, which step through simulated times for the aggregation and return the constant on every
 * double read. Only the value is serialized; the Kit and the properties come from the streaming
 * context when the object is read back.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using Param = CommonUtility.Param;

namespace DalleZo.Avalanche.Charts.Expressions
{
    [Serializable()]
    public class ConstDoubleChartDataSource : ChartDataSourceBase, ISerializable
    {
        /// <summary>
        /// The constant that every double read returns. It is the only state written on
        /// serialization, and everything else is rebuilt from it in Init.
        /// </summary>
        private double myValue;

        public ConstDoubleChartDataSource(Kit kit, double value, TimeSeriesProperties tsp)
        {
            Init(kit, value, tsp);
        }

        /// <summary>
        /// Both constructors call this, so a new source and a deserialized one end up with the same
        /// series, name, format and offset.
        /// </summary>
        private void Init(Kit kit, double value, TimeSeriesProperties tsp)
        {
            myValue = value;
            TimeSeries ts = new ConstDoubleTimeSeries(kit, myValue, tsp);
            // Both parts of the name are the value's default ToString text, which follows the
            // current culture, so 1.5 may appear as 1.5 or as 1,5.
            ErgonomicName name = new SimpleErgonomicName(myValue.ToString(), myValue.ToString());
            // The price format is a fixed Standard one, whatever the size of the value.
            LiveFormatDef def = new SimpleLiveFormatDef(
                new FormatDefinition(PriceFormatType.Standard, 2, 1, 1, 1), StatusCode.Ok);
            TimeZoneOffset gmtOffset = new SimpleTimeZoneOffset(0);

            // The four objects reach SetAll before the references taken when they were created
            // here are released below; releasing them first could let an object go before it is
            // stored.
            SetAll(ts, def, name, gmtOffset);

            ts.DecrementRefCount();
            name.DecrementRefCount();
            def.DecrementRefCount();
            gmtOffset.DecrementRefCount();
        }

        /// <summary>
        /// Each entered, displayed or individual kind gives the value text, so 2.5 gives "2.5";
        /// Common and any other kind give an empty string.
        /// </summary>
        public override String GetName(KindOfName kind)
        {
            switch (kind)
            {
                case KindOfName.ShortAsEntered:
                case KindOfName.ShortAsDisplayed:
                case KindOfName.LongAsEntered:
                case KindOfName.Individual:
                case KindOfName.LongAsDisplayed:
                    return myValue.ToString();
                case KindOfName.Common:
                    return "";
            }
            return "";
        }

        public override bool IsAggregationSpecific()
        {
            return false;
        }

        public override bool IsWithDefaultField()
        {
            return false;
        }

        /// <summary>
        /// The source depends only on itself, since no other source feeds a constant.
        /// </summary>
        public override bool DependsOn(ChartDataSource chartDataSource)
        {
            return chartDataSource == this;
        }

        /// <summary>
        /// Only the value is written; the Kit and the TimeSeriesProperties must be supplied again
        /// when the object is read.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Value", myValue);
        }

        /// <summary>
        /// context.Context must be an IDictionary that holds the Kit under typeof(Kit) and the
        /// properties under the string key TimeSeriesProperties. A missing entry passes null on to
        /// Init, and a context of another type fails the cast.
        /// </summary>
        public ConstDoubleChartDataSource(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            IDictionary dict = (IDictionary)context.Context;

            Kit kit = (Kit)dict[typeof(Kit)];
            TimeSeriesProperties tsp = (TimeSeriesProperties)dict["TimeSeriesProperties"];
            double value = info.GetDouble("Value");
            Init(kit, value, tsp);
        }

    }

    /// <summary>
    /// A series with no stored data: it reports the one value at each time the aggregation
    /// produces, and this class raises none of its events.
    /// </summary>
    class ConstDoubleTimeSeries : RefCountedStatusSource, TimeSeries
    {
        double myValue;
        /// <summary>
        /// Set when the series is built, so LastTime stays at that moment and does not move
        /// forward.
        /// </summary>
        DateTime myDefaultLastTime = DateTime.Now;
        TimeSeriesProperties myTimeSeriesProperties;
        Kit myKit;

        public ConstDoubleTimeSeries(Kit kit, double value, TimeSeriesProperties tsp): base(StatusCode.Ok, new SimpleStatusDescription("Ok"))
        {
            myTimeSeriesProperties = tsp;
            myKit = kit;
            myValue = value;
        }

        public TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
        {
            return new ConstDoubleTimeSeriesIterator(myValue, d, myTimeSeriesProperties);
        }

        public event BarsInRangeChanged BarsInRangeChanged;

        public event FieldsChanged FieldsChanged;

        public bool Expired
        {
            get { return false; }
        }

        public TimeSeriesDataInfo GetDataInfo()
        {
            // FirstTime is DateTime.MinValue, so the reported range is open at its start.
            return new TimeSeriesDataInfo(FirstTime, LastTime, true, 0);
        }

        public TimeIterator GetSmallerOrEqualTimeIterator(DateTime d)
        {
            // The times come from the same kind of simulated iterator that the value iterator
            // uses, so both step through matching timestamps.
            return SimulatedTimeIterator.NewDefaultIteratorForAggregation(d, myTimeSeriesProperties.Aggregation);
        }

        public Aggregation GetAggregation()
        {
            return myTimeSeriesProperties.Aggregation;
        }

        public CanonicalSession[] GetSessions()
        {
            return null;
        }

        public event TimelineIdentityChanged TimelineIdentityChanged;

        public event TimelineChanged TimelineChanged;

        public event LastTimeChanged LastTimeChanged;

        public event FirstTimeChanged FirstTimeChanged;

        /// <summary>
        /// Each instance is its own timeline identity.
        /// </summary>
        public Object GetIdentity()
        {
            return this;
        }

        public DateTime LastTime
        {
            get { return myDefaultLastTime; }
        }

        public DateTime FirstTime
        {
            get { return DateTime.MinValue; }
        }

        public bool HasFirstTime
        {
            get { return false; }
        }

        public TimeSeriesField[] Fields
        {
            // A new array is built on each call, and each listed field reads back the same
            // constant through ReadDoubleField.
            get { return new TimeSeriesField[] { StandardFields.Open, StandardFields.High, StandardFields.Low, StandardFields.Close, StandardFields.Last, StandardFields.DefaultDoubleField }; }
        }

        public TimeSeriesField DefaultField
        {
            get { return StandardFields.Last; }
        }

        protected override void dispose()
        {
        }
    }

    /// <summary>
    /// Steps over simulated times for the aggregation and answers every double read with the
    /// constant, whichever field is asked for.
    /// </summary>
    class ConstDoubleTimeSeriesIterator : MarshalByRefObject, TimeSeriesIterator
    {
        private double myValue;
        private DateTime myDate;
        private TimeSeriesProperties myTimeSeriesProperties;
        private SimulatedTimeIterator myTimeIterator;

        public ConstDoubleTimeSeriesIterator(double value, DateTime d, TimeSeriesProperties timeSeriesProperties)
        {
            myValue = value;
            myDate = d;
            myTimeSeriesProperties = timeSeriesProperties;
            myTimeIterator = SimulatedTimeIterator.NewDefaultIteratorForAggregation(d, timeSeriesProperties.Aggregation);
        }

        /// <summary>
        /// Increment always reports success, so the iterator has no end; callers must stop on Time,
        /// not on the return value.
        /// </summary>
        public bool Increment()
        {
            myTimeIterator.Increment();
            return true;
        }

        /// <summary>
        /// Returning null gives the object a remoting lease that never expires.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public bool Decrement()
        {
            // Like Increment, Decrement returns true whatever the position.
            myTimeIterator.Decrement();
            return true;
        }

        public bool IsAtHead()
        {
            return false;
        }

        public DateTime Time
        {
            get { return myTimeIterator.Time; }
        }

        public Object ReadField(TimeSeriesField field)
        {
            Param.Check(false);
            return null;
        }

        public int ReadIntField(TimeSeriesField field)
        {
            // Integer and long reads do not carry the constant; they return the minimum value of
            // their type.
            return Int32.MinValue;
        }

        public long ReadLongField(TimeSeriesField field)
        {
            return Int64.MinValue;
        }

        public double ReadDoubleField(TimeSeriesField field)
        {
            return myValue;
        }

        /// <summary>
        /// The copy is built from the stored start time, so it sits where this iterator was
        /// created, not where the iterator has since moved.
        /// </summary>
        public TimeSeriesIterator MakeCopy()
        {
            return new ConstDoubleTimeSeriesIterator(myValue, myDate, myTimeSeriesProperties);
        }   
    }
}
