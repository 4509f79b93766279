/*
 * Presents one bar of a cached, filled time series as a record whose fields can be read and whose
 * changes are announced through FieldsChangedEvent. The constructor parses the symbol, sets up
 * unit scaling when the symbol carries units, validates the intraday time range and, when an index
 * time or a time range is given, obtains a ref-counted adapter from FilledTimeSeriesCache and
 * subscribes to its DataReady and status events. Each event runs CheckFieldsChanged, which picks
 * the bar at myIndexTime or at position myIndex in the timeline, copies its values into myValues
 * and fires FieldsChangedEvent with just the fields whose values differ. ReadField then serves
 * those cached values by field type, optionally scaled to the symbol's output unit. Once the bar
 * cannot change any more the adapter is released early, and dispose releases it in any case and
 * notifies the factory.
 */
#region Using directives

using System;
using System.Diagnostics;
using DalleZo.Avalanche.Forex;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Utility;
using System.Collections.Generic;
using CommonUtility;
using System.Linq;
using System.Text;
using CommonUtility.Logger;
using System.Globalization;

#endregion

namespace DalleZo.Avalanche.HistoricRecord
{
	public class HistoricRTDRecord : RefCountedStatusSource, Record, IdentifiedObject 
	{
		#region Members

		/// <summary>
		/// Symbol as given; its Decoded form drives weather detection, the SYMBOL field and,
		/// through DecodedSymbol, the name passed to the series cache.
		/// </summary>
		protected SymbolName mySymbol;

        /// <summary>
        /// Scale factors obtained for symbols that carry units but no cast unit; they may still be
        /// downloading when received, and the reference is released in dispose.
        /// </summary>
        private UnitScaleRates myUnitScaleFactors;
        private KitSymbolNameParser myKitSymbolParser;
        /// <summary>
        /// Default rate for ReadField(FieldWithUoM) when no per-field rate applies; stays null
        /// until unit scaling resolves, or for good when the symbol has no units.
        /// </summary>
        private IUnitRate myScaleRate;
        /// <summary>
        /// Rates looked up from a field's own UnitCode, cached so the unit manager is asked at most
        /// once per field for this record.
        /// </summary>
        private Dictionary<RecordField, IUnitRate> myFieldScaleRates = new Dictionary<RecordField, IUnitRate>();


		protected Aggregation myAggregation;
		private DateTime myIndexTime;
		private TimeRangeSpec myTimeRange;
        private MonthMask myMonthMask;
        private string myTimeRefType;
        
		protected TimeOfDayRange myIntradayTimeRange;
		/// <summary>
		/// Null stands for no fill; the constructor maps EFillOption.None to null so later checks
		/// only need to test for Forward or other real options.
		/// </summary>
		protected EFillOption? myFillOption;
		protected DayOfWeekMask myDowMask;
		/// <summary>
		/// Timeline position of the bar to show when myIndexTime is undefined; GetIterAtIndex
		/// treats a negative value as a request to look up by time instead.
		/// </summary>
		protected int myIndex;
		protected bool myIsWeatherSymbol;

        /// <summary>
        /// Field list built on the first GetFields call for a dynamic series and returned unchanged
        /// on every later call.
        /// </summary>
        private RecordField[] myDynamicFields;

		protected Kit myKit;
		protected string myKey;
        /// <summary>
        /// Set while the requested time has no bar; it makes hasData true and stops
        /// FireEventForEmptyBar from firing again until a real bar clears it.
        /// </summary>
        protected bool myIsEmptyBar;
		protected bool myUsingBarRequest = false;
        protected bool myWaitingForBarReply = false;
        /// <summary>
        /// Adapter's last bar time truncated by the aggregation, remembered so HasAdapterChanged
        /// can tell whether new bars arrived since the last check.
        /// </summary>
        protected DateTime myLastKnownLastBarTime = Value.UndefinedDateTime;
		private DateTime myTimeSeriesStartTime = Value.UndefinedDateTime;
		private DateTime myTimeSeriesEndTime = Value.UndefinedDateTime;
		private int myBarCount = 0;
		/// <summary>
		/// Values of the current bar keyed by record field; written by
		/// CheckAndFireFieldsChangedIfNeeded, cleared for empty bars and read by the Read*Field
		/// helpers.
		/// </summary>
		protected Dictionary<RecordField, object> myValues = new Dictionary<RecordField, object>();
		/// <summary>
		/// Time of the bar whose values sit in myValues; undefined until the first bar is copied,
		/// and hasData relies on that.
		/// </summary>
		protected DateTime myBarTime = Value.UndefinedDateTime;
		private bool valueAcquired;
		private string myRoot;

        /// <summary>
        /// Ref-counted adapter from FilledTimeSeriesCache; null before creation, when creation is
        /// skipped and after releaseSeries.
        /// </summary>
        private FilledTimeSeriesAdapter myFilteredTimeSeries;

        #endregion

