/*
 * Computes a single element of a time series for an expression function. The element is either the
 * bar a given number of steps back from the last bar, or the bar at a given date, with a fill rule
 * for when no bar sits exactly on that date. CalculateValue checks and parses the parameters,
 * swaps in the new series while releasing the previous series' reference count and event
 * subscription, and calls GetValueAtIndex, which reads the field and reports through
 * FireValueCalculated. The same instance is registered as a series event handler, so later status,
 * timeline and bar changes re-run GetValueAtIndex on the stored date, index, fill and field.
 * Dispose releases the subscription and the reference, and ExpValueInterpolateHelper supplies the
 * linear interpolation used by the Interpolate fill.
 */
using JaltaZa.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using DalleZo.Avalanche.TimeSeriesSuite;
using JaltaZa.Implementation.Values;
using DalleZo.Avalanche.Utility;

namespace DalleZo.Avalanche.Utility
{
    public class ExpFunctionElementAtFactory : IFunctionValueCalculatorFactory
    {
        /// <summary>
        /// Returns a new calculator on each call, so every caller gets its own series subscription
        /// and its own stored parameters.
        /// </summary>
        public IFunctionValueCalculator Create()
        {
            return new ExpFunctionElementAt();
        }
    }
    /// <summary>
    /// Keeps the last parsed parameters in fields because the event callbacks arrive without them
    /// and must recompute from this stored state; call Dispose to drop the series reference and the
    /// handler registration.
    /// </summary>
    public class ExpFunctionElementAt : BaseFunctionCalculator, IDisposable, ITimeSeriesEventHandler
    {
        /// <summary>
        /// Requested date in date mode; DateTime.MinValue means no usable date, and then
        /// GetValueAtIndex returns without firing and ShouldUpdateTime returns false.
        /// </summary>
        private DateTime myDateTime;
        /// <summary>
        /// Number of bars back from the last bar in index mode: 0 is the last bar, 1 the one before
        /// it.
        /// </summary>
        private long myIndexValue;
        /// <summary>
        /// True when the date parameter is a double (an OLE Automation date), which selects date
        /// lookup over index lookup.
        /// </summary>
        private bool isUsingDate;

        /// <summary>
        /// Series this instance holds one reference count on and is subscribed to; it is released
        /// before being replaced and in Dispose.
        /// </summary>
        private TimeSeries myTimeSeries;
        /// <summary>
        /// Field to read; when its Name is null or empty, GetValueAtIndex reads the series default
        /// field instead.
        /// </summary>
        private TimeSeriesField myField;
        private EFillOption myFill;
        private TimeSeriesEventHolder myEventHolder;

        /// <summary>
        /// Takes three parameters (series, fill, date) or four (plus index); any other count fires
        /// nothing. The first error parameter in list order is passed through as the result before
        /// the not-calculated check, so an error wins over a pending input.
        /// </summary>
        public override void CalculateValue(List<IExpValue> parameters)
        {
            //first validate all the parameters also
            foreach (IExpValue expValue in parameters)
            {
                if (expValue.IsError)
                {
                    FireValueCalculated(this, expValue);
                    return;
                }
            }

            if (parameters.Any(p => p.IsNotCalculated()))
            {
                FireValueCalculated(this, JaltaZa.Implementation.Values.ExpValue.NotCalculatedValue);
                return;
            }
            if (parameters.Count == 3)
            {
                CalculateValue(parameters[0], parameters[1], parameters[2], JaltaZa.Implementation.Values.ExpValue.EmptyValue);
            }
            else if (parameters.Count == 4)
            {
                CalculateValue(parameters[0], parameters[1], parameters[2], parameters[3]);
            }
        }

