/*
 * Exposes one bar of a kit time series as a record: the bar that lies a fixed number of bars (the
 * index) before the newest one, with its open, high, low, close, last, settlement, volume, open
 * interest, bar time and date. The constructor works out a unit scale rate when the symbol carries
 * units and checks any intraday time range. It then builds the series properties, using a
 * transient time template when a range is given, gets the series from the kit and subscribes to
 * its status, last-time and bars-in-range events. Each handler walks back the index bars and
 * passes the iterator to CheckAndFireFieldsChangedIfNeeded, which copies values into myValues,
 * sets the status to Ok and raises FieldsChangedEvent with the fields that changed. ReadField
 * serves myValues according to the current status, and the unit-aware overload scales the values
 * it returns. dispose unhooks and releases the series and then notifies the factory with the
 * record's key.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using DalleZo.Utility;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.ProxyKitSupport;
using DalleZo.Avalanche.Forex;
using System.Linq;

namespace DalleZo.Avalanche.HistoricRecord
{
    /// <summary>
    /// Reference-counted status source that starts in Downloading and reaches Ok only when a bar is
    /// copied in or an empty-bar event fires. It may also take the series' error status, or Error
    /// when the constructor rejects the time range.
    /// </summary>
    public class HistoricIndexedRTDRecord : RefCountedStatusSource, Record
    {
        /**************************************************
         * PRIVATE MEMBERS
         *************************************************/
        protected Kit myKit;
        protected SymbolName mySymbol;
        protected Aggregation myAggregation;
        protected int myIntradayMinutes;
        protected TimeOfDayRange myIntradayTimeRange;
        protected String myKey;
        protected EFillOption myFillOption;
        protected DayOfWeekMask myDowMask;
        /// <summary>
        /// Number of bars back from the newest bar; 0 means the newest bar itself. The constructor
        /// checks that it is not negative.
        /// </summary>
        protected int myIndex;
        protected TimeSeries myTimeSeries;
        /// <summary>
        /// Time of the newest bar seen so far. OnBarsInRangeChanged uses it to tell a newly
        /// appended bar from a correction to existing bars.
        /// </summary>
        protected DateTime myLastKnownLastBarTime;
        /// <summary>
        /// Only set when the symbol has units but no cast unit; it may still be downloading when
        /// the constructor returns.
        /// </summary>
        private UnitScaleRates myUnitScaleFactors;
        private KitSymbolNameParser myKitSymbolParser;
        /// <summary>
        /// Symbol-wide scale rate used by the unit-aware ReadField. It stays null until it is
        /// resolved, either directly from a cast unit or later in usc_StatusChangedEvent.
        /// </summary>
        private IUnitRate myScaleRate;
        /// <summary>
        /// Root from the segmented symbol, passed to every scale-rate lookup; it is null when the
        /// symbol has no units.
        /// </summary>
        private string myRoot;

        /// <summary>
        /// Latest value for each record field. The boxed type varies by field and source (double,
        /// long, int, Price or the undefined value for a type), which is why the readers test the
        /// type before they unbox.
        /// </summary>
        protected Dictionary<RecordField, object> myValues = new Dictionary<RecordField, object>();
        /// <summary>
        /// Stays undefined until a bar is copied in, so BAR_TIME and DATE report undefined until
        /// then.
        /// </summary>
        protected DateTime myBarTime = Value.UndefinedDateTime;
        /// <summary>
        /// Cache of scale rates for fields that carry their own unit code, filled on first read; a
        /// null rate is cached too.
        /// </summary>
        private Dictionary<RecordField, IUnitRate> myFieldScaleRates = new Dictionary<RecordField, IUnitRate>();

        /**************************************************
         * PUBLIC CONSTRUCTORS
         *************************************************/
        public HistoricIndexedRTDRecord(Kit kit, SymbolName symbol, EFillOption fillOpt,
                DayOfWeekMask dowMask, Aggregation aggregation, TimeOfDayRange intradayTimeRange,
                int index, String key) :
            base(StatusCode.Downloading,new SimpleStatusDescription("Downloading"))
        {
            myKit = kit;
            mySymbol = symbol;
            myFillOption = fillOpt;
            myDowMask = dowMask;
            myIndex = index;
            myAggregation = aggregation;
            myIntradayTimeRange = intradayTimeRange;
            myKey = key;

            // The parsed symbol drives every unit decision: hasUnits, hasCastUnit and
            // hasPostfixUnit, and the out unit used by the conversions.
            myKitSymbolParser = KitSymbolNameParser.Parse(symbol.Value);

            // Without units, no scale rate is resolved and myScaleRate stays null.
            if (myKitSymbolParser.hasUnits)
            {
                // Only the root of the segmented symbol is kept; it scopes the scale-rate lookups.
                var unifiedSymbol = new ESignalSymbolNameSegmenter(myKitSymbolParser.Symbol, false);
                myRoot = unifiedSymbol.Root;
                var syms = new List<string>();
                syms.Add(myKitSymbolParser.Symbol);
                 // With a cast unit the rate is resolved at once from the cast unit to the out
                 // unit. Otherwise it comes from UnitScaleRates, which may still be downloading.
                 if (myKitSymbolParser.hasCastUnit)
                {
                    // The kit must implement ForexAndUnitConversionFacet, or this cast throws
                    // InvalidCastException.
                    ForexAndUnitConversionFacet conversionFacet = (ForexAndUnitConversionFacet)myKit;
                    IUnitManager unitManager = conversionFacet.GetUnitConversion();
                    myScaleRate = unitManager.GetScaleRate(myKitSymbolParser.castUnit, myKitSymbolParser.uniqueOutUnit, false, myRoot);
                }
                else
                {
                    
                    // The list holds only the parsed symbol, so the returned rates cover just this
                    // one symbol.
                    myUnitScaleFactors = UnitScaleRates.GetUnitScaleRate(kit, syms);

                    // While the rates download, the handler is subscribed and picks the rate once
                    // the status leaves Downloading.
                    if (myUnitScaleFactors.StatusCode == StatusCode.Downloading)
                    {
                        myUnitScaleFactors.StatusChangedEvent += usc_StatusChangedEvent;
                    }
                    else
                    {
                        // Rates that are already available are applied at once through the same
                        // handler.
                        usc_StatusChangedEvent(myUnitScaleFactors);
                    }
                }
            }

            // A time range is only valid with an intraday aggregation. Either failure sets Error
            // and returns before any series is requested, so myTimeSeries stays null.
            if (myIntradayTimeRange != null)
            {
                if ( false == myAggregation.IsIntraday)
                {
                    SetStatus(StatusCode.Error, new SimpleStatusDescription("Invalid parameter: Time range in aggregation other than Intraday"));
                    return;
                }
                if (false == myIntradayTimeRange.IsValid)
                {
                    SetStatus(StatusCode.Error, new SimpleStatusDescription("Invalid parameter: Time range"));
                    return;
                }
            }

            // Rejects a negative index; every later walk-back loop depends on it being zero or
            // more.
            CommonUtility.Param.Check(myIndex >= 0);

            TimeSeriesProperties tp;
            if (myIntradayTimeRange != null)
            {
                // Register the aggregation if it's not already available 
                // If its already available then the it is just added as a reference and same template would be used 
                String strIntradayTimeRange = myIntradayTimeRange.AsString;
                //Transient time template details.
                Int32 intradayMinutes = myAggregation.IntradayMinutes;
                // UTC offset of the local time zone in minutes
                Double utcOffset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes;
                // A UTC time range is shifted by the local offset.
                Int32 tmeFromTotalMinutes = myIntradayTimeRange.From.TotalMinutes + (myIntradayTimeRange.IsUTC ? (Int32)utcOffset : 0);
                // Same shift for the end of the range. For example, with IsUTC set and a local
                // offset of +60, a To of 16:00 (960 minutes) becomes 1020. The offset is the one
                // in force at DateTime.Now, so daylight saving at construction time is included.
                Int32 tmeToTotalMinutes = myIntradayTimeRange.To.TotalMinutes + (myIntradayTimeRange.IsUTC ? (Int32)utcOffset : 0); 
                
                TimeTemplateEntry tteTransient = new TimeTemplateEntry(intradayMinutes, 1, false, tmeFromTotalMinutes, tmeToTotalMinutes, false, EAutoSessions.EASNone);
                String strTimeTemplate = TimeTemplatesManager.Instance.AddTransientTimeTemplate(tteTransient);
                // The properties refer to the template by the name string that
                // AddTransientTimeTemplate returned.
                tp = new SimpleTimeSeriesProperties(aggregation, strTimeTemplate);
            }
            else
            {
                tp = new SimpleTimeSeriesProperties(aggregation);//aggregation - like DAILY
            }
            // The kit must implement TimeSeriesFacet. If it returns null, no handler is attached
            // and the record stays in Downloading.
            myTimeSeries = ((TimeSeriesFacet)myKit).GetTimeSeriesFor(mySymbol,tp);
            
            if (myTimeSeries != null)
            {
                myTimeSeries.StatusChangedEvent += OnTimeSeriesStatusChanged;
                myTimeSeries.LastTimeChanged += OnLastTimeChanged;
                myTimeSeries.BarsInRangeChanged += OnBarsInRangeChanged;
                myTimeSeries.GetSmallerOrEqualIterator(DateTime.Now);
                // A series that is already past Downloading gets its current status handled
                // through a queued call to the same handler, with the series as the source.
                if (myTimeSeries.StatusCode != StatusCode.Downloading)
                    MessageQueuePoster.Post(
                        new StatusChanged(OnTimeSeriesStatusChanged), myTimeSeries);
            }
        }
        /// <summary>
        /// Unwraps any chain of proxies to reach the underlying series. A record without a series
        /// counts as dynamic, and a non-dynamic-fields series counts as not dynamic.
        /// </summary>
        bool IsDynamicSeries()
        {
            TimeSeries ts = myTimeSeries;
            if (ts == null)
                return true;
            while (ts is ProxyTimeSeries)
                ts = ((ProxyTimeSeries)ts).BaseObject;
            return ts is DynamicFieldsTimeSeries && ((DynamicFieldsTimeSeries)ts).IsDynamic;
        }
        /// <summary>
        /// Returns true only when the field was newly added to a dynamic series' request. It
        /// returns false without a series, for a non-dynamic series, or when the field is already
        /// requested.
        /// </summary>
        public bool RequestField(String fieldName)
        {
            if (myTimeSeries == null)
                return false;

            if (IsDynamicSeries())
            {
                if (!IsFieldRequested(fieldName))
                {
                    AddRequestedField(fieldName);
                    return true;
                }

            }
            return false;
        }
        /// <summary>
        /// The for loop has an empty body; it only walks through the proxies to the base series
        /// before adding the field.
        /// </summary>
        private void AddRequestedField(String fieldName)
        {
            TimeSeries ts;
            for (ts = myTimeSeries; ts is ProxyTimeSeries; ts = ((ProxyTimeSeries)ts).BaseObject) ;
            if (ts is DynamicFieldsTimeSeries)
            {
                ((DynamicFieldsTimeSeries)ts).AddFieldToRequest(fieldName);
            }            
        }
        /// <summary>
        /// Any series that is not a DynamicFieldsTimeSeries, including a missing one, reports every
        /// field as requested.
        /// </summary>
        public bool IsFieldRequested(String fieldName)
        {
            TimeSeries ts = myTimeSeries;
            while (ts is ProxyTimeSeries)
                ts = ((ProxyTimeSeries)ts).BaseObject;
            if (ts is DynamicFieldsTimeSeries)
                return ((DynamicFieldsTimeSeries)ts).IsFieldRequested(fieldName);
            return true;
        }         
        /// <summary>
        /// Returns null for a non-dynamic series. CheckAndFireFieldsChangedIfNeeded passes that
        /// null on to TimeSeriesFieldValues.FromIterator.
        /// </summary>
        public List<TimeSeriesField> GetRequestedFields()
        {
            TimeSeries series = myTimeSeries;
            while (series is ProxyTimeSeries)
                series = ((ProxyTimeSeries)series).BaseObject;

            if (series is DynamicFieldsTimeSeries)
            {
                List<TimeSeriesField> requestedFields = new List<TimeSeriesField>();
                return series.Fields.Where(x => ((DynamicFieldsTimeSeries)series).IsFieldRequested(x.Name)).ToList();
            }
            return null;
        }
        /// <summary>
        /// Runs on every status change of the unit scale rates, but acts only once they leave
        /// Downloading. It then takes the rate from the symbol's unit to the out unit under the
        /// root and unsubscribes, so the rate is set once.
        /// </summary>
        private void usc_StatusChangedEvent(StatusSource source)
        {
            if (source.StatusCode != StatusCode.Downloading)
            {
                ForexAndUnitConversionFacet conversionFacet = (ForexAndUnitConversionFacet)myKit;
                IUnitManager unitManager = conversionFacet.GetUnitConversion();

                myScaleRate = myUnitScaleFactors.GetScaleRate(myKitSymbolParser.Symbol, myKitSymbolParser.uniqueOutUnit, myRoot);
                myUnitScaleFactors.StatusChangedEvent -= usc_StatusChangedEvent;
            }
        }

        /// <summary>
        /// Raised from dispose with the series being released, before the handlers are removed and
        /// the reference is dropped.
        /// </summary>
        public event TimeSeriesDisposedDelegate TimeSeriesDisposed;
        /// <summary>
        /// False after dispose, or when the constructor rejected the time range or the kit returned
        /// no series.
        /// </summary>
        public bool IsUsingTimeSeries() { 
            return myTimeSeries != null;
        }
        /**************************************************
         * EVENTS
         *************************************************/
        public event FieldsChangedDelegate FieldsChangedEvent;
        /// <summary>
        /// Returns the shared static array of the ten standard fields; every record returns the
        /// same instance.
        /// </summary>
        public RecordField[] GetFields() {
            return ourFields;
        }
        /// <summary>
        /// The Read*Field helpers return the type's sentinel (MinValue, NaN or an empty string)
        /// unless the status is Ok or Error, or when no value is stored. A stored double is
        /// truncated toward zero, so 12.9 reads as 12.
        /// </summary>
        private int ReadIntField(RecordField field)
        {
            if (StatusCode != StatusCode.Ok && StatusCode != StatusCode.Error)
                return int.MinValue;
            if (myValues.ContainsKey(field))
            {
                var v = myValues[field];
                if (v is double)
                    return (int)(double)v;
                else
                    return (int)v;
            }

            return int.MinValue;
        }
        /// <summary>
        /// Same pattern as the int reader, with long.MinValue as the sentinel.
        /// </summary>
        private long ReadLongField(RecordField field)
        {
            if (StatusCode != StatusCode.Ok && StatusCode != StatusCode.Error)
                return long.MinValue;
            if (myValues.ContainsKey(field))
            {
                var v = myValues[field];
                if (v is double)
                    return (long)(double)v;
                else
                    return (long)v;
            }

            return long.MinValue;
        }
        /// <summary>
        /// NaN when nothing is stored; the stored value must be a boxed double.
        /// </summary>
        private double ReadDoubleField(RecordField field)
        {
            if (StatusCode != StatusCode.Ok && StatusCode != StatusCode.Error)
                return double.NaN;
            if (myValues.ContainsKey(field))
                return
                    (double)myValues[field];
            return double.NaN;
        }
        /// <summary>
        /// Any stored value is returned through ToString; an empty string means nothing is
        /// available.
        /// </summary>
        private string ReadStringField(RecordField field)
        {
            if (StatusCode != StatusCode.Ok && StatusCode != StatusCode.Error)
                return "";
            if (myValues.ContainsKey(field))
                return
                    myValues[field].ToString();
            return "";
        }

        /// <summary>
        /// Scales the raw value to the symbol's out unit. This only happens when the field or the
        /// symbol carries a unit and the field is forex- or unit-convertible; all other fields pass
        /// through unchanged.
        /// </summary>
        public object ReadField(FieldWithUoM field)
        {
            object res = ReadField(field.recordField);

            // In Error status the raw result is the error text. For a convertible field that is
            // not inverse, the text then turns into "N/A" below; for an inverse field it becomes
            // NaN.
            if ((field.hasUnit || myKitSymbolParser.hasPostfixUnit) && (field.recordField.IsForexConvertible() || field.recordField.IsUnitConvertible()))
            {
                // A null raw value, as returned before the status is Ok, stays null rather than
                // "N/A".
                if(res == null)
                    return null;
                // The per-field rate takes precedence, then a rate from the field's own unit code;
                // the symbol-wide rate is used only when the field has no unit code.
                IUnitRate sr = myScaleRate;

                if (myFieldScaleRates.ContainsKey(field.recordField))
                {
                    sr = myFieldScaleRates[field.recordField];

                }
                else if (!string.IsNullOrWhiteSpace(field.recordField.UnitCode))
                {
                    ForexAndUnitConversionFacet conversionFacet = (ForexAndUnitConversionFacet)myKit;
                    IUnitManager unitManager = conversionFacet.GetUnitConversion();
                    sr = unitManager.GetScaleRate(field.recordField.UnitCode, myKitSymbolParser.uniqueOutUnit, false, myRoot);

                    // The result is cached even when null, so a field with an unknown unit keeps
                    // reading "N/A" without a second lookup.
                    myFieldScaleRates[field.recordField] = sr;
                }

                // Without a rate, a convertible field reads "N/A".
                if (sr != null)
                {
                    double val = Double.NaN;

                    // Price and double values convert directly. long and int values convert only
                    // for fields with inverse unit logic, where the MinValue sentinel becomes NaN.
                    if (res is Price)
                    {
                        val = (double)(Price)res;
                    }
                    else if (res is double)
                    {
                        val = (double)res;
                    }
                    else if (StandardRecordFields.IsFieldInverseUoMLogic(field.recordField))
                    {
                        // An inverse field with any other value type keeps val at NaN and converts
                        // that.
                        if (res is long)
                        {
                            val = (long)res;
                            if (val == long.MinValue)
                                val = Double.NaN;
                        }
                        else if (res is int)
                        {
                            val = (int)res;
                            if (val == int.MinValue)
                                val = Double.NaN;
                        }
                    }
                    else
                    {
                        // A non-numeric value for a regular convertible field cannot be scaled, so
                        // it is reported as "N/A".
                        res = "N/A";
                        return res;
                    }

                    double ret;
                    // Inverse fields scale the other way; for example, a rate that doubles a price
                    // would halve a per-unit quantity.
                    if (StandardRecordFields.IsFieldInverseUoMLogic(field.recordField))
                    {
                        ret = sr.ConvertInverse(val);
                    }
                    else
                    {
                        ret = sr.Convert(val);
                    }
                    res = ret;                    
                   
                }
                else
                {
                    res = "N/A";
                }                
            }

            return res;
        }

        /// <summary>
        /// The field must not be null; this is only checked in debug builds.
        /// </summary>
        public object ReadField(RecordField field)
        {
            System.Diagnostics.Debug.Assert(field != null);
            
            // The symbol is returned in every status, even before data arrives or after an error.
            if (field == StandardRecordFields.SYMBOL)
                return mySymbol;
            
            // In Error, every other field returns the status text; any status other than Ok
            // returns null.
            if (StatusCode == StatusCode.Error)
                return StatusDescriptionUtils.SafeGetText(StatusDescription);
            if (StatusCode != StatusCode.Ok)
                return null;
            if (field.FieldType == typeof(long))
                return ReadLongField(field);
            if (field.FieldType == typeof(Int32))
                return ReadIntField(field);
            // A missing price comes back as a Price built from NaN, not as null.
            if (field.FieldType == typeof(Price))
                return new Price(ReadDoubleField(field));
            if (field.FieldType == typeof(double))
                return ReadDoubleField(field);
            else if (field.FieldType == typeof(string))
                return ReadStringField(field);
            else if (field == StandardRecordFields.BAR_TIME)
            {
                // BAR_TIME and DATE are reached only when their FieldType matches none of the
                // types tested above. An undefined bar time is returned as it is.
                if (!Value.IsDefined(myBarTime))
                    return myBarTime;
                // Tick and intraday bar times go through ToLocalTime, which treats a time of
                // unspecified kind as UTC. Daily and longer bars keep their date with the time of
                // day cut off.
                if (myAggregation == Aggregation.Tick ||
                    myAggregation.AggregationType == AggregationType.Intraday)
                    return myBarTime.ToLocalTime();
                else
                    return
                        myBarTime.Date;
            }
            else if (field == StandardRecordFields.DATE)
            {
                // DATE follows the same rule as BAR_TIME, but returns only the date part;
                // Date.Undefined stands for no bar.
                if (!Value.IsDefined(myBarTime))
                    return Date.Undefined;
                if (myAggregation == Aggregation.Tick ||
                    myAggregation.AggregationType == AggregationType.Intraday)
                    return myBarTime.ToLocalTime().Date;
                else
                    return myBarTime.Date;
            }
            else
                return null;
        }
        /// <summary>
        /// The record never acts as a snapshot; values assigned to IsSnapshot are ignored.
        /// </summary>
        public bool IsSnapshot { get { return false; } set { } }
        public void Refresh()
        { }

        public bool Initialized
        {
            get { return true; }
        }

        /// <summary>
        /// Listeners get the series before its handlers are removed, and the handlers are removed
        /// before the reference count drops, so no callback reaches this record after the release.
        /// </summary>
        protected override void dispose()
        {            
            if (myTimeSeries != null)
            {
                if (TimeSeriesDisposed != null)
                    TimeSeriesDisposed.Invoke(myTimeSeries);
                myTimeSeries.StatusChangedEvent -= OnTimeSeriesStatusChanged;
                myTimeSeries.LastTimeChanged -= OnLastTimeChanged;
                myTimeSeries.BarsInRangeChanged -= OnBarsInRangeChanged;
                myTimeSeries.DecrementRefCount();
                myTimeSeries = null;
            }
            // The factory is notified with the key even when no series was ever obtained.
            HistoricRTDRecordFactory.Instance.OnHistoricRecordOldDisposed(myKey);
        }

        /**************************************************
         * INTERNAL METHODS / EVENT HANDLERS
         *************************************************/
        protected DateTime CalculateBarDate(DateTime lastDate, int index,DayOfWeekMask dowMask)
        {
            // Sets newDate to the day at or before lastDate that the day-of-week mask allows, then
            // steps it back index times through the traverser.
            DayTraverser dt = new DayTraverser(dowMask.BitMask, null);
            DateTime newDate;
            int jump = 0;
            dt.SetToSmallerOrEqualTime(out newDate, lastDate);
            for (; index > 0; index--)
                dt.Decrement(ref newDate, ref jump);
            return newDate;
        }
        /// <summary>
        /// Leaves myValues and myBarTime unchanged and tells listeners that all ten fields changed.
        /// </summary>
        protected void FireEventForEmptyBar(DateTime barTime)
        {
            if (StatusCode != StatusCode.Ok)
                SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
            if (FieldsChangedEvent != null)
                FieldsChangedEvent(this, GetFields());
        }
        /// <summary>
        /// Linear interpolation in ticks. With it1 at 10:00 reading 100 and it2 at 10:10 reading
        /// 110, a barTime of 10:04 gives 4 × 10 / 10 + 100 = 104.
        /// </summary>
        private double InterpolateField(DateTime barTime, TimeSeriesIterator it1, TimeSeriesIterator it2, TimeSeriesField field)
        {
            double t1 = it1.ReadDoubleField(field);
            double t2 = it2.ReadDoubleField(field);
            // Two iterators at the same time would divide by zero, so the first value is returned
            // instead.
            if (it2.Time.Ticks == it1.Time.Ticks)
                return t1;
            return (barTime.Ticks - it1.Time.Ticks) * (t2 - t1) / (it2.Time.Ticks - it1.Time.Ticks) + t1;
        }
        /// <summary>
        /// Plain mean of the two bars' values, with no weighting by time.
        /// </summary>
        private double AverageField(TimeSeriesIterator it1, TimeSeriesIterator it2, TimeSeriesField field)
        {
            double t1 = it1.ReadDoubleField(field);
            double t2 = it2.ReadDoubleField(field);
            return (t1 + t2) / 2;
        }
        /// <summary>
        /// Builds values for a bar between two real bars. Double fields are interpolated, and
        /// fields of any other type get the undefined value for their type.
        /// </summary>
        private void FireEventForInterpolatedBar(DateTime barTime, TimeSeriesIterator it1, TimeSeriesIterator it2)
        {
            // Without a real bar on both sides nothing is written and no event fires.
            if (it1.IsAtHead() || it2.IsAtHead())
                return;
            List<RecordField> changedFields = new List<RecordField>();
            foreach (TimeSeriesField tsf in myTimeSeries.Fields)
            {
                object value = null;
                if (tsf.FieldType == typeof(double))
                    value = InterpolateField(barTime, it1, it2, tsf);
                else
                    value = Value.GetUndefinedFor(tsf.FieldType);
                // Mapped fields go through the static table; other series fields are matched by
                // name in the master field set and skipped when no field has that name.
                if (ourMapping.ContainsKey(tsf))
                {
                    foreach (RecordField rf in ourMapping[tsf])
                    {
                        if (!myValues.ContainsKey(rf) || myValues[rf] != value)
                        {
                            changedFields.Add(rf);
                            myValues[rf] = value;
                        }
                    }
                }
                else
                {
                    RecordField rf = RecordFieldSet.MasterSet.FindByName(tsf.Name);
                    if( rf != null )
                        if (!myValues.ContainsKey(rf) || myValues[rf] != value)
                        {
                            changedFields.Add(rf);
                            myValues[rf] = value;
                        }
                }
            }
            // BAR_TIME and DATE are reported together, because DATE is derived from the same bar
            // time.
            if (myBarTime != barTime)
            {
                changedFields.Add(StandardRecordFields.BAR_TIME);
                changedFields.Add(StandardRecordFields.DATE);
                myBarTime = barTime;
            }
            if (StatusCode != StatusCode.Ok)
                SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
            if (FieldsChangedEvent != null)
                FieldsChangedEvent(this, changedFields.ToArray());
        }

        /// <summary>
        /// Picks the bar for an intraday range. With FillOption None, it counts back index real
        /// bars. Otherwise it counts back index times of the time iterator, so a time slot with no
        /// bar is filled according to the fill option.
        /// </summary>
        protected void CalculateAndFireEventForIntradayFilteredData()
        {
            int jump = myIndex;
            TimeSeriesIterator it;
            if (myFillOption == EFillOption.None)
            {
                it = myTimeSeries.GetSmallerOrEqualIterator(myTimeSeries.LastTime); 
                for (; jump > 0; jump--)
                {
                    bool ret = it.Decrement();
                    if (!ret)
                        break;
                }
                // With fewer than index + 1 bars the loop stops early and nothing is written.
                if( jump > 0 )
                    return;
                CheckAndFireFieldsChangedIfNeeded(it);
                return;
            }
            TimeIterator timeIterator = myTimeSeries.GetSmallerOrEqualTimeIterator(myTimeSeries.LastTime);
            TimeSeriesDataInfo tsdi = myTimeSeries.GetDataInfo();
            // The walk stops once the time falls before the first bar. On a five-minute grid whose
            // first bar is at 10:00, starting at 10:05 with index 3 ends at 09:55 with one step
            // left.
            for (; jump>0 && timeIterator.Time >= tsdi.FirstBarTime; jump--)
            {
                timeIterator.Decrement();
            }
            if (timeIterator.Time < tsdi.FirstBarTime)
            {                
                // While more history can still arrive, a time before the first bar is left
                // unanswered. Once history is exhausted, only Backwards and Interpolate fall back
                // to the first bar; other fill options write nothing.
                if (tsdi.IsExhausted == false)
                    return;            
                if (myFillOption == EFillOption.Backwards || myFillOption == EFillOption.Interpolate)
                {
                    it = myTimeSeries.GetSmallerOrEqualIterator(tsdi.FirstBarTime);
                    // The first bar is reported under its own time with volume and open interest
                    // forced to 0, marking it as filled.
                    CheckAndFireFieldsChangedIfNeeded(it, tsdi.FirstBarTime.Ticks , 0);
                    return;                
                }
            }
            else
            {
                it = myTimeSeries.GetSmallerOrEqualIterator(timeIterator.Time);
                // A real bar at the slot is reported with its own volume and open interest. A fill
                // from a neighbouring bar is stamped with the slot time and reports 0 for both.
                if (it.Time == timeIterator.Time)
                    CheckAndFireFieldsChangedIfNeeded(it, timeIterator.Time.Ticks, -1);
                else if (myFillOption == EFillOption.Backwards)
                {
                    // Backwards fills from the next bar after the slot; Forward and ForwardEnd use
                    // the bar before it.
                    it.Increment();
                    CheckAndFireFieldsChangedIfNeeded(it, timeIterator.Time.Ticks, 0);
                }
                else if (myFillOption == EFillOption.Forward || myFillOption == EFillOption.ForwardEnd)                
                    CheckAndFireFieldsChangedIfNeeded(it, timeIterator.Time.Ticks , 0);
                else
                {
                    // Interpolation uses a copy so that the bar before the slot and the one after
                    // it are read together.
                    TimeSeriesIterator it2 = it.MakeCopy();
                    it2.Increment();
                    FireEventForInterpolatedBar(timeIterator.Time, it, it2);
                }
            }
        }

        /// <summary>
        /// Same selection for daily data. It counts back index allowed days through the day-of-week
        /// mask from the series' last time, then finds the bar at or before that day.
        /// </summary>
        protected void CalculateAndFireEventForDailyFilteredData()
        {            
            DayTraverser dt = new DayTraverser(myDowMask.BitMask, null);
            DateTime newDate;
            int jump = 0;
            dt.SetToSmallerOrEqualTime(out newDate, myTimeSeries.LastTime);
            int remaining;
            for (remaining = myIndex; remaining > 0; remaining--)
                dt.Decrement(ref newDate, ref jump);
            TimeSeriesIterator it = myTimeSeries.GetSmallerOrEqualIterator(newDate);
            // No bar exists at or before the target day, so nothing is written.
            if (it.IsAtHead())
            {
                it.Decrement();
                return;                
            }
            // An exact match is reported as it is. With FillOption None, a missing day fires the
            // empty-bar event, which keeps the previous values.
            if (it.Time == newDate)
                CheckAndFireFieldsChangedIfNeeded(it);
            else if (myFillOption == EFillOption.None)
                FireEventForEmptyBar(newDate);
            else if (myFillOption == EFillOption.Backwards)
            {
                // Backwards fills from the next bar, stamped with the target day, and reports 0
                // volume and open interest.
                it.Increment();
                CheckAndFireFieldsChangedIfNeeded(it, newDate.Ticks,0);
            }
            else if(myFillOption == EFillOption.Forward ||
                myFillOption == EFillOption.ForwardEnd)
                CheckAndFireFieldsChangedIfNeeded(it,newDate.Ticks, 0);
            else
            {
                // The remaining fill option interpolates between the bars on each side of the
                // target day.
                TimeSeriesIterator it2 = it.MakeCopy();
                it2.Increment();
                FireEventForInterpolatedBar(newDate, it, it2);
            }
        }
        /// <summary>
        /// Only the record's own series counts, and Downloading is ignored. Any other non-Ok
        /// status, such as an error, is copied onto the record.
        /// </summary>
        protected void OnTimeSeriesStatusChanged(StatusSource src)
        {
            if (myTimeSeries != src)
                return;
            if (src.StatusCode == StatusCode.Downloading)
                return;
            if (src.StatusCode != StatusCode.Ok)
            {
                SetStatus(src.StatusCode, src.StatusDescription);
                return;
            }

            // The newest bar time is recorded before the walk back, so OnBarsInRangeChanged can
            // later compare against it.
            TimeSeriesIterator it1 = myTimeSeries.GetSmallerOrEqualIterator(myTimeSeries.LastTime);
            if (!it1.IsAtHead())
                myLastKnownLastBarTime = it1.Time;

            TimeSeriesIterator it = myTimeSeries.GetSmallerOrEqualIterator(myTimeSeries.LastTime);
            if (it.IsAtHead())
            {
                it.Decrement();
                return;
            }
            // Steps back index bars. For example, with bars at 9:00, 9:05 and 9:10 and index 2,
            // the 9:00 bar is reported. With only two bars the walk reaches the head and no event
            // fires, so the record keeps its earlier status.
            for (int i = 0; i < myIndex; i++)
            {
                it.Decrement();
                if (it.IsAtHead())
                {
                    it.Decrement();
                    return;
                }
            }
            CheckAndFireFieldsChangedIfNeeded(it);
        }
        /// <summary>
        /// Same walk back as on a status change, but without checking the status or updating
        /// myLastKnownLastBarTime.
        /// </summary>
        private void OnLastTimeChanged(Timeline source) 
        {
            TimeSeriesIterator it = myTimeSeries.GetSmallerOrEqualIterator(myTimeSeries.LastTime);
            if (it.IsAtHead())
            {
                it.Decrement();
                return;
            }
            for (int i = 0; i < myIndex; i++)
            {
                it.Decrement();
                if (it.IsAtHead())
                {
                    it.Decrement();
                    return;
                }
            }
            CheckAndFireFieldsChangedIfNeeded(it);
        }
        /// <summary>
        /// Tells a new bar apart from a change to bars that already exist.
        /// </summary>
        private void OnBarsInRangeChanged(TimeSeries source, DateTime rangeFirst, DateTime rangeLast, TimeSeriesField changedField)
        {
            // A range that reaches past the last known bar and a series whose newest bar is also
            // later mean a bar was appended. The walk then restarts from the new last bar and the
            // known time moves forward.
            if( rangeLast > myLastKnownLastBarTime)
            {
                TimeSeriesIterator it = myTimeSeries.GetSmallerOrEqualIterator(myTimeSeries.LastTime);
                if(!it.IsAtHead())
                {
                    DateTime t = it.Time;
                    if( it.Time > myLastKnownLastBarTime)
                    {
                        OnLastTimeChanged(myTimeSeries);
                        myLastKnownLastBarTime = it.Time;
                        return;
                    }
                }

            }
            // Otherwise the record refreshes only when the changed range covers its current bar
            // time; changes elsewhere in history are ignored.
            if (myBarTime >= rangeFirst && myBarTime <= rangeLast)
            {
                TimeSeriesIterator it = myTimeSeries.GetSmallerOrEqualIterator(myTimeSeries.LastTime);
                if (it.IsAtHead())
                {
                    it.Decrement();
                    return;
                }
                for (int i = 0; i < myIndex; i++)
                {
                    it.Decrement();
                    if (it.IsAtHead())
                    {
                        it.Decrement();
                        return;
                    }
                }
                CheckAndFireFieldsChangedIfNeeded(it);
            }
        }
        /// <summary>
        /// barTimeOverrideTicks of -1 keeps the bar's own time. A negative volumeAndOpenIntOverride
        /// keeps the bar's volume and open interest, while 0 forces both to zero for filled bars.
        /// </summary>
        void CheckAndFireFieldsChangedIfNeeded(TimeSeriesIterator it, long barTimeOverrideTicks = -1, int volumeAndOpenIntOverride = -1)
        {
            // Nothing is written while the iterator is at the head or the series is not Ok.
            if (it.IsAtHead())
                return;
            if (myTimeSeries.StatusCode != StatusCode.Ok)
                return;
            // A null list, as returned for a non-dynamic series, is passed on unchanged.
            var requestedFields = GetRequestedFields();
            TimeSeriesFieldValues val = TimeSeriesFieldValues.FromIterator(myTimeSeries, it, requestedFields);
            List<RecordField> changedFields = new List<RecordField>();
            // When any field has a different underlying field, only those fields are copied;
            // otherwise every field is.
            var keys = val.FieldValues.Keys.Where(x => x.Underlying != x).ToList();
            // Probably it's a request for synthethic session.
            if (keys.Count == 0)
                keys = val.FieldValues.Keys.ToList();
            foreach (var kvp in val.FieldValues)
            {
                if (keys.Contains(kvp.Key))
                {
                    // Volume and open interest are always handled below, with their own
                    // conversions and the override.
                    if (kvp.Key == StandardFields.Volume || kvp.Key == StandardFields.OpenInterest)
                        continue;
                    // As with interpolated bars, mapped fields use the static table and the rest
                    // are matched by name in the master set.
                    if (ourMapping.ContainsKey(kvp.Key))
                    {
                        foreach (RecordField rf in ourMapping[kvp.Key])
                        {
                            if (!myValues.ContainsKey(rf) || myValues[rf] != kvp.Value)
                            {
                                changedFields.Add(rf);
                                myValues[rf] = kvp.Value;
                            }
                        }
                    }
                    else
                    {
                        // A series field with no record field of the same name is dropped.
                        RecordField rf = RecordFieldSet.MasterSet.FindByName(kvp.Key.Name);
                        if (rf != null)
                            if (!myValues.ContainsKey(rf) || myValues[rf] != kvp.Value)
                            {
                                changedFields.Add(rf);
                                myValues[rf] = kvp.Value;
                            }
                    }

                }
            }
            if (val.FieldValues.ContainsKey(StandardFields.Volume))
            {
                object volume = val.FieldValues[StandardFields.Volume];
                // A volume value that is neither null, double nor long is stored as 0.
                double vol=0;
                if (volume == null)
                    vol = Double.NaN;
                else if (volume is double)
                    vol = (double)volume;
                else if (volume is long)
                    vol = (long)volume;
                // Compares against the override when one is given, so a filled bar reports zero
                // volume rather than the source bar's volume. A stored value of another type, as
                // written for an interpolated bar, counts as changed and is replaced by a double.
                if (!myValues.ContainsKey(StandardRecordFields.VOLUME) || !(myValues[StandardRecordFields.VOLUME] is double) || (double)myValues[StandardRecordFields.VOLUME] != (volumeAndOpenIntOverride<0 ? vol: volumeAndOpenIntOverride))
                {
                    changedFields.Add(StandardRecordFields.VOLUME);
                    myValues[StandardRecordFields.VOLUME] = volumeAndOpenIntOverride < 0 ? vol: volumeAndOpenIntOverride;
                }
            }
            if (val.FieldValues.ContainsKey(StandardFields.OpenInterest))
            {
                // A double open interest is truncated to int; any other non-null value must unbox
                // as int.
                object oi = val.FieldValues[StandardFields.OpenInterest];
                int oii = 0;
                if (oi == null)
                    oii = int.MinValue;
                else if (oi.GetType() == typeof(double))
                    oii = (int)(double)oi;
                else 
                    oii = (int)oi;
                 // Open interest is stored as int; a stored value of another type counts as changed. A null
                 // source value becomes int.MinValue, which the int readers treat as "no value".
                 if (!myValues.ContainsKey(StandardRecordFields.OPEN_INT) || !(myValues[StandardRecordFields.OPEN_INT] is int) || (int)myValues[StandardRecordFields.OPEN_INT] != (volumeAndOpenIntOverride < 0 ? oii : volumeAndOpenIntOverride))
                {
                    changedFields.Add(StandardRecordFields.OPEN_INT);
                    myValues[StandardRecordFields.OPEN_INT] = volumeAndOpenIntOverride<0 ? oii: volumeAndOpenIntOverride;
                }
            }
            
            // -1 is the marker for no override; any other value is taken as ticks of the bar time
            // to report.
            DateTime newBarTime = barTimeOverrideTicks == -1 ? val.Time : new DateTime(barTimeOverrideTicks);
            if (myBarTime != newBarTime)
            {
                changedFields.Add(StandardRecordFields.BAR_TIME);
                changedFields.Add(StandardRecordFields.DATE);
                myBarTime = newBarTime;
            }
            // The first bar that is written moves the record to Ok, and listeners get only the
            // fields that changed in this pass, plus BAR_TIME and DATE when the bar time moved.
            if (StatusCode != StatusCode.Ok)
                SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
            if (FieldsChangedEvent != null)
                FieldsChangedEvent(this, changedFields.ToArray());
        }
        /**************************************************
         * STATIC MEMBERS
         *************************************************/
        private static RecordField[] ourFields = new RecordField[]
        {
            StandardRecordFields.OPEN, StandardRecordFields.HIGH, StandardRecordFields.LOW, StandardRecordFields.CLOSE, StandardRecordFields.LAST, StandardRecordFields.SETTLEMENT, StandardRecordFields.BAR_TIME, StandardRecordFields.DATE, StandardRecordFields.VOLUME, StandardRecordFields.OPEN_INT,
        };
        /// <summary>
        /// Maps the standard series fields one-to-one onto record fields. Series fields missing
        /// from this table fall back to a lookup by name in the master record field set.
        /// </summary>
        private static Dictionary<DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesField, RecordField[]> ourMapping =
            new Dictionary<DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesField, RecordField[]>()
        {
            {DalleZo.Avalanche.TimeSeriesSuite.StandardFields.Open,new RecordField[]{StandardRecordFields.OPEN}},
            {DalleZo.Avalanche.TimeSeriesSuite.StandardFields.High,new RecordField[]{StandardRecordFields.HIGH}},
            {DalleZo.Avalanche.TimeSeriesSuite.StandardFields.Low,new RecordField[]{StandardRecordFields.LOW}},
            {DalleZo.Avalanche.TimeSeriesSuite.StandardFields.Close,new RecordField[]{StandardRecordFields.CLOSE}},
            {DalleZo.Avalanche.TimeSeriesSuite.StandardFields.Last,new RecordField[]{StandardRecordFields.LAST}},
            {DalleZo.Avalanche.TimeSeriesSuite.StandardFields.Settlement,new RecordField[]{StandardRecordFields.SETTLEMENT}},
            {DalleZo.Avalanche.TimeSeriesSuite.StandardFields.Volume,new RecordField[]{StandardRecordFields.VOLUME}},
            {DalleZo.Avalanche.TimeSeriesSuite.StandardFields.OpenInterest,new RecordField[]{StandardRecordFields.OPEN_INT}},
        };        
    }
}
