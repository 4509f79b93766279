/*
 * Turns change notifications from a live quote record into bar or tick updates for this chart
 * series. OnFieldsChanged first handles rollover and the first snapshot, and caches the exchange
 * offset, session data and volume baselines. It then sorts the changed fields into flags and, by
 * aggregation (intraday periodicity, tick, or daily and larger), decides whether and how to build
 * a fresh BarData. That bar goes through PreprocessBar and then ProcessTick, ProcessIntradayBar or
 * ProcessDWMBar, after which observers are told which range or timeline changed.
 * IntradayVolumeCalculationUsingTick writes its result into myVolumeUsingTickCalculation, which
 * the intraday path reads right after the call.
 */
#region

using System;
using System.Collections.Generic;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.charts.timetemplate;
using com.dallezo.jmaf.charts.util;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using com.dallezo.livecharts.chart;
using RenviRio;
using DalleZo.Utility;
using com.dallezo.jmaf;
using com.dallezo.jmaf.symbolinfo;
using LanriLia.CommonUtils;
using System.Linq;

#endregion

namespace com.dallezo.jmafkit.marketcenter
{
    public partial class McTimeSeries : RecordEventsAdapter, HistoryTimeSeries, StatusSource, Schedule, ActiveRecordListener, TickTraverserDataSupplier, SymbolInfoListener,
        ChartGlobalProperties.Observer, CloneTestable, SeriesSymbolType
    {
        /// <summary>
        /// Entry point for every record change: gates on rollover, snapshot and refresh state,
        /// derives a volume and a price for this update, builds at most one fresh bar per call, and
        /// returns early at many points where the update must not alter bars.
        /// </summary>
        public virtual void OnFieldsChanged(ActiveRecord record, ActiveField[] aChangedFields) {
            // The changed fields go into a hash set so the many membership tests below are
            // constant time; duplicate fields in the array collapse to one entry.
            HashSet<ActiveField> setForContains = new HashSet<ActiveField>(aChangedFields);
            // A rollover stops all other processing of this update; OnConnected is posted to the
            // message queue rather than called here, so it runs later from that queue.
            if (aChangedFields.Contains(StandardActiveFields.RESERVED_ROLLOVER))
            {
                if (logger.DebugEnabled) {
                    logger.debug("preRealTimeUpdate() -> ROLLOVER EVENT -> symbol: " + mySymbol + ", agg: " + ((myAggregation != null) ? myAggregation.ToString() : "") + ((myAggregation != null) ? myAggregation.ToString() : ""));
                }
                MessageQueuePoster.Post((Action)OnConnected);
                return;
            }           
            // Flags that describe what this single update carries; they are local, so nothing
            // about field changes survives between calls.
            bool gotLast = false;
            bool gotForm = false;
            bool gotTrade = false;
            bool gotBid = false;
            bool gotAsk = false;
            bool isBid = false;
            bool isAsk = false;
            bool gotVolume = false;
            bool gotTime = false;
            bool gotNewEOD = false;
            bool gotPrevSettle = false;
            bool needVolumeFlag = false;
            bool bar_status_changed = false;
            // int.MinValue marks open interest as not read yet; it is only filled in the
            // daily-and-larger branch.
            int openInt = int.MinValue;



            // Until the snapshot (the update carrying RESERVED) has arrived, incremental updates
            // are dropped, because the baselines read below would come from an incomplete record.
            if (!mySnapshotArrived && !setForContains.Contains(StandardActiveFields.RESERVED)) {
                return;
            }
            if (setForContains.Contains(StandardActiveFields.RESERVED)) {
                logger.debug("Received quote snapshot for " + mySymbol);
            }
            // int.MaxValue is the sentinel for an offset not yet read, so the offset is read once;
            // sessions are processed here only if symbol info came first and the time template
            // needs explicit sessions, since they depend on this offset.
            if (myUTCExchangeOffset == int.MaxValue) {
                myUTCExchangeOffset = record.ReadIntField(StandardActiveFields.EXCHANGE_GMT_OFFSET);
                if (mySymbolInfoArrived && !myTimeTemplateProcessed && myTimeTemplate != null && !myTimeTemplate.SessionsAutomaticOrNotUsed)
                {
                    processSessions();
                }
            }
            // Runs only for the first snapshot, because mySnapshotArrived is set right after: it
            // decides bar timing by last trade time for the listed exchanges, sets the volume and
            // open interest shift flags, and sends the subscribe query once.
            if (!mySnapshotArrived) {
                if (ourLTTExchanges.Count > 0) {
                    string exchange = (string)record.ReadField(StandardActiveFields.EXCHANGE);
                    myUseLTTForBarUpdates = ourLTTExchanges.Contains(exchange);
                }
                UpdateVolumeOpenInterestShiftFlags(record);
				sendSubscribeQuery();
			}
            mySnapshotArrived = true;
            if (myAggregation == Aggregation.TICK)
            {
                // Ticks are updated through market update.  This occurs more quickly
                return;
            }
            // DateTime.MinValue means the update carried no trading date.
            DateTime currentTradingDay = DateTime.MinValue;
            if (setForContains.Contains(StandardActiveFields.CURRENT_TRADING_DATE)) {
                currentTradingDay = (DateTime)record.ReadField(StandardActiveFields.CURRENT_TRADING_DATE);
            }
            // The Unix epoch date is treated as no date; with MinValue the later check
            // alignedLastTradeTime < currentTradingDay.Date can never be true, so no epoch value
            // marks trading closed.
            if (currentTradingDay.Year == 1970
                       && currentTradingDay.Month == 1
                       && currentTradingDay.Day == 1) {
                currentTradingDay = DateTime.MinValue;
            }
            // The overnight sessions get the exchange offset only while they are not yet valid and
            // the update is not a RESERVED_AP one.
            if (!myOvernightSessions.AreSessionsValid() && !setForContains.Contains(StandardActiveFields.RESERVED_AP)) {
                myOvernightSessions.ExchangeOffset = myUTCExchangeOffset;
            }
            if (setForContains.Contains(StandardActiveFields.CURRENT_TRADING_DATE)) {
                myOvernightSessions.CurrentTradingDay = currentTradingDay;
            }
            // Volume baselines are seeded once from the first processed record; later updates
            // compute deltas against them.
            if (myPrevVolume == int.MinValue) {
                myPrevVolume = record.ReadIntField(myVolumeField);
            }
            if (myPrevCumVolume == int.MinValue) {
                myPrevCumVolume = record.ReadIntField(StandardActiveFields.CumulativeVolume);
            }
            // STATUS6 bit 8 becomes specialTradeStatus and bit 1 tradeFlag; with
            // ourFixForLastBarUpdate set, bit 2 also sets gotForm.
            int tradeStatus = record.ReadIntField(StandardActiveFields.STATUS6);
            bool specialTradeStatus = (tradeStatus & 8) != 0;
            bool tradeFlag = (tradeStatus & 1) != 0;

            // In this mode trade detection comes from the status bits rather than from which
            // fields changed; if no bit shows a trade, STATUS1 with bit 2 set and bit 1 clear is
            // taken as one.
            if (ourFixForLastBarUpdate)
            {
                gotForm = (tradeStatus & 2) != 0;

                gotTrade = specialTradeStatus | gotForm | tradeFlag;

                if (!gotTrade)
                {
                    int tradeStatus1 = record.ReadIntField(StandardActiveFields.STATUS1);
                    gotTrade = ((tradeStatus1 & 2) != 0 && ((tradeStatus1 & 1) == 0));
                }
            }


            // Unboxing a null or non-int CATEGORY value throws, so any failure leaves the category
            // at 0.
            try {
                myCategory = (int)record.ReadField(StandardActiveFields.CATEGORY);
            } catch (Exception) {
                myCategory = 0;
            }

            // RESERVED_AP updates stop here, after offsets, baselines and category have been
            // refreshed.
            if (setForContains.Contains(StandardActiveFields.RESERVED_AP))
            {
                return;
            }

            if (setForContains.Contains(myLastField))
                gotLast = true;

            // Without the fix flag, trade and form detection come from the changed-field list
            // instead of the status bits.
            if (!ourFixForLastBarUpdate)
            {
                if (setForContains.Contains(StandardActiveFields.TRADE_SIZE))
                    gotTrade = true;

                if (setForContains.Contains(StandardActiveFields.FORMT))
                    gotForm = true;
            }
            if (setForContains.Contains(myVolumeField))
                needVolumeFlag = true;
            // gotVolume is only set when the series uses VOLUME and cumulative volume changed;
            // other volume fields go through needVolumeFlag.
            if (myVolumeField == StandardActiveFields.VOLUME && setForContains.Contains(StandardActiveFields.CumulativeVolume))
                gotVolume = true;
            if (setForContains.Contains(StandardActiveFields.LastTradeTime))
                gotTime = true;
            // A change to the bid price, bid size or bid exchange each counts as a bid update; the
            // ask test below works the same way.
            if ((setForContains.Contains(StandardActiveFields.BID) | setForContains.Contains(StandardActiveFields.BID_VOLUME)
                | setForContains.Contains(StandardActiveFields.BID_EXCHANGE)))
            {
                gotBid = true;
            }
            if (setForContains.Contains(StandardActiveFields.ASK) | setForContains.Contains(StandardActiveFields.ASK_VOLUME)
                | setForContains.Contains(StandardActiveFields.ASK_EXCHANGE))
            {
                gotAsk = true;
            }

            // A new recent settlement value or date marks new end-of-day data, which can trigger a
            // daily-and-larger bar update.
            if (setForContains.Contains(recentSettlement) || setForContains.Contains(recentSettlementDate))
            {
                gotNewEOD = true;
            }
            // Open, high and low are cached only when their field changed; the cache persists
            // across calls and NaN is treated later as unknown.
            if (setForContains.Contains(myOpenField)) {
                myOpen = record.ReadDoubleField(myOpenField);
            }
            if (setForContains.Contains(myHighField)) {
                myHigh = record.ReadDoubleField(myHighField);
            }
            if (setForContains.Contains(myLowField)) {
                myLow = record.ReadDoubleField(myLowField);
            }
            if (setForContains.Contains(StandardActiveFields.PREV_SETTLE)) {
                myPrevSettle = record.ReadDoubleField(StandardActiveFields.PREV_SETTLE);
            }
            // RESERVED is present only in the snapshot, so gotPrevSettle effectively means this
            // update is the snapshot.
            if (setForContains.Contains(StandardActiveFields.RESERVED)) {
                gotPrevSettle = true;
            }
             
            // Special trades (tradeFlag without a form price) are dropped for non-tick series
            // unless included, except on intraday series using tick volume calculation, where they
            // still reach the volume count.
            if (tradeFlag && !gotForm && myAggregation != Aggregation.TICK && !myIncludeSpecialTrades)
            {
                if (!myUseTickVolumeCalculation || (myUseTickVolumeCalculation && myAggregation != Aggregation.INTRADAY))
                {
                    return;
                }
            }

            // Trading is first taken as closed when STATUS1 bit 4 and MSTATUS bit 32768 are both
            // clear; if it looks open and the offset is known, the last price and trade time can
            // still mark it closed.
            myIsTradingClosed = ((record.ReadIntField(StandardActiveFields.STATUS1) & 4) == 0) && ((record.ReadIntField(StandardActiveFields.MSTATUS) & 32768) == 0);
            if (myUTCExchangeOffset != int.MaxValue && !myIsTradingClosed) {
                // FORMT is preferred over LAST whenever a form price is flagged.
                double trade = gotForm ? record.ReadDoubleField(StandardActiveFields.FORMT) : Price.undefined;                
                double last = Price.IsUndefined(trade) ? record.ReadDoubleField(StandardActiveFields.LAST) : trade;
                
                if (Double.IsNaN(last)) {
                    myIsTradingClosed = true;
                } else {
                    DateTime lastTradeTime = (DateTime)record.ReadField(StandardActiveFields.LastTradeTime);
                    // A missing last trade time stays MinValue, which compares below any aligned
                    // current time and so marks trading closed.
                    DateTime alignedLastTradeTime = lastTradeTime == DateTime.MinValue ? DateTime.MinValue : GetAlignedDateTimeForDWM(lastTradeTime);
                    // For daily bars, a last trade aligned to yesterday falls before today's
                    // aligned date, so the series is marked closed.
                    if (alignedLastTradeTime < GetAlignedDateTimeForDWM(DateTime.UtcNow)) {
                        myIsTradingClosed = true;
                    }
                    if (alignedLastTradeTime < currentTradingDay.Date) {
                        myIsTradingClosed = true;
                    }
                }
            }

            // Snapshot handling: it only goes on to build a bar when the daily set is being
            // rebuilt and the snapshot belongs to a new bar; otherwise it just reports status OK.
            if (gotPrevSettle) {
                if (myAggregation == Aggregation.TICK) {
                    return;
                }
                // Works out the local bar date of the snapshot: last trade time plus the exchange
                // offset in minutes, moved a full day ahead inside an overnight session, or by the
                // distance to the first daily bar otherwise; e.g. 22:00 UTC with offset -300 gives
                // 17:00, which becomes the next day if overnight.
                if (reinitializeDailyBarSet && myLastBarTime != DateTime.MinValue) {
                    DateTime lastTradeTime = (DateTime)record.ReadField(StandardActiveFields.LastTradeTime);
                    DateTime candidateTime = (lastTradeTime == DateTime.MinValue) ? DateTime.MinValue : lastTradeTime + TimeSpan.FromMinutes(myUTCExchangeOffset);
                    if (myOvernightSessions.ContainsTime(lastTradeTime, candidateTime)) {
                        candidateTime += TimeSpan.FromDays(1);
                    } else {
                        candidateTime += TimeSpan.FromMilliseconds(myOvernightSessions.DistanceFromFirstDailyBar(lastTradeTime));
                    }
                    candidateTime = GetCleanedDateTimeForDWM(candidateTime);
                    string candidateBarString = candidateTime.ToInvariantShortDateString();
                    logger.debug("Local SnapShot Time = " + candidateBarString);
                    // The update goes ahead when the snapshot date differs from the last bar's
                    // date, when a daily series is a volume shift candidate, or for any weekly or
                    // larger aggregation.
                    if ((myLastBarTime.ToInvariantShortDateString().CompareTo(candidateBarString) != 0) ||
                         (myAggregation == Aggregation.DAILY && UseVolumeShiftLogic && myIsCandidateForVolumeShift) ||
                         (myAggregation == Aggregation.WEEKLY ||
                          myAggregation == Aggregation.MONTHLY ||
                          myAggregation == Aggregation.QUARTERLY ||
                          myAggregation == Aggregation.YEARLY)) {
                        // Clearing reinitializeDailyBarSet lets later updates pass the refresh
                        // gate below, and bar_status_changed forces both bar update triggers.
                        reinitializeDailyBarSet = false;
                        bar_status_changed = true;
                    } else {
                        if (setStatusFromFirstRecordUpdate) {
                            setStatusFromFirstRecordUpdate = false;
                            setState(0, "OK");
                            notifyObserversOfTimelineChange();
                        }
                        return;
                    }
                } else {
                    // A snapshot outside a daily rebuild only moves status to OK once and notifies
                    // observers; no bar is touched.
                    if (setStatusFromFirstRecordUpdate) {
                        setStatusFromFirstRecordUpdate = false;
                        setState(0, "OK");
                        notifyObserversOfTimelineChange();
                    }
                    return;
                }
            } else if (reinitializeDailyBarSet) {
                return;  //don't process datachange during refresh of daily eod settlement set
            }

            // Hybrid flex -> not allowed
            if (myHybridFlexDataSource != null) {
                // With a hybrid flex source no bar is built here; the first update still moves
                // status to OK.
                if (setStatusFromFirstRecordUpdate) {
                    setStatusFromFirstRecordUpdate = false;
                    setState(0, "OK");
                    notifyObserversOfTimelineChange();
                }
                return;
            }

            // Exchanges in VOINoCumVolumeUpdate keep using their normal volume field instead of
            // cumulative volume, and only when volume shift logic is on.
            int category = record.ReadIntField(StandardActiveFields.CATEGORY);
            string exchange1 = (string)record.ReadField(StandardActiveFields.EXCHANGE);
            bool bDontUpdateCumVol = UseVolumeShiftLogic ? VOINoCumVolumeUpdate.Contains(exchange1) : false;
            // Bars are only built when shift logic is on or the series is initialized, and when at
            // least one trigger flag is set.
            if (UseVolumeShiftLogic || initialized) {
                if (gotVolume || gotLast || gotNewEOD || gotTrade || gotForm || gotTime || gotBid || gotAsk || bar_status_changed
                    || specialTradeStatus || tradeFlag || needVolumeFlag || myIsForex) {
                    DateTime lastDateTime = LastDateTime;
                    DateTime time = (DateTime)record.ReadField(StandardActiveFields.LAST_TIME);
                    // Volume is chosen in order: daily takes the whole cumulative or field volume,
                    // forex counts 1 per update, then a delta of the volume field, a delta of
                    // cumulative volume, 1 for a special trade, or the trade size.
                    int volumeTrade = 0;
                    if (myAggregation == Aggregation.DAILY) {
                        volumeTrade = myIsCandidateForVolumeShift && !bDontUpdateCumVol ? record.ReadIntField(StandardActiveFields.CumulativeVolume) : Math.Max(0, record.ReadIntField(myVolumeField));
                    } else if (myIsForex) {
                        volumeTrade = 1;
                    } else if (needVolumeFlag && myPrevVolume != int.MinValue) {
                        // For volume shift candidates that are not excluded, no delta is taken:
                        // volumeTrade stays 0 and the baseline is not moved.
                        if (!myIsCandidateForVolumeShift | bDontUpdateCumVol) {

                            int newLVVolume = record.ReadIntField(myVolumeField);
                            // E.g. baseline 1200 and new 1250 gives 50; a reset to 1000 gives
                            // Max(0, -200) = 0, and the baseline becomes 1000 either way.
                            volumeTrade = Math.Max(0, newLVVolume - myPrevVolume);
                            myPrevVolume = newLVVolume;
                        }
                    } else if (gotVolume && myPrevCumVolume != int.MinValue) {
                        int newCumVolume = record.ReadIntField(StandardActiveFields.CumulativeVolume);
                        volumeTrade = Math.Max(0, newCumVolume - myPrevCumVolume);
                        myPrevCumVolume = newCumVolume;
                    } else if (specialTradeStatus && !needVolumeFlag && gotLast) {
                        volumeTrade = 1;
                    } else if ((myPrevCumVolume == int.MinValue && !gotPrevSettle) && gotTrade) {
                        volumeTrade = Math.Max(0, record.ReadIntField(StandardActiveFields.TRADE_SIZE));
                    }

                    // Intraday index series count 1 only for a special trade status when volume is
                    // not ignored; every other index update counts 0.
                    if (myIsIndex && myPeriodicity > 0) {
                        volumeTrade = !myIgnoreVolume & specialTradeStatus ? 1 : 0;
                    }

                    // The price follows the same rule as before: the form price when flagged, else
                    // the series' last field.
                    double trade = gotForm ? record.ReadDoubleField(StandardActiveFields.FORMT) : Price.undefined;
                    double price = (Price.IsUndefined(trade)) ? record.ReadDoubleField(myLastField) : trade;
                    // note:    there is known to me a bug in formt sent from vendor MW (sc rfx id 4720264)
                    //          that formt is not being updated when only inside quote changes, so we have to
                    //          make use of the ticfrm fields sent with last instead
                    //          also see SoW for core for exchange ticfrm behaviors.

                    BarData freshBar = null;
                    // With the fix flag, a changed last price or a last-trade-time-only change no
                    // longer triggers a bar update; updateBar differs from updateIntradayBar by
                    // also reacting to new end-of-day data.
                    bool updateIntradayBar = ourFixForLastBarUpdate ? (gotTrade || (gotForm && tradeFlag) || tradeFlag || specialTradeStatus || bar_status_changed || myIsForex || needVolumeFlag || gotVolume) :
                        (gotLast || gotTrade || (gotForm && tradeFlag) || tradeFlag || needVolumeFlag || gotVolume || specialTradeStatus || (gotTime && !gotBid && !gotAsk) || bar_status_changed || myIsForex);
                    bool updateBar = ourFixForLastBarUpdate ? (gotTrade || gotNewEOD || specialTradeStatus || needVolumeFlag || gotVolume || (gotForm && tradeFlag) || tradeFlag || bar_status_changed || myIsForex) :
                        (gotTrade || gotLast || gotNewEOD || needVolumeFlag || gotVolume || specialTradeStatus || (gotForm && tradeFlag) || tradeFlag || (gotTime && !gotBid && !gotAsk) || bar_status_changed || myIsForex);
                    // Daily-and-larger volume shift candidates get their first update forced until
                    // the first volume has been processed.
                    updateBar |= Aggregation.IsDailyAndLarger(myAggregation) && UseVolumeShiftLogic
                            && !firstVolumeProcessed && myIsCandidateForVolumeShift;
                    // Intraday branch: one bar spanning the update time, to be merged by
                    // ProcessIntradayBar.
                    if (myPeriodicity > 0 & updateIntradayBar) {
                        bool isInMainSession = IsInMainSession(time);

                        // the next > will return only if the condition is met for when overnight sessions not shown
                        if (!ShowAllSessionsInner && !isInMainSession || Price.IsUndefined(price) || DoNotAllowHybridFlexPriceUpdateFor(setForContains)) {
                            return;
                        }

                        bool mayCleanup = !UseNewProtocol | isInMainSession;  // forced removal on last sent twice scenarios if sterling or old protocol
                        // Plain VOLUME series that are neither forex nor index take their volume
                        // from the tick-based calculation, which writes
                        // myVolumeUsingTickCalculation.
                        if (myVolumeField == StandardActiveFields.VOLUME && myUseTickVolumeCalculation && !myIsForex && !myIsIndex)
                        {
                            IntradayVolumeCalculationUsingTick(record, gotLast, gotForm, gotTrade, isBid, isAsk, gotBid, gotAsk, tradeFlag, needVolumeFlag, gotVolume);
                            if (Price.undefinedInt == myVolumeUsingTickCalculation)
                            {
                                myVolumeUsingTickCalculation = 0;
                            }
                            freshBar = CleanupBar(new BarData(time, time, price, myIgnoreVolume ? Price.undefined : myVolumeUsingTickCalculation), mayCleanup, UseNewProtocol);
                        }
                        else
                        {
                            freshBar = CleanupBar(new BarData(time, time, price, (myIgnoreVolume ? Price.undefined : volumeTrade)), mayCleanup, UseNewProtocol);
                        }
                    } else if (myAggregation == Aggregation.TICK) {
                        if (DoNotAllowHybridFlexPriceUpdateFor(setForContains)) {
                            return;
                        }
                        // ignore bid and ask on non-eod price
                        if (myLastField != StandardActiveFields.LAST)
                        {
                            // Series charting a field other than LAST get price-only ticks, with
                            // bid and ask cleared.
                            freshBar = CleanupBar(new BarData(time, time, price, (myIgnoreVolume ? Price.undefined : volumeTrade)), false, false);
                            freshBar.Bid = Price.undefined;
                            freshBar.Ask = Price.undefined;
                        }
                        else
                        {

                            // For LAST series the trade and quote flags are derived again from the
                            // status bits, overriding those from the changed-field list.
                            int last_status = record.ReadIntField(StandardActiveFields.STATUS1);
                            int tradeStatusTick = record.ReadIntField(StandardActiveFields.STATUS6);
                            gotForm = (tradeStatusTick & 2) != 0;
                            gotTrade = (tradeStatusTick & 8) != 0 | gotForm | tradeFlag;
                            isBid = (tradeStatusTick & 16) != 0;
                            isAsk = (tradeStatusTick & 32) != 0;

                            // add a separate quote tick for forex instruments
                            bool forex_bid = (myIsForex && gotBid) || (!myIsIndex && isBid);
                            bool forex_ask = (myIsForex && gotAsk) || (!myIsIndex && isAsk);
                            // A quote tick is built only for tick filter 0 or 2; TicType becomes 3
                            // when both sides changed, 0 for bid only and 1 for ask only, because
                            // the ask step overwrites the bid step's value.
                            if (forex_ask || forex_bid) {
                                if (myTickFilterType == 0 || myTickFilterType == 2) {
                                    // quote tick
                                    freshBar = CleanupBar(new BarData(time, time, Price.undefined, Price.undefined), false, false);
                                    freshBar.Volume = (Price.undefined);
                                    if (forex_bid) {
                                        freshBar.Bid = (record.ReadDoubleField(StandardActiveFields.BID));
                                        freshBar.TicType = (sbyte)(gotAsk ? 3 : 0);
                                    }

                                    if (forex_ask) {
                                        freshBar.Ask = (record.ReadDoubleField(StandardActiveFields.ASK));
                                        freshBar.TicType = (sbyte)(gotBid ? 3 : 1);
                                    }

                                }
                            }

                            // Same STATUS1 fallback as before when no status bit shows a trade.
                            if (!gotTrade) {
                                gotTrade = ((last_status & 2) != 0 && ((last_status & 1) == 0));
                            }

                            // remove volume for forex
                            if (!myIsForex & gotTrade) {
                                // Trade ticks need tick filter 0 or 1; special trades take their
                                // size and price from the special trade fields.
                                if (myTickFilterType == 0 || myTickFilterType == 1) {
                                    if (!DoNotAllowHybridFlexPriceUpdateFor(setForContains)) {
                                        volumeTrade = (tradeFlag) ?
                                            record.ReadIntField(StandardActiveFields.SPECIAL_TRADE_SIZE) : record.ReadIntField(StandardActiveFields.TRADE_SIZE);
                                        price = (tradeFlag) ? record.ReadDoubleField(StandardActiveFields.SPECIAL_TRADE_PRICE) : price;

                                        BarData tradeFreshBar = CleanupBar(new BarData(time, time, price, (myIgnoreVolume ? Price.undefined : volumeTrade)), false, false);
                                        tradeFreshBar.Bid = Price.undefined;
                                        tradeFreshBar.Ask = Price.undefined;

                                        // With a quote tick already built, only the trade prices
                                        // are copied into it, so one tick carries both; the merged
                                        // tick keeps the quote tick's volume.
                                        if (freshBar == null) {
                                            freshBar = tradeFreshBar;
                                        } else {
                                            freshBar.LastPrice = tradeFreshBar.LastPrice;
                                            freshBar.Open = tradeFreshBar.Open;
                                            freshBar.Close = tradeFreshBar.Close;
                                            freshBar.High = tradeFreshBar.High;
                                            freshBar.Low = tradeFreshBar.Low;
                                        }
                                    }
                                }
                            }

                        }
                        // Sequence number and qualifiers are read before the null check, even when
                        // no tick was built.
                        ReadSequenceNumberAndQualifiers(record, freshBar, gotTrade, gotForm, tradeFlag, gotBid, gotAsk, isBid, isAsk);
                        if (freshBar == null) {
                            return;
                        }
                    } else if (updateBar) {
                        if (myBars.Count == 0) {
                            return;
                        }

                        // Done once per series: non-daily aggregations add the day's volume to
                        // this update, and shift candidates remember the previous day's volume
                        // figures.
                        if (!firstVolumeProcessed) {
                            if (myAggregation != Aggregation.DAILY) {
                                // temporarly add a previous day CumVol as the last daily bar
                                int chartingVolumeOverlay = myIsCandidateForVolumeShift && !bDontUpdateCumVol ?
                                    Math.Max(0, record.ReadIntField(StandardActiveFields.CumulativeVolume)) : Math.Max(0, record.ReadIntField(StandardActiveFields.VOLUME));
                                volumeTrade += chartingVolumeOverlay;
                            }
                            if (myIsCandidateForVolumeShift && !bDontUpdateCumVol) {
                                myPreviousDayVolume = record.ReadDoubleField(StandardActiveFields.VOLUME);
                                myPreviousDayCumulativeVolume = (previousCumulativeVolume != null) ? record.ReadDoubleField(previousCumulativeVolume) : Price.undefined;
                            }
                            firstVolumeProcessed = true;
                        }

                        // Open interest is read here and attached to a bar further down.
                        openInt = record.ReadIntField(StandardActiveFields.OPEN_INT);
                        DateTime previousCandidateBarStart = LastBarTime;

                        string previousCandidateBarString = previousCandidateBarStart.ToInvariantShortDateString();
                        DateTime candidateBarStart = (time == DateTime.MinValue) ? DateTime.MinValue : GetAlignedDateTimeForDWM(time);

                        // Exchanges chosen at snapshot time align bars by last trade time instead
                        // of LAST_TIME.
                        DateTime barTime = myUseLTTForBarUpdates ? (DateTime)record.ReadField(StandardActiveFields.LastTradeTime) : time;
                        DateTime newCandidateBarStart = myUseLTTForBarUpdates && barTime!=DateTime.MinValue ? GetAlignedDateTimeForDWM(barTime) : candidateBarStart;

                        // check if new bar will trigger, for weekly bars check that newCandidateBarStart is different than startTime (newCandidateBarStart is weekly and before startTime)
                        if (gotForm && Aggregation.IsWeeklyAndLarger(myAggregation) && previousCandidateBarString.CompareTo(newCandidateBarStart.ToInvariantShortDateString()) != 0) {
                            if (setStatusFromFirstRecordUpdate) {
                                setStatusFromFirstRecordUpdate = false;
                                setState(0, "OK");
                                notifyObserversOfTimelineChange();
                            }
                            freshBar = ProcessRecentSettlement(null, newCandidateBarStart, record, gotNewEOD);
                        } else {
                            bool usedRecentSettlement = false;
                            // A date change outside snapshot handling starts a new bar: the cached
                            // open, high and low reset to the price and the trade size is the
                            // volume; with no defined price the settlement is used.
                            if (!bar_status_changed && previousCandidateBarString.CompareTo(newCandidateBarStart.ToInvariantShortDateString()) != 0) {
                                int tradeSize = record.ReadIntField(StandardActiveFields.TRADE_SIZE);
                                myOpen = myHigh = myLow = price;
                                if (Price.IsDefined(price)) {
                                    freshBar = CleanupBar(new BarData(newCandidateBarStart,
                                                                      barTime,
                                                                      myOpen,
                                                                      myHigh,
                                                                      myLow,
                                                                      price,
                                                                      Price.undefined,
                                                                      Price.undefined,
                                                                      tradeSize,
                                                                      Price.undefinedInt));
                                } else {
                                    freshBar = ProcessRecentSettlement(null, newCandidateBarStart, record, gotNewEOD);
                                    usedRecentSettlement = true;
                                }
                            } else if (Double.IsNaN(price) && bar_status_changed) {
                                if (setStatusFromFirstRecordUpdate) {
                                    setStatusFromFirstRecordUpdate = false;
                                    setState(0, "OK");
                                    notifyObserversOfTimelineChange();
                                }
                                freshBar = ProcessRecentSettlement(null, newCandidateBarStart, record, gotNewEOD);
                                usedRecentSettlement = true;
                            } else {
                                // Cached open, high and low still NaN are filled from the record's
                                // own fields.
                                if (Double.IsNaN(myOpen)) {
                                    myOpen = record.ReadDoubleField(StandardActiveFields.OPEN);
                                }
                                if (Double.IsNaN(myHigh)) {
                                    myHigh = record.ReadDoubleField(StandardActiveFields.HIGH);
                                }
                                if (Double.IsNaN(myLow)) {
                                    myLow = record.ReadDoubleField(StandardActiveFields.LOW);
                                }
                                // A special trade in the same bucket copies the last bar's prices
                                // and changes only volume, so special-trade prices never move
                                // open, high, low or close.
                                if (!gotPrevSettle && (tradeFlag && !gotForm) && candidateBarStart.CompareTo(previousCandidateBarStart) == 0) {
                                    BarData previousBar = myBars.Count > 0 ? myBars[myBars.Count - 1] : null;
                                    if (previousBar != null) {
                                        freshBar = CleanupBar(new BarData(newCandidateBarStart,
                                                                          barTime,
                                                                          previousBar.Open,
                                                                          previousBar.High,
                                                                          previousBar.Low,
                                                                          previousBar.Close,
                                                                          previousBar.Settlement,
                                                                          previousBar.Bid,
                                                                          previousBar.Ask,
                                                                          (myIgnoreVolume ? Price.undefined : volumeTrade),
                                                                          Price.undefined));
                                    }
                                } else {
                                    // Ordinary update of the current bar from the cached open,
                                    // high and low, each falling back to the price while still
                                    // NaN.
                                    freshBar = CleanupBar(new BarData(newCandidateBarStart, barTime, Double.IsNaN(myOpen) ? price : myOpen,
                                                                      Double.IsNaN(myHigh) ? price : myHigh,
                                                                      Double.IsNaN(myLow) ? price : myLow,
                                                                      price,
                                                                      Price.undefined,
                                                                      Price.undefined,
                                                                      Price.undefined,
                                                                      myIgnoreVolume ? Price.undefined : volumeTrade));
                                }
                            }
                            // Open interest goes on the fresh bar for non-daily series or when its
                            // date matches; otherwise the latest bar starting on or before that
                            // date gets it, e.g. Tuesday's OI with a Wednesday fresh bar goes to
                            // Tuesday's bar.
                            if (!usedRecentSettlement) {
                                if (freshBar != null && myEODBidAskSymbol == null) {
                                    object candidateBarOpenInt = openInterestTradingDate == null ? null : record.ReadField(openInterestTradingDate);
                                    DateTime openInterestTimestamp = candidateBarOpenInt != null && candidateBarOpenInt is DateTime ? (DateTime)candidateBarOpenInt : DateTime.MinValue;
                                    // we must wait till we get the bid/bidvol record that has volume trade size and freshes open interest 
                                    if (openInterestTimestamp != DateTime.MinValue) {
                                        openInterestTimestamp = openInterestTimestamp.Date;
                                        if (myAggregation != Aggregation.DAILY || (freshBar.StartTime.Equals(openInterestTimestamp))) {
                                            freshBar.OpenInt = openInt;
                                        } else if (openInterestTimestamp != DateTime.MinValue) {
                                            for (int i = myBars.Count - 1; i >= 0; i--) {
                                                BarData previousDayBar = myBars[i];
                                                if (previousDayBar.StartTime <= openInterestTimestamp) {
                                                    previousDayBar.OpenInt = openInt;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // Volume shift is applied only after open interest has been
                                    // attached.
                                    ProcessVolumeShiftLogic(record, freshBar);
                                } else {
                                    // With no fresh bar, or with an end-of-day bid/ask symbol, the
                                    // settlement bar is used instead.
                                    freshBar = ProcessRecentSettlement(null, newCandidateBarStart, record, gotNewEOD);
                                }
                            }
                        }
                    } else {
                        // No trigger applies to this aggregation, so the update is ignored.
                        return;
                    }

                    #region Low level bar processing

                    // Every branch above may end without a bar; nothing is processed or notified
                    // then.
                    if (freshBar == null) {
                        return;
                    }

                    bool synchronize = true;

                    // Bar processing is skipped only for updateBar changes on series with an
                    // end-of-day bid/ask symbol; status and notifications below still run.
                    if (myEODBidAskSymbol == null || !updateBar) {

                        int s = myBars.Count;
                        PreprocessBar(freshBar);
                        if (myAggregation == Aggregation.TICK) {
                            synchronize = ProcessTick(freshBar);
                        } else {
                            if (myPeriodicity > 0) {
                                // The flag is true for the snapshot, non-special trades, form
                                // prices, or when special trades are included, so filtered special
                                // trades can be kept out of bar prices.
                                synchronize = ProcessIntradayBar(freshBar, (gotPrevSettle || !tradeFlag || gotForm || myIncludeSpecialTrades));
                            } else {
                                synchronize = ProcessDWMBar(freshBar, record, gotPrevSettle || !tradeFlag || gotForm || myIncludeSpecialTrades);  //this appears to be causing deeper problems than the above and SHOULD NOT be changed we WANT to exclude postfiltered last quotes here.
                            }
                        }

                    }

                    // Status moves to OK only once, on the first update that gets this far.
                    if (setStatusFromFirstRecordUpdate) {
                        setStatusFromFirstRecordUpdate = false;
                        setState(0, "OK"); // we won't get other status updates after snapshot
                        notifyObserversOfTimelineChange();
                    }
                    #endregion

                    // A false result from the processing call suppresses the notification; tick
                    // series report a timeline change from the tick, others only the one bar's
                    // range.
                    if (myAggregation == Aggregation.TICK) {
                        if (synchronize) {
                            notifyObserversOfTimelineChange(freshBar.StartTime);
                        }
                    } else {
                        if (synchronize) {
                            notifyObserversOfBarsInRangeChange(freshBar.StartTime, freshBar.StartTime);
                        }
                        if (ShowAllSessionsInner && !IsInMainSession(freshBar.StartTime)) {
                            //  these older bars could be changed and so we could need to redraw
                            notifyObserversOfTimelineChange();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Computes tick-based volume for one update into myVolumeUsingTickCalculation: the trade
        /// or special trade size when the status bits show a trade, else 0.
        /// </summary>
        void IntradayVolumeCalculationUsingTick(ActiveRecord record, bool foundLast, bool foundFormt, bool foundTrade, bool foundBid, bool foundAsk, bool isBid, bool isAsk, bool foundSpecialTrade, bool foundVolume, bool foundCumVolume)
        {
            // Reset first so every early return leaves 0, never a stale value from a previous
            // update.
            myVolumeUsingTickCalculation = 0d;
            // Special trades without a form price count no volume unless included.
            if (foundSpecialTrade && !foundFormt && !myIncludeSpecialTrades)
            {
                return;
            }

            int last_status = record.ReadIntField(StandardActiveFields.STATUS1);
            int tradeStatus = record.ReadIntField(StandardActiveFields.STATUS6);
            // The form, trade, bid and ask values passed in are overwritten from STATUS6, so only
            // foundSpecialTrade and isBid/isAsk from the caller still matter.
            foundFormt = (tradeStatus & 2) != 0;
            foundTrade = (tradeStatus & 8) != 0 | foundFormt | foundSpecialTrade;
            foundBid = (tradeStatus & 16) != 0;
            foundAsk = (tradeStatus & 32) != 0;
            bool forex_bid = (myIsForex && isBid) || (!myIsIndex && foundBid);
            bool forex_ask = (myIsForex && isAsk) || (!myIsIndex && foundAsk);

            // Same STATUS1 fallback the caller uses: bit 2 set and bit 1 clear counts as a trade.
            if (!foundTrade) {
                foundTrade = ((last_status & 2) != 0 && ((last_status & 1) == 0));
            }

            // Forex never gets volume here; its volume is set elsewhere.
            if (!myIsForex && foundTrade) {
                myVolumeUsingTickCalculation =
                    (foundSpecialTrade) ? record.ReadIntField(StandardActiveFields.SPECIAL_TRADE_SIZE) : record.ReadIntField(StandardActiveFields.TRADE_SIZE);
            }
            // An undefined trade size is stored as 0 so the intraday bar gets a countable volume.
            if (Price.IsUndefined(myVolumeUsingTickCalculation))
            {
                myVolumeUsingTickCalculation = 0;
                return;
            }
        }
    }
}
