/*
 * Computes the value a volume-style time-series field adds to chart bars from live record updates,
 * then adjusts each bar after it is built. CanDoUpdateWith accepts only updates that change VOLUME
 * or CumulativeVolume. PreUpdateConfiguration then resets the per-update flags and sets them from
 * status bits and the changed fields. ReadValue turns those flags into a number or null, and
 * AdditionalUpdate folds in previous-day volume, clears daily bars for other days and sums bars
 * that share a time. The running baselines myPrevVolume and myPrevCumVolume carry state between
 * updates, and static settings come from Initialize.
 */
using System;
using System.Collections.Generic;
using CommonUtility;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;
using LanriLia.CommonUtils;
using CommonUtility;

namespace com.dallezo.jmafkit.marketcenter.barupdate {
    public class McStandardVolumeOpenInterestBarUpdater : McFlexDefaultBarUpdater {
        private readonly TimeSeriesField myStandardVOIField;
        /// <summary>
        /// Resolved once by name and shared by all instances. Any of them may be null, and the code
        /// checks for that before reading them.
        /// </summary>
        private static ActiveField previousVolumeDateField = StandardActiveFields.GetActiveFieldForName("PriorVolumeTradeDate");
        private static ActiveField previousCumulativeVolume = StandardActiveFields.GetActiveFieldForName("Prev Cumulative Volume");
        private static ActiveField previousCumulativeVolumeDate = StandardActiveFields.GetActiveFieldForName("Prev Cumulative Volume Date");
        /// <summary>
        /// Read on every PreUpdateConfiguration call. If bit 1024 is set, ReadValue replaces its
        /// result and the baselines.
        /// </summary>
        private int myConditionFlag = Price.undefinedInt;

        /// <summary>
        /// Per-update flags. Every PreUpdateConfiguration call resets them first, and ReadValue
        /// reads them.
        /// </summary>
        private bool foundLast;

        private bool foundFormt;

        private bool foundVolume;

        private bool foundTime;

        private bool reinitialize;

        private bool foundBid;

        private bool foundAsk;

        private bool foundBidSize;

        private bool foundAskSize;

        private bool foundTrade;

        private bool isBid;

        private bool isAsk;

        private bool foundCumVolume;

        private bool statusTrade;

        private bool foundSpecialTrade;

        private bool foundReserved;

        private bool foundSettlement;
        /// <summary>
        /// Previous-day figures, captured during the first processed volume when shifting applies.
        /// AdditionalUpdate consumes them and sets them back to undefined.
        /// </summary>
        private double myPreviousDayVolume = Price.undefined;
        private double myPreviousDayCumulativeVolume = Price.undefined;
        /// <summary>
        /// Running baselines for the delta calculation. NaN means not yet seeded, and
        /// PreUpdateConfiguration seeds them from the record.
        /// </summary>
        private double myPrevVolume = Double.NaN;
        private double myPrevCumVolume = Double.NaN;

        /// <summary>
        /// Stays false until an update passes through the first-volume step in ReadValue after bars
        /// have arrived. That step runs once per instance.
        /// </summary>
        private bool firstVolumeProcessed;
        private bool barsReceivedForTheFirstTime;

        /// <summary>
        /// Static settings shared by every instance and set by Initialize. myFixForLastBarUpdate is
        /// true even before Initialize runs.
        /// </summary>
        private static bool myIncludeSpecialTrades;
        private static bool myUseTickVolumeCalculation;
        private static bool myUseVolumeShiftLogic;
        private static bool myFixForLastBarUpdate = true;
        private static HashSet<string> myVOINoCumVolumeUpdate;
        /// <summary>
        /// Null until the first ReadValue, then cached for the lifetime of the updater.
        /// </summary>
        private bool? myIsCandidateForVolumeShifting;

