/*
 * Wraps one input data source and field so it displays with a fixed number of decimal places.
 * GetFormatDef returns a format built from that count, while names, time zone and time info pass
 * through to the input. Its series is a FunctionSeries over the input's series with the plus
 * function, reading the operand fields chosen here. When the input field is the default double
 * field and the input exposes Open, High, Low and Close, those fields (plus Last, if present)
 * become the operands. A FieldsChanged handler recomputes that choice and pushes it to the cached
 * series. Only the input and decimal count are serialized; the rest is rebuilt in
 * OnDeserialization.
 */
using System;
using System.Runtime.Serialization;
using DalleZo.Utility;
using DalleZo.Avalanche.TimeSeriesSuite.Functions;
using DalleZo.Avalanche.Utility;


namespace DalleZo.Avalanche.Charts.Expressions
{
    using TimeSeries = TimeSeriesSuite.TimeSeries;
    using TimeSeriesField = TimeSeriesSuite.TimeSeriesField;
    using TimeSeriesFieldCollection = TimeSeriesSuite.FieldCollection;
    using TimeSeriesFields = TimeSeriesSuite.StandardFields;
    using FunctionSeries = TimeSeriesSuite.Functions.FunctionSeries;

    /// <summary>
    /// A data source for overriding an input's formatdef
    /// </summary>
    [Serializable]
    internal class FormatDefOverrideChartDataSource : ArithmeticResultChartDataSource, ISerializable, IDeserializationCallback
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FormatDefOverrideChartDataSource(ChartDataSourceAndField input, int decimalPlaces)
        {
            myInput = input;
            // Held until dispose; OnDeserialization takes this reference again after
            // deserialization.
            myInput.IncrementRefCount();
            myDecimalPlaces = decimalPlaces;

            // The format depends only on the decimal count, so it is built once and handed out by
            // GetFormatDef.
            myLiveFormatDef = new SimpleLiveFormatDef(FormatDefinition.Create(myDecimalPlaces, 1, 1), StatusCode.Ok);
            // Starts with just the input's field; it is replaced below only for the default double
            // field.
            myOperandFields = new TimeSeriesField[] { myInput.GetField() };

            // Only an input used through its default field is widened to its price fields and
            // watched for field changes.
            if (myInput.GetField() == TimeSeriesFields.DefaultDoubleField)
            {
                TimeSeriesField[] ff = myInput.ChartDataSource.Fields;
                // All four of Open, High, Low and Close must be present; if any is missing, the
                // single field stays.
                if (Array.IndexOf(ff, TimeSeriesFields.Open) >= 0 &&
                   Array.IndexOf(ff, TimeSeriesFields.High) >= 0 &&
                   Array.IndexOf(ff, TimeSeriesFields.Low) >= 0 &&
                   Array.IndexOf(ff, TimeSeriesFields.Close) >= 0)
                {
                    // Last is added as a fifth operand only when the input has it.
                    if (Array.IndexOf(ff, TimeSeriesFields.Last) >= 0)
                    {
                        myOperandFields =
                        new TimeSeriesField[]
                        {                        
                            TimeSeriesFields.Open,
                            TimeSeriesFields.High,
                            TimeSeriesFields.Low,
                            TimeSeriesFields.Close,
                            TimeSeriesFields.Last
                        };
                    }
                    else
                    {
                        myOperandFields =
                        new TimeSeriesField[]
                        {                        
                            TimeSeriesFields.Open,
                            TimeSeriesFields.High,
                            TimeSeriesFields.Low,
                            TimeSeriesFields.Close
                        };
                    }
                }

                // The series is fetched only to attach the handler, and the temporary reference is
                // released right after; dispose detaches the handler.
                TimeSeries ts = myInput.ChartDataSource.GetTimeSeries();
                ts.FieldsChanged += OnFieldsChanged;
                ts.DecrementRefCount();
            }
        }

