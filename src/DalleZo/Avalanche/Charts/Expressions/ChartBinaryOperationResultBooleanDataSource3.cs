/*
 * Computes a true/false value from the last price in a record and one field of a chart's time
 * series, using the latest two bars of that field. The constructor resolves the field, subscribes
 * to change events from both the series and the record, and adds both to one composite status.
 * Each change marks only its own side's cached values stale and posts Recalculate to the message
 * queue. Recalculate refreshes whichever side is stale, pairs the record price with each of the
 * two bars in a four-value parameter array, calls the compute function and raises
 * BooleanValueUpdated. dispose sets a flag first, so recalculations already queued do nothing.
 */
using System;

using DalleZo.Avalanche.Expressions;
using System.Globalization;
using DalleZo.Avalanche.BooleanExpressions;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.ExpressionFunctions;

namespace DalleZo.Avalanche.Charts.Expressions
{
    /// <summary>BooleanDataSource that computes a binary function of a record's field and on a chart's field.
    /// </summary>
    internal class ChartBinaryOperationResultBooleanDataSource3 : DalleZo.Utility.RefCountedImpl, BooleanDataSource
    {
        /// <summary>
        /// The position argument puts the record's value where a constant would go: Left places the
        /// record price first in each parameter pair and in the name.
        /// </summary>
        public ChartBinaryOperationResultBooleanDataSource3(ChartDataSourceAndField dsaf, RecordDataSource rds, string op,
            BooleanComputeFunctionDoubleParams computeFunction, ParameterPosition constantPos)
        {
            myOperand = dsaf; myOperator = op;
            myRDSOperand = rds; myParameterPosition = constantPos;
            myComputeFunction = computeFunction;
            myOperandSeries = myOperand.ChartDataSource.GetTimeSeries();
            myOperandRecord = myRDSOperand.GetRecord();
            // Both operands are counted up here. The series and record obtained above are released
            // in dispose without being counted up here, so this object owns those references.
            myOperand.IncrementRefCount(); myRDSOperand.IncrementRefCount();

            myStatus = new DalleZo.Avalanche.Utility.CompositeStatus();
            // The status depends on both the series and the record, and Recalculate is queued only
            // while the combined status reads Ok.
            myStatus.Add(myOperandSeries, myOperandRecord);
            myStatus.StatusChangedEvent += OnStatusChanged;

            myOperandSeries.BarsInRangeChanged += OnBarsInRangeChanged;
            myOperandSeries.FieldsChanged += OnFieldsChanged;
            myOperandSeries.LastTimeChanged += OnLastTimeChanged;
            myOperandSeries.TimelineChanged += OnTimelineChanged;
            myOperandSeries.TimelineIdentityChanged += OnTimelineIdentityChanged;
            // A change to any of the record's fields, not only its last price, marks the record
            // value stale.
            myOperandRecord.FieldsChangedEvent += OnRecordFieldsChanged;


            TimeSeriesField f = dsaf.GetField();
            // The placeholder default field is swapped for the series' own default field before
            // the lookup.
            if(f == StandardFields.DefaultDoubleField)
                {
                f = myOperandSeries.DefaultField;
                }
            string fieldName = f.Name;
            // With no field name, the series side is None; the object is still built but never
            // computes, because Recalculate never marks the series valid.
            if(fieldName == null)
                {
                myOperandField = TimeSeriesField.None;
                }
            else
                {
                bool found = false;
                foreach(TimeSeriesField fld in myOperandSeries.Fields)
                    {
                    // Matching ignores case in the invariant culture, and the first matching field
                    // is used.
                    if(fld.Name.ToUpper(CultureInfo.InvariantCulture) == fieldName.ToUpper(CultureInfo.InvariantCulture))
                        {
                        myOperandField = fld;
                        found = true; break;
                        }
                    }
                if(!found)
                    {
                    // The caller never gets this object when the constructor throws, so its own
                    // reference is dropped before the exception.
                    DecrementRefCount();
                    throw new ExpressionException("Field "+fieldName+" not found", new InputPosition(0,0));
                    }
                }
            // The first computation is queued, not run inline, so no update fires from inside the
            // constructor; if the status is not Ok yet, OnStatusChanged queues it later.
            if(myStatus.StatusCode == DalleZo.Avalanche.StatusCode.Ok)
                {
                DalleZo.Utility.MessageQueuePoster.Post(new DalleZo.Utility.VoidFunction(Recalculate));
                }
            }
        public bool ErgonomicNameAsFunction
        {
            get { return myErgonomicNameAsFunction; }
            set { myErgonomicNameAsFunction = value; }
        }