        public McStandardVolumeOpenInterestBarUpdater(BarUpdater_Supplier barDataSupplier, TimeSeriesField standardVOIField, FlexExchange exchange)
            : base(barDataSupplier, exchange) {
            this.myStandardVOIField = standardVOIField;
        }

        public override bool CanDoUpdateWith(ActiveField updateField, HashSet<ActiveField> changedFields) {
            return changedFields.Contains(StandardActiveFields.VOLUME) || changedFields.Contains(StandardActiveFields.CumulativeVolume);
        }

        public override void PreUpdateConfiguration(HashSet<ActiveField> changedFields) {
            ActiveRecord record = mySupplier.ActiveRecord;

            foundLast = false;
            foundFormt = false;
            foundVolume = false;
            foundTime = false;
            reinitialize = false;

            foundBid = false;
            foundAsk = false;
            foundBidSize = false;
            foundAskSize = false;
            foundTrade = false;
            isBid = false;
            isAsk = false;
            foundCumVolume = false;
            statusTrade = false;
            foundSpecialTrade = false;
            foundReserved = false;
            foundSettlement = false;
            //Handle double volume/cumvolume update
            if (double.IsNaN(myPrevVolume)) {
                myPrevVolume = record.ReadDoubleField(StandardActiveFields.VOLUME);
            }

            if (double.IsNaN(myPrevCumVolume)) {
                myPrevCumVolume = record.ReadDoubleField(StandardActiveFields.CumulativeVolume);
            }

            int status6 = record.ReadIntField(StandardActiveFields.STATUS6);
            statusTrade = (status6 & 8) != 0;
            foundSpecialTrade = (status6 & 1) != 0;
            // With the fix on, a trade is detected from status bits rather than from which fields
            // changed. It counts if any of the trade, FORMT or special-trade bits is set, or else
            // if STATUS1 has bit 2 set and bit 1 clear (STATUS1 = 2 counts, 3 does not).
            if (myFixForLastBarUpdate) {
                int status4 = record.ReadIntField(StandardActiveFields.MSTATUS);
                foundFormt =  ((status6 & 2) != 0) || ((status4 & int.MinValue) != 0); //FORMT bit message code set, Formt bit from MSTATUS IS SET
                foundTrade = statusTrade || foundFormt || foundSpecialTrade;
                if (!foundTrade) {
                    int status1 = record.ReadIntField(StandardActiveFields.STATUS1);
                    foundTrade = (status1 & 2) != 0 && (status1 & 1) == 0;
                }
            }
            myConditionFlag = record.ReadIntField(StandardActiveFields.CONDITION_FLAG);

            // Returning here leaves every changed-field flag false, but the status-derived flags
            // and the condition flag above are already set.
            if (changedFields.Contains(StandardActiveFields.RESERVED_AP)) {
                return;
            }
            if (changedFields.Contains(StandardActiveFields.LAST)) {
                foundLast = true;
            }
            // Without the fix, a change to TRADE_SIZE or FORMT is what marks a trade.
            if (!myFixForLastBarUpdate) {
                if (changedFields.Contains(StandardActiveFields.TRADE_SIZE)) {
                    foundTrade = true;
                }
                if (changedFields.Contains(StandardActiveFields.FORMT)) {
                    foundFormt = true;
                }
            }
            if (changedFields.Contains(StandardActiveFields.VOLUME)) {
                foundVolume = true;
            }
            if (changedFields.Contains(StandardActiveFields.CumulativeVolume)) {
                foundCumVolume = true;
            }
            if (changedFields.Contains(StandardActiveFields.LastTradeTime)) {
                foundTime = true;
            }
            if (changedFields.Contains(StandardActiveFields.BID) ||
                changedFields.Contains(StandardActiveFields.BID_VOLUME) ||
                changedFields.Contains(StandardActiveFields.BID_EXCHANGE)) {
                isBid = true;
            }
            if (changedFields.Contains(StandardActiveFields.ASK) ||
                changedFields.Contains(StandardActiveFields.ASK_VOLUME) ||
                changedFields.Contains(StandardActiveFields.ASK_EXCHANGE)) {
                isAsk = true;
            }
        }

