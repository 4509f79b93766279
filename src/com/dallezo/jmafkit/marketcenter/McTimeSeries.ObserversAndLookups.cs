/*
 * Handles the McTimeSeries subscription request, its observer and status-listener notifications,
 * time lookups over the loaded bars, and the derivation of trading sessions. sendSubscribeQuery
 * chooses one of several binary request layouts. The choice depends on whether an end time or tick
 * aggregation was requested and on UseNewProtocol. It writes the request through a
 * NetworkBinaryWriter into a MemoryStream and passes the bytes to mySession. Time lookups read
 * myBars in index order, starting from a position found by myFinderSmallerOrEqual. When symbol
 * info becomes valid, processSessions rebuilds myTradingSessions and the widened
 * myExtendedSessions, and AdjustAllBars runs after that; observers and listeners hear of changes
 * through helpers that swallow their exceptions.
 */
using System;
using System.Collections.Generic;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;

namespace com.dallezo.jmafkit.marketcenter
{
	using Aggregation = com.dallezo.jmaf.charts.Aggregation;
	using HistoryTimeSeries = com.dallezo.jmaf.charts.HistoryTimeSeries;
	using TickTraverserDataSupplier = com.dallezo.jmaf.charts.util.TickTraverserDataSupplier;
	using TimeSeriesField = com.dallezo.jmaf.charts.TimeSeriesField;
	using ActiveRecord = com.dallezo.jmaf.tuple.ActiveRecord;
	using ActiveRecordListener = com.dallezo.jmaf.tuple.ActiveRecordListener;
	using StandardActiveFields = com.dallezo.jmaf.tuple.StandardActiveFields;
	using SymbolInfoListener = com.dallezo.jmaf.symbolinfo.SymbolInfoListener;
	using StatusListener = com.dallezo.jmaf.StatusListener;
	using StatusSource = com.dallezo.jmaf.StatusSource;
	using StatusDescription = com.dallezo.jmaf.StatusDescription;
	using TemplateRangeAndSessions = com.dallezo.jmaf.charts.timetemplate.TemplateRangeAndSessions;
	using CanonicalSession = com.dallezo.jmaf.charts.util.CanonicalSession;
	using ChartGlobalProperties = com.dallezo.livecharts.chart.ChartGlobalProperties;
	using HolidayCheckerImpl = com.dallezo.jmaf.charts.util.HolidayCheckerImpl;
	using TradingSession = com.dallezo.jmaf.charts.util.TradingSession;
	using Param = CommonUtility.Param;
	
	using SimpleStatusDescription = com.dallezo.jmaf.util.SimpleStatusDescription;
	using LanriLia;
	using IOHelpers = LanriLia.IOHelpers;
	using CommonUtils = LanriLia.CommonUtils;
	using NetworkDataHandlers = LanriLia.NetworkDataHandlers;

    /// <summary> TimeSeries that represents data received from the Market Center server
    ///  
    /// </summary>
    public partial class McTimeSeries:RecordEventsAdapter, HistoryTimeSeries, TimeSeries, StatusSource, Schedule, IDisposable, ActiveRecordListener, TickTraverserDataSupplier, SymbolInfoListener, ChartGlobalProperties.Observer, CloneTestable, SeriesSymbolType
    {
		/// <summary>
		/// A time template overrides the user's choice, so OUTSESSION=F is always sent while a
		/// template is set.
		/// </summary>
		private bool ShowAllSessionsInner
		{
			get
			{
				if(myTimeTemplate != null)
				{
					return false;
				}
				return myShowAllSessions;
			}
		}

		public bool GaplessIntraday { get { return myGaplessIntraday; } }

		private bool GaplessIntradayInner
		{
			get
			{
				return myGaplessIntraday;
			}
		}

		public bool ShowSettleAsClose { get { return myShowSettleAsClose; } }

		public int TickFilterType { get { return myTickFilterType; } }

		public bool ShowAllInfos { get { return myShowAllInfos; } }

		public TemplateRangeAndSessions TimeTemplate { get { return myTimeTemplate; } }

		/// <summary>
		/// Falls back to DEFAULT_TRADING_SESSIONS whenever processSessions has not yet produced a
		/// non-empty extended set, so callers never get null or an empty array.
		/// </summary>
		public CanonicalSession[] Sessions
		{
			get
			{
				if(myExtendedSessions != null && myExtendedSessions.Length != 0)
				{
					return myExtendedSessions;
				}
				return DEFAULT_TRADING_SESSIONS;
			}
		}

		public bool CumulativeVOI
		{
			get
			{
				return isMyCumulativeVOI;
			}
		}

		public void AddObserver(TimeSeriesObserver o)
		{
			myObservers.Add(o);
		}

		public void RemoveObserver(TimeSeriesObserver o)
		{
			myObservers.Remove(o);
		}

		/// <summary>
		/// The new listener is told the current status right away through OnConnectedToSource, so
		/// it does not have to wait for the next setState to learn it.
		/// </summary>
		public void AddStatusListener(StatusListener statusListener)
		{
			Param.Check(statusListener != null);
			myStatusListeners.Add(statusListener);
			statusListener.OnConnectedToSource(this, myStatus);
		}

		/// <summary>
		/// The listener must already be registered; it receives OnDisconnectedFromSource with the
		/// status at removal time.
		/// </summary>
		public void RemoveStatusListener(StatusListener statusListener)
		{
			Param.Check(myStatusListeners.Contains(statusListener));
			myStatusListeners.Remove(statusListener);
			statusListener.OnDisconnectedFromSource(this, myStatus);
		}

