/*
 * Keeps per-symbol registries of snapshot, historic, time-series and market-depth records for the
 * session. It hands out a cached record or builds a new one, and removes records again when asked.
 * Symbol keys are trimmed and upper-cased on the way in, so the Remove...FromRegistry methods must
 * be given that same normalized key. A one-second watchdog timer, which shuts itself down outside
 * CommunicationState, tracks the time of the last received packet, pings after more than five idle
 * seconds and kills the socket after a hundred. The NotifyListeners methods fan connection, quote,
 * bar and session events out to registered listeners, logging each listener's exception so the
 * remaining listeners are still called.
 */
#pragma warning disable 169

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CommonUtility;
using CU.Core;
using DalleZo.Utility;
using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.charts.timetemplate;
using com.dallezo.jmaf.dataaggregator;
using com.dallezo.jmaf.futureschain;
using com.dallezo.jmaf.mapping;
using com.dallezo.jmaf.marketdepth;
using com.dallezo.jmaf.session;
using com.dallezo.jmaf.serverstatus;
using com.dallezo.jmaf.symbolfundamentals;
using com.dallezo.jmaf.symbolinfo;
using com.dallezo.jmaf.symbollists;
using com.dallezo.jmaf.timebeacon;
using com.dallezo.jmaf.timesales;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmafkit.marketcenter.liberator;
using com.dallezo.jmafkit.util;
using com.dallezo.util;
using com.dallezo.livecharts;

// This is the session class. It provides a registry for shared
// records, and provides the API for configuring a TCP based platform
// thingy. You then create records through the session, and it keeps
// track of thos records in the correct domain.


namespace com.dallezo.jmafkit.marketcenter
{
    public partial class McSession : ChartFacetBase,
                              Session,
                              ServerStatusSession,
                              SessionFacet,
                              ActiveRecordSession,
                              SymbolPropertiesSession,
                              TimeSalesSession,
                              MarketDepthSession,
                              SymbolInfoSession,
                              ConnectionManagerSession,
                              ActiveRecordMonitorSession,
                              TimeBeaconSession,
                              SynchronizedTimerListener,
                              FuturesChainSession,
                              MappingSession,
                              SymbolListSession,
                              SymbolFundamentalsSession,
        WithAdditionalRecordFieldValuesProviderSupport,
        SymbolStatusRecordSession

