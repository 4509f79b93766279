/*
 * Presents several per-field history series as one time series. For each requested field it asks
 * the session for a separate series, keeps these sub-series in maps keyed by field, and merges
 * their bars on read through a compound iterator that walks all sub-iterators in time order.
 * Requests start when the first accepted record reaches OnFieldsChanged, which sends the default
 * request and then one request per remaining field through SendDataRequest. One internal observer
 * is registered on every sub-series and on a composite status, so timeline changes mark fields
 * complete and re-notify this series' observers, and status changes become this series' state.
 * Dispose releases the sub-series only once myRefCounter is zero.
 */
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.util;
using System;
using System.Collections.Generic;
using System.Linq;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;
using RenviRio;

namespace com.dallezo.jmafkit.marketcenter
{
	/// <summary>
	/// 'Hybrid' implementation for <seealso cref="McTimeSeries"/>, allows to connect to regular(not flex)/flex MC exchanges.
	/// </summary>
	public class McSemiFlexTimeSeries : McFlexTimeSeries
	{
		/// <summary>
		/// Maps each field to the sub-series serving it; additional and standard tick fields from
		/// the exchange's hybrid info point at the same series as the field they came with, so one
		/// series can sit under several keys.
		/// </summary>
		private readonly Dictionary<TimeSeriesField, McTimeSeries> myFieldsToMcSeriesMap = new Dictionary<TimeSeriesField, McTimeSeries>();

		/// <summary>
		/// Reverse map holding only the field a sub-series was requested for, never its additional
		/// fields; OnTimelineChanged uses it to mark that field complete.
		/// </summary>
		private readonly Dictionary<TimeSeries, TimeSeriesField> myMcSeriesToFieldsMap = new Dictionary<TimeSeries, TimeSeriesField>();

		/// <summary>
		/// Client data of each sub-series request, kept until that series first reports a timeline
		/// change and then removed together with the request info's entry.
		/// </summary>
		private readonly Dictionary<TimeSeries, int> mySeriesToClientData = new Dictionary<TimeSeries, int>();

		/// <summary>
		/// Collects the status of every sub-series so that all of them report through the single
		/// listener myObserver.
		/// </summary>
		private readonly CompositeStatus myStatusSource = new CompositeStatus();

		/// <summary>
		/// Single adapter that receives both timeline and status events from the sub-series and
		/// routes them into this instance.
		/// </summary>
		private readonly MyInternalTimeSeriesObserver myObserver;

		private static readonly Logger logger = LoggerFactory.GetLogger(typeof(McSemiFlexTimeSeries));

		/*
         * TimeSeries constructor
         */

		public McSemiFlexTimeSeries(McSession session, FlexExchange exchange, com.dallezo.jmaf.RawSymbolName symbol, Aggregation aggregation, int intradayMinutesAggregation,
			bool isCumulativeVOI, bool showAllSessions, bool isGapless, bool settleOrClose, int tickFilterType, bool showAllInfo, com.dallezo.jmaf.charts.timetemplate.TemplateRangeAndSessions timeTemplate, DateTime startTime,
			DateTime endTime, int nBars, string timeSeriesRefFieldInternalName) : base(session, exchange, symbol, aggregation, intradayMinutesAggregation, isCumulativeVOI, showAllSessions,
			isGapless, tickFilterType, showAllInfo, timeTemplate, startTime, endTime, nBars, timeSeriesRefFieldInternalName, null)
		{
			// The observer must exist before any request is sent, because SendDataRequest
			// registers it on each new sub-series; listening to the composite status turns
			// sub-series status changes into SetState calls.
			myObserver = new MyInternalTimeSeriesObserver(this);
			myStatusSource.AddStatusListener(myObserver);
		}

		/// <summary>
		/// Overridden method, according to combined iterators created for this series (e.g. trade + quote)
		/// @return padded iterator which is a pad for last bar <seealso cref="TimeSeries.LastBarIterator"/>.
		/// </summary>
		public override TimeIterator LastTimeIterator
		{
			get
			{
				// With no sub-series yet there is nothing to align to, so a simulated iterator is
				// built from LastTime and the aggregation settings.
				if (myFieldsToMcSeriesMap.Count == 0)
				{
					return com.dallezo.jmaf.charts.util.SimulatedTimeIterator.NewDefaultIteratorForAggregation(LastTime, myAggregation, myIntraday);
				}
				// Otherwise the iterator comes from GetSmallerOrEqualTimeIterator, which prefers
				// the timeline of the special default field's sub-series.
				return GetSmallerOrEqualTimeIterator(LastTime);
			}
		}

		/// <summary>
		/// Overridden method, according to combined iterators created for this series (e.g. trade + quote)
		/// 
		/// @param d <seealso cref="DateTime"/> the desired iterator timeline for
		/// @return padded iterator which is a pad for last bar <seealso cref="TimeSeries.LastBarIterator"/>.
		/// </summary>
		public override TimeIterator GetSmallerOrEqualTimeIterator(DateTime d)
		{
			// When the special default field has its own sub-series, that series' timeline is
			// used; otherwise the base class resolves it.
			if (myFieldsToMcSeriesMap.ContainsKey(mySpecialDefaultField))
			{
				return myFieldsToMcSeriesMap[mySpecialDefaultField].GetSmallerOrEqualTimeIterator(d);
			}
			return base.GetSmallerOrEqualTimeIterator(d);
		}

		/// <summary>
		/// Overridden method, according to combined iterators created for this series (e.g. trade + quote)
		/// </summary>
		public override DateTime LastTime
		{
			get
			{
				if (myFieldsToMcSeriesMap.Count > 0)
				{
					// Latest LastTime among the non-null sub-series, so the combined series ends
					// where the furthest field ends; e.g. trades ending at T9 and quotes at T7
					// give T9.
					return myFieldsToMcSeriesMap.Values.Where(x => x != null).Select(x => x.LastTime).Max();
				}
				return base.LastTime;
			}
		}

