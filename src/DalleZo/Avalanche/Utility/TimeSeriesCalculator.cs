/*
 * Turns a symbol expression, a field, an aggregation string, and an optional end date and intraday
 * range into a chart data source wrapped as ExpValueChartDataSource. CalculateValue builds
 * time-series properties from the parsed aggregation and decorators, creates the data source, and
 * then searches its fields for the requested one. When the field is not listed yet, a
 * FieldNameResolverHelper waits on the series and later calls FieldResolved, which publishes the
 * value or an unknown-field error. Each new calculation, and Dispose, cancels any pending helper
 * and releases the previously published value, so at most one of each is held.
 */
using System;
using System.Collections.Generic;
using JaltaZa.Interfaces;
using System.Linq;
using DalleZo.Avalanche.Charts;
using DalleZo.Avalanche.Charts.Expressions;
using DalleZo.Avalanche.Expressions;
using DalleZo.Avalanche.ExpressionFunctions;
using DalleZo.Avalanche.TimeSeriesSuite;
using JaltaZa.Implementation.Values;
using DORLABEX.Providers.KitProvider;

namespace DalleZo.Avalanche.Utility
{
    public class TimeSeriesCalculator : BaseFunctionCalculator, IDisposable
    {
        /// <summary>
        /// The last published wrapper. It holds its own data source reference until it is disposed
        /// at the start of the next calculation or in Dispose.
        /// </summary>
        private ExpValueChartDataSource value;

        // Helper to solve a problem of calculating ts with no data
        class FieldNameResolverHelper
        {
            /// <summary>
            /// The helper owns the data source reference handed to it. It passes that reference on
            /// to the parent through NotifyResolved, or releases it in Cancel; after either,
            /// myChartDataSource and myParent are null.
            /// </summary>
            TimeSeriesCalculator myParent;
            ChartDataSource myChartDataSource;
            string myFieldName;
            ItemWithUnitOfMeasure myFieldItem;
            TimeSeriesField myField;

            public FieldNameResolverHelper(TimeSeriesCalculator parent, ChartDataSource cds, string fieldName,ItemWithUnitOfMeasure fieldItem)
            {
                myParent = parent;
                myChartDataSource = cds;
                myFieldName = fieldName;
                myFieldItem = fieldItem;

                // If the series is not downloading, resolution happens inside this constructor.
                // The parent then gets its callback before it stores the helper, and later finds a
                // helper whose Cancel does nothing.
                var ts = myChartDataSource.GetTimeSeries();

                if (ts.StatusCode == StatusCode.Downloading)
                {
                    // While downloading, the fields may arrive through either event, so both are
                    // watched. The first event that resolves detaches both handlers.
                    ts.FieldsChanged += TimeSeries_FieldsChanged;
                    ts.StatusChangedEvent += TimeSeries_StatusChanged;
                }
                else
                {
                    ResolveFieldName(ts);
                }

                // Releases only the series obtained above. The data source reference stays with
                // the helper.
                ts.DecrementRefCount();
            }

            void TimeSeries_StatusChanged(DalleZo.Avalanche.StatusSource source)
            {
                // Intermediate Downloading notifications are ignored. The helper waits for the
                // first status that is something else.
                if (source.StatusCode == StatusCode.Downloading)
                {
                    return;
                }

                source.StatusChangedEvent -= TimeSeries_StatusChanged;

                this.ResolveFieldName(source as TimeSeries);
            }

            void TimeSeries_FieldsChanged(TimeSeries source)
            {
                ResolveFieldName(source);

                source.FieldsChanged -= TimeSeries_FieldsChanged;
            }