        #region Construction
        /***************************************************************/
        public HistoricRTDRecord(Kit kit, SymbolName symbol, EFillOption? fillOpt, DayOfWeekMask dowMask, DateTime forWhen, Aggregation aggregation, TimeOfDayRange intradayTimeRange, 
            MonthMask monthMask, string timeRefType, string key, TimeRangeSpec timeRange) : 
			base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
		{
			// Each instance takes the next ID from the shared helper for this type.
			ID = IdentifiedObjectHelpers<HistoricRTDRecord>.GetNextID();
			myKit = kit;
			
			mySymbol = symbol;
            
            // Weather forecast symbols make HasAdapterChanged report a change on every event, so
            // their bar is re-read each time.
            myIsWeatherSymbol = SymbolUtility.IsWeatherForecastSymbol(mySymbol.Decoded);

			myKitSymbolParser = KitSymbolNameParser.Parse(symbol.Value);

            // Unit handling runs only for symbols that carry units; otherwise myScaleRate stays
            // null and scaling depends on per-field unit codes alone.
            if (myKitSymbolParser.hasUnits)
            {
                ESignalSymbolNameSegmenter unitFreeSegmenter = new ESignalSymbolNameSegmenter(myKitSymbolParser.Symbol, false);
                // SymbolUtility.GetRoot() doesn't work here, as it flattens, killing the CQ@ prefix and the .CUR postfix
                // which are exactly what we need here.
                myRoot = unitFreeSegmenter.Root;
                
                // The scale-factor request covers just the unit-free symbol, the same symbol the
                // status handler later asks the rate for.
                List<string> sourceSymbols = new List<string>();
                sourceSymbols.Add(myKitSymbolParser.Symbol);

                // With a cast unit the rate comes straight from the unit manager; without one the
                // scale factors may still be downloading, so the handler either subscribes or runs
                // at once.
                if (myKitSymbolParser.hasCastUnit)
                {
                    // The kit must implement ForexAndUnitConversionFacet; any other kit makes this
                    // cast throw InvalidCastException.
                    ForexAndUnitConversionFacet forex = (ForexAndUnitConversionFacet)myKit;
                    IUnitManager unitConversion = forex.GetUnitConversion();
                    myScaleRate = unitConversion.GetScaleRate(myKitSymbolParser.castUnit, myKitSymbolParser.uniqueOutUnit, false, myRoot);
                }
                else
                {
                    myUnitScaleFactors = UnitScaleRates.GetUnitScaleRate(kit, sourceSymbols);

                    if (myUnitScaleFactors.StatusCode == StatusCode.Downloading)
                    {
                        // Rate is filled in later by usc_StatusChangedEvent; until then ReadField
                        // falls back to per-field rates or returns "N/A".
                        myUnitScaleFactors.StatusChangedEvent += usc_StatusChangedEvent;
                    }
                    else
                    {
                        // Factors already resolved, so the handler is called directly to set
                        // myScaleRate before construction finishes.
                        usc_StatusChangedEvent(myUnitScaleFactors);
                    }
                }
            }


			myAggregation = aggregation;
			myIntradayTimeRange = intradayTimeRange;
			myFillOption = fillOpt;
			if (fillOpt == EFillOption.None) myFillOption = null;
			myDowMask = dowMask;
            myMonthMask = monthMask;
			myIndexTime = forWhen;
			myKey = key;
            myTimeRange = timeRange;
            myTimeRefType = timeRefType;

			// A time-of-day range is accepted only with intraday aggregations or tick bars counted
			// in seconds, and it must be valid; either failure leaves the record in Error with no
			// series created.
			if (myIntradayTimeRange != null)
			{
                if (!myAggregation.IsIntraday && (!myAggregation.IsTickBar || myAggregation.TickBarType != TickBarType.Seconds))
				{
					SetStatus(StatusCode.Error, new SimpleStatusDescription("Invalid parameter: Time range in aggregation other than Intraday"));
					return;
				}
				if (!myIntradayTimeRange.IsValid)
				{
					SetStatus(StatusCode.Error, new SimpleStatusDescription("Invalid parameter: Time range"));
					return;
				}
			}
			// With neither an index time nor a time range nothing is requested: status stays
			// Downloading, myFilteredTimeSeries stays null, RequestField returns false and
			// CheckFieldsChanged does nothing.
			if (Value.IsUndefined(myIndexTime) && myTimeRange == null)
			{
				return;
			}

            // Must run after every field above is set, since the cache request reads aggregation,
            // fill option, masks and time reference type.
            createFilteredTimeSeries();
		}
        /// <summary>
        /// Forwards a field request to the adapter; false when no adapter exists or the adapter
        /// declines.
        /// </summary>
        public bool RequestField(string fieldName)
        {
            return myFilteredTimeSeries != null && myFilteredTimeSeries.RequestField(fieldName);
        }
        /// <summary>
        /// Acts once the scale factors leave Downloading, on success or error alike: it takes the
        /// rate for the unit-free symbol and output unit, then unsubscribes so it runs only once.
        /// </summary>
        private void usc_StatusChangedEvent(StatusSource source)
        {
            if (source.StatusCode != StatusCode.Downloading)
            {
                ForexAndUnitConversionFacet forex = (ForexAndUnitConversionFacet)myKit;
                IUnitManager unitConversion = forex.GetUnitConversion();
                myScaleRate = myUnitScaleFactors.GetScaleRate(myKitSymbolParser.Symbol, myKitSymbolParser.uniqueOutUnit, myRoot);
                myUnitScaleFactors.StatusChangedEvent -= new StatusChanged(usc_StatusChangedEvent);
            }
        }

		#endregion

        #region Properties
        public int ID { get; private set; }

		[LoggableInvariant("", 0)]
		public SymbolName Symbol
		{
			get
			{
				return mySymbol;
			}
		}
		
		/// <summary>
		/// Trimmed and upper-cased with the invariant culture, so the cache receives the same name
		/// for symbols that differ only in case or surrounding spaces.
		/// </summary>
		public string DecodedSymbol
		{
			get { return Symbol.Decoded.Trim().ToUpper(CultureInfo.InvariantCulture); } 
		}
		
		[LoggableInvariant("", 1)]
		public Aggregation Aggregation
		{
			get
			{
				return myAggregation;
			}
		}

		[LoggableInvariant("", 2)]
		public DateTime IndexTime
		{
			get
			{
				return myIndexTime;
			}
		}

		[LoggableInvariant("", 3)]
		public TimeRangeSpec TimeRange
		{
			get
			{
				return myTimeRange;
			}
		}

        [LoggableInvariant("", -1)]
        public MonthMask MonthMask
        {
            get
            {
                return myMonthMask;
            }
        }

        [LoggableInvariant("", -1)]
        public string TimeRefType
        {
            get
            {
                return myTimeRefType;
            }
        }
        
        [LoggableInvariant("", -1)]
		public TimeOfDayRange IntradayTimeRange
		{
			get
			{
				return myIntradayTimeRange;
			}
		}

