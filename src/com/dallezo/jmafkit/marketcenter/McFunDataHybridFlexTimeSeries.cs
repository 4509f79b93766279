/*
 * Serves a flex time series from a separate underlying series, translating flex fields into
 * standard fields through a static per-exchange JSON map. The constructor attaches a status
 * listener to a placeholder empty series. FinalizeTimeSeriesInitialization replaces the
 * placeholder with an empty series or with a session series for a prefixed symbol, then attaches
 * the listener and a timeline observer. Data requests wait until the underlying status is 0, and a
 * status change replays a pending one. On each timeline change, underlying bars older than this
 * series' first bar are mapped field by field and delivered once under the outstanding client-data
 * id, or reported as no data.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using fastJSON;

using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.charts.timetemplate;
using com.dallezo.jmaf.charts.util;
using com.dallezo.jmaf.util;

using com.dallezo.jmafkit.marketcenter.flexdatadictionary;


using RenviRio;

using DalleZo.Utility;

namespace com.dallezo.jmafkit.marketcenter
{
    public class McFunDataHybridFlexTimeSeries : McFlexTimeSeries, IFinalizeTSInitialization
    {
        private static readonly Logger logger = LoggerFactory.GetLogger(typeof(McFunDataHybridFlexTimeSeries));
        /// <summary>
        /// Raw JSON set by SetConfiguration; it is parsed lazily by ProcessConfiguration.
        /// </summary>
        private static string sConfiguration = null;
        /// <summary>
        /// Shared by every instance and keyed by exchange name; null means not parsed yet or reset
        /// by SetConfiguration.
        /// </summary>
        private static Dictionary<string, Dictionary<TimeSeriesField, TimeSeriesField>> ourFlexToStandardFieldsMap = null;
        /// <summary>
        /// Replaced in FinalizeTimeSeriesInitialization and set to null once Dispose sees the
        /// reference count at zero.
        /// </summary>
        private TimeSeries myLegacySeries = null;
        private readonly InnerStatusListener myInnerStatusListener;
        private readonly InnerTimeSeriesObserver myInnerObserver;
        /// <summary>
        /// -1 while no request is outstanding, otherwise the id given by
        /// McSession.GetAndIncrementClientData; SendDataRequest returns early while it is positive,
        /// and it is reset to -1 just before bars or an error are delivered.
        /// </summary>
        private int myClientData;
        /// <summary>
        /// Field of a request made while the underlying series was not ready; OnStatusChanged
        /// replays it once the status becomes 0.
        /// </summary>
        private TimeSeriesField myPrevRequestedTickField;
        /// <summary>
        /// Stays empty unless the exchange has an entry in the shared map, in which case no flex
        /// field gets a value.
        /// </summary>
        private Dictionary<TimeSeriesField, TimeSeriesField> myFlexToStandardFields = new Dictionary<TimeSeriesField, TimeSeriesField>();

        /// <summary>
        /// Forwards status events from the underlying series to the outer instance.
        /// </summary>
        internal class InnerStatusListener : StatusListener
        {
            private readonly McFunDataHybridFlexTimeSeries outerInstance;

            public InnerStatusListener(McFunDataHybridFlexTimeSeries outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            public void OnConnectedToSource(StatusSource source, int sourceStatus)
            {
                // Old and new status are the same value here, so the pending-request replay in
                // OnStatusChanged, which needs a move from non-zero to 0, cannot fire from a
                // connect; only the state update can run.
                OnStatusChanged(source, sourceStatus, sourceStatus);
            }

            public void OnDisconnectedFromSource(StatusSource source, int sourceStatus)
            {

            }

            public void OnStatusChanged(StatusSource source, int oldStatus, int newStatus)
            {
                outerInstance.OnStatusChanged(source, oldStatus, newStatus);
            }
        }

        /// <summary>
        /// Forwards timeline and bars-in-range events; field changes are ignored.
        /// </summary>
        internal class InnerTimeSeriesObserver : TimeSeriesObserver
        {
            private readonly McFunDataHybridFlexTimeSeries outerInstance;

            public InnerTimeSeriesObserver(McFunDataHybridFlexTimeSeries outerInstance)
            {
                this.outerInstance = outerInstance;
            }


            public void OnTimelineChanged(TimeSeries source, DateTime before, DateTime after)
            {
                outerInstance.OnTimeLineChangedInner(source, before, after);
            }

            public void OnBarsInRangeChanged(TimeSeries source, DateTime rangeFirst, DateTime rangeLast)
            {
                outerInstance.OnBarsInRangeChangedInner(source, rangeFirst, rangeLast);
            }

            public void OnFieldsChanged(TimeSeries source)
            {
            }
        }

        public McFunDataHybridFlexTimeSeries(McSession session, FlexExchange exchange, RawSymbolName symbol,
            Aggregation aggregation, int intradayMinutesAggregation, bool isCumulativeVOI, bool showAllSessions,
            bool isGapless, int tickFilterType, bool showAllInfo, TemplateRangeAndSessions timeTemplate, DateTime startTime,
            DateTime endTime, int nBars, string timeSeriesRefFieldInternalName, TickConditionFilter tickConditionFilter = null)
            : base(session, exchange, symbol, aggregation, intradayMinutesAggregation, isCumulativeVOI,
                  showAllSessions, isGapless, tickFilterType, showAllInfo, timeTemplate, startTime, endTime, nBars,
                  timeSeriesRefFieldInternalName, tickConditionFilter)
        {
            // Placeholder so the status listener has a series to attach to before
            // FinalizeTimeSeriesInitialization swaps in the real source.
            myLegacySeries = new MyEmptyTimeSeries(3, new SimpleChartProperties(aggregation, intradayMinutesAggregation, showAllSessions, isGapless, tickFilterType, timeSeriesRefFieldInternalName), startTime, endTime, nBars);
            myInnerStatusListener = new InnerStatusListener(this);
            myLegacySeries.AddStatusListener(myInnerStatusListener);
            myInnerObserver = new InnerTimeSeriesObserver(this);
            myClientData = -1;
            myPrevRequestedTickField = null;
        }

        public void FinalizeTimeSeriesInitialization()
        {
            // Detached before disposal so the discarded placeholder cannot call back into this
            // instance.
            myLegacySeries.RemoveStatusListener(myInnerStatusListener);
            myLegacySeries.Dispose();

            // Parses the configuration on first use; later instances reuse the shared map.
            ProcessConfiguration();

            // Without a mapping for this exchange the series is backed by another empty series,
            // and myFlexToStandardFields stays empty.
            if (ourFlexToStandardFieldsMap == null || !ourFlexToStandardFieldsMap.ContainsKey(myExchange.Name))
            {
                myLegacySeries =
                    new MyEmptyTimeSeries(2, new SimpleChartProperties(myAggregation, myIntraday, myShowAllSessions,
                            myIsGapless, myTickFilterType, myTimeSeriesReferenceField.InternalName), RequestedStartTime, RequestedEndTime, RequestedNBars);
            }
            else
            {
                // The underlying series uses the same aggregation, session options, time template,
                // range and tick filter as this flex series, but for a prefixed symbol.
                string fundataSymbol = "HYBRID_FLEX@FUNDATA@" + mySymbol;
                myFlexToStandardFields = ourFlexToStandardFieldsMap[myExchange.Name];
                myLegacySeries = mySession.GetTimeSeriesFor(new TimeSeriesParameters(new RawSymbolName(fundataSymbol), myAggregation, myIntraday,
                    myIsCumulativeVOI, myShowAllSessions, myIsGapless, false, myTickFilterType, myShowAllInfo, myTimeTemplate, RequestedStartTime,
                    RequestedEndTime, RequestedNBars, "@@@NO_FLEX@@@", null, TickConditionFilter));

                // Applied only when the session returns an McTimeSeries.
                if (myLegacySeries is McTimeSeries)
                {
                    ((McTimeSeries)myLegacySeries).SetSettleAsHighLow(false);
                }
            }
            // Attached only after the replacement, so events come from the series that is read.
            myLegacySeries.AddStatusListener(myInnerStatusListener);
            myLegacySeries.AddObserver(myInnerObserver);

            // Tick aggregation goes through the base SendTickRequest path. Other aggregations take
            // a client id at once and post a timeline notification to the message queue instead of
            // calling it synchronously.
            if (myAggregation == Aggregation.TICK)
            {
                SendTickRequest();
            }
            else
            {
                var flexTSFieldAskedFor = myRequestInfo.Field;
                // Holding this id makes later SendDataRequest calls return early until
                // OnTimeLineChangedInner resets it.
                myClientData = McSession.GetAndIncrementClientData();
                myRequestInfo.ApplyClientData(myClientData, flexTSFieldAskedFor);
                MessageQueuePoster.Post(new Action(NotifyTimeSeriesObserversOnTimeLineChange));
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            // Only when the base disposal has brought the reference count to zero is the
            // underlying series released; until then it stays attached.
            if (myRefCounter == 0 && myLegacySeries != null)
            {
                myLegacySeries.RemoveStatusListener(myInnerStatusListener);
                myLegacySeries.RemoveObserver(myInnerObserver);
                myLegacySeries.Dispose();
                myLegacySeries = null;
            }
        }

        protected override void SendDataRequest(RequestInformation requestInfo, TimeSeriesField tickField, bool forwardRequest)
        {
            // Only one request is outstanding at a time.
            if (myClientData > 0)
            {
                return;
            }
            // Underlying series not ready: remember the field and return without taking a client
            // id.
            if (myLegacySeries.Status != 0)
            {
                myPrevRequestedTickField = tickField ?? requestInfo.Field;
                return;
            }
            try
            {
                if (tickField == null)
                {
                    tickField = requestInfo.Field;
                }

                myClientData = McSession.GetAndIncrementClientData();
                requestInfo.ApplyClientData(myClientData, tickField);

                // Reads the time of the first underlying bar.
                TimeSeriesIterator head = myLegacySeries.Head;
                head.Increment();
                DateTime time = head.GetTime();
                // DateTime.MinValue is kept as is because subtracting a day from it would leave
                // the DateTime range and throw.
                if (time != DateTime.MinValue)
                {
                    time = time.AddDays(-1);
                }

                // Asks the underlying series for the iterator at or before one day earlier than
                // its first bar; for a first bar at 10:00 the requested time is 10:00 on the
                // previous day.
                myLegacySeries.GetSmallerOrEqualIterator(time);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Resetting the map forces a reparse on the next finalization; instances already finalized
        /// keep the map they were given.
        /// </summary>
        public static void SetConfiguration(string config)
        {
            ourFlexToStandardFieldsMap = null;
            sConfiguration = config;
        }

        private static void ProcessConfiguration()
        {
            // Parsed at most once per SetConfiguration call.
            if (ourFlexToStandardFieldsMap != null)
            {
                return;
            }

            if (String.IsNullOrWhiteSpace(sConfiguration))
            {
                return;
            }
            try
            {
                // The map is assigned before parsing, so a failure leaves it non-null with only
                // the exchanges processed so far, and no retry happens until SetConfiguration is
                // called again.
                ourFlexToStandardFieldsMap = new Dictionary<string, Dictionary<TimeSeriesField, TimeSeriesField>>();
                Dictionary<string, object> d = JSON.Instance.Parse(sConfiguration) as Dictionary<string, object>;
                foreach (string exchangeName in d.Keys)
                {
                    var conf = d[exchangeName] as Dictionary<string, object>;
                    // Each exchange key holds an object whose "flexToStandardFldMap" array
                    // alternates flex and standard internal names; for example ["A","B","C","D"]
                    // maps A to B and C to D.
                    var flexToStandardFldMap = conf["flexToStandardFldMap"] as System.Collections.ArrayList;

                    // An odd-length array skips the whole exchange, which is then not in the map
                    // and so gets the empty placeholder series.
                    if (flexToStandardFldMap.Count % 2 != 0)
                    {
                        logger.warn("McFunDataHybridFlexTimeSeries.processConfiguration() -> Warning: skipping " + exchangeName + " because flex to standard fields array is not even!");
                        continue;
                    }

                    var fieldMap = new Dictionary<TimeSeriesField, TimeSeriesField>();
                    for (int i = 0; i < flexToStandardFldMap.Count; i += 2)
                    {
                        string flexFldInternalName = flexToStandardFldMap[i] as string;
                        string standardFldInternalName = flexToStandardFldMap[i + 1] as string;

                        var flexField = StandardFields.GetFieldByInternalName(flexFldInternalName);
                        var standardField = StandardFields.GetFieldByInternalName(standardFldInternalName);
                        // An unknown name drops only that pair; the rest of the exchange is still
                        // mapped.
                        if (flexField == null || standardField == null)
                        {
                            logger.warn("McFunDataHybridFlexTimeSeries.processConfiguration() -> Warning: fields not found, flex: " + flexFldInternalName + ", standard: " + standardFldInternalName);
                            continue;
                        }

                        // A repeated flex name keeps the pair that comes last.
                        fieldMap[flexField] = standardField;
                    }
                    ourFlexToStandardFieldsMap[exchangeName] = fieldMap;
                }
            }
            catch (Exception e)
            {
                // Any parse or cast failure, such as a missing key, is only logged.
                logger.info("McFunDataHybridFlexTimeSeries.processConfiguration() -> Error: " + e.Message);
            }
        }

        private void OnTimeLineChangedInner(TimeSeries source, DateTime before, DateTime after)
        {
            // Events from a series that is no longer myLegacySeries are ignored.
            if (myLegacySeries != source)
            {
                return;
            }

            // Bars already present in this series begin at this time, so only older underlying
            // bars are collected.
            DateTime firstTime = ExtractFirstTime();
            (GenericBarData[] flexData, HashSet<TimeSeriesField> missingFlexFields) = CollectBarsTillDate(firstTime);

            // Fields that received no defined value in any collected bar are marked complete; a
            // special child field is marked through its parent.
            if (flexData.Length > 0 && missingFlexFields.Count > 0)
            {
                foreach (TimeSeriesField f in missingFlexFields)
                {
                    myRequestInfo.ApplyComplete(f.IsSpecialChildField ? ((SpecialChildTimeSeriesField)f).ParentField : f);
                }
            }

            // Nothing collected and the underlying series complete: report no data under the
            // outstanding id. If it is not complete, nothing is sent and the id stays outstanding.
            if (flexData.Length == 0 && myLegacySeries.Complete)
            {
                int cd = myClientData;
                myClientData = -1;
                OnBarsWithClientDataError(cd, McSession.BarsError_NoDataResponse, "NO DATA");
                return;
            }

            // The id is cleared before the callback so that a new request made from inside it is
            // not blocked.
            if (flexData.Length > 0)
            {
                FlexData data = new FlexData(false, flexData);
                int cd = myClientData;
                myClientData = -1;
                OnBarsSet(cd, mySymbol, true, -1, data);
            }
        }

        private void OnBarsInRangeChangedInner(TimeSeries source, DateTime rangeFirst, DateTime rangeLast)
        {
            NotifyTimeSeriesObserversOnBarsInRangeChange(rangeFirst, rangeLast);
        }

        /// <summary>
        /// Returns DateTime.MinValue for an empty series, which CollectBarsTillDate treats as no
        /// upper limit.
        /// </summary>
        private DateTime ExtractFirstTime()
        {
            TimeSeriesIterator head = Head;
            if (!head.Increment())
            {
                return DateTime.MinValue;
            }

            return head.GetTime();
        }

        private (GenericBarData[] bars, HashSet<TimeSeriesField> nonCompleteFields) CollectBarsTillDate(DateTime time)
        {
            bool useBarter = time != DateTime.MinValue;

            List<GenericBarData> bars = new List<GenericBarData>();
            var flexToStandardFields = myFlexToStandardFields;
            var realFlexFields = myTSFields;
            // Starts with every field and loses each one once a defined value is read;
            // defaultDoubleField is never reported as missing.
            var missingFlexFields = new HashSet<TimeSeriesField>(realFlexFields);
            missingFlexFields.Remove(StandardFields.defaultDoubleField);

            var legacyIterator = myLegacySeries.Head;

            while (legacyIterator.Increment())
            {
                DateTime dt = legacyIterator.GetTime();
                // With a limit of 12:00 and underlying bars at 10:00, 11:00, 12:00 and 13:00, only
                // the 10:00 and 11:00 bars are collected, because the loop stops at the first bar
                // at or after the limit.
                if (useBarter && dt >= time)
                {
                    break;
                }

                bars.Add(FillBarData(realFlexFields, legacyIterator, flexToStandardFields, dt, missingFlexFields));
            }

            return (bars.ToArray(), missingFlexFields);
        }

        /// <summary>
        /// Fields without a standard counterpart are left unset in the bar; mapped fields are read
        /// from the underlying iterator even when the value is undefined.
        /// </summary>
        private GenericBarData FillBarData(TimeSeriesField[] realFlexFields, TimeSeriesIterator legacyIterator,
            IDictionary<TimeSeriesField, TimeSeriesField> flexToStandardFields, DateTime dt, HashSet<TimeSeriesField> completedFields)
        {
            GenericBarData data = new GenericBarData();
            data.DateTime = dt;
            foreach (TimeSeriesField flexField in realFlexFields)
            {
                TimeSeriesField legacyField = flexToStandardFields.ContainsKey(flexField) ? flexToStandardFields[flexField] : null;
                if (legacyField != null)
                {
                    double value = legacyIterator.ReadDoubleField(legacyField);
                    if (completedFields.Contains(flexField))
                    {
                        // An undefined value does not count, so a field stays missing until some
                        // bar carries a real value for it.
                        if (!Price.IsUndefined(value))
                        {
                            completedFields.Remove(flexField);
                        }
                    }
                    data.SetValueFor(flexField, value);
                }
            }
            return data;
        }

        private void OnStatusChanged(StatusSource source, int oldStatus, int newStatus)
        {
            // Status from a replaced or foreign source is ignored.
            if (myLegacySeries != source)
            {
                return;
            }

            if (myPrevRequestedTickField != null)
            {
                // A pending request is replayed only on a move from a non-zero status to 0, and
                // the state update is skipped on that call.
                if (oldStatus != 0 && newStatus == 0)
                {
                    TimeSeriesField prevFld = myPrevRequestedTickField;
                    myPrevRequestedTickField = null;

                    SendDataRequest(myRequestInfo, prevFld, false);
                    return;
                }
            }
            // State is mirrored only when the underlying series is an McTimeSeries.
            if (myLegacySeries is McTimeSeries)
            {
                SetState(newStatus, myLegacySeries.StatusDescription.ToString());
            }
        }
    }
}
