/*
 * Wraps one symbol's chart data from an McSession as a single TimeSeries. It also merges in up to
 * six secondary series: unadjusted, intraday bid/ask, end-of-day bid/ask, a
 * CREATE_FLEX@@@-prefixed series, IDAPI and recognition. Each secondary series is created only
 * after a caller asks for a field it serves. The constructor works out which fields each secondary
 * source can serve, then calls Connect. Connect may first wait for an external-id conversion, an
 * IDAPI resolver or a time-zone snapshot before it subscribes to the main series. Status, timeline
 * and bar events from every series come back through this object's listener methods, which combine
 * the statuses into one and re-raise the events with this object as the source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DORLABEX.IDAPI.Interfaces;
using DalleZo.Avalanche;
using DalleZo.Avalanche.HistoricRecord;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;

using com.dallezo.jmafkit.marketcenter;
using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.charts.timetemplate;
using com.dallezo.jmaf.charts.util;
using com.dallezo.jmaf.util;
using com.dallezo.jmafkit.marketcenter.liberator.data;
using com.dallezo.jmafkit.marketcenter.defaultseriesiterator;

using TimeSeries = DalleZo.Avalanche.TimeSeriesSuite.TimeSeries;
using TimeSeriesField = DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesField;
using Aggregation = DalleZo.Avalanche.TimeSeriesSuite.Aggregation;
using CanonicalSession = DalleZo.Avalanche.TimeSeriesSuite.CanonicalSession;
using StatusSource = DalleZo.Avalanche.StatusSource;
using SymbolName = DalleZo.Avalanche.SymbolName;
using HistoryTimeSeries = DalleZo.Avalanche.TimeSeriesSuite.HistoryTimeSeries;
using TimeSeriesIterator = DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesIterator;
using TimeIterator = DalleZo.Avalanche.TimeSeriesSuite.TimeIterator;
using ErgonomicName = DalleZo.Avalanche.ErgonomicName;
using EFillOption = com.dallezo.jmaf.charts.EFillOption;
using TimeZoneOffset = com.dallezo.jmaf.TimeZoneOffset;
using StandardFields = DalleZo.Avalanche.TimeSeriesSuite.StandardFields;
using SimpleStatusDescription = DalleZo.Avalanche.Utility.SimpleStatusDescription;
using SimulatedTimeIterator = DalleZo.Avalanche.TimeSeriesSuite.SimulatedTimeIterator;
using LiveFormatDef = com.dallezo.jmaf.LiveFormatDef;
using FormatDefinition = com.dallezo.jmaf.util.FormatDefinition;

namespace EvbeRix {
	
	public class ELJPlainTimeSeries : RefCountedStatusSource, ELJTimeSeries, HistoryTimeSeries, WeeklyBarDayProvider, com.dallezo.jmaf.charts.TimeSeriesObserver, com.dallezo.jmaf.StatusListener, ExtIdListener, DynamicFieldsTimeSeries {
		/// <summary>
		/// Main-series statuses are plain ints, so these two values are what the int Status
		/// properties are compared against throughout the class.
		/// </summary>
		private const int StatusOk = 0;
		private const int StatusPending = 1;
		
		/// <summary>
		/// Free-form key set and read by callers through Key; nothing in this class reads it.
		/// </summary>
		private string myKey = "";
		private string myVallariaSymbol;
		private ErgonomicName myVallariaErgonomicName;
		/// <summary>
		/// Last LastTime reported through LastTimeChanged. Handlers compare against it so the event
		/// fires once per real change rather than on every notification.
		/// </summary>
		private DateTime myLastKnownLastTime = DateTime.MinValue;
		
		/// <summary>
		/// True only while dispose runs. OnDisconnectedFromSource checks it so teardown of the
		/// inner series does not flip this object into an error status.
		/// </summary>
		private bool myAmIDisposing;
		
		//data
		private ELJKit myKit;
		/// <summary>
		/// Replaced by Reconnect. A null session makes Connect fall back to an EmptyTimeSeries.
		/// </summary>
		private McSession mySession;
		private SymbolName mySymbolName;
		/// <summary>
		/// The start, end and bar count are stored as given and reused every time a history series,
		/// main or secondary, is created.
		/// </summary>
		private DateTime myRequestedStartTime;
		private DateTime myRequestedEndTime;
		private int myRequestedNBars;
		/// <summary>
		/// Copied onto the chart properties in Connect.
		/// </summary>
		private bool mySearchForward;
		/// <summary>
		/// Derived once from TimeSeriesProperties.Fill in the constructor and reused when wrapping
		/// series in FillingTimeSeriesProxy.
		/// </summary>
		private EFillOption myFillOption;

		/// <summary>
		/// Defaults pair up: 4 decimals with a multiplier of 10^4 = 10000. The format definition
		/// can raise both later, but a result of 4 or fewer leaves the multiplier at 10000.
		/// </summary>
		private int myNumDecimals = 4;
		private int myRoundingMultiplier = 10000;

		/// <summary>
		/// Source of the aggregation, fill, time template and time range that drive every series
		/// this object creates.
		/// </summary>
		private TimeSeriesProperties myTimeSeriesProperties;
		
		//curr underlying ts
		private com.dallezo.jmaf.charts.TimeSeries myTimeSeries;
		/// <summary>
		/// Only created for daily-or-greater stock identities, and only after an unadjusted field
		/// is asked for.
		/// </summary>
		private com.dallezo.jmaf.charts.TimeSeries myUnadjustedTimeSeries;
		/// <summary>
		/// Set once a format definition has been read, so OnStatusChanged stops looking it up on
		/// every status change.
		/// </summary>
		private bool myHaveFormatDef = false;
		
		/// <summary>
		/// Holds the original external-id symbol after conversion. While its Value is null, Connect
		/// still treats the symbol as a conversion candidate.
		/// </summary>
		private SymbolName myExtId = new SymbolName();
		/// <summary>
		/// Blocks Connect and IsFieldRequested from acting on the raw symbol while ExtIdHandler is
		/// converting it. OnExtIdSymbolConverted clears it.
		/// </summary>
		private bool myExtResolutionInProgress = false;
		
		/// <summary>
		/// Each secondary source follows the same pattern: a field set built up front, a lookup by
		/// name, a flag saying a field from it was requested, and the series itself once it exists.
		/// </summary>
		private TimeSeries myRecognitionTimeSeries;
		private Dictionary<string, TimeSeriesField> myRecognitionFieldsByName;
		private HashSet<TimeSeriesField> myRecognitionFields;
		/// <summary>
		/// Set by AddFieldToRequest the first time a recognition field is asked for. Connect and
		/// SubscribeToInnerTimeSeries only build the recognition series while it is true.
		/// </summary>
		private bool myShouldRequestRecognitionTS = false;
		
		private TimeSeries myIDAPITimeSeries;
		private Dictionary<string, TimeSeriesField> myIDAPIFieldsByName;
		private HashSet<TimeSeriesField> myIDAPIFields;
		/// <summary>
		/// Case-insensitive so that "close" and "CLOSE" count as one request. The names are
		/// replayed onto every new IDAPI series.
		/// </summary>
		private HashSet<string> myRequestedIDAPIFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		private bool myShouldRequestIDAPITS = false;
		/// <summary>
		/// Non-null only when the symbol was an IDAPI candidate whose resolution had not finished
		/// at construction time.
		/// </summary>
		private IIDAPIResolver myIDAPIResolver;
		
		/// <summary>
		/// Set when an unadjusted field is requested before the main series can serve one.
		/// OnTimelineChanged and OnFieldsChanged retry creation while it stays set.
		/// </summary>
		private bool myShouldRequestUnadjustedTS = false;
		
		private HashSet<TimeSeriesField> myBidAskFields;
		/// <summary>
		/// Declared alongside the other bid/ask state but not read in this class.
		/// </summary>
		private List<string> myRequestedBidAskFields = new List<string>();
		private bool myShouldRequestBidAskTS = false;
		private TimeSeries myBidAskTimeSeries;
		private Dictionary<string, TimeSeriesField> myBidAskFieldsByName;
		
		private HashSet<TimeSeriesField> myEODBidAskFields;
		private bool myShouldRequestEODBidAskTS = false;
		private com.dallezo.jmaf.charts.TimeSeries myEODBidAskTimeSeries;
		private Dictionary<string, TimeSeriesField> myEODBidAskFieldsByName;
		
		private bool myShouldRequestFactSetTS = false;
		private com.dallezo.jmaf.charts.TimeSeries myFactSetTimeSeries;
		/// <summary>
		/// Case-insensitive names replayed onto the flex-created series from OnFieldsChanged.
		/// </summary>
		private HashSet<string> myRequestedFactSetFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		private HashSet<TimeSeriesField> myFactSetFields;
		
		//dynamic fieldstimeseries data
		private SimpleChartProperties myChartProps;
		/// <summary>
		/// Built by the Fields getter from the main series' own fields, keyed by upper-cased name.
		/// GetELJFieldFromTSField falls back to it by name.
		/// </summary>
		private Dictionary<string, com.dallezo.jmaf.charts.TimeSeriesField> myEJFields;
		/// <summary>
		/// Every field name forwarded to the main series, upper-cased after alias mapping. Connect
		/// and OnFieldsChanged replay the set onto a new identity.
		/// </summary>
		private HashSet<string> myFieldsToRequest = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		
		/// <summary>
		/// Starts in Downloading status. The rest of the setup is split so that the IDAPI candidate
		/// case can return early and redo it later from the resolver callback.
		/// </summary>
		public ELJPlainTimeSeries(ELJKit kit, McSession session, SymbolName s, TimeSeriesProperties tsp, DateTime startTime, DateTime endTime, int nBars, bool searchForward=false) : base(StatusCode.Downloading, new SimpleStatusDescription("Downloading")) {
			myKit = kit;
			mySession = session;
			mySymbolName = s;
			myTimeSeriesProperties = tsp;
			myRequestedStartTime = startTime;
			myRequestedEndTime = endTime;
			myRequestedNBars = nBars;
			mySearchForward = searchForward;
			
			myFillOption = EFillOption.None;
			// Maps the fill code to an option. Any of "F", "E", "FE", "FC" or "EC" gives Forward,
			// "B" gives Backward and "I" gives Interpolate. Any other code, including null, leaves
			// None.
			if (tsp.Fill == "F" || tsp.Fill == "E" || tsp.Fill == "FE" || tsp.Fill == "FC" || tsp.Fill == "EC") {
				myFillOption = EFillOption.Forward;
			} else if (tsp.Fill == "B") {
				myFillOption = EFillOption.Backward;
			} else if (tsp.Fill == "I") {
				myFillOption = EFillOption.Interpolate;
			}
			
			// The recognition field set is left null when the kit has no recognition facet, and is
			// empty when the facet offers no fields for this symbol.
			if (myKit.RecognitionTimeSeriesFacet != null) {
				//build list of recognition fields
				TimeSeriesField[] vallariaFields = myKit.RecognitionTimeSeriesFacet.GetFieldsFor(mySymbolName, myTimeSeriesProperties);
				// The dictionary keeps the last field for a duplicate name. The set is then built
				// from its values, so it has no duplicate names either.
				if (vallariaFields != null && vallariaFields.Length > 0) {
					myRecognitionFieldsByName = new Dictionary<string, TimeSeriesField>();
					foreach (TimeSeriesField fld in vallariaFields) {
						myRecognitionFieldsByName[fld.Name] = fld;
					}
					myRecognitionFields = new HashSet<TimeSeriesField>(myRecognitionFieldsByName.Values);
				} else {
					myRecognitionFields = new HashSet<TimeSeriesField>();
				}
			}
			
			// Three cases: an already-resolved IDAPI symbol gets its fields now, an unresolved
			// candidate gets a resolver, and anything else gets an empty field set.
			if (myKit.IDAPITimeSeriesFacet != null && myKit.IDAPIDataSource != null) {
				//build the list of IDAPI fields
				TimeSeriesField[] idapiFields = null;
				// A resolved symbol that turns out not to be IDAPI leaves idapiFields null, which
				// falls through to the empty set below.
				if (myKit.IDAPIDataSource.IsIDAPISymbolResolved(mySymbolName.Decoded)) {
					if (myKit.IDAPIDataSource.IsIDAPISymbol(mySymbolName.Decoded) == true) {
						//yeah. we're ok
						idapiFields = myKit.GetIDAPITimeSeriesFieldsForSymbol(mySymbolName.Decoded);
					}
				} else if (myKit.IDAPIDataSource.IsIDAPICandidate(mySymbolName.Decoded)) {
					// Returning here skips the bid/ask field setup and Connect.
					// onIDAPIResolver_StatusChangedEvent repeats both once the resolver leaves
					// Downloading.
					myIDAPIResolver = myKit.IDAPIDataSource.GetIDAPIResolver(mySymbolName.Decoded);
					myIDAPIResolver.StatusChangedEvent += onIDAPIResolver_StatusChangedEvent;
					return;
				}
				if (idapiFields != null && idapiFields.Length > 0) {
					myIDAPIFieldsByName = new Dictionary<string, TimeSeriesField>(StringComparer.OrdinalIgnoreCase);
					foreach (TimeSeriesField fld in idapiFields) {
						myIDAPIFieldsByName[fld.Name] = fld;
					}
					myIDAPIFields = new HashSet<TimeSeriesField>(myIDAPIFieldsByName.Values);
				} else {
					myIDAPIFields = new HashSet<TimeSeriesField>();
				}
			}
			
			// Intraday aggregations get Bid and Ask as intraday fields. Daily-or-greater ones get
			// them as end-of-day fields below. Only IsConnectFlex kits get either.
			if (myKit.IsConnectFlex) {
				if (myTimeSeriesProperties.Aggregation.AggregationType == AggregationType.Intraday) {
					//build get the intraday bid/ask fields
					myBidAskFieldsByName = new Dictionary<string, TimeSeriesField>(StringComparer.OrdinalIgnoreCase);
					foreach (TimeSeriesField fld in new TimeSeriesField[]{StandardFields.Bid, StandardFields.Ask}) {
						myBidAskFieldsByName[fld.Name] = fld;
					}
					myBidAskFields = new HashSet<TimeSeriesField>(myBidAskFieldsByName.Values);
				}
			}
			
			if (myKit.IsConnectFlex) {
				if (myTimeSeriesProperties.Aggregation.IsDailyOrGreater) {
					//build the get the end of day bid/ask fields
					myEODBidAskFieldsByName = new Dictionary<string, TimeSeriesField>(StringComparer.OrdinalIgnoreCase);
					foreach (TimeSeriesField fld in new TimeSeriesField[]{StandardFields.Bid, StandardFields.Ask}) {
						myEODBidAskFieldsByName[fld.Name] = fld;
					}
					myEODBidAskFields = new HashSet<TimeSeriesField>(myEODBidAskFieldsByName.Values);
				}
			}
			
			// Runs last so that every field lookup is in place before Connect replays requests or
			// decides which secondary series to build.
			Connect();
		}
		
		public ELJKit Kit
		{
			get
			{
				return myKit;
			}
		}
		
		/// <summary>
		/// Get the Weekly bar day, as reported by the identity of the underlying time series.
		/// FRIDAY is the default value.
		/// </summary>
		public DayOfWeek WeeklyBarDay
		{
			get
			{
				if (myTimeSeries != null && myTimeSeries.Identity is McFlexTimeSeries) {
					return ((McFlexTimeSeries)myTimeSeries.Identity).WeeklyBarDay;
				} else {
					return DayOfWeek.Friday;
				}
			}
		}
		
		/// <summary>
		/// Resolver callback that finishes the part of the constructor skipped for IDAPI
		/// candidates, then connects.
		/// </summary>
		private void onIDAPIResolver_StatusChangedEvent(StatusSource source)
		{
			// Intermediate Downloading notifications are ignored, so the work below runs on a
			// status change away from Downloading.
			if (source.StatusCode == StatusCode.Downloading) {
				return;
			}
			
			// Unlike the constructor, a failed or non-IDAPI resolution leaves the IDAPI field
			// state unchanged here instead of setting an empty set.
			TimeSeriesField[] idapiFields = null;
			if (myKit.IDAPIDataSource.IsIDAPISymbolResolved(mySymbolName.Decoded)) {
				if (myKit.IDAPIDataSource.IsIDAPISymbol(mySymbolName.Decoded) == true) {
					//yeah. now we're ok
					idapiFields = myKit.GetIDAPITimeSeriesFieldsForSymbol(mySymbolName.Decoded);
				}
			}
			
			if (idapiFields != null && idapiFields.Length > 0) {
				myIDAPIFieldsByName = new Dictionary<string, TimeSeriesField>(StringComparer.OrdinalIgnoreCase);
				foreach (TimeSeriesField fld in idapiFields) {
					myIDAPIFieldsByName[fld.Name] = fld;
				}
				myIDAPIFields = new HashSet<TimeSeriesField>(myIDAPIFieldsByName.Values);
			}
			
			if (myIDAPIFieldsByName != null) {
				// Drops any field requested during resolution that the symbol does not support.
				// For example, requests {"A","b"} against fields {"a","B"} keep both, while a
				// request "C" is dropped.
				myRequestedIDAPIFields = myRequestedIDAPIFields.Where(x => myIDAPIFieldsByName.ContainsKey(x)).ToHashSet(StringComparer.OrdinalIgnoreCase);
			} else {
				myRequestedIDAPIFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			}
			
			//same functionality as in the constructor.
			if (myKit.IsConnectFlex) {
				if (myTimeSeriesProperties.Aggregation.AggregationType == AggregationType.Intraday) {
					//build get the intraday bid/ask fields
					myBidAskFieldsByName = new Dictionary<string, TimeSeriesField>(StringComparer.OrdinalIgnoreCase);
					foreach (TimeSeriesField fld in new TimeSeriesField[]{StandardFields.Bid, StandardFields.Ask}) {
						myBidAskFieldsByName[fld.Name] = fld;
					}
					myBidAskFields = new HashSet<TimeSeriesField>(myBidAskFieldsByName.Values);
				}
			}
			
			if (myKit.IsConnectFlex) {
				if (myTimeSeriesProperties.Aggregation.IsDailyOrGreater) {
					//build the get the end of day bid/ask fields
					myEODBidAskFieldsByName = new Dictionary<string, TimeSeriesField>(StringComparer.OrdinalIgnoreCase);
					foreach (TimeSeriesField fld in new TimeSeriesField[]{StandardFields.Bid, StandardFields.Ask}) {
						myEODBidAskFieldsByName[fld.Name] = fld;
					}
					myEODBidAskFields = new HashSet<TimeSeriesField>(myEODBidAskFieldsByName.Values);
				}
			}
			
			// Connect no longer waits here, because its resolver check only blocks while the
			// resolver is Downloading.
			Connect();
		}
		
		/// <summary>
		/// Builds the main series and any secondary series already flagged, then attaches this
		/// object as listener to each. Repeated calls (Reconnect, ext-id and IDAPI callbacks)
		/// replace the series fields.
		/// </summary>
		private void Connect() {
			
			// A conversion callback is still due; OnExtIdSymbolConverted calls Connect again when
			// it arrives.
			if (myExtResolutionInProgress)
				return;
			
			//first determine if symbol needs ext id conversion
			if (myExtId.Value == null && myKit.ExtIdHandler.IsValidCandidate(mySymbolName.Decoded)) {
				//trigger symbol conversion
				myExtResolutionInProgress = true;
				// Passing this registers the object for OnExtIdSymbolConverted. dispose removes
				// the listener by the original symbol.
				myKit.ExtIdHandler.ConvertExtId(mySymbolName.Decoded, this);
				return;
			}
			
			if (myIDAPIResolver != null && myIDAPIResolver.StatusCode == StatusCode.Downloading) {
				//wait for IDAPI Resolver to Resolve before setting symbol
				return;
			}
			
			//now attempt to get time series
			bool isIntraday = myTimeSeriesProperties.Aggregation.AggregationType == AggregationType.Intraday;
			// isTickBar is also true for intraday aggregations. Both get a time template and a
			// nonzero interval below.
			bool isTickBar = isIntraday || (myTimeSeriesProperties.Aggregation.AggregationType == AggregationType.Tick && myTimeSeriesProperties.Aggregation.TickBarType == TickBarType.Ticks);
			// Second argument is the bar interval. Intraday 5-minute bars pass 5, tick bars with a
			// TickBarMultiplier of 100 pass 100, and daily bars pass 0.
			myChartProps = new SimpleChartProperties(ELJTimeSeriesUtils.EJAggFromAgg(myTimeSeriesProperties.Aggregation), isTickBar ? (isIntraday ? myTimeSeriesProperties.Aggregation.IntradayMinutes : myTimeSeriesProperties.Aggregation.TickBarMultiplier) : 0, true, false, 0, myTimeSeriesProperties.TimeRefType);
			myChartProps.SearchForward = mySearchForward;
			
			// Without a session the object reports Ok at once on an empty series, so callers see
			// no data rather than a lasting Downloading status.
			if (mySession == null) {
				myTimeSeries = new EmptyTimeSeries(0, myChartProps);
				myTimeSeries.AddStatusListener(this);
				myTimeSeries.AddObserver(this);
				SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
				return;
			}

			// With a named time template, subscription waits for the symbol's time-zone offset.
			// This path returns early and always subscribes through SubscribeToInnerTimeSeries,
			// ignoring the requested history range.
			if (myTimeSeriesProperties.TimeTemplate != null && isTickBar) {
				TimeZoneOffset tzo = mySession.GetTimeZoneOffsetFor(new RawSymbolName(mySymbolName.Decoded), true);
				McSnapshotRecord record = (McSnapshotRecord)tzo;
				// The offset object is also the snapshot record. Once it is Ok with a CATEGORY
				// field, its offset is used at once and the record is released. Otherwise
				// RecordTzoStatusListener waits for it and then owns the disposal.
				if (record.Status == StatusOk && record.ReadField(com.dallezo.jmaf.tuple.StandardActiveFields.CATEGORY) != null) {
					SubscribeToInnerTimeSeries(tzo.OffsetFromUTCInMinutes);
					record.Dispose();
				} else {
					record.AddStatusListener(new RecordTzoStatusListener(this, tzo, record));
				}
				return;
			} else if (!string.IsNullOrEmpty(myTimeSeriesProperties.TimeRange) && isTickBar) {
				// TimeRange is read as "start-end" in minutes after midnight. For example,
				// "570-960" gives a UTC session from 9:30 to 16:00. Anything that does not split
				// into two integers is ignored and leaves no template.
				string[] times = myTimeSeriesProperties.TimeRange.Split(new[] {'-'}, StringSplitOptions.RemoveEmptyEntries);
				int startMins;
				int endMins;
				if (times.Length == 2 && int.TryParse(times[0], out startMins) && int.TryParse(times[1], out endMins)) {
					//simple non DST template
					TemplateRangeAndSessions trs = new TemplateRangeAndSessions();
					// Splits minutes into hour and minute: 570 % 60 = 30, and (570 - 30) / 60 = 9.
					int startMinOnly = startMins % 60;
					int startHourOnly = (startMins - startMinOnly) / 60;
					int endMinOnly = endMins % 60;
					int endHourOnly = (endMins - endMinOnly) / 60;
					TemplateRangeAndSessions.TemplateSessionData sessionData = new TemplateRangeAndSessions.TemplateSessionData(trs, startHourOnly, startMinOnly, endHourOnly, endMinOnly);
					sessionData.TimeZone = "UTC";
					sessionData.InUse = true;
					trs.SetTemplateSessionDataAt(0, sessionData);
					trs.ValidateSessions();
					myChartProps.TimeTemplate = trs;
					myChartProps.ShowAllSessions = false;
				}
			}
			// A defined end time selects history series bounded by start, end and bar count.
			// Otherwise live series are requested. Each secondary series follows the same choice.
			if (Value.IsDefined(myRequestedEndTime)) {
				if (myFillOption != EFillOption.None) {
					myTimeSeries = new FillingTimeSeriesProxy(mySession.GetHistoryTimeSeriesFor(new RawSymbolName(mySymbolName.Decoded), myChartProps, myRequestedStartTime, myRequestedEndTime, myRequestedNBars), myFillOption);
				} else {
					myTimeSeries = mySession.GetHistoryTimeSeriesFor(new RawSymbolName(mySymbolName.Decoded), myChartProps, myRequestedStartTime, myRequestedEndTime, myRequestedNBars);
				}
				// The unadjusted, flex-created and end-of-day bid/ask series use the same symbol
				// with a prefix. Each is built only when its flag is set and the main identity
				// reports the matching capability.
				if (myShouldRequestUnadjustedTS && myTimeSeries.Identity is McTimeSeries && ((McTimeSeries)myTimeSeries.Identity).IsDWMStock) {
					if (myFillOption != EFillOption.None) {
						myUnadjustedTimeSeries = new FillingTimeSeriesProxy(mySession.GetHistoryTimeSeriesFor(new RawSymbolName("UNADJUSTED@" + mySymbolName.Decoded), myChartProps, myRequestedStartTime, myRequestedEndTime, myRequestedNBars), myFillOption);
					} else {
						myUnadjustedTimeSeries = mySession.GetHistoryTimeSeriesFor(new RawSymbolName("UNADJUSTED@" + mySymbolName.Decoded), myChartProps, myRequestedStartTime, myRequestedEndTime, myRequestedNBars);
					}
				}
				if (myShouldRequestFactSetTS && myTimeSeries.Identity is McTimeSeries && ((McTimeSeries)myTimeSeries.Identity).IsFactSetCapable) {
					if (myFillOption != EFillOption.None) {
						myFactSetTimeSeries = new FillingTimeSeriesProxy(mySession.GetHistoryTimeSeriesFor(new RawSymbolName("CREATE_FLEX@@@" + mySymbolName.Decoded), myChartProps, myRequestedStartTime, myRequestedEndTime, myRequestedNBars), myFillOption);
					} else {
						myFactSetTimeSeries = mySession.GetHistoryTimeSeriesFor(new RawSymbolName("CREATE_FLEX@@@" + mySymbolName.Decoded), myChartProps, myRequestedStartTime, myRequestedEndTime, myRequestedNBars);
					}
				}
				if (myShouldRequestEODBidAskTS && myTimeSeries.Identity is SeriesSymbolType && ((SeriesSymbolType)myTimeSeries.Identity).IsDWMStkFutOrOpt) {
					if (myFillOption != EFillOption.None) {
						myEODBidAskTimeSeries = new FillingTimeSeriesProxy(mySession.GetHistoryTimeSeriesFor(new RawSymbolName("EODBIDASK@" + mySymbolName.Decoded), myChartProps, myRequestedStartTime, myRequestedEndTime, myRequestedNBars), myFillOption);
					} else {
						myEODBidAskTimeSeries = mySession.GetHistoryTimeSeriesFor(new RawSymbolName("EODBIDASK@" + mySymbolName.Decoded), myChartProps, myRequestedStartTime, myRequestedEndTime, myRequestedNBars);
					}
				}
				// Reading VallariaSymbolName can return null while an ergonomic name is still loading.
				// In that case the recognition series is created later from
				// VallariaErgonomicName_ErgonomicNameChanged.
				if (myShouldRequestRecognitionTS && VallariaSymbolName != null) {
					myRecognitionTimeSeries = myKit.RecognitionTimeSeriesFacet?.GetHistoryTimeSeriesFor((SymbolName)VallariaSymbolName, myTimeSeriesProperties, myRequestedStartTime, myRequestedEndTime, myRequestedNBars);
				}
				
				// The cast assumes the facet returns a DynamicFieldsTimeSeries. The requested
				// names are replayed so that a replacement series serves the same fields.
				if (myShouldRequestIDAPITS) {
					myIDAPITimeSeries = myKit.IDAPITimeSeriesFacet.GetHistoryTimeSeriesFor(mySymbolName, myTimeSeriesProperties, myRequestedStartTime, myRequestedEndTime, myRequestedNBars);
					foreach (string requestedFieldName in myRequestedIDAPIFields) {
						((DynamicFieldsTimeSeries)myIDAPITimeSeries).AddFieldToRequest(requestedFieldName);
					}
				}
				
				if (myShouldRequestBidAskTS) {
					// An empty main series cancels the bid/ask request instead of building a
					// bid/ask series around it.
					if (myTimeSeries is EmptyTimeSeries) {
						myShouldRequestBidAskTS = false;
					} else {
						myBidAskTimeSeries = new ELJBidAskTimeSeries(myKit, mySession, this, mySymbolName, myTimeSeriesProperties, myRequestedStartTime, myRequestedEndTime, myRequestedNBars);
					}
				}
			} else {
				// Live branch mirrors the history branch above. The bid/ask series here gets
				// default times and -1 bars instead of the requested range.
				if (myFillOption != EFillOption.None) {
					myTimeSeries = new FillingTimeSeriesProxy(mySession.GetTimeSeriesFor(new RawSymbolName(mySymbolName.Decoded), myChartProps), myFillOption);
				} else {
					myTimeSeries = mySession.GetTimeSeriesFor(new RawSymbolName(mySymbolName.Decoded), myChartProps);
				}
				if (myShouldRequestUnadjustedTS && myTimeSeries.Identity is McTimeSeries && ((McTimeSeries)myTimeSeries.Identity).IsDWMStock) {
					if (myFillOption != EFillOption.None) {
						myUnadjustedTimeSeries = new FillingTimeSeriesProxy(mySession.GetTimeSeriesFor(new RawSymbolName("UNADJUSTED@" + mySymbolName.Decoded), myChartProps), myFillOption);
					} else {
						myUnadjustedTimeSeries = mySession.GetTimeSeriesFor(new RawSymbolName("UNADJUSTED@" + mySymbolName.Decoded), myChartProps);
					}
				}
				if (myShouldRequestFactSetTS && myTimeSeries.Identity is McTimeSeries && ((McTimeSeries)myTimeSeries.Identity).IsFactSetCapable) {
					if (myFillOption != EFillOption.None) {
						myFactSetTimeSeries = new FillingTimeSeriesProxy(mySession.GetTimeSeriesFor(new RawSymbolName("CREATE_FLEX@@@" + mySymbolName.Decoded), myChartProps), myFillOption);
					} else {
						myFactSetTimeSeries = mySession.GetTimeSeriesFor(new RawSymbolName("CREATE_FLEX@@@" + mySymbolName.Decoded), myChartProps);
					}
				}
				if (myShouldRequestEODBidAskTS && myTimeSeries.Identity is SeriesSymbolType && ((SeriesSymbolType)myTimeSeries.Identity).IsDWMStkFutOrOpt) {
					if (myFillOption != EFillOption.None) {
						myEODBidAskTimeSeries = new FillingTimeSeriesProxy(mySession.GetTimeSeriesFor(new RawSymbolName("EODBIDASK@" + mySymbolName.Decoded), myChartProps), myFillOption);
					} else {
						myEODBidAskTimeSeries = mySession.GetTimeSeriesFor(new RawSymbolName("EODBIDASK@" + mySymbolName.Decoded), myChartProps);
					}
				}
				if (myShouldRequestRecognitionTS && VallariaSymbolName != null) {
					myRecognitionTimeSeries = myKit.RecognitionTimeSeriesFacet?.GetTimeSeriesFor((SymbolName)VallariaSymbolName, myTimeSeriesProperties);
				}
				
				if (myShouldRequestIDAPITS) {
					myIDAPITimeSeries = myKit.IDAPITimeSeriesFacet.GetTimeSeriesFor(mySymbolName, myTimeSeriesProperties);
					foreach (string requestedFieldName in myRequestedIDAPIFields) {
						((DynamicFieldsTimeSeries)myIDAPITimeSeries).AddFieldToRequest(requestedFieldName);
					}
				}
				
				if (myShouldRequestBidAskTS) {
					myBidAskTimeSeries = new ELJBidAskTimeSeries(myKit, mySession, this, mySymbolName, myTimeSeriesProperties, default(DateTime), default(DateTime), -1);
				}
			}
			
			// Listeners are attached only after every series exists, so each handler can find the
			// other series when it combines statuses or times.
			if (myUnadjustedTimeSeries != null) {
				myUnadjustedTimeSeries.AddStatusListener(this);
				myUnadjustedTimeSeries.AddObserver(this);
			}
			
			if (myFactSetTimeSeries != null) {
				myFactSetTimeSeries.AddStatusListener(this);
				myFactSetTimeSeries.AddObserver(this);
			}
			
			if (myRecognitionTimeSeries != null) {
				myRecognitionTimeSeries.BarsInRangeChanged += OnRecognitionTimeSeriesBarsInRangeChanged;
				myRecognitionTimeSeries.TimelineChanged += OnRecognitionTimeSeriesTimelineChanged;
			}
			
			if (myIDAPITimeSeries != null) {
				myIDAPITimeSeries.StatusChangedEvent += OnIDAPITimeSeriesStatusChanged;
				myIDAPITimeSeries.BarsInRangeChanged += OnIDAPITimeSeriesBarsInRangeChanged;
				myIDAPITimeSeries.TimelineChanged += OnIDAPITimeSeriesTimelineChanged;
			}
			
			if (myBidAskTimeSeries != null) {
				myBidAskTimeSeries.StatusChangedEvent += OnBidAskTimeSeriesStatusChanged;
				myBidAskTimeSeries.BarsInRangeChanged += OnBidAskTimeSeriesBarsInRangeChanged;
				myBidAskTimeSeries.TimelineChanged += OnBidAskTimeSeriesTimelineChanged;
			}
			
			if (myEODBidAskTimeSeries != null) {
				myEODBidAskTimeSeries.AddStatusListener(this);
				myEODBidAskTimeSeries.AddObserver(this);
			}
			
			myTimeSeries.AddStatusListener(this);
			myTimeSeries.AddObserver(this);
			
			// Replays earlier field requests onto whichever identity kind the new main series has.
			// The flex-created series also gets the same names.
			if (myFieldsToRequest.Count > 0) {
				if (myTimeSeries.Identity is McFlexTimeSeries) {
					foreach (string fld in myFieldsToRequest) {
						((McFlexTimeSeries)myTimeSeries.Identity).AddFieldRequest(fld);
					}
				}
				if (myTimeSeries.Identity is CloudQuantTimeSeries) {
					foreach (string fld in myFieldsToRequest) {
						((CloudQuantTimeSeries)myTimeSeries.Identity).AddFieldRequestByName(fld);
					}
				}
				if (myTimeSeries.Identity is CompositeTimeSeries) {
					foreach (string fld in myFieldsToRequest) {
						((CompositeTimeSeries)myTimeSeries.Identity).AddFieldRequest(fld);
					}
				}
				if (myFactSetTimeSeries != null && myFactSetTimeSeries.Identity is McFlexTimeSeries) {
					foreach (string fld in myFieldsToRequest) {
						((McFlexTimeSeries)myFactSetTimeSeries.Identity).AddFieldRequest(fld);
					}
				}
			}
			
			// If the main series is already settled, the status is set later from the message
			// queue. A pending series reports through OnStatusChanged instead.
			if (myTimeSeries.Status != StatusPending) {
				MessageQueuePoster.Post((Action)InitialSetStatus);
			}
		}
		
		/// <summary>
		/// A secondary status change recomputes the combined status by running the main series'
		/// handler with its current status.
		/// </summary>
		private void OnIDAPITimeSeriesStatusChanged(StatusSource source) {
			if (myTimeSeries != null) {
				OnStatusChanged(myTimeSeries, myTimeSeries.Status, myTimeSeries.Status);
			}
		}
		
		private void OnBidAskTimeSeriesStatusChanged(StatusSource source) {
			if (myTimeSeries != null) {
				OnStatusChanged(myTimeSeries, myTimeSeries.Status, myTimeSeries.Status);
			}
		}
		
		/// <summary>
		/// Rewrites the year part of a dated symbol and returns the input unchanged whenever the
		/// segmenter finds no month, year or year position. Symbols starting with "O:" (any case)
		/// are never rewritten.
		/// </summary>
		private SymbolName UntweakSymbolName(SymbolName s) {
			string symbol = s.Decoded;
			if (symbol.Length > 0 && symbol.ToUpperInvariant().StartsWith("O:"))
				return s;
			ESignalSymbolNameSegmenter seg = new ESignalSymbolNameSegmenter(symbol, false);
			if (seg.ExpMonth == -1 || seg.ExpYear == -1 || seg.YearPos == -1) {
				return s;
			}
			if (seg.IsExpired) {
				// Expired contracts get the expiry year modulo 100 in place of the year
				// characters. For example, an expiry year of 2015 writes "15".
				return new SymbolName(symbol.Substring(0, seg.YearPos) + (seg.ExpYear % 100).ToString() + symbol.Substring(seg.YearPos + seg.YearChar.Length));
			}
			// Years written with one character are kept as they are.
			if (seg.YearChar.Length < 2) {
				return s;
			}
			// A two-character year at or after the cutoff year in the code is already in its final
			// form.
			if (seg.YearChar.Length == 2 && seg.ExpYear >= 2018) {
				return s;
			}
			// Otherwise the year is cut to its last two characters at or after the cutoff, or to
			// its last one before it. For example, "2024" becomes "24" and "2017" becomes "7".
			string yearChar = seg.YearChar.Right(seg.ExpYear >= 2018 ? 2 : 1);
			return new SymbolName(symbol.Substring(0, seg.YearPos) + yearChar + symbol.Substring(seg.YearPos + seg.YearChar.Length));
		}
		
		/// <summary>
		/// The result is cached in myVallariaSymbol after the first success. A null return means the
		/// ergonomic name is still pending, and the caller must wait for ErgonomicNameChanged.
		/// </summary>
		private SymbolName? VallariaSymbolName {
			get {
				if (myVallariaSymbol != null) {
					return new SymbolName(myVallariaSymbol);
				}
				// The pattern is whitespace, an optional q, Q, c or C, one to three digits, then
				// "!". Symbols without it are mapped locally through UntweakSymbolName. Symbols
				// with it need the ergonomic short name.
				if (Regex.Match(mySymbolName.Decoded, @"\s[qQcC]?[0-9]{1,3}!") == Match.Empty) {
					SymbolName ugly = UntweakSymbolName(mySymbolName);
					myVallariaSymbol = ugly.Decoded;
					return ugly;
				} else {
					// A name is already being waited on, and
					// VallariaErgonomicName_ErgonomicNameChanged will fill the cache.
					if (myVallariaErgonomicName != null) {
						return null;
					}
					//get ergonomic name
					Record r = myKit.GetRecordFor(mySymbolName);
					// The LAST field is read from the record before it is used as an ergonomic
					// name.
					r.ReadField(StandardRecordFields.LAST);
					myVallariaErgonomicName = r as ErgonomicName;
					// Still downloading with equal short and long names means there is no real
					// short name yet, so the getter subscribes and keeps the reference. In any
					// other state the short name is taken now and the reference released.
					if (myVallariaErgonomicName.StatusCode == StatusCode.Downloading && myVallariaErgonomicName.ShortName == myVallariaErgonomicName.LongName) {
						myVallariaErgonomicName.ErgonomicNameChanged += VallariaErgonomicName_ErgonomicNameChanged;
						return null;
					} else {
						myVallariaSymbol = myVallariaErgonomicName.ShortName;
						myVallariaErgonomicName.DecrementRefCount();
						myVallariaErgonomicName = null;
						return new SymbolName(myVallariaSymbol);
					}
				}
			}
		}

		/// <summary>
		/// Fills the symbol cache from the short name, releases the held name and builds the
		/// recognition series if a usable name arrived.
		/// </summary>
		private void VallariaErgonomicName_ErgonomicNameChanged(ErgonomicName n) {
			myVallariaSymbol = myVallariaErgonomicName.ShortName;
			myVallariaErgonomicName.ErgonomicNameChanged -= VallariaErgonomicName_ErgonomicNameChanged;
			// The reference count is released through the message queue rather than directly
			// inside the name's own event.
			MessageQueuePoster.Post(new Action(myVallariaErgonomicName.DecrementRefCount));
			myVallariaErgonomicName = null;
			// An empty short name leaves recognition data off. myVallariaSymbol is then cached, so
			// later reads return it without retrying.
			if (myVallariaSymbol != null && myVallariaSymbol.Length > 0) {
				CreateRecognitionTimeSeries();
			}
		}

		/// <summary>
		/// The recognition, IDAPI and bid/ask handlers re-raise each event with this object as
		/// sender. The changed range and field pass through unchanged.
		/// </summary>
		private void OnRecognitionTimeSeriesTimelineChanged(Timeline source, DateTime from, DateTime to) {
			TimelineChanged?.Invoke(this, from, to);
		}

		private void OnRecognitionTimeSeriesBarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField) {
			BarsInRangeChanged?.Invoke(this, from, to, changedField);
		}
		
		private void OnIDAPITimeSeriesTimelineChanged(Timeline source, DateTime from, DateTime to) {
			TimelineChanged?.Invoke(this, from, to);
		}

		private void OnIDAPITimeSeriesBarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField) {
			BarsInRangeChanged?.Invoke(this, from, to, changedField);
		}
		
		private void OnBidAskTimeSeriesTimelineChanged(Timeline source, DateTime from, DateTime to) {
			TimelineChanged?.Invoke(this, from, to);
		}

		private void OnBidAskTimeSeriesBarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField) {
			BarsInRangeChanged?.Invoke(this, from, to, changedField);
		}
		
		/// <summary>
		/// Runs from the message queue after Connect. If the main series is Ok, it tries to read
		/// the format definition, then mirrors the main series' status.
		/// </summary>
		private void InitialSetStatus() {
			if (myTimeSeries == null) {
				return;
			}
			if (myTimeSeries.Status == StatusOk) {
				LiveFormatDef formatDef = mySession.GetFormatDefinitionFor(new RawSymbolName(mySymbolName.Decoded), true);
				com.dallezo.jmaf.tuple.ActiveRecord ar = (com.dallezo.jmaf.tuple.ActiveRecord)formatDef;
				if (ar.Status == StatusOk && ar.ReadField(com.dallezo.jmaf.tuple.StandardActiveFields.CATEGORY) != null) {
					FormatDefinition fd = formatDef.FormatDefinition;
					// Decimal formats keep three digits more than the display precision: 2 display
					// decimals gives 5, and so 10^5 = 100000. Non-decimal formats use 8, giving
					// 10^8.
					myNumDecimals = fd.Decimal ? fd.NumDecimals + 3 : 8;
					myHaveFormatDef = true;
					if (myNumDecimals > 4) {
						myRoundingMultiplier = (int)Math.Pow(10, myNumDecimals);
					}
				}
				// The format definition is disposed whether or not it was usable.
				formatDef.Dispose();
			}
			SetStatus(StatusCodeConverter.StatusCodeFromStatusListenerCode(myTimeSeries.Status), StatusCodeConverter.StatusDescriptionFromStatusListenerCode(myTimeSeries.Status));
		}
		
		public DateTime RequestedStartTime
		{
			get
			{
				return myRequestedStartTime;
			}
		}
		
		public DateTime RequestedEndTime
		{
			get
			{
				return myRequestedEndTime;
			}
		}
		
		public int RequestedNBars
		{
			get
			{
				return myRequestedNBars;
			}
		}
		
		/// <summary>
		/// Multiplier matching myNumDecimals, read by other classes in this assembly.
		/// </summary>
		internal int RoundingMultiplier
		{
			get
			{
				return myRoundingMultiplier;
			}
		}

		/// <summary>
		/// Builds the main series once the exchange time-zone offset is known. It shifts the global
		/// template's session by that offset, then creates the flagged secondary series with their
		/// listeners.
		/// </summary>
		private void SubscribeToInnerTimeSeries(int tzo) {
			SimpleChartProperties chartProps = new SimpleChartProperties(ELJTimeSeriesUtils.EJAggFromAgg(myTimeSeriesProperties.Aggregation),
				myTimeSeriesProperties.Aggregation.AggregationType == AggregationType.Intraday ? myTimeSeriesProperties.Aggregation.IntradayMinutes : ((myTimeSeriesProperties.Aggregation.AggregationType == AggregationType.Tick && myTimeSeriesProperties.Aggregation.TickBarType == TickBarType.Ticks) ? myTimeSeriesProperties.Aggregation.TickBarMultiplier : 0), true, false, 0, myTimeSeriesProperties.TimeRefType);
			//simple conversion of global template to template for time series
			if (myTimeSeriesProperties.TimeTemplate != null) {
				// A template with no entry for this aggregation leaves the chart properties
				// without a session template.
				TimeTemplateEntry e = TimeTemplatesManager.Instance.GetEntryForTemplate(myTimeSeriesProperties.TimeTemplate, myTimeSeriesProperties.Aggregation);
				if (e != null) {
					// Start is moved by the exchange offset minus the machine's current local
					// offset. With a template start of 60, an offset of 0 and a local offset of
					// +120, this gives -60, then 1380 after the wrap, which is 23:00.
					int startMins = e.StartTime + tzo - (int)TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalMinutes;
					if (startMins < 0) {
						startMins += 1440;
					}
					// Brings the minute count back into 0–1439 after the shift, so 1500 becomes
					// 60.
					startMins %= 1440;
					int endMins = e.EndTime + tzo - (int)TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalMinutes;
					if (endMins < 0) {
						endMins += 1440;
					}
					endMins %= 1440;
					// Unlike the TimeRange path in Connect, this session data gets no UTC time
					// zone.
					TemplateRangeAndSessions trs = new TemplateRangeAndSessions();
					int startMinOnly = startMins % 60;
					int startHourOnly = (startMins - startMinOnly) / 60;
					int endMinOnly = endMins % 60;
					int endHourOnly = (endMins - endMinOnly) / 60;
					TemplateRangeAndSessions.TemplateSessionData sessionData = new TemplateRangeAndSessions.TemplateSessionData(trs, startHourOnly, startMinOnly, endHourOnly, endMinOnly);
					sessionData.InUse = true;
					trs.SetTemplateSessionDataAt(0, sessionData);
					trs.ValidateSessions();
					chartProps.TimeTemplate = trs;
					chartProps.ShowAllSessions = false;
				}
			}
			// Always a live series. Neither the requested history range nor the fill proxy applies
			// on this path.
			myTimeSeries = mySession.GetTimeSeriesFor(new RawSymbolName(mySymbolName.Decoded), chartProps);
			
			if (myShouldRequestRecognitionTS && VallariaSymbolName != null) {
				myRecognitionTimeSeries = myKit.RecognitionTimeSeriesFacet.GetTimeSeriesFor((SymbolName)VallariaSymbolName, myTimeSeriesProperties);
				myRecognitionTimeSeries.BarsInRangeChanged += OnRecognitionTimeSeriesBarsInRangeChanged;
				myRecognitionTimeSeries.TimelineChanged += OnRecognitionTimeSeriesTimelineChanged;
			}
			
			if (myShouldRequestIDAPITS) {
				myIDAPITimeSeries = myKit.IDAPITimeSeriesFacet.GetTimeSeriesFor(mySymbolName, myTimeSeriesProperties);
				myIDAPITimeSeries.StatusChangedEvent += OnIDAPITimeSeriesStatusChanged;
				myIDAPITimeSeries.BarsInRangeChanged += OnIDAPITimeSeriesBarsInRangeChanged;
				myIDAPITimeSeries.TimelineChanged += OnIDAPITimeSeriesTimelineChanged;
			}
			
			if (myShouldRequestBidAskTS) {
				myBidAskTimeSeries = new ELJBidAskTimeSeries(myKit, mySession, this, mySymbolName, myTimeSeriesProperties, default(DateTime), default(DateTime), -1);
				myBidAskTimeSeries.StatusChangedEvent += OnBidAskTimeSeriesStatusChanged;
				myBidAskTimeSeries.BarsInRangeChanged += OnBidAskTimeSeriesBarsInRangeChanged;
				myBidAskTimeSeries.TimelineChanged += OnBidAskTimeSeriesTimelineChanged;
			}
			
			// The unadjusted and end-of-day bid/ask series use myChartProps from Connect, not the
			// shifted chartProps built above.
			if (myShouldRequestUnadjustedTS && myTimeSeries.Identity is McTimeSeries && ((McTimeSeries)myTimeSeries.Identity).IsDWMStock) {
				myUnadjustedTimeSeries = mySession.GetTimeSeriesFor(new RawSymbolName("UNADJUSTED@" + mySymbolName.Decoded), myChartProps);
				myUnadjustedTimeSeries.AddStatusListener(this);
				myUnadjustedTimeSeries.AddObserver(this);
			}

			if (myShouldRequestEODBidAskTS && myTimeSeries.Identity is SeriesSymbolType && ((SeriesSymbolType)myTimeSeries.Identity).IsDWMStkFutOrOpt) {
				myEODBidAskTimeSeries = mySession.GetTimeSeriesFor(new RawSymbolName("EODBIDASK@" + mySymbolName.Decoded), myChartProps);
				myEODBidAskTimeSeries.AddStatusListener(this);
				myEODBidAskTimeSeries.AddObserver(this);
			}
			
			//attach listeners
			myTimeSeries.AddStatusListener(this);
			myTimeSeries.AddObserver(this);
		} 

		/// <summary>
		/// The internal getters below expose each underlying series and field set to iterators and
		/// other classes in this assembly. Each returns null while that source is absent.
		/// </summary>
		internal com.dallezo.jmaf.charts.TimeSeries InnerSeries
		{
			get
			{
				return myTimeSeries;
			}
		}
		
		internal com.dallezo.jmaf.charts.TimeSeries InnerUnadjustedSeries
		{
			get
			{
				return myUnadjustedTimeSeries;
			}
		}
		
		internal TimeSeries RecognitionSeries
		{
			get
			{
				return myRecognitionTimeSeries;
			}
		}
		
		internal TimeSeries IDAPISeries
		{
			get
			{
				return myIDAPITimeSeries;
			}
		}
		
		internal TimeSeries BidAskSeries
		{
			get
			{
				return myBidAskTimeSeries;
			}
		}

		internal com.dallezo.jmaf.charts.TimeSeries EODBidAskSeries
		{
			get
			{
				return myEODBidAskTimeSeries;
			}
		}

		internal com.dallezo.jmaf.charts.TimeSeries FactSetSeries
		{
			get
			{
				return myFactSetTimeSeries;
			}
		}

		internal HashSet<TimeSeriesField> RecognitionFields
		{
			get
			{
				return myRecognitionFields;
			}
		}
		
		internal HashSet<TimeSeriesField> IDAPIFields
		{
			get
			{
				return myIDAPIFields;
			}
		}
		
		internal HashSet<TimeSeriesField> BidAskFields
		{
			get
			{
				return myBidAskFields;
			}
		}
		
		internal HashSet<TimeSeriesField> EODBidAskFields
		{
			get
			{
				return myEODBidAskFields;
			}
		}

		internal EFillOption FillOption
		{
			get
			{
				return myFillOption;
			}
		}
		
		/// <summary>
		/// Caller-defined lookup key stored as given.
		/// </summary>
		public string Key
		{
			get
			{
				return myKey;
			}
			set
			{
				myKey = value;
			}
		}
		
		#region Dispose pattern
		
		/// <summary>
		/// Each series is unhooked before it is released, so no callback can reach this object
		/// partway through teardown. Chart series are disposed, while reference-counted series are
		/// decremented.
		/// </summary>
		protected override void dispose() {
			myAmIDisposing = true;
			if (myTimeSeries != null) {
				myTimeSeries.RemoveStatusListener(this);
				myTimeSeries.RemoveObserver(this);
				myTimeSeries.Dispose();
				myTimeSeries = null;
			}
			if (myUnadjustedTimeSeries != null) {
				myUnadjustedTimeSeries.RemoveStatusListener(this);
				myUnadjustedTimeSeries.RemoveObserver(this);
				myUnadjustedTimeSeries.Dispose();
				myUnadjustedTimeSeries = null;
			}
			if (myVallariaErgonomicName != null) {
				myVallariaErgonomicName.ErgonomicNameChanged -= VallariaErgonomicName_ErgonomicNameChanged;
				myVallariaErgonomicName.DecrementRefCount();
				myVallariaErgonomicName = null;
			}
			if (myRecognitionTimeSeries != null) {
				myRecognitionTimeSeries.BarsInRangeChanged -= OnRecognitionTimeSeriesBarsInRangeChanged;
				myRecognitionTimeSeries.TimelineChanged -= OnRecognitionTimeSeriesTimelineChanged;
				myRecognitionTimeSeries.DecrementRefCount();
				myRecognitionTimeSeries = null;
			}
			if (myIDAPIResolver != null) {
				myIDAPIResolver.StatusChangedEvent -= onIDAPIResolver_StatusChangedEvent;
				myIDAPIResolver = null;
			}
			if (myIDAPITimeSeries != null) {
				myIDAPITimeSeries.StatusChangedEvent -= OnIDAPITimeSeriesStatusChanged;
				myIDAPITimeSeries.BarsInRangeChanged -= OnIDAPITimeSeriesBarsInRangeChanged;
				myIDAPITimeSeries.TimelineChanged -= OnIDAPITimeSeriesTimelineChanged;
				myIDAPITimeSeries.DecrementRefCount();
				myIDAPITimeSeries = null;
			}
			if (myBidAskTimeSeries != null) {
				myBidAskTimeSeries.StatusChangedEvent -= OnBidAskTimeSeriesStatusChanged;
				myBidAskTimeSeries.BarsInRangeChanged -= OnBidAskTimeSeriesBarsInRangeChanged;
				myBidAskTimeSeries.TimelineChanged -= OnBidAskTimeSeriesTimelineChanged;
				myBidAskTimeSeries.DecrementRefCount();
				myBidAskTimeSeries = null;
			}
			if (myEODBidAskTimeSeries != null) {
				myEODBidAskTimeSeries.RemoveStatusListener(this);
				myEODBidAskTimeSeries.RemoveObserver(this);
				myEODBidAskTimeSeries.Dispose();
				myEODBidAskTimeSeries = null;
			}
			if (myFactSetTimeSeries != null) {
				myFactSetTimeSeries.RemoveStatusListener(this);
				myFactSetTimeSeries.RemoveObserver(this);
				myFactSetTimeSeries.Dispose();
				myFactSetTimeSeries = null;
			}
			// Drops the ext-id listener registered under the original symbol once conversion has
			// completed.
			if (myExtId.Value != null) {
				myKit.ExtIdHandler.RemoveListener(myExtId.Value, this);
			}
			// Cleared once every series is gone, so later disconnect notifications are no longer
			// treated as teardown.
			myAmIDisposing = false;
		}

		#endregion

		#region ELJTimeSeries interface implementation

		/// <summary>
		/// Forwards the interface's Disposed event to the base class event.
		/// </summary>
		event RefCountedDisposed ELJTimeSeries.Disposed {
			add {
				Disposed += value;
			}
			remove {
				Disposed -= value;
			}
		}
		
		#endregion//ELJTimeSeries Interface

		#region TimeSeries interface implementation
		public event BarsInRangeChanged BarsInRangeChanged;
		
		/// <summary>
		/// True whenever there is no main series, which covers disposal and the time spent waiting
		/// on ext-id or IDAPI resolution.
		/// </summary>
		public bool Expired 
		{
			get {
				if (myTimeSeries == null) {
					return true;
				}
				return false;
			}
		}
		
		public event FieldsChanged FieldsChanged;

		
		/// <summary>
		/// Widens the main range with the IDAPI, bid/ask and end-of-day bid/ask series. Recognition
		/// can only push the last time later. Exhaustion and bar count come from the main series
		/// alone.
		/// </summary>
		public TimeSeriesDataInfo GetDataInfo()
		{
			if (myTimeSeries == null) {
				return new TimeSeriesDataInfo(DateTime.MinValue, DateTime.MinValue, true, 0);
			}
			DateTime firstTime = myTimeSeries.FirstTime;
			DateTime lastTime = myTimeSeries.LastTime;
			// For example, a main last time of 15:00 and a recognition last time of 16:00 report
			// 16:00.
			if (myRecognitionTimeSeries != null && myRecognitionTimeSeries.LastTime > lastTime) {
				lastTime = myRecognitionTimeSeries.LastTime;
			}
			if (myIDAPITimeSeries != null) {
				if (myIDAPITimeSeries.LastTime > lastTime) {
					lastTime = myIDAPITimeSeries.LastTime;
				}
				if (myIDAPITimeSeries.FirstTime < firstTime) {
					firstTime = myIDAPITimeSeries.FirstTime;
				}
			}
			if (myBidAskTimeSeries != null) {
				if (myBidAskTimeSeries.LastTime > lastTime) {
					lastTime = myBidAskTimeSeries.LastTime;
				}
				if (myBidAskTimeSeries.FirstTime < firstTime) {
					firstTime = myBidAskTimeSeries.FirstTime;
				}
			}
			if (myEODBidAskTimeSeries != null) {
				if (myEODBidAskTimeSeries.LastTime > lastTime) {
					lastTime = myEODBidAskTimeSeries.LastTime;
				}
				if (myEODBidAskTimeSeries.FirstTime < firstTime) {
					firstTime = myEODBidAskTimeSeries.FirstTime;
				}
			}
			return new TimeSeriesDataInfo(firstTime, lastTime, myTimeSeries.DataSourceExhausted, myTimeSeries.BarCount);
		}
		
		/// <summary>
		/// Iterators read through this object, so they see the merged sources. An empty iterator is
		/// returned while there is no main series.
		/// </summary>
		public TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
		{
			if (myTimeSeries == null) {
				return new DalleZo.Avalanche.TimeSeriesSuite.Utilities.EmptyTimeSeriesIterator();
			}
			return new ELJTimeSeriesIterator(this, d);
		}
		
		/// <summary>
		/// Earliest first time among the main, recognition, IDAPI and both bid/ask series. MinValue
		/// is returned while there is no main series.
		/// </summary>
		public DateTime FirstTime
		{
			get {
				if (myTimeSeries == null) {
					return DateTime.MinValue;
				}
				DateTime firstTime = myTimeSeries.FirstTime;
				if (myRecognitionTimeSeries != null) {
					DateTime ft2 = myRecognitionTimeSeries.FirstTime;
					if (ft2 < firstTime) {
						firstTime = ft2;
					}
				}
				if (myIDAPITimeSeries != null) {
					DateTime ft2 = myIDAPITimeSeries.FirstTime;
					if (ft2 < firstTime) {
						firstTime = ft2;
					}
				}
				if (myBidAskTimeSeries != null) {
					DateTime ft2 = myBidAskTimeSeries.FirstTime;
					if (ft2 < firstTime) {
						firstTime = ft2;
					}
				}
				if (myEODBidAskTimeSeries != null) {
					DateTime ft2 = myEODBidAskTimeSeries.FirstTime;
					if (ft2 < firstTime) {
						firstTime = ft2;
					}
				}
				return firstTime;
			}
		}
		
		public event FirstTimeChanged FirstTimeChanged;
		
		/// <summary>
		/// Aggregation comes from the requested properties, not from the inner series.
		/// </summary>
		public Aggregation GetAggregation()
		{
			return myTimeSeriesProperties.Aggregation;
		}
		
		/// <summary>
		/// Null while there is no main series.
		/// </summary>
		public object GetIdentity()
		{
			return myTimeSeries?.Identity;
		}
		
		/// <summary>
		/// Copies start minute of week, length and session number into this library's
		/// CanonicalSession, in the same order as the input.
		/// </summary>
		private CanonicalSession[] SessionsFromEJSessions(com.dallezo.jmaf.charts.util.CanonicalSession[] ejSessions) {
			CanonicalSession[] fsSessions = new CanonicalSession[ejSessions.Length];
			for (int x = 0; x < ejSessions.Length; x++) {
				fsSessions[x] = new CanonicalSession(ejSessions[x].StartingMinuteOfWeek, ejSessions[x].Length, ejSessions[x].SessionNumber);
			}
			
			return fsSessions;
		}
		
		public CanonicalSession[] GetSessions()
		{
			return SessionsFromEJSessions(myTimeSeries.Sessions);
		}
		
		/// <summary>
		/// Without a main series, a simulated iterator stepping by the requested aggregation stands
		/// in.
		/// </summary>
		public TimeIterator GetSmallerOrEqualTimeIterator(DateTime d)
		{
			if (myTimeSeries == null) {
				return SimulatedTimeIterator.NewDefaultIteratorForAggregation(d, myTimeSeriesProperties.Aggregation);
			}
			return new ELJTimeIterator(this, d);
		}
		
		/// <summary>
		/// Always false.
		/// </summary>
		public bool HasFirstTime
		{
			get {
				return false;
			} 
		}
		
		/// <summary>
		/// Main last time without period stretching, moved later by any of the five secondary
		/// series that end later.
		/// </summary>
		public DateTime LastTime
		{
			get {
				if (myTimeSeries == null) {
					return DateTime.MinValue;
				}
				DateTime lastTime = myTimeSeries.GetLastTime(StretchPeriod.None);
				if (myRecognitionTimeSeries != null && myRecognitionTimeSeries.LastTime > lastTime) {
					lastTime = myRecognitionTimeSeries.LastTime;
				}
				if (myIDAPITimeSeries != null && myIDAPITimeSeries.LastTime > lastTime) {
					lastTime = myIDAPITimeSeries.LastTime;
				}
				if (myBidAskTimeSeries != null && myBidAskTimeSeries.LastTime > lastTime) {
					lastTime = myBidAskTimeSeries.LastTime;
				}
				if (myEODBidAskTimeSeries != null && myEODBidAskTimeSeries.LastTime > lastTime) {
					lastTime = myEODBidAskTimeSeries.LastTime;
				}
				if (myFactSetTimeSeries != null && myFactSetTimeSeries.LastTime > lastTime) {
					lastTime = myFactSetTimeSeries.LastTime;
				}
				return lastTime;
			}
		}
		
		public event LastTimeChanged LastTimeChanged;
		
		public event TimelineChanged TimelineChanged;
		
		public event TimelineIdentityChanged TimelineIdentityChanged;
		#endregion//TimeSeries Interface
		
		#region FieldsTimeSeries Interface
		
		/// <summary>
		/// Union of the fields of every live secondary series, plus either the main series' own
		/// fields for dynamic identities or the aggregation's standard fields.
		/// </summary>
		public TimeSeriesField[] Fields
		{
			get {
				// A set is used because several sources can offer the same field, such as Bid and
				// Ask from both bid/ask series.
				HashSet<TimeSeriesField> fields = new HashSet<TimeSeriesField>();
				if (myRecognitionTimeSeries != null) {
					fields.UnionWith(RecognitionFields);
				}
				if (myIDAPITimeSeries != null) {
					fields.UnionWith(IDAPIFields);
				}
				if (myBidAskTimeSeries != null) {
					fields.UnionWith(BidAskFields);
				}
				if (myEODBidAskTimeSeries != null) {
					fields.UnionWith(EODBidAskFields);
				}
				
				//if we've got a myFactSetTimeSeries...
				//*overcompensate*
				//we'll add ALL fields that it supports, because these fields are dynamic per symbol...
				if (myFactSetTimeSeries != null) {
					//add them one by one
					foreach (com.dallezo.jmaf.charts.TimeSeriesField fld in myFactSetTimeSeries.TimeSeriesFields) {
						TimeSeriesField fld2 = ELJTimeSeriesIterator.TSFieldFromELJField(fld);
						if (fld2 != null) {
							fields.Add(fld2);
						}
					}
				}
				
				//now check if we need to add symbolname specific fields because this is a MF composite and Exchange needs to support this
				if (myTimeSeries != null && ((myTimeSeries.Identity is McFlexTimeSeries)||(myTimeSeries.Identity is CloudQuantTimeSeries)||(myTimeSeries.Identity is CompositeTimeSeries))) {
					// Rebuilt on every read, so GetELJFieldFromTSField's fallback by name follows
					// the latest field list of the main series.
					myEJFields = new Dictionary<string, com.dallezo.jmaf.charts.TimeSeriesField>();
					foreach (com.dallezo.jmaf.charts.TimeSeriesField fld in myTimeSeries.TimeSeriesFields) {
						myEJFields[fld.Name.ToUpperInvariant()] = fld;
						TimeSeriesField fld2 = ELJTimeSeriesIterator.TSFieldFromELJField(fld);
						if (fld2 != null) {
							fields.Add(fld2);
						}
						//fix close issue -- closes need to request last as well in tools
						if (fields.Contains(StandardFields.Close) && !fields.Contains(StandardFields.Last)) {
							fields.Add(StandardFields.Last);
						}
					}
				} else {
					//otherwise, we add the fields known by the aggregation + any unadjusted fields that are avail plus any other bidask fields or factset fields that may be avail
					fields.UnionWith(ELJTimeSeriesUtils.GetFieldsFor(GetAggregation()));
					// Unadjusted fields are listed only once the unadjusted series exists.
					if (myUnadjustedTimeSeries != null) {
						fields.UnionWith(new TimeSeriesField[]{StandardFields.UnadjustedOpen, StandardFields.UnadjustedHigh, StandardFields.UnadjustedLow, StandardFields.UnadjustedClose, StandardFields.UnadjustedLast, StandardFields.UnadjustedVolume});
					}
				}
				
				return fields.ToArray();
			}
		}
		
		//cached results of the geteljfieldfromtsfield fn
		private Dictionary<TimeSeriesField, com.dallezo.jmaf.charts.TimeSeriesField> myEJFieldsMap = new Dictionary<TimeSeriesField, com.dallezo.jmaf.charts.TimeSeriesField>();
		
		/// <summary>
		/// Maps a library field to the chart field, caching hits. A standard mapping that is not
		/// among the main series' fields is swapped for a field with the same upper-cased name, if
		/// one exists.
		/// </summary>
		internal com.dallezo.jmaf.charts.TimeSeriesField GetELJFieldFromTSField(TimeSeriesField fld) {
			if (myEJFieldsMap.ContainsKey(fld)) {
				return myEJFieldsMap[fld];
			} else {
				//otherwise, search and optionally add to map
				com.dallezo.jmaf.charts.TimeSeriesField eljFld = ELJTimeSeriesIterator.ELJFieldFromTSField(fld);
				// When myEJFields is null (Fields not read yet, or a non-dynamic identity), the
				// standard mapping is used as it is.
				if (myEJFields != null && !myEJFields.Values.Contains(eljFld)) {
					//try by name
					if (myEJFields.ContainsKey(fld.Name.ToUpperInvariant())) {
						eljFld = myEJFields[fld.Name.ToUpperInvariant()];
					}
				}
				
				// Misses are not cached, so a later call can find the field after myEJFields is
				// rebuilt.
				if (eljFld != null) {
					myEJFieldsMap[fld] = eljFld;
				}
				return eljFld;
			}
		}
		
		/// <summary>
		/// Chosen by aggregation alone.
		/// </summary>
		public TimeSeriesField DefaultField
		{
			get {
				//best we can do
				return ELJTimeSeriesUtils.GetDefaultFieldFor(GetAggregation());
			}
		}

		public SymbolName SymbolName
		{
			get {
				return mySymbolName;
			}
		}

		#endregion

		#region TimeSeriesObserver interface implementation
		/// <summary>
		/// A timeline change on the main or unadjusted series retries the unadjusted series if one
		/// is wanted. Every call re-raises TimelineChanged, and LastTimeChanged fires when the main
		/// last time moved.
		/// </summary>
		public void OnTimelineChanged(com.dallezo.jmaf.charts.TimeSeries source, DateTime before, DateTime after)
		{
			if (myTimeSeries == source || myUnadjustedTimeSeries == source) {
				if (myShouldRequestUnadjustedTS) {
					CreateUnadjustedTimeSeries();
				}
			}
			if (myTimeSeries.LastTime != myLastKnownLastTime) {
				myLastKnownLastTime = myTimeSeries.LastTime;
				if (LastTimeChanged != null) {
					LastTimeChanged(this);
				}
			}
			if (TimelineChanged != null) {
				TimelineChanged(this, before, after);
			}
		}
		
		/// <summary>
		/// Bar changes from any observed chart series are re-raised for all fields, and
		/// LastTimeChanged fires first when the main last time moved.
		/// </summary>
		public void OnBarsInRangeChanged(com.dallezo.jmaf.charts.TimeSeries source, DateTime rangeFirst, DateTime rangeLast)
		{
			if (myTimeSeries == null) {
				return;
			}
			if (myTimeSeries.LastTime != myLastKnownLastTime) {
				myLastKnownLastTime = myTimeSeries.LastTime;
				if (LastTimeChanged != null) {
					LastTimeChanged(this);
				}
			}
			if (BarsInRangeChanged != null) {
				BarsInRangeChanged(this, rangeFirst, rangeLast, StandardFields.All);
			}
		}
		
		/// <summary>
		/// Fires when a chart series' field list changes. It replays pending requests, turns
		/// requested names into secondary-series flags, builds those series and then raises
		/// FieldsChanged.
		/// </summary>
		public void OnFieldsChanged(com.dallezo.jmaf.charts.TimeSeries source)
		{
			
			// For the flex-created series only its own requested fields are replayed. Other
			// changes from it stop here.
			if (myFactSetTimeSeries == source) {
				if (myFactSetTimeSeries.Identity is McFlexTimeSeries && myRequestedFactSetFields.Count > 0) {
					foreach (string fld in myRequestedFactSetFields) {
						((McFlexTimeSeries)myFactSetTimeSeries.Identity).AddFieldRequest(fld);
					}
				}
				return;
			}
			
			// The unadjusted and end-of-day bid/ask series also call this method, and their field
			// changes are ignored.
			if (source != myTimeSeries) {
				return;
			}
			
			// A new identity may not know the earlier requests, so every stored name is sent again
			// to whichever kind it is.
			if ((myTimeSeries.Identity is McFlexTimeSeries || myTimeSeries.Identity is CloudQuantTimeSeries || myTimeSeries.Identity is CompositeTimeSeries) && myFieldsToRequest.Count > 0) {
				foreach (string fld in myFieldsToRequest) {
					if (myTimeSeries.Identity is McFlexTimeSeries) {
						((McFlexTimeSeries)myTimeSeries.Identity).AddFieldRequest(fld);
					} else if (myTimeSeries.Identity is CloudQuantTimeSeries) {
						((CloudQuantTimeSeries)myTimeSeries.Identity).AddFieldRequestByName(fld);
					} else {
						((CompositeTimeSeries)myTimeSeries.Identity).AddFieldRequest(fld);
					}
				}
			}
			
			// Flags are set from stored names before any creation below, because a request made
			// before the identity was known could not be matched then.
			if (myTimeSeries.Identity is SeriesSymbolType && ((SeriesSymbolType)myTimeSeries.Identity).IsDWMStkFutOrOpt) {
				foreach (string thefield in myFieldsToRequest) {
					if (myEODBidAskFieldsByName != null && myEODBidAskFieldsByName.ContainsKey(thefield)) {
						myShouldRequestEODBidAskTS = true;
					}
				}
			}

			foreach (string thefield in myFieldsToRequest) {
				if (myBidAskFieldsByName != null && myBidAskFieldsByName.ContainsKey(thefield) && !ELJBidAskRequester.IsCEPSymbol(mySymbolName.Decoded)) {
					myShouldRequestBidAskTS = true;
					break;
				}
			}
			
			if (myTimeSeries.Identity is SeriesSymbolType && ((SeriesSymbolType)myTimeSeries.Identity).IsDWMStock) {
				foreach (string thefield in myFieldsToRequest) {
					if (HistoricRTDRecord.IsUnadjustedFieldName(thefield)) {
						myShouldRequestUnadjustedTS = true;
						break;
					}
				}
			}

			if (myTimeSeries.Identity is SeriesSymbolType && ((SeriesSymbolType)myTimeSeries.Identity).IsFactSetCapable) {
				foreach (string thefield in myRequestedFactSetFields) {
					if (myKit.FactSetTSFieldNames?.Contains(thefield) == true) {
						myShouldRequestFactSetTS = true;
						break;
					}
				}
			}
			
			// Each Create method returns early if its series exists or the identity lacks the
			// capability, so these calls are safe to repeat on every field change.
			if (myShouldRequestUnadjustedTS) {
				CreateUnadjustedTimeSeries();
			}
			if (myShouldRequestFactSetTS) {
				CreateFactSetTimeSeries();
			}
			if (myShouldRequestEODBidAskTS) {
				CreateEODBidAskTimeSeries();
			}
			if (myShouldRequestBidAskTS) {
				CreateBidAskTimeSeries();
			}

			if (FieldsChanged != null) {
				FieldsChanged(this);
			}
		}
		
		/// <summary>
		/// A reconnect invalidates the whole range, so listeners are told to redraw everything.
		/// </summary>
		public void OnConnectedToSource(com.dallezo.jmaf.StatusSource source, int sourceStatus)
		{
			if (myTimeSeries == null) {
				return;
			}
			if (TimelineChanged != null) {
				TimelineChanged(this, DateTime.MinValue, DateTime.MaxValue);
			}
		}
		
		/// <summary>
		/// Ignored while disposing or with no main series. Otherwise the object reports an Error
		/// status.
		/// </summary>
		public void OnDisconnectedFromSource(com.dallezo.jmaf.StatusSource source, int sourceStatus)
		{
			if (myTimeSeries == null || myAmIDisposing) {
				return;
			}
			// Resetting first makes any last time other than MinValue raise LastTimeChanged.
			myLastKnownLastTime = DateTime.MinValue;
			if (myTimeSeries.LastTime != myLastKnownLastTime) {
				myLastKnownLastTime = myTimeSeries.LastTime;
				if (LastTimeChanged != null) {
					LastTimeChanged(this);
				}
			}
			SetStatus(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
		}
		
		/// <summary>
		/// Handles status changes from every chart series and from the IDAPI and bid/ask handlers.
		/// It reads the format definition once, then folds all statuses into one.
		/// </summary>
		public void OnStatusChanged(com.dallezo.jmaf.StatusSource source, int oldStatus, int newStatus)
		{
			if (myTimeSeries == null) {
				return;
			}
			if (!myHaveFormatDef && source.Status == StatusOk) {
				// Symbols starting with "cq^" or "cq@" (any case) skip the lookup and use 8
				// decimals with a multiplier of 10^8.
				if (mySymbolName.Decoded.StartsWith("cq^", StringComparison.OrdinalIgnoreCase) || mySymbolName.Decoded.StartsWith("cq@", StringComparison.OrdinalIgnoreCase)) {
					myNumDecimals = 8;
					myHaveFormatDef = true;
					myRoundingMultiplier = (int)Math.Pow(10, myNumDecimals);
				} else {
					// Same derivation as InitialSetStatus. An unusable definition leaves
					// myHaveFormatDef false, so the next Ok status tries again.
					LiveFormatDef formatDef = mySession.GetFormatDefinitionFor(new RawSymbolName(mySymbolName.Decoded), true);
					com.dallezo.jmaf.tuple.ActiveRecord ar = (com.dallezo.jmaf.tuple.ActiveRecord)formatDef;
					if (ar.Status == StatusOk && ar.ReadField(com.dallezo.jmaf.tuple.StandardActiveFields.CATEGORY) != null) {
						FormatDefinition fd = formatDef.FormatDefinition;
						myNumDecimals = fd.Decimal ? fd.NumDecimals + 3 : 8;
						myHaveFormatDef = true;
						if (myNumDecimals > 4) {
							myRoundingMultiplier = (int)Math.Pow(10, myNumDecimals);
						}
					}
					formatDef.Dispose();
				}
			}
			
			// Missing secondary series count as Ok, so they never hold the combined status back.
			int mainStatus = myTimeSeries.Status;
			int unadjStatus = myUnadjustedTimeSeries != null ? myUnadjustedTimeSeries.Status : StatusOk;
			StatusCode idapiStatus = myIDAPITimeSeries != null ? myIDAPITimeSeries.StatusCode : StatusCode.Ok;
			StatusCode bidAskStatus = myBidAskTimeSeries != null ? myBidAskTimeSeries.StatusCode : StatusCode.Ok;
			int eodBidAskStatus = myEODBidAskTimeSeries != null ? myEODBidAskTimeSeries.Status : StatusOk;
			int factSetStatus = myFactSetTimeSeries != null ? myFactSetTimeSeries.Status : StatusOk;
			
			// Any source still loading makes the result pending. Otherwise the main status is used
			// as it is, so an error on a secondary series alone does not surface here.
			int finalStatus = mainStatus;
			if (finalStatus == StatusPending || unadjStatus == StatusPending || idapiStatus == StatusCode.Downloading || bidAskStatus == StatusCode.Downloading || eodBidAskStatus == StatusPending || factSetStatus == StatusPending) {
				//final status has to be pending, we're still loading a status..
				finalStatus = StatusPending;
			}
			// The description is taken from whichever series raised the change, even when the code
			// comes from another source.
			SetStatus(StatusCodeConverter.StatusCodeFromStatusListenerCode(finalStatus), new SimpleStatusDescription(source.StatusDescription.ToString()));

			// Read after SetStatus, so LastTimeChanged only fires once the combined status is Ok.
			if (StatusCode == StatusCode.Ok && myTimeSeries.LastTime != myLastKnownLastTime) {
				myLastKnownLastTime = myTimeSeries.LastTime;
				if (LastTimeChanged != null) {
					LastTimeChanged(this);
				}
			}

		}
		
		#endregion
		
		/// <summary>
		/// Swaps the session and rebuilds every series against it.
		/// </summary>
		public void Reconnect(McSession session)
		{
			mySession = session;
			Connect();
		}
		
		/// <summary>
		/// Callback from ExtIdHandler. It ignores other symbols, released objects and callbacks
		/// that no longer match a pending conversion.
		/// </summary>
		public void OnExtIdSymbolConverted(string extId, string[][] convertedSymbols, string error) {
			if (extId != mySymbolName.Decoded) {
				return;
			}
			if (RefCount <= 0) {
				return;
			}
			if (!myExtResolutionInProgress) {
				//disposed while waiting
				return;
			}
			myExtResolutionInProgress = false;
			
			// No result is an error. The text depends on whether an error string came back.
			if (convertedSymbols == null || convertedSymbols.Length == 0) {
				SetStatus(StatusCode.Error, new SimpleStatusDescription(error == null ? "Symbol not found" : "Error resolving symbol") );
				return;
			}
			
			// A single match replaces the symbol name, keeps the original in myExtId and connects
			// with the converted symbol.
			if (convertedSymbols.Length == 1) {
				myExtId = mySymbolName;
				mySymbolName = new SymbolName(convertedSymbols[0][0]);
				Connect();
				return;
			}
			
			// Several matches are not chosen between. The symbol name becomes the handler's
			// message and the status becomes Error with that same text.
			if (convertedSymbols.Length > 1) {
				myExtId = mySymbolName;
				mySymbolName = new SymbolName(myKit.ExtIdHandler.CreateExtIdMessage(convertedSymbols));
				SetStatus(StatusCode.Error, new SimpleStatusDescription(myKit.ExtIdHandler.CreateExtIdMessage(convertedSymbols)));
				return;
			}
		}

		/// <summary>
		/// Any time-and-sales update is reported as a change across the full range and all fields.
		/// </summary>
		public void OnTimeSalesContentChanged(int numberOfDynamicUpdates)
		{
			if (BarsInRangeChanged != null) {
				BarsInRangeChanged(this, DateTime.MinValue, DateTime.MaxValue, StandardFields.All);
			}
			if (TimelineChanged != null) {
				TimelineChanged(this, DateTime.MinValue, DateTime.MaxValue);
			}
		}
		
		public void OnTimeSalesContentInvalidated()
		{
		}
		
		/// <summary>
		/// Builds the recognition series once a symbol is known, using the history or live form to
		/// match the main series. Listeners then get a full-range timeline change.
		/// </summary>
		private void CreateRecognitionTimeSeries()
		{
			if (myRecognitionTimeSeries != null) {
				return;
			}
			// VallariaSymbolName may itself start the ergonomic-name lookup. In that case the
			// callback will call back here.
			if (VallariaSymbolName == null) {
				return;
			}
			if (Value.IsDefined(myRequestedEndTime)) {
				myRecognitionTimeSeries = myKit.RecognitionTimeSeriesFacet?.GetHistoryTimeSeriesFor((SymbolName)VallariaSymbolName, myTimeSeriesProperties, myRequestedStartTime, myRequestedEndTime, myRequestedNBars);
			} else {
				myRecognitionTimeSeries = myKit.RecognitionTimeSeriesFacet?.GetTimeSeriesFor((SymbolName)VallariaSymbolName, myTimeSeriesProperties);
			}
			
			if (myRecognitionTimeSeries != null) {
				myRecognitionTimeSeries.BarsInRangeChanged += OnRecognitionTimeSeriesBarsInRangeChanged;
				myRecognitionTimeSeries.TimelineChanged += OnRecognitionTimeSeriesTimelineChanged;
				TimelineChanged?.Invoke(this, DateTime.MinValue, DateTime.MaxValue);
			}
		}
		
		/// <summary>
		/// Runs from the message queue after the first IDAPI field request. It builds the series,
		/// replays every requested IDAPI name and announces a full-range change.
		/// </summary>
		private void CreateIDAPITimeSeries()
		{
			if (myIDAPITimeSeries != null) {
				return;
			}
			if (Value.IsDefined(myRequestedEndTime)) {
				myIDAPITimeSeries = myKit.IDAPITimeSeriesFacet?.GetHistoryTimeSeriesFor(mySymbolName, myTimeSeriesProperties, myRequestedStartTime, myRequestedEndTime, myRequestedNBars);
			} else {
				myIDAPITimeSeries = myKit.IDAPITimeSeriesFacet?.GetTimeSeriesFor(mySymbolName, myTimeSeriesProperties);
			}
			
			if (myIDAPITimeSeries != null) {
				if (myIDAPITimeSeries is DynamicFieldsTimeSeries) {
					foreach (string requestedFieldName in myRequestedIDAPIFields) {
						((DynamicFieldsTimeSeries)myIDAPITimeSeries).AddFieldToRequest(requestedFieldName);
					}
				}
				myIDAPITimeSeries.StatusChangedEvent += OnIDAPITimeSeriesStatusChanged;
				myIDAPITimeSeries.BarsInRangeChanged += OnIDAPITimeSeriesBarsInRangeChanged;
				myIDAPITimeSeries.TimelineChanged += OnIDAPITimeSeriesTimelineChanged;
				TimelineChanged?.Invoke(this, DateTime.MinValue, DateTime.MaxValue);
			}
		}
		
		/// <summary>
		/// Builds the unadjusted series only for daily-or-greater stock identities. Otherwise it
		/// leaves the request flagged for a later retry.
		/// </summary>
		private void CreateUnadjustedTimeSeries()
		{
			if (myUnadjustedTimeSeries != null) {
				return;
			}
			if (!(myTimeSeries.Identity is McTimeSeries) || !((McTimeSeries)myTimeSeries.Identity).IsDWMStock) {
				return;
			}
			if (Value.IsDefined(myRequestedEndTime)) {
				if (myTimeSeries.Identity is McTimeSeries && ((McTimeSeries)myTimeSeries.Identity).IsDWMStock) {
					myUnadjustedTimeSeries = mySession.GetHistoryTimeSeriesFor(new RawSymbolName("UNADJUSTED@" + mySymbolName.Decoded), myChartProps, myRequestedStartTime, myRequestedEndTime, myRequestedNBars);
				}
			} else {
				if (myTimeSeries.Identity is McTimeSeries && ((McTimeSeries)myTimeSeries.Identity).IsDWMStock) {
					myUnadjustedTimeSeries = mySession.GetTimeSeriesFor(new RawSymbolName("UNADJUSTED@" + mySymbolName.Decoded), myChartProps);
				}
			}

			if (myUnadjustedTimeSeries != null) {
				myUnadjustedTimeSeries.AddStatusListener(this);
				myUnadjustedTimeSeries.AddObserver(this);
			}
		}

		/// <summary>
		/// Same pattern as the unadjusted series, gated on the identity being FactSet-capable and
		/// using the CREATE_FLEX@@@ prefix.
		/// </summary>
		private void CreateFactSetTimeSeries()
		{
			if (myFactSetTimeSeries != null) {
				return;
			}

			if (!(myTimeSeries.Identity is McTimeSeries) || !((McTimeSeries)myTimeSeries.Identity).IsFactSetCapable) {
				return;
			}

			if (Value.IsDefined(myRequestedEndTime)) {
				if (myTimeSeries.Identity is McTimeSeries && ((McTimeSeries)myTimeSeries.Identity).IsFactSetCapable) {
					myFactSetTimeSeries = mySession.GetHistoryTimeSeriesFor(new RawSymbolName("CREATE_FLEX@@@" + mySymbolName.Decoded), myChartProps, myRequestedStartTime, myRequestedEndTime, myRequestedNBars);
				}
			} else {
				if (myTimeSeries.Identity is McTimeSeries && ((McTimeSeries)myTimeSeries.Identity).IsFactSetCapable) {
					myFactSetTimeSeries = mySession.GetTimeSeriesFor(new RawSymbolName("CREATE_FLEX@@@" + mySymbolName.Decoded), myChartProps);
				}
			}

			if (myFactSetTimeSeries != null) {
				myFactSetTimeSeries.AddStatusListener(this);
				myFactSetTimeSeries.AddObserver(this);
			}
		}

		/// <summary>
		/// No capability check is made here. Callers decide through the bid/ask field lookup and
		/// the symbol test in ELJBidAskRequester.
		/// </summary>
		private void CreateBidAskTimeSeries()
		{
			if (myBidAskTimeSeries != null) {
				return;
			}
			if (Value.IsDefined(myRequestedEndTime)) {
				myBidAskTimeSeries = new ELJBidAskTimeSeries(myKit, mySession, this, mySymbolName, myTimeSeriesProperties, myRequestedStartTime, myRequestedEndTime, myRequestedNBars);
			} else {
				myBidAskTimeSeries = new ELJBidAskTimeSeries(myKit, mySession, this, mySymbolName, myTimeSeriesProperties, default(DateTime), default(DateTime), -1);
			}
			
			if (myBidAskTimeSeries != null) {
				myBidAskTimeSeries.StatusChangedEvent += OnBidAskTimeSeriesStatusChanged;
				myBidAskTimeSeries.BarsInRangeChanged += OnBidAskTimeSeriesBarsInRangeChanged;
				myBidAskTimeSeries.TimelineChanged += OnBidAskTimeSeriesTimelineChanged;
				TimelineChanged?.Invoke(this, DateTime.MinValue, DateTime.MaxValue);
			}
		}
		
		/// <summary>
		/// Gated on the identity being a daily-or-greater stock, future or option.
		/// </summary>
		private void CreateEODBidAskTimeSeries()
		{
			if (myEODBidAskTimeSeries != null) {
				return;
			}
			if (Value.IsDefined(myRequestedEndTime)) {
				if (myTimeSeries.Identity is SeriesSymbolType && ((SeriesSymbolType)myTimeSeries.Identity).IsDWMStkFutOrOpt) {
					myEODBidAskTimeSeries = mySession.GetHistoryTimeSeriesFor(new RawSymbolName("EODBIDASK@" + mySymbolName.Decoded), myChartProps, myRequestedStartTime, myRequestedEndTime, myRequestedNBars);
				}
			} else {
				if (myTimeSeries.Identity is SeriesSymbolType && ((SeriesSymbolType)myTimeSeries.Identity).IsDWMStkFutOrOpt) {
					myEODBidAskTimeSeries = mySession.GetTimeSeriesFor(new RawSymbolName("EODBIDASK@" + mySymbolName.Decoded), myChartProps);
				}
			}

			if (myEODBidAskTimeSeries != null) {
				myEODBidAskTimeSeries.AddStatusListener(this);
				myEODBidAskTimeSeries.AddObserver(this);
			}
		}
		
		/// <summary>
		/// Routes one requested field to the source that serves it. Recognition, flex-created and
		/// daily IDAPI fields return early. All other fields are also forwarded to the main series
		/// and stored for replay.
		/// </summary>
		public void AddFieldToRequest(string fieldName)
		{
			if (String.IsNullOrWhiteSpace(fieldName)) {
				return;
			}
			
			// Matching is on trimmed upper case, so " settle " becomes "SETTLE".
			fieldName = fieldName.Trim().ToUpperInvariant();
			
			// Recognition fields return before any other check, so a name that is also a
			// main-series field is never forwarded to the main series.
			if (myRecognitionFieldsByName != null && myRecognitionFieldsByName.ContainsKey(fieldName)) {
				if (!myShouldRequestRecognitionTS) {
					myShouldRequestRecognitionTS = true;
					if (VallariaSymbolName != null) {
						CreateRecognitionTimeSeries();
					}
				}
				return;
			}
			
			// The name is recorded even when the series could not be created yet, so
			// OnFieldsChanged can replay it later.
			if (myKit.FactSetTSFieldNames?.Contains(fieldName) == true) {
				if (!myShouldRequestFactSetTS) {
					myShouldRequestFactSetTS = true;
					CreateFactSetTimeSeries();
				}
				myRequestedFactSetFields.Add(fieldName);
				if (myFactSetTimeSeries != null && myFactSetTimeSeries.Identity is McFlexTimeSeries) {
					((McFlexTimeSeries)myFactSetTimeSeries.Identity).AddFieldRequest(fieldName);
				}
				return;
			}
			
			if (myIDAPIFieldsByName != null && myIDAPIFieldsByName.ContainsKey(fieldName)) {
				//can spawn idapiTS
				if (myTimeSeriesProperties.Aggregation.AggregationType == AggregationType.Daily) {
					// The IDAPI series is built from the message queue rather than here. Later
					// names are added straight to the series once it exists.
					if (!myShouldRequestIDAPITS) {
						myShouldRequestIDAPITS = true;
						MessageQueuePoster.Post((Action)onIDAPIFieldsAdded);
					}
					myRequestedIDAPIFields.Add(fieldName);
					if (myIDAPITimeSeries != null) {
						((DynamicFieldsTimeSeries)myIDAPITimeSeries).AddFieldToRequest(fieldName);
					}
					return;
				}
			}
			if (myIDAPIResolver != null) {
				//we'll deal with this, but we'll send it to the composite as well
				myRequestedIDAPIFields.Add(fieldName);
			}
			
			// Creates the series now if the identity already qualifies, otherwise flags it for
			// OnTimelineChanged and OnFieldsChanged to retry.
			if (HistoricRTDRecord.IsUnadjustedFieldName(fieldName)) {
				if (myTimeSeries != null && myTimeSeries.Identity is McTimeSeries && ((McTimeSeries)myTimeSeries.Identity).IsDWMStock && myUnadjustedTimeSeries == null) {
					CreateUnadjustedTimeSeries();
				} else {
					myShouldRequestUnadjustedTS = true;
				}
			}
			
			// Requests for symbols that ELJBidAskRequester reports as CEP symbols never start the
			// bid/ask series.
			if (myBidAskFieldsByName != null && myBidAskFieldsByName.ContainsKey(fieldName) && !ELJBidAskRequester.IsCEPSymbol(mySymbolName.Decoded)) {
				if (!myShouldRequestBidAskTS) {
					myShouldRequestBidAskTS = true;
					CreateBidAskTimeSeries();
				}
			}
			
			// The end-of-day bid/ask series is only started once the identity is known to qualify.
			// Before that, OnFieldsChanged sets the flag from the stored name.
			if (myEODBidAskFieldsByName != null && myEODBidAskFieldsByName.ContainsKey(fieldName) && myTimeSeries != null && myTimeSeries.Identity is SeriesSymbolType && ((SeriesSymbolType)myTimeSeries.Identity).IsDWMStkFutOrOpt) {
				if (myEODBidAskTimeSeries == null && !myShouldRequestEODBidAskTS) {
					myShouldRequestEODBidAskTS = true;
					CreateEODBidAskTimeSeries();
				}
			}
			
			//otherwise, add it on the innertimeseries and store it so that we can add it once something changes
			if (fieldName == "LAST") {
				//honor the rules on Daily/Weekly/Monthly by Minute when doing Last fields
				if (myTimeSeriesProperties.Aggregation.AggregationType != AggregationType.Intraday) {
					// Outside intraday, "LAST" is requested as the close field.
					fieldName = ELJTimeSeriesIterator.ELJFieldFromTSField(StandardFields.Close).Name;
				}
			} else if (fieldName == "OPENINT" || fieldName == "OPEN INTEREST") {
				// "OPENINT", "OPEN INTEREST" and "SETTLE" map to the standard open interest and
				// settlement field names.
				fieldName = ELJTimeSeriesIterator.ELJFieldFromTSField(StandardFields.OpenInterest).Name;
			} else if (fieldName == "SETTLE") {
				fieldName = ELJTimeSeriesIterator.ELJFieldFromTSField(StandardFields.Settlement).Name;
			}

			// Only the identity kinds that accept per-field requests receive the name now. Other
			// identities get it through replay in Connect or OnFieldsChanged.
			if (myTimeSeries != null && myTimeSeries.Identity is McFlexTimeSeries) {
				((McFlexTimeSeries)myTimeSeries.Identity).AddFieldRequest(fieldName);
			} 
			if (myTimeSeries != null && myTimeSeries.Identity is CloudQuantTimeSeries) {
				((CloudQuantTimeSeries)myTimeSeries.Identity).AddFieldRequestByName(fieldName);
			} 
			if (myTimeSeries != null && myTimeSeries.Identity is CompositeTimeSeries) {
				((CompositeTimeSeries)myTimeSeries.Identity).AddFieldRequest(fieldName);
			}
			// The set ignores case, so "close" after "CLOSE" adds nothing.
			if (!myFieldsToRequest.Contains(fieldName)) {
				myFieldsToRequest.Add(fieldName);
			}
		}
		
		/// <summary>
		/// Posted by AddFieldToRequest so the IDAPI series is created outside the caller's stack.
		/// </summary>
		private void onIDAPIFieldsAdded()
		{
			CreateIDAPITimeSeries();
		}
		
		public bool IsDynamic
		{
			get {
				// Dynamic while an ext-id conversion is running or when the main identity is one
				// of the listed kinds. A missing main series or any other identity is dynamic only
				// if an IDAPI, bid/ask or end-of-day bid/ask series exists.
				if (!myExtResolutionInProgress && (myTimeSeries == null || !((myTimeSeries.Identity is McFlexTimeSeries)||(myTimeSeries.Identity is CloudQuantTimeSeries)||(myTimeSeries.Identity is CompositeTimeSeries)||(myTimeSeries.Identity is MyEmptyTimeSeries)||(myTimeSeries.Identity is SeriesSymbolType && ((SeriesSymbolType)myTimeSeries.Identity).IsDWMStkFutOrOpt == true)||(myTimeSeries.Identity is SeriesSymbolType && ((SeriesSymbolType)myTimeSeries.Identity).IsFactSetCapable == true)))) {
					//DynamicFieldsTimeSeries doesn't understand per-symbol fields..
					//  unless we've spawned idapits or biadasks aswell
					if (myIDAPITimeSeries == null && myBidAskTimeSeries == null && myEODBidAskTimeSeries == null) {
						return false;
					} else {
						return true;
					}
				} else {
					return true;
				}
			}
		}
		
		/// <summary>
		/// Reports whether a field is being served. It checks each live secondary source first,
		/// then asks the main identity, and falls back to the stored names or to true when no
		/// identity is known.
		/// </summary>
		public bool IsFieldRequested(string fieldName)
		{
			// Applies the same "LAST", "OPENINT" and "SETTLE" aliasing as AddFieldToRequest,
			// except that "LAST" is mapped here for every aggregation.
			fieldName = fieldName.Trim().ToUpperInvariant();
			
			if (fieldName == "LAST") {
				fieldName = ELJTimeSeriesIterator.ELJFieldFromTSField(StandardFields.Close).Name;
			} else if (fieldName == "OPENINT" || fieldName == "OPEN INTEREST") {
				fieldName = ELJTimeSeriesIterator.ELJFieldFromTSField(StandardFields.OpenInterest).Name;
			} else if (fieldName == "SETTLE") {
				fieldName = ELJTimeSeriesIterator.ELJFieldFromTSField(StandardFields.Settlement).Name;
			}
			
			if (myRecognitionTimeSeries != null && myRecognitionFieldsByName.ContainsKey(fieldName.ToUpperInvariant())) {
				return true;
			}
			
			if (myIDAPITimeSeries != null && ((DynamicFieldsTimeSeries)myIDAPITimeSeries).IsFieldRequested(fieldName)) {
				return true;
			}
			
			if (myBidAskTimeSeries != null && myBidAskFieldsByName.ContainsKey(fieldName.ToUpperInvariant())) {
				return true;
			}
			
			if (myEODBidAskTimeSeries != null && myEODBidAskFieldsByName.ContainsKey(fieldName.ToUpperInvariant())) {
				return true;
			}
			
			if (myFactSetTimeSeries != null && myRequestedFactSetFields.Contains(fieldName)) {
				return true;
			}
			
			// A yes from the McTimeSeries identity ends the search. A no falls through to the
			// identity-specific checks below.
			if (myTimeSeries != null && myTimeSeries.Identity is McTimeSeries && ((McTimeSeries)myTimeSeries.Identity).IsFieldRequested(fieldName)) {
				return true;
			}
			
			// The flex, CloudQuant, composite and empty identities return their own answer, so the
			// later checks only run for other identities.
			if ((myTimeSeries != null && myTimeSeries.Identity is McFlexTimeSeries)) {
				return ((McFlexTimeSeries)myTimeSeries.Identity).IsFieldRequested(fieldName);
			} else if (myTimeSeries != null && myTimeSeries.Identity is CloudQuantTimeSeries) {
				return ((CloudQuantTimeSeries)myTimeSeries.Identity).IsFieldRequestedByName(fieldName);
			} else if (myTimeSeries != null && myTimeSeries.Identity is CompositeTimeSeries) {
				return ((CompositeTimeSeries)myTimeSeries.Identity).IsFieldRequested(fieldName);	
			} else if (myTimeSeries != null && myTimeSeries.Identity is MyEmptyTimeSeries) {
				return myFieldsToRequest.Contains(fieldName);
			}
			
			// Daily-or-greater stocks, futures and options answer from the names stored by
			// AddFieldToRequest.
			if (myTimeSeries != null && myTimeSeries.Identity is SeriesSymbolType && ((SeriesSymbolType)myTimeSeries.Identity).IsDWMStkFutOrOpt) {
				return myFieldsToRequest.Contains(fieldName);
			}
			
			//otherwise, this symbol doesn't yet have an identity
			if (myExtResolutionInProgress) {
				//this should be dynamic after we resolve
				return myFieldsToRequest.Contains(fieldName);
			} else {
				//this should be dynamic because we're Pending
				return true;
			}
		}

		/// <summary>
		/// Waits for the snapshot record that carries the time-zone offset, then subscribes the
		/// outer object. It owns the record and disposes it once the record settles.
		/// </summary>
		private class RecordTzoStatusListener : com.dallezo.jmaf.StatusListener {
			private ELJPlainTimeSeries outerInstance;

			private TimeZoneOffset timeZoneOffset;
			private McSnapshotRecord record;

			/// <summary>
			/// The offset and record are the same snapshot object seen through two types, kept so
			/// the offset can be read after the record's status changes.
			/// </summary>
			public RecordTzoStatusListener(ELJPlainTimeSeries outerInstance, TimeZoneOffset timeZoneOffset, McSnapshotRecord record) {
				this.outerInstance = outerInstance;
				this.timeZoneOffset = timeZoneOffset;
				this.record = record;
			}

			public void OnConnectedToSource(com.dallezo.jmaf.StatusSource source, int sourceStatus)
			{
				//ignore
			}
			
			public void OnDisconnectedFromSource(com.dallezo.jmaf.StatusSource source, int sourceStatus)
			{
				//ignore
			}
			
			/// <summary>
			/// Work is posted to the message queue rather than done inside the record's own
			/// notification.
			/// </summary>
			public void OnStatusChanged(com.dallezo.jmaf.StatusSource source, int oldStatus, int newStatus)
			{
				MessageQueuePoster.Post(new VoidFunctionInt(CheckForTimeZoneOffset), newStatus);
			}

			private void CheckForTimeZoneOffset(int status) {
				// A posted check that arrives after the record was released does nothing.
				if (record == null) {
					return;//we're done
				}
				// Subscription happens only on StatusOk. The two other listed codes release the
				// record without subscribing.
				if (status == StatusOk) {
					outerInstance.SubscribeToInnerTimeSeries(timeZoneOffset.OffsetFromUTCInMinutes);
				}
				switch (status) {
					case StatusOk:
					case 2:
					case 3:
						record.RemoveStatusListener(this);
						record.Dispose();
						record = null;
						break;
				}
			}
		}
	}
}