		[LoggableInvariant("", -1)]
		public EFillOption? FillOption
		{
			get
			{
				return myFillOption;
			}
		}

		[LoggableInvariant("", -1)]
		public DayOfWeekMask DowMask
		{
			get
			{
				return myDowMask;
			}
		}

		[LoggableInvariant("", -1)]
		public int Index
		{
			get
			{
				return myIndex;
			}
		}

		[LoggableState("", -1)]
		public FilledTimeSeriesAdapter TimeSeries
		{
			get
			{
				return myFilteredTimeSeries;
			}
		}

        #endregion

        #region Construction
        /***************************************************************/
        private void createFilteredTimeSeries()
        {
            // Three request shapes: a fixed range is passed as is, a floating range passes its
            // calculated start, end and bar count, and no range requests the series around
            // myIndexTime.
            if (myTimeRange != null)
            {
                if (myTimeRange.IsFixed)
                {
                    myFilteredTimeSeries = FilledTimeSeriesCache.Instance.GetFilledTimeSeries(myKit, DecodedSymbol, myTimeRange, myAggregation, myFillOption, myFillOption, myIntradayTimeRange ?? TimeOfDayRange.FULL, 
                        myDowMask ?? DayOfWeekMask.ALL, myMonthMask, myTimeRefType);
                }
                else
                {
                    myFilteredTimeSeries = FilledTimeSeriesCache.Instance.GetFilledTimeSeries(myKit, DecodedSymbol, myTimeRange.CalculatedStartTime, myTimeRange.CalculatedEndTime, myTimeRange.BarCount, myAggregation, myFillOption,
                        myIntradayTimeRange ?? TimeOfDayRange.FULL, myDowMask ?? DayOfWeekMask.ALL, myMonthMask, myTimeRefType);
                }
            }
            else
            {
                FilledTimeSeriesAdapter frontAdapter = null;

                // For a future index date a second adapter is obtained first, ending at 23:59 of
                // that day for intraday aggregations or on 31 December of that year for daily or
                // greater ones; it is released right after the main adapter is obtained.
                if (myIndexTime.Date > DateTime.UtcNow.Date)
                {
                    frontAdapter = FilledTimeSeriesCache.Instance.GetFilledTimeSeries(myKit, DecodedSymbol, myAggregation, myFillOption, !myAggregation.IsDailyOrGreater ? myIndexTime.Date.AddDays(1.0).AddMinutes(-1) 
                        : new DateTime(myIndexTime.Year, 12, 31), myIntradayTimeRange ?? TimeOfDayRange.FULL, myDowMask ?? DayOfWeekMask.ALL, myMonthMask, myTimeRefType, null, false);
                }

                myFilteredTimeSeries = FilledTimeSeriesCache.Instance.GetFilledTimeSeries(myKit, DecodedSymbol, myAggregation, myFillOption, myIndexTime,
                    myIntradayTimeRange ?? TimeOfDayRange.FULL, myDowMask ?? DayOfWeekMask.ALL, myMonthMask, myTimeRefType, null, false);

                if (myFilteredTimeSeries != null)
                {
                    // Record adopts the adapter's range, so isAutoRefresh later judges by the
                    // range the cache settled on.
                    myTimeRange = myFilteredTimeSeries.TimeRange;
                }

                if (frontAdapter != null)
                {
                    frontAdapter.DecrementRefCount();
                    frontAdapter = null;
                }

            }

            // Only debug logging for an index time past the last bar; control flow is the same
            // either way.
            if (Value.IsDefined(myFilteredTimeSeries.LastBar) && myIndexTime > myFilteredTimeSeries.LastBar)
            {
                Log.Debug(this, "IndexTime > LastBar");

                if (!myFilteredTimeSeries.ContainsDateTimeInBars(myIndexTime))
                {
                    Log.Debug(this, "... and IndexTime not in bars");
                }
            }

            // Both handlers are detached again in releaseSeries, which must stay paired with these
            // subscriptions.
            myFilteredTimeSeries.DataReady += myRangedTimeSeries_DataReady;
            myFilteredTimeSeries.StatusChangedEvent += OnRangedTimeSeriesStatusChanged;

            // An adapter already Ok has its status handler queued through MessageQueuePoster, so
            // the first field copy happens after construction instead of inside it.
            if (myFilteredTimeSeries.StatusCode == StatusCode.Ok)
            {
                MessageQueuePoster.Post(new StatusChanged(OnRangedTimeSeriesStatusChanged), myFilteredTimeSeries);
            }

            // Seeds myLastKnownLastBarTime so the first HasAdapterChanged compares against the
            // last bar present now.
            RecalculateEndpoints(false);
        }
        #endregion

        #region Methods
        /******************************************************/
        private void RecalculateEndpoints(bool setLastKnown = true)
        {
            // Times truncated by the aggregation compare equal within one period, so an update
            // inside the same bar period does not count as a new last bar.
            if (myFilteredTimeSeries != null)
            {
                myLastKnownLastBarTime = myAggregation.TruncateDateTime(myFilteredTimeSeries.LastBar, DayOfWeek.Friday);
            }
        }

        private void myRangedTimeSeries_DataReady(object sender, EventArgs e)
        {
            // New data goes through the same change check as status events.
            CheckFieldsChanged();
        }
        #endregion