		/// <summary>
		/// Overridden method, according to combined iterators created for this series (e.g. trade + quote)
		/// </summary>
		public override DateTime FirstTime
		{
			get
			{
				if (myFieldsToMcSeriesMap.Count > 0)
				{
					// Complete sub-series contribute their earliest FirstTime and incomplete ones
					// their latest, and any incomplete value wins; e.g. complete series starting
					// at T3 and T5 plus an incomplete one at T7 give T7, while the two complete
					// series alone give T3.
					DateTime firstCompleteFieldTime = DateTime.MaxValue;
					DateTime firstIncompleteFieldTime = DateTime.MinValue;
					foreach (TimeSeries fieldSeries in myFieldsToMcSeriesMap.Values)
					{
						if (fieldSeries != null)
						{
							if (fieldSeries.Complete)
							{
								if (firstCompleteFieldTime > fieldSeries.FirstTime)
								{
									firstCompleteFieldTime = fieldSeries.FirstTime;
								}
							}
							else if (firstIncompleteFieldTime < fieldSeries.FirstTime && fieldSeries.FirstTime != DateTime.MaxValue)
							{
								firstIncompleteFieldTime = fieldSeries.FirstTime;
							}
						}
					}
					DateTime firstTime = firstIncompleteFieldTime != DateTime.MinValue ? firstIncompleteFieldTime : firstCompleteFieldTime;
					// MaxValue here means no sub-series supplied a first time (for instance every
					// entry is null), and the result is reported as MinValue instead.
					if (firstTime == DateTime.MaxValue)
					{
						firstTime = DateTime.MinValue;
					}
					return firstTime;
				}
				return base.FirstTime;
			}
		}

		/// <summary>
		/// Overridden method, according to combined iterators created for this series (e.g. trade + quote)
		/// @method returns the first iterator for this series, but this has an unknown timeline
		/// </summary>
		public override TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
		{
			// The compound iterator gets one sub-iterator per field key, each positioned at or
			// before d, and receives the live field-to-series map rather than a copy of it.
			if (myFieldsToMcSeriesMap.Count > 0)
			{
				return new HybridFlexCompoundTimeSeriesIterator(this, myFieldsToMcSeriesMap, CreateMapOfIterators(false, d));
			}
			return base.GetSmallerOrEqualIterator(d);
		}

		/// <summary>
		/// Overridden method, according to combined iterators created for this series (e.gtrade + quote)
		/// </summary>
		public override TimeSeriesIterator Head
		{
			get
			{
				if (myFieldsToMcSeriesMap.Count > 0)
				{
					// MinValue as d makes CreateMapOfIterators take the Head of every sub-series.
					return new HybridFlexCompoundTimeSeriesIterator(this, myFieldsToMcSeriesMap, CreateMapOfIterators(false, DateTime.MinValue));
				}
				return base.Head;
			}
		}

		/// <summary>
		/// Overridden method, according to combined iterators created for this series (e.gtrade + quote)
		/// @method returns a compound iterator whose base timeline is set to the greater timeline or 2 iterator - the one
		/// created for trades and the one created for quotes. using this with <seealso cref="TimeSeriesIterator.Decrement"/>
		/// should put the iterator at the correct location preceding the first bar. <seealso cref="Head"/>
		/// </summary>
		public override TimeSeriesIterator LastBarIterator
		{
			get
			{
				if (myFieldsToMcSeriesMap.Count > 0)
				{
					// With isLast set, every sub-iterator starts at its series' last bar, and the
					// compound constructor takes the latest of their times as the current time.
					return new HybridFlexCompoundTimeSeriesIterator(this, myFieldsToMcSeriesMap, CreateMapOfIterators(true, DateTime.MinValue));
				}
				return base.LastBarIterator;
			}
		}

		public override void OnBarsSet(int clientData, string symbol, short periodicity, bool isComplete, int adjustment, BarData[] bars)
		{
			// Bar payloads are not read here; for this symbol only the client data is handed to
			// the request info, and bars are read later through the sub-series iterators.
			if (mySymbol.Equals(symbol))
			{
				myRequestInfo.HasClientData(clientData);
			}
		}

		protected override RequestInformation CreateRequestInformation(TimeSeriesField[] tickFields, DateTime endTime)
		{
			// Initialize runs right after construction, so additional-field bindings and hidden
			// fields are in place before any request consults this info.
			return new SemiFlexRequestInformation(this, tickFields, endTime).Initialize(tickFields);
		}

		protected override void SendTickRequest()
		{
			// Passing a null tick field makes SendDataRequest fall back to the request info's main
			// field.
			SendDataRequest(myRequestInfo, null, false);
		}

		protected override void SendDataRequest(RequestInformation requestInfo, TimeSeriesField tickField, bool forwardRequest)
		{
			if (tickField == null)
			{
				tickField = requestInfo.Field;
			}

			// Fields that are already complete or already backed by a sub-series are skipped, so
			// repeated calls for the same field, such as the helper pass in OnFieldsChanged, never
			// create a second series.
			if (!myRequestInfo.IsComplete(tickField) && !myFieldsToMcSeriesMap.ContainsKey(tickField))
			{
				if (logger.DebugEnabled)
				{
					logger.debug("SF sendHistoryRequest() -> symbol: " + mySymbol + ", forField: " + requestInfo.GetRequestFieldInternalName(tickField) + ", aggregation: " + myAggregation + myIntraday + ", endTime: " + (requestInfo.GetEndDateTime(tickField) != DateTime.MinValue ? (requestInfo.GetEndDateTime(tickField)).ToString() : "current"));
				}

				// Each request gets a fresh client data number from the session, which links the
				// request info entry and mySeriesToClientData to this sub-series.
				int clientData = McSession.GetAndIncrementClientData();
				requestInfo.ApplyClientData(clientData, tickField);
				// The sub-series starts at MinValue and ends at the field's own end time, reuses
				// this series' aggregation and display settings, and is given the field it serves.
				McTimeSeries tickSeries = (McTimeSeries)mySession.GetHistoryTimeSeriesFor(new com.dallezo.jmaf.RawSymbolName(mySymbol), myAggregation, myIntraday, myIsCumulativeVOI, myShowAllSessions, myIsGapless, mySettleOrClose, myTickFilterType, myShowAllInfo,
					myTimeTemplate, DateTime.MinValue, requestInfo.GetEndDateTime(tickField), RequestedNBars, false, "@@@NO_FLEX@@@", tickField);

				tickSeries.AddObserver(myObserver);
				// let get status only once for all timeseries of this type
				tickSeries.AddStatusListener(myStatusSource);

				// Both maps are filled before any additional fields are added, so the reverse map
				// keeps only the requested field.
				myFieldsToMcSeriesMap[tickField] = tickSeries;
				myMcSeriesToFieldsMap[tickSeries] = tickField;
				if (myExchange.HasFlexHybridAdditionalInfo())
				{
					FlexHybridAdditionalInfo hybridInfo = myExchange.FlexHybridAdditionalInfo;
					if (hybridInfo.HasAdditionalFields(tickField))
					{
						foreach (TimeSeriesField field in hybridInfo.GetAdditionalFields(tickField))
						{
							// additional names share the series of the requested field, due to 'skink' behaviour for response messages which cannot be changed without breaking the legacy contract
							myFieldsToMcSeriesMap[field] = tickSeries;
						}
					}
					// Standard tick fields are mapped only under TICK aggregation; for other
					// aggregations those fields stay unmapped, and reading them goes to
					// RequestMoreDataFor.
					if (myAggregation == Aggregation.TICK && hybridInfo.HasStandardTickFieldsToAdd(tickField))
					{
						foreach (TimeSeriesField stField in hybridInfo.GetStandardTickFieldsToAdd(tickField))
						{
							myFieldsToMcSeriesMap[stField] = tickSeries;
						}
					}
				}

				mySeriesToClientData[tickSeries] = clientData;
			}
		}