        /// <summary>
        /// Parameter order is series, fill, date, index. The date and index fields are reset first
        /// so nothing from a previous call carries over. The fill name is checked before the
        /// series, so an invalid fill reports an error even while the series is not yet calculated.
        /// </summary>
        public void CalculateValue(IExpValue timeSerieValue, IExpValue fillValue, IExpValue dateValue, IExpValue indexValue)
        {
            myDateTime = DateTime.MinValue;
            myIndexValue = 0;
            // Enum.TryParse here is case-sensitive and also accepts numeric strings, so "1" maps
            // to the member whose value is 1.
            if (!Enum.TryParse(fillValue.AsString, out myFill))
            {
                FireValueCalculated(this, JaltaZa.Implementation.Values.ExpValue.CreateError(@"Invalid Fill"));
                return;
            }

            // A series that is not yet calculated yields EmptyValue rather than
            // NotCalculatedValue.
            if (timeSerieValue.IsNotCalculated())
            {
                FireValueCalculated(this, JaltaZa.Implementation.Values.ExpValue.EmptyValue);
                return;
            }

            //parse the parameters
            isUsingDate = dateValue.IsDouble;
            if (isUsingDate)
            {
                // Only positive dates are converted; zero or a negative value leaves myDateTime at
                // MinValue, so date mode then produces no value.
                if (dateValue.AsDouble > 0)
                {
                    myDateTime = DateTime.FromOADate(dateValue.AsDouble);
                }
            }
            else
            {
                // An empty-string index, and an index that AsLong cannot convert, both fall back
                // to 0, the last bar.
                if (indexValue.ObjectValue != null && indexValue.ObjectValue.ToString() == string.Empty)
                {
                    myIndexValue = 0;
                }
                else
                {
                    try
                    {
                        myIndexValue = indexValue.AsLong;
                    }
                    catch
                    {
                        myIndexValue = 0;

                    }
                }
            }


            // Only chart data sources are subscribed to; any other value is treated as a plain
            // array below.
            if (timeSerieValue is ExpValueChartDataSource)
            {
                ExpValueChartDataSource cds = timeSerieValue as ExpValueChartDataSource;

                if (cds.InnerExpValue == null)
                {
                    return;
                }

                // Unhook and release the previous series before taking the new one, so this
                // instance holds one handler registration and one reference count at a time.
                if (myTimeSeries != null)
                {
                    if (myEventHolder != null)
                    {
                        myEventHolder.RemoveHandler(this);
                        myEventHolder = null;
                    }
                    myTimeSeries.DecrementRefCount();
                }

                myTimeSeries = cds.InnerExpValue.GetTimeSeries();
                if (cds.PreferredField != null)
                {
                    myField = cds.PreferredField;
                }
                else
                {
                    myField = myTimeSeries.DefaultField;
                }

                if (myTimeSeries == null)
                {
                    return;
                }
                // Registering for change events makes later data arrival re-run GetValueAtIndex
                // with the stored parameters.
                myEventHolder = TimeSeriesEventHolders.Instance.GetHolderFor(myTimeSeries);
                myEventHolder.AddHandler(this);

                // Ok and Downloading both read at once, the latter from whatever bars are present
                // so far; any other status waits for an event.
                if (myTimeSeries.StatusCode == StatusCode.Ok)
                {
                    GetValueAtIndex();
                    return;
                }
                if (myTimeSeries.StatusCode == StatusCode.Error)
                {
                    // A "no data" description maps to an empty message, so the error fired here
                    // carries empty text; see GetErrorMessage.
                    FireValueCalculated(this, JaltaZa.Implementation.Values.ExpValue.CreateError(this.GetErrorMessage(myTimeSeries.StatusDescription.ToString())));
                    return;
                }
                if (myTimeSeries.StatusCode == StatusCode.Downloading)
                {
                    GetValueAtIndex();
                }
            }
            else
            {
                // Plain arrays support only index mode, and arr[0] is the first element, unlike
                // the series case where 0 is the last bar; an index at or beyond the length fires
                // nothing.
                if (!isUsingDate)
                {
                    IExpValue[] arr = timeSerieValue.AsArray;
                    if (arr != null)
                    {
                        if (myIndexValue < arr.Length)
                        {
                            FireValueCalculated(this, arr[myIndexValue]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves forward one day at a time to the next Friday, keeping the time of day. A Friday
        /// comes back unchanged, and a Monday moves four days ahead.
        /// </summary>
        private DateTime getFridayFor(DateTime date)
        {
            while (date.DayOfWeek != DayOfWeek.Friday)
                date = date.AddDays(1);
            return date;
        }


        /// <summary>
        /// Reads the stored field from the stored series and fires the value. It is called both
        /// from CalculateValue and from the event handlers, so it relies only on fields. Paths that
        /// return early fire nothing for that pass.
        /// </summary>
        private void GetValueAtIndex()
        {


            if (!isUsingDate)
            {

                // Index mode starts at the last bar and steps back myIndexValue bars, counting the
                // steps in i; index 2, for example, needs two successful Decrement calls.
                TimeSeriesIterator iter = myTimeSeries.GetSmallerOrEqualIterator(myTimeSeries.LastTime);
                if (iter == null)
                {
                    return;
                }

                // Sets the NoForwardFillForNegativeGaps context flag on iterators that accept
                // context, as the date path below also does.
                if (iter is TimeSeriesIteratorWithContext)
                {
                    (iter as TimeSeriesIteratorWithContext).PutInContext(ETimeSeriesContextKey.NoForwardFillForNegativeGaps, true);
                }

                int i = 0;
                //while we are not at the head of the ts and while we reach the specified index
                while (!iter.IsAtHead() && i < myIndexValue)
                {
                    ++i;
                    if (!iter.Decrement())
                    {
                        break;
                    }
                }


                TimeSeriesField field;
                if (!string.IsNullOrEmpty(myField.Name))
                {
                    field = myField;
                }
                else
                {
                    field = myTimeSeries.DefaultField;
                }

                if (!iter.IsAtHead())
                {
                    // Fires only when exactly myIndexValue steps were taken and the iterator is
                    // not at the head, so an index deeper than the series reports nothing.
                    if (i == myIndexValue)
                    {
                        IExpValue expValue;
                        try
                        {
                            // Typed readers are used for double, int and long fields, and any
                            // other type goes through ReadField. A read that throws becomes a text
                            // value naming the field.
                            if (field.FieldType == typeof(double))
                            {
                                expValue = ExpValueFromFieldValue(iter.ReadDoubleField(field), field.FieldType);
                            }
                            else if (field.FieldType == typeof(int))
                            {
                                expValue = ExpValueFromFieldValue(iter.ReadIntField(field), field.FieldType);
                            }
                            else if (field.FieldType == typeof(long))
                            {
                                expValue = ExpValueFromFieldValue(iter.ReadLongField(field), field.FieldType);
                            }
                            else
                            {
                                expValue = ExpValueFromFieldValue(iter.ReadField(field), field.FieldType);
                            }
                        }
                        catch
                        {
                            expValue = new JaltaZa.Implementation.Values.ExpValue(String.Format("Unknown field {0}", field.DisplayName));
                        }
                        FireValueCalculated(this, expValue);
                    }
                }
            }
            else
            {

                // Date mode needs a positive parsed date; see CalculateValue.
                if (myDateTime == DateTime.MinValue)
                {
                    return;
                }
                Aggregation aggregation = myTimeSeries.GetAggregation();

                DateTime actualTimeToCheck = myDateTime;

                // Weekly series are looked up from the Friday on or after the requested date,
                // which matches the Friday anchor passed to TruncateDateTime below.
                if (aggregation == Aggregation.Weekly || aggregation == Aggregation.WeeklyAverage)
                {
                    actualTimeToCheck = getFridayFor(myDateTime);
                }


                // The iterator is positioned on the last bar at or before the target time.
                TimeSeriesIterator iter = myTimeSeries.GetSmallerOrEqualIterator(actualTimeToCheck);

                
                if (iter == null)
                {
                    return;
                }

                if (iter is TimeSeriesIteratorWithContext)
                {
                    (iter as TimeSeriesIteratorWithContext).PutInContext(ETimeSeriesContextKey.NoForwardFillForNegativeGaps, true);
                }

                bool doInterpolate = false;
                TimeSeriesField field;
                if (!string.IsNullOrEmpty(myField.Name))
                {
                    field = myField;
                }
                else
                {
                    field = myTimeSeries.DefaultField;
                }

                // If the found bar's time differs from the truncated target, no bar sits on that
                // date and the fill option decides what happens. Every fill except None needs a
                // double or Price field; otherwise nothing is fired.
                if (iter.Time != aggregation.TruncateDateTime(actualTimeToCheck, DayOfWeek.Friday)) 
                {
                    switch (myFill)
                    {
                        case EFillOption.None:
                            return;
                        // Forward keeps the earlier bar the iterator already points at, but only
                        // while the truncated target is not past the series' truncated last time.
                        case EFillOption.Forward:
                            if (field.FieldType.Equals(typeof(double)) || field.FieldType.Equals(typeof(Price)))
                            {
                                if (aggregation.TruncateDateTime(actualTimeToCheck, DayOfWeek.Friday) <= aggregation.TruncateDateTime(myTimeSeries.LastTime, DayOfWeek.Friday))
                                {

                                }
                                else
                                {
                                    return;
                                }
                            }
                            else
                            {
                                return;
                            }

                            break;
                        // Backwards moves to the bar after the target; a target past LastTime has
                        // no later bar, so nothing is fired.
                        case EFillOption.Backwards:
                            if (field.FieldType.Equals(typeof(double)) || field.FieldType.Equals(typeof(Price)))
                            {
                                if (actualTimeToCheck > myTimeSeries.LastTime)
                                {
                                    return;
                                }
                                iter.Increment();
                            }
                            else
                            {
                                return;
                            }
                            break;
                        // Interpolate keeps the earlier bar for now; the bar after it is read and
                        // blended in below.
                        case EFillOption.Interpolate:
                            if (field.FieldType.Equals(typeof(double)) || field.FieldType.Equals(typeof(Price)))
                            {
                                if (actualTimeToCheck > myTimeSeries.LastTime)
                                {
                                    return;
                                }
                                doInterpolate = true;
                            }
                            else
                            {
                                return;
                            }
                            break;
                        // ForwardEnd keeps the earlier bar with no end limit, so dates past the
                        // last bar still return the last value.
                        case EFillOption.ForwardEnd:
                            if (field.FieldType.Equals(typeof(double)) || field.FieldType.Equals(typeof(Price)))
                            {


                            }
                            else
                            {
                                return;
                            }
                            break;
                        default:
                            return;
                    }
                }

                if (!iter.IsAtHead())
                {
                    IExpValue expValue;
                    try
                    {
                        if (field.FieldType == typeof(double))
                        {
                            expValue = ExpValueFromFieldValue(iter.ReadDoubleField(field), field.FieldType);
                        }
                        else if (field.FieldType == typeof(int))
                        {
                            expValue = ExpValueFromFieldValue(iter.ReadIntField(field), field.FieldType);
                        }
                        else if (field.FieldType == typeof(long))
                        {
                            expValue = ExpValueFromFieldValue(iter.ReadLongField(field), field.FieldType);
                        }
                        else
                        {
                            expValue = ExpValueFromFieldValue(iter.ReadField(field), field.FieldType);
                        }
                    }
                    catch (Exception)
                    {
                        expValue = new JaltaZa.Implementation.Values.ExpValue(String.Format("Unknown field {0}", field.DisplayName));
                    }


                    // Interpolates linearly between the bar just read and the next one, at the
                    // requested myDateTime rather than the Friday-adjusted time. If there is no
                    // next bar, the earlier value is fired unchanged; if the next read yields an
                    // error value, that error is fired instead.
                    if (doInterpolate && !expValue.IsError)
                    {
                        IExpValue futureExpValue;


                        DateTime currentTime = iter.Time;
                        bool forward = iter.Increment();
                        DateTime nextTime = iter.Time;
                        if (forward)
                        {
                            try
                            {

                                if (field.FieldType == typeof(double))
                                {
                                    futureExpValue = ExpValueFromFieldValue(iter.ReadDoubleField(field), field.FieldType);
                                }
                                else
                                {
                                    futureExpValue = ExpValueFromFieldValue(iter.ReadField(field), field.FieldType);
                                }

                            }
                            catch
                            {

                                futureExpValue = new JaltaZa.Implementation.Values.ExpValue(String.Format("Unknown field {0}", field.DisplayName));
                            }

                            if (!futureExpValue.IsError)
                            {

                                expValue = ExpValueInterpolateHelper.Interpolate(myDateTime, currentTime, expValue, nextTime, futureExpValue);
                            }
                            else
                            {
                                expValue = futureExpValue;
                            }
                        }
                    }

                    FireValueCalculated(this, expValue);
                }
            }
        }
        /// <summary>
        /// Recomputes whenever the source is Ok, with no range check.
        /// </summary>
        public void HandleTSTimelineIdentityChanged(Timeline source)
        {
            if (source.StatusCode == StatusCode.Ok)
            {
                GetValueAtIndex();
            }
        }

        /// <summary>
        /// Recomputes only when the changed range covers the requested date. In index mode
        /// myDateTime is MinValue, so ShouldUpdateTime returns false and this handler never
        /// recomputes.
        /// </summary>
        public void HandleTSTimelineChanged(Timeline source, DateTime from, DateTime to)
        {
            Aggregation aggregation = source.GetAggregation();
            if (source.StatusCode == StatusCode.Ok && ShouldUpdateTime(from, to, aggregation))
            {
                GetValueAtIndex();
            }
        }
        
        public void HandleTSLastTimeChanged(Timeline source)
        {
            if (source.StatusCode == StatusCode.Ok)
            {
                GetValueAtIndex();
            }
        }

        /// <summary>
        /// Maps a status description to error text. "no data", in any case, gives an empty string.
        /// Descriptions containing "not entitled for" pass through unchanged, and anything else
        /// becomes "Invalid Symbol". ToLower uses the current culture.
        /// </summary>
        private String GetErrorMessage(String statusDescription)
        {
            if (statusDescription.ToLower() == "no data")
            {
                return "";
            }
           
            //Use the statusDescription string if the user is not entitled
            if (statusDescription.ToLower().Contains("not entitled for"))
            {
                return statusDescription;
            }

            //default error message
            String error = @"Invalid Symbol";

            //Checking for "No Currency Data", if user requests endOfDay data for currency pairs that don't have that field (Spot Tick Volume for example)
            if (!string.IsNullOrWhiteSpace((myField as TimeSeriesFieldWithForex)?.ForexCode))
            {
                if (statusDescription.ToLower() == "no data")
                {
                    error = @"No Currency Data";
                }
            }
            return error;
        }
        /// <summary>
        /// Unlike the timeline handler, bar changes also recompute while Downloading, so partly
        /// loaded data updates the value. An Error status fires the mapped message, which may be
        /// empty.
        /// </summary>
        public void HandleTSBarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField)
        {
            Aggregation aggregation = source.GetAggregation();

            if (source.StatusCode == StatusCode.Ok || source.StatusCode == StatusCode.Downloading)
            {
                if (ShouldUpdateTime(from, to, aggregation))
                {
                    GetValueAtIndex();
                }
            }
            else
            {
                if (source.StatusCode == StatusCode.Error)
                {
                    FireValueCalculated(this, JaltaZa.Implementation.Values.ExpValue.CreateError(GetErrorMessage(source.StatusDescription.ToString())));
                }
            }
        }
        /// <summary>
        /// An Error whose mapped message is empty, such as "no data", fires an empty text value
        /// rather than an error.
        /// </summary>
        public void HandleTSStatusChanged(StatusSource source)
        {
            //GetValueAtIndex() should be enough for completion and error
            if (source.StatusCode == StatusCode.Ok)
            {
                GetValueAtIndex();
            }
            else if (source.StatusCode == StatusCode.Error)
            {
                String error = GetErrorMessage(source.StatusDescription.ToString());
                if (!string.IsNullOrEmpty(error))
                {
                    FireValueCalculated(this, JaltaZa.Implementation.Values.ExpValue.CreateError(error));
                }
                else
                {
                    FireValueCalculated(this, new ExpValue(""));
                }
            }
        }

        /// <summary>
        /// Passes the requested date and both range ends through the aggregation's TruncateDateTime
        /// with Friday as the week day, so times that truncate to the same value compare equal. The
        /// range is inclusive at both ends.
        /// </summary>
        private bool ShouldUpdateTime(DateTime fromTime, DateTime toTime, Aggregation aggregation)
        {
            if (myDateTime == DateTime.MinValue)
            {
                return false;
            }
            DateTime current = aggregation.TruncateDateTime(myDateTime, DayOfWeek.Friday);
            DateTime to = aggregation.TruncateDateTime(toTime, DayOfWeek.Friday);
            DateTime from = aggregation.TruncateDateTime(fromTime, DayOfWeek.Friday);
            if (current >= from && current <= to)
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Removes the handler before dropping the reference, and nulls the series so a second
        /// Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
            if (myTimeSeries != null)
            {
                if (myEventHolder != null)
                {
                    myEventHolder.RemoveHandler(this);
                    myEventHolder = null;
                }

                myTimeSeries.DecrementRefCount();
                myTimeSeries = null;
            }
        }

    }

    public static class ExpValueInterpolateHelper
    {

        /// <summary>
        /// Returns an error for null inputs, and passes an error or empty side through unchanged,
        /// checking bottom first. Otherwise it uses double arithmetic when bottom holds a double,
        /// float or decimal, and long arithmetic when bottom is long; the top value is converted to
        /// the same type.
        /// </summary>
        public static IExpValue Interpolate(DateTime barDateTime, DateTime bottomDateTime, IExpValue bottomValue, DateTime topDateTime, IExpValue topValue)
        {
            if (bottomValue == null || topValue == null)
            {
                return JaltaZa.Implementation.Values.ExpValue.CreateError(@"Uknown Error");
            }


            if (bottomValue.IsError || bottomValue.IsEmpty())
            {
                return bottomValue;
            }
            if (topValue.IsError || topValue.IsEmpty())
            {
                return topValue;
            }
            Object retVal;
            if (bottomValue.ObjectValue is double ||
                bottomValue.ObjectValue is float ||
                bottomValue.ObjectValue is decimal)
            {
                retVal = Interpolate(barDateTime, bottomDateTime, bottomValue.AsDouble, topDateTime, topValue.AsDouble);

            }
            else if (bottomValue.IsLong)
            {
                retVal = Interpolate(barDateTime, bottomDateTime, bottomValue.AsLong, topDateTime, topValue.AsLong);
            }
            else
            {
                retVal = JaltaZa.Implementation.Values.ExpValue.CreateError(@"Invalid types");
            }

            return new JaltaZa.Implementation.Values.ExpValue(retVal);
        }

        /// <summary>
        /// Straight-line value at barDateTime, computed from tick distances. Bottom 100 at tick 10
        /// and top 200 at tick 20, with the bar at tick 15, gives 5*100/10+100 = 150.
        /// </summary>
        public static double Interpolate(DateTime barDateTime, DateTime bottomDateTime, double bottomValue, DateTime topDateTime, double topValue)
        {
            double result = ((barDateTime.Ticks - bottomDateTime.Ticks) * (topValue - bottomValue)) / (topDateTime.Ticks - bottomDateTime.Ticks) + bottomValue;
            return (double)result;
        }

        /// <summary>
        /// Same formula in integer arithmetic, so the division truncates toward zero. Bottom 0 at
        /// tick 0 and top 10 at tick 4, with the bar at tick 3, gives 30/4 = 7 rather than 7.5.
        /// </summary>
        public static long Interpolate(DateTime barDateTime, DateTime bottomDateTime, long bottomValue, DateTime topDateTime, long topValue)
        {
            return ((barDateTime.Ticks - bottomDateTime.Ticks) * (topValue - bottomValue)) / (topDateTime.Ticks - bottomDateTime.Ticks) + bottomValue;
        }
    }


}