        #region Accessors
        /********************************************************************/
        public RecordField[] GetFields()
        {
            // A dynamic series' fields come from the series itself, mapped by name into the master
            // set; names without a master entry are dropped.
            if (myDynamicFields != null)
            {
                return myDynamicFields;
            }

            // isDynamic needs a live adapter, so a call after the series is released falls through
            // to the static list.
            if (isDynamic())
            {
                TimeSeriesField[] fields = myFilteredTimeSeries.RangedTimeSeries.Fields;
                List<RecordField> ret = new List<RecordField>();

                foreach (TimeSeriesField field in fields)
                {
                    RecordField recordField = RecordFieldSet.MasterSet.FindByName(field.Name);
                    
                    if (recordField != null)
                    {
                        ret.Add(recordField);
                    }
                }
                myDynamicFields = ret.ToArray();

                return myDynamicFields;
            }

			return ourFields;
        }
        public static RecordField[] GetDefinedFields()
		{
			return ourFields;
		}
		public static RecordField[] GetDefinedUnadjustedFields()
		{
			return ourUnadjustedFields;
		}
		public static RecordField[] GetDefinedBidAskFields()
		{
			return ourBidAskFields;
		}
		public static RecordField[] GetDefinedBidAskTimeFields()
		{
			return ourBidAskTimeFields;
		}
		public static RecordField[] GetDefinedLastTimeFields()
		{
			return ourLastTimeFields;
		}
		public static bool IsUnadjustedFieldName(string fieldName)
		{
			// Matching ignores case because the name set was built with OrdinalIgnoreCase.
			return ourUnadjustedFieldNames.Contains(fieldName);
		}
		/// <summary>
		/// Strips the "Unadjusted " prefix: "Unadjusted Close" gives "Close", and "unadjusted
		/// close" gives "close"; names without the prefix come back unchanged.
		/// </summary>
		public static string GetBaseFieldNameForUnadjusted(string fieldName)
		{
			if (!IsUnadjustedFieldName(fieldName))
				return fieldName;

			return fieldName.Substring("Unadjusted ".Length);
		}
		/// <summary>
		/// Returns the first mapped record field, or null for a series field missing from
		/// ourMapping; each entry there holds a single field.
		/// </summary>
		public static RecordField GetMappedRecordField(TimeSeriesField tsf)
		{
			if (ourMapping.ContainsKey(tsf))
				return ourMapping[tsf][0];
			else
				return null;
		}
        

        /// <summary>
        /// Int32.MinValue stands for undefined: returned while status is neither Ok nor Error and
        /// for missing or null values. Doubles are truncated toward zero, so 3.9 gives 3 and -3.9
        /// gives -3; strings are parsed, with unparsable text giving MinValue; any other value must
        /// be a boxed int for the final unboxing cast to succeed.
        /// </summary>
        private int ReadIntField(RecordField field)
        {
            if (StatusCode != StatusCode.Ok && StatusCode != StatusCode.Error)
                return Int32.MinValue;
            if (myValues.ContainsKey(field) && myValues[field] != null)
            {
                object val = myValues[field];

				if (val is double)
				{
					return (int)((double)val);
				}
                if (val is string)
                {
                    int i;
                    if (Int32.TryParse((string)val, out i)) return i;
                    return Int32.MinValue;
                }
				return (int)myValues[field];
            }
			else
				return Int32.MinValue;
		}

        /// <summary>
        /// Int64.MinValue stands for undefined. Doubles are truncated, ints widened, and any other
        /// stored value must be a boxed long for the cast to succeed.
        /// </summary>
        private long ReadLongField(RecordField field)
        {
            if (StatusCode != StatusCode.Ok && StatusCode != StatusCode.Error)
                return Int64.MinValue;
            if (myValues.ContainsKey(field))
            {
				if (myValues[field] is double)
				{
					return (Int64)((double)myValues[field]);
				}

				if (myValues[field] is int)
				{
					return (int)myValues[field];
				}

				return (Int64)myValues[field];
			}
            else
                return Int64.MinValue;
        }

        /// <summary>
        /// NaN stands for undefined; a stored value must be a boxed double, as ReadField also wraps
        /// this result in Price.
        /// </summary>
        private double ReadDoubleField(RecordField field)
        {
            if (StatusCode != StatusCode.Ok && StatusCode != StatusCode.Error)
                return Double.NaN;
            if (myValues.ContainsKey(field))
                return (double)myValues[field];
            else
            {
                return Double.NaN;
            }
        }

        /// <summary>
        /// Builds the message for a missing field, e.g. "Field Volume not found".
        /// </summary>
        public static string FieldNotFound(string fieldName)
        {
            return String.Format("Field {0} not found", fieldName);
        }

        /// <summary>
        /// Empty string stands for undefined and for a null stored value; anything else is rendered
        /// with ToString.
        /// </summary>
        private string ReadStringField(RecordField field)
        {
            if (StatusCode != StatusCode.Ok && StatusCode != StatusCode.Error)
                return "";
            if (myValues.ContainsKey(field))
            {
				if (myValues[field] != null)
				{
					return myValues[field].ToString();
				}
				return "";

			}
            else
                return "";
        }

        /// <summary>
        /// Accepts either a stored Date or a DateTime converted to Date; other types count as
        /// undefined.
        /// </summary>
        private DalleZo.Utility.Date ReadDateField(RecordField field)
        {
            if (StatusCode != StatusCode.Ok && StatusCode != StatusCode.Error)
                return Value.UndefinedDate;
            if (myValues.ContainsKey(field))
            {
                if (myValues[field] is Date)
                    return (Date)myValues[field];
                else if (myValues[field] is DateTime)
                    return new Date((DateTime)myValues[field]);
                else
                    return Value.UndefinedDate;
            }
            else
                return Value.UndefinedDate;
        }

        /// <summary>
        /// Mirror of ReadDateField, turning a stored Date into a DateTime.
        /// </summary>
        private DateTime ReadDateTimeField(RecordField field)
        {
            if (StatusCode != StatusCode.Ok && StatusCode != StatusCode.Error)
                return Value.UndefinedDateTime;
            if (myValues.ContainsKey(field))
            {
                Object temp = myValues[field];
                if (temp is Date)
                    return ((Date)temp).ToDateTime();
                else if (temp is DateTime)
                    return (DateTime)temp;
                else
                    return Value.UndefinedDateTime;
            }
            else
                return Value.UndefinedDateTime;
        }

        
        /// <summary>
        /// Reads the raw value, then scales it when the field or the symbol carries a unit and the
        /// field is forex or unit convertible. Rate priority is the cached per-field rate, then a
        /// lookup by the field's UnitCode, then the symbol's default myScaleRate. A null raw value
        /// is returned unscaled.
        /// </summary>
        public object ReadField(FieldWithUoM field)
        {
            object val = ReadField(field.recordField);

