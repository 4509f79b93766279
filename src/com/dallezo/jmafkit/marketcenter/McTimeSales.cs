/*
 * Keeps a time-and-sales tick list for one symbol, made of historical ticks downloaded in chunks
 * from the market center session and live ticks built from changes to the symbol's active record.
 * The constructor resolves the symbol's format definition, record, time zone offset, ergonomic
 * name and symbol info, registering itself as a listener on each, and then tries the first history
 * request. That request is sent only once the time zone offset, delay and symbol info are known,
 * so the callbacks that supply them retry it. Server chunks are matched by client data, made
 * unique in time and appended to the history list. Status changes are relayed to status listeners,
 * and content changes to time-sales listeners.
 */
using System;
using System.Collections.Generic;
using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.mapping;
using com.dallezo.jmaf.symbolinfo;
using com.dallezo.jmaf.timesales;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using System.IO;

using LanriLia.NetworkDataHandlers;
using LanriLia.IOHelpers;
using CommonUtility;
using LanriLia.CommonUtils;

namespace com.dallezo.jmafkit.marketcenter {
    public class McTimeSales : RecordEventsAdapter, ActiveRecordListener, ErgonomicNameListener, FormatDefinitionUpdateListener, TimeZoneOffsetListener, TimeSalesProvider, StatusSource, IDisposable, SymbolInfoListener, StatusListener, MappingListener {

	private readonly static RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(McTimeSales));

	public const int DISPLAY_LOCAL_TIME = 0;
	public const int DISPLAY_EXCHANGE_TIME = 1;
	public const int DISPLAY_GMT_TIME = 2;

	public const bool USE_CACHE = false;
	private bool myIsDynamic = true;
	/// <summary>
	/// Chunk size for each history request; the constructor replaces a zero or negative value from
	/// the request data with 1200.
	/// </summary>
	private int myNumberOfTicksPerRequest = 1200;// in chunks of number of requested tics

	private DateTime myTimeFrom = DateTime.MinValue;
	private DateTime myTimeTo = DateTime.MinValue;
	private McSession mySession;
	private List<TimeSalesListener> myTimeSalesListeners = new List<TimeSalesListener>();
	private string mySymbol;
	private bool amISpreadSymbol;
	/// <summary>
	/// Counts Clone calls against Dispose calls, since Clone hands out this same instance; teardown
	/// runs only when the count falls back to zero.
	/// </summary>
	private int myReferenceCount = 1;
	private int myDisplayTimeType;
	private bool myNoHistoricalQuotes;
	/// <summary>
	/// Upper bound on history plus live ticks; zero or less means no bound, because
	/// TotalTicsLimitReached requires a positive value.
	/// </summary>
	private int myTicsLimit;
	private TimeSalesRequestData requestData;
	private bool unlimitedHistory;

	private string myPriceFilter;
	private string myValueFilter;
	private string mySizeFilter;
	private string myBrokerIDFilter;
	private bool myTradesOnlyFilter;
	private bool myQuotesOnlyFilter;
	private string myQualifiersFilter;

	private ActiveRecord myRecord;
	private TimeZoneOffset myTimeZoneOffset;
	private LiveFormatDef myLiveFormatDef;
	private ErgonomicName myErgonomicName;
	private SymbolInfoProvider mySymbolInfo;

	private List<StatusListener> myStatusListeners = new List<StatusListener>();
	private int myStatus = StatusSource_Status.OK;
	private SimpleStatusDescription myStatusDescription = new SimpleStatusDescription("OK");
	/// <summary>
	/// Set to 1 when a symbol's resources are acquired and decremented by RemoveRecordListeners,
	/// which returns early at zero so the same resources are not disposed twice.
	/// </summary>
	private int myRecordReferenceCount = 0; // just a flag to indicate that we are using the references (to avoid 2x dispose)

	/// <summary>
	/// History ticks ordered newest first, so the last element is the oldest downloaded tick; each
	/// older chunk is appended at the end.
	/// </summary>
	private List<TimeSalesData> myHistoryTicks = new List<TimeSalesData>();
	/// <summary>
	/// Live ticks ordered oldest first; MergeRealTimeTick keeps this order by inserting late
	/// arrivals after the last tick that is not newer.
	/// </summary>
	private List<TimeSalesData> myRealTimeTicks = new List<TimeSalesData>();
	/// <summary>
	/// Number of leading live ticks that already carry trend info, so incremental trend updates
	/// start at this index.
	/// </summary>
	private int myTrendedRealTimeCount = 0;

	/// <summary>
	/// Running ask, bid and trade baseline handed to TimeSalesUtil.UpdateTrendInfo as each live
	/// tick is processed in order.
	/// </summary>
	private AskBidTradePrices lastRealTimeValues = new AskBidTradePrices(0, 0, 0);
	private AskBidTradePrices initialRealTimeValues = null;

	private int myTimeDisplayType;
	/// <summary>
	/// Client data of the latest history request; OnTimeAndSales drops any reply carrying a
	/// different value.
	/// </summary>
	private int myClientData;
	private bool myIsForex;
	private bool myIsIndex;
	/// <summary>
	/// Start and end begin equal, so the first SendSubscribeQuery passes its end-before-start
	/// guard; they are replaced there before anything is sent.
	/// </summary>
	private DateTime myCurrentIntervalStart = DateTime.UtcNow;
	private DateTime myCurrentIntervalEnd;
	/// <summary>
	/// Set only when a packet is actually built, so SendInitialRequest keeps retrying while offset,
	/// delay or symbol info are still unknown.
	/// </summary>
	private bool myInitialRequestSent = false;
	private bool timeZoneOffsetKnown = false;
	private bool isDelayKnown = false;
	private int minutesDelay;
	private string exchange;
	/// <summary>
	/// Set by RequestMoreData; the next matching OnTimeAndSales clears the history list before
	/// merging, then resets the flag.
	/// </summary>
	private bool myMarkForCleanupWithNextUpdate;

	/// <summary>
	/// Copies the request settings, then registers for CID mappings, resolves the symbol's
	/// resources through the Symbol setter, joins the session's communication events and finally
	/// tries the initial request, which needs the resources set up before it.
	/// </summary>
	public McTimeSales(McSession session, TimeSalesRequestData requestData) {
	    myCurrentIntervalEnd = myCurrentIntervalStart;
	    this.mySession = session;
	    this.requestData = requestData;
	    myTimeFrom = requestData.TimeFrom;
	    myTimeTo = requestData.TimeTo;
	    unlimitedHistory = requestData.UnlimitedHistory;
	    myDisplayTimeType = requestData.DisplayTimeType;
	    myTimeDisplayType = requestData.DisplayTimeType;
	    myIsDynamic = requestData.Dynamic;
	    myNoHistoricalQuotes = requestData.NoHistoricalQuotes;
	    myNumberOfTicksPerRequest = requestData.NumberOfTicksPerRequest;
	    if (myNumberOfTicksPerRequest <= 0)
		myNumberOfTicksPerRequest = 1200;
	    string symbol = requestData.Symbol;

	    myPriceFilter = requestData.PriceFilter;
	    myValueFilter = requestData.ValueFilter;
	    mySizeFilter = requestData.SizeFilter;
	    myBrokerIDFilter = requestData.BrokerIDFilter;
	    myTradesOnlyFilter = requestData.TradesOnlyFilter;
	    myQuotesOnlyFilter = requestData.QuotesOnlyFilter;
	    myQualifiersFilter = requestData.QualifiersFilter;

	    RequestCIDMapping();
	    Symbol = symbol; // will add listeners, if needs to be
	    session.AddCommunicationEventsListener(this);

	    SendInitialRequest();
	}

	/// <summary>
	/// Returns the constant USE_CACHE; while it is false, RecalculateTimeSales, TrimTics and
	/// TotalTicsLimitReached include the history list.
	/// </summary>
	public virtual bool UseCache() {
		return USE_CACHE;
	}

	/// <summary>
	/// The three field readers return null, Price.undefinedInt or Price.undefined while no record
	/// has been resolved.
	/// </summary>
	public virtual object GetFieldValue(ActiveField activeField) {
		if (myRecord == null) return null;
		return myRecord.ReadField(activeField);
	}

	public virtual int GetIntFieldValue(ActiveField activeField) {
		if (myRecord == null) return Price.undefinedInt;
		return myRecord.ReadIntField(activeField);
	}