        /// <summary>
        /// Runs when the input's series changes its fields. It starts again from the single input
        /// field, repeats the constructor's Open/High/Low/Close (and Last) check against the
        /// input's current fields, and hands the new operand list to the function series if
        /// GetTimeSeries has already built it. It is attached only for inputs on the default double
        /// field.
        /// </summary>
        private void OnFieldsChanged(TimeSeries source)
        {
            myOperandFields = new TimeSeriesField[] { myInput.GetField() };

            TimeSeriesField[] ff = myInput.ChartDataSource.Fields;
            if (Array.IndexOf(ff, TimeSeriesFields.Open) >= 0 &&
               Array.IndexOf(ff, TimeSeriesFields.High) >= 0 &&
               Array.IndexOf(ff, TimeSeriesFields.Low) >= 0 &&
               Array.IndexOf(ff, TimeSeriesFields.Close) >= 0)
            {
                if (Array.IndexOf(ff, TimeSeriesFields.Last) >= 0)
                {
                    myOperandFields =
                    new TimeSeriesField[]
                    {                        
                        TimeSeriesFields.Open,
                        TimeSeriesFields.High,
                        TimeSeriesFields.Low,
                        TimeSeriesFields.Close,
                        TimeSeriesFields.Last
                    };
                }
                else
                {
                    myOperandFields =
                    new TimeSeriesField[]
                    {                        
                        TimeSeriesFields.Open,
                        TimeSeriesFields.High,
                        TimeSeriesFields.Low,
                        TimeSeriesFields.Close
                    };
                }
            }

            // Before GetTimeSeries runs there is no series yet; the new fields are used when it is
            // built.
            if (myTimeSeries != null)
            {
                myTimeSeries.SetFields(new TimeSeriesField[][] { myOperandFields });
            }
        }


