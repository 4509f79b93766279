/*
 * Takes bar and time-and-sales batches from the server, normalizes them, and merges them into
 * myBars, which is kept in ascending StartTime order. Normalizing covers volume detection, split
 * price adjustment, DST shifting and time alignment. The first batch after a reset becomes the new
 * list and any bars held before are merged into it. Later batches are merged on top, overwriting
 * bars with the same start time. Once merged, status is updated and observers are notified.
 * Session helpers turn weekly trading sessions into canonical sessions and snap intraday bar times
 * onto session-relative periodicity steps.
 */
using System;
using System.Collections.Generic;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.charts.util;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using com.dallezo.jmaf.symbolinfo;
using LanriLia.CommonUtils;

namespace com.dallezo.jmafkit.marketcenter {
	public partial class McTimeSeries : RecordEventsAdapter, HistoryTimeSeries, TimeSeries, com.dallezo.jmaf.StatusSource, Schedule, IDisposable,
		ActiveRecordListener, TickTraverserDataSupplier, SymbolInfoListener, com.dallezo.livecharts.chart.ChartGlobalProperties.Observer,
		CloneTestable, SeriesSymbolType {
		/// <summary>
		/// Callbacks for other symbols or client data are ignored. Under the old protocol the
		/// periodicity must also match the series' own.
		/// </summary>
		public override void OnBarsSet(int clientData, String symbol, short periodicity, bool isComplete, int adjustment,
			BarData[] bars)
		{
			if (symbol.Equals(mySymbol) && clientData == myClientData) {
				if (UseNewProtocol || myPeriodicity == periodicity) {
					logger.debug("----- OnBars for symbol: " + mySymbol + (myFlexRequestField != null ? ("; field: " + myFlexRequestField.RealInternalName) : "") + "; aggregation: " + myPeriodicity + (myRequestedEndTime == DateTime.MinValue ? "" : ("; endTime: " + myRequestedEndTime.ToString("yyyy-MM-ddTHH:mm:ss"))) + " [" + bars.Length + " bars]" + (UseNewProtocol ? " NP " : " ") + (bars.Length == 0 ? "<0 bars received>" : (bars[0].StartTime.ToString("yyyy-MM-ddTHH:mm:ss") + "-" + bars[bars.Length - 1].StartTime.ToString("yyyy-MM-ddTHH:mm:ss"))));

					// Data has arrived, so the end-of-day retry counter starts over.
					myEODRetries = 0;

					// The adjustment is stored only from a complete batch.
					if (isComplete) {
						myLastAdjustment = adjustment;
					}

					// Both flags start true and are cleared as soon as one bar carries the value.
					// They end true only when no bar in the batch has volume, or no bar has
					// settlement.
					bool anyBarHasVolume = true;
					bool anyBarHasOpenInterest = true;

					// The defined-value test is used only when both UseNewProtocol and session
					// support for protocol 268 hold. Otherwise a value of zero counts as absent.
					bool isNewProtocol = McSession.SupportsProtocol(268);

					foreach (BarData bar in bars) {
						if ((!UseNewProtocol || !isNewProtocol) && bar.Volume != 0 || UseNewProtocol &&
						    isNewProtocol && Price.IsDefined(bar.Volume)) {
							anyBarHasVolume = false;
						}
						if ((!UseNewProtocol || !isNewProtocol) && bar.Settlement != 0 || UseNewProtocol &&
						    isNewProtocol && Price.IsDefined(bar.Settlement)) {
							anyBarHasOpenInterest = false;
						}
						// The scan stops early once both flags are cleared, since neither can
						// become true again.
						if (!anyBarHasVolume && !anyBarHasOpenInterest) {
							break;
						}
					}

					// Once initialized, a batch without volume is treated as volume-less only if
					// volume was already being ignored.
					if (anyBarHasVolume && initialized && !myIgnoreVolume) {
						anyBarHasVolume = false;
					}
					// Volume is either blanked in the incoming bars, or NaN volumes in the stored
					// bars are reset to 0.
					if (anyBarHasVolume) {
						foreach (BarData bar in bars) {
							bar.Volume = Price.undefined;
						}
					} else {
						for (int i = 0; i < myBars.Count; ++i) {
							BarData bar = myBars[i];
							if (Double.IsNaN(bar.Volume)) {
								bar.Volume = 0;
							}
						}
					}
					myIgnoreVolume = anyBarHasVolume;

					// Set to the first bar's start time, or to MinValue when the batch is empty.
					myLastRequestEndTime = (bars.Length == 0 ? DateTime.MinValue : bars[0].StartTime);
					List<BarData> barList = new List<BarData>();

					// The reference bar is the newest stored bar, or the newest incoming bar when
					// nothing is stored yet. A nonzero DST offset on it sets requestForCurrentDay.
					BarData recentBar = (myBars.Count == 0 ? (bars.Length != 0 ? bars[bars.Length - 1] : null) : myBars[myBars.Count - 1]);
					Boolean requestForCurrentDay = (recentBar != null)
						&& (mySymbolInfo.GetDSTOffsetFor(recentBar.StartTime) != 0);

					// Each bar is cleaned and split-adjusted. Daily-and-longer bars (negative
					// periodicity) get stale bars. New-protocol intraday bars are shifted one hour
					// when their DST offset disagrees with the reference bar. For example,
					// reference offset nonzero and bar offset 0 moves the bar back one hour.
					for (int i = 0; i < bars.Length; ++i) {
						BarData bar = AdjustPrices(CleanupBar(bars[i]));
						if (myPeriodicity < 0) {
							bar = GetStaleBarForDWM(bar);
						} else if (myPeriodicity > 0 && UseNewProtocol) {
							Int32 adjHours = mySymbolInfo.GetDSTOffsetFor(bar.StartTime);
							if (requestForCurrentDay && adjHours == 0) {
								TimeSpan offset = TimeSpan.FromHours(-1);
								bar.StartTime = bar.StartTime.Add(offset);
								bar.OpenTime = bar.OpenTime.Add(offset);
							} else if (!requestForCurrentDay && adjHours != 0) {
								TimeSpan offset = TimeSpan.FromHours(1);
								bar.StartTime = bar.StartTime.Add(offset);
								bar.OpenTime = bar.OpenTime.Add(offset);
							}
						}
						barList.Add(bar);
						myTradingDayChecker.AddTradingDay(bar.StartTime);
					}
					// Captured before merging, because merging can change myBars[0].
					DateTime timeIteratorEndTime = CollectEndTimeForCleaningTimeIterator();

					// The incoming list becomes the store, and old bars are merged in without
					// overwrite but realigned. Same-time bars are therefore combined through
					// BarData.MergeBar rather than replaced.
					if (!initialized) {
						List<BarData> oldBars = myBars;
						myBars = barList;
						MergeBars(oldBars, false, true);
						if (reinitializeDailyBarSet && myBars.Count > 0) {
							BarData lastBar = myBars[myBars.Count - 1];
							myLastBarTime = lastBar.StartTime;
						}
						initialized = true;

						if (!mySnapshotArrived
						    || (Price.IsDefined(myPrevSettle) && myAggregation != Aggregation.TICK &&
						         myAggregation != Aggregation.INTRADAY)) {
							setStatusFromFirstRecordUpdate = true;
							mySession.SendPacketToServer(FormSnapshotRequestPacket());
						}
					} else {
						// Under the new protocol, the batch counts as adding nothing when it is no
						// longer than the store and every CloseTime matches the stored bar at the
						// same index. Requesting stops and the method returns before merging.
						if (UseNewProtocol && barList.Count <= (myBars.Count)) {
							bool noMoreData = true;
							for (int i = 0; i < barList.Count; ++i) {
								if (barList[i].CloseTime != myBars[i].CloseTime) {
									// At i == 0 the index expression compares the first bar with
									// itself. So under weekly aggregation a mismatch on the first
									// bar is always skipped.
									if (myAggregation == Aggregation.WEEKLY) {
										//in case of weekly aggregation connection can return back the last bar from previous week which is still partially actualized
										//in such case ignit doesn't request more data while another week should be shown
										//let's compare last two bars close date times of barList with mybar and if it equals stop data request process
										if (barList[i].CloseTime == barList[(i > 0) ? i - 1 : i].CloseTime) {
											continue;
										}
									}
									noMoreData = false;
									break;
								}
							}

							if (noMoreData) {
								logger.info("McTimeSeries :: OnBarsSet____NO MORE DATA for" + mySymbol);
								myStopRequestingMoreData = true;
								setState(0, "OK");
								if (myFlexRequestField != null) {
									notifyObserversOfTimelineChange();
									notifyObserversOfBarsInRangeChange();
								}
								return;
							}
						}
						// Later batches replace stored bars with the same start time and insert
						// the rest in order.
						MergeBars(barList, true, false);
					}

					// For an empty old-protocol batch, requesting stops once the earliest bar, or
					// myLastDayTime, lies beyond a span from myCurrentIntervalStart. The span is
					// 350 days for weekly to yearly and 120 days for daily or intraday. For
					// example, a daily gap of 121 days stops it.
					if (!UseNewProtocol && bars.Length == 0) {
						DateTime itPeriodBound = myBars.Count > 0 ? myBars[0].StartTime : myLastDayTime;
						if (myAggregation == Aggregation.WEEKLY) {
							if (Math.Abs((itPeriodBound - myCurrentIntervalStart).TotalDays) >
							    TimeSpan.FromDays(7).TotalDays * 50 /*50 weeks*/) {
								myStopRequestingMoreData = true;
							}
						} else if (myAggregation == Aggregation.MONTHLY) {
							if (Math.Abs((itPeriodBound - myCurrentIntervalStart).TotalDays) >
							    TimeSpan.FromDays(7).TotalDays * 50 /*50 weeks*/) {
								myStopRequestingMoreData = true;
							}
						} else if (myAggregation == Aggregation.QUARTERLY) {
							if (Math.Abs((itPeriodBound - myCurrentIntervalStart).TotalDays) >
							    TimeSpan.FromDays(350).TotalDays) {
								myStopRequestingMoreData = true;
							}
						} else if (myAggregation == Aggregation.YEARLY) {
							if (Math.Abs((itPeriodBound - myCurrentIntervalStart).TotalDays) >
							    TimeSpan.FromDays(350).TotalDays) {
								myStopRequestingMoreData = true;
							}
						} else if (myAggregation == Aggregation.DAILY) {
							if (Math.Abs((itPeriodBound - myCurrentIntervalStart).TotalDays) >
							    TimeSpan.FromDays(120).TotalDays) {
								myStopRequestingMoreData = true;
							}
						} else if (myAggregation == Aggregation.INTRADAY) {
							if (Math.Abs((itPeriodBound - myCurrentIntervalStart).TotalDays) >
							    TimeSpan.FromDays(120).TotalDays) {
								myStopRequestingMoreData = true;
							}
						}
					}

					// An interval collapsed to a single instant is widened to run from the first
					// element to the last.
					if (ElementCount > 0 && myCurrentIntervalStart == myCurrentIntervalEnd) {
						myCurrentIntervalStart = getSeriesElement(0).StartTime;
						myCurrentIntervalEnd = getSeriesElement(ElementCount - 1).StartTime;
					}

					InvokeCleaningTimeIterator(timeIteratorEndTime);

					// OK is set only for a complete batch, and only when no snapshot request
					// decides the status instead.
					if (!setStatusFromFirstRecordUpdate) {
						if (isComplete) {
							setState(0, "OK");
						}
					}

					// Timeline observers are told only when extended sessions exist. Bars-in-range
					// observers are always told.
					if (myExtendedSessions != null) {
						notifyObserversOfTimelineChange();
					}

					notifyObserversOfBarsInRangeChange();
				}
			}
		}

		/// <summary>
		/// Handles tick batches only for matching client data and symbol, and only under TICK
		/// aggregation. myTickFilterType decides which tick types 0, 1 and 2 are kept.
		/// </summary>
		public override void OnTimeAndSales(int clientData, String symbol, BarData[] tics, bool hasMoreData) {
			if (myClientData != clientData) {
				return;
			}

			if (symbol.Equals(mySymbol) && myAggregation == Aggregation.TICK) {
				//filter logic
				List<BarData> newBars = new List<BarData>();
				int i = 0;
				while (i < tics.Length) {
					BarData tic = CleanupBar(tics[i++]);
					// A type 0 tick, when filter 0 or 2 is active, is kept and then paired with
					// the following tick, which is always consumed. If that tick is type 1 in the
					// same second, the ask is folded into this tick, which becomes type 3 with no
					// close or volume.
					if (tic.TicType == 0) {
						if (myTickFilterType == 0
							|| myTickFilterType == 2) {
							newBars.Add(tic);

							// Pairing is skipped when at most one tick remains, so the next loop
							// pass handles that tick on its own.
							if (i >= (tics.Length - 1)) {
								continue;
							}

							BarData nextTic = CleanupBar(tics[i++]);
							if (nextTic.TicType == 1
								&& (int)tic.StartTime.TimeOfDay.TotalSeconds == (int)nextTic.StartTime.TimeOfDay.TotalSeconds) {
								tic.Ask = nextTic.Ask;
								tic.Close = Price.undefined;
								tic.Volume = Price.undefined;
								tic.TicType = 3;
							} else {
								if (nextTic.TicType == 2) {
									nextTic.Bid = Price.undefined;
									nextTic.Ask = Price.undefined;
								} else {
									tic.Volume = Price.undefined;
								}
								// A paired type 2 tick is dropped under filter 2 and kept
								// otherwise.
								if (nextTic.TicType != 2 || myTickFilterType != 2) {
									newBars.Add(nextTic);
								}
							}
						}

					} else if (tic.TicType == 1
						&& (myTickFilterType == 0
							|| myTickFilterType == 2)) {
						newBars.Add(tic);
						continue;
					}

					// Type 2 ticks are kept under filter 0 or 1, with bid and ask cleared.
					if (tic.TicType == 2
						&& (myTickFilterType == 0
							|| myTickFilterType == 1)) {
						newBars.Add(tic);
						tic.Bid = Price.undefined;
						tic.Ask = Price.undefined;
					}
				}

				// The filtered list is reversed. A tick whose time is not after the previous one,
				// but falls in the same or a later second, is moved 1 ms past it. For example, two
				// ticks at 10:00:05.000 become .000 and .001.
				int tickCount = newBars.Count;
				List<BarData> ticsInDescendingOrder = new List<BarData>();
				BarData lastTic = null;
				for (int j = 0; j < tickCount; j++) {
					BarData tic = newBars[tickCount - j - 1];
					DateTime tickTime = tic.StartTime;
					if (lastTic != null && tickTime <= lastTic.StartTime)
					{
						DateTime lastTime = lastTic.StartTime;

						if ((int)tickTime.TimeOfDay.TotalSeconds >= (int)lastTime.TimeOfDay.TotalSeconds) {
							tic.StartTime = lastTime + TimeSpan.FromMilliseconds(1);
						}
					}
					ticsInDescendingOrder.Add(tic);

					lastTic = tic;
				}

				// On the first batch, old ticks are merged with insertPrevious false, so only
				// those at or after the newest new tick are appended. Later batches insert old
				// ticks in place.
				if (!initialized) {
					List<BarData> oldBars = myBars;
					myBars = ticsInDescendingOrder;
					MergeTicks(oldBars, false);
					initialized = true;
				} else {
					List<BarData> oldBars = myBars;
					myBars = ticsInDescendingOrder;
					MergeTicks(oldBars, true);
				}

				// Further pages are pending, so status and interval stay untouched until the last
				// one.
				if (hasMoreData) {
					return;
				}

				int lastStatus = this.Status;
				setState(0, "OK.");

				notifyObserversOfTimelineChange();

				// An empty series that was previously in status 0 asks for more data. Otherwise
				// the interval start moves to one second before the first tick.
				if (BarCount == 0 && lastStatus == 0) {
					setState(1, "Downloading");
					RequestMoreData(myCurrentIntervalStart);
				} else if (myBars.Count > 0) {
					myCurrentIntervalStart = myBars[0].StartTime;
					myCurrentIntervalStart -= TimeSpan.FromSeconds(1);
				}

				if (UseNewProtocol && tics.Length == 0 && !hasMoreData) {
					myStopRequestingMoreData = true;
				}
			}
		}

		/// <summary>
		/// Returns MinValue, meaning no walk is needed, unless the series is old-protocol intraday
		/// without all-sessions or gapless mode. It also returns MinValue with fewer than 250 bars.
		/// Otherwise it returns the earliest bar's start time.
		/// </summary>
		private DateTime CollectEndTimeForCleaningTimeIterator()
		{
			if (UseNewProtocol || (myAggregation != Aggregation.INTRADAY) || ShowAllSessionsInner || GaplessIntradayInner)
				return DateTime.MinValue;

			if (myBars.Count < 250)
				return DateTime.MinValue;
			
			return myBars[0].StartTime;
		}

		private void InvokeCleaningTimeIterator(DateTime timeIteratorEndTime)
		{
			if (timeIteratorEndTime == DateTime.MinValue || myBars.Count == 0
				|| UseNewProtocol || (myAggregation != Aggregation.INTRADAY) || ShowAllSessionsInner || GaplessIntradayInner)
				return;


			if (timeIteratorEndTime == DateTime.MinValue) {
				timeIteratorEndTime = myBars[myBars.Count - 1].StartTime;
			}
            
			DateTime startDate = myBars[0].StartTime;
			TimeIterator iter = GetSmallerOrEqualTimeIterator(startDate);
			while (iter.GetTime() < timeIteratorEndTime) {
				iter.Increment();
			}
		}


		private void InspectBars()
		{
			int[] minMinutesOfWeek = new int[7];
			int[] maxMinutesOfWeek = new int[7];
			for (int i =0; i < 7; ++i) {
				minMinutesOfWeek[i] = 1440;
				maxMinutesOfWeek[i] = 0;
			}

			for (int i = 0; i < ElementCount; ++i) {
				BarData bar = getSeriesElement(i);

				DateTime barStart = bar.StartTime;
				int dow = (int)barStart.DayOfWeek;
				int minutesOfWeek = barStart.Hour * 60 + barStart.Minute;
				if (minutesOfWeek < minMinutesOfWeek[dow]) {
					minMinutesOfWeek[dow] = minutesOfWeek;
				}
				if (minutesOfWeek > maxMinutesOfWeek[dow]) {
					maxMinutesOfWeek[dow] = minutesOfWeek;
				}
			}
		}

		private void InspectSessions(CanonicalSession[] sessions)
		{
		}

		/// <summary>
		/// Splits a minute-of-week into day, hour and minute. For example, 1530 gives "1:1:30".
		/// </summary>
		private static String WeekMinToString(int minute)
		{
			int day = minute / 60 / 24;
			minute -= day * 24 * 60;
			int hour = minute / 60;
			minute %= 60;
			return Convert.ToString(day) + ":" + hour + ":" + minute;
		}

		/// <summary>
		/// A session that ends exactly where the next begins is shortened by one minute, so the
		/// boundary minute belongs to neither. For example, start 540 length 60 followed by start
		/// 600 gives length 59. The last session is checked against END_OF_WEEK. At least one
		/// session is required.
		/// </summary>
		private CanonicalSession[] FormSessions(TradingSession[] tradingSessions)
		{
			CanonicalSession[] result = CanonicalSession.BreakDown(tradingSessions);

			//1. Fixing overlapped sessions:
			//Session separators should not belong to any sessions
			for (Int32 i = 0; i < result.Length-1; i++) {
				if (result[i].StartingMinuteOfWeek + result[i].Length == result[i+1].StartingMinuteOfWeek) {
					result[i] = new CanonicalSession(result[i].StartingMinuteOfWeek, result[i].Length-1, result[i].SessionNumber, result[i].LogicalLength); 
				}
			}

			//the last session is next to the first one, so we have to check boundaries
			CanonicalSession lastSession = result[result.Length-1];
			if (lastSession.StartingMinuteOfWeek + lastSession.Length == CanonicalSession.END_OF_WEEK) {
				result[result.Length-1] = new CanonicalSession(lastSession.StartingMinuteOfWeek, lastSession.Length-1, lastSession.SessionNumber, lastSession.LogicalLength); 
			}

			return result;
		}

		protected internal virtual bool IsInMainSession(DateTime tickTime)
		{
			return (GetParentSession(tickTime, true) != null);
		}

		/// <summary>
		/// Sessions are scanned backwards for the last one starting at or before the
		/// minute-of-week. Before the first session, the non-exact search wraps to the last
		/// session. With exactMatch, a minute past start+length yields null, so the end minute
		/// itself still matches.
		/// </summary>
		private CanonicalSession GetParentSession(DateTime tickTime, bool exactMatch)
		{
			if (myTradingSessions == null || myTradingSessions.Length == 0) {
				return null;
			}

			int minutesInsideWeek = GetMinutesInsideWeek(tickTime);

			int sIdx = myTradingSessions.Length - 1;
			for (; 0 <= sIdx; --sIdx) {
				if (myTradingSessions[sIdx].StartingMinuteOfWeek <= minutesInsideWeek) {
					break;
				}
			}

			if (sIdx == -1) {
				if (!exactMatch)
					return myTradingSessions[myTradingSessions.Length - 1]; //last session
				else
					return null;
			}

			if (exactMatch
			    && (myTradingSessions[sIdx].StartingMinuteOfWeek + myTradingSessions[sIdx].Length) < minutesInsideWeek) {
				return null;
			}

			// When the last session's LogicalLength exceeds its Length, times in session 0 are
			// attributed to the last session.
			if (sIdx == 0
			    && myTradingSessions[myTradingSessions.Length - 1].LogicalLength >
			    myTradingSessions[myTradingSessions.Length - 1].Length) {
				return myTradingSessions[myTradingSessions.Length - 1];
			}
			return myTradingSessions[sIdx];
		}

		/// <summary>
		/// Forex symbols, or times outside every session, are aligned to whole periodicity steps
		/// from the newest bar. For example, a last bar at 10:00 with periodicity 15 and a tick at
		/// 10:37 gives 10:30.
		/// </summary>
		private DateTime AlignOnSessionData(DateTime tickTime)
		{		
			var aligned = tickTime;
			//locate parent session
			CanonicalSession session = GetParentSession(tickTime, false);
			if (session == null || myIsForex) {			
				//align to local time
				if (0 < ElementCount) {
					//for intraday align on the current interval beginning.....ON LOCAL TIME
					BarData bar = getSeriesElement(ElementCount - 1);
    							
					int minutesFromLastBar = (int) (((tickTime - bar.StartTime).TotalMinutes / myPeriodicity)) * myPeriodicity;
										
					aligned = bar.StartTime;
					aligned += TimeSpan.FromMinutes(minutesFromLastBar);
				} // else return as is (no alignment needed)
			} else { 
				//align on the session periodicity
				//let's locate the origin to align on (it can be past week)
				int minutesInsideWeek = GetMinutesInsideWeek(tickTime);
				// A session that started in the previous week is moved back by END_OF_WEEK so the
				// difference stays positive. For example, session start 570, periodicity 60 and
				// tick minute 645 give dif 75, phase 60, aligned 10:30.
				int sessionStart = session.StartingMinuteOfWeek;
				if (minutesInsideWeek < sessionStart) {
					sessionStart-=CanonicalSession.END_OF_WEEK;
				}
			
				int dif = minutesInsideWeek - sessionStart;
				int times = dif / myPeriodicity;
				int phase = times * myPeriodicity;

				aligned = tickTime - TimeSpan.FromMinutes(dif) + TimeSpan.FromMinutes(phase);
				aligned = aligned.TruncatedToMinutePrecision();
			}
			return aligned;
		}

		/// <summary>
		/// The day index comes from DayMap, at 1440 minutes per day, plus the minute of the day.
		/// </summary>
		private int GetMinutesInsideWeek(DateTime t)
		{
			return (DayMap.DOWToInt(t.DayOfWeek)*24*60 + t.Hour * 60 + t.Minute);
		}

		/// <summary>
		/// Returns false for an empty array or for any session of zero length.
		/// </summary>
		private bool AreTradingSessionsValid(TradingSession[] tradingSessions)
		{
			if (tradingSessions.Length == 0) {
				return false;
			}

			for (int i = 0; i < tradingSessions.Length; ++i) {
				if (tradingSessions[i].LengthInMinutes == 0) {
					return false;
				}
			}
			return true;
		}

		// Debugging functions ------------------------------------------------//

		private static String UserFriendlyTime(int weekMinute)
		{
			// For example, 1530 gives day 1, hour 1, minute 30. A day index outside dayNames
			// returns "XXX 00:00".
			int hour = weekMinute / 60;
			int min = weekMinute % 60;
			int dow = hour / 24;
			hour = hour % 24;
			try {
				return dayNames[dow] + " " + hour + ":" + min;
			} catch (IndexOutOfRangeException) {
				return "XXX 00:00";
			}
		}

		private static String UserFriendlySession(CanonicalSession session)
		{
			// The stop time is start plus length, so it is the session's last minute as computed
			// by FormSessions.
			Int32 start = session.StartingMinuteOfWeek;
			Int32 stop = start + session.Length;
			return UserFriendlyTime(start) + " - " + UserFriendlyTime(stop);
		}

		private static void PrintUserFriendlySessions(CanonicalSession[] sessions)
		{
			for (Int32 i = 0; i < sessions.Length; i++) {
			}
		}

		// --------------------// Debugging functions //-------------------- //

		private void MergeTicks(List<BarData> newBars, bool insertPrevious)
		{
			// Merges each tick in list order. Whether earlier ticks are inserted depends on
			// insertPrevious.
			for (int i = 0; i < newBars.Count; ++i) {
				MergeTick(newBars[i], insertPrevious);
			}
		}

		/// <summary>
		/// With realignBars, each bar is re-cleaned. Old-protocol bars always align on session
		/// data. New-protocol bars do so only inside a main session, and otherwise align relative
		/// to the last bar. Split flags are recomputed after every merge.
		/// </summary>
		private void MergeBars(List<BarData> newBars, bool overwrite, bool realignBars)
		{
			for (int i = 0; i < newBars.Count; ++i) {
				if (realignBars) {
					Boolean alignOnSessionData = !UseNewProtocol || IsInMainSession(newBars[i].StartTime);
					MergeBar(CleanupBar(newBars[i], alignOnSessionData, UseNewProtocol), overwrite); //aligned on session data and no crossing sessions period
				} else {
					MergeBar(newBars[i], overwrite);
				}
			}
			MarkSplitBars();
		}
		
		/// <summary>
		/// Finds the newest stored tick at or before this one. At the end of the list the tick is
		/// appended, moved 1 ms on if its time is identical. Earlier ticks are inserted only when
		/// insertPrevious is set, and moved 1 ms past a tick in the same whole second.
		/// </summary>
		private void MergeTick(BarData bar, bool insertPrevious)
		{
			int tIdx;
			DateTime barTime = bar.StartTime;
			DateTime cmpTime = DateTime.MinValue;
			for (tIdx = myBars.Count-1; 0 <= tIdx ; --tIdx) {
				cmpTime = myBars[tIdx].StartTime;
				if (cmpTime <= barTime) {
					break;
				}
			}

			if (tIdx == (myBars.Count - 1)) {
				if (cmpTime == barTime) {
					bar.StartTime = cmpTime + TimeSpan.FromMilliseconds(1);
				}

				myBars.Add(bar);
			} else {
				if (insertPrevious) {
					if (0 <= tIdx) {
						if (cmpTime - TimeSpan.FromMilliseconds(cmpTime.Millisecond) ==
						    barTime - TimeSpan.FromMilliseconds(barTime.Millisecond)) {
							//there are some ticks that has equal sequence number
							bar.StartTime = cmpTime + TimeSpan.FromMilliseconds(1);
						}
						myBars.Insert(tIdx + 1, bar);
					} else {
						myBars.Insert(0, bar);
					}
				}
			}
		}

		/// <summary>
		/// Defaults: volume is not overwritten and new bars are allowed.
		/// </summary>
		private bool MergeBar(BarData bar, bool overwrite)
		{
			return MergeBar(bar, overwrite, false);
		}

		private bool MergeBar(BarData bar, bool overwrite, bool overwriteVolume)
		{
			return MergeBar(bar, overwrite, overwriteVolume, true);
		}

/**
 * Merges a bar into the list of bars while preserving the time order of the series. In the 
 * case where the series already has a bar that has the same time interval as the one given, the 
 * given one may or may not overwrite the current one. 
 * 
 * @param bar			the new bar
 * @param overwrite		an indication to overwrite a bar that matches the bar's time interval or to 
 * 						synthesize the new data with the existing one
 * @param overwriteVolume	used for cases when it has to overwrite just volume
 * @return				<code>true</code> if the series has been modified (inserted a new bar only)
 */
		private bool MergeBar(BarData bar, bool overwrite, bool overwriteVolume, bool allowNewBar)
		{
			// Scans from the newest bar for the last one starting at or before the new bar. Equal
			// times replace or combine. Later times insert after it. No match inserts at the
			// front. Only insertions report true.
			BarData lastBar = null;

			bool modified = false;
			int i;
			DateTime barTime = bar.StartTime;
			for (i = myBars.Count-1; 0 <= i; --i) {
				lastBar = myBars[i];
				if (lastBar.StartTime <= barTime) {
					break;
				}
			}

			if (0 <= i) {
				DateTime cmpTime = lastBar.StartTime;
				if (cmpTime < barTime) {
					if (allowNewBar) {
						myBars.Insert(i + 1, bar);
						modified = true;
					}
				} else if (cmpTime == barTime) { //bars count > 1 and new bar is close to last bar
					if (overwrite) {
						myBars.RemoveAt(i);
						myBars.Insert(i, bar);
					} else {
						BarData newBar = lastBar.MergeBar(bar, overwriteVolume);
						myBars.RemoveAt(i);
						myBars.Insert(i, newBar);
					}
				}
			} else {
				if (allowNewBar) {
					myBars.Insert(0, bar);
					modified = true;
				}
			}
			return modified;
		}
		
		/// <summary>
		/// Re-applies split adjustment and high/low clamping to every stored bar, then notifies the
		/// timeline.
		/// </summary>
		private void AdjustAllBars()
		{
			if (myBars.Count == 0) {
				return;
			}

			for (int i = 0; i < myBars.Count; ++i) {
				BarData bar = myBars[i];
				myBars[i] = AdjustPrices(bar);
			}
			notifyObserversOfTimelineChange();
		}

		/// <summary>
		/// Intraday bars with valid symbol info are rebuilt with split-adjusted prices, and
		/// OpenTime is set to StartTime. Low and high are then clamped around open and close. For
		/// example, open 10, high 9, low 11, close 10.5 becomes low 9, high 10.5.
		/// </summary>
		private BarData AdjustPrices(BarData bar)
		{
			if (mySymbolInfoArrived && mySymbolInfo.SymbolInfoValid && myPeriodicity > 0) {
				//7) the data is sent, but prices are not adjusted to splits (mySymbolInfo.setSplitDates() was not called). Solution: use the new 
				//SymbolInfo method double adjustPrice(double, Date) for all the data coming from the server.
				//<---
				double open = mySymbolInfo.AdjustPrice(bar.Open, bar.StartTime);
				double close = mySymbolInfo.AdjustPrice(bar.Close, bar.StartTime);
				double settlement = mySymbolInfo.AdjustPrice(bar.Settlement, bar.StartTime);
				double high = mySymbolInfo.AdjustPrice(bar.High, bar.StartTime);
				double low = mySymbolInfo.AdjustPrice(bar.Low, bar.StartTime);
				double ask = mySymbolInfo.AdjustPrice(bar.Ask, bar.StartTime);
				double bid = mySymbolInfo.AdjustPrice(bar.Bid, bar.StartTime);
				//--->
				bar = new BarData(bar.StartTime, bar.StartTime, open, high, low, close, settlement, bid, ask, bar.Volume, bar.OpenInt, bar.TicType);
			}
			
			//set the 'low' and 'high' according to others fields
			if (!Double.IsNaN(bar.Low)) {
				if (!Double.IsNaN(bar.Open) && (bar.Low > bar.Open)) {
					bar.Low = bar.Open;
				}
				if (!Double.IsNaN(bar.High) && (bar.Low > bar.High)) {
					bar.Low = bar.High;
				}
				if (!Double.IsNaN(bar.Close) && (bar.Low > bar.Close)) {
					bar.Low = bar.Close;
				}
			}
			if (!Double.IsNaN(bar.High)) {
				if (!Double.IsNaN(bar.Open) && (bar.High < bar.Open)) {
					bar.High = bar.Open;
				}
				if (!Double.IsNaN(bar.Low) && (bar.High < bar.Low)) {
					bar.High = bar.Low;
				}
				if (!Double.IsNaN(bar.Close) && (bar.High < bar.Close)) {
					bar.High = bar.Close;
				}
			}

			return bar;
		}

		/// <summary>
		/// All split flags are cleared first. Walking from the newest bar backwards, the bar after
		/// the first one older than dates[j] is marked, and j then advances. Dates are consumed in
		/// array order as the walk moves back in time.
		/// </summary>
		private void MarkSplitBars()
		{
			if (mySymbolInfoArrived && mySymbolInfo != null && mySymbolInfo.SymbolInfoValid && myAggregation != Aggregation.TICK) {
				DateTime[] dates = mySymbolInfo.SplitDates;
				if (dates == null) {
					return;
				}

				for (int i = 0; i < myBars.Count; ++i) {
					myBars[i].Split = false;
				}
				for (int i = myBars.Count - 1, j = 0; j < dates.Length && 0 <= i; --i) {
					if (myBars[i].StartTime < dates[j]) {
						myBars[(i < (myBars.Count - 1) ? i + 1 : i)].Split = true;
						++j;
					}
				}
			}
		}

		/// <summary>
		/// The 52-week high and low dates are used when both value and date are present, otherwise
		/// the contract dates. These are truncated to midnight. The newest bar at or before each
		/// date is flagged.
		/// </summary>
		private void MarkYearlyHighLowBars()
		{
			if (myActiveRecord != null && RecordInitialized) {
				bool high = false;
				bool low = false;

				DateTime highDate;
				if (Price.IsDefined(myActiveRecord.ReadDoubleField(StandardActiveFields.FIFTYTWO_HIGH)) && myActiveRecord.ReadField(StandardActiveFields.FIFTYTWO_HIGH_DATE) != null) {
					highDate = ((DateTime)myActiveRecord.ReadField(StandardActiveFields.FIFTYTWO_HIGH_DATE));
				} else {
					highDate = ((DateTime)myActiveRecord.ReadField(StandardActiveFields.CONTRACT_HIGH_DATE));
				}
				if (highDate != DateTime.MinValue) {
					highDate = highDate.Date;
				}

				DateTime lowDate;
				if (Price.IsDefined(myActiveRecord.ReadDoubleField(StandardActiveFields.FIFTYTWO_LOW)) && myActiveRecord.ReadField(StandardActiveFields.FIFTYTWO_LOW_DATE) != null) {
					lowDate = ((DateTime)myActiveRecord.ReadField(StandardActiveFields.FIFTYTWO_LOW_DATE));
				} else {
					lowDate = ((DateTime)myActiveRecord.ReadField(StandardActiveFields.CONTRACT_LOW_DATE));
				}
				if (lowDate != DateTime.MinValue) {
					lowDate = lowDate.Date;
				}

				for (int i = myBars.Count - 1; i >= 0; --i) {
					BarData bar = myBars[i];
					if (!high && bar.StartTime <= highDate) {
						myBars[i].YearlyHigh = true;
						high = true;
					}
					if (!low && bar.StartTime <= lowDate) {
						myBars[i].YearlyLow = true;
						low = true;
					}
					if (high && low) {
						break;
					}
				}
			}
		}

		protected internal virtual BarData CleanupBar(BarData bar)
		{
			return this.CleanupBar(bar, false, false);
		}
		
		/// <summary>
		/// Tick bars are truncated to whole seconds and keep QuoteSize as volume only for type 2.
		/// Intraday bars are aligned by session, relative to the last bar, or to the minute. For
		/// example, a last bar at 14:00 and a bar at 14:47 with periodicity 15 give 14:45 on the
		/// last bar's date.
		/// </summary>
		protected internal virtual BarData CleanupBar(BarData bar, Boolean alignOnSessionData, Boolean alignOnOutSessionData)
		{
			DateTime barStart = bar.StartTime;
			if (myAggregation == Aggregation.TICK) {
				return new BarData(barStart.TruncatedToSecondPrecision(), bar.OpenTime, bar.Open, bar.High, bar.Low,
					bar.Close, bar.Settlement, bar.Bid, bar.Ask, bar.TicType == 2 ? bar.QuoteSize : Price.undefined, Price.undefinedInt, bar.TicType) {
					SequenceNumber = bar.SequenceNumber,
					Qualifiers = bar.Qualifiers,
					Flags = bar.Flags
				};

			} else {
				if (myPeriodicity > 0) {
					//we need to align the intraday bark on the beginning to align series merger
					//otherwise we and up in a situation when time iterators for different series do not match
					DateTime finalBarTime;
					if (alignOnSessionData) { 
						finalBarTime = AlignOnSessionData(barStart);
					} else if (alignOnOutSessionData) {
						//NOTE: handle bars from past trade sessions or second day futures
						//just align them according to the last but one session's bar
						if (myBars.Count > 0) {
							DateTime lastBarTime =  this.LastBarTime;
							DateTime currentBarTime = bar.StartTime;

							long lastTotalMinutesOfADay = (long)lastBarTime.TimeOfDay.TotalMinutes;
							long currTotalMinutesOfADay = (long) currentBarTime.TimeOfDay.TotalMinutes;
							int deltaMinutes = (int)(currTotalMinutesOfADay - lastTotalMinutesOfADay)/myPeriodicity*myPeriodicity;
							lastBarTime += TimeSpan.FromMinutes(deltaMinutes);
							finalBarTime = lastBarTime;
						} else {
							finalBarTime = new DateTime(barStart.Year, barStart.Month, barStart.Day, barStart.Hour,
								barStart.Minute, 0);
						}
					} else {
						finalBarTime = new DateTime(barStart.Year, barStart.Month, barStart.Day, barStart.Hour,
							barStart.Minute, 0);
					}

					return new BarData(finalBarTime, bar.OpenTime, bar.Open, bar.High,
						bar.Low, bar.Close, bar.Settlement, Price.undefined, Price.undefined, bar.Volume);
				} else {
						DateTime cleanedBarStart = GetCleanedDateTimeForDWM(barStart);
						
					return new BarData(cleanedBarStart, cleanedBarStart, bar.Open, bar.High,
						bar.Low, bar.Close, bar.Settlement, Price.undefined, Price.undefined, bar.Volume, bar.OpenInt, bar.TicType);
				}
			}
		}

		/// <summary>
		/// The cleaned time becomes the start, and the stale time fills the OpenTime slot.
		/// </summary>
		protected internal virtual BarData GetStaleBarForDWM(BarData bar)
		{
			DateTime cleanedStartTime = GetCleanedDateTimeForDWM(bar.StartTime);
			DateTime staleTime = GetStaleDateTimeForDWM(cleanedStartTime);
			return new BarData(cleanedStartTime, staleTime, bar.Open, bar.High, bar.Low,
				bar.Close, bar.Settlement, Price.undefined, Price.undefined, bar.Volume, bar.OpenInt);
		}
	}
}