            void ResolveFieldName(TimeSeries ts)
            {
                // NotifyResolved runs even when no field matched, passing null. The parent reports
                // that as "Unknown field: name".
                if (myField == null && !string.IsNullOrEmpty(myFieldName))
                {
                    foreach (TimeSeriesField f in ts.Fields)
                    {
                        if (String.Equals(myFieldName, f.Name, System.StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Without a currency postfix, a name match is enough. With one, the
                            // field must be a TimeSeriesFieldWithForex whose ForexCode equals the
                            // postfix.
                            if (!myFieldItem.hasPostfixCurrency ||
                            (f is TimeSeriesFieldWithForex && (f as TimeSeriesFieldWithForex).ForexCode.Equals(myFieldItem.postfixCurrency))) 
                            {
                                myField = f;
                                break;
                            }
                        }
                    }

                    NotifyResolved(myField);
                }
            }

            void NotifyResolved(TimeSeriesField field)
            {
                // Detaching before the callback keeps later series events from reaching a finished
                // helper.
                DetachFromSeries();

                myParent.FieldResolved(myChartDataSource, field, myFieldName);

                // Cleared without releasing, because FieldResolved releases the reference it
                // receives.
                myChartDataSource = null;
                myParent = null;
            }

            void DetachFromSeries()
            {
                TimeSeries ts = myChartDataSource.GetTimeSeries();
                ts.FieldsChanged -= TimeSeries_FieldsChanged;
                ts.StatusChangedEvent -= TimeSeries_StatusChanged;
                ts.DecrementRefCount();
            }

            // Detaches from the series and releases the chart data source reference if the
            // field has not been resolved yet.
            public void Cancel()
            {
                // Null once the helper has resolved or was already cancelled, so Cancel is then a
                // no-op.
                if (myChartDataSource == null)
                {
                    return;
                }

                DetachFromSeries();

                myChartDataSource.DecrementRefCount();
                myChartDataSource = null;
                myParent = null;
            }
        }

        /// <summary>
        /// Non-null only while a field lookup is waiting on the series.
        /// </summary>
        FieldNameResolverHelper myFieldNameResolverHelper;

        /// <summary>
        /// Stays DefaultDoubleField when no field is requested.
        /// </summary>
        TimeSeriesField myField;

        public override void CalculateValue(List<IExpValue> parameters)
        {
            // Error parameters are passed through unchanged. This check runs before the
            // not-calculated check, so an error wins over a not-calculated value.
            foreach (IExpValue value in parameters)
            {
                if (value.IsError)
                {
                    FireValueCalculated(this, value);
                    return;
                }
            }

            if (parameters.Any(p => ExpValue.IsNotCalculated(p)))
            {
                FireValueCalculated(this, ExpValue.NotCalculatedValue);
                return;
            }

            // 3, 4 or 5 parameters fill the optional end date and intraday range. Any other count
            // publishes nothing.
            if (parameters.Count == 3)
            {
                this.CalculateValue(parameters[0], parameters[1], parameters[2]);
            }
            else if (parameters.Count == 4)
            {
                this.CalculateValue(parameters[0], parameters[1], parameters[2], parameters[3]);
            }
            else if (parameters.Count == 5)
            {
                this.CalculateValue(parameters[0], parameters[1], parameters[2], parameters[3], parameters[4]);
            }
        }

        /// <summary>
        /// Called by the helper. It releases the data source reference in both branches, and in the
        /// success branch the wrapper has already taken its own reference.
        /// </summary>
        internal void FieldResolved(ChartDataSource dataSource, TimeSeriesField field, string fieldName)
        {
            myField = field;

            if (field == null)
            {
                FireValueCalculated(this, ExpValue.CreateError(string.Format("Unknown field: {0}", fieldName)));
            }
            else
            {
                value = new ExpValueChartDataSource(dataSource, myField);
                FireValueCalculated(this, value);
            }

            dataSource.DecrementRefCount();
        }