		public int Status
		{
			get
			{
				return myStatus;
			}
		}

		public StatusDescription StatusDescription
		{
			get
			{
				return myStatusDescription;
			}
		}

		/// <summary>
		/// 60 × 60 × 1000 milliseconds, which is one hour.
		/// </summary>
		private long ConvenientTimeAndSalesTimeDifference
		{
			get
			{
                return 60L * 60L * 1000L;
			}
		}

		/// <summary> Send the query to the server.
		/// 
		/// </summary>
		private void  sendSubscribeQuery()
		{
			// Only logs the request parameters; an end time of DateTime.MinValue means none was
			// requested and is left out of the message.
			logger.debug((myGetEODBidAsk ? "----- Requesting initial data for: EODBIDASK " + mySymbol : "----- Requesting initial data for: " + mySymbol) + (myFlexRequestField != null ? "; flexField: " + myFlexRequestField.RealInternalName : "") + "; aggregation: " + myPeriodicity.ToString() + (myRequestedEndTime == DateTime.MinValue ? "" : "; endTime: " + myRequestedEndTime.ToString("yyyy-MM-ddTHH:mm:ss")));
			System.IO.MemoryStream newQuery = new System.IO.MemoryStream();
			NetworkDataHandlers.NetworkBinaryWriter dOut = new NetworkDataHandlers.NetworkBinaryWriter(newQuery);
			try
			{
				// An explicit end time or tick aggregation selects the ranged layouts, which send
				// and return from inside this block; every other request falls through to the send
				// after the try.
				if(myRequestedEndTime != DateTime.MinValue || myAggregation == Aggregation.TICK)
				{
				    byte[] packetDataToSend;
					if(myAggregation == Aggregation.TICK)
					{
						// Each ranged tick request gets a fresh client-data value from McSession,
						// stored in myClientData.
						dOut.Write((byte)69);
						myClientData = McSession.GetAndIncrementClientData();
						dOut.Write(myClientData);
						IOHelpers.IOHelpers.writeByteEncodedPascalString(dOut, mySymbol);
						// all positive speical values will be replaced with now+1 as EndTime before request is sent.
						DateTime now = DateTime.UtcNow; now = CommonUtils.Extensions.TruncatedToSecondPrecision(now);
						// A missing end time, or one more than a minute past the current second,
						// is clamped to now + 1 minute. With now at 12:00:00, a requested 12:05:00
						// becomes 12:01:00, and 12:00:30 is kept.
						if(myRequestedEndTime == DateTime.MinValue || myRequestedEndTime > now + TimeSpan.FromMinutes(1))
						{
							myRequestedEndTime = now + TimeSpan.FromMinutes(1);
						}
						myCurrentIntervalEnd = myRequestedEndTime;
						// With no start time, the window covers 10 days back from the clamped end;
						// myCurrentIntervalStart/End keep the window that was actually sent.
						myCurrentIntervalStart = (myRequestedStartTime == DateTime.MinValue)?myRequestedEndTime - TimeSpan.FromDays(10):myRequestedStartTime;
						// Sessions supporting protocol 285 get epoch seconds from GetEpochSeconds;
						// older ones get the ConvertTime form of the same instants.
						if(McSession.SupportsProtocol(285))
						{
							dOut.Write(IOHelpers.IOHelpers.GetEpochSeconds(myCurrentIntervalStart));
							dOut.Write(IOHelpers.IOHelpers.GetEpochSeconds(myCurrentIntervalEnd));
						}
						else
						{
							dOut.Write(IOHelpers.IOHelpers.ConvertTime(myCurrentIntervalStart));
							dOut.Write(IOHelpers.IOHelpers.ConvertTime(myCurrentIntervalEnd));
						}
						// NTICS falls back to ourTickResponseLimit when myRequestedNBars is zero
						// or negative, so a tick request always carries a positive count.
						var args = new Dictionary<string, string>
						{
							{"NTICSEAL", "T"},
							{"NTICS", (myRequestedNBars <= 0 ? ourTickResponseLimit:myRequestedNBars).ToString()}
						};
						if(myFlexRequestField != null)
						{
							args["COLUMNS"] = myFlexRequestField.RealInternalName.ToUpperInvariant();
						}

						// send out all arguments
						dOut.Write((short) args.Count);
						foreach(string argName in args.Keys)
						{
							IOHelpers.IOHelpers.writeByteEncodedPascalString(dOut, argName);
							// Values go through writeIntEncodedPascalString for protocol 280 and
							// later, otherwise through writeByteEncodedPascalString; names always
							// use the byte form.
							if(McSession.SupportsProtocol(280))
							{
								IOHelpers.IOHelpers.writeIntEncodedPascalString(dOut, args[argName]);
							}
							else
							{
								IOHelpers.IOHelpers.writeByteEncodedPascalString(dOut, args[argName]);
							}
							logger.debug(argName + " = " + args[argName]);
						}
					}
					else if(UseNewProtocol)
					{
						// Daily-or-larger requests use a different leading byte and date fields
						// written with ConvertDate instead of time fields.
						bool isDailyOrLarger = Aggregation.IsDailyAndLarger(myAggregation);
						var args = new Dictionary<string, string>();
						args["MAXBARS"] = "2000"; // not very important this is high enough
                        if (McSession.SupportsProtocol(285))
						    args["DECIMALVOLUME"] = "TRUE";    // require volume changes to happen on the 0.1 boundary

						dOut.Write((byte)(isDailyOrLarger ? 0xa : 0xc));
						myClientData = McSession.GetAndIncrementClientData();
						dOut.Write(myClientData);
						IOHelpers.IOHelpers.writeByteEncodedPascalString(dOut, mySymbol);
                        // The start field is always present. With no start time it is a zero
                        // placeholder, and the request instead limits itself by NBARS.
                        if (myRequestedStartTime != DateTime.MinValue)
                        {
                            if (isDailyOrLarger)
                            {
                                dOut.Write(IOHelpers.IOHelpers.ConvertDate(myRequestedStartTime));
                            }
                            else if (McSession.SupportsProtocol(285))
                            {
                                dOut.Write(IOHelpers.IOHelpers.GetEpochSeconds(myRequestedStartTime));
                            }
                            else
                            {
                                dOut.Write(IOHelpers.IOHelpers.ConvertTime(myRequestedStartTime));
                            }
                        }
                        else
                        {
                            // The placeholder is a long 0L only when a start time would be written
                            // with GetEpochSeconds, namely intraday on protocol 285. Otherwise it
                            // is an int 0, so the field width matches the layout the server
                            // expects.
                            if (isDailyOrLarger || !McSession.SupportsProtocol(285))
                            {
                                dOut.Write(0);
                            }
                            else
                            {
                                dOut.Write(0L);
                            }
							// With no start time, the bar count is myRequestedNBars or
							// DefaultRequestSize when that is not positive. EOD bid/ask requests
							// are capped at EODBIDASKREQUESTSIZE.
							myCurrentNBarsRequested = myRequestedNBars <= 0 ? DefaultRequestSize : myRequestedNBars;
							if (myGetEODBidAsk && myCurrentNBarsRequested > EODBIDASKREQUESTSIZE) {
								myCurrentNBarsRequested = EODBIDASKREQUESTSIZE;
							}
							args["NBARS"] = myCurrentNBarsRequested.ToString ();
						}
						// Intraday requests carry one extra byte between the start and end fields.
						if(myAggregation == Aggregation.INTRADAY)
						{
							dOut.Write((byte)1);
						}
						// The end field follows the same three encodings as the start field, with
						// the same int or long zero placeholder when no end time was requested.
						if(myRequestedEndTime != DateTime.MinValue)
						{
							if(isDailyOrLarger)
							{
								dOut.Write(IOHelpers.IOHelpers.ConvertDate(myRequestedEndTime));
							} else if (McSession.SupportsProtocol(285)) {
                                dOut.Write(IOHelpers.IOHelpers.GetEpochSeconds(myRequestedEndTime));
							} else {
                                dOut.Write(IOHelpers.IOHelpers.ConvertTime(myRequestedEndTime));
							}
						} else if (isDailyOrLarger || !McSession.SupportsProtocol(285)) {
                            dOut.Write(0);
						} else {
                            dOut.Write(0L);
						}
						// Continuous symbols are recognised by a leading % and a ! anywhere in the
						// name; for them the request also asks for CONTCHART and FULLSEGMENT.
						if(SymbolName.StartsWith("%") && SymbolName.IndexOf('!') >= 0)  // continuous symbol with segment, need full restuls for this special locking process
						{
							args["CONTCHART"] = "T";
							args["FULLSEGMENT"] = "T";
						}
						if(Aggregation != Aggregation.INTRADAY)
						{
							string barinterval; // possible values: Daily Weekly Monthly Quarterly Yearly (existing)
							// Maps aggregation ordinals 4, 5, 10 and 11 to their BARINTV names;
							// every other non-intraday ordinal is sent as Daily.
							switch (myAggregation.Ordinal)
							{
								case 4:
									barinterval = "Weekly";
									break;
								case 5:
									barinterval = "Monthly";
									break;
								case 10:
									barinterval = "Quarterly";
									break;
								case 11:
									barinterval = "Yearly";
									break;
								default: // case 3:
									barinterval = "Daily";
									break;
							}
							args["BARINTV"] = barinterval;
							// The volume and open-interest shift flags are only added when
							// UseVolumeShiftLogic is on, and each one depends on its own candidate
							// flag.
							if(UseVolumeShiftLogic)
							{
								if(myIsCandidateForVolumeShift)
								{
									args["SHIFTVOL"] = "T";
								}
								if(myIsCandidateForOpenInterestShift)
								{
									args["SHIFTOI"] = "T";
								}
							}
						} else {
							// Intraday requests send their bar length in minutes plus any
							// user-defined session properties, and ask the server to leave out the
							// close time.
							args["BAR_LENGTH"] = myIntradayAggregation.ToString();
							FillUserDefinedSessionProperties(args);
							args["NOCLOSETIME"] = "T"; // do not include close time
						}
						if(!ShowAllSessionsInner)
						{
							args["OUTSESSION"] = "F"; // default is true
						}
						if(myGetUnadjusted)
						{
							args["SPLIT"] = "F"; // use unadjusted quotes
						}

						if(myGetEODBidAsk) 
						{ 
							args ["EODQUOTES"] = "TRUE"; // gets the EODQuote 
						} 

						// COLUMNS and HYBRID_FLEX are exclusive: a flex request field takes
						// precedence and the hybrid source is only sent when no flex field is set.
						if(myFlexRequestField != null)
						{
							args["COLUMNS"] = myFlexRequestField.RealInternalName.ToUpperInvariant();
						} else if(!string.IsNullOrEmpty(myHybridFlexDataSource))
						{
							args["HYBRID_FLEX"] = myHybridFlexDataSource;
						}
						// Dictionary enumeration order decides the order of the pairs on the wire;
						// the count written first covers every entry added above.
						dOut.Write((short)args.Count);
						foreach(KeyValuePair<string, string> entry in args )
						{
							IOHelpers.IOHelpers.writeByteEncodedPascalString(dOut,entry.Key);
                            if (McSession.SupportsProtocol(280))
							{
								IOHelpers.IOHelpers.writeIntEncodedPascalString(dOut, entry.Value);
							}
							else
							{
								IOHelpers.IOHelpers.writeByteEncodedPascalString(dOut, entry.Value);
							}
						}
					}
					else
					{
						// Older layout for a ranged non-tick request: when no start time was
						// given, the start is estimated backward from the end using the bar count.
						// With 100 five-minute intraday bars, it goes back 100 × 5 × 3 = 1500
						// minutes.
						myCurrentIntervalEnd = myRequestedEndTime;
						if(myRequestedStartTime != DateTime.MinValue)
						{
							myCurrentIntervalStart = myRequestedStartTime;
						}
						else if(myAggregation == Aggregation.INTRADAY)
						{
							myCurrentIntervalStart = myRequestedEndTime - TimeSpan.FromMinutes(myRequestedNBars * myIntradayAggregation * 3);
						}
						else if(myAggregation == Aggregation.DAILY)
						{
							// Integer arithmetic evaluates (n × 7) / 5 first: for 100 daily bars
							// that is 700 / 5 + 2 = 142 days before the end.
							myCurrentIntervalStart = myRequestedEndTime - TimeSpan.FromDays(myRequestedNBars * 7/5 + 2);
						}
						else if(myAggregation == Aggregation.WEEKLY)
						{
							myCurrentIntervalStart = myRequestedEndTime - TimeSpan.FromDays(7 * myRequestedNBars + 7);
						}
						else if(myAggregation == Aggregation.MONTHLY)
						{
							myCurrentIntervalStart = myRequestedEndTime - TimeSpan.FromDays(30 * myRequestedNBars + 30);
						}
						else if(myAggregation == Aggregation.QUARTERLY)
						{
							// Weekly, monthly, quarterly and yearly estimates add one extra period
							// of padding: for 10 quarterly bars, 10 × 122 + 122 = 1342 days.
							myCurrentIntervalStart = myRequestedEndTime - TimeSpan.FromDays(myRequestedNBars * 122 + 122);
						}
						else if(myAggregation == Aggregation.YEARLY)
						{
							myCurrentIntervalStart = myRequestedEndTime - TimeSpan.FromDays(myRequestedNBars * 365 + 365);
						}
						dOut.Write((byte)64);
						myClientData = McSession.GetAndIncrementClientData();
						dOut.Write(myClientData);
						IOHelpers.IOHelpers.writeByteEncodedPascalString(dOut, mySymbol);
						dOut.Write(myPeriodicity);
						if(McSession.SupportsProtocol(285))
						{
							dOut.Write(IOHelpers.IOHelpers.GetEpochSeconds(myCurrentIntervalStart));
							dOut.Write(IOHelpers.IOHelpers.GetEpochSeconds(myCurrentIntervalEnd));
						}
						else
						{
							dOut.Write(IOHelpers.IOHelpers.ConvertTime(myCurrentIntervalStart));
							dOut.Write(IOHelpers.IOHelpers.ConvertTime(myCurrentIntervalEnd));
						}
						// myLastAdjustment is only appended for sessions supporting protocol 260.
						if(McSession.SupportsProtocol(260))
						{
							dOut.Write(myLastAdjustment);
						}
					}
					// Flushing before ToArray makes sure every byte written through dOut is in the
					// MemoryStream when it is sent.
					dOut.Flush();
					packetDataToSend = newQuery.ToArray();
                    mySession.SendPacketToServer(packetDataToSend);
					return;
				}
				else
				{
					// Open-ended requests with no end time and no tick aggregation. Under
					// UseNewProtocol both time fields are zero placeholders, and the bar count
					// always starts from DefaultRequestSize.
					if(UseNewProtocol)
					{
						bool isDailyOrLarger = Aggregation.IsDailyAndLarger(myAggregation);
						var args = new Dictionary<string, string>();
						args["MAXBARS"] = "2000"; // not very important this is high enough
                        if (McSession.SupportsProtocol(285))
						    args["DECIMALVOLUME"] = "TRUE";    // require volume changes to happen on the 0.1 boundary
						// The argument set built here matches the one built for the ranged
						// new-protocol request, except that NBARS is always present.
						dOut.Write((byte)(isDailyOrLarger ? 0xa : 0xc));
						myClientData = McSession.GetAndIncrementClientData();
						dOut.Write(myClientData);
						IOHelpers.IOHelpers.writeByteEncodedPascalString(dOut, mySymbol);
						// Start placeholder: an int 0 for daily-or-larger requests or sessions
						// without protocol 285, otherwise a long 0L.
						if(isDailyOrLarger || !McSession.SupportsProtocol(285))
						{
							dOut.Write(0);
						}
						else
						{
							dOut.Write(0L);
						}
						if(myAggregation == Aggregation.INTRADAY)
						{
							dOut.Write((byte)1);
						}
						// End placeholder, with the same width rule as the start placeholder.
						if(isDailyOrLarger || !McSession.SupportsProtocol(285))
						{
							dOut.Write(0);
						}
						else
						{
							dOut.Write(0L);
						}

						myCurrentNBarsRequested = DefaultRequestSize;
						if (myGetEODBidAsk && myCurrentNBarsRequested > EODBIDASKREQUESTSIZE) {
							myCurrentNBarsRequested = EODBIDASKREQUESTSIZE;
						}
						args["NBARS"] = myCurrentNBarsRequested.ToString ();

						if(SymbolName.StartsWith("%") && SymbolName.IndexOf('!') >= 0)  // continuous symbol with segment, need full restuls for this special locking process
						{
							args["CONTCHART"] = "T";
							args["FULLSEGMENT"] = "T";
						}
						if(Aggregation != Aggregation.INTRADAY)
						{
							string barinterval; // possible values: Daily Weekly Monthly Quarterly Yearly (existing)
							switch (myAggregation.Ordinal)
							{
								case 4:
									barinterval = "Weekly";
									break;
								case 5:
									barinterval = "Monthly";
									break;
								case 10:
									barinterval = "Quarterly";
									break;
								case 11:
									barinterval = "Yearly";
									break;
								default: // case 3:
									barinterval = "Daily";
									break;
							}
							args["BARINTV"] = barinterval;
							if(UseVolumeShiftLogic)
							{
								if(myIsCandidateForVolumeShift)
								{
									args["SHIFTVOL"] = "T";
								}
								if(myIsCandidateForOpenInterestShift)
								{
									args["SHIFTOI"] = "T";
								}
							}
						} else {
							args["BAR_LENGTH"] = myIntradayAggregation.ToString();
							FillUserDefinedSessionProperties(args);
							args["NOCLOSETIME"] = "T"; // do not include close time
						}
						if(!ShowAllSessionsInner)
						{
							args["OUTSESSION"] = "F"; // default is true
						}
						if(myGetUnadjusted)
						{
							args["SPLIT"] = "F"; // use unadjusted quotes
						}

						if(myGetEODBidAsk) 
						{ 
							args ["EODQUOTES"] = "TRUE"; // gets the EODQuote 
						} 

						if(myFlexRequestField != null)
						{
							args["COLUMNS"] = myFlexRequestField.RealInternalName.ToUpperInvariant();
						} else if(!string.IsNullOrEmpty(myHybridFlexDataSource))
						{
							args["HYBRID_FLEX"] = myHybridFlexDataSource;
						}
						dOut.Write((short)args.Count);
						foreach(KeyValuePair<string, string> entry in args )
						{
							IOHelpers.IOHelpers.writeByteEncodedPascalString(dOut,entry.Key);
                            if (McSession.SupportsProtocol(280))
							{
								IOHelpers.IOHelpers.writeIntEncodedPascalString(dOut, entry.Value);
							}
							else
							{
								IOHelpers.IOHelpers.writeByteEncodedPascalString(dOut, entry.Value);
							}
						}
					}
					else
					{
						// Older layout for open-ended requests. Tick requests take a new
						// client-data value, while bar requests set myClientData to int.MinValue.
						if(myAggregation == Aggregation.TICK)
						{
							dOut.Write((byte)67);
							myClientData = McSession.GetAndIncrementClientData();
							dOut.Write(myClientData);
						}
						else
						{
							dOut.Write((byte)32);
							myClientData = int.MinValue;
						}
						IOHelpers.IOHelpers.writeByteEncodedPascalString(dOut, mySymbol);
						if(myAggregation == Aggregation.TICK)
						{
							// The tick window ends at the last loaded bar's start time, or at
							// myLastDayTime when there are no bars, and reaches 10 days back.
							myCurrentIntervalEnd = LastDateTime;
							myCurrentIntervalStart = myCurrentIntervalEnd;
							myCurrentIntervalStart -= TimeSpan.FromDays(10);
							if(McSession.SupportsProtocol(285))
							{
								dOut.Write(IOHelpers.IOHelpers.GetEpochSeconds(myCurrentIntervalStart));
								dOut.Write(IOHelpers.IOHelpers.GetEpochSeconds(myCurrentIntervalEnd));
							}
							else
							{
								dOut.Write(IOHelpers.IOHelpers.ConvertTime(myCurrentIntervalStart));
								dOut.Write(IOHelpers.IOHelpers.ConvertTime(myCurrentIntervalEnd));
							}
							// After the window, the tick request carries ourTickResponseLimit and
							// two trailing bytes.
							dOut.Write(ourTickResponseLimit);
							dOut.Write((byte)0);
							dOut.Write((byte)1);
						}
						else
						{
							// Non-tick open-ended requests send only the periodicity, plus
							// myLastAdjustment on protocol 260.
							dOut.Write(myPeriodicity);
							if(McSession.SupportsProtocol(260))
							{
								dOut.Write(myLastAdjustment);
							}
						}
					}
					dOut.Flush();
				}
			}
			catch(System.Exception)
			{
				throw;
			}
			// Reached only by the open-ended layouts; the ranged layouts already sent their packet
			// and returned.
			var bts = newQuery.ToArray();
			mySession.SendPacketToServer(bts);
		}
		
