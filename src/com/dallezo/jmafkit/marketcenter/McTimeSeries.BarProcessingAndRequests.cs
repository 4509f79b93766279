/*
 * Part of McTimeSeries that turns live active-record updates into bars and drives the snapshot
 * request for one symbol. For each update, the bar gets a sequence number and qualifier bytes from
 * the trade, bid or ask fields. For futures, the previous-day volume and open interest are moved
 * onto earlier bars in myBars. Recent settlement is folded into the daily bar, and intraday or
 * daily/weekly/monthly bars are cleaned and merged through MergeBar. On connect, SendRequest
 * resets the series state and clears myBars before a new active record is attached and the
 * snapshot packet is sent; CancelRequest detaches the old record first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using LanriLia;
using LanriLia.CommonUtils;
using LanriLia.IOHelpers;
using LanriLia.NetworkDataHandlers;
using RenviRio;
using DalleZo.Utility;
using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.charts.util;
using com.dallezo.jmaf.symbolcategory;
using com.dallezo.jmaf.symbolinfo;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;
using com.dallezo.livecharts.chart;
using Microsoft.Win32;

namespace com.dallezo.jmafkit.marketcenter {
    public partial class McTimeSeries : RecordEventsAdapter, HistoryTimeSeries, ActiveRecordListener, TickTraverserDataSupplier, SymbolInfoListener, ChartGlobalProperties.Observer {
        /// <summary>
        /// State codes passed to setState for the downloading, error and idle states.
        /// </summary>
        private const int StateDownloading = 1;
        private const int StateError = 2;
        private const int StateIdle = 3;
        /// <summary>
        /// Written as the first byte of the snapshot request packet built by
        /// FormSnapshotRequestPacket.
        /// </summary>
        private const byte SnapshotRequestPacketType = 50;
        /// <summary>
        /// Compared with myActiveRecord.Status: a snapshot packet goes out only at the active
        /// value, and the inactive value is reported as a quotes error.
        /// </summary>
        private const int RecordStatusActive = 0;
        private const int RecordStatusInactive = 2;
        /// <summary>
        /// Passed to McSession.SupportsProtocol to pick the length of the qualifier array.
        /// </summary>
        private const int ProtocolGatewayAllowedHour = 285;

        /// <summary>
        /// Writes SequenceNumber and Qualifiers onto bar from up to three sources in turn (trade,
        /// then bid, then ask), so a later source overwrites an earlier one. For example, a
        /// non-forex, non-index update with both a trade and an ask ends with the ask's sequence
        /// number and qualifiers. A null bar is left alone and nothing is read.
        /// </summary>
        private void ReadSequenceNumberAndQualifiers(ActiveRecord record, BarData bar, bool foundTrade, bool foundFormt, bool foundSpecialTrade, bool isBid, bool isAsk, bool foundBid, bool foundAsk) {
            if (bar == null) {
                return;
            }

            if (foundTrade && !myIsForex) {
                // The trade price is chosen in this order: the special trade price if that field
                // was found; otherwise FORMT if defined; otherwise LAST. The sequence and
                // qualifier fields below follow the same precedence, but with FORMT first.
                double formt = foundFormt ? record.ReadDoubleField(StandardActiveFields.FORMT) : Price.undefined;
                double specialTrade = foundSpecialTrade ? record.ReadDoubleField(StandardActiveFields.SPECIAL_TRADE_PRICE) : 
                                        Price.IsUndefined(formt) ? record.ReadDoubleField(StandardActiveFields.LAST) 
                                        : formt;

                String specialTradeExchange = foundSpecialTrade ? (String)record.ReadField(StandardActiveFields.SPECIAL_TRADE_EXCHANGE) : (String)record.ReadField(StandardActiveFields.TRADE_EXCHANGE);
                if (!Price.IsUndefined(specialTrade)) {
                    byte[] qualifiers = null;
                    int sequenceNumber = 0;
                    if (foundFormt) {
                        qualifiers = CreateQualifiersArray(record,
                            StandardActiveFields.FORMT_QUALIFIER_1, StandardActiveFields.FORMT_QUALIFIER_2,
                            StandardActiveFields.FORMT_QUALIFIER_3, StandardActiveFields.FORMT_QUALIFIER_4);
                        sequenceNumber = ReadSequenceNumber(record, StandardActiveFields.FORMT_SEQUENCE_NUMBER);
                    } else if (foundSpecialTrade) {
                        qualifiers = CreateQualifiersArray(record,
                            StandardActiveFields.SPECIAL_TRADE_QUALIFIER_1, StandardActiveFields.SPECIAL_TRADE_QUALIFIER_2, 
                            StandardActiveFields.SPECIAL_TRADE_QUALIFIER_3, StandardActiveFields.SPECIAL_TRADE_QUALIFIER_4);
                        sequenceNumber = ReadSequenceNumber(record, StandardActiveFields.SPECIAL_TRADE_SEQUENCE_NUMBER);
                    } else {
                        qualifiers = CreateQualifiersArray(record,
                            StandardActiveFields.LAST_QUALIFIER_1, StandardActiveFields.LAST_QUALIFIER_2, 
                            StandardActiveFields.LAST_QUALIFIER_3, StandardActiveFields.LAST_QUALIFIER_4);
                        sequenceNumber = ReadSequenceNumber(record, StandardActiveFields.LAST_SEQUENCE_NUMBER);
                    }

                    bar.SequenceNumber = sequenceNumber;
                    bar.Qualifiers = qualifiers;
                }
            }

            // Get sequence number that will be added to time&sales/history data.
            int tsSequenceNumber = mySession.NextTimeSalesSequenceNumber;

            // Forex series use the isBid/isAsk flags and skip the trade branch above. Index series
            // take no bid/ask sequence data at all.
            if (myIsForex) {
                if (isBid) {
                    int sequenceNumber = ReadSequenceNumber(record, StandardActiveFields.BID_SEQUENCE_NUMBER, tsSequenceNumber);
                    byte[] qualifiers = CreateQualifiersArray(record,
                        StandardActiveFields.BID_QUALIFIER_1, StandardActiveFields.BID_QUALIFIER_2,
                        StandardActiveFields.BID_QUALIFIER_3, StandardActiveFields.BID_QUALIFIER_4);
                    bar.SequenceNumber = sequenceNumber;
                    bar.Qualifiers = qualifiers;
                }
                if (isAsk) {
                    int sequenceNumber = ReadSequenceNumber(record, StandardActiveFields.ASK_SEQUENCE_NUMBER, tsSequenceNumber);
                    byte[] qualifiers = CreateQualifiersArray(record,
                        StandardActiveFields.ASK_QUALIFIER_1, StandardActiveFields.ASK_QUALIFIER_2, 
                        StandardActiveFields.ASK_QUALIFIER_3, StandardActiveFields.ASK_QUALIFIER_4);
                    bar.SequenceNumber = sequenceNumber;
                    bar.Qualifiers = qualifiers;
                }
            } else if (!myIsIndex) {
                if (foundBid) {
                    int sequenceNumber = ReadSequenceNumber(record, StandardActiveFields.BID_SEQUENCE_NUMBER, tsSequenceNumber);
                    byte[] qualifiers = CreateQualifiersArray(record,
                        StandardActiveFields.BID_QUALIFIER_1, StandardActiveFields.BID_QUALIFIER_2, 
                        StandardActiveFields.BID_QUALIFIER_3, StandardActiveFields.BID_QUALIFIER_4);
                    bar.SequenceNumber = sequenceNumber;
                    bar.Qualifiers = qualifiers;
                }
                if (foundAsk) {
                    int sequenceNumber = ReadSequenceNumber(record, StandardActiveFields.ASK_SEQUENCE_NUMBER, tsSequenceNumber);
                    byte[] qualifiers = CreateQualifiersArray(record,
                        StandardActiveFields.ASK_QUALIFIER_1, StandardActiveFields.ASK_QUALIFIER_2, 
                        StandardActiveFields.ASK_QUALIFIER_3, StandardActiveFields.ASK_QUALIFIER_4);
                    bar.SequenceNumber = sequenceNumber;
                    bar.Qualifiers = qualifiers;
                }
            }
        }

        /// <summary>
        /// Copies four qualifier fields into the first four bytes; a missing field reads as 0. When
        /// the protocol check fails, the array has six bytes and the last two stay 0. HasQualifier
        /// stops at the first 0 byte, so zero padding ends the list.
        /// </summary>
        private byte[] CreateQualifiersArray(ActiveRecord record,
            ActiveField field0, ActiveField field1, ActiveField field2, ActiveField field3) {
            byte[] qualifiers;
            if (McSession.SupportsProtocol( ProtocolGatewayAllowedHour ) ) {
                qualifiers = new byte[ 4 ];
            } else {
                qualifiers = new byte[ 6 ];
            }
            qualifiers[0] = ReadByteField(record, field0);
            qualifiers[1] = ReadByteField(record, field1);
            qualifiers[2] = ReadByteField(record, field2);
            qualifiers[3] = ReadByteField(record, field3);
            return qualifiers;
        }

        /// <summary>
        /// A null field maps to 0. A non-null value must be a boxed byte, because unboxing to byte
        /// throws InvalidCastException for any other boxed type.
        /// </summary>
        private byte ReadByteField(ActiveRecord record, ActiveField field) {
            object value = record.ReadField(field);
            return value != null ? (byte)value : (byte)0;
        }

        /// <summary>
        /// A stored 0 or Price.undefinedInt counts as missing and is replaced by the session's next
        /// time-and-sales number. The session is consulted only in that case.
        /// </summary>
        private int ReadSequenceNumber(ActiveRecord record, ActiveField field) {
            int sequenceNumber = record.ReadIntField(field);
            if (sequenceNumber == 0 || sequenceNumber == Price.undefinedInt) {
                sequenceNumber = mySession.NextTimeSalesSequenceNumber;
            }
            return sequenceNumber;
        }

        /// <summary>
        /// Same missing-value rule as the overload above, but falls back to the caller's number, so
        /// the bid and ask paths of one update share the value read at the top of
        /// ReadSequenceNumberAndQualifiers.
        /// </summary>
        private int ReadSequenceNumber(ActiveRecord record, ActiveField field, int defaultSequenceNumber) {
            int sequenceNumber = record.ReadIntField(field);
            if (sequenceNumber == 0 || sequenceNumber == Price.undefinedInt) {
                sequenceNumber = defaultSequenceNumber;
            }
            return sequenceNumber;
        }

        /// <summary>
        /// True only when the series' last-price field is not LAST and the changed set lacks the
        /// volume field. For example, a change that touches the price but not myVolumeField on a
        /// non-LAST series gives true.
        /// </summary>
        private bool DoNotAllowHybridFlexPriceUpdateFor(HashSet<ActiveField> changedFields) {
            return myLastField != StandardActiveFields.LAST && !changedFields.Contains(myVolumeField);

        }

        /// <summary>
        /// Walks a variable-length qualifier encoding until the first 0 byte or the array end.
        /// Bytes 1–247 are compared directly. Bytes 248–254 start a two-byte code: (b − 248) × 255
        /// + next, so {249, 10} gives 1 × 255 + 10 = 265. Byte 255 starts a three-byte
        /// little-endian code: {255, 1, 2, 0} gives 1 + (2 &lt;&lt; 8) + 0 = 513. Continuation
        /// bytes are consumed through ++i, so they are never tested as codes themselves.
        /// </summary>
        private bool HasQualifier(byte[] qualifiers, int toFind) {
            for (int i = 0; i < qualifiers.Length && qualifiers[i] != 0; ++i) {
                int qualifier = qualifiers[i];
                if (qualifier > 0) {
                    if (qualifier < 192) {
                        if (qualifier == toFind) {
                            return true;
                        }
                    } else if (qualifier < 248) {
                        if (qualifier == toFind) {
                            return true;
                        }
                    } else if (qualifier < 255) {
                        int first = qualifier - 248;
                        int second = qualifiers[++i];
                        if ((255 * first) + second == toFind) {
                            return true;
                        }
                    } else if (qualifier == 255) {
                        int first = qualifiers[++i];
                        int second = qualifiers[++i];
                        int third = qualifiers[++i];
                        if (first + (second << 8) + (third << 16) == toFind) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool IsTradingClosed {
            get { return myIsTradingClosed; }
        }

        /// <summary>
        /// Maps a date to the key of its aggregation period. Weekly uses DateUtils.GetNextFriday.
        /// Monthly goes to day 1 of the month, quarterly to day 1 of the month from
        /// GetQuarterlyMonth, and yearly to the first day of the year. These three drop the time of
        /// day; any other aggregation returns the date unchanged.
        /// </summary>
        internal virtual DateTime MoveDateToAppropriatePeriod( DateTime date ) {
            if ( myAggregation == Aggregation.WEEKLY ) {
                return LanriLia.CommonUtils.DateUtils.GetNextFriday(date);
            } else if ( myAggregation == Aggregation.MONTHLY ) {
                return new DateTime(date.Year, date.Month, 1);
            } else if ( myAggregation == Aggregation.QUARTERLY ) {
                return new DateTime(date.Year, LanriLia.CommonUtils.DateUtils.GetQuarterlyMonth(date.Month), 1);
            } else if ( myAggregation == Aggregation.YEARLY ) {
                return new DateTime(date.Year, 1, 1);
            }
            return date;
        }

        /// <summary>
        /// Both shift flags are cleared when shift logic is off or the flex dictionary disables it
        /// for the symbol. Otherwise they need a futures category and defined option flags. The
        /// volume flag needs bit 12 clear and the open-interest flag needs bit 13 clear, so
        /// optionFlags = 4096 (bit 12 set) gives volume false and open interest true.
        /// </summary>
        private void UpdateVolumeOpenInterestShiftFlags(ActiveRecord record) {
            if (!UseVolumeShiftLogic) {
                myIsCandidateForVolumeShift = myIsCandidateForOpenInterestShift = false;
                return;
            }
            string symbol = mySymbol;
            if (FlexDictionaryManager.ShouldDisableVOIShiftFor( symbol ) ) {
                myIsCandidateForVolumeShift = false;
                myIsCandidateForOpenInterestShift = false;
                return;
            }
            bool? expired = record.ReadField( StandardActiveFields.EXPIRED ) as bool?;
            // Expired records carry their category in CATEGORY_IF_EXPIRED. A missing or non-bool
            // EXPIRED value falls to CATEGORY.
            int category = expired == true ? record.ReadIntField(StandardActiveFields.CATEGORY_IF_EXPIRED) : record.ReadIntField(StandardActiveFields.CATEGORY);
            bool isFutures = (Price.IsUndefined(category)) ? false : ((category == StandardActiveFields.CATEGORY_FUTURE)
                        || (category == (int)SymbolCategory.SINGLE_STOCK_FUTURE)
                        || (category == (int)SymbolCategory.INDEX_FUTURE));
            int optionFlags = record.ReadIntField(StandardActiveFields.OPTION_FLAGS);
            myIsCandidateForVolumeShift = isFutures && Price.IsDefined(optionFlags) && ((optionFlags & (1 << 12)) == 0);
            myIsCandidateForOpenInterestShift = isFutures && Price.IsDefined(optionFlags) && ((optionFlags & (1 << 13)) == 0);
            if (logger.DebugEnabled) {
                logger.debug("McTimeSeries.updateVOIShiftFlags() -> sym: " + mySymbol + ", agg: " + myAggregation + (myAggregation == Aggregation.INTRADAY ? myIntradayAggregation.ToString() : "") +
                    ", volShift: " + myIsCandidateForVolumeShift +
                    ", oiShift: " + myIsCandidateForOpenInterestShift);
            }
        }

        /// <summary>
        /// Leaves early only when shift logic is off and the aggregation is below daily. Nothing
        /// happens until myPreviousDayVolume is defined, and after one attempt both stored previous
        /// volumes are reset, so each value is applied at most once.
        /// </summary>
        private void ProcessVolumeShiftLogic(ActiveRecord record, BarData newBar) {
            if (!UseVolumeShiftLogic && !Aggregation.IsDailyAndLarger(myAggregation)) {
                return;
            }
            if (Price.IsDefined(myPreviousDayVolume)) {
                try {
                    object prevVolumeDateValue = previousVolumeDateField != null ? record.ReadField(previousVolumeDateField) : null;
                    DateTime prevVolumeDate = (prevVolumeDateValue != null && prevVolumeDateValue is DateTime) ? (DateTime)prevVolumeDateValue : DateTime.MinValue;
                    object prevVolumeDateValueCumulative = previousCumulativeVolumeDate != null ? record.ReadField(previousCumulativeVolumeDate) : null;
                    DateTime prevCumVolumeDate = (prevVolumeDateValueCumulative != null && prevVolumeDateValueCumulative is DateTime) ? (DateTime)prevVolumeDateValueCumulative : DateTime.MinValue;
                    // True when the date field was present and its value is not MinValue, not
                    // MaxValue and not before 1970, despite the variable name.
                    bool prevVolumeUndefinedOrCurrentDay =
                        prevVolumeDate != DateTime.MinValue && prevVolumeDate >= new DateTime(1970, 1, 1) && prevVolumeDate != DateTime.MaxValue;
                    bool prevCumVolumeUndefinedOrCurrentDay =
                        prevCumVolumeDate != DateTime.MinValue && prevCumVolumeDate >= new DateTime(1970, 1, 1) && prevCumVolumeDate != DateTime.MaxValue;
                    DateTime currentDay = newBar.DateTime;
                    // The cumulative date wins when it is valid and later than the plain
                    // previous-volume date truncated to its day. Otherwise the plain date is used
                    // if valid. The chosen date is truncated and aligned to the series period
                    // before it is compared with the bar time.
                    if (prevVolumeUndefinedOrCurrentDay || prevCumVolumeUndefinedOrCurrentDay) {
                        prevVolumeDate = prevVolumeDate.Date;
                        if (prevCumVolumeUndefinedOrCurrentDay && prevCumVolumeDate > prevVolumeDate) {
                            prevCumVolumeDate = prevCumVolumeDate.Date;
                            // The date is aligned to the period of the series before the
                            // comparison below.
                            prevCumVolumeDate = MoveDateToAppropriatePeriod(prevCumVolumeDate);
                            ApplyNewVolume(newBar, currentDay, prevCumVolumeDate, myPreviousDayCumulativeVolume, myAggregation);
                        } else if (prevVolumeUndefinedOrCurrentDay) {
                            prevVolumeDate = MoveDateToAppropriatePeriod(prevVolumeDate);
                            ApplyNewVolume(newBar, currentDay, prevVolumeDate, myPreviousDayVolume, myAggregation);
                        }
                    }
                    // Only the plain previous volume is cleared on an exception; the cumulative
                    // value keeps whatever it held.
                    myPreviousDayVolume = Price.undefined;
                    myPreviousDayCumulativeVolume = Price.undefined;
                } catch (Exception) {
                    myPreviousDayVolume = Price.undefined;
                }
            }
        }

        /// <summary>
        /// If the aligned previous-volume day equals the new bar's time, the new bar is updated;
        /// otherwise the stored bar at that exact time is, and no bar at that time means no change.
        /// Daily replaces the volume; larger periods add to it. For example, a weekly bar holding
        /// 1000 plus a previous volume of 200 becomes 1200.
        /// </summary>
        private void ApplyNewVolume(BarData newBar, DateTime currentDay, DateTime prevVolumeDay, double prevVolume, Aggregation aggregation) {
            if (currentDay == prevVolumeDay) {
                newBar.Volume = aggregation == Aggregation.DAILY ? prevVolume : (newBar.Volume + prevVolume);
            } else {
                int currentVolumePosition = findBarPositionSmallerThanOrEqualTo(prevVolumeDay);
                BarData lastDayBar = currentVolumePosition < 0 ? null : myBars[currentVolumePosition];
                if (lastDayBar != null && lastDayBar.DateTime == prevVolumeDay) {
                    lastDayBar.Volume = aggregation == Aggregation.DAILY ? prevVolume : (lastDayBar.Volume + prevVolume);
                }
            }
        }

        /// <summary>
        /// Without a settlement field, or with an undefined settlement value, the bar passes
        /// through unchanged. The settlement date field must hold a DateTime, because it is cast
        /// directly. A null daily bar becomes a new cleaned bar holding only the settlement, at the
        /// settlement date.
        /// </summary>
        private BarData ProcessRecentSettlement(BarData newDailyBar, DateTime dt, ActiveRecord record, bool foundSettlement) {
            if (!foundSettlement) {
                return newDailyBar;
            }
            double recentSettlementValue = record.ReadDoubleField(recentSettlement);
            DateTime recentSettlementDtValue = (DateTime)record.ReadField(recentSettlementDate);
            if (Price.IsUndefined(recentSettlementValue)) {
                return newDailyBar;
            }
            DateTime settlementDate = recentSettlementDtValue.Date;
            if (newDailyBar == null) {
                return CleanupBar(new BarData(settlementDate, settlementDate, Price.undefined, Price.undefined, Price.undefined, Price.undefined,
                                                     recentSettlementValue, Price.undefined, Price.undefined, Price.undefined, Price.undefinedInt));
            }
            // Settlement is copied only when the bar's close time equals the settlement date at
            // midnight.
            if (newDailyBar.CloseTime == settlementDate) {
                newDailyBar.Settlement = recentSettlementValue;
            }
            return newDailyBar;
        }

        /// <summary>
        /// Moves the time by the exchange offset in minutes. An overnight-session time is pushed
        /// one day forward and, when ourShiftBarToCurrentTradingDay is set, further by the distance
        /// to the current trading day. Any other time is moved by the distance to the first daily
        /// bar, in milliseconds. The result is then cleaned for daily/weekly/monthly use.
        /// </summary>
        protected internal virtual DateTime GetAlignedDateTimeForDWM(DateTime dt) {
            DateTime t = dt;
            t += TimeSpan.FromMinutes(myUTCExchangeOffset);
            if (myOvernightSessions.ContainsTime(dt, t)) {
                t += TimeSpan.FromDays(1d);
                if (ourShiftBarToCurrentTradingDay)
                    t += TimeSpan.FromDays(myOvernightSessions.DayDistanceFromCurrentTradingDay(t));
            } else {
                t += TimeSpan.FromMilliseconds(myOvernightSessions.DistanceFromFirstDailyBar(t));
            }

            t = GetCleanedDateTimeForDWM(t);
            return t;
        }

        /// <summary>
        /// This method processed the newly received tick from MC and should be overrided by subclasses.
        /// </summary>
        /// <param name="newBar"></param>
        protected internal virtual bool ProcessTick(BarData newBar) {
            return false;
        }

        /// <summary>
        /// Merges a new bar with the bars already stored in the retrieved history. This bar is an intraday bar.
        /// </summary>
        /// <param name="newBar"></param>
        protected internal virtual bool ProcessIntradayBar(BarData newBar, bool allowNewBar) {
            // Volume is cleared before cleanup, so the merged bar carries no volume for series
            // that ignore it.
            if (myIgnoreVolume) {
                newBar.Volume = Price.undefined;
            }
            bool inMainTradingSession = true;
            // Under the old protocol every bar is treated as inside the main trading session.
            if (UseNewProtocol) {
                inMainTradingSession = IsInMainSession(newBar.StartTime);
            }
            BarData b = CleanupBar(newBar, inMainTradingSession, UseNewProtocol);
            MergeBar(b, false, false, allowNewBar);

            return true;
        }

        /// <summary>
        /// Merges a new bar with the bars already stored in the retrieved history. This bar is a daily/weekly/monthly bar.
        /// Previous price bar accounting, and calculation of each of them is different.
        /// </summary>
        /// <param name="newBar"></param>
        protected internal virtual bool ProcessDWMBar(BarData newBar, ActiveRecord record, bool allowNewBar) {
            if (newBar == null) {
                return false;
            }

            if (MergeBar(newBar, false, myAggregation == Aggregation.DAILY, allowNewBar)) {
                // The follow-up bars repeat the merged prices but take volume from the record's
                // VOLUME field, clamped at 0. Negative periodicities get an extra merge with the
                // added argument 2 and no allowNewBar.
                if (!UseVolumeShiftLogic && myPeriodicity == Periodicity.Daily) {
                    MergeBar(new BarData(newBar.StartTime, newBar.OpenTime, newBar.Open,
                            newBar.High, newBar.Low, newBar.Close, newBar.Settlement, Price.undefined, Price.undefined,
                            myIgnoreVolume ? Price.undefined : Math.Max(0, record.ReadIntField(StandardActiveFields.VOLUME)), newBar.OpenInt), false, true, allowNewBar);
                }
                if (myPeriodicity < 0) {
                    MergeBar(new BarData(newBar.StartTime, newBar.OpenTime, newBar.Open,
                            newBar.High, newBar.Low, newBar.Close, newBar.Settlement, Price.undefined, Price.undefined,
                            myIgnoreVolume ? Price.undefined : Math.Max(0, record.ReadIntField(StandardActiveFields.VOLUME)), newBar.OpenInt, 2), false, myAggregation == Aggregation.DAILY);
                }
            }

            return true;
        }

        /// <summary>
        /// Runs only for futures with at least two bars and shift logic on, and only on the first
        /// pass or when a new bar was appended. After the first pass the volume branches are
        /// skipped, and only open interest moves to the previous bar and is cleared on the current
        /// one.
        /// </summary>
        private void PostProcessDWMBars(ActiveRecord record, int prevNumOfBars,int category, bool isCandidateForVolumeShifting, bool noCumVolumeForUpdate) {
            bool foundBar = prevNumOfBars < myBars.Count; // did we insert a new bar?
            if (UseVolumeShiftLogic &&
                ((!firstVolumeProcessed) | foundBar)
                && myBars.Count > 1 && category == StandardActiveFields.CATEGORY_FUTURE) {
                BarData currentBar = myBars[myBars.Count - 1];
                BarData prevBar = myBars[myBars.Count - 2];
                // On the first daily pass the previous bar's volume is replaced by the record
                // volume. Other aggregations add it, to the previous bar when a bar was appended
                // and to the current bar otherwise.
                if (!firstVolumeProcessed && myAggregation == Aggregation.DAILY) {
                    if (isCandidateForVolumeShifting) {
                        int v = Math.Max(0, record.ReadIntField(StandardActiveFields.VOLUME));
                        prevBar.Volume = v;
                    }
                } else if (!firstVolumeProcessed) {
                    if (foundBar) {
                        prevBar.Volume += isCandidateForVolumeShifting ? Math.Max(0, record.ReadIntField(StandardActiveFields.VOLUME)) : 0;
                    } else {
                        // Do not update cumulative volume if currentBar already have cum volume and current bar reported eod (we don't want to double count cum volume)
                        currentBar.Volume += isCandidateForVolumeShifting && !noCumVolumeForUpdate
                                                                                       ? Math.Max(0,
                                                                                                  record.ReadIntField(
                                                                                                      StandardActiveFields
                                                                                                          .VOLUME))
                                                                                       : 0;
                    }
                }
                currentBar.OpenInt = Price.undefinedInt;
                prevBar.OpenInt = record.ReadIntField(StandardActiveFields.OPEN_INT);
                firstVolumeProcessed = true;
            }
        }

        /// <summary>
        /// Empty hook for subclasses; this part never calls it.
        /// </summary>
        protected internal virtual void PreprocessBar(BarData bar) { }

        public override void OnConnected() {
            SendRequest();
        }

        /// <summary>
        /// Clears the per-series progress kept between updates. reinitializeDailyBarSet is set for
        /// daily, weekly, monthly, quarterly and yearly aggregations. The current interval
        /// collapses to the present UTC instant, so it has zero length until updated.
        /// </summary>
        protected internal virtual void ResetSeries() {
            initialized = false;
            reinitializeDailyBarSet = myAggregation == Aggregation.DAILY || myAggregation == Aggregation.WEEKLY || myAggregation == Aggregation.MONTHLY || myAggregation == Aggregation.QUARTERLY || myAggregation == Aggregation.YEARLY;
            myLastBarTime = DateTime.MinValue;
            firstVolumeProcessed = false;
            myOpen = myHigh = myLow = double.NaN;

            myOvernightSessions = new OvernightSessions();

            myCurrentIntervalStart = DateTime.UtcNow;
            myCurrentIntervalEnd = myCurrentIntervalStart;

            myFirstReceivedBarTime = DateTime.MinValue;
        }

        /// <summary>
        /// The order matters: the state and bars are reset before the snapshot request, so incoming
        /// data lands in an empty series. Symbol info that is valid but not yet delivered is pushed
        /// through OnSymbolInfoChanged afterwards.
        /// </summary>
        private void SendRequest() {
            setState(StateDownloading, "Downloading");

            ResetSeries();
            myBars.Clear();
            SendSnapshotRequest();

            if (!mySymbolInfoArrived && mySymbolInfo.SymbolInfoValid) {
                OnSymbolInfoChanged();
            }
        }

        /// <summary>
        /// CancelRequest runs first, so the previous record loses this listener and is disposed
        /// before a new one is attached. An inactive record ends the request with a quotes error.
        /// The packet goes out only for an active record whose CATEGORY field is already filled.
        /// </summary>
        protected internal virtual void SendSnapshotRequest() {
            CancelRequest();
            myActiveRecord = mySession.GetActiveRecordFor(myRawSymbolName);
            myActiveRecord.AddActiveRecordListener(this);
            if (myActiveRecord.Status == RecordStatusInactive) {
                OnQuotesError(mySymbol, myActiveRecord.StatusDescription.ToString());
                return;
            }
            // We care whether the status is ACTIVE or whether we received a snapshot (but we don't care about whether the reservation succeeded)
            // when sending a snapshot request.
            if (myActiveRecord.Status == RecordStatusActive && myActiveRecord.ReadField(StandardActiveFields.CATEGORY) != null) {
                mySession.SendPacketToServer(FormSnapshotRequestPacket());
            }
            // The temporary reservation record is disposed and cleared once the main record is in
            // place.
            if (myTemporaryActiveRecordUsedForResourceReservation != null) {
                myTemporaryActiveRecordUsedForResourceReservation.Dispose();
                myTemporaryActiveRecordUsedForResourceReservation = null;
            }
        }

        /// <summary>
        /// Packet layout: the packet type byte, a 0 byte, a 1 byte, then the symbol written as a
        /// byte-length-prefixed string. The catch rethrows the exception unchanged.
        /// </summary>
        private byte[] FormSnapshotRequestPacket() {
            MemoryStream ms = new MemoryStream();
            NetworkBinaryWriter nbw = new NetworkBinaryWriter(ms);
            try {
                nbw.Write(SnapshotRequestPacketType);
                nbw.Write((byte)0);
                nbw.Write((byte)1);
                IOHelpers.writeByteEncodedPascalString(nbw, mySymbol);
                nbw.Close();
                return ms.ToArray();
            } catch (Exception) {
                throw;
            }
        }

        /// <summary>
        /// Does nothing without an active record. Otherwise it detaches the listener before
        /// disposing and clears mySnapshotArrived, so a later snapshot is waited for again.
        /// </summary>
        protected internal virtual void CancelRequest() {
            if (myActiveRecord != null) {
                myActiveRecord.RemoveActiveRecordListener(this);
                myActiveRecord.Dispose();
                myActiveRecord = null;
                mySnapshotArrived = false;
            }
        }

        /// <summary>
        /// Clears myStopRequestingMoreData so a later connection may request data again.
        /// </summary>
        public override void OnDisconnected() {
            setState(StateIdle, "Disconnected");
            myStopRequestingMoreData = false;
        }

        /// <summary>
        /// Errors for other symbols are ignored; the comparison is ordinal and case-sensitive.
        /// </summary>
        public override void OnQuotesError(string symbol, string errorMessage) {
            if (symbol.Equals(mySymbol)) {
                setState(StateError, errorMessage);
            }
        }

        /// <summary>
        /// Forwards to the overload with true inserted as its fourth argument.
        /// </summary>
        public override void OnBarsSet(int clientData, string symbol, short periodicity, int adjustment, BarData[] bars) {
            OnBarsSet(clientData, symbol, periodicity, true, adjustment, bars);
        }
	}
}
