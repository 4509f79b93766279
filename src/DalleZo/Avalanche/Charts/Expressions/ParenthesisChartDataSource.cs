/*
 * Wraps another chart data source and its field in parentheses, for names and for data. When the
 * operand uses the default double field and its source provides Open, High, Low and Close, and
 * Last if present, those fields are exposed instead of the single field. The time series is a
 * FunctionSeries over the operand's series that is built on first request and cached. A
 * FieldsChanged subscription recomputes the exposed fields and pushes them into the cached series.
 * After deserialization the operand reference and field set are restored, and the series is
 * rebuilt lazily.
 */
using System;
using System.Runtime.Serialization;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.TimeSeriesSuite.Functions;
using DalleZo.Avalanche.Utility;

namespace DalleZo.Avalanche.Charts.Expressions
{
    /// <summary>
    /// A ChartDataSource that when operating on a TimeSeries of OHLA values for example, will work on permanent O, H, L, C fields"
    /// instead of the default field, so an expression like EMA(TS, 100) will compute the EMA with the Close property, as classic charting.</summary>
    [Serializable]
    internal class ParenthesisChartDataSource : ArithmeticResultChartDataSource, QuestionablyLinear, IDeserializationCallback
    {
        /// <summary>
        /// Takes a reference on the operand, released in dispose, then fixes the exposed fields.
        /// </summary>
        public ParenthesisChartDataSource(ChartDataSourceAndField dsaf)
        {
            myOperand = dsaf;
            myOperand.IncrementRefCount();
            DetermineOperandFields();
        }

        /// <summary>
        /// Starts with the operand's own field. Only a default-field operand can be widened to the
        /// OHLC set, and only then is FieldsChanged subscribed.
        /// </summary>
        private void DetermineOperandFields()
        {
            myOperandFields = new TimeSeriesField[] { myOperand.GetField() };
            if(myOperand.GetField() == StandardFields.DefaultDoubleField)
            {
                TimeSeriesField[] parentFields = ((FieldCollection)myOperand.ChartDataSource).Fields;
                // All four of Open, High, Low and Close must be present. With only some of them
                // the single default field stays in use.
                if(Array.IndexOf(parentFields, StandardFields.Open) >= 0
                   && Array.IndexOf(parentFields, StandardFields.High) >= 0
                   && Array.IndexOf(parentFields, StandardFields.Low) >= 0
                   && Array.IndexOf(parentFields, StandardFields.Close) >= 0)
                {
                    // Last is appended when it is available, which gives five fields instead of
                    // four.
                    if(Array.IndexOf(parentFields, StandardFields.Last) >= 0)
                    {
                        myOperandFields = new TimeSeriesField[] { StandardFields.Open, StandardFields.High, StandardFields.Low, StandardFields.Close, StandardFields.Last };
                    }
                    else
                    {
                        myOperandFields = new TimeSeriesField[] { StandardFields.Open, StandardFields.High, StandardFields.Low, StandardFields.Close };
                    }
                }

                TimeSeries ts1 = myOperand.ChartDataSource.GetTimeSeries();
                ts1.FieldsChanged += new FieldsChanged(OnFieldsChanged);
                // The series was fetched only to subscribe; the reference taken by GetTimeSeries
                // is returned at once.
                ts1.DecrementRefCount();
            }
        }

        /// <summary>
        /// Recomputes the fields without checking for the default field. It only runs when
        /// DetermineOperandFields subscribed it, which happens only for a default-field operand.
        /// </summary>
        private void OnFieldsChanged(TimeSeries source)
        {
            myOperandFields = new TimeSeriesField[] { myOperand.GetField() };
            TimeSeriesField[] parentFields = ((FieldCollection)myOperand.ChartDataSource).Fields;
            if(Array.IndexOf(parentFields, StandardFields.Open) >= 0
               && Array.IndexOf(parentFields, StandardFields.High) >= 0
               && Array.IndexOf(parentFields, StandardFields.Low) >= 0
               && Array.IndexOf(parentFields, StandardFields.Close) >= 0)
            {
                if(Array.IndexOf(parentFields, StandardFields.Last) >= 0)
                {
                    myOperandFields = new TimeSeriesField[] { StandardFields.Open, StandardFields.High, StandardFields.Low, StandardFields.Close, StandardFields.Last };
                }
                else
                {
                    myOperandFields = new TimeSeriesField[] { StandardFields.Open, StandardFields.High, StandardFields.Low, StandardFields.Close };
                }
            }
            // A series not yet created picks up the new fields when it is built from Fields.
            if(myTimeSeries != null)
            {
                myTimeSeries.SetFields(new TimeSeriesField[][] { myOperandFields });
            }
        }

        #region QuestionablyLinear Members

        public bool IsLinear
        {
            get
            {
                return IsDataSourceLinear(myOperand.ChartDataSource);
            }
        }

        #endregion

        #region ChartDataSource Members

