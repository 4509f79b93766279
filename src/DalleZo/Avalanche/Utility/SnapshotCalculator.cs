/*
 * Reads a chart data source's time series at a list of dates and fires the results as one array
 * value. CalculateValue checks and parses the parameters, moves its subscription to the new
 * series, and calls GetValues. GetValues walks an iterator backwards, matching each date to a bar
 * according to the aggregation, or applying the fill option when the date has no bar. If the walk
 * pauses, a later time series event calls GetValues again, and it resumes at currentDateIndex.
 * Dispose removes the handler and releases the series.
 */
using JaltaZa.Implementation.Values;
using JaltaZa.Interfaces;
using DalleZo.Avalanche.TimeSeriesSuite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalleZo.Avalanche.Utility
{
    public class SnapshotCalculator : BaseFunctionCalculator, IDisposable, ITimeSeriesEventHandler
    {
        /// <summary>
        /// Holder this calculator is registered with, kept so the handler can be removed when the
        /// series is replaced or on Dispose.
        /// </summary>
        private TimeSeriesEventHolder myEventHolder;
        private TimeSeries myTimeSeries;
        /// <summary>
        /// Requested dates in reverse parameter order; values holds the result for each entry at
        /// the same index.
        /// </summary>
        private DateTime[] myDateTimes;
        private TimeSeriesField myField;
        private IExpValue[] values;
        /// <summary>
        /// Next date to fill. It persists between GetValues calls, so a paused walk picks up where
        /// it stopped.
        /// </summary>
        private int currentDateIndex;
        private EFillOption myFill;

        /// <summary>
        /// Recibe 3 parametros:
        /// 1- Serie - Fuente de datos de gráfico con la serie de la que se quiere conseguir el valor.
        /// 2- Fechas - Array de fechas para las que se quiere conseguir el valor de la serie.
        /// 3- Opciones Relleno de las fechas - Tipo de operación para rellenar las fechas en la salida.
        /// </summary>
        /// <param name="parameters"> Lista de parametros </param>
        public override void CalculateValue(List<IExpValue> parameters)
        {
            // Any not-calculated parameter makes the whole result not calculated, and no parameter
            // is read. Otherwise only the first three parameters are used.
            if (parameters.Any(p => ExpValue.IsNotCalculated(p)))
            {
                FireValueCalculated(this, ExpValue.NotCalculatedValue);
                return;
            }
            CalculateValue(parameters[0], parameters[1], parameters[2]);
        }

        public void CalculateValue(IExpValue timeSerie, IExpValue dateArray, IExpValue fill)
        {
            // Rejects a date list that is not an array, or a series that is not a chart data
            // source. An error series is passed on as it is, so its message survives; anything
            // else becomes Invalid Parameter.
            if (!dateArray.IsArray || !(timeSerie is ExpValueChartDataSource))
            {
                if (timeSerie.IsError)
                {
                    FireValueCalculated(this, timeSerie);
                    return;
                }
                else
                {
                    FireValueCalculated(this, ExpValue.CreateError("Invalid Parameter"));
                    return;
                }
            }
            // The fill text must parse as an EFillOption name, matched case-sensitively by
            // Enum.TryParse.
            if (!Enum.TryParse<EFillOption>(fill.AsString, out myFill))
            {
                FireValueCalculated(this, ExpValue.CreateError("Invalid Fill"));
                return;
            }

            try
            {
                // Each element is parsed from its text, then the list is reversed; any parse
                // failure is reported as Invalid Parameter. Example: [d1, d2, d3] becomes [d3, d2,
                // d1], so values[0] holds the result for d3 and the fired array runs last date
                // first.
                myDateTimes = dateArray.AsArray.Select(v => DateTime.Parse(v.AsString)).Reverse().ToArray();
            }
            catch
            {
                FireValueCalculated(this, ExpValue.CreateError("Invalid Parameter"));
                return;
            }

            // A fresh results array and index mean every call starts the walk over from the first
            // date.
            values = new IExpValue[myDateTimes.Length];

            currentDateIndex = 0;
            if (timeSerie is ExpValueChartDataSource)
            {
                var eltiemposeries = timeSerie as ExpValueChartDataSource;
                // With no inner value, the method returns without firing anything.
                if (eltiemposeries.InnerExpValue == null)
                {
                    return;
                }
                // Before the new series is taken, the handler is removed from the old holder and
                // the old series' reference count is released. This keeps one subscription and one
                // reference at a time.
                if (myTimeSeries != null)
                {
                    if (myEventHolder != null)
                    {
                        myEventHolder.RemoveHandler(this);
                        myEventHolder = null;
                    }
                    myTimeSeries.DecrementRefCount();
                }
                myTimeSeries = eltiemposeries.InnerExpValue.GetTimeSeries();
                // The preferred field may be null or unnamed; ReadValue and the fill code then use
                // the series' default field.
                myField = eltiemposeries.PreferredField;
                if (myTimeSeries == null)
                {
                    return;
                }

                // Only an Ok series is read now. An Error status fires a mapped message, and any
                // other status waits for the status-changed event.
                if (myTimeSeries.StatusCode == StatusCode.Ok)
                    GetValues();
                else if (myTimeSeries.StatusCode == StatusCode.Error)
                {
                    FireValueCalculated(this, ExpValue.CreateError(GetErrorMessage(myTimeSeries.StatusDescription.ToString())));
                }
                // The subscription is made whatever the status, so later data and status changes
                // reach the handlers below.
                if (myTimeSeries != null)
                {
                    myEventHolder = TimeSeriesEventHolders.Instance.GetHolderFor(myTimeSeries);
                    myEventHolder.AddHandler(this);
                }

            }
        }

        // Handlers para el cambio de los datos
        public void HandleTSTimelineIdentityChanged(Timeline source)
        {
            // Each data handler ignores the change details and resumes the walk only while the
            // source is Ok.
            if (source.StatusCode == StatusCode.Ok)
                GetValues();
        }

        public void HandleTSTimelineChanged(Timeline source, DateTime from, DateTime to)
        {
            if (source.StatusCode == StatusCode.Ok)
                GetValues();
        }

        public void HandleTSLastTimeChanged(Timeline source)
        {
            if (source.StatusCode == StatusCode.Ok)
                GetValues();
        }

        public void HandleTSBarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField)
        {
            if (source.StatusCode == StatusCode.Ok)
                GetValues();
        }

        public void HandleTSStatusChanged(StatusSource source)
        {
            // A status change to Error fires the mapped error message; other statuses are ignored.
            if (source.StatusCode == StatusCode.Ok)
                GetValues();
            else if (source.StatusCode == StatusCode.Error)
            {
                FireValueCalculated(this, ExpValue.CreateError(GetErrorMessage(source.StatusDescription.ToString())));
            }
        }

        private string GetErrorMessage(string statusDescription)
        {
            string myError = "Invalid Symbol";
            // Example: a field with a non-blank forex code and a status description of "No Data",
            // in any letter case, gives the currency message. Every other case reports Invalid
            // Symbol.
            if (!string.IsNullOrWhiteSpace((myField as TimeSeriesFieldWithForex)?.ForexCode) && statusDescription.ToLower() == "no data")
            {
                myError = "There isn't data for currency";
            }

            return myError;
        }

        private void GetValues()
        {
            // Once every date is filled, later events return here without firing the result again.
            if (currentDateIndex >= myDateTimes.Length)
            {
                return;
            }
            var date = myDateTimes[currentDateIndex];

            // The iterator starts at the latest bar at or before the current date. A null iterator
            // ends this call, and a later event tries again.
            var iterator = myTimeSeries.GetSmallerOrEqualIterator(date);
            if (iterator == null)
            {
                return;
            }

            // Seteo el iterador para decrementar automáticamente.
            if (iterator is TimeSeriesIteratorWithContext)
            {
                (iterator as TimeSeriesIteratorWithContext).PutInContext(ETimeSeriesContextKey.Decrement, true);
            }

            IExpValue linxValue;
            Aggregation aggregation = myTimeSeries.GetAggregation();
            DateTime myendofweek = aggregation.TruncateDateTime(DateTime.Now, DayOfWeek.Friday);
            bool waitForData = false;
            // With a fill other than Backwards, the loop stops when the iterator reaches the head of
            // the data; with Backwards, when a step forward reaches it (waitForData).
            while (!waitForData && currentDateIndex < myDateTimes.Length && (!iterator.IsAtHead() || myFill == EFillOption.Backwards))
            {
                date = myDateTimes[currentDateIndex];
                // Intraday bars match when date, hour and minute agree; seconds are ignored. The
                // value fills this date and the iterator steps to the previous bar, and the walk
                // ends when there is none.
                if (aggregation.IsIntraday && iterator.Time.Date == date.Date && iterator.Time.Hour == date.Hour && iterator.Time.Minute == date.Minute)
                {
                    linxValue = ReadValue(iterator);

                    values[currentDateIndex++] = linxValue;
                    if (iterator.Decrement())
                        continue;
                    break;
                }

                // Bars timed in seconds must also agree on the second.
                if (aggregation.IsTickBar && aggregation.TickBarType == TickBarType.Seconds && iterator.Time.Date == date.Date && iterator.Time.Hour == date.Hour && iterator.Time.Minute == date.Minute && iterator.Time.Second == date.Second)
                {
                    linxValue = ReadValue(iterator);

                    values[currentDateIndex++] = linxValue;
                    if (iterator.Decrement())
                        continue;
                    break;
                }


                // For daily or longer bars, the date must fall inside the bar's period as the
                // aggregation defines it.
                if (aggregation.IsDailyOrGreater && aggregation.IsInsideBar(iterator.Time, date))
                {
                    linxValue = ReadValue(iterator);
                    values[currentDateIndex++] = linxValue;
                    if (iterator.Decrement())
                        continue;
                    break;
                }

                // A bar later than the wanted date is skipped by stepping back, and the date index
                // stays where it is.
                if (iterator.Time > date)
                {
                    if (iterator.Decrement())
                        continue;
                    break;
                }

                // Inicilizo el campo con el que operará el NoFill, Interpolate y Previous

                TimeSeriesField localField;
                // Reaching here means the bar is earlier than the date, so the date has no bar of
                // its own and the fill option sets its value.
                if (myField != null && !string.IsNullOrEmpty(myField.Name))
                {
                    localField = myField;
                }
                else
                {
                    localField = myTimeSeries.DefaultField;
                }


                switch (myFill)
                {
                    case EFillOption.None:
                        // None leaves the gap as an empty value.
                        values[currentDateIndex++] = ExpValue.EmptyValue;
                        break;
                    case EFillOption.Forward:
                        // Forward reuses the earlier bar's value for double or Price fields, but
                        // dates after the series' last time stay empty.
                        if (!(localField.FieldType.Equals(typeof(double)) || localField.FieldType.Equals(typeof(Price))) || date > myTimeSeries.LastTime)
                        {
                            values[currentDateIndex++] = ExpValue.EmptyValue;
                        }
                        else
                        {
                            linxValue = ReadValue(iterator);

                            values[currentDateIndex++] = linxValue;
                        }
                        break;

                    case EFillOption.Interpolate:
                        if (!(localField.FieldType.Equals(typeof(double)) || localField.FieldType.Equals(typeof(Price))))
                        {
                            values[currentDateIndex++] = ExpValue.EmptyValue;
                        }
                        else if (date > myTimeSeries.LastTime)
                        {
                            values[currentDateIndex++] = ExpValue.EmptyValue;
                        }
                        else
                        {
                            // Interpolate reads the earlier bar, steps one bar forward, and blends
                            // the two values by time through ExpValueInterpolateHelper. If there
                            // is no later bar, or the earlier value is an error, the earlier value
                            // is used as it is.
                            DateTime oldTime = iterator.Time;
                            IExpValue oldValue = ReadValue(iterator); // Valor antiguo
                            // Si pudo mover al iterador para incrementar una posición es que hay mas valores con el que calcular la interpolación.
                            if (iterator.Increment() && !oldValue.IsError)
                            {
                                DateTime newTime = iterator.Time;
                                IExpValue newValue = ReadValue(iterator); // Valor mas nuevo

                                values[currentDateIndex++] = ExpValueInterpolateHelper.Interpolate(date, oldTime, oldValue, newTime, newValue);
                            }
                            else
                            {
                                values[currentDateIndex++] = oldValue;
                            }
                        }
                        break;

                    // Backwards takes the value of the bar after the gap instead of the earlier
                    // one.
                    case EFillOption.Backwards:
                        if (!(localField.FieldType.Equals(typeof(double)) || localField.FieldType.Equals(typeof(Price))))
                        {
                            values[currentDateIndex++] = ExpValue.EmptyValue;
                        }
                        else if (date > myTimeSeries.LastTime)
                        {
                            values[currentDateIndex++] = ExpValue.EmptyValue;
                        }
                        else
                        {
                            // After stepping forward, a date that reaches the head is left
                            // unfilled and keeps its index, and the walk stops, so the next call
                            // tries it again.
                            iterator.Increment();
                            waitForData = iterator.IsAtHead();
                            if (!waitForData)
                            {
                                linxValue = ReadValue(iterator);
                                values[currentDateIndex++] = linxValue;
                            }
                        }
                        break;

                    // ForwardEnd is Forward without the last-time limit: dates past the series'
                    // end still get the earlier bar's value.
                    case EFillOption.ForwardEnd:
                        if (!(localField.FieldType.Equals(typeof(double)) || localField.FieldType.Equals(typeof(Price))))
                        {
                            values[currentDateIndex++] = ExpValue.EmptyValue;
                        }
                        else
                        {
                            linxValue = ReadValue(iterator);
                            values[currentDateIndex++] = linxValue;
                        }
                        break;
                }
            }

            var dataInfo = myTimeSeries.GetDataInfo();
            // The array is fired once all dates are filled, or when the data info reports the
            // series exhausted; in that case any unfilled entries stay null. Otherwise nothing is
            // fired, and the next event resumes from currentDateIndex.
            if (currentDateIndex == myDateTimes.Length || dataInfo.IsExhausted)
            {
                FireValueCalculated(this, new ExpValue(values));
            }
            else
            {
                iterator.Decrement();
            }
            return;
        }

        private IExpValue ReadValue(TimeSeriesIterator it)
        {
            TimeSeriesField preferedField;
            // Uses the same field choice as the fill code: a named preferred field, otherwise the
            // series' default field.
            if (myField != null && !string.IsNullOrEmpty(myField.Name))
            {
                preferedField = myField;
            }
            else
            {
                preferedField = myTimeSeries.DefaultField;
            }
            try
            {
                // Double, int and long fields use typed reads, and any other type goes through
                // ReadField. Each result is converted using the field's type.
                if (preferedField.FieldType == typeof(double))
                {
                    return ExpValueFromFieldValue(it.ReadDoubleField(preferedField), preferedField.FieldType);
                }
                if (preferedField.FieldType == typeof(int))
                {
                    return ExpValueFromFieldValue(it.ReadIntField(preferedField), preferedField.FieldType);
                }
                else if (preferedField.FieldType == typeof(long))
                {
                    return ExpValueFromFieldValue(it.ReadLongField(preferedField), preferedField.FieldType);
                }
                else
                {
                    return ExpValueFromFieldValue(it.ReadField(preferedField), preferedField.FieldType);
                }
            }
            catch
            {
                // A failed read becomes a plain value built from the message text rather than an
                // error from CreateError, so it lands in the output array like any other value.
                return new ExpValue(string.Format("Unknown field {0}", preferedField.DisplayName));
            }
        }

        public void Dispose()
        {
            // Removes the handler and releases the series in the same order as a series swap.
            // Clearing the series makes a second call do nothing.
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
}