        /// <summary>
        /// Returns the last computed result; before the first successful Recalculate it is the
        /// default false, so check IsValid first.
        /// </summary>
        public bool ReadCurrentValue()
        {
            return myLastValue;
        }

        public bool IsValid()
        {
            return myIsValueValid;
        }

        public DalleZo.Avalanche.StatusCode StatusCode
        {
            get { return myStatus.StatusCode; }
        }

        public DalleZo.Avalanche.StatusDescription StatusDescription
        {
            get { return myStatus.StatusDescription; }
        }
        /// <summary>
        /// Names the operation with the record on the side given by the parameter position. With
        /// operator '&lt;', record name R and chart name C, Left gives 'R &lt; C' in infix and
        /// '&lt;(R, C)' in function style; Right gives 'C &lt; R' and '&lt;(C, R)'. Both operand
        /// names are released once appended.
        /// </summary>
        public DalleZo.Avalanche.ErgonomicName GetErgonomicName()
        {
            DalleZo.Avalanche.ErgonomicName ChartName = myOperand.GetErgonomicName();
            DalleZo.Avalanche.ErgonomicName RecordName = myRDSOperand.GetErgonomicName();
            DalleZo.Avalanche.Utility.CompoundErgonomicName result = new DalleZo.Avalanche.Utility.CompoundErgonomicName();
            if(myErgonomicNameAsFunction)
                {
                if(myParameterPosition == ParameterPosition.Left)
                    {
                    result.Append(myOperator + "(").Append(RecordName).Append(", ").Append(ChartName).Append(")");
                    }
                else
                    {
                    result.Append(myOperator + "(").Append(ChartName).Append(", ").Append(RecordName).Append(")");
                    }
                }
            else if(myParameterPosition == ParameterPosition.Left)
                {
                result.Append(RecordName).Append(" " + myOperator + " ").Append(ChartName);
                }
            else
                {
                result.Append(ChartName).Append(" " + myOperator + " ").Append(RecordName);
                }
            ChartName.DecrementRefCount();
            RecordName.DecrementRefCount();
            return result;
        }

        public event BooleanValueUpdatedDelegate BooleanValueUpdated;
        public event DalleZo.Avalanche.StatusChanged StatusChangedEvent;

        protected override void dispose()
        {
            // Set first so that Recalculate calls already waiting in the message queue return
            // before touching released fields.
            myDisposed = true;

            myOperandSeries.BarsInRangeChanged -= OnBarsInRangeChanged;
            myOperandSeries.FieldsChanged -= OnFieldsChanged;
            myOperandSeries.LastTimeChanged -= OnLastTimeChanged;
            myOperandSeries.TimelineChanged -= OnTimelineChanged;
            myOperandSeries.TimelineIdentityChanged -= OnTimelineIdentityChanged;
            myOperandRecord.FieldsChangedEvent -= OnRecordFieldsChanged;

            myStatus.StatusChangedEvent -= OnStatusChanged;
            // Both sources leave the composite status before their references are released,
            // mirroring the constructor.
            myStatus.Remove(myOperandSeries, myOperandRecord);
            myOperandSeries.DecrementRefCount(); myOperandSeries = null;
            myOperandRecord.DecrementRefCount(); myOperandRecord = null;
            myOperand.DecrementRefCount(); myOperand = null;
            myRDSOperand.DecrementRefCount(); myRDSOperand = null;
            }
        /// <summary>
        /// Listeners always hear of the change. When the reported status is Ok, only the series
        /// side is marked stale; the record price is re-read only after its fields change or on the
        /// first recalculation.
        /// </summary>
        private void OnStatusChanged(DalleZo.Avalanche.StatusSource source)
        {
            if(StatusChangedEvent != null)
                {
                StatusChangedEvent(this);
                }
            if(source.StatusCode == DalleZo.Avalanche.StatusCode.Ok)
                {
                mySeriesValid = false;
                DalleZo.Utility.MessageQueuePoster.Post(new DalleZo.Utility.VoidFunction(Recalculate));
                }
            }
        /// <summary>
        /// The five series events share one full invalidation, because only the last two bars are
        /// read and the range and field arguments do not matter.
        /// </summary>
        private void OnBarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField)
        {
            InvalidateSource(source);
        }