		/// <summary> Notifies observers of a timeline change; this is usually the result
		/// of sessions being processed
		/// </summary>
		private void  notifyObserversOfTimelineChange(System.DateTime after)
		{
			// Walks observers from last to first and swallows each observer's exception, so one
			// failing observer does not stop the others from being notified.
			int i = myObservers.Count;
			while (i-- > 0)
			{
				TimeSeriesObserver observer = myObservers[i];
				try
				{
					// The changed span is reported as DateTime.MinValue up to after; the
					// parameterless overload passes DateTime.MaxValue to cover the whole timeline.
					observer.OnTimelineChanged(this, System.DateTime.MinValue, after);
				}
				catch (System.Exception)
				{
				}
			}
		}
		
		/// <summary> Notifies observers of a timeline change; this is usually the result
		/// of sessions being processed
		/// </summary>
		protected void  notifyObserversOfTimelineChange()
		{
			notifyObserversOfTimelineChange(System.DateTime.MaxValue);
		}
		
		/// <summary> Notifies observers that data within the supplied time boundaries
		/// have changed.
		/// </summary>
		private void  notifyObserversOfBarsInRangeChange(System.DateTime rangeFirst, System.DateTime rangeLast)
		{
			// Holds the lock on this series while notifying, so every observer callback runs under
			// it.
			lock (this)
			{
				int c = myObservers.Count;
				while (c-- > 0)
				{
					TimeSeriesObserver observer = myObservers[c];
					try
					{
						observer.OnBarsInRangeChanged(this, rangeFirst, rangeLast);
					}
					catch (System.Exception)
					{
					}
				}
			}
		}
		
