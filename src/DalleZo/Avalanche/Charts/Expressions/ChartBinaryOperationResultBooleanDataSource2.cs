/*
 * Computes a true/false value from a fixed number and one field of a chart's time series, using
 * the latest two bars of that field. The constructor resolves the field, subscribes to the series'
 * change events and adds the series to a composite status. Each change handler marks the cached
 * bar values stale and posts Recalculate to the message queue rather than computing inline.
 * Recalculate reads the last and previous bars, builds a four-value parameter array that pairs the
 * constant with each bar, calls the compute function and raises BooleanValueUpdated. dispose sets
 * a flag first, so recalculations already queued do nothing afterwards.
 */
using System;

using DalleZo.Avalanche.Expressions;
using System.Globalization;
using DalleZo.Avalanche.BooleanExpressions;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.ExpressionFunctions;

namespace DalleZo.Avalanche.Charts.Expressions
{
    /// <summary>BooleanDataSource that computes a binary function of a constant and a chart's field.
    /// </summary>
    internal class ChartBinaryOperationResultBooleanDataSource2 : DalleZo.Utility.RefCountedImpl, BooleanDataSource
    {
        public ChartBinaryOperationResultBooleanDataSource2(ChartDataSourceAndField input, double constant, string op,
            BooleanComputeFunctionDoubleParams computeFunction, ParameterPosition constantPos)
        {
            myOperand = input; myOperator = op;
            myConstant = constant; myParameterPosition = constantPos;
            myComputeFunction = computeFunction;

            // The series returned here is released in dispose but never counted up in this
            // constructor, so this object owns the reference that GetTimeSeries hands back.
            myOperandSeries = myOperand.ChartDataSource.GetTimeSeries();
            
            myOperand.IncrementRefCount();

            // The composite status follows the series, so StatusCode, StatusDescription and
            // OnStatusChanged reflect it; Recalculate is only posted while it reads Ok.
            myStatus = new DalleZo.Avalanche.Utility.CompositeStatus();
            myStatus.Add(myOperandSeries);
            myStatus.StatusChangedEvent += OnStatusChanged;

            myOperandSeries.BarsInRangeChanged += OnBarsInRangeChanged;
            myOperandSeries.FieldsChanged += OnFieldsChanged;
            myOperandSeries.LastTimeChanged += OnLastTimeChanged;
            myOperandSeries.TimelineChanged += OnTimelineChanged;
            myOperandSeries.TimelineIdentityChanged += OnTimelineIdentityChanged;

            // The placeholder default field stands for whatever field the series names as its
            // default, so it is swapped for that field before the lookup.
            TimeSeriesField f = myOperand.GetField();
            if(f == StandardFields.DefaultDoubleField)
                {
                f = myOperandSeries.DefaultField;
                }
            string fieldName = f.Name;
            // A field with no name maps to TimeSeriesField.None; the object is still built, but
            // Recalculate then never marks the series valid, so no value is ever produced.
            if(fieldName == null)
                {
                myOperandField = TimeSeriesField.None;
                }
            else
                {
                bool found = false;
                foreach(TimeSeriesField fld in myOperandSeries.Fields)
                    {
                    // Names are compared after upper-casing in the invariant culture, so 'close'
                    // matches 'Close' whatever the user's locale; the first match wins.
                    if(fld.Name.ToUpper(CultureInfo.InvariantCulture) == fieldName.ToUpper(CultureInfo.InvariantCulture))
                        {
                        myOperandField = fld;
                        found = true; break;
                        }
                    }
                if(!found)
                    {
                    // The caller never receives this object when the constructor throws, so its
                    // own reference is dropped here before the exception.
                    DecrementRefCount();
                    throw new ExpressionException("Field "+fieldName+" not found", new InputPosition(0,0));
                    }
                }
            // The first computation is queued rather than run here, so BooleanValueUpdated never
            // fires from inside the constructor; if the status is not Ok yet, OnStatusChanged
            // queues it once an Ok status is reported.
            if(myStatus.StatusCode == DalleZo.Avalanche.StatusCode.Ok)
                {
                DalleZo.Utility.MessageQueuePoster.Post(new DalleZo.Utility.VoidFunction(Recalculate));
                }
            }
        /// <summary>
        /// Chooses the form used by GetErgonomicName: function style 'op(a, b)' instead of infix 'a
        /// op b'.
        /// </summary>
        public bool ErgonomicNameAsFunction
        {
            get { return myErgonomicNameAsFunction; }
            set { myErgonomicNameAsFunction = value; }
        }
        /// <summary>
        /// Returns the last computed result; check IsValid first, because before the first
        /// successful Recalculate this is only the default false.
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
        /// Builds a display name with the constant on the side given by the parameter position,
        /// formatted in the invariant culture. For operator '&gt;', constant 1.5 and operand name X
        /// on the left, infix gives '1.5 &gt; X' and function style gives '&gt;(1.5, X)'; on the
        /// right they become 'X &gt; 1.5' and '&gt;(X, 1.5)'. The operand's name is released once
        /// it has been appended.
        /// </summary>
        public DalleZo.Avalanche.ErgonomicName GetErgonomicName()
        {
            DalleZo.Avalanche.ErgonomicName otherName = myOperand.GetErgonomicName();
            DalleZo.Avalanche.Utility.CompoundErgonomicName result = new DalleZo.Avalanche.Utility.CompoundErgonomicName();
            if(myErgonomicNameAsFunction)
                {
                if(myParameterPosition == ParameterPosition.Left)
                    {
                    result.Append(myOperator + "(" + myConstant.ToString(CultureInfo.InvariantCulture) + ", ").Append(otherName).Append(")");
                    }
                else
                    {
                    result.Append(myOperator + "(").Append(otherName).Append(", " + myConstant.ToString(CultureInfo.InvariantCulture) + ")");
                    }
                }
            else if(myParameterPosition == ParameterPosition.Left)
                {
                result.Append(myConstant.ToString(CultureInfo.InvariantCulture)+" " + myOperator + " ").Append(otherName);
                }
            else
                {
                result.Append(otherName).Append(" " + myOperator + " " + myConstant.ToString(CultureInfo.InvariantCulture));
                }
            otherName.DecrementRefCount();
            return result;
        }