		public override bool CanBeClonedFor(CloneTestParameters p)
		{
			// A series asked for with a specific flex request field is never served by this
			// instance.
			if (p.myFlexRequestField != null)
			{
				return false;
			}

			// Aggregation and requested end time must match for any reuse; aggregations other than
			// INTRADAY and TICK always give false.
			if (Aggregation == p.myAggregation && RequestedEndTime == p.myEndTime)
			{
				if (p.myAggregation == Aggregation.INTRADAY)
				{
					// For intraday, minutes, session and gap settings must match, and the time
					// templates must both be null or be equal. Show-all-info must match unless
					// this series already shows all info: this series with it true can serve a
					// request with it false, but not the reverse.
					if (IntradayMinutesAggregation == p.myIntradayAggregation && myShowAllSessions == p.myShowAllSessions && myIsGapless == p.myIsGaplessIntraday && ((myShowAllInfo) || (myShowAllInfo == p.myShowAllInfos)) && (((myTimeTemplate == null) && (p.myTimeTemplate == null)) || (myTimeTemplate != null && myTimeTemplate.Equals(p.myTimeTemplate))))
					{
						if (RequestedEndTime != p.myEndTime)
						{
							return false;
						}
						return true;
					}
				}
				else if (p.myAggregation == Aggregation.TICK && myTickFilterType == p.myTickFilterType)
				{
					if ((myShowAllInfo || !p.myShowAllInfos) && TickConditionFilter == p.myTickConditionFilter)
					{
						return true;
					}
				}
			}
			return false;
		}

		public override void Dispose()
		{
			// Base Dispose runs first, and the sub-series are released only if myRefCounter is
			// zero afterwards, so an instance still in use keeps its sub-series.
			base.Dispose();
			if (myRefCounter == 0)
			{
				// remove observers and dispose 'real' TimeSeries
				foreach (McTimeSeries ts in myFieldsToMcSeriesMap.Values.Distinct())
				{
					ts.RemoveObserver(myObserver);
					ts.RemoveStatusListener(myStatusSource);
					ts.Dispose();

				}
				//clear helpers
				myFieldsToMcSeriesMap.Clear();
				myMcSeriesToFieldsMap.Clear();
				mySeriesToClientData.Clear();
				// The observer leaves the composite status only after every sub-series has stopped
				// feeding it.
				myStatusSource.RemoveStatusListener(myObserver);
			}
		}

		public override void OnFieldsChanged(com.dallezo.jmaf.tuple.ActiveRecord record, com.dallezo.jmaf.tuple.ActiveField[] aChangedFields)
		{
			// we receive a response record twice here: <br></br>
			// once with RESERVED=throttled and then after which with RESERVED=0 where symbol
			// and exch are not set.
			HashSet<com.dallezo.jmaf.tuple.ActiveField> fields = new HashSet<com.dallezo.jmaf.tuple.ActiveField>(aChangedFields);

			// A record carrying RESERVED after the first accepted record is dropped, and so is any
			// record with RESERVED_AP; the very first record is processed even with RESERVED,
			// because the flag is still false at that point.
			if ((fields.Contains(com.dallezo.jmaf.tuple.StandardActiveFields.RESERVED) && myFirstRecordUpdateReceived) || fields.Contains(com.dallezo.jmaf.tuple.StandardActiveFields.RESERVED_AP))
			{
				// skip throttled/progress status update
				return;
			}

			if (!myFirstRecordUpdateReceived)
			{
				// Setting the flag makes the request block below run only for the first accepted
				// record of this instance.
				myFirstRecordUpdateReceived = true;

				//process default RequestInfo
				SendRequest(false);

				//process 'helper' requests for 'full' flex TimeSeries like 'VolumeProfile'
				List<TimeSeriesField> requestedHelperTickFields = new List<TimeSeriesField>(myRequestInfo.myRequestedFields);

				//first of all remove 'tickSeries for request'
				if (myRequestInfo.Field != null)
				{
					// The main field was already sent by SendRequest, so it is taken out of the
					// list; a field still present twice is harmless because SendDataRequest skips
					// fields that are already mapped.
					requestedHelperTickFields.Remove(myRequestInfo.Field);
				}

				//then do process of 'helpers'
				foreach (TimeSeriesField field in requestedHelperTickFields)
				{
					SendDataRequest(myRequestInfo, field, false);
				}

			}
		}