        public override object ReadValue(ActiveRecord record, TimeSeriesField updateField) {
            Aggregation aggregation = mySupplier.Aggregation;

            // Must run first because it gives myIsCandidateForVolumeShifting a value, so the
            // .Value reads below always have one.
            UpdateShouldApplyVolumeShift(record);
            string exchangeName = (string)record.ReadField(StandardActiveFields.EXCHANGE);
            // For exchanges listed in chart.exchnocumulativevolume, the shift to CumulativeVolume
            // is skipped, but only while shift logic is on.
            bool useCurrentCumulativeVolume = myUseVolumeShiftLogic && myVOINoCumVolumeUpdate.Contains(exchangeName);

            // If no flag is set, nothing relevant changed and null is returned.
            if (statusTrade || foundLast || foundSettlement || foundTrade || foundSpecialTrade || foundFormt || foundVolume || foundCumVolume || foundTime || isBid || isAsk || reinitialize) {
                double newValue = 0;
                // Daily bars and LAST_VALUE fields take the absolute volume, not a delta. Shift
                // candidates read CumulativeVolume instead, and a negative VOLUME reading clamps
                // to 0.
                if (aggregation == Aggregation.DAILY || (FlexExchange.HasAggregationTypeFor(updateField) && FlexExchange.GetFieldAggregationType(updateField)
                                == TimeSeriesField.EAggregationType.LAST_VALUE)) {
                    double d = record.ReadDoubleField(StandardActiveFields.VOLUME);
                    if (this.myIsCandidateForVolumeShifting.Value && !useCurrentCumulativeVolume) {
                      newValue = record.ReadDoubleField(StandardActiveFields.CumulativeVolume);
                    } else {
                      newValue = Math.Max(0, Price.IsDefined(d) ? d : Price.undefined);
                    }
                } else if ((foundVolume) && (!double.IsNaN(myPrevVolume))) {
                  // For other aggregations, a changed VOLUME adds its change since the last
                  // update: baseline 1200 and VOLUME 1250 give 50 and move the baseline to 1250.
                  // Shift candidates outside the listed exchanges keep 0 and leave the baseline
                  // alone.
                  if (useCurrentCumulativeVolume || !this.myIsCandidateForVolumeShifting.Value) {
                    double current = record.ReadDoubleField(StandardActiveFields.VOLUME);
                    newValue = current - myPrevVolume;
                    myPrevVolume = current;
                  }
                } else if ((foundCumVolume) && (!double.IsNaN(myPrevCumVolume))) {
                    // The same delta rule applies to CumulativeVolume when VOLUME did not change.
                    double current = record.ReadDoubleField(StandardActiveFields.CumulativeVolume);
                    newValue = current - myPrevCumVolume;
                    myPrevCumVolume = current;
                } else if (statusTrade && !foundVolume && foundLast) {
                    // A trade that moved LAST without a volume change counts as a volume of one.
                    newValue = 1.0;
                } else if (double.IsNaN(myPrevCumVolume) && (!foundReserved) && foundTrade) {
                    // With no cumulative baseline, the trade size itself is the increment, clamped
                    // at 0.
                    newValue = Math.Max(0, record.ReadDoubleField(StandardActiveFields.TRADE_SIZE));
                }

                // With the fix on, changes to LAST, time, bid or ask no longer qualify. The block
                // is also always entered while the first volume has not yet been processed.
                if ((!myFixForLastBarUpdate &&
                     (!(!foundTrade && !foundLast && !foundSettlement && !foundVolume && !foundCumVolume && !statusTrade && ((!foundFormt || !foundSpecialTrade) && !foundSpecialTrade) &&
                        (!foundTime || isBid || isAsk)) || reinitialize))

                    || (myFixForLastBarUpdate &&
                     (!(!foundTrade && !foundSettlement && !foundVolume && !foundCumVolume && !statusTrade && ((!foundFormt || !foundSpecialTrade) && !foundSpecialTrade)) || reinitialize))

                    || !firstVolumeProcessed) {

                    // With no bars there is nothing to add to, so null is returned.
                    if (mySupplier.BarCount == 0) {
                        return null;
                    }
                    // Runs once, after OnBarsReceived. For aggregations other than daily, intraday
                    // and tick, it adds the full current volume (cumulative for shift candidates),
                    // so the first bar starts from the session total. For example, a delta of 50
                    // plus VOLUME 1250 gives 1300.
                    if (!firstVolumeProcessed && barsReceivedForTheFirstTime) {
                        if (aggregation != Aggregation.DAILY && aggregation != Aggregation.INTRADAY && aggregation != Aggregation.TICK) {
                            double currentVolume = this.myIsCandidateForVolumeShifting.Value && !useCurrentCumulativeVolume ? Math.Max(0, record.ReadDoubleField(StandardActiveFields.CumulativeVolume)) : Math.Max(0, record.ReadDoubleField(StandardActiveFields.VOLUME));
                            newValue += currentVolume;
                        }
                        // Saves the previous-day figures so AdditionalUpdate can fold them into
                        // the matching bar.
                        if (this.myIsCandidateForVolumeShifting.Value && !useCurrentCumulativeVolume) {
                            myPreviousDayVolume = record.ReadDoubleField(StandardActiveFields.VOLUME);
                            myPreviousDayCumulativeVolume = previousCumulativeVolume != null ? record.ReadDoubleField(previousCumulativeVolume) : Price.undefined;
                        }
                        firstVolumeProcessed = true;
                    }
                }

                // Condition bit 1024 discards the update: daily yields NaN and other aggregations
                // 0, and both baselines take the same value. A NaN baseline is reseeded from the
                // record on the next update, while a 0 baseline makes the next delta the full
                // current volume.
                if ((myConditionFlag & 1024) != 0) {
                    newValue = aggregation == Aggregation.DAILY ? double.NaN : 0;
                    myPrevVolume = myPrevCumVolume = newValue;
                }
                return newValue;
            }
            return null;
        }