    {        
        /// <summary>
        /// Picks the live or snapshot kind of record. The live path goes to the single-argument
        /// overload. The snapshot path creates a missing snapshot record on demand, with
        /// spread-symbol detection enabled.
        /// </summary>
        public virtual ActiveRecord GetActiveRecordFor(RawSymbolName symbol, bool isSnapshot)
        {
            if (!isSnapshot)
            {
                return GetActiveRecordFor(symbol);
            }
            else
            {
                return GetSnapshotRecordFor(symbol);
            }
        }
        /// <summary>
        /// Same choice as the overload above, but onlyIfAlreadyExists is passed through so a caller
        /// can look a record up without creating one. Spread detection is always on here.
        /// </summary>
        public virtual ActiveRecord GetActiveRecordFor(RawSymbolName symbol, bool isSnapshot, bool onlyIfAlreadyExists)
        {
            if (!isSnapshot)
            {
                return GetActiveRecord(symbol, onlyIfAlreadyExists, true);
            }
            else
            {
                return GetSnapshotRecord(symbol, onlyIfAlreadyExists, true);
            }
        }

        /// <summary>
        /// Snapshot lookup that always creates a missing record and always checks for spread
        /// symbols. The isSnapshot overloads further down go through it.
        /// </summary>
        private ActiveRecord GetSnapshotRecordFor(RawSymbolName symbol)
        {
            return GetSnapshotRecord(symbol, false, true);
        }

        /// <summary>
        /// Resolves a snapshot record in three stages: an existing entry in mySnapshotRecords, then
        /// one derived from a live record in myActiveRecords, and only then a brand new one.
        /// onlyIfAlreadyExists blocks just the last stage, so when a live record is present a
        /// snapshot is still built and registered. checkSpread is consulted only in that last
        /// stage. Returns null when nothing exists and creation is not allowed.
        /// </summary>
        internal virtual ActiveRecord GetSnapshotRecord(RawSymbolName symbol, bool onlyIfAlreadyExists, bool checkSpread)
        {
            // Key normalization: a symbol of " abc " becomes "ABC". The same form is the key in
            // mySnapshotRecords and myActiveRecords and is what RemoveSnapshotRecordFromRegistry
            // must receive.
            string s = symbol.ToString();
            s = s.Trim().ToUpperInvariant();
            
            // An existing snapshot wins over a live record registered under the same key.
            if (mySnapshotRecords.ContainsKey(s))
            {
                // A cached snapshot is shared, so every caller for the same key gets the same
                // instance. The value Clone returns is not used.
                ActiveRecord rec = mySnapshotRecords[s];
                rec.Clone();
                return rec;
            }
            else if(myActiveRecords.ContainsKey(s))
            {
                ActiveRecord activeRecord = myActiveRecords[s];

                ActiveRecord snapshotRecord = null;
                // The derived snapshot is chosen by record kind. Here the data-aggregator test
                // runs before the Liberator test, while the creation path below tests
                // LiberatorService.IsCloudQuantSymbol first.
                if (DataAggregatorSymbolUtils.IsDataAggregatorSymbol(s))
                {
                     if(activeRecord is McAggRecord) // Only if it already exist (we don't do live on demand for DA symbols)
                     {
                        // The snapshot is built from the live aggregate record and then passed to
                        // InitRecord with the normalized key.
                        snapshotRecord = new McAggSnapshotRecord((McAggRecord)activeRecord);
                        InitRecord(s, (McAggSnapshotRecord)snapshotRecord);
                     }
                     else
                     {
                         // The live record is not an McAggRecord, so a standalone aggregate
                         // snapshot is created from the session, key and record monitor instead.
                         snapshotRecord = new McAggSnapshotRecord(this, s, myRecordMonitor);
                     }
                }
                else if (LiberatorService.IsCloudQuantSymbol(s))
                {
                    // These snapshots come from the Liberator service.
                    // RemoveSnapshotRecordFromRegistry is passed along as a callback, so the
                    // record can be taken out of mySnapshotRecords again by key.
                    snapshotRecord = LiberatorService.Instance.GetCloudQuantRecord(s, true, RemoveSnapshotRecordFromRegistry);
                }
                else if (activeRecord is McActiveRecord)
                {
                    // Built from the registered live record and then passed to InitRecord, as in
                    // the aggregate case.
                    snapshotRecord = new McSnapshotRecord((McActiveRecord)myActiveRecords[s]);
                    InitRecord(s, (McSnapshotRecord)snapshotRecord);
                }
                else if (activeRecord is McSpreadRecord)
                {
                     // Spread snapshots are built from the live spread record with no InitRecord
                     // call.
                     snapshotRecord = new McSnapshotSpreadRecord(activeRecord as McSpreadRecord);
                }

                // Registration happens before PostInit, so the record is already findable in the
                // registry while it post-initializes.
                mySnapshotRecords[s] = snapshotRecord;

                // post initialization 
                if (snapshotRecord is WithPostInitialization)
                {
                    ((WithPostInitialization)snapshotRecord).PostInit();
                }

                return snapshotRecord;
            }
            else
            {
                // doesn't yest exist
                if (!onlyIfAlreadyExists)
                {
                    // Creation order decides the kind. A symbol that
                    // LiberatorService.IsCloudQuantSymbol accepts wins over the spread test, and a
                    // spread symbol wins over the data-aggregator test. Anything else becomes a
                    // plain McSnapshotRecord.
                    ActiveRecord snapshotRecord;
                    if (LiberatorService.IsCloudQuantSymbol(s))
                    {
                        snapshotRecord = LiberatorService.Instance.GetCloudQuantRecord(s, true, RemoveSnapshotRecordFromRegistry);
                    }
                    else if (checkSpread && SpreadSymbolParser.Instance.IsSpreadSymbol(s))
                    {
                        // Spread parsing runs only when checkSpread is true. Otherwise a
                        // spread-looking symbol falls through to the aggregator or plain branches.
                        snapshotRecord = new McSnapshotSpreadRecord(this, s);
                    }
                    else if (DataAggregatorSymbolUtils.IsDataAggregatorSymbol(s))
                    {
                        snapshotRecord = new McAggSnapshotRecord(this, s, myRecordMonitor);
                    }
                    else
                    {
                        snapshotRecord = new McSnapshotRecord(this, s, myRecordMonitor, true);
                        // Only the plain and McActiveRecord-derived snapshots go through
                        // InitRecord. Spread, session-built aggregate and Liberator records do
                        // not.
                        InitRecord(s, (McSnapshotRecord)snapshotRecord);
                    }

                    // Same register-then-PostInit order as in the derived case.
                    mySnapshotRecords[s] = snapshotRecord;

                    // post initialization 
                    if (snapshotRecord is WithPostInitialization)
                    {
                        ((WithPostInitialization)snapshotRecord).PostInit();
                    }

                    return snapshotRecord;
                }
                // Nothing registered and creation not allowed: callers get null and must check for
                // it.
                return null;
            }
        }

        /// <summary>
        /// Historic records are cached by a fingerprint built from every request parameter. Two
        /// requests share one McHistoricRecord only when symbol, date, aggregation, minutes, index
        /// and strictness all produce the same string.
        /// </summary>
        public virtual ActiveRecord GetHistoricRecordFor(RawSymbolName symbol,
                                                 Aggregation aggregation, int aggregationMinutes,
                                                 DateTime forWhen, int index, bool strict)
        {
            // The pieces are concatenated with no separators. Example: symbol " abc ", forWhen
            // left at DateTime.MinValue, aggregationMinutes 5, index 0 and strict true give "ABC"
            // + "" + the aggregation short name + "5" + "0" + "S". A real date is added through
            // DateTime.ToString, so its text follows the current culture.
            string fingerprint =
                symbol.ToString().Trim().ToUpperInvariant() +
                (forWhen == DateTime.MinValue ? "" : forWhen.ToString()) +
                Aggregation.GetShortName(aggregation) + aggregationMinutes +
                index + (strict ? "S" : "R");

            McHistoricRecord rec;
            // Entries in myHistoricRecords are cast back to McHistoricRecord when reused.
            if (myHistoricRecords.ContainsKey(fingerprint))
            {
                rec = (McHistoricRecord)myHistoricRecords[fingerprint];
                rec.Clone(); // probably not needed, but lets increase its reference count
            }
            else
            {
                // The fingerprint is handed to the new record, so the record holds the same key it
                // is registered under in myHistoricRecords. That is the key
                // RemoveHistoricRecordFromRegistry takes.
                rec = new McHistoricRecord(this, symbol, forWhen,
                                           aggregation, aggregationMinutes, index, fingerprint, strict);
                myHistoricRecords[fingerprint] = rec;
            }

            return rec;
        }

        /// <summary>
        /// Returns null for every symbol, so callers must treat the result as possibly null.
        /// </summary>
        public virtual ActiveRecord GetCountableSnapshotRecordFor(RawSymbolName symbol)
        {
            return null;
        }
        /// <summary>
        /// Lazily creates the single static McSessionStatistics shared by all sessions. Later calls
        /// return that same instance.
        /// </summary>
        public static SessionStatistics CreateSessionStatistics()
        {
            if (ourSessionStatistics == null)
            {
                ourSessionStatistics = new McSessionStatistics();
            }
            return ourSessionStatistics;
        }
        /// <summary>
        /// Reads the static field directly, so it is null until CreateSessionStatistics has run
        /// once.
        /// </summary>
        public SessionStatistics SessionStatistics
        {
            get
            {
                return ourSessionStatistics;
            }
        }
        /// <summary>
        /// The live record doubles as the format definition. The cast throws InvalidCastException
        /// if the returned record does not implement LiveFormatDef.
        /// </summary>
        public virtual LiveFormatDef GetFormatDefinitionFor(RawSymbolName symbol)
        {
            return (LiveFormatDef)GetActiveRecordFor(symbol);
        }
        public virtual ErgonomicName GetErgonomicNameFor(RawSymbolName symbol)
        {
            // The DESCRIPTION field is read before the record is returned as an ErgonomicName. The
            // isSnapshot overload below does not do this read.
            ActiveRecord r = GetActiveRecordFor(symbol);
            r.ReadField(StandardActiveFields.DESCRIPTION);
            return (ErgonomicName)r;
        }
        public virtual TimeZoneOffset GetTimeZoneOffsetFor(RawSymbolName symbol)
        {
            return (TimeZoneOffset)GetActiveRecordFor(symbol);
        }

        public virtual LiveFormatDef GetFormatDefinitionFor(RawSymbolName symbol, bool isSnapshot)
        {
            // The snapshot branch goes through GetSnapshotRecordFor, so asking for a format
            // definition can create and register a snapshot record.
            return isSnapshot ? (LiveFormatDef)GetSnapshotRecordFor(symbol) : (LiveFormatDef)GetActiveRecordFor(symbol);
        }
        public virtual ErgonomicName GetErgonomicNameFor(RawSymbolName symbol, bool isSnapshot)
        {
            ActiveRecord r = isSnapshot ? GetSnapshotRecordFor(symbol) : GetActiveRecordFor(symbol);
            return (ErgonomicName)r;
        }
        public virtual TimeZoneOffset GetTimeZoneOffsetFor(RawSymbolName symbol, bool isSnapshot)
        {
            return isSnapshot ? (TimeZoneOffset)GetSnapshotRecordFor(symbol) : (TimeZoneOffset)GetActiveRecordFor(symbol);
        }
        /// <summary>
        /// Static, so one protocol number is shared by every McSession in the process.
        /// </summary>
        public static int ProtocolNum
        {
            get
            {
                return protocolNum;
            }
            set
            {
                protocolNum = value;
            }
        }
        /// <summary>
        /// Feature gate by minimum protocol. With ProtocolNum at 13, SupportsProtocol(12) and
        /// SupportsProtocol(13) return true and SupportsProtocol(14) returns false.
        /// </summary>
        public static bool SupportsProtocol(int protocol)
        {
            return McSession.protocolNum >= protocol;
        }
        /// <summary>
        /// Returns the current counter and then increments it, under a lock on the McSession type,
        /// so concurrent callers each get a distinct value. If the counter is 7, two calls return 7
        /// and 8 and leave it at 9. Past int.MaxValue it wraps to int.MinValue in the default
        /// unchecked context.
        /// </summary>
        public static int GetAndIncrementClientData()
        {
            lock (typeof(McSession))
            {
                return ourClientData++;
            }
        }

        /// <summary>
        /// The key must be the normalized symbol. Presence is passed to Param.Check before the
        /// Remove, unlike the snapshot and historic variants below, which only log a missing key.
        /// </summary>
        internal virtual void RemoveActiveRecordFromRegistry(string symbol)
        {
            Param.Check(myActiveRecords.ContainsKey(symbol));
            myActiveRecords.Remove(symbol);
        }
        internal virtual void RemoveSnapshotRecordFromRegistry(string symbol)
        {
            // A repeated removal for the same key is logged and ignored instead of failing.
            if (!mySnapshotRecords.ContainsKey(symbol))
            {
                logger.error("Removing snapshot record not in collection: " + symbol);
                return;
                // means we are asked to unsubscribed more than once
            }
            mySnapshotRecords.Remove(symbol);
        }
        /// <summary>
        /// The key here is the fingerprint built in GetHistoricRecordFor, not a plain symbol.
        /// </summary>
        internal virtual void RemoveHistoricRecordFromRegistry(string key)
        {
            if (!myHistoricRecords.ContainsKey(key))
            {
                logger.error("Removing historic record not in collection: " + key);
                return;
                // means we are asked to unsubscribed more than once
            }
            myHistoricRecords.Remove(key);
        }
        /// <summary>
        /// Same tolerant removal for symbol status records. The debug line reports how many records
        /// remain.
        /// </summary>
        internal void RemoveSymbolStatusRecordFromRegistry(string symbol)
        {
            if (!mySymbolStatusRecords.ContainsKey(symbol))
            {
                logger.error("Removing status record no in collection");
                return;
            }
            mySymbolStatusRecords.Remove(symbol);

            logger.debug("McSymbolStatusRecord removed for " + symbol + ", number of records: " + mySymbolStatusRecords.Count);
        }

        /// <summary>
        /// Registers a McTimeSeries under its normalized symbol, in a FastVector that holds all
        /// series for that symbol. A new series is skipped rather than added when an existing entry
        /// already matches it. isCumulativeVOI takes no part in the match, and fields that do not
        /// belong to the aggregation kind are not compared.
        /// </summary>
        protected internal virtual void AddTimeSeriesToRegistry(RawSymbolName symbol,
                                                                Aggregation aggregation,
                                                                int intradayAggregation,
                                                                bool isCumulativeVOI,
                                                                bool showAllSessions,
                                                                bool gaplessIntraday,
                                                                bool settleAsClose,
                                                                int tickFilterType,
                                                                bool showAllInfos,
                                                                TemplateRangeAndSessions timeTemplate,
                                                                DateTime endTime,
                                                                McTimeSeries ts)
        {
            string s = symbol.ToString();
            s = s.Trim().ToUpperInvariant();
            // The key can be present with a null value. In that case a fresh list is started for
            // this series.
            if (myTrackedSeries.ContainsKey(s))
            {
                FastVector v = (FastVector)myTrackedSeries[s];
                if (v == null)
                {
                    // happens when the symbol is being ditched
                    // with the remote unsubscribe being sent.

                    v = new FastVector();
                    v.AddElement(ts);
                    myTrackedSeries[s] = v;
                    return;
                }
                for (int i = 0; i < v.Size; i++)
                {
                    // The duplicate check compares each stored element v.ElementAt(i) with the
                    // arguments. The fields compared differ by aggregation kind.
                    McTimeSeries existing = v.ElementAt(i) as McTimeSeries;
                    // Entries of other types give null from the as-cast and never count as
                    // duplicates. Aggregation and RequestedEndTime must match for every kind.
                    if (existing != null && existing.Aggregation == aggregation && existing.RequestedEndTime == endTime)
                    {
                        // if all match, don't add new instance to the list
                        if (aggregation == Aggregation.INTRADAY)
                        {
                            // Example: an existing 5-minute intraday series with the same session,
                            // gapless and info flags, the same end time and both templates null
                            // makes a second identical request return here without being stored.
                            // Templates match only when both are null, or when the existing one
                            // Equals the new one.
                            if (existing.IntradayMinutesAggregation == intradayAggregation
                                && existing.ShowAllSessions == showAllSessions
                                && existing.GaplessIntraday == gaplessIntraday
                                && existing.ShowAllInfos == showAllInfos
                                && ((existing.TimeTemplate == null && timeTemplate == null) ||
                                   (existing.TimeTemplate != null && existing.TimeTemplate.Equals(timeTemplate))))
                            {
                                //Note: isCumulativeVol parameter removed - handled now by MVA.MvInfo
                                return;
                            }
                        }
                        else if (aggregation == Aggregation.TICK)
                        {
                            // Tick series ignore the time template and session flags. Only filter
                            // type and showAllInfos decide.
                            if (existing.TickFilterType == tickFilterType
                                && existing.ShowAllInfos == showAllInfos)
                            {
                                //Note: isCumulativeVol parameter removed - handled now by MVA.MvInfo
                                return;
                            }
                        }
                        else if (aggregation == Aggregation.DAILY)
                        {
                            // Daily series compare settle-as-close, showAllInfos and the template.
                            if (existing.ShowSettleAsClose == settleAsClose
                                && existing.ShowAllInfos == showAllInfos
                                && ((existing.TimeTemplate == null && timeTemplate == null) ||
                                   (existing.TimeTemplate != null && existing.TimeTemplate.Equals(timeTemplate))))
                            {
                                //Note: isCumulativeVol parameter removed - handled now by MVA.MvInfo
                                return;
                            }
                        }
                        else
                        {
                            // All other aggregations compare only showAllInfos and the template.
                            if (existing.ShowAllInfos == showAllInfos
                                && ((existing.TimeTemplate == null && timeTemplate == null) ||
                                   (existing.TimeTemplate != null && existing.TimeTemplate.Equals(timeTemplate))))
                            {
                                //Note: isCumulativeVol parameter removed - handled now by MVA.MvInfo
                                return;
                            }
                        }
                    }
                }
                // No match was found, so the series joins the existing list for the symbol.
                v.AddElement(ts);
            }
            else
            {
                // First series for the symbol: a new list is created under the normalized key.
                FastVector v = new FastVector();
                v.AddElement(ts);
                myTrackedSeries[s] = v;
            }
        }

        /// <summary>
        /// Removes one specific series instance. When the list becomes empty the symbol entry is
        /// dropped, so a later add starts a new list. A null list entry is left as it is.
        /// </summary>
        internal void RemoveTimeSeriesFromRegistry(string symbol, TimeSeries timeSeries)
        {
            logger.debug("Remove TS from Registry for " + symbol);
            //NOTE: At this moment only time series of type McTimeSeries are stored in registry
            Param.Check(myTrackedSeries.ContainsKey(symbol));
            FastVector v = (FastVector)myTrackedSeries[symbol];
            if (v != null)
            {
                v.Remove(timeSeries);
                if (v.Empty)
                {
                    myTrackedSeries.Remove(symbol);
                }
            }
        }

        /// <summary>
        /// Removes the first registered series whose settings match the arguments. This mirrors the
        /// duplicate test in AddTimeSeriesToRegistry, except that RequestedEndTime is checked
        /// inside each aggregation branch. The break means at most one entry goes per call.
        /// </summary>
        internal virtual void RemoveTimeSeriesFromRegistry(string symbol,
                                                           Aggregation aggregation,
                                                           int intradayAggregation,
                                                           bool isCumulativeVOI,
                                                           bool showAllSessions,
                                                           bool gaplessIntraday,
                                                           bool settleAsClose,
                                                           int tickFilterType,
                                                           bool showAllInfos,
                                                           TemplateRangeAndSessions timeTemplate,
                                                           DateTime endTime)
        {
            Param.Check(myTrackedSeries.ContainsKey(symbol));
            FastVector v = (FastVector)myTrackedSeries[symbol];
            if (v == null)
            {
                // might happen when symbol completes and ticker
                // issues a remote unsubscribe
                return;
            }
            for (int i = 0; i < v.Size; i++)
            {
                // Every element is cast to TimeSeries, so the list can hold McTimeSeries and
                // McIntervalTimeSeries side by side.
                TimeSeries ts = (TimeSeries)v.ElementAt(i);
                if (ts is McTimeSeries)
                {
                    McTimeSeries mts = (McTimeSeries)ts;
                    if (mts.Aggregation == aggregation)
                    {
                        if (aggregation == Aggregation.INTRADAY)
                        {
                            if (mts.IntradayMinutesAggregation == intradayAggregation
                                && mts.ShowAllSessions == showAllSessions
                                && mts.GaplessIntraday == gaplessIntraday
                                && mts.ShowAllInfos == showAllInfos
                                && mts.RequestedEndTime == endTime
                                && ((mts.TimeTemplate == null && timeTemplate == null) ||
                                   (mts.TimeTemplate != null && mts.TimeTemplate.Equals(timeTemplate))))
                            {
                                //Note: isCumulativeVol parameter removed - handled now by MVA.MvInfo
                                v.Remove(i);
                                break;
                            }
                        }
                        else if (aggregation == Aggregation.TICK)
                        {
                            if (mts.TickFilterType == tickFilterType
                                && mts.ShowAllInfos == showAllInfos
                                && mts.RequestedEndTime == endTime)
                            {
                                //Note: isCumulativeVol parameter removed - handled now by MVA.MvInfo
                                v.Remove(i);
                                break;
                            }
                        }
                        else if (aggregation == Aggregation.DAILY)
                        {
                            if (mts.RequestedEndTime == endTime
                                && mts.ShowSettleAsClose == settleAsClose
                                && mts.ShowAllInfos == showAllInfos
                                && ((mts.TimeTemplate == null && timeTemplate == null) ||
                                   (mts.TimeTemplate != null && mts.TimeTemplate.Equals(timeTemplate))))
                            {
                                //Note: isCumulativeVol parameter removed - handled now by MVA.MvInfo
                                v.Remove(i);
                                break;
                            }
                        }
                        else
                        {
                            if (mts.ShowAllInfos == showAllInfos
                                && mts.RequestedEndTime == endTime
                                && ((mts.TimeTemplate == null && timeTemplate == null) ||
                                   (mts.TimeTemplate != null && mts.TimeTemplate.Equals(timeTemplate))))
                            {
                                //Note: isCumulativeVol parameter removed - handled now by MVA.MvInfo
                                v.Remove(i);
                                break;
                            }
                        }
                    }
                }
                else if (ts is McIntervalTimeSeries)
                {
                    // Interval series match on aggregation, intraday minutes, showAllSessions and
                    // template only. End time, showAllInfos and the other flags are not compared.
                    McIntervalTimeSeries mts = (McIntervalTimeSeries)ts;
                    if (ts.Aggregation == aggregation
                        && ts.IntradayMinutesAggregation == intradayAggregation
                        && mts.ShowAllSessions == showAllSessions)
                    {
                        if ((mts.TimeTemplate == null && timeTemplate == null)
                            || (mts.TimeTemplate != null && mts.TimeTemplate.Equals(timeTemplate)))
                        {
                            v.Remove(i);
                            break;
                        }
                    }
                }
            }
            // An empty list removes the symbol entry, as in the instance-based overload.
            if (v.Empty)
            {
                myTrackedSeries.Remove(symbol);
            }
        }

        /// <summary>
        /// Removes the first McMarketDepth with the given ID from the symbol's list; every element
        /// is cast to McMarketDepth. The symbol entry stays in myMarketDepths even when its list
        /// ends up empty.
        /// </summary>
        internal virtual void RemoveMarketDepthFromRegistry(string symbol, byte marketDepthID)
        {
            Param.Check(myMarketDepths.ContainsKey(symbol));
            FastVector v = (FastVector)myMarketDepths[symbol];
            for (int i = 0; i < v.Size; i++)
            {
                if (((McMarketDepth)v.ElementAt(i)).ID == marketDepthID)
                {
                    v.Remove(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Removes every entry that is this same EljMarketDepth object from marketDepthCache, under
        /// the cache lock. A null or empty symbol leaves the cache untouched.
        /// </summary>
        internal virtual void RemoveMarketDepthFromRegistry(EljMarketDepth eljMarketDepth)
        {
            lock (marketDepthCache)
            {
                string key = eljMarketDepth.Symbol;

                if (!string.IsNullOrEmpty(key))
                {
                    List<EljMarketDepth> mdList = marketDepthCache.ContainsKey(key) ? marketDepthCache[key] : null;

                    if (mdList != null)
                    {
                        // A new list is built and stored instead of editing mdList in place, so
                        // code still holding the old list sees it unchanged.
                        List<EljMarketDepth> tempList = new List<EljMarketDepth>();

                        foreach (EljMarketDepth marketDepth in mdList)
                        {
                            if (marketDepth != eljMarketDepth)
                                tempList.Add(marketDepth);
                        }

                        mdList = tempList;

                        // An empty result drops the key, so GetMarketDepthFromCache then finds no
                        // list for the symbol.
                        if (mdList.Count == 0)
                            marketDepthCache.Remove(key);
                        else
                            marketDepthCache[key] = mdList;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up a cached market depth by symbol, source ID, type ID and filter, under the same
        /// lock the removal uses. Returns null when no list exists or nothing matches.
        /// </summary>
        private EljMarketDepth GetMarketDepthFromCache(string symbol, int sourceId, int typeId, int filter)
        {
            lock (marketDepthCache)
            {
                // If the symbol's depth info says this source does not support the requested
                // filter, the filter falls back to -1 before the search. A request with filter 3
                // on such a source then matches the entry stored with FilterId -1. Without info
                // for the symbol or the source, the filter is used as given.
                EljMarketDepthInfo eljMarketDepthInfo = marketDepthInfoCache.ContainsKey(symbol) ? marketDepthInfoCache[symbol] : null;

                if (eljMarketDepthInfo != null)
                {
                    MarketDepthInfo info = eljMarketDepthInfo.MarketDepthInfo;

                    if (info != null)
                    {
                        MarketDepthSourceInfo sourceInfo = info.GetSourceInfo(sourceId);

                        if (sourceInfo != null && !sourceInfo.IsFilterSupported(filter))
                            filter = -1;
                    }
                }

                List<EljMarketDepth> mdList = marketDepthCache.ContainsKey(symbol) ? marketDepthCache[symbol] : null;

                if (mdList != null)
                {
                    foreach (EljMarketDepth marketDepth in mdList)
                    {
                        // The symbol is compared case-insensitively. Source, type and filter must
                        // be exactly equal.
                        if (symbol.Equals(marketDepth.Symbol, StringComparison.InvariantCultureIgnoreCase) && sourceId == marketDepth.ID && typeId == marketDepth.Type && filter == marketDepth.FilterId)
                            return marketDepth;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// The key must be present, as reported through Param.Check, the same as for active records
        /// and option chains.
        /// </summary>
        internal virtual void RemoveSessionInfoFromRegistry(string symbol)
        {
            Param.Check(mySessionInfos.ContainsKey(symbol));
            mySessionInfos.Remove(symbol);
        }
        internal virtual void RemoveOptionChainFromRegistry(string key)
        {
            Param.Check(myOptionChains.ContainsKey(key));
            myOptionChains.Remove(key);
        }

        // there are some issues with the server-client interaction where
        // we may stall some packages which must be sent back to the server
        // therefore, we launch a watchdog while connection is live
        // watchdog timer runs on a worker thread
        private void StartWatchdog()
        {
            // Any previous timer is stopped first, so repeated starts never leave two timers
            // firing.
            StopWatchdog();
            // The interval is in milliseconds: one tick per second, repeating because AutoReset is
            // true.
            myWatchdogTimer = new System.Timers.Timer(1000.0d);
            myWatchdogTimer.AutoReset = true;
            myWatchdogTimer.Elapsed += OnWatchdogTimerElapsed;
            myWatchdogTimer.Start();
            // will get closed by OnTerminate for CommunicationState
        }
        /// <summary>
        /// Does nothing when no timer exists, so it can be reached from StartWatchdog, the elapsed
        /// handler and the termination notifications in any order.
        /// </summary>
        private void StopWatchdog()
        {
            if (myWatchdogTimer != null)
            {
                myWatchdogTimer.Stop();
                myWatchdogTimer.Dispose();
                myWatchdogTimer = null;
            }
        }

        /// <summary>
        /// Records the UTC arrival time that the watchdog idle check measures from.
        /// </summary>
        public void PacketReceived()
        {
            myLastPacketReceivedTime = DateTime.UtcNow;
            myLastPingSentTime = DateTime.MinValue; // reset to ensure that ping request is not sent to liberator
        }

        // occurs roughly every second
        private void OnWatchdogTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The handler runs on a thread-pool thread. Stopping is posted through
            // MessageQueuePoster rather than done directly inside the timer's own Elapsed handler.
            if (!(mySessionState is CommunicationState))
            {
                // safety precaution, just in case shut down this timer
                logger.error("WatchDog active in state other than CommunicationState");
                MessageQueuePoster.Post(new Action(StopWatchdog));
                return;
            }

            //Check last time CCS package from server was received
            if (myCCSProvider != null && myCCSProvider.LastReceivedTime > myLastPacketReceivedTime)
            {
                // A newer receive time from myCCSProvider also counts as traffic, so activity seen
                // there keeps the connection from looking idle.
                myLastPacketReceivedTime = myCCSProvider.LastReceivedTime;
            }

            // how many seconds since last packet was received
            double secondsSinceLastPacketRecd = (DateTime.UtcNow - myLastPacketReceivedTime).TotalSeconds;
            // Before any packet arrives the time is DateTime.MinValue. The kill branch is then
            // skipped, and the huge idle time leads into the ping branch instead. After a real
            // packet, more than 100 idle seconds posts KillSocket, and it is posted again on each
            // tick while the state stays the same.
            if (myLastPacketReceivedTime != DateTime.MinValue
                && secondsSinceLastPacketRecd > 100.0d)
            {
                if (mySessionState is CommunicationState)
                {
                    MessageQueuePoster.Post(new Action((mySessionState as CommunicationState).KillSocket));
                }
            }
            else if (secondsSinceLastPacketRecd > 5.0d)
            {
                // see if we have not issued a ping recently
                double secondsSinceLastPingSent = myLastPingSentTime == DateTime.MinValue ?
                    10.0d : (DateTime.UtcNow - myLastPingSentTime).TotalSeconds;
                // A never-sent ping counts as 10 seconds ago and passes at once. With one-second
                // ticks, after 6 idle seconds a ping goes out. On the next ticks the last ping is
                // 1 to 5 seconds old and nothing is sent; the next ping follows about 6 seconds
                // later. This repeats until a packet arrives and PacketReceived clears the ping
                // time.
                if (secondsSinceLastPingSent > 5.0d)
                {
                    logger.debug(string.Format("Connection was idle for {0} seconds", secondsSinceLastPacketRecd));
                    logger.debug("Sent ping (beacon time) request");
                    myLastPingSentTime = DateTime.UtcNow;
                    if (mySessionState is CommunicationState)
                    {
                        // request beacon time, no need to do anything with result, though
                        (mySessionState as CommunicationState).SendPacket(new byte[] { (byte)'B', 0, 0, 0, 0, 0, 0, 0, 0 });
                    }
                }
            }
        }

        // control api
        protected internal virtual void NotifyListenersConnectionEstablished()
        {
            // Iterates over a copy of the listener list, so a listener that adds or removes
            // listeners in its callback does not disturb the loop. An exception from one listener
            // is logged and the rest are still called.
            foreach (ServerStatusListener l in new List<ServerStatusListener>(myServerStatusListeners))
            {
                try
                {
                    l.OnServerConnectionEstablished();
                }
                catch (Exception e)
                {
                    logger.error("", e);
                }
            }
        }
        /// <summary>
        /// Same copy-and-log pattern as above, for the authorized-connection event.
        /// </summary>
        protected internal virtual void NotifyListenersAuthorizedConnectionEstablished()
        {
            foreach (ServerStatusListener l in new List<ServerStatusListener>(myServerStatusListeners))
            {
                try
                {
                    l.OnAuthorizedServerConnectionEstablished();
                }
                catch (Exception e)
                {
                    logger.error("", e);
                }
            }
        }
        /// <summary>
        /// Tells communication listeners the connection is up. TimeSalesData initialization starts
        /// only after all of them have been called.
        /// </summary>
        private void NotifyListenersConnectedAndAuthorized()
        {
            foreach (CommunicationEventsListener l in new List<CommunicationEventsListener>(myCommunicationEventsListeners))
            {
                try
                {
                    l.OnConnected();
                }
                catch (Exception e)
                {
                    logger.error("", e);
                }
            }

            // non blocking call to initialize TimeSalesData for FlexDataTimeAndSales charts
            TimeSalesData.Initialize(this);
        }
        /// <summary>
        /// Stops the watchdog before any listener runs. Server status listeners are notified first,
        /// then communication listeners get OnDisconnected.
        /// </summary>
        protected internal virtual void NotifyListenersConnectionTerminated()
        {
            StopWatchdog();

            foreach (ServerStatusListener l in new List<ServerStatusListener>(myServerStatusListeners))
            {
                try
                {
                    l.OnServerConnectionTerminated();
                }
                catch (Exception e)
                {
                    logger.error("", e);
                }
            }
            foreach (CommunicationEventsListener l in new List<CommunicationEventsListener>(myCommunicationEventsListeners))
            {
                try
                {
                    l.OnDisconnected();
                }
                catch (Exception e)
                {
                    logger.error("", e);
                }
            }
        }
        /// <summary>
        /// Stops the watchdog and passes reason to server status listeners only. Communication
        /// listeners get no OnDisconnected call from this method.
        /// </summary>
        protected internal virtual void NotifyListenersConnectionPermanentlyTerminated(string reason)
        {
            StopWatchdog();

            foreach (ServerStatusListener l in new List<ServerStatusListener>(myServerStatusListeners))
            {
                try
                {
                    l.OnServerConnectionPermanentlyTerminated(reason);
                }
                catch (Exception e)
                {
                    logger.error("", e);
                }
            }
        }
        /// <summary>
        /// Server status listeners only, iterated over a copy like the other connection
        /// notifications.
        /// </summary>
        protected internal virtual void NotifyListenersSessionExpired()
        {
            foreach (ServerStatusListener l in new List<ServerStatusListener>(myServerStatusListeners))
            {
                try
                {
                    l.OnSessionExpired();
                }
                catch(Exception e)
                {
                    logger.error("", e);
                }
            }
        }

        // data api
        private void NotifyListenersSnapshotArrived(SnapshotData data)
        {
            // save symbol to tuple for convenience
            data.Values[StandardActiveFields.SYMBOL] = data.Symbol;

            // Listeners are looked up by the exact data.Symbol key, so the symbol must match the
            // form listeners were registered under. The SYMBOL field is written even when no
            // listener exists.
            List<RecordEventsAdapter> listeners = myRecordListeners.ContainsKey(data.Symbol) ? myRecordListeners[data.Symbol] : null;
            if (listeners == null) { return; }

            // Unlike the connection notifications, this loop walks the live list by index and
            // rereads Count on each pass.
            for (int i = 0; i < listeners.Count; i++)
            {
                RecordEventsAdapter l = listeners[i];

                // try to get back as quickly as possible in case the event processing raises exceptions
                // Note: To preserve intuitive handling of all (i.e. snapshot, deltas, static) events
                //       allow UnsolictedQuotes types of snapshots to be handled by the corresponding
                //       record which may have regular subscriptions as well
                try
                {
                    l.OnQuotesSnapshot(data);
                }
                catch (Exception e)
                {
                    logger.error("Snapshot", e);
                }
            }
        }
        /// <summary>
        /// Delta counterpart of the snapshot dispatch: the same symbol tagging and keyed lookup,
        /// calling OnQuotesSnapshotDelta instead.
        /// </summary>
        private void NotifyListenersSnapshotDeltasArrived(SnapshotData data)
        {
            // save symbol to tuple for convenience
            data.Values[StandardActiveFields.SYMBOL] = data.Symbol;

            List<RecordEventsAdapter> listeners = myRecordListeners.ContainsKey(data.Symbol) ? myRecordListeners[data.Symbol] : null;
            if (listeners == null) { return; }

            for (int i = 0; i < listeners.Count; i++)
            {
                RecordEventsAdapter l = listeners[i];

                // try to get back as quickly as possible in case the event processing raises exceptions
                // Note: To preserve intuitive handling of all (i.e. snapshot, deltas, static) events
                //       allow UnsolictedQuotes types of snapshots to be handled by the corresponding
                //       record which may have regular subscriptions as well
                try
                {
                    l.OnQuotesSnapshotDelta(data);
                }
                catch (Exception e)
                {
                    logger.error("SD exception for symbol " + data.Symbol, e);
                }
            }
        }
        /// <summary>
        /// Symbol status goes to every communication listener, not to per-symbol record listeners.
        /// </summary>
        private void NotifyListenersSymbolStatusArrived(SymbolStatusData data)
        {
            for (int i = 0; i < myCommunicationEventsListeners.Count; i++)
            {
                CommunicationEventsListener l = myCommunicationEventsListeners[i];

                // try to get back as quickly as possible in case the event processing raises exceptions
                try
                {
                    l.OnSymbolStatus(data);
                }
                catch (Exception e)
                {
                    logger.error("SD exception for symbol " + data.Symbol, e);
                }
            }
        }
        /// <summary>
        /// Reports an entitlement or subscription error only to the record listeners of that
        /// symbol. With no listeners it returns before any heartbeat update.
        /// </summary>
        private void NotifyListenersNotEntitledOrSubscribeFail(string symbol, string errorMessage)
        {
            List<RecordEventsAdapter> listeners = myRecordListeners.ContainsKey(symbol) ? myRecordListeners[symbol] : null;
            if (listeners == null) { return; }

            // get back as quickly as possible and not go through the regular loop
            for (int i = 0; i < listeners.Count; i++)
            {
                // hack to enable heartbeat to pop up even though we did not read any values
                HeartbeatManager.UpdateTimerIfNeeded();

                RecordEventsAdapter l = listeners[i];

                try
                {
                    l.OnQuotesError(symbol, errorMessage);
                }
                catch (Exception e)
                {
                    logger.error("", e);
                }
            }
        }

        // history api
        private void NotifyListenersTimeAndSales(int clientData, string symbol, BarData[] bars, bool hasMoreData)
        {
            // Forwards each time-and-sales batch with its clientData tag to every communication
            // listener. hasMoreData passes through unchanged.
            for (int i = 0; i < myCommunicationEventsListeners.Count; i++)
            {
                CommunicationEventsListener l = myCommunicationEventsListeners[i];

                // try to get back as quickly as possible in case the event processing raises exceptions
                try
                {
                    l.OnTimeAndSales(clientData, symbol, bars, hasMoreData);
                }
                catch (Exception e)
                {
                    logger.error("", e);
                }
            }
        }
        /// <summary>
        /// FlexData version of the time-and-sales dispatch, with the same per-listener exception
        /// logging.
        /// </summary>
        private void NotifyListenersOnFlexTimeAndSales(int clientData, string symbol, 
                    com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexData data, 
                    bool hasMoreData)
        {
            for (int i = 0; i < myCommunicationEventsListeners.Count; i++)
            {
                CommunicationEventsListener l = myCommunicationEventsListeners[i];

                // try to get back as quickly as possible in case the event processing raises exceptions
                try
                {
                    l.OnFlexTimeAndSales(clientData, symbol, data, hasMoreData);
                }
                catch (Exception e)
                {
                    logger.error("", e);
                }
            }
        }
        /// <summary>
        /// The three OnBarsSet overloads differ only in what they pass. This one passes periodicity
        /// with plain bars.
        /// </summary>
        private void NotifyListenersBarsSet(int clientData, string symbol,
                                            short periodicity, int adjustment, BarData[] bars)
        {
            for (int i = 0; i < myCommunicationEventsListeners.Count; i++)
            {
                CommunicationEventsListener l = myCommunicationEventsListeners[i];

                // try to get back as quickly as possible in case the event processing raises exceptions
                try
                {
                    l.OnBarsSet(clientData, symbol, periodicity, adjustment, bars);
                }
                catch (Exception e)
                {
                    logger.error("", e);
                }
            }
        }
        /// <summary>
        /// This one passes a completeness flag with FlexData and no periodicity.
        /// </summary>
        private void NotifyListenersBarsSet(int clientData, string symbol,
                                            bool isComplete, int adjustment, com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexData data)
        {
            for (int i = 0; i < myCommunicationEventsListeners.Count; i++)
            {
                CommunicationEventsListener l = myCommunicationEventsListeners[i];

                // try to get back as quickly as possible in case the event processing raises exceptions
                try
                {
                    l.OnBarsSet(clientData, symbol, isComplete, adjustment, data);
                }
                catch (Exception e)
                {
                    logger.error("", e);
                }
            }
        }
        /// <summary>
        /// This one passes both periodicity and completeness, with plain bars.
        /// </summary>
        private void NotifyListenersBarsSet(int clientData, string symbol, short periodicity,
                                            bool isComplete, int adjustment, BarData[] bars)
        {
            for (int i = 0; i < myCommunicationEventsListeners.Count; i++)
            {
                CommunicationEventsListener l = myCommunicationEventsListeners[i];

                // try to get back as quickly as possible in case the event processing raises exceptions
                try
                {
                    l.OnBarsSet(clientData, symbol, periodicity, isComplete, adjustment, bars);
                }
                catch (Exception e)
                {
                    logger.error("", e);
                }
            }
        }
        /// <summary>
        /// Bar errors identified by symbol and periodicity, as opposed to the clientData-based
        /// variant below.
        /// </summary>
        private void NotifyListenersBarsError(string symbol, short periodicity, string errorMessage)
        {
            for (int i = 0; i < myCommunicationEventsListeners.Count; i++)
            {
                CommunicationEventsListener l = myCommunicationEventsListeners[i];

                // try to get back as quickly as possible in case the event processing raises exceptions
                try
                {
                    l.OnBarsError(symbol, periodicity, errorMessage);
                }
                catch (Exception e)
                {
                    logger.error("", e);
                }
            }
        }
        // HACK: there is no better way in jmaf version 1.89
        //       still support universal error via errored symbol 'null' with empty bar set
        //       for backwards compatibility issues (e.g. various liberator errors)
        // NEW: also identify the corresponding TimeSeries via a clientData tag
        private void NotifyListenersBarsWithClientDataError(int clientData, int errorCode, string errorMessage)
        {
            // errorCode and errorMessage pass through unchanged, along with the clientData tag of
            // the failed request.
            for (int i = 0; i < myCommunicationEventsListeners.Count; i++)
            {
                CommunicationEventsListener l = myCommunicationEventsListeners[i];

                // try to get back as quickly as possible in case the event processing raises exceptions
                try
                {
                    l.OnBarsWithClientDataError(clientData, errorCode, errorMessage);
                }
                catch (Exception e)
                {
                    logger.error("", e);
                }
            }
        }

        // symbol state
        // ADDED(13) trading sessions for symbol query
        private void NotifyListenersTradingSessions(int clientData, string symbol,
                                                    SessionInfo[] sessionInfos, DateTime[] holidays,
                                                    DSTRule dstRule,
                                                    Split[] splits)
        {
            // Forwards the trading sessions, holidays, DST rule and splits as one OnSymbolInfo
            // call per communication listener, tagged with the request's clientData.
            for (int i = 0; i < myCommunicationEventsListeners.Count; i++)
            {
                CommunicationEventsListener l = myCommunicationEventsListeners[i];

                // try to get back as quickly as possible in case the event processing raises exceptions
                try
                {
                    l.OnSymbolInfo(clientData, symbol, sessionInfos, holidays, dstRule, splits);
                }
                catch (Exception e)
                {
                    logger.error("", e);
                }
            }
        }
    }
}