	public virtual double GetDoubleFieldValue(ActiveField activeField) {
		if (myRecord == null) return Price.undefined;
		return myRecord.ReadDoubleField(activeField);
	}

	/// <summary>
	/// Duplicate registrations are ignored, so each listener receives one notification per change.
	/// </summary>
	public virtual void AddTimeSalesListener(TimeSalesListener timeSalesListener) {
		if (!myTimeSalesListeners.Contains(timeSalesListener))
			myTimeSalesListeners.Add(timeSalesListener);
	}

	public virtual void RemoveTimeSalesListener(TimeSalesListener timeSalesListener) {
		myTimeSalesListeners.Remove(timeSalesListener);
	}

	/// <summary>
	/// Returns this same instance and bumps the reference count, so every Clone must be matched by
	/// one Dispose.
	/// </summary>
	public virtual object Clone() {
		myReferenceCount++;
		return this;
	}

	/// <summary>
	/// At count zero the session listener and all symbol resources are released; the mapping
	/// listener is removed on every call, whatever the count.
	/// </summary>
	public virtual void Dispose() {
		myReferenceCount--;
		if (myReferenceCount == 0) {
			mySession.RemoveCommunicationEventsListener(this);
			RemoveListeners();
		}
		RemoveMappingListener();
	}

	public override string SymbolName {
		get { return Symbol; }
	}

	private string Symbol {
		get { return mySymbol; }
		set {
			// An empty or null value with an existing symbol releases the resources and notifies
			// listeners, but mySymbol keeps its old value.
			if (value == null || "".Equals(value)) {
				if (mySymbol != null) {
					RemoveListeners();
					OnContentChanged(0);
					return;
				}
			}
			// The comparison ignores case, so "abc" after "ABC" leaves all resources in place.
			if (value != null && !value.Equals(mySymbol, StringComparison.CurrentCultureIgnoreCase)) {
				if (mySymbol != null)
					RemoveListeners();

				mySymbol = value;
				// Example: "EURUSD-FX" is flagged forex by the upper-case suffix test and "$SPX"
				// is flagged index by the leading "$"; these flags choose which live ticks
				// OnFieldsChanged builds.
				amISpreadSymbol = SpreadSymbolParser.Instance.IsSpreadSymbol(mySymbol);
				myIsForex = mySymbol.ToUpper().EndsWith("-FX");
				myIsIndex = mySymbol.StartsWith("$");
				RawSymbolName rawSymbolName = new RawSymbolName(mySymbol);

				SymbolPropertiesSession symbolPropertiesSession = mySession;
				myLiveFormatDef = symbolPropertiesSession.GetFormatDefinitionFor(rawSymbolName);
				myLiveFormatDef.AddFormatDefinitionUpdateListener(this);

				ActiveRecordSession activeRecordSession = mySession;
				myRecord = activeRecordSession.GetActiveRecordFor(rawSymbolName);
				// Takes the record's current status before listening, so this object starts in the
				// same state as its record.
				SetState(myRecord.Status, null);
				myRecord.AddStatusListener(this);

				myTimeZoneOffset = symbolPropertiesSession.GetTimeZoneOffsetFor(rawSymbolName);
				myTimeZoneOffset.AddTimeZoneOffsetListener(this);

				myErgonomicName = symbolPropertiesSession.GetErgonomicNameFor(rawSymbolName);
				myErgonomicName.AddErgonomicNameListener(this);

				// Marks that the resources above are held, which lets RemoveRecordListeners
				// dispose them once.
				myRecordReferenceCount = 1;

				mySymbolInfo = mySession.GetSymbolInfoFor(mySymbol);
				mySymbolInfo.AddSymbolInfoListener(this);

				// int.MinValue in a record field means unknown; SendSubscribeQuery refuses to send
				// until both the offset and the delay are known.
				timeZoneOffsetKnown = myRecord.ReadIntField(StandardActiveFields.EXCHANGE_GMT_OFFSET) != int.MinValue;
				minutesDelay = myRecord.ReadIntField(StandardActiveFields.MINUTES_DELAYED);
				exchange = (string)myRecord.ReadField(StandardActiveFields.EXCHANGE);

				isDelayKnown = minutesDelay != int.MinValue;
				// A negative delay that is still known is clamped to zero.
				if (minutesDelay < 0)
					minutesDelay = 0;

				UpdateHighLowData();
			}
		}
	}

	/// <summary>
	/// Changing the type reformats every stored tick through RecalculateTimeSales; setting the same
	/// value does nothing.
	/// </summary>
	public virtual int TimeDisplayType {
		set
		{
			if (myTimeDisplayType != value)
			{
				myTimeDisplayType = value;
				RecalculateTimeSales();
			}
		}
	}

	/// <summary>
	/// Always replaces the description, even with null, and calls each status listener with the old
	/// and new codes; a throwing listener is logged so the rest are still called.
	/// </summary>
	private void SetState(int code, string description) {
		logger.trace("McTimeSales.setState(" + code + ", " + description + ")");
		int oldStatus = myStatus;
		myStatus = code;
		myStatusDescription = new SimpleStatusDescription(description);
		for (int i = 0; i < myStatusListeners.Count; i++) {
		    try {
			myStatusListeners[i].OnStatusChanged(this, oldStatus, myStatus);
		    } catch (Exception e) {
			logger.error("", e);
		    }
		}
	}

	/// <summary>
	/// Reapplies the current format definition and time zone to each stored tick, then sends one
	/// content-changed notice with no dynamic updates.
	/// </summary>
	private void RecalculateTimeSales() {
		if (!UseCache()) {
			for (int i = 0; i < myHistoryTicks.Count; i++) {
				TimeSalesData data = myHistoryTicks[i];
				data.OnFormatDefinitionChanged(myLiveFormatDef.FormatDefinition);
				data.OnTimeZoneChanged(myTimeDisplayType, myTimeZoneOffset);
			}
		}
		for (int i = 0; i < myRealTimeTicks.Count; i++) {
			TimeSalesData data = myRealTimeTicks[i];
			data.OnFormatDefinitionChanged(myLiveFormatDef.FormatDefinition);
			data.OnTimeZoneChanged(myTimeDisplayType, myTimeZoneOffset);
		}
		OnContentChanged(0);
	}

	public virtual ActiveRecord ActiveRecord {
	    get { return myRecord; }
	}

	public virtual TimeZoneOffset TimeZoneOffset {
	    get { return myTimeZoneOffset; }
	}

	public virtual LiveFormatDef LiveFormatDef {
	    get { return myLiveFormatDef; }
	}

	public virtual ErgonomicName ErgonomicName {
	    get { return myErgonomicName; }
	}

	/// <summary>
	/// Besides detaching, clears the cached trading date and high/low prices so IsHighLowPrice
	/// cannot match values from a previous symbol.
	/// </summary>
	private void RemoveListeners() {
		RemoveRecordListeners();
		RemoveSessionInfoListener();
		currentTradingDate = DateTime.MinValue;
		currentHighPrice = Price.undefined;
		currentLowPrice = Price.undefined;
		actual52WkHigh = Price.undefined;
		actual52WkLow = Price.undefined;
    }

	private void RemoveRecordListeners() {
		if (myRecordReferenceCount <= 0)
			return;
		// Each resource is detached before it is disposed so no callback reaches this object after
		// disposal.
		if (myLiveFormatDef != null) {
			myLiveFormatDef.RemoveFormatDefinitionUpdateListener(this);
			myLiveFormatDef.Dispose();
		}
		if (myTimeZoneOffset != null) {
			myTimeZoneOffset.RemoveTimeZoneOffsetListener(this);
			myTimeZoneOffset.Dispose();
		}
		if (myErgonomicName != null) {
			myErgonomicName.RemoveErgonomicNameListener(this);
			myErgonomicName.Dispose();
		}
		if (myRecord != null) {
			myRecord.RemoveStatusListener(this);
			RemoveActiveRecordListener();
			myRecord.Dispose();
		}
		myRecordReferenceCount--;
	}

	private void RemoveSessionInfoListener() {
		if (mySymbolInfo != null) {
			mySymbolInfo.RemoveSymbolInfoListener(this);
			mySymbolInfo.Dispose();
		}
	}