		/// <summary>
		/// @param isLast <code>true</code> - create map of last iterators, <code>false</code> - head iterator if <b>d</b> == <seealso cref="DateTime.MinValue"/>,
		///               or get last for specific time otherwise.
		/// @return map from TimeSeriesFields to corresponding iterator/iterators
		/// </summary>
		private Dictionary<TimeSeriesField, TimeSeriesIterator> CreateMapOfIterators(bool isLast, DateTime d)
		{
			// There is one entry per key of myFieldsToMcSeriesMap, so fields sharing a sub-series
			// each get their own iterator over it and move independently; isLast takes precedence
			// over d.
			Dictionary<TimeSeriesField, TimeSeriesIterator> result = new Dictionary<TimeSeriesField, TimeSeriesIterator>();
			foreach (TimeSeriesField field in myFieldsToMcSeriesMap.Keys)
			{
				TimeSeries mcSeriesByField = myFieldsToMcSeriesMap[field];
				if (isLast)
				{
					result[field] = mcSeriesByField.LastBarIterator;
				}
				else if (d != DateTime.MinValue)
				{
					result[field] = mcSeriesByField.GetSmallerOrEqualIterator(d);
				}
				else
				{
					result[field] = mcSeriesByField.Head;
				}
			}
			return result;
		}

		private void OnTimelineChanged(TimeSeries source, DateTime before, DateTime after)
		{
			// The client data entry is dropped on a sub-series' first timeline change, so later
			// changes from that series skip this block.
			if (mySeriesToClientData.ContainsKey(source))
			{
				int clientData = mySeriesToClientData[source];
				TimeSeriesField forField = myRequestInfo.GetUpdateField(clientData);
				if (logger.DebugEnabled)
				{
					logger.debug("onTimelineChanged() -> symbol: " + mySymbol + ", source: " + source + ", isComplete: " + source.Complete + ", aggregation: " + myAggregation + myIntraday + ", forField: " + forField.RealInternalName + ", clientData: " + clientData);
				}
				myRequestInfo.RemoveClientData(clientData);
				mySeriesToClientData.Remove(source);
			}
			// Completion is applied to the requested field every time its sub-series reports
			// Complete; observers of this series are notified in every case, even for a source
			// found in neither map.
			if (myMcSeriesToFieldsMap.ContainsKey(source))
			{
				TimeSeriesField field = myMcSeriesToFieldsMap[source];
				if (logger.DebugEnabled)
				{
					logger.debug("onTimelineChanged() -> symbol: " + mySymbol + ", source: " + source + ", isComplete: " + source.Complete + ", aggregation: " + myAggregation + myIntraday + ", forField: " + field.RealInternalName);
				}
				if (source.Complete)
				{
					myRequestInfo.ApplyComplete(field);
				}
			}
			NotifyTimeSeriesObserversOnTimeLineChange();
		}

		private void OnStatusChanged(com.dallezo.jmaf.StatusSource source, int oldStatus, int newStatus)
		{
			// Only the new status and the source's description are used; the old status is not
			// passed on.
			SetState(newStatus, source.StatusDescription.ToString());
		}

		public override string ToString()
		{
			return "McSemiFlexTimeSeries for " + mySymbol + " " + myAggregation + myIntraday + " status " + myStatus;
		}

		/// <summary>
		/// Registered both as observer on every sub-series and as listener on the composite status,
		/// this adapter forwards events to the owning series' private handlers; field and
		/// disconnect events are not forwarded.
		/// </summary>
		private class MyInternalTimeSeriesObserver : TimeSeriesObserver, com.dallezo.jmaf.StatusListener
		{
			private readonly McSemiFlexTimeSeries myTimeSeries;

			public MyInternalTimeSeriesObserver(McSemiFlexTimeSeries timeSeries)
			{
				myTimeSeries = timeSeries;
			}

			public virtual void OnTimelineChanged(TimeSeries source, DateTime before, DateTime after)
			{
				myTimeSeries.OnTimelineChanged(source, before, after);
			}

			public virtual void OnBarsInRangeChanged(TimeSeries source, DateTime rangeFirst, DateTime rangeLast)
			{
				myTimeSeries.NotifyTimeSeriesObserversOnBarsInRangeChange(rangeFirst, rangeLast);
			}

			public virtual void OnFieldsChanged(TimeSeries source)
			{
				//not used yet
			}

			public virtual void OnConnectedToSource(com.dallezo.jmaf.StatusSource source, int sourceStatus)
			{
				// A connection is reported as a status change with -1 as the old status.
				myTimeSeries.OnStatusChanged(source, -1, sourceStatus);
			}

			public virtual void OnDisconnectedFromSource(com.dallezo.jmaf.StatusSource source, int sourceStatus)
			{
				//not used yet
			}

			public virtual void OnStatusChanged(com.dallezo.jmaf.StatusSource source, int oldStatus, int newStatus)
			{
				myTimeSeries.OnStatusChanged(source, oldStatus, newStatus);
			}

		}

		/// <summary>
		/// Request info variant that sets one end time for all tick fields. When the exchange has
		/// hybrid info and FlexDictionaryManager.TryToBreakLegacySymbols is set, it also ties
		/// additional fields to the tick field they came with.
		/// </summary>
		private class SemiFlexRequestInformation : McFlexTimeSeries.RequestInformation
		{
			private readonly McSemiFlexTimeSeries myTimeSeries;
			private TimeSeriesField[] myTickFields;

			public SemiFlexRequestInformation(McSemiFlexTimeSeries timeSeries, TimeSeriesField[] tickFields, DateTime endTime) : base(timeSeries, tickFields, endTime)
			{
				myTimeSeries = timeSeries;
				myTickFields = tickFields;
				foreach (TimeSeriesField field in tickFields)
				{
					// Every tick field gets the same end time, which SendDataRequest later uses as
					// that field's sub-series end.
					myFieldsToEndDateTime[field] = endTime;
				}
			}

			protected internal override void ApplyCompleteForAdditionalFields(TimeSeriesField tickField)
			{
				// Completing a tick field also completes each additional field bound to it, under
				// the same flag and hybrid-info condition as Initialize.
				if (FlexDictionaryManager.TryToBreakLegacySymbols && myTimeSeries.myExchange.HasFlexHybridAdditionalInfo())
				{
					FlexHybridAdditionalInfo hybridInfo = myTimeSeries.myExchange.FlexHybridAdditionalInfo;
					if (hybridInfo.HasAdditionalFields(tickField))
					{
						foreach (TimeSeriesField field in hybridInfo.GetAdditionalFields(tickField))
						{
							ApplyComplete(field);
						}
					}
				}
			}

