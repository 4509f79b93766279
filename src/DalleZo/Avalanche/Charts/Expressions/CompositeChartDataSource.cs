using System;
using System.Runtime.Serialization;
using DalleZo.Utility;
using DalleZo.Avalanche.TimeSeriesSuite.Utilities;
using DalleZo.Avalanche.Utility;


namespace DalleZo.Avalanche.Charts.Expressions
{
    using TimeSeries = TimeSeriesSuite.TimeSeries;
    using TimeSeriesField = TimeSeriesSuite.TimeSeriesField;
    using TimeSeriesFieldCollection = TimeSeriesSuite.FieldCollection;
    using TimeSeriesFields = TimeSeriesSuite.StandardFields;


    /// <summary>
    /// A data source that results from arithmetic operations on two operands
    /// Example is GC((d,o)|(d,v))
    /// </summary>
    [Serializable]
    public class CompositeChartDataSource : ArithmeticResultChartDataSource, ISerializable, IDeserializationCallback
    {
        /// <summary>
        /// Constructor
        /// </summary>        
        public CompositeChartDataSource(ChartDataSourceAndField op1, ChartDataSourceAndField op2)
        {
            // Both operands are kept for this object's lifetime and released in dispose.
            myOperand1 = op1;
            myOperand2 = op2;
            myOperand1.IncrementRefCount();
            myOperand2.IncrementRefCount();
        }

        /// <summary>
        /// Constructor for serialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public CompositeChartDataSource(SerializationInfo info, StreamingContext context)
            : base(0)
        {
            myOperand1 = (ChartDataSourceAndField)info.GetValue("myOperand1", typeof(ChartDataSourceAndField));
            myOperand2 = (ChartDataSourceAndField)info.GetValue("myOperand2", typeof(ChartDataSourceAndField));
        }
        /// <summary>
        /// implement ISerializable
        /// </summary>      
        /// <returns></returns>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("myOperand1", myOperand1);
            info.AddValue("myOperand2", myOperand2);
        }

        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override ChartDataSource[] DependingOn
        {
            get
            {
                // Returns the raw sources, not the source-and-field pairs, so the chosen fields
                // are not visible here.
                return new ChartDataSource[] { myOperand1.ChartDataSource, myOperand2.ChartDataSource };
            }
        }

        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override bool IsAggregationSpecific()
        {
            // The result depends on aggregation if either operand does.
            return myOperand1.ChartDataSource.IsAggregationSpecific()
                || myOperand2.ChartDataSource.IsAggregationSpecific();
        }
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override bool IsWithDefaultField()
        {
            return false;
        }
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime d)
        {
            // A composite gives no extended per-time information.
            return null;
        }
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime d1, DateTime d, DateTime d2)
        {
            return null;
        }
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override bool TimeSeriesHasFirstTime
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Get the two operands used in the Eval
        /// </summary>
        /// <returns>Array with the two operand data sources</returns>
        public ChartDataSource[] GetDataSources()
        {
            // Each returned source carries a reference taken by GetDataSource that the caller must
            // release.
            return new ChartDataSource[] { myOperand1.GetDataSource(), myOperand2.GetDataSource() };
        }

        /// <summary>
        /// Replace a used data source by a new one
        /// </summary>
        /// <param name="src">The data source to replace</param>
        /// <param name="newsrc">The new data source</param>
        public void ReplaceDataSource(ChartDataSource src, ChartDataSource newsrc)
        {
            // Only the first matching operand is replaced; if both use the source, the second
            // keeps it.
            if (myOperand1.ChartDataSource == src)
            {
                ChartDataSourceAndField q = myOperand1;
                // The field is carried over; the new pair takes its own reference before the old
                // one is released.
                myOperand1 = new ChartDataSourceAndField(newsrc, myOperand1.GetField());
                q.DecrementRefCount();
            }
            else if (myOperand2.ChartDataSource == src)
            {
                ChartDataSourceAndField q = myOperand2;
                myOperand2 = new ChartDataSourceAndField(newsrc, myOperand2.GetField());
                q.DecrementRefCount();
            }
        }

        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override string GetNameAsEntered()
        {
            // The entered form joins the operands with "|", e.g. "(d,o)" and "(d,v)" give
            // "(d,o)|(d,v)".
            return myOperand1.GetNameAsEntered() + "|" + myOperand2.GetNameAsEntered();
        }
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override string GetCommonName()
        {
            return "";
        }
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override string GetIndividualName()
        {
            return "";
        }
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override ErgonomicName GetErgonomicName()
        {
            var e1 = myOperand1.GetErgonomicName();
            var e2 = myOperand2.GetErgonomicName();

            var c = new CompoundErgonomicName().Append(e1).Append("|").Append(e2);
            DecrementRefCounts(e1, e2);
            return c;
        }
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override TimeZoneOffset GetTimeZoneOffset()
        {
            // Time zone and format come only from the first operand.
            return myOperand1.ChartDataSource.GetTimeZoneOffset();
        }
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override LiveFormatDef GetFormatDef()
        {
            return myOperand1.ChartDataSource.GetFormatDef();
        }
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override TimeSeries GetTimeSeries()
        {
            // A new composite series is built on every call; nothing is cached.
            ChartDataSource c1 = myOperand1.GetDataSource();
            ChartDataSource c2 = myOperand2.GetDataSource();

            TimeSeries t1 = c1.GetTimeSeries();
            TimeSeries t2 = c2.GetTimeSeries();

            var cs = new CompositeSeries(new TimeSeries[] { t1, t2 });
            // The composite holds its own references to both series, so the four temporary
            // references are released.
            DecrementRefCounts(t1, t2, c1, c2);
            return cs;
        }
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override TimeSeriesField[] Fields
        {
            // The result is always exposed as one default double field.
            get { return new TimeSeriesField[] { TimeSeriesFields.DefaultDoubleField }; }
        }

        /// <summary>
        /// Implement RefCountImpl
        /// </summary>     
        /// <returns></returns>
        protected override void dispose()
        {
            base.dispose();

            myOperand1.DecrementRefCount();
            myOperand2.DecrementRefCount();
            myOperand1 = null;
            myOperand2 = null;
        }

        /// <summary>
        /// Implement IDeserializationCallback
        /// </summary>   
        /// <returns></returns>
        void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(object sender)
        {
            OnDeserialization();
        }
        /// <summary>
        /// Implement IDeserializationCallback
        /// </summary>       
        protected override void OnDeserialization()
        {
            base.OnDeserialization();
            // Takes back the operand references that the serializing constructor did not take.
            myOperand1.IncrementRefCount();
            myOperand2.IncrementRefCount();
        }

        private ChartDataSourceAndField myOperand1;
        private ChartDataSourceAndField myOperand2;
    }
}