		/// <summary> Notifies observers that data within the supplied time boundaries
		/// have changed.
		/// </summary>
		protected void  notifyObserversOfBarsInRangeChange()
		{
			// Reports the span held in rangeMin and rangeMax.
			notifyObserversOfBarsInRangeChange(rangeMin, rangeMax);
		}
		
		/// <summary> Notifies observers of updated bars; this is the main source of live updates</summary>
		private void  onBarsUpdated()
		{
			// Reports rangeMin and rangeMax like notifyObserversOfBarsInRangeChange, but locks
			// myObservers instead of the series.
			lock (myObservers)
			{
				if (myObservers != null)
				{
					int c = myObservers.Count;
					while (c-- > 0)
					{
						TimeSeriesObserver observer = myObservers[c];
						try
						{
							observer.OnBarsInRangeChanged(this, rangeMin, rangeMax);
						}
						catch (System.Exception)
						{
						}
					}
				}
			}
		}
		
		/// <summary> Updates status and passes a notification on to all listeners</summary>
		private void  setState(int code, System.String description)
		{
			// The old code is captured before the overwrite so that listeners receive both the
			// previous and the new status.
			logger.debug("SetState for " + ToString() + ": " + myStatus.ToString() + " -> " + code.ToString());
			int old = myStatus;
			myStatus = code;
			myStatusDescription = new SimpleStatusDescription(description);
			// Listeners are called in registration order after myStatus and myStatusDescription
			// are updated, so they can read the new values through the properties. Exceptions from
			// a listener are ignored.
			for (int i = 0; i < myStatusListeners.Count; i++)
			{
				try
				{
					myStatusListeners[i].OnStatusChanged(this, old, myStatus);
				}
				catch (System.Exception)
				{
				}
			}
		}
		