			/// <summary>
			/// Empty, so parser additional info arriving for a client data is discarded by this
			/// series.
			/// </summary>
			protected override void ApplyAdditionalInfoForFlexDataParser(int clientData, FlexParserAdditionalInfo additionalInfo) { }

			public override RequestInformation Initialize(TimeSeriesField[] tickFields)
			{
				if (FlexDictionaryManager.TryToBreakLegacySymbols && myTimeSeries.myExchange.HasFlexHybridAdditionalInfo())
				{
					FlexHybridAdditionalInfo hybridInfo = myTimeSeries.myExchange.FlexHybridAdditionalInfo;
					foreach (TimeSeriesField field in tickFields)
					{
						if (hybridInfo.HasAdditionalFields(field))
						{
							foreach (TimeSeriesField hField in hybridInfo.GetAdditionalFields(field))
							{
								// Records, for each additional field, the tick field it belongs
								// to.
								myAdditionalFieldsBoundTo[hField] = field;
							}
						}
						if (hybridInfo.DontShowFlexField(field))
						{
							// Fields that the hybrid info marks as not shown are entered as
							// completed before any request is made.
							myCompletedFields.Add(field, true);
						}

					}

				}
				// Returns itself so the call can be chained onto construction, as
				// CreateRequestInformation does.
				return this;
			}
		}

		/// <summary>
		/// This class is a kind of hybrid between <seealso cref="TimeSeriesIterator"/> and <seealso cref="TimeSeries"/>.<br></br>
		///  It's used to collect up iterators from different timeseries(e.g. flex trade timeseries + skink quote timeseries),  <br></br>
		///  so we can use them in two ways, e.g. read(like iterator) and setTimeSeries
		/// </summary>
		protected internal class HybridFlexCompoundTimeSeriesIterator : TimeSeriesIterator, defaultseriesiterator.SimpleDateTimeIterator
		{
			private readonly McSemiFlexTimeSeries myTimeSeries;
			/// <summary>
			/// Current compound time. Typed reads return a value only from a sub-iterator whose own
			/// time equals it, and report undefined otherwise.
			/// </summary>
			internal DateTime myTime = DateTime.MinValue;
			/// <summary>
			/// Time of the sub-iterator used by the latest read, compared with myTime to detect a
			/// missing bar.
			/// </summary>
			internal DateTime myHelperReadTime = DateTime.MinValue;
			/// <summary>
			/// Scratch value reused by the stepping loops.
			/// </summary>
			internal DateTime myTmpTime = DateTime.MinValue;
			internal DateTime myTmpPrevNextTime = DateTime.MinValue;
			internal DateTime myMaxTimeAfterREnd = DateTime.MinValue;
			/// <summary>
			/// One sub-iterator per field key; null entries are skipped by the stepping and head
			/// logic.
			/// </summary>
			internal Dictionary<TimeSeriesField, TimeSeriesIterator> mySeriesIterators;
			/// <summary>
			/// In the primary constructor this is the owning series' live field map, also shared by
			/// copies; Decrement uses it to check whether a field's series is complete.
			/// </summary>
			internal Dictionary<TimeSeriesField, McTimeSeries> mySeriesByFields;

			public HybridFlexCompoundTimeSeriesIterator(McSemiFlexTimeSeries timeSeries, Dictionary<TimeSeriesField, McTimeSeries> series, Dictionary<TimeSeriesField, TimeSeriesIterator> seriesIterators)
			{
				myTimeSeries = timeSeries;
				mySeriesByFields = series;
				mySeriesIterators = seriesIterators;

				// The starting time is the latest time among sub-iterators not at head; e.g.
				// trades at t=5 and quotes at t=7 give myTime 7, so the quote bar is current and
				// typed reads of the trade field report no bar.
				bool found = false;
				foreach (TimeSeriesIterator it in mySeriesIterators.Values)
				{
					if (it != null && !it.AtHead)
					{
						if (!found)
						{
							myTime = it.GetTime();
							found = true;
						}
						else
						{
							myTmpTime = it.GetTime();
							if (myTmpTime > myTime)
							{
								myTime = myTmpTime;
							}
						}
					}
				}
				if (!found)
				{
					// this is an 'empty' iterator, and calling 'GetTime' should possibly return at least MinValue
					myTime = DateTime.MinValue;
				}
			}

			/// <summary>
			/// @param timeSeries
			/// @param other instance of <seealso cref="HybridFlexCompoundTimeSeriesIterator"/> to copy from
			/// </summary>
			public HybridFlexCompoundTimeSeriesIterator(McSemiFlexTimeSeries timeSeries, HybridFlexCompoundTimeSeriesIterator other)
			{
				myTimeSeries = timeSeries;
				mySeriesByFields = other.mySeriesByFields;

				// Each non-null sub-iterator is copied with MakeCopy, so the copy can move without
				// moving the original; null entries are left out of the copy's map, while the
				// series map stays shared.
				mySeriesIterators = new Dictionary<TimeSeriesField, TimeSeriesIterator>(other.mySeriesIterators.Count);

				foreach (TimeSeriesField field in other.mySeriesIterators.Keys)
				{
					TimeSeriesIterator iterator = other.mySeriesIterators[field];
					if (iterator != null)
					{
						mySeriesIterators[field] = iterator.MakeCopy() as TimeSeriesIterator;
					}
				}

				myTime = other.myTime;
				myMaxTimeAfterREnd = other.myMaxTimeAfterREnd;
				myTmpPrevNextTime = other.myTmpPrevNextTime;
				myTmpTime = other.myTmpTime;
				myHelperReadTime = other.myHelperReadTime;
			}