        /// <summary>
        /// Constructor for serialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public FormatDefOverrideChartDataSource(SerializationInfo info, StreamingContext context) : base(0)
        {
            // Only the input and decimal count are stored; the format is rebuilt here, and the
            // operand fields and input reference are restored in OnDeserialization.
            myInput = (ChartDataSourceAndField)info.GetValue("myInput", typeof(ChartDataSourceAndField));
            myDecimalPlaces = info.GetInt32("myDecimalPlaces");
            myLiveFormatDef = new SimpleLiveFormatDef(FormatDefinition.Create(myDecimalPlaces, 1, 1), StatusCode.Ok);
        }
        /// <summary>
        /// implement ISerializable
        /// </summary>      
        /// <returns></returns>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("myInput", myInput);
            info.AddValue("myDecimalPlaces", myDecimalPlaces);
        }

        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override ChartDataSource[] DependingOn
        {
            get
            {
                // The single input is the only entry GetSymbolDependancies walks through from
                // here.
                return new ChartDataSource[] { myInput.ChartDataSource };
            }
        }

        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override bool IsAggregationSpecific()
        {
            return myInput.ChartDataSource.IsAggregationSpecific();
        }
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override bool IsWithDefaultField()
        {
            return myInput.IsWithDefaultField();
        }
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime d)
        {
            return myInput.GetExtendedTimeSeriesInfoAtTime(d);
        }
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime d1, DateTime d, DateTime d2)
        {
            return myInput.GetExtendedTimeSeriesInfoAtTime(d1, d, d2);
        }
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override bool TimeSeriesHasFirstTime
        {
            get
            {
                return myInput.TimeSeriesHasFirstTime;
            }
        }
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override string GetNameAsEntered()
        {
            // An input named "A" with 2 decimal places gives "A,2", which GetName with
            // LongAsEntered turns into "=A,2".
            return myInput.GetNameAsEntered() + "," + myDecimalPlaces.ToString();
        }
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override string GetCommonName()
        {
            return myInput.GetCommonName();
        }
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override string GetIndividualName()
        {
            return myInput.GetIndividualName();
        }
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override ErgonomicName GetErgonomicName()
        {
            // The input's name is wrapped in a new compound name and its reference released, so
            // the caller owns only the returned one.
            var q = myInput.GetErgonomicName();
            var r = new CompoundErgonomicName();
            r.Append(q);
            q.DecrementRefCount();
            return r;
        }

        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override TimeSeriesField[] Fields
        {
            get
            {
                // Holds either the single input field or the four or five price fields;
                // OnFieldsChanged can replace it at any time.
                return myOperandFields;
            }
        }

        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override TimeSeries GetTimeSeries()
        {
            // Built on first call and cached. The function series applies the plus function to the
            // input series over myOperandFields as they stand now, and later field changes reach
            // it through SetFields.
            if (myTimeSeries == null)
            {
                ChartDataSource c1 = myInput.GetDataSource();
                TimeSeries t1 = c1.GetTimeSeries();
                myTimeSeries = new FunctionSeries(new TimeSeries[] { t1 }, new TimeSeriesField[][] { myOperandFields },
                    DataSourceFunctions.PlusFunction.Instance);

                // The temporary references to the input and its series are dropped once the
                // function series exists.
                DecrementRefCounts(t1, c1);
            }
            // Each caller gets its own reference; the cached one is released in dispose.
            myTimeSeries.IncrementRefCount();
            return myTimeSeries;
        }

        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override LiveFormatDef GetFormatDef()
        {
            // Every call adds a reference for the caller to the one shared format.
            myLiveFormatDef.IncrementRefCount();
            return myLiveFormatDef;
        }
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public override TimeZoneOffset GetTimeZoneOffset()
        {
            return myInput.ChartDataSource.GetTimeZoneOffset();
        }

        /// <summary>
        /// Implement RefCountImpl
        /// </summary>     
        /// <returns></returns>
        protected override void dispose()
        {
            // The input's series is fetched to detach the handler while myInput is still set, so
            // this must come before myInput is released and cleared.
            base.dispose();

            var timeSeries = myInput.ChartDataSource.GetTimeSeries();
            timeSeries.FieldsChanged -= OnFieldsChanged;
            timeSeries.DecrementRefCount();
            myInput.DecrementRefCount();
            myInput = null;

            // Releases the format built in the constructor or the serialization constructor.
            myLiveFormatDef.DecrementRefCount();
            myLiveFormatDef = null;

            // Only a series already built by GetTimeSeries holds a reference here.
            if (myTimeSeries != null)
            {
                myTimeSeries.DecrementRefCount();
                myTimeSeries = null;
            }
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
            // No constructor runs on deserialization, so the input's reference is taken again
            // here.
            base.OnDeserialization();
            myInput.IncrementRefCount();

            // The operand fields and the change handler are set up with the same rules as the
            // constructor.
            myOperandFields = new TimeSeriesField[] { myInput.GetField() };
            if (myInput.GetField() == TimeSeriesFields.DefaultDoubleField)
            {
                TimeSeries ts = myInput.ChartDataSource.GetTimeSeries();
                // myTimeSeries is still null at this point, so this only computes the operand
                // fields from the input's current fields.
                OnFieldsChanged(ts);
                ts.FieldsChanged += OnFieldsChanged;
                ts.DecrementRefCount();
            }
        }
        /// <summary>
        /// Serialized together with myDecimalPlaces; both come back through the serialization
        /// constructor.
        /// </summary>
        private ChartDataSourceAndField myInput;
        private int myDecimalPlaces;

        /// <summary>
        /// Rebuilt from myDecimalPlaces in the serialization constructor.
        /// </summary>
        [NonSerialized]
        private LiveFormatDef myLiveFormatDef;
        /// <summary>
        /// Cached by GetTimeSeries; not serialized, so it is rebuilt on the first call after
        /// deserialization.
        /// </summary>
        [NonSerialized]
        private FunctionSeries myTimeSeries;
        [NonSerialized]
        private TimeSeriesField[] myOperandFields;
    }
}