            if (field.hasUnit || myKitSymbolParser.hasPostfixUnit)
            {
                if (field.recordField.IsForexConvertible() || field.recordField.IsUnitConvertible())
                {
                    if (val != null)
                    {
                        IUnitRate scaleRate = myScaleRate;

                        if (myFieldScaleRates.ContainsKey(field.recordField))
                        {
                            scaleRate = myFieldScaleRates[field.recordField];
                        }
                        else if (!String.IsNullOrWhiteSpace(field.recordField.UnitCode))
                        {
                            ForexAndUnitConversionFacet forex = (ForexAndUnitConversionFacet)myKit;
                            IUnitManager unitConversion = forex.GetUnitConversion();
                            scaleRate = unitConversion.GetScaleRate(field.recordField.UnitCode, myKitSymbolParser.uniqueOutUnit, false, myRoot);
                            // Whatever the manager returns, null included, is cached, so later
                            // reads of this field skip the lookup and reuse the same outcome.
                            myFieldScaleRates[field.recordField] = scaleRate;
                        }

                        if (scaleRate != null)
                        {
                            double dval = Double.NaN;

                            // Price and double values convert directly; integer values are
                            // accepted only for inverse-UoM fields, and any other value type
                            // yields "N/A".
                            if (val is Price)
                            {
                                dval = (double)(Price)val;
                            }
                            else if (val is double)
                            {
                                dval = (double)val;
                            }
                            else if (StandardRecordFields.IsFieldInverseUoMLogic(field.recordField))
                            {
                                if (val is long)
                                {
                                    dval = (long)val;

                                    // The integer undefined marker becomes NaN so the marker
                                    // itself is never scaled into a plausible-looking number.
                                    if (dval == Int64.MinValue)
                                    {
                                        dval = Double.NaN;
                                    }
                                }
                                else if (val is int)
                                {
                                    dval = (int)val;

                                    if (dval == Int32.MinValue)
                                    {
                                        dval = Double.NaN;
                                    }
                                }
                            }
                            else
                            {
                                val = "N/A";
                                return val;
                            }

                            double scaled = 0;

                            // Inverse-UoM fields are divided rather than multiplied by the rate
                            // via ConvertInverse; other fields use Convert.
                            if (StandardRecordFields.IsFieldInverseUoMLogic(field.recordField))
                            {
                                scaled = scaleRate.ConvertInverse(dval);
                            }
                            else
                            {
                                scaled = scaleRate.Convert(dval);
                            }
                            val = scaled;
                        }
                        else
                        {
                            // No rate could be found for this field, so the value is reported as
                            // unavailable rather than in the wrong unit.
                            val = "N/A";
                        }
                    }
                }
            }

            return val;
        }

		/// <summary>
		/// SYMBOL is resolved before the status checks: a decoded symbol starting with "CQ@"
		/// returns the SymbolName itself, while one starting with "CQ^" or lacking the "CQ@" prefix
		/// is redirected to the cloud_quant_symbol field, which then goes through the normal checks
		/// and cached values.
		/// </summary>
		public object ReadField(RecordField field)
		{
			if (field == StandardRecordFields.SYMBOL)
			{
				if (mySymbol.Decoded.StartsWith("CQ^") || !mySymbol.Decoded.StartsWith("CQ@"))
				{
					field = RecordFieldSet.MasterSet.FindByName("cloud_quant_symbol");
				}
				else
				{
					return mySymbol;
				}
			}
			
			// Debug builds assert; release builds return null for a record in Error or still
			// downloading.
			Debug.Assert(StatusCode != StatusCode.Error);
			if (StatusCode == StatusCode.Error)
				return null;

			Debug.Assert(StatusCode != StatusCode.Downloading);
			if (StatusCode == StatusCode.Downloading)
				return null;

			// An undefined bar time is returned as is; tick, intraday and tick-bar aggregations
			// get ToLocalTime, others keep only the date part.
			if (field == StandardRecordFields.BAR_TIME)
			{
				if (!Value.IsDefined(myBarTime))
					return myBarTime;
                else if (myAggregation == Aggregation.Tick || myAggregation.AggregationType == AggregationType.Intraday
                    || myAggregation.AggregationType == AggregationType.TickBar)
                    return myBarTime.ToLocalTime();
				else
					return myBarTime.Date;
			}

			// Unlike BAR_TIME, an undefined bar time gives null; tick-bar aggregations take the
			// date of the unconverted time, while tick and intraday take the local date.
			if (field == StandardRecordFields.DATE)
			{
				if (!Value.IsDefined(myBarTime))
					return null;
                else if (myAggregation == Aggregation.Tick || myAggregation.AggregationType == AggregationType.Intraday)
                {
                    return myBarTime.ToLocalTime().Date;
                }
				else
					return myBarTime.Date;
			}

            // Don't log wildly out of bounds accesses because the precision range determines how many fields we log
            // and if a formula is trying to get out of range data, the noise goes through the roof, for no good reason 
            if (!myValues.ContainsKey(field) && myValues.Count > 0)
            {
                // A field absent from a non-empty cache gets the undefined value for its type
                // directly; with an empty cache the typed readers below supply their own undefined
                // values.
                return Value.GetUndefinedFor(field.FieldType);
            }

			// Dispatch by declared field type; Price wraps the double reader, and an unlisted type
			// yields null.
			if (field.FieldType == typeof(Int64))
			{
				return ReadLongField(field);
			}
			if (field.FieldType == typeof(int))
			{
				return ReadIntField(field);
			}
			if (field.FieldType == typeof(Price))
			{
				return new Price(ReadDoubleField(field));
			}
			if (field.FieldType == typeof(double))
			{
				return ReadDoubleField(field);
			}
			if (field.FieldType == typeof(string))
			{
				return ReadStringField(field);
			}
			if (field.FieldType == typeof(Date))
			{
				return ReadDateField(field);
			}
			if (field.FieldType == typeof(DateTime) || field.FieldType == typeof(DateTime?))
			{
				return ReadDateTimeField(field);
			}
			return null;
		}
        #endregion