			public virtual bool Increment()
			{
				foreach (TimeSeriesIterator it in mySeriesIterators.Values)
				{
					if (it != null)
					{
						// Each sub-iterator receives the settle context flags before it is moved.
						ContextForInputIterator = it;
						// Iterators at head, and those at or before myTime, move forward one bar;
						// those already ahead of myTime stay where they are.
						if (it.AtHead)
						{
							it.Increment();
						}
						else
						{
							myTmpTime = it.GetTime();
							if (myTmpTime <= myTime)
							{
								it.Increment();
							}
						}
					}
				}
				// The smallest sub-iterator time strictly after myTime becomes the next compound
				// time; iterators that could not move remain at or before myTime and are ignored.
				DateTime minPossibleTime = DateTime.MinValue;
				foreach (TimeSeriesIterator it in mySeriesIterators.Values)
				{
					if (it != null)
					{
						myTmpTime = it.GetTime();
						if (myTmpTime > myTime)
						{
							if (minPossibleTime == DateTime.MinValue)
							{
								minPossibleTime = myTmpTime;
							}
							else if (myTmpTime < minPossibleTime)
							{
								minPossibleTime = myTmpTime;
							}
						}
					}
				}
				// No time beyond myTime means every sub-iterator is exhausted, and myTime is left
				// unchanged.
				if (minPossibleTime == DateTime.MinValue)
				{
					// we are at the end
					return false;
				}

				// Iterators past the new time step back one bar and wait there until the compound
				// time reaches them. E.g. at myTime 1, with trades next at 2 and quotes next at 3,
				// myTime becomes 2 and the quote iterator returns to 1, so typed quote reads are
				// undefined until the next Increment.
				myTime = minPossibleTime;
				foreach (TimeSeriesIterator it in mySeriesIterators.Values)
				{
					if (it != null)
					{
						myTmpTime = it.GetTime();
						if (myTmpTime > myTime)
						{
							it.Decrement();
						}
					}
				}
				return true;
			}

			public virtual bool Decrement()
			{
				bool headFound = false;
				foreach (TimeSeriesField type in mySeriesIterators.Keys)
				{
					TimeSeriesIterator it = mySeriesIterators[type];
					// If an incomplete field's iterator is already at head, it is decremented and
					// the compound does not move, returning false.
					if (it != null && it.AtHead && !mySeriesByFields[type].Complete)
					{
						headFound = true;
						it.Decrement();
					}
				}
				if (headFound)
				{
					return false;
				}
				// Iterators at or after myTime step back one bar; allComplete stays true only when
				// none of them did.
				bool allComplete = true;
				foreach (TimeSeriesIterator it in mySeriesIterators.Values)
				{
					if (it != null)
					{
						if (it.AtHead)
						{
							it.Decrement(); // nothing really - already at head
						}
						else
						{
							myTmpTime = it.GetTime();
							if (myTmpTime >= myTime)
							{
								allComplete = false;
								it.Decrement();
							}
						}
					}
				}
				if (allComplete)
				{
					// When nothing stepped back, iterators at head on incomplete series get one
					// more Decrement call.
					foreach (TimeSeriesField type in mySeriesIterators.Keys)
					{
						TimeSeriesIterator it = mySeriesIterators[type];
						if (it != null && it.AtHead && !mySeriesByFields[type].Complete)
						{
							it.Decrement();
						}
					}
				}

				// Despite the variable's name, the new time is the latest sub-iterator time before
				// myTime among iterators not at head; e.g. myTime 3, with trades stepping back to
				// 2 and quotes sitting at 1, gives 2.
				DateTime minPossibleTime = DateTime.MinValue;
				foreach (TimeSeriesIterator it in mySeriesIterators.Values)
				{
					if (it != null)
					{
						myTmpTime = it.GetTime();
						if (!it.AtHead && myTmpTime < myTime)
						{
							if (minPossibleTime == DateTime.MinValue)
							{
								minPossibleTime = myTmpTime;
							}
							else if (myTmpTime > minPossibleTime)
							{
								minPossibleTime = myTmpTime;
							}
						}
					}
				}
				// If no earlier time exists, false is returned and myTime is unchanged.
				if (minPossibleTime == DateTime.MinValue)
				{
					// we are at the end
					return false;
				}
				myTime = minPossibleTime;
				return true;
			}

			public virtual DateTime GetTime()
			{
				return myTime;
			}

			public virtual bool AtHead
			{
				get
				{
					// Returns true as soon as one sub-iterator is at head while its field is not
					// complete in the request info. A complete quote series at head next to a
					// trade series past its head therefore gives false.
					foreach (TimeSeriesField fieldType in mySeriesIterators.Keys)
					{
						TimeSeriesIterator it = mySeriesIterators[fieldType];
						if (it != null)
						{
							if (it.AtHead)
							{
								if (!myTimeSeries.myRequestInfo.IsComplete(fieldType))
								{
									return true;
								}
							}
						}
					}
					return false;
				}
			}

			public virtual object ReadField(TimeSeriesField field)
			{
				// The single-argument reads delegate with history offset 0, meaning the current
				// bar.
				return ReadField(field, 0);
			}

			public virtual int ReadIntField(TimeSeriesField field)
			{
				return ReadIntField(field, 0);
			}

			public virtual long ReadLongField(TimeSeriesField field)
			{
				return ReadLongField(field, 0);
			}

			public virtual double ReadDoubleField(TimeSeriesField field)
			{
				return ReadDoubleField(field, 0);
			}

			public virtual bool HistoryAvailable
			{
				get
				{
					// History counts as available only when every sub-iterator reports it.
					foreach (TimeSeriesIterator it in mySeriesIterators.Values)
					{
						if (!it.HistoryAvailable)
						{
							return false;
						}
					}
					return true;
				}
			}