	private bool recordListenerAdded = false;

	/// <summary>
	/// The flag keeps the record from receiving this listener twice; high/low data is reread once
	/// the listener is attached.
	/// </summary>
	private void AddActiveRecordListener() {
		if (!recordListenerAdded) {
		    myRecord.AddActiveRecordListener(this);
		    recordListenerAdded = true;
		    UpdateHighLowData();
		}
	}

	private void RemoveActiveRecordListener() {
		if (recordListenerAdded) {
		    myRecord.RemoveActiveRecordListener(this);
		    recordListenerAdded = false;
		}
	}

	private bool historicalDataComplete = false;

	/// <summary>
	/// Under a lock, resets live ticks, the trend baseline and the history list, tells listeners to
	/// drop their view, then requests the first chunk. Nothing is reset once a request has been
	/// sent, until OnConnected or Refresh clears the flag.
	/// </summary>
	private void SendInitialRequest() {
		lock (this) {
			if (mySession.Connected) {
				if (!myInitialRequestSent) {
				    lastRealTimeValues = new AskBidTradePrices(0, 0, 0);
				    myRealTimeTicks.Clear();
				    myTrendedRealTimeCount = 0;
				    // A new list rather than Clear, so code already holding the old list keeps its
				    // contents.
				    myHistoryTicks = new List<TimeSalesData>();
				    historicalDataComplete = false;
				    NotifyListenersOnTSInvalidated();
				    SendSubscribeQuery(true, myNumberOfTicksPerRequest);
				}
			} else {
				SetState(StatusSource_Status.ERROR, "Not connected!");
			}
		}
	}