        public event BooleanValueUpdatedDelegate BooleanValueUpdated;
        public event DalleZo.Avalanche.StatusChanged StatusChangedEvent;

        protected override void dispose()
        {
            // Set first so that Recalculate calls still waiting in the message queue return
            // without touching the released series.
            myDisposed = true;

            myOperandSeries.BarsInRangeChanged -= OnBarsInRangeChanged;
            myOperandSeries.FieldsChanged -= OnFieldsChanged;
            myOperandSeries.LastTimeChanged -= OnLastTimeChanged;
            myOperandSeries.TimelineChanged -= OnTimelineChanged;
            myOperandSeries.TimelineIdentityChanged -= OnTimelineIdentityChanged;

            myStatus.StatusChangedEvent -= OnStatusChanged;
            // Removal from the composite status mirrors the Add in the constructor and happens
            // before the series reference is given up.
            myStatus.Remove(myOperandSeries);
            myOperandSeries.DecrementRefCount(); myOperandSeries = null;
            myOperand.DecrementRefCount(); myOperand = null;
            }
        /// <summary>
        /// Forwards the status change to listeners with this object as the source; when the
        /// reported status is Ok, the bar values are marked stale and re-read, since they may have
        /// changed while the status was not Ok.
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
        /// All five series events lead to the same full invalidation; the changed range and field
        /// are ignored, because only the last two bars are ever read.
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
        /// Any source other than this object's series is reported through Param.Check; the
        /// recalculation is still queued as long as the status is Ok and the object is not
        /// disposed.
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
        /// Runs from the message queue and re-reads the series only when it is marked stale. It
        /// computes whenever the series values are valid, so a second post after one change raises
        /// BooleanValueUpdated again with the same value.
        /// </summary>
        private void Recalculate()
        {
            if(myDisposed)
                {
                return;
                }
            if(!mySeriesValid)
                {
                // The iterator starts at the bar at or before the series' last time; if it is
                // already at the head, nothing is read and the series stays stale.
                TimeSeriesIterator iter = myOperandSeries.GetSmallerOrEqualIterator(myOperandSeries.LastTime);
                if(!iter.IsAtHead())
                    {
                    // Steps back one bar to read the previous value into slot 1; when that step
                    // reaches the head, there is no previous bar and slot 1 gets NaN and
                    // DateTime.MinValue.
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
                    // Steps forward again to the latest bar, whose value and time go into slot 0;
                    // only this read sets mySeriesValid.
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
            if(mySeriesValid)
                {
                double[] parms;
                // The parameters are two (left, right) pairs, the latest bar first and the
                // previous bar second, with the constant on its chosen side. For constant 1.5 on
                // the left and bars 100 then 99, this gives {1.5, 100, 1.5, 99}; on the right it
                // gives {100, 1.5, 99, 1.5}.
                if(myParameterPosition == ParameterPosition.Left)
                    {
                    parms = new [] {myConstant, myLastValues[0], myConstant, myLastValues[1]};
                    }
                else
                    {
                    parms = new [] {myLastValues[0], myConstant, myLastValues[1], myConstant};
                    }
                int count = CheckParamsValidity(parms);

                // A compute function that also takes times needs both bars, so it runs only when
                // all four parameters are defined.
                if(myComputeFunction is BooleanComputeFunctionDoubleAndTimeParams)
                    {
                    if(count == 4)
                        {
                        // Times run parallel to parms; the constant holds at every bar, so its
                        // slots take the series' times.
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
                    // Other functions need only the first pair, the latest bar. If the previous
                    // bar's value is undefined, count is 3 with the constant on the left and 2
                    // with it on the right, and both cases still compute. When nothing is
                    // computed, myIsValueValid and myLastValue keep their earlier values.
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
        /// Returns how many parameters from the start are defined, from 0 up to the array length;
        /// it stops at the first one that Value.IsDefined rejects.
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
        private DalleZo.Avalanche.TimeSeriesSuite.TimeSeries myOperandSeries;
        volatile private DalleZo.Avalanche.Utility.CompositeStatus myStatus;
        private bool myLastValue;
        private bool myIsValueValid, mySeriesValid;
        /// <summary>
        /// Slot 0 holds the latest bar's field value and slot 1 the previous bar's; myLastTimes
        /// keeps their times in the same slots.
        /// </summary>
        private double[] myLastValues = new double[2];
        private DateTime[] myLastTimes = new DateTime[2];
        private TimeSeriesField myOperandField;
        private string myOperator;
        volatile private bool myDisposed;
        private ParameterPosition myParameterPosition;
        private double myConstant;
        private BooleanComputeFunctionDoubleParams myComputeFunction;
        private bool myErgonomicNameAsFunction;
        }
    }