			public virtual object ReadField(TimeSeriesField field, int historyOffset)
			{
				// Double-typed fields go through ReadDoubleField and come back boxed, so the
				// lookups below apply only to fields of other classes.
				if (field.FieldClass == typeof(double))
				{
					return ReadDoubleField(field, historyOffset);
				}

				// Default-field placeholders are resolved first; a null result leaves nothing to
				// read.
				field = FilterDefaultField(field);
				if (field == null) //case when fieldIterator is empty at all/has no subSeries/etc.
				{
					return null;
				}

				// skink it!

				if (myTimeSeries.myExchange.HasMappedFieldFor(field))
				{
					field = myTimeSeries.myExchange.GetMappedFieldFor(field);
				}

				// A field is served if it has its own sub-iterator, or, for a special child field,
				// if its parent field has one, in which case the parent's iterator is read.
				if (mySeriesIterators.ContainsKey(field) || (field.IsSpecialChildField && mySeriesIterators.ContainsKey(((SpecialChildTimeSeriesField) field).ParentField)))
				{
					TimeSeriesIterator iterator = field.IsSpecialChildField ? mySeriesIterators[((SpecialChildTimeSeriesField) field).ParentField] : mySeriesIterators[field];
					myHelperReadTime = iterator.GetTime();
					// A sub-iterator whose time differs from myTime stands on another bar, so it
					// has no bar at the compound time.
					bool noBarDataForThisTime = myHelperReadTime != myTime;


					// The iterator is chosen by the exchange-mapped field, but the value may be
					// read under a second field taken from the hybrid info's reading mapping.
					if (myTimeSeries.myExchange.HasFlexHybridAdditionalInfo() && myTimeSeries.myExchange.FlexHybridAdditionalInfo.HasIteratorReadingMapping(field))
					{
						field = myTimeSeries.myExchange.FlexHybridAdditionalInfo.GetIteratorReadingMapping(field);
					}


					// feed requested type
					if (field.IsSpecialField)
					{
						// A special field yields a ShortBarData with open, high, low and close,
						// and also midpoint when it has more than four children; without a bar at
						// this time an empty instance is returned.
						ShortBarData barData = new ShortBarData();
						if (noBarDataForThisTime)
						{
							return barData;
						}

						TimeSeriesField[] subFields = ((SpecialTimeSeriesField) field).Children;

						barData.Open = iterator.ReadDoubleField(StandardFields.open, historyOffset);
						barData.High = iterator.ReadDoubleField(StandardFields.high, historyOffset);
						barData.Low = iterator.ReadDoubleField(StandardFields.low, historyOffset);
						barData.Close = iterator.ReadDoubleField(StandardFields.close, historyOffset);
						if (subFields.Length > 4)
						{
							barData.MidPoint = iterator.ReadDoubleField(StandardFields.midpoint, historyOffset);
						}

						return barData; // field itself can't be null as we check it for SpecialField
					}
					else if (field.IsSpecialChildField)
					{
						if (noBarDataForThisTime)
						{
							return null;
						}

						// A special child field reads the standard price field matching its child
						// type; an unknown type yields null.
						switch (((SpecialChildTimeSeriesField) field).ChildType)
						{
							case SpecialChildTimeSeriesField.EType.M_OPEN:
								return iterator.ReadField(StandardFields.open, historyOffset);
							case SpecialChildTimeSeriesField.EType.M_HIGH:
								return iterator.ReadField(StandardFields.high, historyOffset);
							case SpecialChildTimeSeriesField.EType.M_LOW:
								return iterator.ReadField(StandardFields.low, historyOffset);
							case SpecialChildTimeSeriesField.EType.M_CLOSE:
								return iterator.ReadField(StandardFields.close, historyOffset);
							default:
								return null;
						}
					}
					else
					{
						return iterator.ReadField(field, historyOffset);
					}

				}
				else
				{
					// A field without a sub-iterator asks the owning series for more data and
					// reads as null for now.
					myTimeSeries.RequestMoreDataFor(field, false);
					return null;
				}
			}

			public virtual int ReadIntField(TimeSeriesField field, int historyOffset)
			{
				// Same lookup as ReadField, but a missing bar yields undefinedInt, and a special
				// field read as one int gives its close.
				field = FilterDefaultField(field);
				if (field == null) //case when fieldIterator is empty at all/has no subSeries/etc.
				{
					return com.dallezo.jmaf.util.Price.undefinedInt;
				}

				// skink it!
				if (myTimeSeries.myExchange.HasMappedFieldFor(field))
				{
					field = myTimeSeries.myExchange.GetMappedFieldFor(field);
				}

				if (mySeriesIterators.ContainsKey(field) || (field.IsSpecialChildField && mySeriesIterators.ContainsKey(((SpecialChildTimeSeriesField) field).ParentField)))
				{
					TimeSeriesIterator iterator = field.IsSpecialChildField ? mySeriesIterators[((SpecialChildTimeSeriesField) field).ParentField] : mySeriesIterators[field];
					myHelperReadTime = iterator.GetTime();
					if (myHelperReadTime != myTime)
					{
						return com.dallezo.jmaf.util.Price.undefinedInt;
					}
					if (myTimeSeries.myExchange.HasFlexHybridAdditionalInfo() && myTimeSeries.myExchange.FlexHybridAdditionalInfo.HasIteratorReadingMapping(field))
					{
						field = myTimeSeries.myExchange.FlexHybridAdditionalInfo.GetIteratorReadingMapping(field);
					}
					// feed requested type
					if (field.IsSpecialField)
					{
						return iterator.ReadIntField(StandardFields.close, historyOffset);
					}
					else if (field.IsSpecialChildField)
					{
						switch (((SpecialChildTimeSeriesField) field).ChildType)
						{
							case SpecialChildTimeSeriesField.EType.M_OPEN:
								return iterator.ReadIntField(StandardFields.open, historyOffset);
							case SpecialChildTimeSeriesField.EType.M_HIGH:
								return iterator.ReadIntField(StandardFields.high, historyOffset);
							case SpecialChildTimeSeriesField.EType.M_LOW:
								return iterator.ReadIntField(StandardFields.low, historyOffset);
							case SpecialChildTimeSeriesField.EType.M_CLOSE:
								return iterator.ReadIntField(StandardFields.close, historyOffset);
							default:
								// An unknown child type falls through to the undefined value at
								// the end.
								break;
						}
					}
					else
					{
						return iterator.ReadIntField(field, historyOffset);
					}

				}
				else
				{
					// As in ReadField, a field without a sub-iterator triggers a data request and
					// then reads as undefined.
					myTimeSeries.RequestMoreDataFor(field, false);
				}
				return Price.undefinedInt;
			}