        #region Overrides
        /********************************************************/
        public event FieldsChangedDelegate FieldsChangedEvent;
        /// <summary>
        /// Always reports false; assignments are ignored.
        /// </summary>
        public bool IsSnapshot { get { return false; } set {} }
        public void Refresh() { }
        public bool Initialized { get { return true; } }

        /// <summary>
        /// Releases the series first, then tells the factory this key is gone, then drops the
        /// scale-factor reference if one was taken.
        /// </summary>
        protected override void dispose()
        {
            Log.Debug(this, "Dispose");

            releaseSeries();
            HistoricRTDRecordFactory.Instance.OnHistoricRecordDisposed(myKey);

            if (myUnitScaleFactors != null)
            {
                myUnitScaleFactors.DecrementRefCount();
            }
        }
        private void releaseSeries()
        {
            // Null check makes repeated calls harmless; afterwards CheckFieldsChanged returns at
            // once and isDynamic reports false.
            if (myFilteredTimeSeries != null)
            {
                // Both handlers are detached here before the series is released.
                myFilteredTimeSeries.DataReady -= myRangedTimeSeries_DataReady;
                myFilteredTimeSeries.StatusChangedEvent -= OnRangedTimeSeriesStatusChanged;
                myFilteredTimeSeries.DecrementRefCount();
                myFilteredTimeSeries = null;
            }
        }
        #endregion

        #region Helpers
        /************************************************************************/
        protected DateTime CalculateBarDate(DateTime lastDate, int index, DayOfWeekMask dowMask)
        {
            // Starts the traverser built from the mask's bit mask at or before lastDate, then
            // calls Decrement once per index step; index 0 returns that start, and rem carries the
            // traverser's state between steps.
            DayTraverser traverser = new DayTraverser(dowMask.BitMask, null);
            DateTime temp;
            int rem = 0;
            traverser.SetToSmallerOrEqualTime(out temp, lastDate);
            for (; index > 0; index--)
            {
                traverser.Decrement(ref temp, ref rem);
            }
            return temp;
        }
        protected void FireEventForEmptyBar(DateTime barTime)
        {
            // Guard makes a run of empty-bar checks fire one event until a real bar resets
            // myIsEmptyBar.
            if (myIsEmptyBar)
                return;
            myIsEmptyBar = true;
            if (StatusCode != StatusCode.Ok)
            {
                SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
            }
            if (FieldsChangedEvent != null)
            {
                // All fields are announced so consumers re-read them and see the undefined values.
                FieldsChangedEvent(this, GetFields());
            }

            releaseSeriesIfPossible();
        }