        private void OnFieldsChanged(TimeSeries source)
        {
            InvalidateSource(source);
        }

        private void OnLastTimeChanged(Timeline source)
        {
            InvalidateSource(source as TimeSeries);
        }

        private void OnTimelineChanged(Timeline source, DateTime from, DateTime to)
        {
            InvalidateSource(source as TimeSeries);
        }

        private void OnTimelineIdentityChanged(Timeline source)
        {
            InvalidateSource(source as TimeSeries);
            }
        /// <summary>
        /// A source other than this object's series goes to Param.Check; the recalculation is still
        /// queued while the status is Ok and the object is not disposed.
        /// </summary>
        private void InvalidateSource(TimeSeries source)
        {
            if(source == myOperandSeries)
                {
                mySeriesValid = false;
                }
            else
                {
                CommonUtility.Param.Check(false, "Invalid TimeSeries in InvalidateSource");
                }
            if(myStatus.StatusCode == DalleZo.Avalanche.StatusCode.Ok && !myDisposed)
                {
                DalleZo.Utility.MessageQueuePoster.Post(new DalleZo.Utility.VoidFunction(Recalculate));
                }
            }
        /// <summary>
        /// Marks the record price stale and queues a recalculation under the same conditions as a
        /// series change.
        /// </summary>
        private void InvalidateRecord()
        {
            myRecordValid = false;
            if(myStatus.StatusCode == DalleZo.Avalanche.StatusCode.Ok && !myDisposed)
                {
                DalleZo.Utility.MessageQueuePoster.Post(new DalleZo.Utility.VoidFunction(Recalculate));
                }
            }
        private void OnRecordFieldsChanged(Record record, RecordField[] changedFields)
        {
            InvalidateRecord();
        }
        /// <summary>
        /// Runs from the message queue and refreshes each side separately, so a record change alone
        /// re-reads the price but not the bars.
        /// </summary>
        private void Recalculate()
        {
            if(myDisposed)
                {
                return;
                }
            if(!mySeriesValid)
                {
                // Starts at the bar at or before the series' last time; when the iterator is
                // already at the head, nothing is read and the series stays stale.
                TimeSeriesIterator iter = myOperandSeries.GetSmallerOrEqualIterator(myOperandSeries.LastTime);
                if(!iter.IsAtHead())
                    {
                    // Steps back to read the previous bar into slot 1; if that reaches the head,
                    // slot 1 gets NaN and DateTime.MinValue instead.
                    iter.Decrement();
                    if(!iter.IsAtHead())
                        {
                        if(myOperandField != TimeSeriesField.None)
                            {
                            myLastValues[1] = iter.ReadDoubleField(myOperandField);
                            myLastTimes[1] = iter.Time;
                            }
                        else
                            {
                            myLastValues[1] = Double.NaN;
                            myLastTimes[1] = DateTime.MinValue;
                            }
                        }
                    else
                        {
                        myLastValues[1] = Double.NaN;
                        myLastTimes[1] = DateTime.MinValue;
                        }
                    // Returns to the latest bar for slot 0; only this read sets mySeriesValid, and
                    // only when a field was resolved.
                    iter.Increment();
                    if(myOperandField != TimeSeriesField.None)
                        {
                        myLastValues[0] = iter.ReadDoubleField(myOperandField);
                        myLastTimes[0] = iter.Time;
                        mySeriesValid = true;
                        }
                    else
                        {
                        myLastValues[0] = Double.NaN;
                        myLastTimes[0] = DateTime.MinValue;
                        }
                    }
                }
            // myRecordValid starts false, so the first call always reads the price; the LAST field
            // is cast through Price to double and is read whatever state the series is in.
            if(!myRecordValid)
                {
                myLastRecordValue = (double)(Price)myOperandRecord.ReadField(StandardRecordFields.LAST);
                myRecordValid = true;
                }
            // Both sides must be valid; with no bars or no resolved field, nothing is computed and
            // the earlier result and validity stay.
            if(mySeriesValid && myRecordValid)
                {
                double[] parms;
                // Two (left, right) pairs, latest bar first. A record price of 101.5 on the right
                // with bars 100 then 99 gives {100, 101.5, 99, 101.5}; on the left it gives
                // {101.5, 100, 101.5, 99}.
                if(myParameterPosition == ParameterPosition.Left)
                    {
                    parms = new [] {myLastRecordValue, myLastValues[0], myLastRecordValue, myLastValues[1]};
                    }
                else
                    {
                    parms = new [] {myLastValues[0], myLastRecordValue, myLastValues[1], myLastRecordValue};
                    }
                // count is the number of leading parameters that Value.IsDefined accepts.
                int count = CheckParamsValidity(parms);

                // A function that also takes times needs every parameter, so both bars and the
                // record price must be defined.
                if(myComputeFunction is BooleanComputeFunctionDoubleAndTimeParams)
                    {
                    if(count == 4)
                        {
                        // Times run parallel to parms; the record price stands in at both bars,
                        // so its slots take the series' times.
                        DateTime[] times = new [] {myLastTimes[0], myLastTimes[0], myLastTimes[1], myLastTimes[1]};
                        myLastValue = ((BooleanComputeFunctionDoubleAndTimeParams)myComputeFunction).Compute(parms, times);
                        myIsValueValid = true;
                        if(BooleanValueUpdated != null)
                            {
                            BooleanValueUpdated(myLastValue);
                            }
                        }
                    }
                else
                {
                    // Other functions need only the latest pair; an undefined previous bar leaves
                    // count at 3 with the record on the left or 2 on the right, and both cases
                    // still compute.
                    if(count >= 2)
                        {
                        myLastValue = myComputeFunction.Compute(parms);
                        myIsValueValid = true;
                        if(BooleanValueUpdated != null)
                            {
                            BooleanValueUpdated(myLastValue);
                            }
                        }
                    }
                }
            }
        /// <summary>
        /// Counts defined parameters from the start and stops at the first undefined one, returning
        /// 0 up to the array length.
        /// </summary>
        private int CheckParamsValidity(double[] parms)
        {
            int i = 0;
            for(; i < parms.Length && DalleZo.Avalanche.Value.IsDefined(parms[i]); i++)
                {
                }
            return i;
        }

        private ChartDataSourceAndField myOperand;
        private RecordDataSource myRDSOperand;
        private TimeSeries myOperandSeries;
        private Record myOperandRecord;
        volatile private DalleZo.Avalanche.Utility.CompositeStatus myStatus;
        private bool myLastValue;
        private bool myIsValueValid, mySeriesValid, myRecordValid;
        /// <summary>
        /// Slot 0 holds the latest bar's value and slot 1 the previous bar's; myLastTimes keeps
        /// their times in the same slots.
        /// </summary>
        private double[] myLastValues = new double[2];
        private DateTime[] myLastTimes = new DateTime[2];
        /// <summary>
        /// The record's LAST price as of the last read; the same value is paired with both bars.
        /// </summary>
        private double myLastRecordValue;
        private TimeSeriesField myOperandField;
        private string myOperator;
        volatile private bool myDisposed;
        private ParameterPosition myParameterPosition;
        private BooleanComputeFunctionDoubleParams myComputeFunction;
        private bool myErgonomicNameAsFunction;
        }
    }