		/// <summary>
		/// Uses the start time of the newest bar, falling back to myLastDayTime while myBars is
		/// empty.
		/// </summary>
		private System.DateTime LastDateTime
		{
			get
			{
				if (myBars.Count == 0)
				{
					return myLastDayTime;
				}
				else
				{
					int stop = myBars.Count;
					return myBars[stop - 1].StartTime;
				}
			}
			
		}

		/// <summary>
		/// Reads the last bar directly, so at least one bar must be loaded.
		/// </summary>
		protected System.DateTime LastBarTime
		{
			get
			{
				return myBars[myBars.Count - 1].StartTime;
			}
		}
		
		/// <summary> The primary method for bar retrieval.  
		/// 
		/// This method will return null if index is out of range.
		/// </summary>
		private BarData getSeriesElement(int index)
		{
			int count = myBars.Count;
			if (index < 0 || index >= count)
			{
				return null;
			}
			else
			{
				return myBars[index];
			}
		}
		
		private int ElementCount
		{
			get
			{
				return myBars.Count;
			}
			
		}
		
		public int BarCount
		{
			get
			{
				return ElementCount;
			}
			
		}
		
		/// <summary>
		/// Reports myStopRequestingMoreData; IsComplete gives the same answer whatever fields are
		/// asked for.
		/// </summary>
		public bool Complete
		{
			get
			{
				return myStopRequestingMoreData;
			}
			
		}