        protected override void AdditionalUpdate(TimeSeriesField tickField, ActiveRecord record, GenericBarData newBar) {
          //Special Rules that will be applicable until any change will be done on the adaptor
          if (FlexExchange.HasAggregationTypeFor(tickField) && FlexExchange.GetFieldAggregationType(tickField) == TimeSeriesField.EAggregationType.LAST_VALUE)
            return;

          Aggregation aggregation = mySupplier.Aggregation;
          // Previous-day folding applies only to the standard volume field, and only while a
          // previous-day figure is pending.
          if (ReferenceEquals(myStandardVOIField, StandardFields.volume) ) {
            if (Price.IsDefined(myPreviousDayVolume) || Price.IsDefined(myPreviousDayCumulativeVolume)) {
              try {
                object previousVolumeDateValue = previousVolumeDateField == null ? null : record.ReadField(previousVolumeDateField);
                object previousCumVolumeDateValue = previousCumulativeVolumeDate == null ? null : record.ReadField(previousCumulativeVolumeDate);
                DateTime previousVolumeDate = previousVolumeDateValue == null ? DateTime.MinValue : (DateTime)previousVolumeDateValue;
                DateTime previousCumulativeVolumeDateValue = previousCumVolumeDateValue == null ? DateTime.MinValue : (DateTime)previousCumVolumeDateValue;
                // A date is usable only if it is set, not earlier than 1970-01-01 and not
                // DateTime.MaxValue.
                bool matchByPreviousVolumeDate = previousVolumeDate != DateTime.MinValue && previousVolumeDate >= new DateTime(1970, 1, 1) && previousVolumeDate  != DateTime.MaxValue;
                bool matchByPreviousCumulativeVolumeDate = previousCumulativeVolumeDateValue != DateTime.MinValue && previousCumulativeVolumeDateValue >= new DateTime(1970, 1, 1) && previousCumulativeVolumeDateValue != DateTime.MaxValue;
                DateTime currentTradingDay = newBar.DateTime;
                // Removing time from the previous volume dates, as over-night trading sessions will have different dates because of their start time.
                if (matchByPreviousVolumeDate || matchByPreviousCumulativeVolumeDate) {
                  previousVolumeDate = previousVolumeDate.Date;
                  // The cumulative date is used when it is usable and later than the
                  // previous-volume date. Whichever date is chosen is moved into the bar period of
                  // the current aggregation before matching.
                  if (matchByPreviousCumulativeVolumeDate && previousCumulativeVolumeDateValue > previousVolumeDate) {
                    previousCumulativeVolumeDateValue = previousCumulativeVolumeDateValue.Date;
                    previousCumulativeVolumeDateValue = DateUtils.MoveDateToAppropriatePeriod(aggregation, previousCumulativeVolumeDateValue);
                    ApplyNewVolume(newBar, currentTradingDay, previousCumulativeVolumeDateValue, myPreviousDayCumulativeVolume, tickField, aggregation);
                  }
                  else if (matchByPreviousVolumeDate) {
                    previousVolumeDate = DateUtils.MoveDateToAppropriatePeriod(aggregation, previousVolumeDate);
                    ApplyNewVolume(newBar, currentTradingDay, previousVolumeDate, myPreviousDayVolume, tickField, aggregation);
                  }
                }
                // Cleared after the attempt, so these previous-day figures are applied once.
                myPreviousDayVolume =  Price.undefined;
                myPreviousDayCumulativeVolume =  Price.undefined;
              } catch (Exception) {
                myPreviousDayVolume = Price.undefined;
              }
            }
          }
          // A daily bar whose date differs from the record's current trading date gets NaN for
          // this field.
          if (aggregation == Aggregation.DAILY) {
            DateTime currentTradingDate = (DateTime)record.ReadField(StandardActiveFields.CURRENT_TRADING_DATE);
            if (currentTradingDate != DateTime.MinValue) {
              currentTradingDate = currentTradingDate.Date;
              DateTime date = newBar.DateTime;
              if (currentTradingDate != date) {
                newBar.SetValueFor(tickField, double.NaN);
              }
            }
          }
          //Handle formt flexconfigured fields!!! example NoFormtVolume for bar aggregation > INTRADAY
          if (ReferenceEquals(myStandardVOIField, StandardFields.volume) && aggregation != Aggregation.DAILY && aggregation != Aggregation.INTRADAY && aggregation != Aggregation.TICK) {
            // For these longer aggregations, a new bar with the same DateTime as the last bar
            // carries the sum of both, e.g. 3000 and 200 give 3200. If either value is undefined,
            // the new bar is left unchanged.
            GenericBarData lastBar = mySupplier.Empty ? null : (GenericBarData)mySupplier.GetBar(mySupplier.BarCount - 1);
            if (lastBar != null) {
              if (lastBar.DateTime.Equals(newBar.DateTime)) {
                double i = lastBar.GetDoubleValueFor(tickField);
                double j = newBar.GetDoubleValueFor(tickField);
                if (Price.IsDefined(i) && Price.IsDefined(j)) {
                  newBar.SetValueFor(tickField, i + j);
                }
              }
            }
          }
        }