        public void CalculateValue(IExpValue symbolName, IExpValue field, IExpValue aggregationString, IExpValue endDate = null, IExpValue intradayTimeRange = null)
        {
            // Cancelling and disposing first means a late result from an earlier request can't be
            // published over this one.
            if (myFieldNameResolverHelper != null)
            {
                myFieldNameResolverHelper.Cancel();
                myFieldNameResolverHelper = null;
            }

            if (value != null)
            {
                value.Dispose();
                value = null;
            }

            // A missing symbol or aggregation yields EmptyValue, not an error. An empty field is
            // allowed and means the default field.
            if (ExpValue.IsEmpty(symbolName) || ExpValue.IsEmpty(aggregationString))
            {
                FireValueCalculated(this, ExpValue.EmptyValue);
                return;
            }

            Aggregation aggregation;
            EFillOption? fillOption;
            string[] options;
            TimeOfDayRange aggregationTimeOfDayRange;
            DayOfWeekMask dayOfWeekMask;
            TimelineSpec timelineSpec;
            MonthMask mm;
            bool isFieldEmpty = false;

            if (ExpValue.IsEmpty(field) || string.IsNullOrEmpty(field.ToString()))
            {
                isFieldEmpty = true;
            }
            
            // parseAggregation also returns the decorator options, which are checked further down
            // against the symbol name.
            if (!ValueLinkSource.parseAggregation(aggregationString.AsString, out aggregation, out fillOption, out options))
            {
                FireValueCalculated(this, ExpValue.CreateError("Invalid aggregation string"));
                return;
            }

            //symbolName could have decorator
            List<string> listOfWords = new List<string>();
            // A field may carry a currency postfix. ItemWithUnitOfMeasure splits it into the bare
            // name in item and the currency in postfixCurrency, and that currency is passed along
            // with the symbol name.
            string itemFieldName = field.AsString;
            string itemFieldNameWithoutUnit = itemFieldName;
            ItemWithUnitOfMeasure itemFieldNameItem = null; //connects symbolName with UoM if there is any
            if (!isFieldEmpty){
                itemFieldNameItem = new ItemWithUnitOfMeasure(itemFieldName);// we need to pass UoM to the symbolName
                listOfWords.Add(itemFieldNameItem.postfixCurrency);
                itemFieldNameWithoutUnit = itemFieldNameItem.item;
            }          
            
            string itemSymbolName = new ItemWithUnitOfMeasure(symbolName.AsString).getKitUoMSymbolName(listOfWords, null);

            // A bad decorator gets the same error text as a bad aggregation.
            if (!ValueLinkSource.parseAggDecorators(options, itemSymbolName, out aggregationTimeOfDayRange, out dayOfWeekMask, out mm, out timelineSpec))
            {
                FireValueCalculated(this, ExpValue.CreateError("Invalid aggregation string"));
                return;
            }

            // The intradayTimeRange parameter is used only when the decorators gave no time-of-day
            // range. A range that fails to parse is ignored without an error.
            if (aggregationTimeOfDayRange == null && intradayTimeRange != null && !ExpValue.IsEmpty(intradayTimeRange))
            {
                string timeRange = intradayTimeRange.AsString;

                if (!string.IsNullOrEmpty(timeRange))
                {
                    TimeOfDayRange timeOfDayRange;
                    if (ParamsConversionUtility.ParseTimeOfDayRange(timeRange, out timeOfDayRange))
                    {
                        aggregationTimeOfDayRange = timeOfDayRange;
                    }
                }
            }

            TimeSeriesProperties properties;

            // With a time-of-day range, the properties carry that range in its UTC string form.
            if (aggregationTimeOfDayRange == null)
            {
                properties = new SimpleTimeSeriesProperties(aggregation);
            }
            else
            {
                properties = new SimpleTimeSeriesProperties(null, aggregation, aggregationTimeOfDayRange.ToStringUTC());
            }

            // The end date must be a non-empty string. If it doesn't parse, the properties built
            // above are kept.
            if (endDate != null && endDate.IsString && !string.IsNullOrEmpty(endDate.ObjectValue as string))
            {
                DateTime utcDateTime;
                if (DateTime.TryParse((string)endDate.ObjectValue, out utcDateTime))
                {
                    DateTime utcDate = utcDateTime.Date;

                    // We need to explicitely ask for realtime time series for Momentum link because we deciede to use realtime
                    // when end date has appropriate value. We also need realtime if incoming end date value indicates
                    // bar which is today's bar or more explicitely, inside today's bar.

                    bool isRealtimeRequired = utcDateTime.Date == DateTime.MaxValue.Date || utcDateTime >= DateTime.UtcNow.Date ||
                        aggregation.IsInsideBar(utcDateTime, DateTime.UtcNow);
                    // History properties with an end date are used only when neither check below
                    // asks for realtime. For example, an end date on or after today's UTC date
                    // keeps the realtime properties.
                    bool shouldHistoryUseRealtime = RangedTimeSeriesAdapter.ShouldUseRealtime(aggregation, utcDateTime);

                    // We use history representation if realtmeTime isn't required and history uses realtime
                    if (!isRealtimeRequired && !shouldHistoryUseRealtime)
                    {
                        // This creates a new properties object, so the time-of-day range set
                        // earlier has to be applied again.
                        properties = new SimpleTimeSeriesProperties(aggregation, utcDateTime);
                        if (aggregationTimeOfDayRange != null)
                        {
                            properties.TimeRange = aggregationTimeOfDayRange.ToStringUTC();
                        }

                    }

                    // If we use history then dont touch the time series properties.
                    // The thing is that symbol repository is using logic that allows to get
                    // time series by tuple (symbol, aggregation) so for momentum link the tuple is (expression, aggregation).
                    // So for momentum link this code is using tuple (expression, aggregation, endDate) mixing FE specific logic in 
                    // symbol repository layer.

                }
            }

            ExpressionTimeSeriesPropertiesProxy proxy = new ExpressionTimeSeriesPropertiesProxy(properties);
            FunctionCollection objectFunctions = ChartDataSourceCreator.GetLayerObjectExpressionFunctions(CommonExpressionEngineValueLinkFactory.CurrentKit, proxy);
            FunctionCollection objectExpressionFunctions = ChartDataSourceCreator.GetLayerObjectExpressionFunctions(CommonExpressionEngineValueLinkFactory.CurrentKit, properties);
            // The expression is converted before the field is appended to itemSymbolName, so the
            // data source is created from the symbol without the field.
            String updatedExpression = ExpressionConverter.UpdateExpression(itemSymbolName, CommonExpressionEngineValueLinkFactory.CurrentKit);

            if (!isFieldEmpty)
            {
                itemSymbolName = string.Format("{0}.{1}", itemSymbolName, itemFieldNameWithoutUnit);
            }

            ChartDataSource cds;
            try
            {
                cds = ChartDataSourceCreator.Create(objectFunctions, updatedExpression, CommonExpressionEngineValueLinkFactory.CurrentKit, properties,
                                                    true, objectExpressionFunctions);
                if (cds != null && !string.IsNullOrEmpty(itemFieldNameWithoutUnit))
                {
                    TimeSeries ts = cds.GetTimeSeries();
                    var tsProxy = ts;
                    // Walks through nested TimeSeriesProxy and ProxyTimeSeries wrappers down to
                    // the innermost series. If that series has dynamic fields, it is asked to
                    // request the field too. Only the outer series obtained from GetTimeSeries is
                    // released.
                    while (tsProxy is TimeSeriesProxy || tsProxy is DalleZo.Avalanche.ProxyKitSupport.ProxyTimeSeries)
                    {
                        if (tsProxy is TimeSeriesProxy)
                        {
                            tsProxy = ((TimeSeriesProxy)tsProxy).PeekInnerSeries();
                        }
                        else
                        {
                            tsProxy = ((DalleZo.Avalanche.ProxyKitSupport.ProxyTimeSeries)tsProxy).BaseObject;
                        }
                    }
                    if (tsProxy is DynamicFieldsTimeSeries && ((DynamicFieldsTimeSeries)tsProxy).IsDynamic)
                    {
                        ((DynamicFieldsTimeSeries)tsProxy).AddFieldToRequest(itemFieldNameWithoutUnit);
                    }
                    ts.DecrementRefCount();
                }
            }
            catch
            {
                // Any exception during creation or the proxy walk is reported as "Invalid
                // expression".
                FireValueCalculated(this, ExpValue.CreateError("Invalid expression"));
                return;
            }

            myField = StandardFields.DefaultDoubleField;

            if (!isFieldEmpty)
            {
                bool foundInExistingFields = false;
                
                string fieldName = itemFieldNameWithoutUnit;

                // A field given by its caption is searched for under its key. An unknown caption
                // is searched for as written.
                String fieldKeyToSearhFor = FieldNamesManager.Instance.GetFieldKeyByCaption(itemFieldNameWithoutUnit);

                if (!String.IsNullOrEmpty(fieldKeyToSearhFor))
                {
                    fieldName = fieldKeyToSearhFor;
                }

                foreach (TimeSeriesField f in cds.Fields)
                {
                    if (String.Equals(fieldName, f.Name, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Uses the same currency rule as the helper: with a postfix, only a forex
                        // field with that ForexCode matches.
                        if (!itemFieldNameItem.hasPostfixCurrency ||
                            (f is TimeSeriesFieldWithForex && (f as TimeSeriesFieldWithForex).ForexCode.Equals(itemFieldNameItem.postfixCurrency)))
                        {
                            foundInExistingFields = true;
                            myField = f;
                            break;
                        }
                    }
                }

                if (!foundInExistingFields)
                {
                    // For intraday series, OpenInterest and Settlement are accepted even when they
                    // are not listed. Every other missing field, and any missing field on
                    // non-intraday series, waits on the series through the helper.
                    if (aggregation.IsIntraday)
                    {
                        if (string.Compare(fieldName, StandardFields.OpenInterest.Name, true) == 0
                            || string.Compare(fieldName, StandardFields.Settlement.Name, true) == 0)
                        {
                            // TDSAPIAdapter returns OpenInterest (0x214a - "Option Open Interest Closing Price") 
                            // and Settlement (0x2108 - "Options Settlement Price") for all symbols.

                            if (string.Compare(fieldName, StandardFields.OpenInterest.Name, true) == 0)
                            {
                                myField = StandardFields.OpenInterest;
                            }
                            else if (string.Compare(fieldName, StandardFields.Settlement.Name, true) == 0)
                            {
                                myField = StandardFields.Settlement;
                            }
                        }
                        else
                        {
                            // The helper takes over the reference from Create. Nothing is
                            // published here, and the result arrives later through FieldResolved.
                            myFieldNameResolverHelper = new FieldNameResolverHelper(this, cds, fieldName, itemFieldNameItem);
                            return;
                        }
                    }
                    else
                    {
                        myFieldNameResolverHelper = new FieldNameResolverHelper(this, cds, fieldName, itemFieldNameItem);
                        return;
                    }
                }
            }
            // The wrapper takes its own reference, so releasing the reference from Create below
            // leaves the wrapper holding one.
            value = new ExpValueChartDataSource(cds, myField);

            FireValueCalculated(this, value);

            cds.DecrementRefCount();
        }

        /// <summary>
        /// Does the same cleanup as the start of CalculateValue. A helper that is still waiting
        /// releases the data source it holds.
        /// </summary>
        public void Dispose()
        {
            if (myFieldNameResolverHelper != null)
            {
                myFieldNameResolverHelper.Cancel();
                myFieldNameResolverHelper = null;
            }

            if (value != null)
            {
                value.Dispose();
                value = null;
            }
        }

   }
}
