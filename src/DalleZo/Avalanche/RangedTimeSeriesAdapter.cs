/*
 * Narrows a time series from a TimeSeriesFacet to a window set by a start, an end and a bar count,
 * and reports that window as FirstBar, LastBar and BarCount. Construction stores the range and,
 * outside manual mode, calls requestData, which picks a handler by range type and has it obtain
 * the series; series events come back through that handler. Start-forward ranges count up from the
 * start and re-request a wider span when short, while other ranges count back from the end in
 * HandleBackwardsBarsChanged. Both paths skip filtered-out bars, may add virtual bars, and finish
 * in fireDataReady.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonUtility;
using CommonUtility.Logger;
using DalleZo.Avalanche.Charts;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.ProxyKitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;
using static DalleZo.Avalanche.TimeSeriesSuite.StandardFields;
using DalleZo.Avalanche.TimeSeriesSuite.Utilities;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;

namespace DalleZo.Avalanche
{
    /// <summary>
    /// This class takes a time series and creates new, possibly shorter time series that fall within the range specified
    /// You can also specify how many bars you want.
    /// The resulting time series depends greatly on the data provider.  It will fall back on the settings at start time which are:
    /// time zone is exchange local, aggregation is 24 hr daily, no intra day range (ie all day) .
    /// It may result in a limited amount of bars if the provided time series doesn't support separate aggregation selection.
    /// </summary>
    public class RangedTimeSeriesAdapter : RefCountedStatusSource, RangedTimeSeries, IdentifiedObject
    {
        /// <summary>
        /// Fraction of BarCountToRequest that ForwardHandler adds to its span each time a
        /// start-forward request yields too few bars. With a requested count of 50,
        /// BarCountToRequest is 54, so each retry widens the span by (int)(54 * 0.5) = 27 timeline
        /// slots.
        /// </summary>
        internal const double AdditionalChunkSize = 0.5;

        /// <summary>
        /// Decides how the window is resolved: StartForward counts up from the start through
        /// ForwardHandler, while EndBackward and Period are answered by counting back from the end
        /// through RealTimeHandler or SimpleHandler.
        /// </summary>
        private TimeRangeType rangeType;
        /// <summary>
        /// Raw start and end given to the DateTime constructor. RequestedStartTime and
        /// RequestedEndTime fall back to these only when the range spec has no fixed value or fixed
        /// or floating expression of its own.
        /// </summary>
        private DateTime requestedStartTime;
        private DateTime requestedEndTime;
        /// <summary>
        /// Range spec read by RequestedStartTime, RequestedEndTime, TimeRange.IsFixed, IsRealTime
        /// and IsFloating. Both full constructors set it, so those checks never see null after
        /// construction.
        /// </summary>
        private TimeRangeSpec timeRange;
        private DateTime myRequestTime;

        /// <summary>
        /// Constructs a new time series restricted by the given time range (relative or absolute) and bar count.
        /// If error occured during a request (such as no data found or feed lost), the request
        /// does not proceed.
        /// To retry restricting the time series, call it again.
        /// </summary>
        /// <param name="timeSeriesFacet">base provider of time series</param>
        /// <param name="symbol">symbol</param>
        /// <param name="startTime">start time: required (can be MinValue)</param>
        /// <param name="endTime">end time: required (can be MinValue or MaxValue)</param>
        /// <param name="barCount">bar count required</param>
        /// <param name="aggregation">aggregation type (Daily, Intraday, or AppDefault) required</param>
        /// <param name="fill">fill type: required</param>
        /// <param name="timeRefType">time zone type: required</param>
        /// <param name="isVirtual">True if missing bars should be added virtually to the time series</param>
        /// <param name="fields">list of fields to use</param>
        /// <param name="manualMode">true if you want to manually handle the downloading through IsDataReady and NextChunk, as opposed to automatic (using DataReady)
        /// If you activate manual mode, be sure to listen for NewBars events! </param>
        public RangedTimeSeriesAdapter(TimeSeriesFacet timeSeriesFacet, string symbol, DateTime startTime, DateTime endTime,
            int barCount, Aggregation aggregation, EFillOption fill, string timeRefType, bool isVirtual, string[] fields, bool manualMode = false)
            : this(timeSeriesFacet, symbol, startTime, endTime, barCount, aggregation, fill, TimeOfDayRange.FULL,
                DayOfWeekMask.WORKDAYS, null, timeRefType, isVirtual, fields, manualMode)
        {
        }


        /// <summary>
        /// Constructs a new time series restricted by the given time range (relative or absolute) and bar count.
        /// If error occured during a request (such as no data found or feed lost), the request
        /// does not proceed.
        /// To retry restricting the time series, call it again.
        /// </summary>
        /// <param name="timeSeriesFacet">base provider of time series</param>
        /// <param name="symbol">symbol</param>
        /// <param name="timeRange">start time: required (can be MinValue), end time: required (can be MinValue or MaxValue), bar count: required</param>
        /// <param name="aggregation">aggregation type (Daily, Intraday, or AppDefault) required</param>
        /// <param name="fill">fill type: required</param>
        /// <param name="timeRefType">time zone type: required</param>
        /// <param name="isVirtual">True if missing bars should be added virtually to the time series</param>
        /// <param name="fields">list of fields to use</param>
        /// <param name="manualMode">true if you want to manually handle the downloading through IsDataReady and NextChunk, as opposed to automatic (using DataReady)
        /// If you activate manual mode, be sure to listen for NewBars events! </param>
        public RangedTimeSeriesAdapter(TimeSeriesFacet timeSeriesFacet, string symbol, 
            TimeRangeSpec timeRange, 
            Aggregation aggregation, EFillOption fill,
            string timeRefType, bool isVirtual, string[] fields = null, bool manualMode = false)
            : this(timeSeriesFacet, symbol, timeRange, aggregation, fill, TimeOfDayRange.FULL, DayOfWeekMask.WORKDAYS, null,
                timeRefType, isVirtual, fields, manualMode)
        {
        }

        /// <summary>
        /// Constructs a new time series restricted by the given time range (relative or absolute) and bar count.
        /// If error occured during a request (such as no data found or feed lost), the request
        /// does not proceed.
        /// To retry restricting the time series, call it again.
        /// </summary>
        /// <param name="timeSeriesFacet">base provider of time series</param>
        /// <param name="symbol">symbol</param>
        /// <param name="timeRange">start time: required (can be MinValue), end time: required (can be MinValue or MaxValue), bar count: required</param>
        /// <param name="aggregation">aggregation type (Daily, Intraday, or AppDefault) required</param>
        /// <param name="fill">fill type: required</param>
        /// <param name="todRange">intraday time of day range</param>
        /// <param name="dowMask">intraday day of week mask</param>
        /// <param name="monthMask">intraday / daily month mask</param>
        /// <param name="timeRefType">time zone type: required</param>
        /// <param name="isVirtual">True if missing bars should be added virtually to the time series</param>
        /// <param name="fields">list of fields to use</param>
        /// <param name="manualMode">true if you want to manually handle the downloading through IsDataReady and NextChunk, as opposed to automatic (using DataReady)
        /// If you activate manual mode, be sure to listen for NewBars events! </param>
        public RangedTimeSeriesAdapter(TimeSeriesFacet timeSeriesFacet, string symbol,
            TimeRangeSpec timeRange,
            Aggregation aggregation, EFillOption fill,
            TimeOfDayRange todRange, DayOfWeekMask dowMask, MonthMask monthMask,
            string timeRefType, bool isVirtual, string[] fields = null, bool manualMode = false)
        {
            // The spec is the only source of start, end and count in this constructor, so a null
            // spec is rejected before any state is set.
            Param.NotNull(timeRange);

            // With SetFieldsAll false, Fields converts values into the symbol's parsed output
            // currency instead of passing the empty currency string.
            SetFieldsAll = false;
            // Forecast symbols get their own containment rule in ContainsDateTime. They also keep
            // being finalised in HandleBackwardsBarsChanged after the first DataReady.
            myIsWeatherForecast = SymbolUtility.IsWeatherForecastSymbol(symbol);
            
            // Each adapter takes the next ID from the per-type counter, which gives every instance
            // a distinct identity for logging.
            ID = IdentifiedObjectHelpers<RangedTimeSeriesAdapter>.GetNextID();
            IsVirtual = isVirtual;
            this.timeRange = timeRange;
            // The spec's bar count becomes RequestedBarCount. Zero or less means no count limit,
            // as IsBarCountValid shows, and then BarCountToRequest falls back to 200.
            RequestedBarCount = timeRange.BarCount;
            Aggregation = aggregation;
            FillOpt = fill;
            facet = timeSeriesFacet;
            SymbolName = symbol;
            IntradayTimeOfDayRange = todRange ?? TimeOfDayRange.FULL;
            DayOfWeekMask = dowMask ?? DayOfWeekMask.WORKDAYS;
            MonthMask = monthMask;
            TimeRefType = timeRefType;
            // Here the spec decides the range type directly, whereas the DateTime constructor
            // derives it from which of its three values are defined.
            rangeType = timeRange.RangeType;
            myRequestTime = DateTime.Now;
            ManualMode = manualMode;

            // Fields asked for at construction are kept and pushed to the series in createSeries.
            // When none are given, createSeries requests the default double field instead.
            if (fields != null && fields.Length > 0)
            {
                myRequestedFields.UnionWith(fields);
            }

            // This call has to come after SymbolName is assigned, because the expiration month and
            // year are parsed from the symbol.
            resolveExpirationDate();
           
            Log.Invariants(this, "Created");

            // The status is Downloading from the start. Only fireDataReady moves it to Ok, and
            // only setErrorStatus moves it to Error.
            SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));

            // In manual mode nothing is fetched here; the first RequestNextChunk call runs
            // requestData because no handler exists yet.
            if (!ManualMode)
            {
                requestData();
            }
        }

        /// <summary>
        /// Constructs a new time series restricted by the given time range (relative or absolute) and bar count.
        /// If error occured during a request (such as no data found or feed lost), the request
        /// does not proceed.
        /// To retry restricting the time series, call it again.
        /// </summary>
        /// <param name="timeSeriesFacet">base provider of time series</param>
        /// <param name="symbol">symbol</param>
        /// <param name="startTime">start time: required (can be MinValue)</param>
        /// <param name="endTime">end time: required (can be MinValue or MaxValue)</param>
        /// <param name="barCount">bar count (required)</param>
        /// <param name="aggregation">aggregation type (Daily, Intraday, or AppDefault) required</param>
        /// <param name="fill">fill type: required</param>
        /// <param name="todRange">intraday time of day range</param>
        /// <param name="dowMask">intraday day of week mask</param>
        /// <param name="monthMask">intraday / daily month mask</param>
        /// <param name="timeRefType">time zone type: required</param>
        /// <param name="isVirtual">True if missing bars should be added virtually to the time series</param>
        /// <param name="fields">list of fields to use</param>
        /// <param name="manualMode">true if you want to manually handle the downloading through IsDataReady and NextChunk, as opposed to automatic (using DataReady)
        /// If you activate manual mode, be sure to listen for NewBars events! </param>
        public RangedTimeSeriesAdapter(TimeSeriesFacet timeSeriesFacet, string symbol, DateTime startTime, DateTime endTime,
            int barCount, Aggregation aggregation, EFillOption fill,
            TimeOfDayRange todRange, DayOfWeekMask dowMask, MonthMask monthMask,
            string timeRefType, bool isVirtual, string[] fields = null, bool manualMode = false)
        {
            // Unlike the spec constructor, this one takes the three range values separately,
            // checks how they combine, and then builds a spec from the adjusted values.
            myIsWeatherForecast = SymbolUtility.IsWeatherForecastSymbol(symbol);
            
            ID = IdentifiedObjectHelpers<RangedTimeSeriesAdapter>.GetNextID();
            IsVirtual = isVirtual;
            RequestedBarCount = barCount;

            // Example: start defined, end undefined and count 0 turns the end into MaxValue,
            // giving an open period. Start defined, end undefined and count 100 keeps the end
            // undefined, so the range counts 100 bars forward from the start.
            if ((!IsBarCountValid() || Value.IsUndefined(startTime)) && Value.IsUndefined(endTime)) // an undefined end time means up to now
                endTime = DateTime.MaxValue;
            // A defined start, a defined end and a positive count together over-determine the
            // window, so the combination is refused with an ArgumentException.
            if (IsBarCountValid() && Value.IsDefined(startTime) && Value.IsDefined(endTime))
                throw new ArgumentException("All three range parameters can't be defined at the same time");
            requestedStartTime = startTime;
            requestedEndTime = endTime;
            Aggregation = aggregation;
            FillOpt = fill;
            facet = timeSeriesFacet;
            SymbolName = symbol;
            IntradayTimeOfDayRange = todRange ?? TimeOfDayRange.FULL;
            DayOfWeekMask = dowMask ?? DayOfWeekMask.WORKDAYS;
            MonthMask = monthMask;
            TimeRefType = timeRefType;
            // The spec built from the adjusted values lets TimeRange.IsFixed, IsEndFloating and
            // the Requested properties behave the same for both constructors.
            timeRange = new TimeRangeSpec(startTime, endTime, barCount);

            // A count, or a request for all bars, with no start counts back from the end; a count
            // with a start counts forward; a start and end without a count form a Period. Example:
            // everything undefined with count 0 is an all-bars request and becomes EndBackward.
            if (IsBarCountValid() || IsRequestAllBars())
                rangeType = Value.IsUndefined(startTime) ? TimeRangeType.EndBackward : TimeRangeType.StartForward;
            else
                rangeType = TimeRangeType.Period;
                
            myRequestTime = DateTime.Now;
            ManualMode = manualMode;

            if (fields != null && fields.Length > 0)
            {
                myRequestedFields.UnionWith(fields);
            }

            resolveExpirationDate();
                       
            Log.Invariants(this, "Created");

            SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));

            if (!ManualMode)
            {
                requestData();
            }
        }

        /// <summary>
        /// Field names to request from a dynamic series. They are kept so createSeries can apply
        /// them to each newly created series, including after Refresh.
        /// </summary>
        private HashSet<string> myRequestedFields = new HashSet<string>();
        /// <summary>
        /// Cache used by getField, keyed by the name the caller passed. Only successful lookups are
        /// stored.
        /// </summary>
        private Dictionary<string, TimeSeriesField> fieldsByName = new Dictionary<string, TimeSeriesField>();

        /// <summary>
        /// Time of the last bar that fireDataReady announced. A repeat notification with the same
        /// last bar is dropped unless the window is real-time, and RequestField resets this so new
        /// field data is announced.
        /// </summary>
        private DateTime myPreviousLastBar = DateTime.MinValue;
        private DateTime lastNowForStartTime = DateTime.MinValue;
        private DateTime lastNowForEndTime = DateTime.MinValue;

        /// <summary>
        /// Day on which weekly bars are stamped, read from the innermost series below any proxy
        /// layers. Friday is used when that series does not provide the day.
        /// </summary>
        public DayOfWeek WeeklyBarDay
        {
            get
            {
                var ts = mySeries;
                while (ts is ProxyTimeSeries)
                    ts = ((ProxyTimeSeries)ts).BaseObject;

                WeeklyBarDayProvider wbd = ts as WeeklyBarDayProvider;
                if (wbd != null)
                    return wbd.WeeklyBarDay;
                return DayOfWeek.Friday;
            }
        }
        
        /// <summary>
        /// Set once from the symbol in the constructors and never changed afterwards.
        /// </summary>
        private bool myIsWeatherForecast;

        public bool IsWeatherForecast
        {
            get { return myIsWeatherForecast; }
        }

        /// <summary>
        /// Currency of the innermost series below any proxy layers, or null when that series
        /// carries no unit-of-measure information.
        /// </summary>
        public string CurrencyCode
        {
            get
            {
                var ts = mySeries;
                while (ts is ProxyTimeSeries)
                    ts = ((ProxyTimeSeries)ts).BaseObject;

                if (ts is UoMTimeSeries)
                    return ((UoMTimeSeries) ts).CurrencyCode;

                return null;
            }
        }

        /// <summary>
        /// A missing series counts as dynamic. Otherwise the innermost series decides through
        /// DynamicFieldsTimeSeries.IsDynamic, and any other series type is not dynamic.
        /// </summary>
        public bool IsDynamicSeries()
        {
            var ts = mySeries;
            if (ts == null)
                return true;
            while (ts is ProxyTimeSeries)
                ts = ((ProxyTimeSeries)ts).BaseObject;

            return (ts is DynamicFieldsTimeSeries) && ((DynamicFieldsTimeSeries)ts).IsDynamic;
        }

        /// <summary>
        /// Request another field if the time series is dynamic
        /// </summary>
        /// <param name="fieldName">field name to request</param>
        public bool RequestField(string fieldName)
        {
            // Before the series exists the name is only remembered, and createSeries adds it
            // later. Returning false tells the caller that no extra download was started yet.
            if (mySeries == null)
            {
                myRequestedFields.Add(fieldName);
                return false;
            }
            // Only a dynamic series can take an extra field after creation, and a name that is
            // already requested is not added twice.
            if (IsDynamicSeries() && !IsFieldRequested(fieldName))
            {
                AddRequestedField(fieldName);
                myRequestedFields.Add(fieldName);
                // Clearing the previous last bar and the ready flag stops fireDataReady from
                // treating the next notification as a repeat, so listeners hear about the new
                // field even when the last bar has not moved.
                myPreviousLastBar = DateTime.MinValue;
                myDataReady = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A series that is not dynamic carries all its fields, so every name counts as requested;
        /// a missing series also answers true.
        /// </summary>
        public bool IsFieldRequested(string fieldName)
        {
            var ts = mySeries;
            while (ts is ProxyTimeSeries)
                ts = ((ProxyTimeSeries)ts).BaseObject;
            return !(ts is DynamicFieldsTimeSeries) || ((DynamicFieldsTimeSeries)ts).IsFieldRequested(fieldName);
        }

        public bool IsVirtual { get; private set; }

        /// <summary>
        /// Drops the current series and its subscriptions, returns to Downloading and runs the
        /// whole request again. createSeries can build a new series only because releaseSeries set
        /// mySeries back to null first.
        /// </summary>
        public void Refresh()
        {
            releaseSeries();
            myDataReady = false;
            SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));
            requestData();
        }

        /// <summary>
        /// True when nothing bounds the window: no count, no start, and an end that is either
        /// undefined or MaxValue.
        /// </summary>
        private bool IsRequestAllBars()
        {
            return RequestedBarCount == 0 && Value.IsUndefined(RequestedStartTime) && (Value.IsUndefined(RequestedEndTime) || RequestedEndTime == DateTime.MaxValue);
        }

        public TimeSeries Series
        {
            get { return mySeries; }
        }

        [LoggableInvariant("", -1)]
        public bool ManualMode { get; private set; }

        private ErgonomicName myErgonomicName;

        public ErgonomicName ErgonomicName
        {
            get { return myErgonomicName; }
        }

        private string mySymbolName;

        [LoggableInvariant("", 0)]
        public string SymbolName
        {
            get { return mySymbolName; }
            // Setting the symbol also parses it into myKitSymbolName, which DisplaySymbolName and
            // Fields read later.
            private set
            {
                mySymbolName = value;
                myKitSymbolName = KitSymbolNameParser.Parse(value);
            }
        }

        /// <summary>
        /// Without a parse result the raw symbol is shown. Otherwise currency codes and units are
        /// appended in brackets, each list comma-joined and the two lists separated by a slash.
        /// Example: symbol SYM with currencies A and B and unit u shows as SYM[A,B/u]; with only
        /// currency A it shows as SYM[A].
        /// </summary>
        public string DisplaySymbolName
        {
            get
            {
                if (myKitSymbolName == null)
                    return mySymbolName;
                
                string decorated = "";

                if (myKitSymbolName.hasCurrencyCodes)
                    decorated += string.Join(",", myKitSymbolName.currencyCodes);

                if (myKitSymbolName.hasUnits)
                    decorated += (decorated == "" ? "" : "/") + string.Join(",", myKitSymbolName.units);

                if (decorated != "")
                    decorated = "["+decorated+"]";

                return myKitSymbolName.Symbol + decorated;
            }
        }

        [LoggableInvariant("", 4)]
        public Aggregation Aggregation { get; private set; }

        [LoggableInvariant("", -1)]
        public EFillOption FillOpt { get; private set; }

        /// <summary>
        /// One- or two-letter code for the fill option, placed in the series properties sent to the
        /// facet. Options without a code give an empty string.
        /// </summary>
        [LoggableInvariant("", -1)]
        public string FillString
        {
            get
            {
                switch (FillOpt)
                {
                    case EFillOption.Forward :
                        return "F";
                    case EFillOption.Backwards :
                        return "B";
                    case EFillOption.Interpolate:
                        return "I";
                    case EFillOption.ForwardEnd :
                        return "E";
                    case EFillOption.ForwardCalendar:
                        return "FC";
                    case EFillOption.ForwardEndCalendar :
                        return "EC";
                    default:
                        return "";
                }
            }
        }

        [LoggableInvariant("", -1)]
        public TimeOfDayRange IntradayTimeOfDayRange { get; private set; }

        [LoggableInvariant("", -1)]
        public DayOfWeekMask DayOfWeekMask { get; private set; }

        [LoggableInvariant("", -1)]
        public MonthMask MonthMask { get; private set; }

        [LoggableInvariant("", -1)]
        public string TimeRefType { get; private set; }

        [LoggableInvariant("", -1)]
        public TimeRangeSpec TimeRange
        {
            get { return timeRange; }
        }

        /// <summary>
        /// First and last bar of the resolved window, including virtual bars. MinValue on both
        /// means empty or not yet resolved, and checkFirstAndLastBar resets both when they fall
        /// outside the requested range.
        /// </summary>
        [LoggableState("", 5)]
        public DateTime FirstBar { get; internal set; }
        [LoggableState("", 6)]
        public DateTime LastBar { get; internal set; }
        /// <summary>
        /// Bounds of the data that actually arrived from the series. They can be wider or narrower
        /// than the window described by FirstBar and LastBar.
        /// </summary>
        [LoggableState("", 7)]
        public DateTime FirstBarArrived { get; internal set; }
        [LoggableState("", 8)]
        public DateTime LastBarArrived { get; internal set; }
        /// <summary>
        /// Real bars counted in the last backward pass, excluding any virtual bars counted before
        /// it.
        /// </summary>
        public int BarCountArrived { get; internal set; }
        [LoggableState("", 9)]
        public int BarCount { get; internal set;  }
        /// <summary>
        /// Set to the bar time whenever a change event covers a single bar, that is when from
        /// equals to and is not MinValue.
        /// </summary>
        [LoggableState("", 10)]
        public DateTime RealtimeBar { get; internal set; }

        /// <summary>
        /// When the spec has a fixed start or a fixed or floating start expression, the start is
        /// recalculated on every read, with GetNowOrLast as the current time. A relative start
        /// therefore moves as bars arrive; otherwise the stored constructor value is returned.
        /// </summary>
        [LoggableInvariant("", 1)]
        public DateTime RequestedStartTime
        {
            get
            {
                if (timeRange != null && (timeRange.StartTime.HasValue || (timeRange.StartExpression != null && (timeRange.StartExpression.IsFixedDateTime || timeRange.StartExpression.IsFloating))))
                    return timeRange.CalculateStartTime(() => { return GetNowOrLast(); });
                return requestedStartTime;
            }
        }

        /// <summary>
        /// Recalculated the same way as RequestedStartTime, from the spec's end value or end
        /// expression, and falls back to the stored value otherwise.
        /// </summary>
        [LoggableInvariant("", 2)]
        public DateTime RequestedEndTime
        {
            get
            {
                if (timeRange != null && (timeRange.EndTime.HasValue || (timeRange.EndExpression != null && (timeRange.EndExpression.IsFixedDateTime || timeRange.EndExpression.IsFloating))))
                    return timeRange.CalculateEndTime(() => { return GetNowOrLast(); });

                return requestedEndTime;
            }
        }

        [LoggableInvariant("", 3)]
        public int RequestedBarCount { get; private set; }

        /// <summary>
        /// When the series is a proxy directly over a unit-of-measure series, fields come converted
        /// into a currency: the empty currency when SetFieldsAll is set, else the symbol's unique
        /// output currency. Only one proxy layer is looked through here. No series gives an empty
        /// array.
        /// </summary>
        public TimeSeriesField[] Fields
        {
            get
            {
                if (mySeries != null)
                {
                    if (mySeries is ProxyTimeSeries && (mySeries as ProxyTimeSeries).BaseObject is UoMTimeSeries)
                    {
                        var uomts = (mySeries as ProxyTimeSeries).BaseObject as UoMTimeSeries;
                        return uomts.GetFieldsInCurrency(SetFieldsAll ? "" : myKitSymbolName.uniqueOutCurrency);
                    }
                    return mySeries.Fields;
                }
                return new TimeSeriesField[0];
            }
        }

        /// <summary>
        /// Whether the series has no more history to give. It is false while no series exists.
        /// </summary>
        public bool IsExhausted
        {
            get
            {
                if (mySeries == null) return false;
                return mySeries.GetDataInfo().IsExhausted;
            }
        }

        /// <summary>
        /// Set by fireDataReady once the window has been announced, and cleared by Refresh,
        /// RequestField and a timeline reset. While set, HandleBackwardsBarsChanged stops before
        /// its exhausted-series finalisation, except for weather forecasts.
        /// </summary>
        private bool myDataReady;

        private KitSymbolNameParser myKitSymbolName;

        /// <summary>
        /// Current time used for virtual filling when the end is open. For weekly aggregations it
        /// is the Friday of the current week: today's date when today is Friday, otherwise the next
        /// Friday from NextDoW. For other aggregations it is UTC now.
        /// </summary>
        private DateTime getNow()
        {
            if (Aggregation == Aggregation.Weekly || Aggregation == Aggregation.WeeklyAverage)
            {
                if (DateTime.UtcNow.DayOfWeek == DayOfWeek.Friday)
                    return DateTime.UtcNow.Date;
                return DateTimeUtils.NextDoW(DateTime.UtcNow, DayOfWeek.Friday);
            }
            return DateTime.UtcNow;
        }

        /// <summary>
        /// The current time that range expressions are evaluated against. Once data has arrived it
        /// is the last arrived bar, so a relative range follows the data. Before that it is UTC now
        /// plus one second for tick bars, or plus one bar for intraday. Example: with 15-minute
        /// bars and nothing arrived, 10:00 becomes 10:15.
        /// </summary>
        private DateTime GetNowOrLast()
        {
            DateTime tnow = DateTime.MinValue;
            if (LastBarArrived != DateTime.MinValue)
                tnow = LastBarArrived;
            else if (Aggregation.IsTickBar)
                tnow = DateTime.UtcNow + TimeSpan.FromSeconds(1);
            else
                tnow = DateTime.UtcNow + TimeSpan.FromMinutes(Aggregation.IsIntraday ? Aggregation.IntradayMinutes : 0);
            return tnow;
        }

        /// <summary>
        /// Whether a request ending at lastTimeToRequest needs the live series instead of a history
        /// request. One-second ticks qualify within the last 100 seconds, weekly bars within 7
        /// days, and monthly, quarterly and annual bars always. Anything else qualifies when it
        /// ends after the start of yesterday in local time.
        /// </summary>
        public static bool ShouldUseRealtime(Aggregation agg, DateTime lastTimeToRequest)
        {
            if (agg == Aggregation.TickBar1S)
                return lastTimeToRequest > DateTime.UtcNow.AddSeconds(-100);
            if (agg == Aggregation.Weekly || agg == Aggregation.WeeklyAverage)
                return lastTimeToRequest > DateTime.UtcNow.Date.AddDays(-7);
            if (agg == Aggregation.Monthly || agg == Aggregation.MonthlyAverage || agg == Aggregation.Quarterly || agg == Aggregation.Annually)
                return true;

            return lastTimeToRequest > DateTime.Now.Date.AddDays(-1);
        }

        /// <summary>
        /// Same rule without the weekly and longer cases; both request handlers use this one.
        /// Example: a daily end two days ago gives false, which leads to a history request.
        /// </summary>
        public static bool ShouldUseRealtimeForIntradayOrLess(Aggregation agg, DateTime lastTimeToRequest)
        {
            if (agg == Aggregation.TickBar1S)
                return lastTimeToRequest > DateTime.UtcNow.AddSeconds(-100);

            return lastTimeToRequest > DateTime.Now.Date.AddDays(-1);
        }

        /// <summary>
        /// Finds the latest bar at or before original that passes the filters. Each pass asks
        /// ApplyFilters for the permitted time at or before the iterator, steps back until the
        /// iterator is no later, and accepts the bar when the times match or share a bar. The
        /// search gives up on no permitted time, on running out of bars, or once
        /// isAdjustedDateTooFarBack rejects the position.
        /// </summary>
        internal TimeSeriesIterator GetAdjustedSmallerOrEqualIterator(DateTime original, bool allowAny = false)
        {
            if (Series == null)
                return new EmptyTimeSeriesIterator();

            var iter = GetCurrentBarIterator(original);
            // An iterator that is already at the head is returned unchanged, without filtering,
            // and callers check IsAtHead on the result.
            if (iter.IsAtHead())
                return iter;

            // With allowAny, isAdjustedDateTooFarBack derives its fallback limit from the bar
            // actually found instead of the requested time. A requested time far past the data
            // therefore does not make every bar count as too old.
            if (allowAny)
                original = iter.Time;

            DateTime calc;
            do
            {
                // The heartbeat update is made on every pass and on every inner step because this
                // scan can walk many bars.
                HeartbeatManager.LockFreeUpdateTimerIfNeeded();
                
                calc = ApplyFilters(iter.Time, -1);
                // MinValue from ApplyFilters means the filters allow no time at or before this
                // point, so no bar can match.
                if (calc == DateTime.MinValue)
                    return new EmptyTimeSeriesIterator();

                while (iter.Time > calc)
                {
                    HeartbeatManager.LockFreeUpdateTimerIfNeeded();
                    if (!iter.Decrement())
                        return new EmptyTimeSeriesIterator();
                }
                // A bar matches on an exact time, or when either time lies inside the other's bar.
                if (iter.Time == calc || Aggregation.IsInsideBar(iter.Time, calc) || Aggregation.IsInsideBar(calc, iter.Time))
                    break;
            } while (!iter.IsAtHead() && !isAdjustedDateTooFarBack(iter.Time, original));

            // The loop can also end at the head or on the limit, so the final position is checked
            // once more before the iterator is returned.
            if (isAdjustedDateTooFarBack(iter.Time, original))
                return new EmptyTimeSeriesIterator();

            return iter;
        }

        /// <summary>
        /// Forward counterpart of the smaller-or-equal search. It starts at the bar at or before
        /// original and moves forward to the first bar that passes the filters and is not earlier
        /// than original's bar. MaxValue from ApplyFilters also ends it. Unlike the backward
        /// search, it returns the last position reached when the loop stops at the head or on the
        /// limit.
        /// </summary>
        internal TimeSeriesIterator GetAdjustedGreaterOrEqualIterator(DateTime original)
        {
            if (Series == null)
                return new EmptyTimeSeriesIterator();

            DateTime calc;

            var iter = GetCurrentBarIterator(original);

            do
            {
                calc = ApplyFilters(iter.Time, 1);
                if (calc == DateTime.MinValue || calc == DateTime.MaxValue)
                    return new EmptyTimeSeriesIterator();

                // The iterator advances while it is behind the permitted time, or still before
                // original in a different bar, so the bar that contains original is kept.
                while (iter.Time < calc || iter.Time < original && !Aggregation.IsInsideBar(iter.Time, original))
                {
                    if (!iter.Increment())
                        return new EmptyTimeSeriesIterator();
                }

                if (iter.Time == calc || Aggregation.IsInsideBar(iter.Time, calc) || Aggregation.IsInsideBar(calc, iter.Time))
                    break;
            } while (!iter.IsAtHead() && !isAdjustedDateTooFarBack(original, iter.Time));

            return iter;
        }

        /// <summary>
        /// Maps a time to a time allowed by the month mask, the day-of-week mask and the intraday
        /// time-of-day range through FilterUtils; the backward searches pass delta -1 and the
        /// forward ones +1. MaxValue is first replaced by the last arrived bar, and daily or longer
        /// times are truncated to the start of their bar, with weekly bars on WeeklyBarDay.
        /// </summary>
        internal DateTime ApplyFilters(DateTime time, int delta = -1)
        {
            if (time == DateTime.MaxValue)
                time = LastBarArrived;
            else if (Aggregation.IsDailyOrGreater)
                time = Aggregation.TruncateDateTime(time, WeeklyBarDay);

            // A time in the future, or inside the bar that holds now, is moved back to the series'
            // own time at or before it when that time is not later or shares the bar. The current
            // bar therefore resolves to a time the series actually has.
            if ((time > DateTime.UtcNow || Aggregation.IsInsideBar(time, DateTime.UtcNow)))
            {
                var origTime = GetTimeIterator(time).Time;
                if (origTime <= time || Aggregation.IsInsideBar(origTime, time))
                    time = origTime;
            }

            return FilterUtils.ApplyFilters(time, delta, Aggregation, MonthMask, DayOfWeekMask, IntradayTimeOfDayRange, WeeklyBarDay);
        }

        /// <summary>
        /// True when adjustedBar lies before the earliest allowed time and outside that bar. The
        /// limit is the requested start, or FirstBar when the start is MinValue. When
        /// notBeforeStartTime is false, or neither is set, the limit is a span back from lastBar
        /// that depends on the aggregation. With lastBar also MinValue, nothing counts as too far
        /// back.
        /// </summary>
        internal bool isAdjustedDateTooFarBack(DateTime adjustedBar, DateTime lastBar, bool notBeforeStartTime = true)
        {
            DateTime allowedTo = DateTime.MinValue;
            if (notBeforeStartTime)
            {
                allowedTo = RequestedStartTime;
                if (allowedTo == DateTime.MinValue)
                    allowedTo = FirstBar;
            }

            if (allowedTo == DateTime.MinValue)
            {
                if (lastBar == DateTime.MinValue)
                    return false;
                // Spans: daily and weekly use two masked months or 366 days, monthly uses three
                // masked or calendar months, annual two years, other daily-or-longer types 14
                // days, intraday 7 days. Example: for daily bars without a month mask, a bar 400
                // days before lastBar is too far back and one 300 days before is not.
                if (Aggregation.IsDailyOrGreater)
                {
                    switch (Aggregation.AggregationType)
                    {
                        case AggregationType.Daily:
                            if (MonthMask != null)
                                allowedTo = MonthMask.AddMonths(lastBar, -2);
                            else
                                allowedTo = lastBar.AddDays(-366);
                            break;
                        case AggregationType.Weekly:
                        case AggregationType.WeeklyAverage:
                            if (MonthMask != null)
                                allowedTo = MonthMask.AddMonths(lastBar, -2);
                            else
                                allowedTo = lastBar.AddDays(-366);
                            break;
                        case AggregationType.Monthly:
                        case AggregationType.MonthlyAverage:
                            if (MonthMask != null)
                                allowedTo = MonthMask.AddMonths(lastBar, -3);
                            else
                                allowedTo = lastBar.AddMonths(-3);
                            break;
                        case AggregationType.Annually:
                            allowedTo = lastBar.AddYears(-2);
                            break;
                        default:
                            allowedTo = lastBar.AddDays(-14);
                            break;
                    }
                }
                else
                {
                    allowedTo = lastBar.AddDays(-7);
                }
            }
            // A bar before the limit is still accepted when the limit falls inside that bar.
            if (adjustedBar < allowedTo)
            {
                if (!Aggregation.IsInsideBar(adjustedBar, allowedTo))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Start sent in history requests. An undefined start and a fixed spec pass through
        /// unchanged, intraday moves back two bars, and other non-tick aggregations move back a
        /// week. Example: 5-minute bars starting at 10:00 request from 09:50.
        /// </summary>
        internal DateTime StartTimeToRequest
        {
            get
            {
                if (Value.IsUndefined(RequestedStartTime))
                    return RequestedStartTime;
                if (TimeRange.IsFixed)
                    return TimeRange.StartTime.Value;
                if (Aggregation.IsIntraday)
                    return RequestedStartTime.AddMinutes(-Aggregation.IntradayMinutes*2);
                // The second-tick padding is taken from the requested start.
                if (Aggregation.IsTickBar && Aggregation.TickBarType == TickBarType.Seconds)
                    return RequestedStartTime.AddSeconds(-10);
                return RequestedStartTime.AddDays(-7);
            }
        }

        /// <summary>
        /// End sent in requests. A fixed spec uses its own end; an undefined or real-time end uses
        /// the contract expiration when known, else the next UTC midnight. Intraday adds two bars
        /// and second ticks add ten seconds.
        /// </summary>
        internal DateTime EndTimeToRequest
        {
            get
            {
                if (TimeRange.IsFixed)
                    return TimeRange.EndTime.Value;
                if (Value.IsUndefined(RequestedEndTime) || IsRealTime())
                {
                    if (expirationDate != null)
                        return expirationDate.Value;
                    return DateTime.UtcNow.Date.AddDays(1);
                }
                if (Aggregation.IsIntraday)
                    return RequestedEndTime.AddMinutes(Aggregation.IntradayMinutes*2);
                if (Aggregation.IsTickBar && Aggregation.TickBarType == TickBarType.Seconds)
                    return RequestedEndTime.AddSeconds(10);
                
                // Other aggregations add a week, capped first at the expiration and then at
                // today's UTC midnight. Example: a daily end three days ago plus 7 days lies in
                // the future, so the request ends at today's midnight.
                var etime = RequestedEndTime.AddDays(7);
                if (expirationDate != null && etime > expirationDate)
                    return expirationDate.Value;
                if (etime > DateTime.UtcNow.Date)
                    return DateTime.UtcNow.Date;
                return etime;
            }
        }

        /// <summary>
        /// Bar count sent in requests: 200 when no count is set, otherwise four more than
        /// requested, so 50 gives 54.
        /// </summary>
        internal int BarCountToRequest
        {
            get { return RequestedBarCount <= 0 ? 200 : RequestedBarCount + 4; }
        }

        /// <summary>
        /// Returns the bar at or before dt. For weekly aggregations dt is first moved to the Friday
        /// that NextDoW gives for its date, which matches the Friday that WeeklyBarDay and getNow
        /// default to.
        /// </summary>
        internal TimeSeriesIterator GetCurrentBarIterator(DateTime dt)
        {
            if (Aggregation.AggregationType == AggregationType.Weekly || Aggregation.AggregationType == AggregationType.WeeklyAverage)
                return mySeries.GetSmallerOrEqualIterator(DateTimeUtils.NextDoW(dt.Date, DayOfWeek.Friday));
            return mySeries.GetSmallerOrEqualIterator(dt);
        }

        /// <summary>
        /// Returns the named field index bars back from the bar at or before RequestedEndTime, so 0
        /// is that bar and 2 is two bars earlier. It gives null for an unknown field, or when
        /// stepping reaches the head or an undefined time. The steps use the raw series iterator,
        /// so filtered-out bars are counted too.
        /// </summary>
        public object GetFieldAt(string fieldName, int index)
        {
            var field = getField(fieldName);
            if (field == null)
                return null;

            var iter = GetCurrentBarIterator(RequestedEndTime);
            for (int i = 0; i < index; i++)
                iter.Decrement();

            if (iter.IsAtHead() || Value.IsUndefined(iter.Time))
                return null;

            return iter.ReadField(field);
        }

        /// <summary>
        /// The bar at index (counted back from the requested end, as in GetFieldAt) with the
        /// values of all Fields; null where GetFieldAt has no bar.
        /// </summary>
        public TimeSeriesRecord GetRecordAt(int index)
        {
            var iter = GetCurrentBarIterator(RequestedEndTime);
            for (int i = 0; i < index; i++)
                iter.Decrement();

            if (iter.IsAtHead() || Value.IsUndefined(iter.Time))
                return null;

            // Fields is read once, so the record's field list and the values read for it come from
            // the same set.
            var fields = Fields;
            var values = new Dictionary<TimeSeriesField, object>();
            foreach (var field in fields)
                values[field] = iter.ReadField(field);
            return new BarRecord(fields, mySeries.DefaultField, values);
        }

        /// <summary>
        /// The values of one bar, read when GetRecordAt took it.
        /// </summary>
        private class BarRecord : TimeSeriesRecord
        {
            /// <summary>
            /// Snapshot of the bar's values keyed by field, filled by GetRecordAt before the record
            /// is built.
            /// </summary>
            private readonly Dictionary<TimeSeriesField, object> myValues;

            public BarRecord(TimeSeriesField[] fields, TimeSeriesField defaultField, Dictionary<TimeSeriesField, object> values)
            {
                Fields = fields;
                DefaultField = defaultField;
                myValues = values;
            }

            public TimeSeriesField[] Fields { get; private set; }
            public TimeSeriesField DefaultField { get; private set; }

            /// <summary>
            /// Every read comes from the snapshot. A field outside the snapshot raises
            /// KeyNotFoundException from the dictionary, and the Convert calls throw on values that
            /// cannot be converted.
            /// </summary>
            public object ReadField(TimeSeriesField field) { return myValues[field]; }
            public double ReadDoubleField(TimeSeriesField field) { return Convert.ToDouble(myValues[field]); }
            public int ReadIntField(TimeSeriesField field) { return Convert.ToInt32(myValues[field]); }
            public string ReadStringField(TimeSeriesField field) { return Convert.ToString(myValues[field]); }
            public DateTime ReadDateTimeField(TimeSeriesField field) { return Convert.ToDateTime(myValues[field]); }
        }

        /// <summary>
        /// Matches a name against both Name and DisplayName and caches hits. SingleOrDefault throws
        /// when more than one field matches. Misses return null without being cached, so a field
        /// that a dynamic series adds later can still be found.
        /// </summary>
        private TimeSeriesField getField(string fieldName)
        {
            if (fieldsByName.ContainsKey(fieldName))
                return fieldsByName[fieldName];

            var field = mySeries.Fields.SingleOrDefault(f => f.Name == fieldName || f.DisplayName == fieldName);
            if (field != null)
                fieldsByName[fieldName] = field;
            return field;
        }

        /// <summary>
        /// Truncates to the start of the bar only for weekly and longer aggregations;
        /// countUpFromStart applies it to the last counted bar.
        /// </summary>
        private DateTime adjustToWeeklyOrGreater(DateTime dt)
        {
            if (Aggregation.IsWeeklyOrGreater)
                return Aggregation.TruncateDateTime(dt, WeeklyBarDay);
            return dt;
        }

        /// <summary>
        /// Counts the window forward from the requested start for ForwardHandler and returns true
        /// when the real and leading virtual bars reach RequestedBarCount. The last counted bar and
        /// the count go to the out parameters. Virtual mode first counts empty slots before the
        /// first real bar, then real bars passing the filters are counted, and virtual mode pads
        /// after them if still short. FirstBar, LastBar and FirstBarArrived are set along the way.
        /// </summary>
        internal bool countUpFromStart(DateTime firstArrivedBar, out DateTime lastBar, out int counted)
        {
            lastNowForEndTime = Aggregation.TruncateDateTime(DateTime.UtcNow, WeeklyBarDay);
            DateTime startTime = RequestedStartTime;

            // An unknown first bar, or one before the start in an earlier bar, is replaced by the
            // start itself, so the forward search begins at the start.
            if (firstArrivedBar == DateTime.MinValue || firstArrivedBar < RequestedStartTime && !Aggregation.IsInsideBar(firstArrivedBar, RequestedStartTime))
                firstArrivedBar = RequestedStartTime;

            var startIter = GetCurrentBarIterator(startTime);
            var iter = GetAdjustedGreaterOrEqualIterator(firstArrivedBar);
            // When the series already holds a bar before the start, the leading virtual count
            // below is skipped.
            bool hasDataBeforeStart = startIter.Time != DateTime.MinValue && startIter.Time < startTime && !Aggregation.IsInsideBar(startIter.Time, startTime);

            int count = 0;
            DateTime lastGood = DateTime.MinValue;

            // Leading virtual bars: the series timeline is walked from the first permitted time at
            // the start up to the first real bar. Each slot at or after the start is counted, and
            // slots the filters exclude are skipped.
            if (IsVirtual && !hasDataBeforeStart && !Aggregation.IsInsideBar(iter.Time, RequestedStartTime))
            {
                // virtual bars between the requested start and the first arrived bar
                var timeIter = Series.GetSmallerOrEqualTimeIterator(ApplyFilters(RequestedStartTime, 1));
                // With no real bar at all, the walk is bounded only by the count.
                DateTime limit = iter.Time;
                if (limit == DateTime.MinValue)
                    limit = DateTime.MaxValue;

                while (timeIter.Time < limit && count < RequestedBarCount)
                {
                    if (timeIter.Time >= RequestedStartTime || Aggregation.IsInsideBar(timeIter.Time, RequestedStartTime))
                    {
                        if (FirstBar == DateTime.MinValue)
                            FirstBar = timeIter.Time;
                        lastGood = timeIter.Time;
                        count++;
                    }
                    timeIter.Increment();
                    var next = ApplyFilters(timeIter.Time, 1);
                    while (timeIter.Time < next)
                        timeIter.Increment();
                }

                // The count was filled by virtual bars alone, so the window ends on the last slot
                // and no real bars are examined.
                if (count == RequestedBarCount)
                {
                    LastBar = lastGood;
                    lastBar = lastGood;
                    counted = count;
                    return true;
                }
            }

            // From here on, iter is the first real bar at or after the start, found by
            // GetAdjustedGreaterOrEqualIterator.
            FirstBarArrived = iter.Time;
            if (lastGood == DateTime.MinValue)
                lastGood = iter.Time;

            // The first real bar counts once. If virtual bars were counted, it is added only when
            // it is not the same bar as the last virtual slot.
            if (iter.Time != DateTime.MinValue && (iter.Time >= RequestedStartTime || Aggregation.IsInsideBar(iter.Time, RequestedStartTime)))
            {
                if (count == 0)
                    count = 1;
                else if (iter.Time != lastGood && !Aggregation.IsInsideBar(iter.Time, lastGood))
                    count++;

                if (FirstBar == DateTime.MinValue)
                    FirstBar = iter.Time;

                // Each step forward re-applies the filters and skips ahead to the next permitted
                // time, and a bar counts only when the iterator lands exactly on it. The inner
                // search ends at the head, at the end of the data, or on the
                // isAdjustedDateTooFarBack limit.
                while (count < RequestedBarCount && iter.Increment())
                {
                    if (iter.Time == DateTime.MaxValue)
                        break;

                    bool endReached = false;
                    DateTime next;
                    do
                    {
                        next = ApplyFilters(iter.Time, 1);
                        while (iter.Time < next)
                        {
                            if (!iter.Increment())
                            {
                                endReached = true;
                                break;
                            }
                        }
                    } while (next != iter.Time && !iter.IsAtHead() && !endReached && !isAdjustedDateTooFarBack(lastGood, iter.Time));

                    if (next == iter.Time)
                    {
                        lastGood = iter.Time;
                        count++;
                    }
                }
            }

            // Records whether the real and leading virtual bars filled the count. Trailing virtual
            // padding below can raise count further but does not change the return value, which
            // ForwardHandler uses to tell the two cases apart.
            bool enough = count >= RequestedBarCount;

            // Trailing virtual padding when still short. It starts from the first timeline slot at
            // or after the start when nothing usable was counted, else from the last counted bar,
            // and adds permitted slots until the count is met or ensureValidForFilter finds none.
            if (IsVirtual && count < RequestedBarCount)
            {
                TimeIterator timeIter;
                if (lastGood == DateTime.MinValue || lastGood < RequestedStartTime && !Aggregation.IsInsideBar(lastGood, RequestedStartTime))
                {
                    timeIter = Series.GetSmallerOrEqualTimeIterator(RequestedStartTime);
                    if (timeIter.Time != DateTime.MinValue)
                    {
                        while (timeIter.Time < RequestedStartTime && !Aggregation.IsInsideBar(timeIter.Time, RequestedStartTime))
                            timeIter.Increment();
                    }
                    // When no permitted slot exists from the start, nothing can be counted, so the
                    // result is empty with a count of zero.
                    if (!ensureValidForFilter(timeIter))
                    {
                        lastBar = DateTime.MinValue;
                        counted = 0;
                        return false;
                    }
                    FirstBar = timeIter.Time;
                    lastGood = timeIter.Time;
                    count = 1;
                }
                else
                {
                    timeIter = Series.GetSmallerOrEqualTimeIterator(lastGood);
                    if (timeIter.Time != DateTime.MinValue)
                    {
                        while (timeIter.Time < lastGood && !Aggregation.IsInsideBar(timeIter.Time, lastGood))
                            timeIter.Increment();
                    }
                }

                while (count < RequestedBarCount)
                {
                    timeIter.Increment();
                    if (!ensureValidForFilter(timeIter))
                        break;
                    if (FirstBar == DateTime.MinValue)
                        FirstBar = timeIter.Time;
                    count++;
                    lastGood = timeIter.Time;
                }
            }

            counted = count;
            // For weekly and longer aggregations the last bar is truncated to the start of its
            // period before it is reported.
            lastBar = adjustToWeeklyOrGreater(lastGood);
            return enough;
        }

        /// <summary>
        /// Moves the timeline forward, in place, to the next time the filters permit. It reports
        /// false when that lands more than one aggregation span after the starting point, for
        /// example over 366 days for daily bars without a month mask, because the start-time bound
        /// is switched off.
        /// </summary>
        private bool ensureValidForFilter(TimeIterator timeIter)
        {
            var start = timeIter.Time;
            DateTime next;
            do
            {
                next = ApplyFilters(timeIter.Time, 1);
                while (timeIter.Time < next)
                    timeIter.Increment();
            } while (next != timeIter.Time && !isAdjustedDateTooFarBack(start, timeIter.Time, false));

            return !isAdjustedDateTooFarBack(start, timeIter.Time, false);
        }

        /// <summary>
        /// Counts bars back from countFrom toward countTo that lie beyond the last arrived bar. The
        /// last counted time goes into lastGood, and LastBar becomes the filtered time at
        /// countFrom. Nothing is counted when that time is not later than LastBarArrived, or when
        /// countFrom shares the last arrived bar. Counting stops at countTo, or on reaching
        /// RequestedBarCount when a count is set.
        /// </summary>
        internal int CountDownToData(DateTime countFrom, DateTime countTo, ref DateTime lastGood)
        {
            int count = 0;
            var timeIter = Series.GetSmallerOrEqualTimeIterator(countFrom);
            // For weekly aggregations, a timeline slot that does not contain countFrom is advanced
            // one step before filtering.
            if (!Aggregation.IsInsideBar(timeIter.Time, countFrom) &&
                (Aggregation.AggregationType == AggregationType.Weekly || Aggregation.AggregationType == AggregationType.WeeklyAverage))
                timeIter.Increment();

            var dt = ApplyFilters(timeIter.Time, -1);
            if (dt > LastBarArrived && !Aggregation.IsInsideBar(LastBarArrived, countFrom))
            {
                LastBar = dt;
                while (dt > countTo && !Aggregation.IsInsideBar(dt, countTo) && (!IsBarCountValid() || count < RequestedBarCount || IsRequestAllBars()))
                {
                    count++;
                    lastGood = timeIter.Time;
                    timeIter.Decrement();
                    // Each step back is snapped to the filtered time truncated to its bar, and the
                    // timeline is lowered until it is no later than that time.
                    dt = Aggregation.TruncateDateTime(ApplyFilters(timeIter.Time, -1), WeeklyBarDay);
                    while (timeIter.Time > dt)
                        timeIter.Decrement();
                }
            }
            return count;
        }

        /// <summary>
        /// Set from the symbol's expiration month and year when both are present. EndTimeToRequest
        /// never asks beyond it.
        /// </summary>
        DateTime? expirationDate;

        public bool IsBarCountValid()
        {
            return RequestedBarCount > 0;
        }

        /// <summary>
        /// A period needs a defined start and either a defined end or a real-time end.
        /// </summary>
        public bool IsPeriodValid()
        {
            return Value.IsDefined(RequestedStartTime) && (Value.IsDefined(RequestedEndTime) || IsRealTime());
        }

        /// <summary>
        /// Loose real-time test used to choose handlers and request ends. It holds for an end on
        /// the last representable day, an end from today's UTC midnight onward, an end whose bar
        /// contains now, or a floating end in the spec.
        /// </summary>
        public bool IsRealTime()
        {
            if (RequestedEndTime.Date == DateTime.MaxValue.Date || RequestedEndTime >= DateTime.UtcNow.Date ||
                Aggregation.IsInsideBar(RequestedEndTime, DateTime.UtcNow))
                return true;
            return timeRange != null && timeRange.IsEndFloating;
        }

        /// <summary>
        /// Stricter test that lets fireDataReady notify again after the first time. It holds when
        /// the spec says real-time, when a set end is not yet past UTC now, or when the end is on
        /// the last representable day.
        /// </summary>
        public bool IsRealTimePrecise()
        {
            if (timeRange != null && timeRange.IsRealtime())
                return true;
            if (RequestedEndTime.Date != DateTime.MaxValue.Date)
                return RequestedEndTime >= DateTime.UtcNow;
            return true;
        }

        /// <summary>
        /// Once the status is Ok, the answer comes from the resolved span between FirstBar and
        /// LastBar. Before that it falls back to the request itself, since the window may not be
        /// known yet.
        /// </summary>
        public bool ContainsDateTime(DateTime value)
        {
            if (StatusCode == StatusCode.Ok)
            {
                return Is.Between(value, FirstBar, LastBar);
            }
            
            // Forecasts accept anything from the start onward when the end is open, or anything
            // within a bounded range, without the current-bar allowance used below.
            if (myIsWeatherForecast)
            {
                if (Value.IsDefined(RequestedStartTime) && RequestedEndTime == DateTime.MaxValue)
                    return value >= RequestedStartTime;
                
                if (Value.IsDefined(RequestedStartTime) && Value.IsDefined(RequestedEndTime))
                    return Is.Between(value, RequestedStartTime, RequestedEndTime);
                
                return false;
            }

            // An open end accepts values up to now and any value inside the bar that holds now. A
            // bounded range also accepts a value inside the end bar.
            if (Value.IsDefined(RequestedStartTime) && RequestedEndTime == DateTime.MaxValue)
            {
                if (Is.Between(value, RequestedStartTime, DateTime.UtcNow) || Aggregation.IsInsideBar(DateTime.UtcNow, value))
                    return true;

                return false;
            }
            
            if (Value.IsDefined(RequestedStartTime) && Value.IsDefined(RequestedEndTime))
            {
                if (Is.Between(value, RequestedStartTime, RequestedEndTime) || Aggregation.IsInsideBar(RequestedEndTime, value))
                    return true;

                return false;
            }

            return false;
        }

        /// <summary>
        /// Inclusive test against the arrived bounds that also accepts a value inside the first or
        /// last bar, for example a mid-week time within a weekly bar.
        /// </summary>
        public bool ContainsInArrivedBars(DateTime value)
        {
            if (value <= LastBarArrived || Aggregation.IsInsideBar(LastBarArrived, value))
                if (value >= FirstBarArrived || Aggregation.IsInsideBar(FirstBarArrived, value))
                    return true;
            return false;
        }

        /// <summary>
        /// Same test against the resolved window instead of the arrived data.
        /// </summary>
        public bool ContainsInBars(DateTime value)
        {
            if (value <= LastBar || Aggregation.IsInsideBar(LastBar, value))
                if (value >= FirstBar || Aggregation.IsInsideBar(FirstBar, value))
                    return true;
            return false;
        }

        /// <summary>
        /// Raised by fireDataReady once the window is resolved, by setErrorStatus on every error,
        /// and on a timeline reset.
        /// </summary>
        public event EventHandler DataReady;

        /// <summary>
        /// Raised in manual mode when the loaded data runs out before the window is complete, and
        /// when an exhausted backward series is finalised.
        /// </summary>
        public event EventHandler BarsArrived;

        /// <summary>
        /// Raised on a timeline reset just before DataReady, so listeners can drop data they hold.
        /// </summary>
        public event System.Action ClearAllData; 

        public int ID { get; private set; }

        /// <summary>
        /// Releases the series and the ergonomic name, removing this adapter's event handlers from
        /// both and dropping its references.
        /// </summary>
        protected override void dispose()
        {
            Log.Debug(this, "Dispose");
            releaseSeries();
            releaseErgonomicName();
        }

        internal void fireBarsArrived()
        {
            if (BarsArrived != null)
                BarsArrived(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gate for DataReady. It needs an Ok series, bounds inside the requested range and a
        /// loaded ergonomic name. After the first notification, only real-time windows may notify
        /// again, and the same last bar is not announced twice unless real-time.
        /// </summary>
        internal void fireDataReady()
        {
            Log.Debug(this, "fireDataReady, status: {0}, myDataReady: {1}", mySeries.StatusCode, myDataReady);
            
            if (mySeries.StatusCode != StatusCode.Ok)
                return;

            // A failed bounds check has already reset FirstBar and LastBar, so the next bar event
            // recomputes them.
            if (!checkFirstAndLastBar())
                return;
            
            if (myDataReady && !IsRealTimePrecise())
                return;

            // An exhausted Ok series with no arrived bars is empty for good, so it does not wait
            // for the ergonomic name.
            bool weatherEmpty = mySeries.StatusCode == StatusCode.Ok &&
                mySeries.GetDataInfo().IsExhausted && LastBarArrived == DateTime.MinValue;

            if (!weatherEmpty && myErgonomicName != null && myErgonomicName.StatusCode == StatusCode.Downloading)
                return;
            
            // The last bar is measured at the requested end for historical windows and at UTC now
            // otherwise.
            var checkTime = !Value.IsUndefined(RequestedEndTime) && !IsRealTime() 
                                ? RequestedEndTime : DateTime.UtcNow;

            var last = GetCurrentBarIterator(checkTime);
            if (myPreviousLastBar != DateTime.MinValue && myPreviousLastBar == last.Time && !IsRealTime())
                return; // sometimes we get the data ready event twice in a row, 
                        // however, we might have gotten a TimeLineChanged update in between, if realtime
            
            Log.Debug(this, "Firing StatusChanged and DataReady");

            myPreviousLastBar = last.Time;
            myDataReady = true;
            if (StatusCode != StatusCode.Ok)
                SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));

            if (DataReady != null)
                DataReady(this, EventArgs.Empty);

            // A complete fixed historical window stops listening to the series at this point.
            checkUnsubcribe();
        }

        private void checkUnsubcribe()
        {
            if (unsubscribed) return;
            if (!myDataReady) return;
            // Only a window that cannot change is released: the end is not floating, LastBar is
            // resolved, the window is not real-time and its fields are not dynamic.
            if (!IsFloating() && LastBar != DateTime.MinValue && !IsRealTime() && !IsDynamicSeries())
                unsubscribeFromTimeSeries();
        }

        private void unsubscribeFromTimeSeries()
        {
            if (!unsubscribed)
            {
                Log.Debug(this, "Unsubscribing from TS events");
                mySeries.BarsInRangeChanged -= series_BarsInRangeChanged;
                mySeries.TimelineChanged -= series_TimelineChanged;
                mySeries.StatusChangedEvent -= series_StatusChangedEvent;
                unsubscribed = true;
            }
        }

        /// <summary>
        /// Guards against removing handlers twice. setSeriesEventHandlers clears it when handlers
        /// are attached again.
        /// </summary>
        private bool unsubscribed;

        /// <summary>
        /// Accepts both bounds unset, or both set with FirstBar no later than LastBar and each
        /// inside the requested range or inside its edge bar. An unset start or end accepts any
        /// bound on that side.
        /// </summary>
        private bool checkFirstAndLastBar()
        {
            if (FirstBar == DateTime.MinValue && LastBar == DateTime.MinValue)
                return true; // empty but proven to be so

            if (FirstBar != DateTime.MinValue && LastBar != DateTime.MinValue &&
                (RequestedStartTime == DateTime.MinValue || FirstBar >= RequestedStartTime || Aggregation.IsInsideBar(FirstBar, RequestedStartTime)) &&
                (RequestedEndTime == DateTime.MinValue || LastBar <= RequestedEndTime || Aggregation.IsInsideBar(LastBar, RequestedEndTime)) &&
                FirstBar <= LastBar)
                return true;

            // something wrong, reset and wait for new callback
            FirstBar = DateTime.MinValue;
            LastBar = DateTime.MinValue;
            
            return false;
        }

        /// <summary>
        /// Series obtained from the facet. The adapter gives up its reference through
        /// DecrementRefCount in releaseSeries, and ForwardHandler replaces it whenever it widens
        /// its request.
        /// </summary>
        internal TimeSeries mySeries;
        /// <summary>
        /// Source of every series; when it is also a SymbolInfoFacet, it supplies the ergonomic
        /// name.
        /// </summary>
        internal TimeSeriesFacet facet;

        /// <summary>
        /// Handlers are removed before the reference is dropped, and the field is set to null so
        /// createSeries may build a new series.
        /// </summary>
        internal void releaseSeries()
        {
            if (mySeries != null)
            {
                unsubscribeFromTimeSeries();
                mySeries.DecrementRefCount();
                mySeries = null;
            }
        }

        /// <summary>
        /// Same release pattern for the ergonomic name, so that its status events no longer reach
        /// this adapter.
        /// </summary>
        internal void releaseErgonomicName()
        {
            if (myErgonomicName != null)
            {
                myErgonomicName.StatusChangedEvent -= ergonomicName_StatusChangedEvent;
                myErgonomicName.DecrementRefCount();
                myErgonomicName = null;
            }
        }

        /// <summary>
        /// Chosen in requestData and kept for the adapter's life. It is null until the first
        /// request, which is how RequestNextChunk knows to start a manual-mode adapter.
        /// </summary>
        private AdapterTimeSeriesHandler handler;
        /// <summary>
        /// Arrived bounds seen at the last change event. Both the backward path and ForwardHandler
        /// ignore an event with unchanged bounds while the series is still downloading.
        /// </summary>
        private DateTime prevLastBar = DateTime.MinValue;
        private DateTime prevFirstBar = DateTime.MinValue;

        /// <summary>
        /// Start-forward ranges use ForwardHandler. Other ranges use RealTimeHandler, which follows
        /// the live series, when IsRealTime holds, and SimpleHandler, which may ask for bounded
        /// history, otherwise.
        /// </summary>
        private void requestData()
        {
            if (rangeType == TimeRangeType.StartForward)
                handler = new ForwardHandler();
            else if (IsRealTime())
                handler = new RealTimeHandler();
            else
                handler = new SimpleHandler();

            // The ergonomic name is fetched only once per adapter. An error name stops the request
            // before any series is created, so the status stays Downloading.
            if (facet is SymbolInfoFacet && myErgonomicName == null)
            {
                myErgonomicName = ((SymbolInfoFacet) facet).GetErgonomicNameFor(new SymbolName(SymbolName));
                if (myErgonomicName is ErrorErgonomicName)
                    return;
                myErgonomicName.StatusChangedEvent += ergonomicName_StatusChangedEvent;
                // A name that has already finished loading raises no further change event, so one
                // is posted through the message queue to run the handler.
                if (myErgonomicName.StatusCode != StatusCode.Downloading)
                    MessageQueuePoster.Post(new StatusChanged(ergonomicName_StatusChangedEvent), myErgonomicName);
            }

            createSeries();
            
            Log.State(this, "Requested data");
        }

        private void AddRequestedField(string fieldName)
        {
            var ts = mySeries;
            while (ts is ProxyTimeSeries)
                ts = ((ProxyTimeSeries)ts).BaseObject;

            if (ts is DynamicFieldsTimeSeries)
                ((DynamicFieldsTimeSeries)ts).AddFieldToRequest(fieldName);
        }

        private void createSeries()
        {
            if (mySeries != null) return; // this ensures we only do this once. 

            // The handler fills mySeries through the ref; ForwardHandler assigns rts.mySeries
            // instead, which is the same field.
            handler.RequestData(this, ref mySeries);

            // Field requests go to the innermost dynamic series. With none queued, the default
            // double field is requested.
            if (myRequestedFields.Count > 0)
            {
                foreach (var fieldName in myRequestedFields)
                {
                    AddRequestedField(fieldName);
                }
            }
            else
                AddRequestedField(DefaultDoubleField.Name);

            setSeriesEventHandlers();

            // A series that is already past downloading will not raise its first status change, so
            // one is posted to drive the first bar count.
            if (mySeries.StatusCode != StatusCode.Downloading)
                MessageQueuePoster.Post(new StatusChanged(series_StatusChangedEvent), mySeries);
        }

        /// <summary>
        /// The expiration is the first day of the month after the expiration month, plus seven
        /// days. Example: month 3 gives day 8 of month 4. Symbols without an expiration month and
        /// year leave it null.
        /// </summary>
        private void resolveExpirationDate()
        {
            var segmenter = new ESignalSymbolNameSegmenter(SymbolName);
            if (segmenter.ExpMonth > 0 && segmenter.ExpYear > 0)
            {
                expirationDate = new DateTime(segmenter.ExpYear, segmenter.ExpMonth, 1).AddMonths(1).AddDays(7); // next month plus 1 weeks slack
            }
        }

        /// <summary>
        /// A disposed source is ignored, and an error other than Disconnected fails the adapter.
        /// Otherwise the series status handler runs again, since fireDataReady may have been
        /// waiting on the ergonomic name.
        /// </summary>
        private void ergonomicName_StatusChangedEvent(StatusSource source)
        {
            Param.NotNull(source);
            
            if ((source as RefCounted).RefCount == 0)
                return; // disposed

            if (source != null && source.StatusCode == StatusCode.Error && source.StatusDescription.ToString() != "Disconnected")
            {
                setErrorStatus(source);
                return;
            }
            if (mySeries != null) // try notify in case TS already ready but listener wasn't set
            {
                series_StatusChangedEvent(mySeries);
            }
        }

        /// <summary>
        /// Attaches the bar, timeline and status handlers and marks the adapter as subscribed;
        /// unsubscribeFromTimeSeries undoes this.
        /// </summary>
        internal void setSeriesEventHandlers()
        {
            mySeries.BarsInRangeChanged += series_BarsInRangeChanged;
            mySeries.TimelineChanged += series_TimelineChanged;
            mySeries.StatusChangedEvent += series_StatusChangedEvent;
            unsubscribed = false;
        }

        /// <summary>
        /// Events from a series other than the current one, or from a disposed one, are ignored. An
        /// error fails the adapter, and an Ok or exhausted series runs the bar handler over the
        /// whole range.
        /// </summary>
        private void series_StatusChangedEvent(StatusSource source)
        {
            Param.NotNull(source);

            if (mySeries == null)
                return;
            if (mySeries != source || mySeries == null)
                return;
            if (source is RefCounted && (source as RefCounted).RefCount == 0)
                return; // disposed
          
            if (source.StatusCode == StatusCode.Error)
            {
                setErrorStatus(source);
                return;
            }

            if (source.StatusCode == StatusCode.Ok || mySeries.GetDataInfo().IsExhausted)
            {
                // status check only needed if series is done/exhausted and arrived data was still empty, so we didn't fire data ready yet
                series_BarsInRangeChanged(source as TimeSeries, DateTime.MinValue, DateTime.MaxValue, StandardFields.All);
            }            
        }

        /// <summary>
        /// Sets Error with the source's description. Unless that description is Disconnected, the
        /// series is released later through the message queue instead of inside the current
        /// callback. DataReady fires either way, so callers that are waiting learn of the failure.
        /// </summary>
        private void setErrorStatus(StatusSource source)
        {
            SetStatus(StatusCode.Error, source.StatusDescription);

            if (source.StatusDescription.ToString() != "Disconnected")
                MessageQueuePoster.PostAction(() => { releaseSeries(); });

            if (DataReady != null)
                DataReady(this, EventArgs.Empty); // always fire on error
        }

        /// <summary>
        /// Every bar change goes through the handler chosen in requestData.
        /// </summary>
        private void series_BarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField)
        {
            if (mySeries == null)
                return;
            handler.HandleBarsChanged(this, mySeries, from, to);
        }

        /// <summary>
        /// A timeline change from MinValue to MinValue is a full reset: the bounds are cleared, the
        /// status goes back to Downloading, and ClearAllData and DataReady are raised. Other
        /// timeline changes are ignored here.
        /// </summary>
        private void series_TimelineChanged(Timeline source, DateTime from, DateTime to)
        {
            if (mySeries == null)
                return;
            if (from == DateTime.MinValue && to == DateTime.MinValue)
            {
                myDataReady = false;
                SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));
                LastBar = DateTime.MinValue;
                FirstBar = DateTime.MinValue;
                if (ClearAllData != null)
                    ClearAllData();
                if (DataReady != null)
                    DataReady(this, new EventArgs());
            }
        }

        /// <summary>
        /// True only when both bounds of the window are resolved.
        /// </summary>
        internal bool HasAllDataArrived()
        {
            return Value.IsDefined(LastBar) && Value.IsDefined(FirstBar);
        }

        // Are we using data integration
        public bool IsDataIntegration
        {
            get
            {
                // Detected by the series identity's type name ending in CloudQuantTimeSeries. It
                // is false when there is no series or no identity.
                string tsType = mySeries?.GetIdentity()?.GetType()?.ToString();
                return (!String.IsNullOrEmpty(tsType)) && tsType.EndsWith("CloudQuantTimeSeries");
            }
        }

        internal void HandleTimelineChanged(DateTime from, DateTime to)
        {
        }

        /// <summary>
        /// Resolves an end-anchored window after each bar change. It finds the last permitted bar
        /// at or before the end, fills virtual bars past the data when needed, and counts back
        /// through real bars to the start or count. It then fires DataReady, or asks for more
        /// history when the loaded data runs out first.
        /// </summary>
        internal void HandleBackwardsBarsChanged(DateTime from, DateTime to)
        {
            Log.Info("HandleBackwardsBarsChanged for symbol {0}, {1}, {2}, {3}", SymbolName, RequestedStartTime, RequestedEndTime, RequestedBarCount);
            TimeSeriesDataInfo info = mySeries.GetDataInfo();
            Log.Debug(this, "from: {0}, to: {1}", from, to);
            Log.Debug(this, "LastBarTime: {0}, FirstBarTime: {1}", info.LastBarTime, info.FirstBarTime);
            Log.Debug(this, "IsExhausted: {0}", info.IsExhausted);


            // A single-bar event marks the real-time bar.
            if (from == to && from != DateTime.MinValue)
                RealtimeBar = from;

            // Repeated events with the same arrived bounds while still downloading carry nothing
            // new.
            if (prevLastBar == info.LastBarTime && prevFirstBar == info.FirstBarTime && mySeries.StatusCode == StatusCode.Downloading)
                return;

            prevLastBar = info.LastBarTime;
            prevFirstBar = info.FirstBarTime;
            
            // With no bars, a non-virtual exhausted series is finished as empty, while a virtual
            // series waits until the series is exhausted.
            if (info.LastBarTime == DateTime.MinValue)
            {
                if (!IsVirtual && info.IsExhausted)
                {
                    fireDataReady();
                    return;
                }
                if (IsVirtual && !info.IsExhausted)
                    return;
            }

            // all its gonna do after this is realtime updates, so that already happened for the most part
            if (StatusCode == StatusCode.Ok && FirstBar != DateTime.MinValue && LastBar != DateTime.MinValue && from == to && info.LastBarTime == LastBarArrived)
            {
                // The single-bar update left the last arrived bar where it was, so the window only
                // needs announcing again.
                if (StatusCode == StatusCode.Ok && FirstBar != DateTime.MinValue && LastBar != DateTime.MinValue)
                {
                    fireDataReady();
                }
                return;
            }

            if (myDataReady && from == to)
                Log.Debug(this, "Realtime update with new lasttime: " + info.LastBarTime);

            LastBarArrived = info.LastBarTime;
            FirstBarArrived = info.FirstBarTime;
            int count = 0;

            // Before the first notification LastBar is cleared, so iterateDataBackward can set it
            // from the first counted bar at or before the end.
            if (!myDataReady)
                LastBar = Value.UndefinedDateTime;

            // All the data lies before the start, and neither the start bar nor the end bar
            // contains the last arrived bar, so the window has no real bars.
            if (RequestedStartTime != DateTime.MaxValue && RequestedStartTime > info.LastBarTime)
            {
                if (!Aggregation.IsInsideBar(info.LastBarTime, RequestedStartTime))
                {
                    if (!Aggregation.IsInsideBar(info.LastBarTime, RequestedEndTime))
                    {
                        handleBackwardsNoData();
                        return;
                    }
                }
            }

            // Counting starts at the requested end. For an open real-time end it starts at the
            // last arrived bar, which also becomes LastBar.
            var iterateStartFrom = RequestedEndTime;
            
            if (IsRealTime())
            {
                if (RequestedEndTime == DateTime.MaxValue)
                {
                    iterateStartFrom = LastBarArrived;
                    LastBar = LastBarArrived;
                }
                // A real-time end past the arrived data, or a floating end, leaves LastBar unset
                // so that counting sets it.
                if (RequestedEndTime != DateTime.MaxValue
                    && requestedEndTime > LastBarArrived && !Aggregation.IsInsideBar(LastBarArrived, requestedEndTime))
                {
                    LastBar = Value.UndefinedDateTime;
                }

                if (IsFloating())
                    LastBar = Value.UndefinedDateTime;
            }
            else if (Value.IsUndefined(iterateStartFrom))
            {
                // A historical range without an end starts from the series' last time; when the
                // series has none, it waits for the next event.
                if (Value.IsDefined(mySeries.LastTime))
                    iterateStartFrom = mySeries.LastTime;
                else
                    return;
            }

            // allowAny lets an end far past the data still find the latest permitted bar.
            var iter = GetAdjustedSmallerOrEqualIterator(iterateStartFrom, true);

            if (iter.Time == DateTime.MinValue)
            {
                handleBackwardsNoData();
                return;
            }

            var adjustedTime = iter.Time;

            var virtualStartFrom = RequestedEndTime;

            // An open end fills virtual bars up to getNow.
            if (virtualStartFrom == DateTime.MaxValue)
                virtualStartFrom = getNow();

            bool fillBack = false;

            // Virtual filling applies only when the end lies beyond the last arrived bar's period.
            // If that fill sets FirstBar on an Ok series, the window was filled virtually and is
            // done.
            if (IsVirtual && virtualStartFrom > info.LastBarTime && !Aggregation.IsInsideBar(info.LastBarTime, virtualStartFrom))
            {
                fillBack = true;
                count = 0;
                iterateVirtualBackward(virtualStartFrom, ref adjustedTime, ref count);
                if (FirstBar != DateTime.MinValue && mySeries.StatusCode == StatusCode.Ok)
                {
                    BarCount = count;
                    fireDataReady();
                    return;
                }
            }
            // Example: three virtual slots whose last one is the first real bar leave count at 2,
            // and real counting then adds that bar back.
            if (count > 0 && iter.Time == adjustedTime)
                count--; // duplicate here, so we need to make a little adjustment

            var prevCount = count;

            // Counts real bars back; the returned time is the earliest counted bar.
            adjustedTime = iterateDataBackward(iter, ref count);
            
            BarCountArrived = count - prevCount;
            FirstBarArrived = adjustedTime;

            // The window is complete when the count is reached or, without a count, when the first
            // bar reached is at or before the truncated start. FirstBar is published only on an Ok
            // series.
            if (IsBarCountValid() && count >= RequestedBarCount || !IsBarCountValid() && iter.Time != DateTime.MinValue && iter.Time <= Aggregation.TruncateDateTime(RequestedStartTime, WeeklyBarDay))
            {
                if (mySeries.StatusCode == StatusCode.Ok)
                {
                    FirstBar = FirstBarArrived;
                    fireDataReady();
                    return;
                }
            }

            // The data ran out at the head while more history exists. Manual mode reports this
            // through BarsArrived, and automatic mode steps the iterator back past the head, which
            // the log treats as asking for more bars.
            if (!mySeries.GetDataInfo().IsExhausted && iter.IsAtHead()) // insufficient amount of bars downloaded
            {
                if (ManualMode)
                {
                    if (mySeries.StatusCode == StatusCode.Ok)
                        fireBarsArrived();
                }
                else
                {
                    Log.Info("Requesting more bars");
                    if (!mySeries.GetDataInfo().IsExhausted) 
                        iter.Decrement();
                }
            }

            // An announced window is only refined for weather forecasts; everything else stops
            // here.
            if (myDataReady && !IsWeatherForecast)
                return;

            // An exhausted series can give no more, so the window is finalised with whatever was
            // found.
            if (mySeries.GetDataInfo().IsExhausted)
            {
                // With no counted bar, the last permitted slot at or before the end stands as a
                // one-bar window.
                if (adjustedTime == DateTime.MinValue) // no data
                {
                    adjustedTime = ApplyFilters(mySeries.GetSmallerOrEqualTimeIterator(RequestedEndTime).Time, -1); // last possible time in the TimeSeries
                    LastBar = adjustedTime;
                    count = 1;
                }
                
                FirstBar = adjustedTime; // will be overwritten back later if we're not a scroll-back series

                // Only a window with a count or a start gets virtual padding back from the
                // earliest real bar toward its start or count.
                bool canStopScrollingBack = RequestedBarCount == 0 && Value.IsUndefined(RequestedStartTime);

                if (!canStopScrollingBack && IsVirtual)
                {
                    count--; // undo the earlier adjustment because iterateVirtualBackward will do it for us, we only want this call to virtualize between the first and lastbar
                    DateTime ignore = RequestedStartTime;
                    iterateVirtualBackward(adjustedTime, ref ignore, ref count);
                }

                BarCount = count;
                fireBarsArrived();
                fireDataReady();
            }
        }

        private bool IsFloating()
        {
            return timeRange != null && timeRange.IsEndFloating;
        }

        /// <summary>
        /// Finishes a window with no real bars, and only once the series is Ok. Virtual mode fills
        /// slots back from the end to the start or count. Otherwise both bounds become MinValue
        /// with zero bars, which checkFirstAndLastBar accepts as an empty result.
        /// </summary>
        private void handleBackwardsNoData()
        {
            if (mySeries.StatusCode == StatusCode.Ok)
            {
                if (IsVirtual)
                {
                    int count = 0;
                    DateTime ignore = RequestedStartTime;
                    iterateVirtualBackward(RequestedEndTime, ref ignore, ref count);
                    BarCount = count;
                    fireDataReady();
                    return;
                }
                FirstBar = DateTime.MinValue;
                LastBar = DateTime.MinValue;
                BarCount = 0;
                fireDataReady();
            }
        }

        /// <summary>
        /// Walks back from iter, counting each bar that filtering leaves in its own period, and
        /// sets LastBar on the first counted bar within the end when it is unset. It stops once the
        /// count is reached or, without a count, the truncated start is reached. An exact hit
        /// becomes FirstBar; an overshoot keeps the previous bar and one fewer. Bounds and BarCount
        /// are written only on an Ok series.
        /// </summary>
        private DateTime iterateDataBackward(TimeSeriesIterator iter, ref int count)
        {
            // keep it to return if up there is some problem
            DateTime adjustedTime = iter.Time;
            while (!iter.IsAtHead())
            {
                if (Value.IsUndefined(iter.Time))
                    break;

                var dtNext = ApplyFilters(iter.Time, -1);
                // A bar counts only when ApplyFilters keeps it in the same truncated period.
                if (Aggregation.TruncateDateTime(dtNext, WeeklyBarDay) == Aggregation.TruncateDateTime(iter.Time, WeeklyBarDay))
                {
                    if (Value.IsUndefined(LastBar) && Value.IsDefined(RequestedEndTime))
                    {
                        if (iter.Time <= RequestedEndTime || Aggregation.IsInsideBar(iter.Time, RequestedEndTime))
                        {
                            if (mySeries.StatusCode == StatusCode.Ok)
                                LastBar = iter.Time;
                        }
                    }
                    count++;
                    if (IsBarCountValid() && count >= RequestedBarCount || (!IsBarCountValid() && iter.Time <= Aggregation.TruncateDateTime(RequestedStartTime, WeeklyBarDay)))
                    {
                        if (IsBarCountValid() && count == RequestedBarCount || (!IsBarCountValid() && (iter.Time == Aggregation.TruncateDateTime(RequestedStartTime, WeeklyBarDay))))
                        {
                            adjustedTime = iter.Time;
                            if (mySeries.StatusCode == StatusCode.Ok)
                            {
                                FirstBar = iter.Time;
                                BarCount = count;
                            }
                        }
                        else if (mySeries.StatusCode == StatusCode.Ok)
                        {
                            FirstBar = adjustedTime;
                            BarCount = count > 0 ? count - 1 : 0;
                        }
                        FirstBarArrived = adjustedTime;
                        if (mySeries.StatusCode != StatusCode.Ok)
                            break;
                        break;
                    }
                    adjustedTime = iter.Time;
                }
                if (ManualMode && iter.IsAtHead()) break; // incremental, manual will check status and ask for more
                // A failed step ends the walk, returning the earliest counted bar.
                if (!iter.Decrement()) break;
            }
            return adjustedTime;
        }

        /// <summary>
        /// Aligns dt with a permitted time that the timeline actually has, stepping back until
        /// ApplyFilters maps the position onto itself. It stops early on MinValue or when the
        /// position is too far back from the original dt.
        /// </summary>
        private void syncIterAndTimeDown(ref DateTime dt, TimeIterator timeIter)
        {
            var orig = dt;
            dt = ApplyFilters(timeIter.Time, -1);
            while (dt != timeIter.Time && !isAdjustedDateTooFarBack(dt, orig) && dt != DateTime.MinValue)
            {
                while (timeIter.Time > dt && !Aggregation.IsInsideBar(timeIter.Time, dt))
                    timeIter.Decrement();
                dt = ApplyFilters(timeIter.Time, -1);
            }
        }

        /// <summary>
        /// Counts timeline slots back from startFrom, whether or not a real bar exists there, until
        /// the count or the start is reached or iterateTo is passed; MinValue or MaxValue in
        /// iterateTo means no limit. It sets LastBar on the first slot if that is unset, and
        /// FirstBar on the slot that meets the count or reaches the start.
        /// </summary>
        private void iterateVirtualBackward(DateTime startFrom, ref DateTime iterateTo, ref int count)
        {
            // When enough bars are already counted, only the count is published.
            if (IsBarCountValid() && count >= RequestedBarCount)
            {
                BarCount = count;
                return;
            }

            // An open start begins at the last arrived bar, or at UTC now when no data has
            // arrived.
            if (startFrom == DateTime.MaxValue)
            {
                if (LastBarArrived != DateTime.MinValue)
                    startFrom = LastBarArrived;
                else
                    startFrom = DateTime.UtcNow;
            }

            var adjustedTime = startFrom;

            var iter = mySeries.GetSmallerOrEqualTimeIterator(adjustedTime);
            var timeIter = mySeries.GetSmallerOrEqualTimeIterator(iter.Time);

            if (Aggregation.AggregationType == AggregationType.Weekly || Aggregation.AggregationType == AggregationType.WeeklyAverage)
            {
                if (!Aggregation.IsInsideBar(iter.Time, adjustedTime))
                    iter.Increment(); // step back to nearest, weekly is not inside time (from data provider)
            }

            syncIterAndTimeDown(ref adjustedTime, iter);

            DateTime lastAdjustedTime = DateTime.MinValue;

            // Slots are counted while the count is short or the start is not yet passed, and while
            // iterateTo has not been passed.
            while (((IsBarCountValid() && count < RequestedBarCount) ||
                    (!IsBarCountValid() && (adjustedTime > RequestedStartTime || Aggregation.IsInsideBar(adjustedTime, RequestedStartTime)))) &&
                   (iterateTo == DateTime.MinValue || iterateTo == DateTime.MaxValue || (adjustedTime > iterateTo) || Aggregation.IsInsideBar(adjustedTime, iterateTo)))
            {
                count++;

                if (LastBar == DateTime.MinValue)
                    LastBar = adjustedTime;

                lastAdjustedTime = adjustedTime;

                if ((IsBarCountValid() && count == RequestedBarCount) ||
                    (!IsBarCountValid() && (adjustedTime <= RequestedStartTime || Aggregation.IsInsideBar(adjustedTime, RequestedStartTime))))
                    FirstBar = adjustedTime;

                iter.Decrement();
                // Reaching the start of the timeline ends the count, even when it is still short.
                if (iter.Time == DateTime.MinValue)
                    break;
                syncIterAndTimeDown(ref adjustedTime, iter);
            }
            // When the loop ended before FirstBar was set, the last counted slot becomes FirstBar
            // if it met the count or reached or passed the start.
            if (FirstBar == DateTime.MinValue)
            {
                if ((IsBarCountValid() && count == RequestedBarCount) ||
                    (!IsBarCountValid() && (lastAdjustedTime <= RequestedStartTime || Aggregation.IsInsideBar(lastAdjustedTime, RequestedStartTime) || (adjustedTime < RequestedStartTime && !Aggregation.IsInsideBar(adjustedTime, RequestedStartTime)))))
                    FirstBar = lastAdjustedTime;
            }
        }

        private void countDownFromData(DateTime lastGoodTime, int count)
        {
            if (lastGoodTime != DateTime.MinValue)
            {
                var timeIter = mySeries.GetSmallerOrEqualTimeIterator(lastGoodTime);
                
                // counting down
                while ((IsBarCountValid() && count < RequestedBarCount) ||
                    (!IsBarCountValid() && lastGoodTime > RequestedStartTime && !Aggregation.IsInsideBar(lastGoodTime, RequestedStartTime)))
                {
                    timeIter.Decrement();
                    if (timeIter.Time >= RequestedStartTime || Aggregation.IsInsideBar(timeIter.Time, RequestedStartTime))
                    {
                        lastGoodTime = timeIter.Time;
                        count++;
                    }
                    else
                        break;
                }
            }
            FirstBar = lastGoodTime;
            BarCount = count;
        }

        /// <summary>
        /// Returns the timeline position at or before time. A lookup that lands later than time is
        /// stepped back, so the result is never later than the requested time.
        /// </summary>
        public TimeIterator GetTimeIterator(DateTime time)
        {
            var timeIter = mySeries.GetSmallerOrEqualTimeIterator(time);
            while (timeIter.Time > time)
                timeIter.Decrement(); // get off of dailies
            return timeIter;
        }

        /// <summary>
        /// Window iterator starting at LastBar and stepped back index times. It is empty when there
        /// is no series or after an error.
        /// </summary>
        public TimeSeriesIterator GetIterAt(int index)
        {
            if (mySeries == null || StatusCode == StatusCode.Error)
                return new EmptyTimeSeriesIterator();
            var iter = new RangedTimeSeriesIterator(this, LastBar);
            for (int i = 0; i < index; i++)
                iter.Decrement();
            return iter;
        }

        /// <summary>
        /// Raw series iterator at or before index, with weekly times adjusted as in
        /// GetCurrentBarIterator and without the window's filters.
        /// </summary>
        public TimeSeriesIterator GetIterAt(DateTime index)
        {
            return GetCurrentBarIterator(index);
        }

        private DateTime adjustDateToWeekly(DateTime index)
        {
            if (index.DayOfWeek == DayOfWeek.Friday)
                return index.Date;
            return DateTimeUtils.NextDoW(index, DayOfWeek.Friday);
        }

        /// <summary>
        /// Ready once the ergonomic name is no longer downloading and either the window has been
        /// announced or an error occurred. Manual-mode callers poll this between RequestNextChunk
        /// calls.
        /// </summary>
        public bool IsDataReady()
        {
            return ((myErgonomicName == null || myErgonomicName.StatusCode != StatusCode.Downloading) &&
                   (myDataReady || StatusCode == StatusCode.Error));
        }

        /// <summary>
        /// Manual-mode step. The first call starts the request. Later calls walk an iterator back
        /// past the earliest loaded bar and one step more, the same kind of step
        /// HandleBackwardsBarsChanged logs as requesting more bars. It returns false only when the
        /// series has been released.
        /// </summary>
        internal bool RequestNextChunk()
        {
            if (handler == null)
            {
                requestData();
                return true;
            }
            if (mySeries == null)
                return false;

            Log.State(this, "RequestNextChunk");

            TimeSeriesDataInfo info = mySeries.GetDataInfo();
            
            // With no loaded data, the walk starts from UTC now.
            var firstTime = info.FirstBarTime == DateTime.MinValue ? DateTime.UtcNow : info.FirstBarTime;
            
            Log.Info("Requesting more data at " + firstTime + ", status is " + mySeries.StatusCode);
            var iter = GetCurrentBarIterator(firstTime);
            
            while (iter.Decrement())
            {
            }
            iter.Decrement();

            // An exhausted series gets a posted status change, so the window is finalised with
            // what is loaded.
            if (mySeries.GetDataInfo().IsExhausted)
            {
                MessageQueuePoster.Post(new StatusChanged(series_StatusChangedEvent), mySeries);
            }

            return true;
        }

        /// <summary>
        /// Window-aware iterator at barTime, unlike GetIterAt(DateTime), which returns the raw
        /// series iterator.
        /// </summary>
        public TimeSeriesIterator GetSmallerOrEqualIterator(DateTime barTime)
        {
            var iter = new RangedTimeSeriesIterator(this, barTime);
            return iter;
        }

        /// <summary>
        /// State members for logging, with StatusCode moved to the front and StatusDescription left
        /// out. Single throws when either member is missing or appears more than once.
        /// </summary>
        public List<LoggableMemberWithFormat> GetStateMembers()
        {
            var states = LoggableObjectHelpers.GetLoggableMembers(typeof (RangedTimeSeriesAdapter)).Where(lm => lm.LoggableType == LoggableMemberType.State).ToList();
            var statusCodeMember = states.Single(lm => lm.MemberInfo.Name == "StatusCode");
            var statusDescription = states.Single(lm => lm.MemberInfo.Name == "StatusDescription");
            states.Remove(statusCodeMember);
            states.Remove(statusDescription);
            states.Insert(0, statusCodeMember);
            return states;
        }

        public List<LoggableMemberWithFormat> GetInvariantMembers()
        {
            return LoggableObjectHelpers.GetLoggableMembers(typeof(RangedTimeSeriesAdapter)).Where(lm => lm.LoggableType == LoggableMemberType.Invariant).ToList();
        }

        /// <summary>
        /// True when value is earlier than the first arrived bar and lies outside that bar.
        /// </summary>
        internal bool IsBeforeArrived(DateTime value)
        {
            // this is best described as checking that it is not IN the bar, but BEFORE it since the time is always at the start of the bar
            if (value < FirstBarArrived)
            {
                if (!Aggregation.IsInsideBar(FirstBarArrived, value))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True when value is later than the last arrived bar and lies outside that bar.
        /// </summary>
        internal bool IsAfterArrived(DateTime value)
        {
            if (value > LastBarArrived)
            {
                if (!Aggregation.IsInsideBar(LastBarArrived, value))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// When set, Fields asks the unit-of-measure series with an empty currency instead of the
        /// symbol's output currency.
        /// </summary>
        public bool SetFieldsAll { get; set; }

        /// <summary>
        /// Strategy for obtaining the series and reacting to its bar changes. requestData picks one
        /// per request, and series events reach it through series_BarsInRangeChanged.
        /// </summary>
        private interface AdapterTimeSeriesHandler
        {
            void HandleBarsChanged(RangedTimeSeriesAdapter rts, TimeSeries series, DateTime from, DateTime to);
            void RequestData(RangedTimeSeriesAdapter rts, ref TimeSeries series);
            void HandleTimelineChanged(RangedTimeSeriesAdapter rts, TimeSeries series, DateTime from, DateTime to);
        }

        /// <summary>
        /// Asks for the live series with no history bounds, and resolves the window through the
        /// backward path.
        /// </summary>
        private class RealTimeHandler : AdapterTimeSeriesHandler
        {
            public void HandleBarsChanged(RangedTimeSeriesAdapter rts, TimeSeries series, DateTime from, DateTime to)
            {
                rts.HandleBackwardsBarsChanged(from, to);
            }

            public void RequestData(RangedTimeSeriesAdapter rts, ref TimeSeries series)
            {
                Log.Info(rts, "Asking for realtime data");
                series = rts.facet.GetTimeSeriesFor(new SymbolName(rts.SymbolName),
                        new SimpleTimeSeriesProperties(rts.TimeRefType, rts.Aggregation, rts.IntradayTimeOfDayRange.ToStringUTC(), rts.FillString));
            }

            public void HandleTimelineChanged(RangedTimeSeriesAdapter rts, TimeSeries series, DateTime from, DateTime to)
            {
                rts.HandleTimelineChanged(from, to);
            }
        }

        /// <summary>
        /// Chooses between the live series and a bounded history request, depending on how recent
        /// EndTimeToRequest is, and resolves the window through the backward path.
        /// </summary>
        private class SimpleHandler : AdapterTimeSeriesHandler
        {
            public void HandleBarsChanged(RangedTimeSeriesAdapter rts, TimeSeries series, DateTime from, DateTime to)
            {
                rts.HandleBackwardsBarsChanged(from, to);
            }

            public void HandleTimelineChanged(RangedTimeSeriesAdapter rts, TimeSeries series, DateTime from, DateTime to)
            {
                rts.HandleTimelineChanged(from, to);
            }

            public void RequestData(RangedTimeSeriesAdapter rts, ref TimeSeries series)
            {
                bool useRealTime = ShouldUseRealtimeForIntradayOrLess(rts.Aggregation, rts.EndTimeToRequest);

                // A period asks for history between the padded start and end with no count. The
                // exception is a recent end with an undefined start, which takes the live series.
                if (rts.rangeType == TimeRangeType.Period)
                {
                    Log.Info(rts, string.Format("Asking for {0}, {1}, {2}, realtime is {3}", rts.StartTimeToRequest, rts.EndTimeToRequest, 0, useRealTime));

                    series = useRealTime && rts.StartTimeToRequest == DateTime.MinValue
                                 ? rts.facet.GetTimeSeriesFor(new SymbolName(rts.SymbolName),
                                                              new SimpleTimeSeriesProperties(rts.TimeRefType,
                                                                                             rts.Aggregation,
                                                                                             rts.IntradayTimeOfDayRange
                                                                                                ?.ToStringUTC(),
                                                                                             rts.FillString))
                                 : rts.facet.GetHistoryTimeSeriesFor(new SymbolName(rts.SymbolName),
                                                                     new SimpleTimeSeriesProperties(rts.TimeRefType,
                                                                                                    rts.Aggregation,
                                                                                                    rts.IntradayTimeOfDayRange
                                                                                                       ?.ToStringUTC(),
                                                                                                    rts.FillString),
                                                                     rts.StartTimeToRequest, rts.EndTimeToRequest, 0);
                }
                else
                {
                    // Count-based ranges ask for BarCountToRequest bars back from the padded end,
                    // or take the live series when the end is recent.
                    Log.Info(rts, string.Format("Asking for {0}, {1}, {2}, realtime is {3}", DateTime.MinValue, rts.EndTimeToRequest, rts.BarCountToRequest, useRealTime));

                    series = !useRealTime
                                 ? rts.facet.GetHistoryTimeSeriesFor(new SymbolName(rts.SymbolName),
                                                                     new SimpleTimeSeriesProperties(rts.TimeRefType,
                                                                                                    rts.Aggregation,
                                                                                                    rts.IntradayTimeOfDayRange
                                                                                                       ?.ToStringUTC(),
                                                                                                    rts.FillString),
                                                                     DateTime.MinValue, rts.EndTimeToRequest,
                                                                     rts.BarCountToRequest)
                                 : rts.facet.GetTimeSeriesFor(new SymbolName(rts.SymbolName),
                                                              new SimpleTimeSeriesProperties(rts.TimeRefType,
                                                                                             rts.Aggregation,
                                                                                             rts.IntradayTimeOfDayRange
                                                                                                ?.ToStringUTC(),
                                                                                             rts.FillString));
                }
            }
        }

        /// <summary>
        /// Serves start-forward ranges. It requests a span of timeline slots from the start, counts
        /// up with countUpFromStart, and re-requests a wider span until the count is met or the
        /// span reaches the present. Its fields keep the span size and the last span's bounds
        /// between events.
        /// </summary>
        private class ForwardHandler : AdapterTimeSeriesHandler
        {
            /// <summary>
            /// Set when the last requested span ends after UTC now, so widening the span further
            /// cannot add bars.
            /// </summary>
            bool startAtNow;
            /// <summary>
            /// Span length in timeline slots from the requested start; it grows by
            /// AdditionalChunkSize of BarCountToRequest on each retry.
            /// </summary>
            int requestAmount;
            DateTime currentRequestEnd;
            DateTime currentRequestStart;
            
            public void HandleBarsChanged(RangedTimeSeriesAdapter rts, TimeSeries series, DateTime from, DateTime to)
            {
                // Counting starts only on an Ok series, because countUpFromStart reads the loaded
                // timeline.
                if (series.StatusCode != StatusCode.Ok)
                    return;

                if (from == to && from != DateTime.MinValue)
                    rts.RealtimeBar = from;

                TimeSeriesDataInfo info = rts.Series.GetDataInfo();

                // The loaded data starts after the requested start and more is available. Manual
                // mode reports this through BarsArrived, automatic mode steps the iterator twice
                // back from the first loaded bar, and the event ends here.
                if (info.FirstBarTime > rts.RequestedStartTime && !rts.Aggregation.IsInsideBar(info.FirstBarTime, rts.RequestedStartTime) && !info.IsExhausted)
                {
                    if (rts.ManualMode)
                    {
                        if (rts.mySeries.StatusCode == StatusCode.Ok)
                        {
                            rts.fireBarsArrived();
                            return;
                        }
                    }
                    else
                    {
                        var iter = rts.GetCurrentBarIterator(rts.Series.GetDataInfo().FirstBarTime);
                        iter.Decrement();
                        iter.Decrement();
                    }
                    return;
                }

                // Same duplicate guard as the backward path, sharing prevFirstBar and prevLastBar
                // on the adapter.
                if (rts.prevLastBar == info.LastBarTime && rts.prevFirstBar == info.FirstBarTime && rts.mySeries.StatusCode == StatusCode.Downloading)
                    return;

                rts.prevLastBar = info.LastBarTime;
                rts.prevFirstBar = info.FirstBarTime;
                
                // A single-bar update that leaves the last arrived bar unchanged only renotifies.
                if (rts.StatusCode == StatusCode.Ok && rts.FirstBar != DateTime.MinValue && rts.LastBar != DateTime.MinValue && from == to && info.LastBarTime == rts.LastBarArrived)
                {
                    rts.fireDataReady();
                    return;
                }

                rts.LastBarArrived = info.LastBarTime;
                rts.FirstBarArrived = info.FirstBarTime;

                var countFrom = info.FirstBarTime;

                DateTime lastGood;
                int count;
                bool exhausted = rts.countUpFromStart(countFrom, out lastGood, out count);

                // When real bars met the count, or the span already reaches now, the window is
                // published. When trailing virtual bars made up the count, a span that ends in the
                // past is still widened to look for real bars.
                if (count >= rts.RequestedBarCount)
                {
                    if (exhausted || startAtNow)
                    {
                        rts.LastBar = lastGood;
                        rts.BarCount = count;
                        rts.fireDataReady();
                        return;
                    }
                }

                if (!startAtNow)
                {
                    Log.Info(rts, string.Format("Received all ({0}) bars in this iteration, but not enough, restarting the process", count));
                    // Example: 50 requested bars start with a span of 108 slots, and each retry
                    // adds 27, giving 135 and then 162.
                    requestAmount += (int) (rts.BarCountToRequest*AdditionalChunkSize);
                    internalRequestData(rts);
                }
                else
                {
                    rts.LastBar = lastGood;
                    rts.BarCount = count;
                    rts.fireDataReady();
                }
            }

            public void HandleTimelineChanged(RangedTimeSeriesAdapter rts, TimeSeries series, DateTime from, DateTime to)
            {
                rts.HandleTimelineChanged(from, to);
            }

            public void RequestData(RangedTimeSeriesAdapter rts, ref TimeSeries series)
            {
                // The first span is twice BarCountToRequest, so a count of 50 gives 54 times 2,
                // which is 108 slots.
                requestAmount = rts.BarCountToRequest*2;
                internalRequestData(rts);
            }

            /// <summary>
            /// Measures the span on an empty series' timeline with the same properties by stepping
            /// requestAmount slots forward from the start. It then drops the old series and asks
            /// for history from the padded start to the span end, or for the live series when that
            /// end is recent.
            /// </summary>
            private void internalRequestData(RangedTimeSeriesAdapter rts)
            {
                var sn = new EmptyTimeSeries(rts.facet as Kit, new SimpleTimeSeriesProperties(rts.TimeRefType, rts.Aggregation, rts.IntradayTimeOfDayRange?.ToStringUTC(), rts.FillString));
                
                var timeIter = sn.GetSmallerOrEqualTimeIterator(rts.RequestedStartTime);
                for (int i = 0; i < requestAmount; i++)
                    timeIter.Increment();
                
                // The temporary empty series is released as soon as the span end has been read
                // from it.
                sn.DecrementRefCount();

                // When a series was already held, this is a re-request and its handlers are
                // attached below; on the first request, createSeries attaches them after
                // RequestData returns.
                bool existing = rts.mySeries == null;

                rts.releaseSeries();
                startAtNow = false;
                currentRequestEnd = timeIter.Time;
                currentRequestStart = rts.StartTimeToRequest;
                // A span ending after now is the last widening, so the next count publishes
                // whatever it finds.
                if (currentRequestEnd > DateTime.UtcNow)
                {
                    startAtNow = true;
                }

                bool useRealTime = ShouldUseRealtimeForIntradayOrLess(rts.Aggregation, currentRequestEnd);

                Log.Info(rts, string.Format("Asking for {0} to {1}, realtime is {2}", currentRequestStart, currentRequestEnd, useRealTime));

                rts.mySeries = useRealTime ? 
                                    rts.facet.GetTimeSeriesFor(new SymbolName(rts.SymbolName), new SimpleTimeSeriesProperties(rts.TimeRefType, rts.Aggregation, rts.IntradayTimeOfDayRange?.ToStringUTC(), rts.FillString))
                                            : 
                                    rts.facet.GetHistoryTimeSeriesFor(new SymbolName(rts.SymbolName), new SimpleTimeSeriesProperties(rts.TimeRefType, rts.Aggregation, rts.IntradayTimeOfDayRange?.ToStringUTC(), rts.FillString), 
                                                        currentRequestStart, currentRequestEnd, 0);

                if (!existing)
                    rts.setSeriesEventHandlers();
            }

        }
    }
}