	/// <summary>
	/// Builds and sends one history request packet. Status turns DOWNLOADING before the readiness
	/// check, so a skipped request leaves that state until a later callback retries.
	/// </summary>
	private void SendSubscribeQuery(bool initialRequest, int ticCount) {
	    if (myCurrentIntervalEnd < myCurrentIntervalStart)
		return;
	    SetState(StatusSource_Status.DOWNLOADING, "Downloading...");

	    // Skipping leaves myInitialRequestSent false, so OnTimeZoneOffsetChanged, OnQuotesSnapshot
	    // and OnSymbolInfoChanged can resend once their data arrives.
	    if (!timeZoneOffsetKnown || !isDelayKnown || !mySymbolInfo.SymbolInfoValid) {
		logger.debug("McTimeSales.sendSubscribeQuery skipped for now for symbol " + mySymbol);
		return;
	    }
	    // A non-dynamic provider wants no live data, so it releases the record resources before
	    // its first download.
	    if (!myIsDynamic)
		RemoveRecordListeners();

	    logger.debug("McTimeSales.sendSubscribeQuery(initialRequest); initialRequest = " + initialRequest + " for " + ticCount + " ticks");
	    requestData.DebugCallback?.Invoke("McTimeSales.sendSubscribeQuery(initialRequest); initialRequest = " + initialRequest + " for " + ticCount + " ticks");

	    myInitialRequestSent = true;

	    try {
		bool blockTradesOnly = requestData.OnlyBlockTrades;
		byte[] data;

		using (MemoryStream dataStream = new MemoryStream()) {
		    NetworkBinaryWriter dataWriter = new NetworkBinaryWriter(dataStream);
		    // Packet layout: a fixed leading byte, the int client data, the symbol as a
		    // byte-length string, the start and end times, a short option count, then each key and
		    // value.
		    dataWriter.Write((byte)69);
		    // A fresh client data per request means replies to any earlier request are ignored by
		    // OnTimeAndSales.
		    myClientData = McSession.GetAndIncrementClientData();

		    dataWriter.Write(myClientData);
		    dataWriter.writeByteEncodedPascalString(mySymbol);

		    if (initialRequest) {
			// if no specific time set, use "now"
			DateTime requestEnd = myTimeTo;
			DateTime requestedStartingTimeGMT = myTimeFrom;
			logger.debug("GMT end time: " + requestEnd);
			DateTime now = DateTime.UtcNow;
			now = now.TruncatedToSecondPrecision();

			// An open or future end is clamped to one minute after now; only then does a dynamic
			// provider attach for live ticks. Example: now 12:00:00 UTC with no TimeTo gives end
			// 12:01:00, and with unlimited history the start is 28 days before that.
			if (requestEnd == DateTime.MinValue || requestEnd > now + TimeSpan.FromMinutes(1)) {
			    if (myIsDynamic) {
				AddActiveRecordListener();
			    }
			    requestEnd = now + TimeSpan.FromMinutes(1);
			}
			myCurrentIntervalEnd = requestEnd;
			if (unlimitedHistory) {
			    myCurrentIntervalStart = requestEnd - TimeSpan.FromDays(28);
			} else {
			    myCurrentIntervalStart = requestedStartingTimeGMT;
			}
		    } else {
			// Follow-up chunks end one second before the oldest history tick, or the first live
			// tick when there is no history. Example: oldest tick at 09:30:15.250 gives an end of
			// 09:30:14.
			if (myHistoryTicks.Count > 0 || myRealTimeTicks.Count > 0) {
			    TimeSalesData tickData;
			    if (myHistoryTicks.Count > 0) {
				tickData = myHistoryTicks[myHistoryTicks.Count - 1];
			    } else {
				tickData = myRealTimeTicks[0];
			    }
			    if (tickData != null) {
				myCurrentIntervalEnd = tickData.DateTime.TruncatedToSecondPrecision() - TimeSpan.FromSeconds(1);
			    } else {
				myCurrentIntervalEnd = myCurrentIntervalStart - TimeSpan.FromSeconds(1);
			    }
			} else {
			    // With no ticks at all the end becomes one second before the start, which the
			    // check below turns into an OK status with nothing sent.
			    if (myCurrentIntervalStart != DateTime.MinValue) {
				myCurrentIntervalEnd = myCurrentIntervalStart - TimeSpan.FromSeconds(1);
			    }
			}
		    }

		    // An empty or inverted interval means history is exhausted; the partly written packet
		    // is dropped.
		    if (myCurrentIntervalEnd <= myCurrentIntervalStart) {
			SetState(StatusSource_Status.OK, "OK");
			return;
		    }

		    logger.trace("SENT request time from (UTC) = " + myCurrentIntervalStart);
		    logger.trace("SENT request time to (UTC) = " + myCurrentIntervalEnd);
		    logger.trace("SENT request tic count = " + ticCount);
		    // Newer protocols take epoch seconds; older ones take the IOHelpers time encoding.
		    if (McSession.SupportsProtocol(285)) {
			dataWriter.Write(myCurrentIntervalStart.GetEpochSeconds());
			dataWriter.Write(myCurrentIntervalEnd.GetEpochSeconds());
		    } else {
			dataWriter.Write(LanriLia.IOHelpers.IOHelpers.ConvertTime(myCurrentIntervalStart));
			dataWriter.Write(LanriLia.IOHelpers.IOHelpers.ConvertTime(myCurrentIntervalEnd));
		    }
	
		    Dictionary<string, string> optionsMap = new Dictionary<string, string>();
		    optionsMap["NTICSEAL"] = "T";

		    // Block-trade mode ignores the option override and all filters, asking only for trades
		    // whose value is at least the exchange's minimum block size.
		    if (blockTradesOnly) {
			optionsMap["NTICS"] = Convert.ToString(ticCount);
			optionsMap["TRADESONLY"] = "T";
			double minimumBlockTradeSize = MinBlockTrade;
			optionsMap["VALUE"] = "\">=" + minimumBlockTradeSize + "\"";
		    } else {
			// The override is "KEY=VALUE;KEY=VALUE"; pairs without exactly two parts are skipped,
			// and both sides are upper-cased. NTICS and the filters are written afterwards, so
			// they replace the same keys from the override.
			if (!string.IsNullOrWhiteSpace(requestData.OptionsStringOverride)) {
			    foreach (string optPair in requestData.OptionsStringOverride.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries)) {
				string[] keyValue = optPair.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
				if (keyValue.Length == 2) {
				    optionsMap[keyValue[0].ToUpperInvariant()] = keyValue[1].ToUpperInvariant();
				}
			    }
			}
			if (requestData.UseLittleEndian) {
			    optionsMap["BYTEORDER"] = "small";
			}
			optionsMap["NTICS"] = Convert.ToString(ticCount);
			// Trades-only wins when both trade and quote filters are set.
			if (myTradesOnlyFilter) {
			    optionsMap["TRADESONLY"] = "T";
			} else if (myQuotesOnlyFilter) {
			    optionsMap["QUOTEONLY"] = "T";
			}
			// Filter expressions are sent wrapped in double quotes.
			if (!string.IsNullOrWhiteSpace(myPriceFilter)) {
			    optionsMap["PRICE"] = "\"" + myPriceFilter + "\"";
			}
			if (!string.IsNullOrWhiteSpace(myValueFilter)) {
			    optionsMap["VALUE"] = "\"" + myValueFilter + "\"";
			}
			if (!string.IsNullOrWhiteSpace(mySizeFilter)) {
			    optionsMap["SIZE"] = "\"" + mySizeFilter + "\"";
			}
			if (!string.IsNullOrWhiteSpace(myBrokerIDFilter)) {
			    optionsMap["BROKERID"] = "\"" + myBrokerIDFilter + "\"";
			}
			if (!string.IsNullOrWhiteSpace(myQualifiersFilter)) {
			    optionsMap["QUALIFIERS"] = "\"" + myQualifiersFilter + "\"";
			}
		    }

		    dataWriter.Write((short)optionsMap.Count);
		    logger.trace("Options:");
		    requestData.DebugCallback?.Invoke("Options:");
		    foreach (string key in optionsMap.Keys) {
			dataWriter.writeByteEncodedPascalString(key);
			// Protocol 280 and later take values with an int length prefix; older ones a byte
			// length.
			if (McSession.SupportsProtocol(280)) {
			    dataWriter.writeIntEncodedPascalString(optionsMap[key]);
			} else {
			    dataWriter.writeByteEncodedPascalString(optionsMap[key]);
			}
			logger.trace(key + " = " + optionsMap[key]);
			requestData.DebugCallback?.Invoke(key + " = " + optionsMap[key]);
		    }

		    dataWriter.Flush();
		    data = dataStream.ToArray();
		}

		mySession.SendPacketToServer(data);
	    } catch (Exception) {
		throw;
	    }
	}


	/// <summary>
	/// Ignored unless status is OK, so no new chunk is asked for while one is downloading or after
	/// an error.
	/// </summary>
	public virtual void RequestMoreData(int ticCount, bool cleanUpExistingData) {
	    if (Status == StatusSource_Status.OK) {
		myMarkForCleanupWithNextUpdate = cleanUpExistingData;
		InternalRequestMoreData(ticCount);
	    }
	}

	public virtual void RequestMoreData() {
		RequestMoreData(myNumberOfTicksPerRequest, false);
	}

	/// <summary>
	/// Trims and notifies only when the new limit is already reached; raising or clearing it does
	/// not bring dropped ticks back.
	/// </summary>
	public virtual int TotalTicsLimit {
		set {
			if (myTicsLimit != value) {
				myTicsLimit = value;
				if (TotalTicsLimitReached) {
					TrimTics();
					OnContentChanged(0);
				}
			}
		}
    }

	public virtual bool TotalTicsLimitReached {
		get { return !UseCache() && myTicsLimit > 0 && (myHistoryTicks.Count + myRealTimeTicks.Count) >= myTicsLimit; }
	}

	/// <summary>
	/// Block-trade threshold derived from the exchange read from the record; unset until the
	/// symbol's record has given an exchange.
	/// </summary>
	public virtual double MinBlockTrade {
		get { return TimeSalesUtil.GetMinBlockTradeSize(exchange); }
	}

	/// <summary>
	/// Dynamic providers return at once; a static one resets its interval to now and downloads
	/// again from scratch.
	/// </summary>
	public virtual void Refresh() {
		if (myIsDynamic)
			return;
		myCurrentIntervalStart = DateTime.UtcNow;
		myCurrentIntervalEnd = myCurrentIntervalStart;
		myInitialRequestSent = false;
		SendInitialRequest();
	}

	/// <summary>
	/// Oldest history ticks are removed first, from the end of the list. Once history is empty, the
	/// oldest live ticks are removed from the front of their list.
	/// </summary>
	private void TrimTics() {
		if (UseCache())
			return;
		if (TotalTicsLimitReached) {
			// Example: limit 100, history 80, live 30: ten history ticks go, leaving 70 plus 30.
			while (myHistoryTicks.Count > 0 && myTicsLimit < myHistoryTicks.Count + myRealTimeTicks.Count) {
				myHistoryTicks.RemoveAt(myHistoryTicks.Count - 1);
			}
			// Only reached with history empty or under the limit; each dropped live tick also
			// lowers the trended count so incremental trends resume at the right index.
			while (myTicsLimit < myRealTimeTicks.Count && myRealTimeTicks.Count > 0) {
				myRealTimeTicks.RemoveAt(0);
				if (myTrendedRealTimeCount > 0)
					myTrendedRealTimeCount--;
			}
		}
	}

	private void MergeHistoryTicks(List<TimeSalesData> newTicks) {
	    // There are many trades on our servers with exactly the same sub-millisecond time
	    //   we need to maintain a best guess of how it was sorted there and also make sure we 
	    //   don't loose the ones we have now and that all trades have different times
	    //   but still are sorted as in the original set that we're fetching

	    if ((myHistoryTicks.Count > 0) && (newTicks.Count > 0) && (myHistoryTicks[myHistoryTicks.Count - 1].DateTime <= newTicks[newTicks.Count - 1].DateTime)) {
		// When the newest incoming tick is not older than the oldest stored one, stored ticks from
		// the end backwards that fall within that tick's second are restamped just after it, 100
		// ticks (10 microseconds) apart, keeping times distinct. The loop stops before index 0.
		DateTime lat = newTicks[newTicks.Count-1].DateTime;
		int ix = 1;

		for (int i = myHistoryTicks.Count - 1; i > 0 && myHistoryTicks[i].DateTime <= lat.TrimMilliseconds() + TimeSpan.FromMilliseconds(999); i--) {
		    myHistoryTicks[i].DateTime = lat + TimeSpan.FromTicks(ix * 100);
		    ix++;
		}
	    }

	    // Incoming ticks are ascending in time, so adding them in reverse keeps the history list
	    // newest first.
	    for (int i = newTicks.Count - 1; i >= 0; i--) {
		myHistoryTicks.Add(newTicks[i]);
	    }

	    TrimTics();
	}

	/// <summary>
	/// Returns the index where an out-of-order tick was inserted, or -1 when it was appended at the
	/// end.
	/// </summary>
	private int MergeRealTimeTick(TimeSalesData tick, bool insertPrevious) {
	    int inserted_at;
	    DateTime tickTime = tick.DateTime;
	    // Scans back for the last tick not newer than the new one; -1 means every stored tick is
	    // newer.
	    for (inserted_at = myRealTimeTicks.Count - 1; inserted_at >= 0; inserted_at--) {
		if (myRealTimeTicks[inserted_at].DateTime <= tickTime) {
		    break;
		}
	    }
	    int shown_at = -1;
	    if (inserted_at == myRealTimeTicks.Count - 1) {
		myRealTimeTicks.Add(tick);
	    } else if (insertPrevious) {
		if (inserted_at >= 0) {
		    myRealTimeTicks.Insert(inserted_at + 1, tick);
		    shown_at = inserted_at + 1;
		} else {
		    myRealTimeTicks.Insert(0, tick);
		    shown_at = 0;
		}
		// An insertion shifts every later baseline, so trends are rebuilt from the start.
		UpdateRealTimeTrends(true);
	    }
	    TrimTics();
	    return shown_at;
	}

	/// <summary>
	/// Passing true resets the running ask, bid and trade baseline and recomputes trend info for
	/// every live tick. Passing false updates only the live ticks added since the last run.
	/// </summary>
	private void UpdateRealTimeTrends(bool forceCompleteRecalculate) {
	    int size = myRealTimeTicks.Count;
	    int i;
	    if (forceCompleteRecalculate) {
		if (initialRealTimeValues != null)
		    lastRealTimeValues = initialRealTimeValues;
		else
		    lastRealTimeValues = new AskBidTradePrices(0, 0, 0);
		i = 0;
	    } else {
		// Trimming can leave the trended count above the list size, hence the Math.Min.
		i = Math.Min(myTrendedRealTimeCount, size);
	    }
	    for (; i < size; i++) {
		TimeSalesUtil.UpdateTrendInfo(myRealTimeTicks[i], lastRealTimeValues);
	    }
	    myTrendedRealTimeCount = size;
	}

	private void OnContentChanged(int numberOfDynamicUpdates) {
		OnContentChanged(numberOfDynamicUpdates, -1);
	    }

	private void OnContentChanged(int numberOfDynamicUpdates, int newPosition) {
	    // Trends are extended before listeners are called so they read up-to-date trend info.
	    if (numberOfDynamicUpdates > 0)
		UpdateRealTimeTrends(false);

	    if (myTimeSalesListeners != null) {
		for (int i = 0; i < myTimeSalesListeners.Count; i++) {
		    try {
			TimeSalesListener listener = myTimeSalesListeners[i];
			if (listener != null) {
			    listener.OnTimeSalesContentChanged(numberOfDynamicUpdates, newPosition);
			}
		    } catch (Exception e) {
			logger.error("", e);
		    }
		}
	    }
	}

	/// <summary>
	/// Tells each time-sales listener to drop its view; a throwing listener is logged and the
	/// others still run.
	/// </summary>
	private void NotifyListenersOnTSInvalidated() {
	    if (myTimeSalesListeners != null) {
		for (int i = 0; i < myTimeSalesListeners.Count; i++) {
		    try {
			TimeSalesListener listener = myTimeSalesListeners[i];
			if (listener != null) {
			    listener.OnTimeSalesContentInvalidated();
			}
		    } catch (Exception e) {
			logger.error("", e);
		    }
		}
	    }
	}

	/**
	 * Implementation of ActiveRecordListener
	 */
	public virtual void OnFieldsChanged(ActiveRecord record, ActiveField[] changedFields) {
	    // Turns record field changes into live ticks. Status bit tests pick the kind of trade
	    // change; forex symbols get bid and ask quote ticks on plain bid/ask changes, other
	    // non-index symbols only on the special bid/ask bits, and indexes only trades.
	    if (!myIsDynamic)
		return;
	    UpdateHighLowData(record, changedFields);

	    bool formTTradeChanged = false;
	    bool bidTradeChanged = false;
	    bool askTradeChanged = false;
	    bool rebuildAll = false;
	    bool specialBidTradeChanged = false;
	    bool specialAskTradeChanged = false;
	    bool currentTradeChanged = false;
	    bool specialCurrentTradeChanged = false;

	    int status1 = record.ReadIntField(StandardActiveFields.STATUS1);
	    int status6 = record.ReadIntField(StandardActiveFields.STATUS6);
	    formTTradeChanged = (status6 & 2) != 0;
	    specialCurrentTradeChanged = (status6 & 1) != 0;
	    // When status6 reports no trade, status1 is checked: bit 2 set with bit 1 clear also
	    // counts as a new trade.
	    currentTradeChanged = (status6 & 8) != 0 || formTTradeChanged || specialCurrentTradeChanged;

	    if (!currentTradeChanged)
		currentTradeChanged = ((status1 & 2) != 0) && ((status1 & 1) == 0);

	    specialBidTradeChanged = (status6 & 16) != 0;
	    specialAskTradeChanged = (status6 & 32) != 0;

	    for (int i = 0; i < changedFields.Length; i++) {
		ActiveField field = changedFields[i];

		// A reserved field in the change set drops the whole update.
		if (field == StandardActiveFields.RESERVED ||
		    field == StandardActiveFields.RESERVED_AP) {
		    return;
		}

		if (field == StandardActiveFields.BID) {
		    bidTradeChanged = true;
		} else if (field == StandardActiveFields.ASK) {
		    askTradeChanged = true;
		} else if (field == StandardActiveFields.BID_VOLUME) {
		    bidTradeChanged = true;
		} else if (field == StandardActiveFields.ASK_VOLUME) {
		    askTradeChanged = true;
		} else if (field == StandardActiveFields.BID_EXCHANGE) {
		    bidTradeChanged = true;
		} else if (field == StandardActiveFields.ASK_EXCHANGE) {
		    askTradeChanged = true;
		} else if (field == StandardActiveFields.HEADLINE_COUNT) {
		    // A headline count change also ends the update after this loop, with no tick added.
		    rebuildAll = true;
		}
	    }

	    if (rebuildAll)
		return;

	    if (currentTradeChanged || specialBidTradeChanged || specialAskTradeChanged || bidTradeChanged || askTradeChanged) {
		DateTime lastTime = (DateTime)record.ReadField(StandardActiveFields.LAST_TIME);
		DateTime tradeTime = lastTime;
		BarData barData = null;
		BarData barDataBid = null;
		BarData barDataAsk = null;
		// Forex symbols never produce trade ticks here.
		if (currentTradeChanged && !myIsForex) {
		    double t_value = specialCurrentTradeChanged
			? record.ReadDoubleField(StandardActiveFields.SPECIAL_TRADE_SIZE)
			: record.ReadDoubleField(StandardActiveFields.TRADE_SIZE);

		    double t_price_formt = formTTradeChanged ? record.ReadDoubleField(StandardActiveFields.FORMT) : Price.undefined;
		    // Price order: special trade price when flagged, else the FORMT price when flagged and
		    // defined, else LAST.
		    double t_price = specialCurrentTradeChanged ? record.ReadDoubleField(StandardActiveFields.SPECIAL_TRADE_PRICE) : (Price.IsUndefined(t_price_formt) ? record.ReadDoubleField(StandardActiveFields.LAST) : t_price_formt);
		    String t_exchange = specialCurrentTradeChanged ? (String)record.ReadField(StandardActiveFields.SPECIAL_TRADE_EXCHANGE) : (String)record.ReadField(StandardActiveFields.TRADE_EXCHANGE);

		    if (!Price.IsUndefined(t_price)) {

			tradeTime = (DateTime)record.ReadField(StandardActiveFields.LastTradeTime);
			// A missing or epoch trade time falls back to the record's LAST_TIME.
			if (tradeTime == DateTime.MinValue || tradeTime == new DateTime(1970, 1, 1)) {
			    if (logger.DebugEnabled) {
				logger.debug("LastTradeTime was " + (tradeTime == DateTime.MinValue ? "<MinValue>" : tradeTime.ToString()) + ", set to LastTime (" + lastTime + ")");
			    }
			    tradeTime = lastTime;
			}

			byte[] t_qualifiers = null;
			int t_sequence_number = 0;
			if (formTTradeChanged) {
			    t_qualifiers = CreateQualifiersArray(
				    record,
				    StandardActiveFields.FORMT_QUALIFIER_1,
				    StandardActiveFields.FORMT_QUALIFIER_2,
				    StandardActiveFields.FORMT_QUALIFIER_3,
				    StandardActiveFields.FORMT_QUALIFIER_4);

			    t_sequence_number = ReadSequenceNumber(
				    record,
				    StandardActiveFields.FORMT_SEQUENCE_NUMBER);
			} else if (specialCurrentTradeChanged) {
			    t_qualifiers = CreateQualifiersArray(
				    record,
					StandardActiveFields.SPECIAL_TRADE_QUALIFIER_1,
					StandardActiveFields.SPECIAL_TRADE_QUALIFIER_2,
					StandardActiveFields.SPECIAL_TRADE_QUALIFIER_3,
					StandardActiveFields.SPECIAL_TRADE_QUALIFIER_4);

			    t_sequence_number = ReadSequenceNumber(
				    record,
				    StandardActiveFields.SPECIAL_TRADE_SEQUENCE_NUMBER);
			} else {
			    t_qualifiers = CreateQualifiersArray(
				    record,
				    StandardActiveFields.LAST_QUALIFIER_1,
				    StandardActiveFields.LAST_QUALIFIER_2,
				    StandardActiveFields.LAST_QUALIFIER_3,
				    StandardActiveFields.LAST_QUALIFIER_4);

			    t_sequence_number = ReadSequenceNumber(
				    record,
				    StandardActiveFields.LAST_SEQUENCE_NUMBER);
			}

			barData = new BarData(tradeTime, lastTime, t_price, t_value, t_exchange, (long)t_sequence_number, 1, t_qualifiers);
		    }
		}

		// Taken once per update, so bid and ask ticks lacking their own sequence number share this
		// value.
		int defaultSequenceNumber = mySession.NextTimeSalesSequenceNumber;

		if (myIsForex) {
		    if (bidTradeChanged) {
			String b_exchange = (String)record.ReadField(StandardActiveFields.BID_EXCHANGE);
			double b_price = record.ReadDoubleField(StandardActiveFields.BID);

			int b_sequence_number = ReadSequenceNumber(
				record,
				StandardActiveFields.BID_SEQUENCE_NUMBER,
				defaultSequenceNumber);
			byte[] b_qualifiers = CreateQualifiersArray(
				    record,
				    StandardActiveFields.BID_QUALIFIER_1,
				    StandardActiveFields.BID_QUALIFIER_2,
				    StandardActiveFields.BID_QUALIFIER_3,
				    StandardActiveFields.BID_QUALIFIER_4);

			barDataBid = new BarData(lastTime, lastTime, b_price, 0, 0, b_exchange, TimeSalesUtil.QUOTE_BID, b_sequence_number, 0, b_qualifiers);
		    }

		    if (askTradeChanged) {
			String a_exchange = (String)record.ReadField(StandardActiveFields.ASK_EXCHANGE);
			double a_price = record.ReadDoubleField(StandardActiveFields.ASK);

			int a_sequence_number = ReadSequenceNumber(
				record,
				StandardActiveFields.ASK_SEQUENCE_NUMBER,
				defaultSequenceNumber);
			byte[] a_qualifiers = CreateQualifiersArray(
				    record,
				    StandardActiveFields.ASK_QUALIFIER_1,
				    StandardActiveFields.ASK_QUALIFIER_2,
				    StandardActiveFields.ASK_QUALIFIER_3,
				    StandardActiveFields.ASK_QUALIFIER_4);
			barDataAsk = new BarData(lastTime, lastTime, a_price, 0, 0, a_exchange, TimeSalesUtil.QUOTE_ASK, a_sequence_number, 0, a_qualifiers);
		    }
		} else if (!myIsIndex) {
		    if (specialBidTradeChanged) {
			double b_price = record.ReadDoubleField(StandardActiveFields.BID);
			double b_volume = record.ReadDoubleField(StandardActiveFields.BID_VOLUME);
			String b_exchange = (String)record.ReadField(StandardActiveFields.BID_EXCHANGE);
			int b_sequence_number = ReadSequenceNumber(
				record,
				StandardActiveFields.BID_SEQUENCE_NUMBER,
				defaultSequenceNumber);
			byte[] b_qualifiers = CreateQualifiersArray(
				    record,
				    StandardActiveFields.BID_QUALIFIER_1,
				    StandardActiveFields.BID_QUALIFIER_2,
				    StandardActiveFields.BID_QUALIFIER_3,
				    StandardActiveFields.BID_QUALIFIER_4);
			barDataBid = new BarData(lastTime, lastTime, b_price, b_volume, 0, b_exchange, TimeSalesUtil.QUOTE_BID, b_sequence_number, 0, b_qualifiers);
		    }

		    if (specialAskTradeChanged) {
			double a_price = record.ReadDoubleField(StandardActiveFields.ASK);
			double a_volume = record.ReadDoubleField(StandardActiveFields.ASK_VOLUME);
			String a_exchange = (String)record.ReadField(StandardActiveFields.ASK_EXCHANGE);
			int a_sequence_number = ReadSequenceNumber(
				record,
				StandardActiveFields.ASK_SEQUENCE_NUMBER,
				defaultSequenceNumber);
			byte[] a_qualifiers = CreateQualifiersArray(
				    record,
				    StandardActiveFields.ASK_QUALIFIER_1,
				    StandardActiveFields.ASK_QUALIFIER_2,
				    StandardActiveFields.ASK_QUALIFIER_3,
				    StandardActiveFields.ASK_QUALIFIER_4);
			barDataAsk = new BarData(lastTime, lastTime, a_price, a_volume, 0, a_exchange, TimeSalesUtil.QUOTE_ASK, a_sequence_number, 0, a_qualifiers);
		    }
		}

		int addedToSetNum = 0;
		int immediatelyShown = -1;

		// Up to three ticks may be added; the position of the first inserted one is reported, and
		// the count drives the incremental trend update.
		if (barData != null) {
		    addedToSetNum++;
		    // Only trade ticks carry cumulative volume, net change and buyer/seller IDs.
		    double startBarVolume = record.ReadDoubleField(StandardActiveFields.CumulativeVolume);
		    double startBarNetChange = record.ReadDoubleField(StandardActiveFields.NET_CHANGE);
		    TimeSalesData tsData = new TimeSalesData(exchange, barData, myTimeDisplayType, myTimeZoneOffset, myLiveFormatDef.FormatDefinition, mySymbolInfo, startBarVolume, startBarNetChange);

		    object buyerId = record.ReadField(StandardActiveFields.BUYER_ID);
		    tsData.BuyerID = (buyerId != null) ? buyerId.ToString() : null;
		    object sellerId = record.ReadField(StandardActiveFields.SELLER_ID);
		    tsData.SellerID = (sellerId != null) ? sellerId.ToString() : null;

		    immediatelyShown = MergeRealTimeTick(tsData, true);
		}
		if (barDataBid != null) {
		    addedToSetNum++;
		    int res = MergeRealTimeTick(new TimeSalesData(exchange, barDataBid, myTimeDisplayType, myTimeZoneOffset, myLiveFormatDef.FormatDefinition, mySymbolInfo), true);
		    immediatelyShown = immediatelyShown == -1 ? res : immediatelyShown;
		}
		if (barDataAsk != null) {
		    addedToSetNum++;
		    int res = MergeRealTimeTick(new TimeSalesData(exchange, barDataAsk, myTimeDisplayType, myTimeZoneOffset, myLiveFormatDef.FormatDefinition, mySymbolInfo), true);
		    immediatelyShown = immediatelyShown == -1 ? res : immediatelyShown;
		}

		if (addedToSetNum > 0)
		    OnContentChanged(addedToSetNum, immediatelyShown);
	    }
	}

    private byte[] CreateQualifiersArray(ActiveRecord record, ActiveField field0, ActiveField field1, ActiveField field2, ActiveField field3) {
	// Protocol 285 and later use four qualifier bytes; older ones six, with the last two left
	// zero.
	byte[] result = McSession.SupportsProtocol(285) ? new byte[4] : new byte[6];

	result[0] = ReadByteField(record, field0);
	result[1] = ReadByteField(record, field1);
	result[2] = ReadByteField(record, field2);
	result[3] = ReadByteField(record, field3);

	return result;
    }

    private byte ReadByteField(ActiveRecord record, ActiveField field) {
	Object value = record.ReadField(field);
	// A null field gives 0; a non-null field is unboxed straight to byte.
	return value != null ? (byte)value : (byte)0;
    }

    private int ReadSequenceNumber(ActiveRecord record, ActiveField field) {
	int result = record.ReadIntField(field);
	// Zero or undefined means no sequence number, so a fresh one is taken from the session.
	if ((result == 0) || (result == Price.undefinedInt)) {
	    result = mySession.NextTimeSalesSequenceNumber;
	}
	return result;
    }

    private int ReadSequenceNumber(ActiveRecord record, ActiveField field, int defaultSequenceNumber) {
	int result = record.ReadIntField(field);
	// Same test, but the fallback is the caller's value so several ticks can share it.
	if ((result == 0) || (result == Price.undefinedInt)) {
	    result = defaultSequenceNumber;
	}
	return result;
    }

    /**
	 * Implementation of ErgonomicNameListener
	 */
    public virtual void OnErgonomicNameChanged(ErgonomicName ergonomicName) {
		// Listeners only need to redraw, since no tick content depends on the name here.
		OnContentChanged(0);
	}

	/**
	 * Implementation of FormatDefinitionUpdateListener
	 */
	public virtual void OnNewFormatDefinitionReceived(LiveFormatDef formatDef) {
		// The old definition is disposed and a clone kept, so this object owns its own reference.
		myLiveFormatDef.Dispose();
		myLiveFormatDef = (LiveFormatDef)formatDef.Clone();
		RecalculateTimeSales();
	}

	/**
	 * Implementation of TimeZoneOffsetListener
	 */
	public virtual void OnTimeZoneOffsetChanged(TimeZoneOffset timeZoneOffset) {
	    // Marks the offset known and retries the initial request, which may have been skipped for
	    // lack of it.
	    myTimeZoneOffset.Dispose();
	    myTimeZoneOffset = (TimeZoneOffset)timeZoneOffset.Clone();
	    timeZoneOffsetKnown = true;
	    SendInitialRequest();
	}

	private void RequestCIDMapping() {
		// Only registers while connected; OnConnected calls this again after a connection comes
		// up.
		if (mySession.Connected) {
			((MappingSession)mySession).GetMappingProviderFor(MappingSession_Fields.CID_MAPPING).AddMappingListener(this);
		}
	}

	private void RemoveMappingListener() {
		((MappingSession)mySession).GetMappingProviderFor(MappingSession_Fields.CID_MAPPING).RemoveMappingListener(this);
	}

	/**
	 * This method is invoked when the connection with market center
	 * is established. Handlers of this method usually re-request their data
	 * from the market center, or in some other way load it from the market center.
	 */
	public override void OnConnected() {
	    // A dynamic provider clears the sent flag so history downloads again; a static one only
	    // sends if it had not sent yet.
	    RequestCIDMapping();
	    if (myIsDynamic) {
		myInitialRequestSent = false;
	    }
	    SendInitialRequest();
	}

	/**
	 * This method is invoked when connection with market center is terminated.
	 * This method is also invoked when server tell the client to logoff.
	 */
	public override void OnDisconnected() {
	    // Detaching stops live ticks until the next request reattaches; clearing the delay flag
	    // makes the next request wait for a fresh snapshot.
	    SetState(StatusSource_Status.ERROR, "OK");
	    if ((myRecord != null) && myIsDynamic) {
		RemoveActiveRecordListener();
	    }
	    isDelayKnown = false;
	}

	/**
	 * This method is called to inform the listener about the snapshot
	 * of top of book quote record. Client can choose any symbol
	 * on the market center (and it's underlying markets), as well as
	 * a subset of fields to subscribe to, so this means that client
	 * could be subscribed to very large number of top of the book records,
	 * each with large number of fields. In that case, instead of notifying
	 * the listener once per field, per top of the book record, which might
	 * be several thousand times per seconds, we notify about the changes periodically.
	 */
	public override void OnQuotesSnapshot(SnapshotData quotes) {
		// A spread symbol also accepts snapshots for the symbol named in its record's
		// SpreadForwardRetSym field; the first match fills delay and exchange and retries the
		// request.
		if (!isDelayKnown && (mySymbol.Equals(quotes.Symbol) || (amISpreadSymbol && quotes.Symbol.Equals(myRecord.ReadField(StandardActiveFields.SpreadForwardRetSym)))) ) {
			minutesDelay = myRecord.ReadIntField(StandardActiveFields.MINUTES_DELAYED);
			exchange = (string)myRecord.ReadField(StandardActiveFields.EXCHANGE);
			isDelayKnown = true;
			SendInitialRequest();
		}
	}

	/**
	 * This method is called when the quote session is unable to
	 * carry out previously requested operation for a specific symbol. An example
	 * of such error condition is when client is requesting an unknown symbol from
	 * the server.
	 */
	public override void OnQuotesError(string symbol, string errorMessage) {
		// Only errors for this exact symbol, compared case-sensitively, change the status.
		if (symbol.Equals(mySymbol)) {
			SetState(StatusSource_Status.DOWNLOADING_ERROR, errorMessage);
		}
	}

	/// <summary>
	/// Appends one line per tick, formatted from its local time, to the given file.
	/// </summary>
	private void dumpTicsBlock(string filename, BarData[] tics) {
		StreamWriter sw = new StreamWriter(filename, true);
		for (int i = 0; i < tics.Length; i++)
			sw.WriteLine(tics[i].DateTime.ToLocalTime().ToString("MM/dd/yy HH:mm:ss " + tics[i].Close + " " + tics[i].SequenceNumber));
		sw.Close();
		sw.Dispose();
	}

	/**
	 * This method is called when the server sends the time and sales data to the client.
	 * Data will only be send if client is requesting it.
	 */
	public override void OnTimeAndSales(int clientData, string symbol, BarData[] tics, bool hasMoreData) {
		// Replies to older requests carry stale client data and are dropped.
		if (myClientData != clientData) {
			return;
		}
		requestData.DebugCallback?.Invoke("Received " + tics.Length + " ticks for " + symbol + ", hasMoreData = " + hasMoreData);
		if (myMarkForCleanupWithNextUpdate) {
		    myHistoryTicks.Clear();
		    myMarkForCleanupWithNextUpdate = false;
		}

		bool dbg = logger.TraceEnabled;
		if (tics.Length > 0) {
			int lastIndex = tics.Length - 1;
			if (dbg) {
				logger.trace("first bar time = " + tics[0].StartTime);
				logger.trace("last bar time = " + tics[lastIndex].StartTime);
			}

			List<TimeSalesData> uniqueBars = new List<TimeSalesData>(tics.Length);

			BarData prevBar = null;
			DateTime prevTime = DateTime.MinValue;
			// Walks from the oldest tick to the newest; a tick equal to the anchor time is moved
			// 100 ticks after the previous bar, while an older one is only logged.
			for (int i = 0; i < tics.Length; i++) {
			    BarData barData = tics[lastIndex - i];
			    DateTime barTime = barData.StartTime;
			    if (prevBar != null) {
				if (barTime <= prevTime) {
				    if (barTime < prevTime) {
					logger.error("barTime = " + barTime + "; prevTime = " + prevTime);
				    } else {
					barData.StartTime = prevBar.StartTime + TimeSpan.FromTicks(1 * 100);
				    }
				}
			    }
			    // The anchor moves only on jumps of more than 500 ms. Example: bars at
			    // 10:00:00.000, 10:00:00.200, 10:00:00.000 keep the anchor at .000, so the third
			    // is restamped to .200 plus 10 microseconds.
			    if (barTime > prevTime + TimeSpan.FromMilliseconds(500)) {
				prevTime = barTime;
			    }
			    uniqueBars.Add(new TimeSalesData(exchange, barData, myTimeDisplayType, myTimeZoneOffset, myLiveFormatDef.FormatDefinition, mySymbolInfo));
			    prevBar = barData;
			}

			if (dbg) {
			    logger.trace("first bar adjusted time = " + tics[0].StartTime);
			    logger.trace("last bar adjusted time = " + tics[lastIndex].StartTime);
			}
			MergeHistoryTicks(uniqueBars);

			if (!hasMoreData)
				OnContentChanged(0);
		} else {
			// An empty chunk means the server has no older ticks.
			historicalDataComplete = true;
		}
		if (dbg) {
			logger.trace("** Tick chunk count: " + tics.Length + "; hasmoredata = " + hasMoreData);
			logger.trace("** Total Tick count: " + myHistoryTicks.Count);
			logger.trace("** My oldest tick: " + (myHistoryTicks.Count > 0 ? myHistoryTicks[myHistoryTicks.Count - 1].DateTime.ToString() : "null"));
		}
		// While more chunks are coming the status stays DOWNLOADING; it turns OK after the last
		// one.
		if (hasMoreData)
			return;
		SetState(StatusSource_Status.OK, "OK.");
	}

	private void InternalRequestMoreData(int ticCount) {
	    SendSubscribeQuery(false, ticCount);
	}

	/**
	 * Implementation of StatusSource
	 */
	public virtual void AddStatusListener(StatusListener statusListener) {
		// Registration is checked for null, and the new listener is told the current status at
		// once.
		CommonUtility.Param.Check(statusListener != null);
		myStatusListeners.Add(statusListener);
		statusListener.OnConnectedToSource(this, myStatus);
	}

	public virtual void RemoveStatusListener(StatusListener statusListener) {
		// Removing an unregistered listener fails the parameter check.
		CommonUtility.Param.Check(myStatusListeners.Contains(statusListener));
		myStatusListeners.Remove(statusListener);
		statusListener.OnDisconnectedFromSource(this, myStatus);
	}

	public virtual int Status {
		get { return myStatus; }
	}

	public virtual StatusDescription StatusDescription {
		get { return myStatusDescription; }
	}

	/*
	 * Implementation of TimeSalesProvider
	 */
	public virtual int Count {
		get { return myHistoryTicks.Count + myRealTimeTicks.Count; }
	}

	public virtual int UnfilteredCount {
		get {
			return Count;
		}
	}

	/// <summary>
	/// Index 0 is the oldest history tick, because the history list is walked backwards, and live
	/// ticks follow in time order. Example: 3 history and 2 live ticks: index 0 is history[2],
	/// index 3 is live[0], index 5 gives null.
	/// </summary>
	public virtual TimeSalesInfo GetTimeSalesData(int index) {
		int history = myHistoryTicks.Count;
		if (index < 0 || index >= history + myRealTimeTicks.Count) return null;
		if (index < history) {
			return myHistoryTicks[history - 1 - index];
		} else {
			return myRealTimeTicks[index - history];
		}
	}

	public virtual int RealTimeCount {
		get { return myRealTimeTicks.Count; }
	}

	/// <summary>
	/// Raw list order without a range check; an out-of-range index throws from the list indexer.
	/// </summary>
	public virtual TimeSalesInfo GetRealTimeData(int index) {
		return myRealTimeTicks[index];
	}

	public virtual int HistoricalCount {
		get { return myHistoryTicks.Count; }
	}

	public virtual TimeSalesInfo GetHistoricalData(int index) {
		return myHistoryTicks[index];
	}

	public virtual bool HistoricalDataComplete {
		get { return historicalDataComplete; }
	}

	/// <summary>
	/// The oldest tick held: the end of the history list, else the first live tick, else null.
	/// </summary>
	public virtual TimeSalesInfo FirstDownloadedTimeSalesData {
		get {
			if (myHistoryTicks.Count > 0)
				return myHistoryTicks[myHistoryTicks.Count - 1];
			return myRealTimeTicks.Count > 0 ? myRealTimeTicks[0] : null;
		}
	}

	/**
	 * Implementation of SymbolInfoListener interface
	 */
	public virtual void OnSymbolInfoChanged() {
		// Stops listening after the first change; invalid info ends in an error, valid info
		// retries the initial request.
		logger.info("TS: Symbol Info changed");
		mySymbolInfo.RemoveSymbolInfoListener(this);
		if (!mySymbolInfo.SymbolInfoValid) {
		    SetState(StatusSource_Status.DOWNLOADING_ERROR, "Symbol Info not valid!");
		    return;
		}
	    SendInitialRequest();
	}

    public virtual void DataCacheUpdated(bool listCompleted) {
	historicalDataComplete = listCompleted;
	// Trends are rebuilt from the start only while no initial baseline has been set.
	if (myIsDynamic && initialRealTimeValues == null) {
	    UpdateRealTimeTrends(true);
	}
	OnContentChanged(0);
	if (historicalDataComplete) {
	    SetState(StatusSource_Status.OK, "OK.");
	}
    }

	public virtual void DownloadFinished() {
	    SetState(StatusSource_Status.OK, "OK.");
	}

	public virtual void DownloadStarted() {
		SetState(StatusSource_Status.DOWNLOADING, "Downloading...");
	}

	public virtual void OnConnectedToSource(StatusSource source, int sourceStatus) {
		logger.trace("MCTimeSales (" + mySymbol + ") connected to source!");
	}

	public virtual void OnDisconnectedFromSource(StatusSource source, int sourceStatus) {
		logger.trace("MCTimeSales (" + mySymbol + ") disconnected from source!");
	}

	/// <summary>
	/// Record errors are passed on; an OK from the record only clears an ERROR state, not a
	/// DOWNLOADING_ERROR.
	/// </summary>
	public virtual void OnStatusChanged(StatusSource source, int oldStatus, int newStatus) {
		// Propagate the state of the MarketCenter to the TimeSales Provider
		// Also propagate state if it was an error only
		if (newStatus == StatusSource_Status.ERROR || newStatus == StatusSource_Status.DOWNLOADING_ERROR
			|| (newStatus == StatusSource_Status.OK && myStatus == StatusSource_Status.ERROR)) {
			SetState(newStatus, source.StatusDescription.ToString());
		}
	}

	public virtual void OnMappingChanged(int mappingType, int mappingID) {
		// The condition map publishes mapping 0 (short qualifiers) on each refresh.
		if (mappingID == MappingProvider_Fields.CID_QUALIFIER_SHORT) {
			// Qualifier text may change with the mapping, so listeners must rebuild their view.
			NotifyListenersOnTSInvalidated();
		}
	}

	private DateTime currentTradingDate = DateTime.MinValue;
	private double currentHighPrice = Price.undefined;
	private double currentLowPrice = Price.undefined;
	private double actual52WkHigh = Price.undefined;
	private double actual52WkLow = Price.undefined;

	/// <summary>
	/// Seeds the cached values by treating every tracked field as changed.
	/// </summary>
	private void UpdateHighLowData() {
		UpdateHighLowData(myRecord, new ActiveField[] {
						StandardActiveFields.CURRENT_TRADING_DATE,
						StandardActiveFields.EXCHANGE_GMT_OFFSET,
						StandardActiveFields.HIGH,
						StandardActiveFields.LOW,
						StandardActiveFields.ACTUAL_52WK_HIGH,
						StandardActiveFields.ACTUAL_52WK_LOW});
	}

	private void UpdateHighLowData(ActiveRecord record, ActiveField[] changedFields) {
		foreach (ActiveField field in changedFields) {
			if (field == StandardActiveFields.CURRENT_TRADING_DATE ||
				field == StandardActiveFields.EXCHANGE_GMT_OFFSET) {

				DateTime? newTime = (DateTime?)record.ReadField(StandardActiveFields.CURRENT_TRADING_DATE);
				if (newTime != null && newTime != DateTime.MinValue) {
					currentTradingDate = (DateTime)newTime;
					continue;
				}
				int exchangeOffsetMinutes = myRecord.ReadIntField(StandardActiveFields.EXCHANGE_GMT_OFFSET);
				if (exchangeOffsetMinutes != int.MinValue) {
					// With no trading date, the start is today's UTC midnight plus the offset.
					// Example: offset -300 gives 19:00 UTC on the previous day.
					currentTradingDate = DateTime.UtcNow.Date + TimeSpan.FromMinutes(exchangeOffsetMinutes);
				} else {
					currentTradingDate = DateTime.MinValue;
				}
			} else if (field == StandardActiveFields.HIGH) {
				currentHighPrice = record.ReadDoubleField(StandardActiveFields.HIGH);
			} else if (field == StandardActiveFields.LOW) {
				currentLowPrice = record.ReadDoubleField(StandardActiveFields.LOW);
			} else if (field == StandardActiveFields.ACTUAL_52WK_HIGH) {
				actual52WkHigh = record.ReadDoubleField(StandardActiveFields.ACTUAL_52WK_HIGH);
			} else if (field == StandardActiveFields.ACTUAL_52WK_LOW) {
				actual52WkLow = record.ReadDoubleField(StandardActiveFields.ACTUAL_52WK_LOW);
			}
		}
	}

	/// <summary>
	/// 52-week matches are checked first, for ticks of any day; daily high and low match only ticks
	/// at or after the trading date start. All tests use exact double equality.
	/// </summary>
	public virtual TimeSalesProvider_HighLowPrice IsHighLowPrice(TimeSalesInfo tick) {
		double tradePrice = tick.Price;
		DateTime tradeTime = tick.DateTime;
	    if (tradeTime != DateTime.MinValue && Price.IsDefined(tradePrice)) {
		if (currentTradingDate == DateTime.MinValue) {
		    UpdateHighLowData();
		}
		if (actual52WkHigh == tradePrice) {
		    return TimeSalesProvider_HighLowPrice.HIGH52;
		}
		if (actual52WkLow == tradePrice) {
		    return TimeSalesProvider_HighLowPrice.LOW52;
		}
		if (currentTradingDate != DateTime.MinValue && tradeTime >= currentTradingDate) {
		    if (currentHighPrice == tradePrice) {
			return TimeSalesProvider_HighLowPrice.HIGH;
		    }
		    if (currentLowPrice == tradePrice) {
			return TimeSalesProvider_HighLowPrice.LOW;
		    }
		}
	    }
	    return TimeSalesProvider_HighLowPrice.NONE;
	}
    }
}
