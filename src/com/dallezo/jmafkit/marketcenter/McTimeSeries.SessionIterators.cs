using System;
using System.Collections;
using System.Collections.Generic;

using LanriLia.CommonUtils;


using RenviRio;

using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.charts.util;
using com.dallezo.jmaf.symbolinfo;
using com.dallezo.jmaf.tuple;

namespace com.dallezo.jmafkit.marketcenter
{
	/// <summary>
	/// Summary description for McTimeSeries.
	/// </summary>
	public partial class McTimeSeries : RecordEventsAdapter
		, HistoryTimeSeries
		, ActiveRecordListener
		, TickTraverserDataSupplier
		, SymbolInfoListener
		, com.dallezo.livecharts.chart.ChartGlobalProperties.Observer
	{
		/// <summary>
		/// Local class to hold periodicity constants.
		/// </summary>
		/// <remarks>
		/// The constant map is moved to local to maintain binary
		/// compatibility with the 3.3 SDK model.  To move this back
		/// to a shared class would breake the 3.3 compatibility.
		///
		/// Since this class is used in the SymbolInfo->calcPeriodicityStride
		/// it is shared code across C#, Java, and C++.
		/// </remarks>
		protected class Periodicity
		{
			public static short Daily			= ( short ) ( -1 );

			public static short Weekly			= ( short ) ( -2 );

			public static short Monthly			= ( short ) ( -3 );

			public static short Quarterly		= ( short ) ( -4 );

			public static short Yearly			= ( short ) ( -5 );
		}

		private interface IntradayTimeIterator : TimeIterator
		{
			bool AtSessionStart
			{
				get;
			}

			void DecrementToSessionStart();

			DateTime GetTradingDate();
		}

		private partial class PrimarySessionIntradayTimeIterator : IntradayTimeIterator
		{
			private void SetSessionInfo(DateTime weekBase)
			{
				CanonicalSession secondarySession = myTimeSeries.myExtendedSessions[mySession];
				CanonicalSession primarySession = myTimeSeries.myTradingSessions[mySession];

				{
					mySessionLogicalLength = primarySession.LogicalLength;
				}

				DateTime secondarySessionEnd   = weekBase + TimeSpan.FromMinutes(secondarySession.StartingMinuteOfWeek);
				DateTime secondarySessionStart = secondarySessionEnd + TimeSpan.FromMinutes(secondarySession.Length);

				DateTime primarySessionStart = weekBase + TimeSpan.FromMinutes(primarySession.StartingMinuteOfWeek);
				// The end is extended by the logical length only when that length is exactly one
				// minute longer than the session length; otherwise the plain length is used.
				DateTime primarySessionEnd = primarySessionStart + TimeSpan.FromMinutes(mySessionLogicalLength == (1 + primarySession.Length) ? mySessionLogicalLength : primarySession.Length);

				// The primary session is clipped so it never runs past the point computed from the
				// extended session's start plus its length.
				if (primarySessionEnd > secondarySessionStart)
				{
					primarySessionEnd = secondarySessionStart;
				}

				mySessionBeginning = primarySessionStart;

				//find first bar that is >= the session start
				int idx = myTimeSeries.findBarPositionSmallerThanOrEqualTo(primarySessionStart);

				// When no bar lies at or before the session start, the scan begins at the first
				// bar.
				if (idx == -1)
				{
					idx = 0;
				}

				while (idx < myTimeSeries.ElementCount)
				{
					DateTime barTime = myTimeSeries.getSeriesElement(idx).StartTime;
					if (barTime > primarySessionEnd)
					{
						break;
					}

					if (barTime >= primarySessionStart)
					{
						// The bar's offset from the session start is reduced modulo the
						// aggregation so the session beginning lands on the bar grid. Example:
						// with a 5-minute aggregation and a bar 7 minutes after the start, the
						// beginning moves forward by 2 minutes.
						int barToSessionStartDistanceInMinutes = ((int)(barTime - primarySessionStart).TotalMinutes);
						// A periodicity of zero is treated as one minute so the modulo never
						// divides by zero.
						int aggr = myTimeSeries.myPeriodicity!=0 ? myTimeSeries.myPeriodicity : 1;
						int modulo = barToSessionStartDistanceInMinutes % aggr;
						mySessionBeginning = primarySessionStart;
						mySessionBeginning += TimeSpan.FromMinutes (modulo);
						break;
					}

					++idx;
				}

				/// first find out all bars that precede session start....
				/// additionally we need to find out pre-session start minimum position
				preSessionBars       = new List<BarData>();
				// Pre-session bars take negative positions, so the minimum position drops by one
				// for each bar found before the session beginning.
				mySessionMinPosition = 0;
				idx = myTimeSeries.findBarPositionSmallerThanOrEqualTo(mySessionBeginning);
				// The scan walks backwards and stops at the first bar earlier than the
				// extended-session boundary, so only bars between that boundary and the session
				// beginning are collected, newest first.
				for (; idx > -1; --idx)
				{
					BarData bar = myTimeSeries.getSeriesElement(idx);
					if (bar.StartTime < secondarySessionEnd)
					{
						break;
					}
					else
					{
						if (bar.StartTime < mySessionBeginning)
						{
							preSessionBars.Add(bar);
							--mySessionMinPosition;
						}
					}
				}

				// The division rounds up so that a trailing partial bar still gets a slot.
				// Example: 65 minutes at 15-minute aggregation gives 4, bumped to 5 slots.
				int sessionLengthInMinutes = (int) (primarySessionEnd - mySessionBeginning).TotalMinutes;

				mySessionLength = sessionLengthInMinutes / myTimeSeries.myIntradayAggregation;

				// A zero-length session still gets one slot, so position 0 is always valid.
				if (sessionLengthInMinutes == 0 || ((mySessionLength) * myTimeSeries.myIntradayAggregation) < sessionLengthInMinutes)
				{
					++mySessionLength;
				}

				/// now we can easily find session end
				DateTime sessionEnd = mySessionBeginning;
				// This is the start time of the last regular slot, not the end of the session.
				sessionEnd += TimeSpan.FromMinutes((mySessionLength - 1) * myTimeSeries.myIntradayAggregation);

				/// now we need to find out how many bars are to the left (i.e. positionwise) from primary session end
				/// those bars are relevant, because they need to be overlayed over the primary series
				postSessionBars       = new List<BarData>();
				// Post-session bars take positions from the session length upward, so the maximum
				// position grows by one for each bar found after the last slot.
				mySessionMaxPosition  = mySessionLength - 1;
				idx = myTimeSeries.findBarPositionSmallerThanOrEqualTo(sessionEnd);

				// The scan starts one past the bar at or before the last slot, so that bar itself
				// is never counted as post-session.
				++idx;

				for (; idx < myTimeSeries.ElementCount; ++idx)
				{
					BarData bar = myTimeSeries.getSeriesElement(idx);
					if (bar.StartTime > secondarySessionStart)
					{
						break;
					}
					else
					{
						if (bar.StartTime > sessionEnd)
						{
							postSessionBars.Add(bar);
							++mySessionMaxPosition;
						}
					}
				}

				// Once symbol info has arrived, off-session bars are removed from the series and
				// positions collapse back to the regular slots. Observers are notified only if a
				// bar was actually removed.
				if (myTimeSeries.mySymbolInfoArrived)
				{
					bool barsRemoved = false;

					for (int i = 0; i < preSessionBars.Count; ++i)
					{
						myTimeSeries.myBars.Remove(preSessionBars[i]);
						barsRemoved = true;
					}
					preSessionBars.Clear();
					mySessionMinPosition = 0;

					for (int i = 0; i < postSessionBars.Count; ++i)
					{
						myTimeSeries.myBars.Remove(postSessionBars[i]);
						barsRemoved = true;
					}
					postSessionBars.Clear();
					mySessionMaxPosition = mySessionLength - 1;

					if (barsRemoved)
					{
						myTimeSeries.notifyObserversOfBarsInRangeChange();
					}
				}
			}

			private CanonicalSession[] getCanonicalSessionsFromOffSessionVector(ArrayList v)
			{
				if (v.Count > 0)
				{
					DateTime a = ((BarData)v[0]).StartTime;
					DateTime b = ((BarData)v[v.Count - 1]).StartTime;
					return new CanonicalSession []{ getCanonicalSessionFromDateTimeSpan(a,b) };
				}
				return null;
			}

			private CanonicalSession getCanonicalSessionFromDateTimeSpan(DateTime start, DateTime finish)
			{
				int timeInMinutes = (int)(finish-start).TotalMinutes;
				return new CanonicalSession(GetMinutesInsideWeek(start), timeInMinutes, 0);
			}

			/// <summary>
			/// Subtracting one millisecond from the session beginning plus the logical length keeps
			/// a session ending exactly at midnight on the earlier date. The exchange offset is
			/// then applied before the date is taken.
			/// </summary>
			public DateTime GetTradingDate()
			{
				DateTime tradingDate = mySessionBeginning;
				tradingDate += TimeSpan.FromMinutes(mySessionLogicalLength) - TimeSpan.FromMilliseconds(1);
				tradingDate += TimeSpan.FromMinutes(myTimeZoneOffset);
				tradingDate = tradingDate.Date; // extracting date
				return tradingDate;
			}

			/// <summary>
			/// With no holiday checker, every session counts as traded.
			/// </summary>
			private bool IsCurrentSessionTraded()
			{
				if (myHolidayChecker == null)
					return true;				

				DateTime tradingDate = mySessionBeginning;
				tradingDate += TimeSpan.FromMinutes(mySessionLogicalLength) - TimeSpan.FromMilliseconds(1);
				tradingDate += TimeSpan.FromMinutes(myTimeZoneOffset);
				DateTime dateTimeOfInterest = tradingDate;
				tradingDate = tradingDate.Date; // extracting date

				bool isCurrentSessionTraded = !myHolidayChecker.IsHoliday(tradingDate);

				if (!isCurrentSessionTraded)
				{
					/// If it is a holiday, we check whether the last pre-session bar
					/// still belongs to the Extended session. In this case we mark it
					/// as traded (because extended session is open on "holidays")
					int idx = myTimeSeries.findBarPositionSmallerThanOrEqualTo(dateTimeOfInterest);
					// A holiday session still counts as traded when the bar at or before its
					// trading-date point starts inside the session.
					if (idx >= 0 && myTimeSeries.getSeriesElement(idx).StartTime >= mySessionBeginning)
						isCurrentSessionTraded = true;
				}

				return isCurrentSessionTraded;
			}

			private int GetMinutesInsideWeek(DateTime t)
			{
				return DayMap.DOWToInt(t.DayOfWeek)*24*60 + t.Hour*60 + t.Minute;
			}

			/// <summary>
			/// Stepping past the last position moves to the next session that counts as traded,
			/// starting at its lowest position, which may be a pre-session bar.
			/// </summary>
			public void Increment()
			{
				++ mySessionPosition;

				if (mySessionPosition > mySessionMaxPosition)
				{
					// This loop never ends if no session within reach counts as traded.
					do
					{
						IncrementSession();
					} while (!IsCurrentSessionTraded());
					mySessionPosition = mySessionMinPosition;
				}
			}

			public bool AtSessionStart
			{
				get
				{
					return mySessionPosition == mySessionMinPosition;
				}
			}

			/// <summary>
			/// This always takes at least one step back, so calling it when already at the session
			/// start moves to the start of the previous traded session.
			/// </summary>
			public void DecrementToSessionStart()
			{
				do
				{
					Decrement();
				}
				while (mySessionPosition > mySessionMinPosition);
			}

			/// <summary>
			/// Stepping below the minimum moves back to the previous traded session, landing on its
			/// highest position, which may be a post-session bar.
			/// </summary>
			public void Decrement()
			{
				-- mySessionPosition;
				
				if (mySessionPosition < mySessionMinPosition)
				{
					do
					{
						DecrementSession();
					} while (!IsCurrentSessionTraded());
					mySessionPosition = mySessionMaxPosition;
				}
			}

			private void IncrementSession()
			{
				// The session index wraps around. The week base is taken from the current session
				// beginning and advances one week only when the index wraps to 0.
				mySession = (mySession+1) % myTimeSeries.myTradingSessions.Length;
				int minuteInsideWeek = GetMinutesInsideWeek(mySessionBeginning);
				DateTime weekBase = mySessionBeginning;
				weekBase -= TimeSpan.FromMinutes(minuteInsideWeek);
				if (mySession == 0) weekBase += TimeSpan.FromDays(7); // next week
				SetSessionInfo(weekBase);
			}

			private void DecrementSession()
			{
				// This mirrors IncrementSession: the week base moves back a week only when the
				// index wraps to the last session.
				mySession = (mySession-1+myTimeSeries.myTradingSessions.Length) % myTimeSeries.myTradingSessions.Length;
				int minuteInsideWeek = GetMinutesInsideWeek(mySessionBeginning);
				DateTime weekBase = mySessionBeginning;
				weekBase -= TimeSpan.FromMinutes(minuteInsideWeek);
				if (mySession == myTimeSeries.myTradingSessions.Length-1) weekBase -= TimeSpan.FromDays(7); // previous week		
				SetSessionInfo(weekBase);
			}

			public DateTime GetTime()
			{
				// Positions 0 to length-1 are computed slots. Higher positions index the
				// post-session bars, and negative positions index the pre-session bars, where -1
				// is the nearest one.
				if (mySessionPosition >= 0 && mySessionPosition < mySessionLength)
				{
					int adv = mySessionPosition * myTimeSeries.myIntradayAggregation;
					return mySessionBeginning + TimeSpan.FromMinutes(adv);
				}
				else if (mySessionPosition >= mySessionLength)
				{
					return postSessionBars[mySessionPosition - mySessionLength].StartTime;
				}
				else
				{
					return preSessionBars[-1-mySessionPosition].StartTime;
				}
			}

			public TimeIterator MakeCopy()
			{
				DateTime time = GetTime();
				// The copy is rebuilt from the current time rather than from the position fields,
				// so the constructor must map that time back to the same slot.
				return new PrimarySessionIntradayTimeIterator(myTimeSeries, myTimeZoneOffset, time, myHolidayChecker);
			}
		}

		/// <summary>
		/// This iterator steps through existing bars. Past the last bar it advances in fixed
		/// aggregation steps, so gaps between bars are never filled with empty slots.
		/// </summary>
		private class GaplessIntradayTimeIterator : TimeIterator
		{
			private McTimeSeries myTimeSeries;
			private DateTime     myCurrentDateTime;

			public GaplessIntradayTimeIterator(DateTime t, McTimeSeries timeSeries)
			{
				myTimeSeries      = timeSeries;
				myCurrentDateTime = t.TruncatedToMinutePrecision();

				int indexNearTime = myTimeSeries.findBarPositionSmallerThanOrEqualTo(myCurrentDateTime);

				if (indexNearTime >= 0)
				{
					DateTime barDateTime = myTimeSeries.GetDateTimeOf(indexNearTime);

					// A time beyond the last bar is snapped down onto the aggregation grid
					// measured from the last bar. Example: last bar 10:00, 5-minute aggregation,
					// time 10:13 gives 10:10.
					if (indexNearTime == (myTimeSeries.BarCount - 1) && myCurrentDateTime > barDateTime)
					{
						long minutesFromEndBarDateTime = (int)(myCurrentDateTime - barDateTime).TotalMinutes / myTimeSeries.IntradayMinutesAggregation;
						myCurrentDateTime = barDateTime + TimeSpan.FromMinutes(minutesFromEndBarDateTime * myTimeSeries.IntradayMinutesAggregation);
					}
					else
					{
						myCurrentDateTime = barDateTime;
					}
				}
			}

			public void Increment()
			{
				int indexNearTime = myTimeSeries.findBarPositionSmallerThanOrEqualTo(myCurrentDateTime);

				if (indexNearTime >= 0 && indexNearTime < (myTimeSeries.BarCount-1))
				{
					myCurrentDateTime = myTimeSeries.GetDateTimeOf(indexNearTime + 1);
					return;
				}

				myCurrentDateTime += TimeSpan.FromMinutes(myTimeSeries.IntradayMinutesAggregation);
			}

			public void Decrement()
			{
				// Searching one millisecond earlier finds the bar strictly before the current
				// time.
				int indexNearTime = myTimeSeries.findBarPositionSmallerThanOrEqualTo(myCurrentDateTime - TimeSpan.FromMilliseconds(1));

				if (indexNearTime >= 0)
				{
					DateTime barDateTime = myTimeSeries.GetDateTimeOf(indexNearTime);

					// Past the last bar, the iterator steps back by the aggregation rather than
					// jumping straight to the last bar.
					if (indexNearTime != (myTimeSeries.BarCount-1) || myCurrentDateTime <= barDateTime)
					{
						myCurrentDateTime = barDateTime;
						return;
					}
				}

				myCurrentDateTime -= TimeSpan.FromMinutes(myTimeSeries.IntradayMinutesAggregation);
			}

			public DateTime GetTime()
			{
				return myCurrentDateTime;
			}

			public TimeIterator MakeCopy()
			{
				return new GaplessIntradayTimeIterator(myCurrentDateTime, myTimeSeries);
			}
		}

		/// <summary>
		/// Abstraction over overnight (Trading sessions spanning both sides of midnight) sessions.
		/// 
		/// A container object aggregating OvernightSession representing sessions from Sunday to Saturday with
		/// additional functions to keep track of trading days and session existences throughout the week.
		/// 
		/// To calculate trading days for a time the an OvernightSession object checks each off the overnight
		/// session starting at the given time of day for a one day tick for the timestamp.
		/// 
		/// Overnight sessions are also used to determine trading day offsets after holidays and normal
		/// sequential trading days.
		/// </summary>
		private class OvernightSession
		{
			/**
			 * Constructor
			 */
			public OvernightSession()
			{
				ClearTimes();
			}

			/**
			 * Set the starting and ending time for this session.  Times are in UTC time zone from UTC
			 * start of the day.
			 *
			 * @param startingMinute the starting minute of this session.
			 * @param endingMinute the ending minute of this session.
			 */
			public void SetSessionTimes(int startingMinute, int endingMinute)
			{
				{
					myStartingSecond=startingMinute*60;
					myEndingSecond=endingMinute*60;
				}
			}

			/**
			 * @param secondOfDay the seconds of the day to test 0 ... ( 24*60*60 - 1 ) if it
			 * is part of this OvernightSession.
			 *
			 * @return if the passed time is part of this OvernightSession.
			 */
			public bool ContainsTime( int secondOfDay )
			{
				if ( !IsValid() )
				{
					return false;
				}

				int starting = myStartingSecond;
				// A start at or after the end means the session wraps past midnight, so the end is
				// moved into the next day. Example: start 22:00 and end 02:00 give the range 79200
				// to 93600 seconds. An unset session never contains any time.
				int ending = ( myStartingSecond >= myEndingSecond ) ? ( myEndingSecond + 24*60*60 ) : myEndingSecond;

				return ( ( starting <= secondOfDay ) && ( ending > secondOfDay ) );
			}

			/**
			 * Does this session overnight start at the begining of the week and is the only
			 * trading session on that day.
			*/
			public bool IsOnlyTradingSessionInStartingDay()
			{
				return myIsOnlyTradingSessionInStartingDay;
			}

			public void SetOnlyTradingSessionInStartingDay( bool value )
			{
				myIsOnlyTradingSessionInStartingDay = value;
			}

			public bool TradingSessionExistsInStartingDay()
			{
				return myTradingSessionExistsInStartingDay;
			}

			public void SetTradingSessionExistsInStartingDay( bool value )
			{
				myTradingSessionExistsInStartingDay = value;
			}

			/**
			 * Clear out all starting and ending times.  Resets this object to its initialized state.
			 */
			public void ClearTimes()
			{
				// int.MinValue in the start marks the session as unset; IsValid checks only the
				// start.
				myStartingSecond = int.MinValue;
				myEndingSecond   = int.MinValue;
			}

			/**
			 * @return if this sesion has a defined set of start and end times.
			 */
			public bool IsValid()
			{
				return ( myStartingSecond != int.MinValue );
			}

			private int		myStartingSecond;
			private int		myEndingSecond;
			private bool	myIsOnlyTradingSessionInStartingDay;
			private bool	myTradingSessionExistsInStartingDay;
		}

		private class OvernightSessions
		{
			public OvernightSessions()
			{
				for ( int i = 0; i < myOvernightSessions.Length; ++i )
				{
					myOvernightSessions[ i ] = new OvernightSession();
				}
			}

			/**
			 * Set the trading sessions for this OvernightSession.  The passed array is copied so
			 * later changes to the passed array to not effect the values for this object.
			 * @param tradingSessions the trading session array.
			 */
			public void SetTradingSessions( TradingSession[] tradingSessions )
			{
				myTradingSessions = new TradingSession[tradingSessions.Length];
				Array.Copy( tradingSessions, 0, myTradingSessions, 0, tradingSessions.Length );

				// Sessions are built only after both the sessions and the exchange offset are
				// known. Either setter triggers a rebuild once the other one is already present.
				if ( myExchangeOffset != int.MinValue )
				{
					//we've been given an offset to use for the default exchange offset
					CreateOvernightSessions();
				}
			}

			/**
			 * Set the UTC offset value to use for the exchange time zone.  if the main security's time
			 * zone is set then this value overrides the main security's time zone.
			 * @param utcOffset the UTC time zone value for this instrument's exchange ( without the effects
			 * of daylight savings time ) in minutes.  Default is int.MinValue which indicates that no UTC
			 * time zone offset value has been supplied to this object.
			 */
			public int ExchangeOffset
			{
				get
				{
					return myExchangeOffset;
				}

				set
				{
					myExchangeOffset = value;

					if ( myTradingSessions != null )
					{
						/// re-create overnight sessions when new TZ is about to be set
						CreateOvernightSessions();
					}
				}
			}

			/**
			 * Set the current or if time is past market close tomorrow's trading day as defined by
			 * the exchange time zone.  The date part of the passed value is extracted and used
			 * internally.
			 * @param tradingDay if this interval is a day + other defined intervals then the
			 * exchange calculated trading day for the current trading session otherwise ignored.
			 * The incoming value should be UTC time.
			 * @see #containsTime(DateTime,DateTime)
			 */
			public DateTime CurrentTradingDay
			{
				get
				{
					return myCurrentTradingDay;
				}

				set 
				{
					myCurrentTradingDay = value.Date;
				}
			}

			/**
			 * If all the exchange offset and trading sessions are defined create all the OvernightSession objects.
			 */
			private void CreateOvernightSessions()
			{
				int sessionDayIndex;

				for ( int i = 0; i < 7; ++i )
				{
					myOvernightSessions[ i ].ClearTimes();
				}

				//	an overnight session will start on friday and consume all sunday up to some set time
				//  during the early morning.

				int utcOffsetInMinutes = ( -myExchangeOffset + 24*60 ) % ( 24*60 ); //transform to GMT offset

				for ( sessionDayIndex = 0; sessionDayIndex < 7; ++sessionDayIndex )
				{
					OvernightSession overnightSession = myOvernightSessions[ sessionDayIndex ];

					// The day bit is shifted back one day for positive offsets, because the
					// UTC-day window then falls partly on the previous local day.
					TradingSession currentDayStart = new TradingSession( (int)Math.Pow( 2, ( myExchangeOffset > 0 ) ? ( ( sessionDayIndex > 0 ) ? ( sessionDayIndex - 1 ) : 6 ) : sessionDayIndex ),
																	utcOffsetInMinutes,
																	( utcOffsetInMinutes + 24*60 - 1 ) % ( 24*60 ) );
					int count = 0;
					{
						/* check to see if we have any overlapping sessions, if not then this is an overnight
						 * session that does not start on this day... sessions start on fridays and continue
						 * through sunday.  Overlapping sessions contain all trding periods that occurr
						 * in the exchange time zone.
						 */
						for ( int i = 0; i < myTradingSessions.Length; ++i )
						{
							TradingSession tradingSession = myTradingSessions[ i ];

							count += tradingSession.NumberOfOverlaps(currentDayStart);
						}

						// Records whether any session overlaps this day's full 24-hour window. The
						// count also decides below whether the overnight session is the only one
						// that day.
						overnightSession.SetTradingSessionExistsInStartingDay( count > 0 );
					}

					// This is a one-minute window just before midnight, used to detect a session
					// crossing into the next day.
					TradingSession overnightElements = new TradingSession( ( int )Math.Pow( 2, ( myExchangeOffset <= 0 ) ? ( ( sessionDayIndex + 1 ) % 7 ) : sessionDayIndex ),
																	utcOffsetInMinutes - 1,
																	utcOffsetInMinutes ); //see if we have anything before midnight

					//	if no trading session occurrs on the current day, we have a overnight session
					//	that is starting at 00:00:00.000 local exchange time on the day in sessionDayIndex
					for ( int i = 0; i < myTradingSessions.Length; ++i )
					{
						TradingSession tradingSession = myTradingSessions[ i ];

						//	this is not a session starting in the exchange and overlapping midnight
						//	back to the exchange start time.
						if ( ( tradingSession.StartingMinute == 0 ) &&
							 ( tradingSession.LengthInMinutes == (60*24) ) )
						{
							break;
						}

						if ( tradingSession.Overlaps(overnightElements) )
						{
							//	We have something after midnight, lets use the starting
							//	time of that overnight session as our local day start time.

							int localDayStart = tradingSession.StartingMinute;

							overnightSession.SetSessionTimes( localDayStart,
															( utcOffsetInMinutes < localDayStart ) ? ( 24*60 + utcOffsetInMinutes ) : utcOffsetInMinutes );

							overnightSession.SetOnlyTradingSessionInStartingDay( count == 1 );
							break;
						}
					}
				}

				myAreSessionsValid = true;
			}

			/**
			 * @return true if the exchange time zone has been set and sessions have been defined.  Nothing
			 * happens until sessions are initialized and isSessionsValid is true.
			 */
			public bool AreSessionsValid()
			{
				return myAreSessionsValid;
			}

			public bool ContainsTime( DateTime utcTime, DateTime exchangeTime )
			{
				// Once a current trading day is set, it alone decides the result: the time belongs
				// to the overnight session if its exchange date is earlier than that day.
				if ( myCurrentTradingDay != DateTime.MinValue )
				{
					DateTime exchangeDate = exchangeTime.Date;

					return ( myCurrentTradingDay > exchangeDate );
				}

				if ( myAreSessionsValid )
				{
					int dayIndex = DayMap.DOWToInt(utcTime.DayOfWeek);

					return myOvernightSessions[ dayIndex ].ContainsTime( ( utcTime.Hour * 60 * 60 ) + ( utcTime.Minute * 60 ) + utcTime.Second ) ||
							myOvernightSessions[ dayIndex ].IsOnlyTradingSessionInStartingDay();
				}

				return false;
			}

			public long DistanceFromFirstDailyBar( DateTime time )
			{
				long distanceFromFirstDailyBarInMilliseconds = 0;

				if ( myAreSessionsValid )
				{
					int dayIndex = DayMap.DOWToInt( time.DayOfWeek );

					// A Saturday with no session gives two days to the first daily bar, and a
					// Sunday with no session gives one day; every other case gives 0.
					if ( ( dayIndex == DayMap.DOWToInt( DayOfWeek.Saturday ) ) && !myOvernightSessions[ dayIndex ].TradingSessionExistsInStartingDay() )
					{
						distanceFromFirstDailyBarInMilliseconds = 2*24*60*60*1000;
					}
					else if ( ( dayIndex == DayMap.DOWToInt( DayOfWeek.Sunday ) ) && !myOvernightSessions[ dayIndex ].TradingSessionExistsInStartingDay() )
					{
						distanceFromFirstDailyBarInMilliseconds = 1*24*60*60*1000;
					}
				}

				return distanceFromFirstDailyBarInMilliseconds;
			}

			public int DayDistanceFromCurrentTradingDay( DateTime exchangeTime )
			{
				if ( myCurrentTradingDay != DateTime.MinValue )
				{
					DateTime exchangeDate = exchangeTime.Date;

					if ( myCurrentTradingDay > exchangeDate )
					{
						// The distance is in whole days and is never negative; an unset trading
						// day gives 0.
						return (int) ( myCurrentTradingDay - exchangeDate ).TotalDays;
					}
				}

				return 0;
			}

			private OvernightSession	[] myOvernightSessions = new OvernightSession[ 7 ];

			private bool				myAreSessionsValid;
			private DateTime			myCurrentTradingDay;
			private int					myExchangeOffset = int.MinValue;
			private TradingSession		[] myTradingSessions;
		}
	}
}