        /// <summary>
        /// If the previous-volume date is the new bar's date, the figure goes on the new bar.
        /// Otherwise it goes on the bar SearchForBar returns, but only if that bar's DateTime
        /// matches exactly. Daily bars take the figure as it is, and other aggregations add it to
        /// the bar's existing value.
        /// </summary>
        private void ApplyNewVolume(GenericBarData newBar, DateTime currentDay, DateTime prevVolumeDay, double prevVolume, TimeSeriesField tickField, Aggregation aggregation) {
            if (currentDay == prevVolumeDay) {
                double newBarValue = newBar.GetDoubleValueFor(tickField);
                newBar.SetValueFor(tickField, aggregation == Aggregation.DAILY ? prevVolume : newBarValue + prevVolume);
            }
            else {
                Tuple<GenericBarData, int> tuple = SearchForBar(prevVolumeDay);
                if (tuple != null && tuple.Item1.DateTime == prevVolumeDay) {
                    double barValue = (double)tuple.Item1.GetDoubleValueFor(tickField);
                    tuple.Item1.SetValueFor(tickField, aggregation == Aggregation.DAILY ? prevVolume : barValue + prevVolume);
                }
            }
        }

        /// <summary>
        /// Enables the one-time first-volume step in ReadValue.
        /// </summary>
        public override void OnBarsReceived() {
            barsReceivedForTheFirstTime = true;
        }