			public virtual long ReadLongField(TimeSeriesField field, int historyOffset)
			{
				// Long counterpart of ReadIntField; a missing bar at the compound time yields
				// undefinedLong.
				field = FilterDefaultField(field);
				if (field == null) //case when fieldIterator is empty at all/has no subSeries/etc.
				{
					return com.dallezo.jmaf.util.Price.undefinedLong;
				}

				// skink it!
				if (myTimeSeries.myExchange.HasMappedFieldFor(field))
				{
					field = myTimeSeries.myExchange.GetMappedFieldFor(field);
				}

				if (mySeriesIterators.ContainsKey(field) || (field.IsSpecialChildField && mySeriesIterators.ContainsKey(((SpecialChildTimeSeriesField) field).ParentField)))
				{
					TimeSeriesIterator iterator = field.IsSpecialChildField ? mySeriesIterators[((SpecialChildTimeSeriesField) field).ParentField] : mySeriesIterators[field];
					myHelperReadTime = iterator.GetTime();
					if (myHelperReadTime != myTime)
					{
						return com.dallezo.jmaf.util.Price.undefinedLong;
					}
					if (myTimeSeries.myExchange.HasFlexHybridAdditionalInfo() && myTimeSeries.myExchange.FlexHybridAdditionalInfo.HasIteratorReadingMapping(field))
					{
						field = myTimeSeries.myExchange.FlexHybridAdditionalInfo.GetIteratorReadingMapping(field);
					}
					// feed requested type
					if (field.IsSpecialField)
					{
						return iterator.ReadLongField(StandardFields.close, historyOffset);
					}
					else if (field.IsSpecialChildField)
					{
						switch (((SpecialChildTimeSeriesField) field).ChildType)
						{
							case SpecialChildTimeSeriesField.EType.M_OPEN:
								return iterator.ReadLongField(StandardFields.open, historyOffset);
							case SpecialChildTimeSeriesField.EType.M_HIGH:
								return iterator.ReadLongField(StandardFields.high, historyOffset);
							case SpecialChildTimeSeriesField.EType.M_LOW:
								return iterator.ReadLongField(StandardFields.low, historyOffset);
							case SpecialChildTimeSeriesField.EType.M_CLOSE:
								return iterator.ReadLongField(StandardFields.close, historyOffset);
							default:
								break;
						}
					}
					else
					{
						return iterator.ReadLongField(field, historyOffset);
					}

				}
				else
				{
					myTimeSeries.RequestMoreDataFor(field, false);
				}
				return Price.undefinedInt;
			}

			public virtual double ReadDoubleField(TimeSeriesField field, int historyOffset)
			{
				// Double counterpart of ReadIntField; a missing bar yields Price.undefined, and a
				// special field gives its close, so a bar with close 12.5 reads as 12.5.
				field = FilterDefaultField(field);
				if (field == null) //case when fieldIterator is empty at all/has no subSeries/etc.
				{
					return com.dallezo.jmaf.util.Price.undefinedInt;
				}

				// skink it!
				if (myTimeSeries.myExchange.HasMappedFieldFor(field))
				{
					field = myTimeSeries.myExchange.GetMappedFieldFor(field);
				}

				if (mySeriesIterators.ContainsKey(field) || (field.IsSpecialChildField && mySeriesIterators.ContainsKey(((SpecialChildTimeSeriesField) field).ParentField)))
				{
					TimeSeriesIterator iterator = field.IsSpecialChildField ? mySeriesIterators[((SpecialChildTimeSeriesField) field).ParentField] : mySeriesIterators[field];
					myHelperReadTime = iterator.GetTime();
					if (myHelperReadTime != myTime)
					{
						return com.dallezo.jmaf.util.Price.undefined;
					}
					if (myTimeSeries.myExchange.HasFlexHybridAdditionalInfo() && myTimeSeries.myExchange.FlexHybridAdditionalInfo.HasIteratorReadingMapping(field))
					{
						field = myTimeSeries.myExchange.FlexHybridAdditionalInfo.GetIteratorReadingMapping(field);
					}
					// feed requested type
					if (field.IsSpecialField)
					{
						return iterator.ReadDoubleField(StandardFields.close, historyOffset);
					}
					else if (field.IsSpecialChildField)
					{
						switch (((SpecialChildTimeSeriesField) field).ChildType)
						{
							case SpecialChildTimeSeriesField.EType.M_OPEN:
								return iterator.ReadDoubleField(StandardFields.open, historyOffset);
							case SpecialChildTimeSeriesField.EType.M_HIGH:
								return iterator.ReadDoubleField(StandardFields.high, historyOffset);
							case SpecialChildTimeSeriesField.EType.M_LOW:
								return iterator.ReadDoubleField(StandardFields.low, historyOffset);
							case SpecialChildTimeSeriesField.EType.M_CLOSE:
								return iterator.ReadDoubleField(StandardFields.close, historyOffset);
							default:
								break;
						}
					}
					else
					{
						return iterator.ReadDoubleField(field, historyOffset);
					}

				}
				else
				{
					myTimeSeries.RequestMoreDataFor(field, false);
				}
				return Price.undefined;
			}

			public com.dallezo.jmafkit.marketcenter.defaultseriesiterator.SimpleDateTimeIterator MakeCopy()
			{
				// Returns an independent copy through the copy constructor.
				return new McSemiFlexTimeSeries.HybridFlexCompoundTimeSeriesIterator(myTimeSeries, this);
			}

			public virtual int BarIndex
			{
				get
				{
					// The compound iterator has no bar index of its own, so this is always
					// undefinedInt.
					return Price.undefinedInt;
				}
			}


			internal virtual TimeSeriesIterator ContextForInputIterator
			{
				set
				{
					// Only iterators supporting context receive both settle flags, and any other
					// iterator is left as it is; Increment sets this for each sub-iterator.
					if (value is TimeSeriesIteratorWithContext)
					{
						((TimeSeriesIteratorWithContext) value).PutInContext(TimeSeriesContextKey.useSettleWhereNoCloseAvailable, true);
						((TimeSeriesIteratorWithContext) value).PutInContext(TimeSeriesContextKey.useSettleWhereNoOpenHighLowAvailable, true);
					}
				}
			}

			internal virtual TimeSeriesField FilterDefaultField(TimeSeriesField field)
			{
				// The generic default field resolves to the special default field under TICK
				// aggregation and to the usual default otherwise. specialDefaultField always
				// resolves to the special default, and other fields pass through unchanged. The
				// result is null when the chosen default is null, which the read methods check
				// for.
				if (field == StandardFields.defaultDoubleField)
				{
					field = myTimeSeries.myAggregation == Aggregation.TICK ? myTimeSeries.mySpecialDefaultField : myTimeSeries.myUsualDefaultField;
				}
				else if (field == StandardFields.specialDefaultField)
				{
					field = myTimeSeries.mySpecialDefaultField;
				}
				return field;
			}
		}
	}

}