        public override bool IsAggregationSpecific()
        {
            return myOperand.ChartDataSource.IsAggregationSpecific();
        }

        /// <summary>
        /// Always true, whatever field the operand uses.
        /// </summary>
        public override bool IsWithDefaultField()
        {
            return true;
        }

        public override ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime d)
        {
            ExtendedTimeSeriesInfoAtTime result = myOperand.GetExtendedTimeSeriesInfoAtTime(d);
            if(result != null)
            {
                // The operand's info is returned wrapped as "(...)", and null passes through.
                return result.AddPrefix("(").AddSufix(")");
            }
            return null;
        }

        public override ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime d1, DateTime d, DateTime d2)
        {
            ExtendedTimeSeriesInfoAtTime result = myOperand.GetExtendedTimeSeriesInfoAtTime(d1, d, d2);
            if(result != null)
            {
                return result.AddPrefix("(").AddSufix(")");
            }
            return null;
        }

        public override bool TimeSeriesHasFirstTime
        {
            get
            {
                return myOperand.TimeSeriesHasFirstTime;
            }
        }

        public override string GetNameAsEntered()
        {
            return "(" + myOperand.GetNameAsEntered() + ")";
        }

        public override string GetCommonName()
        {
            return "(" + myOperand.GetCommonName() + ")";
        }

        /// <summary>
        /// The individual name gets no parentheses, unlike the entered and common names.
        /// </summary>
        public override string GetIndividualName()
        {
            return myOperand.GetIndividualName();
        }

        /// <summary>
        /// The operand's name is released after appending, in the same way as the binary data
        /// source does it.
        /// </summary>
        public override DalleZo.Avalanche.ErgonomicName GetErgonomicName()
        {
            ErgonomicName operandName = myOperand.GetErgonomicName();
            DalleZo.Avalanche.Utility.CompoundErgonomicName result = new DalleZo.Avalanche.Utility.CompoundErgonomicName();
            result.Append("(").Append(operandName).Append(")");
            operandName.DecrementRefCount();
            return result;
        }

        public override TimeSeriesField[] Fields
        {
            get
            {
                return myOperandFields;
            }
        }

        public override TimeZoneOffset GetTimeZoneOffset()
        {
            return myOperand.ChartDataSource.GetTimeZoneOffset();
        }

        public override LiveFormatDef GetFormatDef()
        {
            return myOperand.ChartDataSource.GetFormatDef();
        }

        /// <summary>
        /// Creates the FunctionSeries on first call from the operand's series and the current
        /// Fields. Each call adds a reference that the caller must release, and the cached
        /// reference itself is released in dispose.
        /// </summary>
        public override TimeSeries GetTimeSeries()
        {
            if(myTimeSeries == null)
            {
                ChartDataSource op1defds = myOperand.GetDataSource();
                TimeSeries ts1 = op1defds.GetTimeSeries();
                // Each field list passed here comes from Fields, so the widened OHLC set is what
                // the FunctionSeries reads.
                myTimeSeries = new FunctionSeries(new TimeSeries[] { ts1 }, new TimeSeriesField[][] { Fields }, DalleZo.Avalanche.Charts.Expressions.DataSourceFunctions.PlusFunction.Instance);
                DecrementRefCounts(ts1, op1defds);
            }
            myTimeSeries.IncrementRefCount();
            return myTimeSeries;
        }

        /// <summary>
        /// Fetches the operand series again in order to remove the FieldsChanged handler, then
        /// releases that temporary reference, the cached series and the operand.
        /// </summary>
        protected override void dispose()
        {
            base.dispose();
            TimeSeries ts1 = myOperand.ChartDataSource.GetTimeSeries();
            ts1.FieldsChanged -= OnFieldsChanged;
            ts1.DecrementRefCount();
            if(myTimeSeries != null)
            {
                myTimeSeries.DecrementRefCount();
                myTimeSeries = null;
            }
            myOperand.DecrementRefCount();
            myOperand = null;
        }

        public override ChartDataSource[] DependingOn
        {
            get
            {
                return new ChartDataSource[] { myOperand.ChartDataSource };
            }
        }

        #endregion

        private ChartDataSourceAndField myOperand;
        private TimeSeriesField[] myOperandFields;

        /// <summary>
        /// Not serialized, so after deserialization it is null and GetTimeSeries builds a new one.
        /// </summary>
        [NonSerialized]
        private DalleZo.Avalanche.TimeSeriesSuite.Functions.FunctionSeries myTimeSeries;

        /// <summary>
        /// Restores the operand reference and the field set, including the FieldsChanged
        /// subscription, which the serialized state does not carry.
        /// </summary>
        protected override void OnDeserialization()
        {
            base.OnDeserialization();
            myOperand.IncrementRefCount();
            DetermineOperandFields();
        }

        /// <summary>
        /// Routes the runtime's deserialization callback to the override above.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            OnDeserialization();
        }
    }
}