        /// <summary>
        /// Every field merged here is passed LAST_VALUE as its aggregation type, whatever type it
        /// is configured with.
        /// </summary>
        protected internal override void MergeDWMBars(GenericBarData barForMerge, GenericBarData newBar, TimeSeriesField tickField) {
            barForMerge.Merge(newBar, tickField, TimeSeriesField.EAggregationType.LAST_VALUE);
        }

        /// <summary>
        /// Decides once whether CumulativeVolume replaces VOLUME. The answer is false if shift
        /// logic is off or FlexDictionaryManager excludes the symbol. Otherwise it is true only for
        /// the listed categories whose option flags are defined and have bit 4096 clear.
        /// </summary>
        private void UpdateShouldApplyVolumeShift(ActiveRecord record) {
            if (this.myIsCandidateForVolumeShifting.HasValue) {
                return;
            }
            if (!myUseVolumeShiftLogic) {
                this.myIsCandidateForVolumeShifting = false;
                return;
            }
            if (FlexDictionaryManager.ShouldDisableVOIShiftFor(this.mySupplier.Symbol)) {
                this.myIsCandidateForVolumeShifting = false;
                return;
            }

            // Expired instruments take their category from CATEGORY_IF_EXPIRED.
            int category = ((bool?)record.ReadField(StandardActiveFields.EXPIRED)) == true ?
              record.ReadIntField(StandardActiveFields.CATEGORY_IF_EXPIRED) :
              record.ReadIntField(StandardActiveFields.CATEGORY);
            bool isFutureOrOption = Price.IsDefined(category) && (category == 25/*InterCommodityFuture*/ ||
              category == 2/*Options*/ || category == 3/*Warrants*/);
            int optionFlag = record.ReadIntField(StandardActiveFields.OPTION_FLAGS);
            this.myIsCandidateForVolumeShifting = isFutureOrOption && Price.IsDefined(optionFlag) && ((optionFlag & 4096/*Historical*/) == 0);
        }

        /// <summary>
        /// Loads the static settings with their defaults: special trades on, tick calculation off,
        /// shift logic off and bar fix on. The exchange list is read only when shift logic is on;
        /// otherwise it is empty.
        /// </summary>
        public static void Initialize(CommonUtility.JavaProperties initialProps) {
            myIncludeSpecialTrades = initialProps.SafeGetBool("chart.includespecialtrades", true);
            myUseTickVolumeCalculation = initialProps.SafeGetBool("chart.usetickcalcifnoconflation", false);
            myUseVolumeShiftLogic = initialProps.SafeGetBool("chart.volumeshiftlogic", false);
            myVOINoCumVolumeUpdate = initialProps.ContainsKey("chart.exchnocumulativevolume") && myUseVolumeShiftLogic ? initialProps.GetPropertyAsSet("chart.exchnocumulativevolume") : new HashSet<string>();
            myFixForLastBarUpdate = initialProps.SafeGetBool("chart.fixforbarcreation", true);
        }
    }
}