		private TimeSeriesIterator GetIterAtIndex()
		{
			// A non-negative index takes precedence over the index time.
			if (myIndex >= 0)
			{
				return myFilteredTimeSeries.GetIterAt(myIndex);
			}
			else
			{
				return myFilteredTimeSeries.GetIterAt(myIndexTime);
			}
		}
		/// <summary>
		/// No data yet always counts as a change, and a released adapter never does. A dynamic
		/// series always counts; otherwise a settled historic bar is skipped unless the indexed bar
		/// is real-time, the symbol is a weather forecast, the last bar time moved or the time is
		/// in the future with forward fill.
		/// </summary>
		private bool HasAdapterChanged()
		{
			if (hasData())
			{
				if (myFilteredTimeSeries != null)
				{
                    if (!isDynamic())
                    {
                        if ((myIndex < 0 || !myFilteredTimeSeries.IsRealTimeAt(myIndex))
                            && !myIsWeatherSymbol && (!Value.IsDefined(myIndexTime) || !myFilteredTimeSeries.IsRealTimeAt(myIndexTime))
                            && !HasAdapterLastBarTimeChanged() && !IsFutureWithForwardFill())
                        {
							return false;
                        }
                    }
                    return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
                return true;
			}
		}
        /// <summary>
        /// Forward fill requested for an index time later than now, checked against UtcNow.
        /// </summary>
        private bool IsFutureWithForwardFill()
        {
            return myFillOption== EFillOption.Forward && myIndexTime > DateTime.UtcNow;
        }
        
        private bool HasAdapterLastBarTimeChanged()
        {
            // Compares against the value saved by RecalculateEndpoints, using the same truncation
            // so both sides match.
            return myLastKnownLastBarTime != myAggregation.TruncateDateTime(myFilteredTimeSeries.LastBar, DayOfWeek.Friday);
        }
		protected void OnRangedTimeSeriesStatusChanged(StatusSource src)
		{
            // An Error whose description is not "Disconnected" is final: status is copied, an
            // empty field list is announced and the series released. A "Disconnected" error and
            // all other statuses go through the normal change check.
            if (src.StatusCode == StatusCode.Error && src.StatusDescription.ToString() != "Disconnected")
            {
                SetStatus(src.StatusCode, src.StatusDescription);
                if (FieldsChangedEvent != null)
                {
                    FieldsChangedEvent(this, new RecordField[] { });
                }
                releaseSeries();
            }
            else
            {
                CheckFieldsChanged();
            }
		}

        /// <summary>
        /// Entry point for data and status events; it decides between an empty bar, waiting and
        /// copying a real bar.
        /// </summary>
        protected void CheckFieldsChanged()
        {
            if (myFilteredTimeSeries == null)
            {     
                return;
            }
            if (!HasAdapterChanged())
            {
                return;
            }

            if (Value.IsDefined(myIndexTime))
            {
                // Index time inside the adapter's range but without a bar: it counts as empty if
                // there is no last bar yet, the requested end is not after it, later bars already
                // exist or the filter excludes that time; otherwise more data may still fill it,
                // so nothing happens.
                if (myFilteredTimeSeries.ContainsDateTimeInRange(myIndexTime)
                    && !myFilteredTimeSeries.ContainsDateTimeInBars(myIndexTime))
                {
                    if (myFilteredTimeSeries.LastBar == DateTime.MinValue || myFilteredTimeSeries.RequestedEndTime <= myIndexTime
                        || myFilteredTimeSeries.LastBar >= myIndexTime || !myFilteredTimeSeries.isDateTimeValidForFilter(myIndexTime))
                    {
                        myValues.Clear();
                        FireEventForEmptyBar(myIndexTime);
                        return;
                    }
                    return;
                }
                else
                {
                    // A bar exists at the index time, or the time is outside the range, so any
                    // earlier empty state is cleared.
                    myIsEmptyBar = false;
                }
            }            
            // Refreshed only after the change check, so the next HasAdapterChanged compares
            // against the last bar seen now.
            RecalculateEndpoints();

            if (!Value.IsDefined(myIndexTime))
            {
                // Index lookup past the end is empty: with 3 timeline entries, index 3 fires an
                // empty bar while index 2 reads Timeline[2].
                if (myFilteredTimeSeries.Timeline.Count <= myIndex)
                {
                    FireEventForEmptyBar(myIndexTime);
                    return;
                }
                else
                {
                    myIsEmptyBar = false;
                }
            }

            DateTime time = Value.IsDefined(myIndexTime) ? myIndexTime : myFilteredTimeSeries.Timeline[myIndex];
            CheckAndFireFieldsChangedIfNeeded(time);
        }

        /// <summary>
        /// Copies one bar into myValues and reports the fields whose stored values differ. When no
        /// bar is found nothing changes, status included. barTimeOverrideTicks of -1 keeps the
        /// bar's own time; any other value is taken as DateTime ticks.
        /// </summary>
        private void CheckAndFireFieldsChangedIfNeeded(DateTime time, long barTimeOverrideTicks = -1)
        {
            TimeSeriesFieldValues fieldValues = myFilteredTimeSeries.GetFieldValuesForDateTime(time);

            if (fieldValues == null)
            {
                return;
            }

            bool isIntegration = myFilteredTimeSeries.RangedTimeSeries.IsDataIntegration;
            List<RecordField> changedFields = new List<RecordField>();
            // Only derived fields whose Underlying is a different field are checked; when there
            // are none, every field of the bar is.
            List<TimeSeriesField> toCheck = fieldValues.FieldValues.Keys.Where(x => x.Underlying != x).ToList();

            if (toCheck.Count == 0)
            {
                toCheck = fieldValues.FieldValues.Keys.ToList();
            }
            foreach (KeyValuePair<TimeSeriesField, object> kvp in fieldValues.FieldValues)
            {
                // Open interest is skipped here and handled separately below.
                if (toCheck.Contains(kvp.Key) && kvp.Key != StandardFields.OpenInterest)
                {
                    if (ourMapping.ContainsKey(kvp.Key))
                    {
                        foreach (RecordField possible in ourMapping[kvp.Key])
                        {
                            // The comparison is between object references, so a value arriving in
                            // a new box is recorded as changed even when numerically equal.
                            if (!myValues.ContainsKey(possible) || myValues[possible] != kvp.Value)
                            {
                                changedFields.Add(possible);
                                myValues[possible] = kvp.Value;
                            }
                        }
                    }
					else if (isIntegration)
					{
						// Integration series try the "cloud_quant_" prefixed name first and fall
						// back to the bare name.
						RecordField newField = RecordFieldSet.MasterSet.FindByName("cloud_quant_"  + kvp.Key.Name);
						if (newField == null)
						{
							// already prefixed?
							newField = RecordFieldSet.MasterSet.FindByName(kvp.Key.Name);
						}
						
						if (newField != null && (!myValues.ContainsKey(newField) || myValues[newField] != kvp.Value))
                        {
                            changedFields.Add(newField);
                            myValues[newField] = kvp.Value;
                        }
					}
					else
					{
						RecordField newField = RecordFieldSet.MasterSet.FindByName(kvp.Key.Name);
						if (newField != null)
						{
							if (!myValues.ContainsKey(newField) || myValues[newField] != kvp.Value)
							{
								changedFields.Add(newField);
								myValues[newField] = kvp.Value;
							}
						}
					}
				}
            }

            // Fix OpenInterest min_val
            if (fieldValues.FieldValues.ContainsKey(StandardFields.OpenInterest))
            {
                // Open interest is stored as int: null gives Int32.MinValue, a double is truncated
                // and anything else is unboxed as int, so equal values compare equal and are not
                // reported again.
                Object oi = fieldValues.FieldValues[StandardFields.OpenInterest];
                int val = 0;
                if (oi == null)
                {
                    val = Int32.MinValue;
                }
                else if (oi.GetType() == typeof(double))
                {
                    val = (int)(double)oi;
                }
                else
                {
                    val = (int)oi;
                }
                if (!myValues.ContainsKey(StandardRecordFields.OPEN_INT)
                    || (int)myValues[StandardRecordFields.OPEN_INT] != val)
                {
                    changedFields.Add(StandardRecordFields.OPEN_INT);
                    myValues[StandardRecordFields.OPEN_INT] = val;
                }
            }

            // Bar time comes from the bar unless an override was given.
            DateTime barTimeToSet = barTimeOverrideTicks == -1 ? fieldValues.Time : new DateTime(barTimeOverrideTicks);

            if (myBarTime != barTimeToSet)
            {
                // BAR_TIME and DATE derive from the same time, so both are announced together.
                changedFields.Add(StandardRecordFields.BAR_TIME);
                changedFields.Add(StandardRecordFields.DATE);
                myBarTime = barTimeToSet;
            }
            // Status turns Ok on any successful copy, even with no changed fields.
            if (StatusCode != StatusCode.Ok)
            {
                SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
            }
            if (FieldsChangedEvent != null && changedFields.Count > 0)
            {
                FieldsChangedEvent(this, changedFields.ToArray());
            }

            // Called last so consumers have read the new values before the series may go away.
            releaseSeriesIfPossible();
        }

        private void releaseSeriesIfPossible()
        {
            // Nothing is released before the first bar or empty-bar decision.
            if (!hasData())
            {
                return;
            }

            // The series is kept while downloading and for real-time, future, floating-range or
            // dynamic bars, as any of these can still change.
            if (StatusCode != StatusCode.Downloading && !isRealtime() && !isFuture() && !isAutoRefresh() && !isDynamic())
            {
                releaseSeries();
            }
        }

        private bool isAutoRefresh()
        {
            // A floating range moves with time, so its series must stay subscribed.
            return myTimeRange != null && myTimeRange.IsFloating;
        }

        private bool isDynamic()
        {
            return myFilteredTimeSeries != null && myFilteredTimeSeries.RangedTimeSeries.IsDynamicSeries();
        }

        private bool hasData()
        {
            // Either a bar was copied or the requested time was judged empty.
            return Value.IsDefined(myBarTime) || myIsEmptyBar;
        }

        private bool isRealtime()
        {
            // An empty bar is never real-time; otherwise the bar is real-time when now falls
            // inside its aggregation period.
            if (myIsEmptyBar)
            {
                return false;
            }

            return myAggregation.IsInsideBar(myBarTime, DateTime.UtcNow);
        }

        private bool isFuture()
        {
            // Bar time not before the current UTC time.
            return myBarTime >= DateTime.UtcNow;
        }
        #endregion

        #region Statics
        /***************************************************************/
        // REMEMBER TO ALSO UPDATE THE HISTORY RECORD CACHE TO INCLUDE THESE FIELDS! see HistoricRTDRecordFactory.HISTORY_FIELDS //
        private static RecordField[] ourFields = new RecordField[]{            
            StandardRecordFields.OPEN, StandardRecordFields.HIGH, StandardRecordFields.LOW, StandardRecordFields.CLOSE, StandardRecordFields.LAST, StandardRecordFields.SETTLEMENT,
            StandardRecordFields.BAR_TIME, StandardRecordFields.DATE, StandardRecordFields.VOLUME, StandardRecordFields.OPEN_INT};
        /// <summary>
        /// Unadjusted counterparts, returned by GetDefinedUnadjustedFields.
        /// </summary>
        private static RecordField[] ourUnadjustedFields = new RecordField[]{
            StandardRecordFields.UNADJUSTED_OPEN, StandardRecordFields.UNADJUSTED_HIGH, StandardRecordFields.UNADJUSTED_LOW, StandardRecordFields.UNADJUSTED_CLOSE, StandardRecordFields.UNADJUSTED_LAST, StandardRecordFields.UNADJUSTED_VOLUME
        };
		/// <summary>
		/// Case-insensitive names used by IsUnadjustedFieldName; each starts with "Unadjusted ",
		/// which GetBaseFieldNameForUnadjusted strips.
		/// </summary>
		private static HashSet<string> ourUnadjustedFieldNames = new HashSet<string>(
			StringComparer.OrdinalIgnoreCase)
		{
			"Unadjusted Open",
			"Unadjusted High",
			"Unadjusted Low",
			"Unadjusted Close",
			"Unadjusted Last",
			"Unadjusted Volume"
		};
		private static RecordField[] ourBidAskFields = new RecordField[]
		{
			StandardRecordFields.BID, StandardRecordFields.ASK, StandardRecordFields.MIDPOINT
		};
		private static RecordField[] ourBidAskTimeFields = new RecordField[]
		{
			StandardRecordFields.BID_TIME, StandardRecordFields.ASK_TIME
		};
		private static RecordField[] ourLastTimeFields = new RecordField[]
		{
			StandardRecordFields.LAST_TIME_TS
		};
        /// <summary>
        /// Maps series fields to record fields for CheckAndFireFieldsChangedIfNeeded and
        /// GetMappedRecordField; series fields missing here fall back to a lookup by name in the
        /// master set.
        /// </summary>
        private static Dictionary<TimeSeriesField, RecordField[]> ourMapping = new Dictionary<TimeSeriesField, RecordField[]>()
		{
			{StandardFields.Open, new RecordField[]{StandardRecordFields.OPEN}},
			{StandardFields.High, new RecordField[]{StandardRecordFields.HIGH}},
			{StandardFields.Low, new RecordField[]{StandardRecordFields.LOW}},
			{StandardFields.Close, new RecordField[]{StandardRecordFields.CLOSE}},
			{StandardFields.Last, new RecordField[]{StandardRecordFields.LAST}},
			{StandardFields.Settlement, new RecordField[]{StandardRecordFields.SETTLEMENT}},
			{StandardFields.Volume, new RecordField[]{StandardRecordFields.VOLUME}},
			{StandardFields.OpenInterest, new RecordField[]{StandardRecordFields.OPEN_INT}},
			{StandardFields.UnadjustedOpen, new RecordField[]{StandardRecordFields.UNADJUSTED_OPEN}},
			{StandardFields.UnadjustedHigh, new RecordField[]{StandardRecordFields.UNADJUSTED_HIGH}},
			{StandardFields.UnadjustedLow, new RecordField[]{StandardRecordFields.UNADJUSTED_LOW}},
			{StandardFields.UnadjustedClose, new RecordField[]{StandardRecordFields.UNADJUSTED_CLOSE}},
			{StandardFields.UnadjustedLast, new RecordField[]{StandardRecordFields.UNADJUSTED_LAST}},
			{StandardFields.UnadjustedVolume, new RecordField[]{StandardRecordFields.UNADJUSTED_VOLUME}},
			{StandardFields.Bid, new RecordField[]{StandardRecordFields.BID}},
			{StandardFields.Ask, new RecordField[]{StandardRecordFields.ASK}}
		};


        #endregion
    }
}