		public bool IsComplete(ICollection<TimeSeriesField> fields)
		{
			return Complete;
		}

		public bool MultiTickAspect
		{
			get
			{
				return true;
			}
			
		}

		public bool Restricting
		{
			get
			{
				// Restricting only when an active record is attached and its CATEGORY field reads
				// Price.undefinedInt.
				return myActiveRecord != null && myActiveRecord.ReadIntField(StandardActiveFields.CATEGORY) == com.dallezo.jmaf.util.Price.undefinedInt;
			}
			
		}
		public System.DateTime GetDateTimeOf(int bar)
		{
			return getSeriesElement(bar).StartTime;
		}

		public bool CanBeClonedFor(CloneTestParameters p)
		{
			// A clone needs the same aggregation, requested end time and flex field, and then the
			// checks specific to the aggregation kind below.
			if(Aggregation == p.myAggregation && myRequestedEndTime == p.myEndTime && myFlexRequestField == p.myFlexRequestField) {
				if(p.myAggregation == Aggregation.INTRADAY || p.myAggregation == Aggregation.TICKSPERBAR || p.myAggregation == Aggregation.SECONDSPERBAR || p.myAggregation == Aggregation.VOLUMESPERBAR || p.myAggregation == Aggregation.PRICESPERBAR || p.myAggregation == Aggregation.RANGEBAR)
				{
					// In the ShowAllInfos test, a series that shows all infos can serve either
					// request, while one that does not only serves requests that also do not. Time
					// templates must both be null or be equal.
					if(IntradayMinutesAggregation == p.myIntradayAggregation && ShowAllSessions == p.myShowAllSessions && GaplessIntraday == p.myIsGaplessIntraday && (ShowAllInfos || ShowAllInfos == p.myShowAllInfos) && ((TimeTemplate == null && p.myTimeTemplate == null) || (TimeTemplate != null && TimeTemplate.Equals(p.myTimeTemplate))))
					{
						if(RequestedEndTime != p.myEndTime)
						{
							return false;
						}
						return true;
					}
				}
				else if(p.myAggregation == Aggregation.TICK)
				{
					// Tick series also need a matching tick filter type.
					if(TickFilterType == p.myTickFilterType && (ShowAllInfos || ShowAllInfos == p.myShowAllInfos))
					{
						return true;
					}
				}
				else
				{
					if(ShowSettleAsClose == p.myShowSettleAsClose && (ShowAllInfos || ShowAllInfos == p.myShowAllInfos) && ((TimeTemplate == null && p.myTimeTemplate == null) || (TimeTemplate != null && TimeTemplate.Equals(p.myTimeTemplate))))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// SetTarget must come before Find because myFinderSmallerOrEqual is shared state. The
		/// search covers indexes 0 to ElementCount − 1, and callers treat −1 as no bar at or before
		/// d.
		/// </summary>
		private int findBarPositionSmallerThanOrEqualTo(DateTime d)
		{
			myFinderSmallerOrEqual.SetTarget(d);
			return myFinderSmallerOrEqual.Find(0, ElementCount - 1);
		}
		
		public DateTime GetTimeGreaterThanOrEqualTo(DateTime d, DateTime bound)
		{
            var baseTime = d;
            var limit = bound;
            var count = ElementCount;
			// The scan starts at the last bar at or before d, or at 0 when none exists, and walks
			// forward. With bars at 9:00, 9:05 and 9:10, d = 9:03 and bound = 9:30, it starts at
			// 9:00, skips it, and returns 9:05.
			var start = findBarPositionSmallerThanOrEqualTo(d);
			if(start == -1)
			{
				start = 0;
			}
			for(var i = start; i < ElementCount; i++)
			{
				var time = getSeriesElement(i).StartTime;
				// bound acts as an upper limit: the first bar past it ends the search, and bound
				// itself is returned, as it is when no bar qualifies.
				if(time > limit)
				{
					return bound;
				}
				else if(time >= baseTime)
				{
					return time;
				}
			}
			return bound;
		}
		
		public DateTime GetTimeLessThan(DateTime d, DateTime bound)
		{
            // With no bars there is nothing to scan, so bound, the lower limit here, is returned.
            if (ElementCount == 0) { return bound; }
            
			var baseTime = d;
			var limit = bound;
			
			// Walks backward from the last bar at or before d. With bars at 9:00 and 9:05, d =
			// 9:05 and bound = 8:00, 9:05 is not strictly earlier, so 9:00 is returned. A start of
			// −1 skips the loop and returns bound.
			for(int i = findBarPositionSmallerThanOrEqualTo(d); i >= 0; i--)
			{
				var time = getSeriesElement(i).StartTime;
				if(time < limit)
				{
					return bound;
				}
				else if(time < baseTime)
				{
					return time;
				}
			}
			return bound;
		}
		public DateTime GetTimeLessThanOrEqualTo(DateTime d, DateTime bound)
		{
            if (ElementCount == 0) { return bound; }

			var baseTime = d;
			var limit = bound;
			
			// Same backward walk as GetTimeLessThan, but a bar at exactly d qualifies. With the
			// same bars and d = 9:05, the result is 9:05.
			for(var i = findBarPositionSmallerThanOrEqualTo(d); i >= 0; i--)
			{
				var time = getSeriesElement(i).StartTime;
				if(time < limit)
				{
					return bound;
				}
				else if(time <= baseTime)
				{
					return time;
				}
			}
			return bound;
		}

		public void OnSymbolInfoChanged()
		{
			// Invalid symbol info is ignored. Once it is valid, sessions are rebuilt before
			// AdjustAllBars runs, and a snapshot is only requested for non-tick series with no
			// active record yet.
			if(mySymbolInfo.SymbolInfoValid)
			{
				processSessions();
				mySymbolInfoArrived = true;
				if(myAggregation != Aggregation.TICK && !ActiveRecordReferenced)
				{
					SendSnapshotRequest();
				}
				AdjustAllBars();
			}
		}

		protected bool ActiveRecordReferenced { get { return myActiveRecord != null; } }

		/// <summary> Processes the data received in mySymbolInfo to find out when each
		/// daily or intraday bar should start and end.</summary>
		private void  processSessions()
		{
			// A template with its own sessions cannot be applied until the exchange offset is
			// known. Returning here also leaves myTimeTemplateProcessed unset.
			if(myTimeTemplate != null && !myTimeTemplate.SessionsAutomaticOrNotUsed && myUTCExchangeOffset == INT_CLEAR)
			{
				return;
			}
            // Overnight sessions are only filled while they are not yet valid. Template sessions
            // use the exchange offset, or 0 when it is INT_CLEAR or INT_UNBOUND.
            if (!myOvernightSessions.AreSessionsValid())
            {
                myOvernightSessions.SetTradingSessions((myTimeTemplate == null || myTimeTemplate.SessionsAutomaticOrNotUsed) ? mySymbolInfo.TradingSessions : myTimeTemplate.GetTradingSessions((myUTCExchangeOffset == INT_CLEAR || myUTCExchangeOffset == INT_UNBOUND) ? 0 : myUTCExchangeOffset));
            }
            // No holidays means no checker, so myHolidayChecker can be null.
            myHolidayChecker = mySymbolInfo.HolidayCount == 0 ? null : new HolidayCheckerImpl(mySymbolInfo.Holidays);
            var myPrimarySessions = (myTimeTemplate == null || myTimeTemplate.SessionsAutomaticOrNotUsed) ? mySymbolInfo.TradingSessions : myTimeTemplate.GetTradingSessions((myUTCExchangeOffset == INT_CLEAR || myUTCExchangeOffset == INT_UNBOUND) ? 0 : myUTCExchangeOffset);
            if(myAggregation == Aggregation.TICK)
            {
                // Tick series replace their sessions only when the primary sessions pass
                // validation.
                if(AreTradingSessionsValid(myPrimarySessions))
                {
                    myTradingSessions = FormSessions(myPrimarySessions);
                    notifyObserversOfTimelineChange();
                }
            }
            else if(myPeriodicity > 0)
            {
                var aConvertedSessions = FormSessions(myPrimarySessions);
                InspectSessions(aConvertedSessions);
                myTradingSessions = aConvertedSessions;
                myExtendedSessions = new CanonicalSession[aConvertedSessions.Length];
                Array.Copy(myTradingSessions, 0, myExtendedSessions, 0, myTradingSessions.Length);
                // Each gap between consecutive sessions is split so that the next session starts
                // earlier by a whole number of bars. With a session from 570 of length 390, a next
                // start of 1980 and 60-minute bars, diff = 1020, half = 510, move = 480 and keep =
                // 539.
                for(var i = 0; i < myExtendedSessions.Length - 1; i++)
                {
                    var diff = myExtendedSessions[i + 1].StartingMinuteOfWeek - myExtendedSessions[i].StartingMinuteOfWeek - myExtendedSessions[i].Length;
                    var half = diff / 2;
                    var move = half - half % myIntradayAggregation;
                    var keep = diff - move- 1;
                    // The first session is stretched back to minute 0 of the week. In the example
                    // above its length becomes 390 + 570 + 539 = 1499.
                    if(i == 0)
                    {
                        myExtendedSessions[i] = new CanonicalSession(0, (myExtendedSessions[i].Length + myExtendedSessions[i].StartingMinuteOfWeek + keep), myExtendedSessions[i].SessionNumber);
                    }
                    else
                    {
                        myExtendedSessions[i] = new CanonicalSession(myExtendedSessions[i].StartingMinuteOfWeek, (myExtendedSessions[i].Length + keep), myExtendedSessions[i].SessionNumber);
                    }

                    if(i == myExtendedSessions.Length - 2)  // last interation of session
                    {
                        var logicalAdjustment = 0;
                        // A late-week session past minute 8640 that already has a logical length
                        // beyond its real length gets the first session's length added back after
                        // it is rebuilt.
                        if(myExtendedSessions[i + 1].StartingMinuteOfWeek > 8640 && myExtendedSessions[i + 1].LogicalLength > myExtendedSessions[i + 1].Length) // sunday session can't have a logical length extend to extenedSession[0], it's really the friday close value
                        {
                            logicalAdjustment = myExtendedSessions[0].Length;
                        }
                        // The last session is moved earlier by move and stretched to minute 10079,
                        // the last minute of the 10080-minute week.
                        myExtendedSessions[i + 1] = new CanonicalSession(myExtendedSessions[i + 1].StartingMinuteOfWeek - move, 10080 - (myExtendedSessions[i + 1].StartingMinuteOfWeek - move) - 1, myExtendedSessions[i + 1].SessionNumber);
                        if(logicalAdjustment > 0)
                        {
                            myExtendedSessions[i + 1].AddLogicalLength(logicalAdjustment);
                        }
                    }
                    else
                    {
                        // Other next sessions start move minutes earlier and grow by the same
                        // amount, so their end minute stays the same.
                        myExtendedSessions[i + 1] = new CanonicalSession(myExtendedSessions[i + 1].StartingMinuteOfWeek - move, (myExtendedSessions[i + 1].Length + move), myExtendedSessions[i + 1].SessionNumber);
                    }
                }
                InspectSessions(myExtendedSessions);
                // Observers only need a timeline change once bars exist to be laid out on the new
                // sessions.
                if(myBars.Count > 0)
                {
                    notifyObserversOfTimelineChange();
                }
            }
			// Mirrors the early-return condition: a template with its own sessions counts as
			// processed once a known exchange offset has been applied.
			if (myTimeTemplate != null && !myTimeTemplate.SessionsAutomaticOrNotUsed && myUTCExchangeOffset != INT_CLEAR) {
				myTimeTemplateProcessed = true;
			}
		}
    }
}
