/*
 * Computes a single boolean from the latest two bars of two operand time series and keeps it
 * current as those series change. The constructor takes references on both operands and their
 * series, joins the series' statuses into one composite, subscribes to their change events and
 * resolves which field to read from each. Every change event marks the affected operand's cached
 * values stale and, while the composite status is Ok, posts Recalculate to the message queue.
 * Recalculate refreshes only the stale caches, runs the compute function once both are filled and
 * enough values are defined, then raises BooleanValueUpdated. dispose sets the disposed flag
 * first, so Recalculate calls still queued return without touching the released series.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CommonUtility;

using DalleZo.Utility;
using DalleZo.Avalanche;
using DalleZo.Avalanche.BooleanExpressions;
using DalleZo.Avalanche.Expressions;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;

namespace DalleZo.Avalanche.Charts.Expressions
{
    /// <summary>
    /// A BooleanDataSource resulting from a ChartDataSource binary arithmetic operation on
    /// a ChartDataSource, like (2 + TS.A) + (3 + TS.B).
    /// </summary>
    internal class ChartBinaryOperationResultBooleanDataSource : RefCountedImpl, BooleanDataSource
    {
        /// <summary>
        /// op is used only to build the display name; computeFunction decides the boolean. Any
        /// field resolution failure throws from this constructor after the object has already
        /// called DecrementRefCount on itself.
        /// </summary>
        public ChartBinaryOperationResultBooleanDataSource(ChartDataSourceAndField op1, ChartDataSourceAndField op2, string op, BooleanComputeFunctionDoubleParams computeFunction)
        {
            myOperand1 = op1;
            myOperand2 = op2;
            myOperator = op;
            myComputeFunction = computeFunction;
            // These references are released in dispose; the series obtained just below are
            // released there too.
            myOperand1.IncrementRefCount();
            myOperand2.IncrementRefCount();
            myOperandSeries1 = myOperand1.ChartDataSource.GetTimeSeries();
            myOperandSeries2 = myOperand2.ChartDataSource.GetTimeSeries();
            // The composite status drives both event forwarding and whether recalculation is
            // allowed at all.
            myStatus = new CompositeStatus();
            myStatus.Add(myOperandSeries1, myOperandSeries2);
            myStatus.StatusChangedEvent += new StatusChanged(OnStatusChanged);
            myOperandSeries1.BarsInRangeChanged += new BarsInRangeChanged(OnBarsInRangeChanged);
            myOperandSeries2.BarsInRangeChanged += new BarsInRangeChanged(OnBarsInRangeChanged);
            myOperandSeries1.FieldsChanged += new FieldsChanged(OnFieldsChanged);
            myOperandSeries2.FieldsChanged += new FieldsChanged(OnFieldsChanged);
            myOperandSeries1.LastTimeChanged += new LastTimeChanged(OnLastTimeChanged);
            myOperandSeries2.LastTimeChanged += new LastTimeChanged(OnLastTimeChanged);
            myOperandSeries1.TimelineChanged += new TimelineChanged(OnTimelineChanged);
            myOperandSeries2.TimelineChanged += new TimelineChanged(OnTimelineChanged);
            myOperandSeries1.TimelineIdentityChanged += new TimelineIdentityChanged(OnTimelineIdentityChanged);
            myOperandSeries2.TimelineIdentityChanged += new TimelineIdentityChanged(OnTimelineIdentityChanged);

            // A default-field request is swapped for the series' actual default field, so that a
            // real field name can be matched.
            TimeSeriesField op1Field = myOperand1.GetField();
            if(op1Field == StandardFields.DefaultDoubleField)
            {
                op1Field = ((FieldCollection)myOperandSeries1).DefaultField;
            }
            string f1Name = op1Field.Name;
            // A field with no name resolves to TimeSeriesField.None; Recalculate then stores NaN
            // for this operand and never marks it valid.
            if(f1Name == null)
            {
                myOperandField1 = TimeSeriesField.None;
            }
            else
            {
                bool found = false;
                foreach(TimeSeriesField fld in ((FieldCollection)myOperandSeries1).Fields)
                {
                    // The match ignores case under the invariant culture, so a requested "close"
                    // finds a series field named "Close".
                    if(fld.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == f1Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture))
                    {
                        myOperandField1 = fld;
                        found = true;
                        break;
                    }
                }
                if(!found)
                {
                    // The object has no caller holding it yet, so it drops its own reference
                    // before the exception leaves the constructor.
                    DecrementRefCount();
                    throw new ExpressionException("Field " + f1Name + " not found", new InputPosition(0, 0));
                }
            }

            TimeSeriesField op2Field = myOperand2.GetField();
            if(op2Field == StandardFields.DefaultDoubleField)
            {
                op2Field = ((FieldCollection)myOperandSeries2).DefaultField;
            }
            string f2Name = op2Field.Name;
            if(f2Name == null)
            {
                myOperandField2 = TimeSeriesField.None;
            }
            else
            {
                bool found = false;
                foreach(TimeSeriesField fld in ((FieldCollection)myOperandSeries2).Fields)
                {
                    if(fld.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == f2Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture))
                    {
                        myOperandField2 = fld;
                        found = true;
                        break;
                    }
                }
                if(!found)
                {
                    DecrementRefCount();
                    throw new ExpressionException("Field " + f2Name + " not found", new InputPosition(0, 0));
                }
            }

            // No first calculation is queued while the inputs are not Ok; the later Ok transition
            // in OnStatusChanged queues it instead.
            if(myStatus.StatusCode == StatusCode.Ok)
            {
                MessageQueuePoster.Post(new VoidFunction(Recalculate));
            }
        }

        #region BooleanDataSource Members

        public bool ErgonomicNameAsFunction
        {
            get
            {
                return myErgonomicNameAsFunction;
            }
            set
            {
                myErgonomicNameAsFunction = value;
            }
        }

        /// <summary>
        /// Returns the last computed value, which stays unchanged when a recalculation finds too
        /// few defined inputs; check IsValid first.
        /// </summary>
        public bool ReadCurrentValue()
        {
            return myLastValue;
        }

        /// <summary>
        /// Becomes true after the first successful computation and is never set back to false.
        /// </summary>
        public bool IsValid()
        {
            return myIsValueValid;
        }

        public event BooleanValueUpdatedDelegate BooleanValueUpdated;

        #endregion

        #region StatusSource Members

        public DalleZo.Avalanche.StatusCode StatusCode
        {
            get
            {
                return myStatus.StatusCode;
            }
        }

        public DalleZo.Avalanche.StatusDescription StatusDescription
        {
            get
            {
                return myStatus.StatusDescription;
            }
        }

        public event StatusChanged StatusChangedEvent;

        #endregion

        /// <summary>
        /// Unsubscribing with newly created delegates works because delegates to the same method on
        /// the same instance compare equal.
        /// </summary>
        protected override void dispose()
        {
            // Set before anything is released so that any Recalculate already posted to the queue
            // exits at its first check.
            myDisposed = true;
            myOperandSeries1.BarsInRangeChanged -= new BarsInRangeChanged(OnBarsInRangeChanged);
            myOperandSeries2.BarsInRangeChanged -= new BarsInRangeChanged(OnBarsInRangeChanged);
            myOperandSeries1.FieldsChanged -= new FieldsChanged(OnFieldsChanged);
            myOperandSeries2.FieldsChanged -= new FieldsChanged(OnFieldsChanged);
            myOperandSeries1.LastTimeChanged -= new LastTimeChanged(OnLastTimeChanged);
            myOperandSeries2.LastTimeChanged -= new LastTimeChanged(OnLastTimeChanged);
            myOperandSeries1.TimelineChanged -= new TimelineChanged(OnTimelineChanged);
            myOperandSeries2.TimelineChanged -= new TimelineChanged(OnTimelineChanged);
            myOperandSeries1.TimelineIdentityChanged -= new TimelineIdentityChanged(OnTimelineIdentityChanged);
            myOperandSeries2.TimelineIdentityChanged -= new TimelineIdentityChanged(OnTimelineIdentityChanged);
            myStatus.StatusChangedEvent -= new StatusChanged(OnStatusChanged);
            myStatus.Remove(myOperandSeries1, myOperandSeries2);
            // These balance the GetTimeSeries calls in the constructor, and the operand decrements
            // balance its IncrementRefCount calls.
            myOperandSeries1.DecrementRefCount();
            myOperandSeries2.DecrementRefCount();
            myOperand1.DecrementRefCount();
            myOperand2.DecrementRefCount();
            myOperandSeries1 = null;
            myOperandSeries2 = null;
            myOperand1 = null;
            myOperand2 = null;
        }

        public DalleZo.Avalanche.ErgonomicName GetErgonomicName()
        {
            ErgonomicName name1 = myOperand1.GetErgonomicName();
            ErgonomicName name2 = myOperand2.GetErgonomicName();

            ErgonomicName result;
            // The function form renders as "op(a, b)" and the infix form as "a op b".
            if(myErgonomicNameAsFunction)
            {
                result = new CompoundErgonomicName().Append(myOperator + "(").Append(name1).Append(", ").Append(name2).Append(")");
            }
            else
            {
                result = new CompoundErgonomicName().Append(name1).Append(" " + myOperator + " ").Append(name2);
            } 
            
            // The operand names are released once they have been appended; result is returned to
            // the caller as it stands.
            name1.DecrementRefCount();
            name2.DecrementRefCount();
            return result;
        }
        /// <summary>
        /// Forwards the change with this object as the source, then, once the composite is Ok
        /// again, drops both caches and queues a full refresh.
        /// </summary>
        private void OnStatusChanged(StatusSource source)
        {
            if(StatusChangedEvent != null)
            {
                StatusChangedEvent(this);
            }
            if(source.StatusCode == DalleZo.Avalanche.StatusCode.Ok)
            {
                mySeries1Valid = false;
                mySeries2Valid = false;
                MessageQueuePoster.Post(new VoidFunction(Recalculate));
            }
        }

        private void OnBarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField)
        {
            InvalidateSource(source);
        }

        private void OnFieldsChanged(TimeSeries source)
        {
            InvalidateSource(source);
        }

        /// <summary>
        /// The timeline handlers cast to TimeSeries; a source that is not a TimeSeries arrives as
        /// null and reaches the Param.Check branch in InvalidateSource.
        /// </summary>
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
        /// Marks only the cache of the series that raised the event as stale, so the next
        /// Recalculate re-reads just that operand.
        /// </summary>
        private void InvalidateSource(TimeSeries source)
        {
            if(source == myOperandSeries1)
            {
                mySeries1Valid = false;
            }
            else if(source == myOperandSeries2)
            {
                mySeries2Valid = false;
            }
            else 
            {
                Param.Check(false, "Invalid TimeSeries in InvalidateSource");
            }

            // Several events in a row each post Recalculate; the extra runs are cheap because the
            // caches are already valid by then.
            if(myStatus.StatusCode == DalleZo.Avalanche.StatusCode.Ok && !myDisposed)
            {
                MessageQueuePoster.Post(new VoidFunction(Recalculate));
            }
        }

        /// <summary>
        /// Runs from the message queue. It reads the last bar at index 0 and the bar before it at
        /// index 1 of each operand cache, and computes only when both operands hold a latest value.
        /// </summary>
        private void Recalculate()
        {
            if(myDisposed)
            {
                return;
            }
            
            // ***** Do we have the correct values for operand0

            if(!mySeries1Valid)
            {
                // The iterator is placed at the last bar at or before LastTime. If it is at the
                // head, the series has no bar, so this cache stays stale and nothing is computed.
                TimeSeriesIterator it = myOperandSeries1.GetSmallerOrEqualIterator(myOperandSeries1.LastTime);
                if(!it.IsAtHead())
                {
                    it.Decrement();
                    // Being at the head after stepping back means there is only one bar, so the
                    // previous slot gets NaN and MinValue.
                    if(!it.IsAtHead())
                    {
                        if(myOperandField1 != TimeSeriesField.None)
                        {
                            myLastValues1[1] = it.ReadDoubleField(myOperandField1);
                            myLastTimes1[1] = it.Time;
                        }
                        else
                        {
                            myLastValues1[1] = double.NaN;
                            myLastTimes1[1] = DateTime.MinValue;
                        }
                    }
                    else
                    {
                        myLastValues1[1] = double.NaN;
                        myLastTimes1[1] = DateTime.MinValue;
                    }
                    // Steps forward again to the last bar, the one found before the step back.
                    it.Increment();
                    // Only a real field marks the cache valid; with TimeSeriesField.None the
                    // operand is never valid and nothing is computed.
                    if(myOperandField1 != TimeSeriesField.None)
                    {
                        myLastValues1[0] = it.ReadDoubleField(myOperandField1);
                        myLastTimes1[0] = it.Time;
                        mySeries1Valid = true;
                    }
                    else
                    {
                        myLastValues1[0] = double.NaN;
                        myLastTimes1[0] = DateTime.MinValue;
                    }
                }
            }

            // ***** Do we have the correct values for operand1

            if(!mySeries2Valid)
            {
                // Same refresh as for the first operand, applied to the second series and its own
                // field.
                TimeSeriesIterator it = myOperandSeries2.GetSmallerOrEqualIterator(myOperandSeries2.LastTime);
                if(!it.IsAtHead())
                {
                    it.Decrement();
                    if(!it.IsAtHead())
                    {
                        if(myOperandField2 != TimeSeriesField.None)
                        {
                            myLastValues2[1] = it.ReadDoubleField(myOperandField2);
                            myLastTimes2[1] = it.Time;
                        }
                        else
                        {
                            myLastValues2[1] = double.NaN;
                            myLastTimes2[1] = DateTime.MinValue;
                        }
                    }
                    else
                    {
                        myLastValues2[1] = double.NaN;
                        myLastTimes2[1] = DateTime.MinValue;
                    }
                    it.Increment();
                    if(myOperandField2 != TimeSeriesField.None)
                    {
                        myLastValues2[0] = it.ReadDoubleField(myOperandField2);
                        myLastTimes2[0] = it.Time;
                        mySeries2Valid = true;
                    }
                    else
                    {
                        myLastValues2[0] = double.NaN;
                        myLastTimes2[0] = DateTime.MinValue;
                    }
                }
            }

            // ***** Check to see if all values are valid

            if(mySeries1Valid && mySeries2Valid)
            {
                // The order is latest value 1, latest value 2, previous value 1, previous value 2.
                // The two latest values come first so that a missing previous bar only shortens
                // the defined prefix.
                double[] doubles = new double[4] { myLastValues1[0], myLastValues2[0], myLastValues1[1], myLastValues2[1] };

                // Example: both series hold one bar, so both previous slots are NaN. If
                // Value.IsDefined rejects them, the count is 2: the plain function runs and the
                // time-aware one is skipped.
                int validParams = CheckParamsValidity(doubles);
                if(myComputeFunction is BooleanComputeFunctionDoubleAndTimeParams)
                {
                    // The time-aware variant needs both bars of both operands; the times array
                    // uses the same order as the doubles.
                    if(validParams == 4)
                    {
                        DateTime[] times = new DateTime[4] { myLastTimes1[0], myLastTimes2[0], myLastTimes1[1], myLastTimes2[1] };
                        myLastValue = ((BooleanComputeFunctionDoubleAndTimeParams)myComputeFunction).Compute(doubles, times);
                        myIsValueValid = true;
                        if(BooleanValueUpdated != null)
                        {
                            BooleanValueUpdated(myLastValue);
                        }
                    }
                }
                else if(validParams >= 2)
                {
                    // Only the first two entries are guaranteed defined here; the function
                    // receives all four.
                    myLastValue = myComputeFunction.Compute(doubles);
                    myIsValueValid = true;
                    if(BooleanValueUpdated != null)
                    {
                        BooleanValueUpdated(myLastValue);
                    }
                }
            }
        }

        /// <summary>
        /// Counts the defined entries from the start and stops at the first undefined one. The
        /// result is therefore the length of a prefix, not a total: for defined, undefined,
        /// defined, defined it returns 1.
        /// </summary>
        int CheckParamsValidity(double[] parms)
        {
            int cnt = 0;
            while(cnt < parms.Length && Value.IsDefined(parms[cnt]))
            {
                ++cnt;
            }
            return cnt;
        }

        private bool myErgonomicNameAsFunction;
        private ChartDataSourceAndField myOperand1;
        private ChartDataSourceAndField myOperand2;
        private TimeSeries myOperandSeries1;
        private TimeSeries myOperandSeries2;
        private string myOperator;
        private BooleanComputeFunctionDoubleParams myComputeFunction;
        /// <summary>
        /// Read by Recalculate and InvalidateSource, which run from posted queue callbacks.
        /// </summary>
        private volatile CompositeStatus myStatus;

        /// <summary>
        /// Holds the last computed boolean together with whether any computation has succeeded yet.
        /// </summary>
        private bool myLastValue;
        private bool myIsValueValid;

        /// <summary>
        /// Index 0 is the last bar and index 1 the bar before it, for each operand.
        /// </summary>
        private double[] myLastValues1 = new double[2];
        private double[] myLastValues2 = new double[2];
        private DateTime[] myLastTimes1 = new DateTime[2] { DateTime.MinValue, DateTime.MinValue };
        private DateTime[] myLastTimes2 = new DateTime[2] { DateTime.MinValue, DateTime.MinValue };
        /// <summary>
        /// A false value means the cache must be refilled by Recalculate; it is cleared by change
        /// events and by the return to Ok status.
        /// </summary>
        private bool mySeries1Valid;
        private bool mySeries2Valid;

        /// <summary>
        /// Fields resolved once in the constructor; later FieldsChanged events do not resolve them
        /// again.
        /// </summary>
        private TimeSeriesField myOperandField1;
        private TimeSeriesField myOperandField2;

        /// <summary>
        /// Lets a Recalculate that was queued before dispose see that disposal happened.
        /// </summary>
        private volatile bool myDisposed;
    }
}
