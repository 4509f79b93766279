namespace com.dallezo.jmafkit.marketcenter
{
	using System;
	using System.Collections.Generic;
	using com.dallezo.jmaf;
	using com.dallezo.jmaf.symbolinfo;
	using CommonUtility;
	using com.dallezo.jmaf.util;
	using com.dallezo.util;
	using charts = com.dallezo.jmaf.charts;
	using tuple = com.dallezo.jmaf.tuple;
	using TradingSession = com.dallezo.jmaf.charts.util.TradingSession;
	using RenviRio;
	using LanriLia.IOHelpers;
	using LanriLia.CommonUtils;
	using System.IO;
	using LanriLia.NetworkDataHandlers;

	/// <summary>
	/// Reference-counted: Clone returns this same instance and bumps the count, and only the
	/// Dispose that brings the count to zero releases the record, the registry entry and the event
	/// subscription.
	/// </summary>
	public class McSymbolInfo : CommunicationEventsAdapter, SymbolInfoProvider, StatusSource, IDisposable, TimeZoneOffsetListener
	{
		private static readonly Logger logger = LoggerFactory.GetLogger(typeof(McSymbolInfo));
		private McSession mySession;
		private string mySymbol;
		private int myRequestID;
		private bool mySymbolInfoArrived = false;
		private bool mySymbolInfoValid = false;
		private int myReferenceCount = 1;
		private tuple.ActiveRecord myRecord;
		private TimeZoneOffset myTimeZoneOffset;
		private bool myTimeZoneOffsetKnown = false;
		private FastVector mySessionInfoListeners;
		private FastVector myStatusListeners = new FastVector();
		private int myStatus;
		private SimpleStatusDescription myStatusDescription = new SimpleStatusDescription("OK");
		private SessionInfo[] mySessionInfos = null;
		private FastVector myTradingSessions = new FastVector();
		private FastVector myHolidays = new FastVector();
		private DSTRule myDSTRule;
		private IDictionary<int?, DSTInfo> myDSTInfos = new Dictionary<int?, DSTInfo>();
		private Split[] mySplits = null;
		private bool myIsForex;
		/// <summary>
		/// Until session info arrives, one session from Monday to Sunday with start and end 0
		/// stands in, so GetParentSession has something to search.
		/// </summary>
		private charts.util.CanonicalSession[] myCanonicalSessions = charts.util.CanonicalSession.BreakDown(new TradingSession[] { new charts.util.TradingSession(charts.util.DayMap.DOWToInt(DayOfWeek.Monday), charts.util.DayMap.DOWToInt(DayOfWeek.Sunday), 0, 0) });


		private sealed class DSTInfo
		{
			private readonly McSymbolInfo outerInstance;

			internal readonly DateTime BeginDST;
			internal readonly DateTime EndDST;
			internal readonly int DSTOffset;

			public DSTInfo(McSymbolInfo outerInstance, DateTime beginDST, DateTime endDST, int dstOffset)
			{
				this.outerInstance = outerInstance;
				this.BeginDST = beginDST;
				this.EndDST = endDST;
				this.DSTOffset = dstOffset;
			}
		}

		public McSymbolInfo(McSession session, string symbol)
		{
			mySession = session;
			Symbol = symbol;
			this.myRequestID = int.MinValue;
			mySessionInfoListeners = new FastVector();
			mySession.AddCommunicationEventsListener(this);
			if (mySession.Connected)
			{
				SendRequest();
			}
			else
			{
				SetState(1, "Downloading");
			}
		}

		public object Clone()
		{
			myReferenceCount++;
			return this;
		}

		public void Dispose()
		{
			myReferenceCount--;
			if (myReferenceCount == 0)
			{
				DisposeRecord();
				mySession.RemoveSessionInfoFromRegistry(mySymbol);
				mySession.RemoveCommunicationEventsListener(this);
			}
		}

		private void DisposeRecord()
		{
			if (myRecord != null)
			{
				myRecord.Dispose();
				myRecord = null;
			}
			if (myTimeZoneOffset != null)
			{
				myTimeZoneOffset.RemoveTimeZoneOffsetListener(this);
				myTimeZoneOffset.Dispose();
				myTimeZoneOffset = null;
			}
		}

		private string Symbol
		{
			get => mySymbol;

			set
			{
				// Forex is decided by a case-insensitive "-FX" suffix; FormSessions uses it to
				// append the extra end-of-week session.
				myIsForex = value != null && value.ToUpper().EndsWith("-FX");
				// Clearing the symbol notifies listeners, while a change that differs only by case
				// is ignored.
				if ((value == null) && (mySymbol != null))
				{
					mySymbol = value;
					OnContentChanged();
				}
				else if ((value != null) && (!value.Equals(mySymbol, StringComparison.CurrentCultureIgnoreCase)))
				{
					mySymbol = value;
				}
			}
		}
		public bool SymbolInfoValid => mySymbolInfoValid;

		private void SendRequest()
		{
			lock (this)
			{
				// Once data has arrived, a reconnect does not re-request, so sessions, holidays
				// and splits keep their first values.
				if (mySymbolInfoArrived)
				{
					return;
				}
				myTradingSessions.Clear();
				myHolidays.Clear();
				SetState(1, "Downloading...");
				byte[] bs;
				MemoryStream memoryStream = new MemoryStream();
				NetworkBinaryWriter writer = new NetworkBinaryWriter(memoryStream);
				try
				{
					((BinaryWriter) writer).Write((byte) 65);
					// The request ID is stored so OnSymbolInfo can drop replies meant for another
					// request.
					myRequestID = McSession.GetAndIncrementClientData();
					writer.Write(myRequestID);
					// Write the symbol
					IOHelpers.writeByteEncodedPascalString(writer, mySymbol);
					writer.Flush();
					bs = memoryStream.ToArray();
				}
				catch (Exception)
				{
					throw;
				}
				mySession.SendPacketToServer(bs);				
			}
		}

		private void GetActiveRecord()
		{
			if ((myRecord != null) || (mySymbol == null))
			{
				return;
			}
			{
				RawSymbolName symbol = new RawSymbolName(mySymbol);
				tuple.ActiveRecordSession recordSession = mySession;
				myRecord = recordSession.GetActiveRecordFor(symbol, true);
				SymbolPropertiesSession propertiesSession = mySession;
				myTimeZoneOffset = propertiesSession.GetTimeZoneOffsetFor(symbol, true);
				myTimeZoneOffset.AddTimeZoneOffsetListener(this);
				// int.MinValue in the exchange GMT offset field means the offset is unknown.
				myTimeZoneOffsetKnown = myRecord.ReadIntField(tuple.StandardActiveFields.EXCHANGE_GMT_OFFSET) != int.MinValue;
			}
		}

		private void SetState(int code, string description)
		{
			int oldStatus = myStatus;
			myStatus = code;
			myStatusDescription = new SimpleStatusDescription(description);
			// A throwing listener is logged and skipped so the rest are still notified.
			for (int i = 0; i < myStatusListeners.Size; i++)
			{
				try
				{
					((StatusListener) myStatusListeners.Get(i)).OnStatusChanged(this, oldStatus, myStatus);
				}
				catch (Exception e)
				{
					logger.error("", e);
				}
			}
		}

		private void OnContentChanged()
		{
			SymbolInfoListener[] listeners = mySessionInfoListeners.ToArray<SymbolInfoListener>();
			for (int i = 0; i < listeners.Length; i++)
			{
				try
				{
					listeners[i].OnSymbolInfoChanged();
				}
				catch (Exception)
				{
				}
			}
		}

		private void ProcessSessionInfos()
		{
			myTradingSessions.Clear();
			if (mySessionInfos != null)
			{
				TradingSession[] ts = new TradingSession[mySessionInfos.Length];
				for (int i = 0; i < mySessionInfos.Length; i++)
				{
					SessionInfo sessionInfo = mySessionInfos[i];
					// Rotates the server day map right by one bit, moving bit 0 to bit 6. For
					// example, server value 0b0000011 becomes 0b1000001.
					int dayMap = (sessionInfo.SessionDayMap >> 1) | ((sessionInfo.SessionDayMap << 6) & 64);
					// A zero map means the server gave no days, so days are inferred from whether
					// the session crosses midnight.
					if (dayMap == 0)
					{
						// Session spans all days of week
						// The only possible way to figure out which days of week these sessions should
						// be active in is by determining if the session is in one day or crosses the day
						// boundary.
						if (!myTimeZoneOffsetKnown)
						{
							GetActiveRecord();
							if (!myTimeZoneOffsetKnown)
							{
								// Still don't know time zone offset, cannot do anything
								return;
							}
						}
						// First, determine time zone offset in minutes
						int secondsFromGmt = myTimeZoneOffset.OffsetFromUTCInMinutes;
						// Now, determine if session start and end time cross the GMT day boundary
						int sessionStartTime = sessionInfo.SessionStartTime + secondsFromGmt;
						// Each time is brought into one GMT day, the start to 0 to 1439 minutes and
						// the end to 1 to 1440, so a session that ends at midnight GMT stays on its
						// day and the start and end are compared on the same scale.
						sessionStartTime = sessionStartTime < 0 ? sessionStartTime + 1440 : sessionStartTime >= 1440 ? sessionStartTime - 1440 : sessionStartTime;
						int sessionEndTime = sessionInfo.SessionEndTime + secondsFromGmt;
						sessionEndTime = sessionEndTime <= 0 ? sessionEndTime + 1440 : sessionEndTime > 1440 ? sessionEndTime - 1440 : sessionEndTime;
						if (sessionStartTime < sessionEndTime)
						{
							// Same day session
							// Set day map to Monday-Friday
							dayMap = 31;
						}
						else
						{
							// Set day map to Sunday-Thursday
							dayMap = 79;
						}
					}
					// The stored times are the server's original start and end; the shifted values
					// only decided the day map.
					ts[i] = new TradingSession(dayMap, sessionInfo.SessionStartTime, sessionInfo.SessionEndTime);
				}
				foreach (TradingSession t in ts)
				{
					myTradingSessions.AddElement(t);
				}
				// Built only from server sessions; with no session info the default week-long
				// session stays in place.
				myCanonicalSessions = FormSessions(ts);
			}
		}

		private void ProcessSplits()
		{
			if ((mySplits != null) && (mySplits.Length > 0))
			{
				double coef = 1;
				foreach (Split split in mySplits)
				{
					if (split.SplitDivider != 0)
					{
						coef = coef * split.SplitMultiplier / split.SplitDivider;
					}
					split.SplitCoef = coef;
				}
			}
		}

		#region CommunicationEventsAdapter Implementation

		// Connection events

		public override void OnConnected()
		{
			SendRequest();
		}

		public override void OnDisconnected()
		{
			SetState(3, "OK");
		}

		// Specific events
		public override void OnSymbolInfo(int clientData, string symbol, SessionInfo[] sessionInfos, DateTime[] holidays, DSTRule dstRule, Split[] splits)
		{
			if ((!symbol.Equals(mySymbol, StringComparison.CurrentCultureIgnoreCase)) || (myRequestID != clientData))
			{
				return;
			}
			mySessionInfos = sessionInfos;
			myHolidays.Clear();
			if (holidays != null)
			{
				foreach (DateTime holiday in holidays)
				{
					myHolidays.AddElement(holiday);
				}
			}
			myDSTRule = dstRule;
			mySplits = splits;
			mySymbolInfoArrived = true;
			ProcessSessionInfos();
			ProcessSplits();
			mySymbolInfoValid = true;
			SetState(0, "OK.");
			OnContentChanged();
		}
		#endregion

		#region SymbolInfoProvider Implementation

		public int SessionCount => myTradingSessions.Size;

		public TradingSession GetTradingSession(int index)
		{
			if ((index >= 0) && (index < myTradingSessions.Size))
			{
				return (TradingSession) myTradingSessions.Get(index);
			}
			return null;
		}

		public TradingSession[] TradingSessions
		{
			get
			{
				TradingSession[] sessions = new TradingSession[SessionCount];
				myTradingSessions.CopyInto(sessions);
				return sessions;
			}
		}

		public int HolidayCount => myHolidays.Size;

		public DateTime GetHoliday(int index)
		{
			if ((index >= 0) && (index < myHolidays.Size))
			{
				return (DateTime) myHolidays.Get(index);
			}
			return DateTime.MinValue;
		}

		public DateTime[] Holidays
		{
			get
			{
				DateTime[] holidays = new DateTime[HolidayCount];
				for (int i = 0; i < myHolidays.Size; i++)
				{
					holidays[i] = (DateTime) myHolidays.Get(i);
				}
				return holidays;
			}
		}

		public int GetDSTOffsetFor(DateTime utcDateTime)
		{
			return 0;
		}

		public int GMTOffset
		{
			get
			{
				if (myDSTRule == null)
				{
					return 0;
				}
				return myDSTRule.GMTOffset;
			}
		}

		public double AdjustPrice(double priceToAdjust, DateTime forUtcDateTime)
		{
			// DateTime.MinValue means no time, and the price comes back unchanged.
			if ((mySplits != null) && (forUtcDateTime != DateTime.MinValue))
			{
				double coef = 1;
				// Walks the splits in array order and stops at the first one earlier than the
				// given time; the price is scaled by the running coefficient of the last split
				// passed.
				foreach (Split split in mySplits)
				{
					if (forUtcDateTime > split.SplitTime)
					{
						break;
					}

					coef = split.SplitCoef;
				}
				priceToAdjust *= coef;
			}

			return priceToAdjust;
		}

		public DateTime[] SplitDates
		{
			get
			{
				if (mySplits == null)
				{
					return null;
				}

				DateTime[] splitDates = new DateTime[mySplits.Length];
				for (int i = 0; i < mySplits.Length; i++)
				{
					splitDates[i] = mySplits[i].SplitTime;
				}

				return splitDates;
			}
		}

		public string GetSplitInfo(DateTime forUtcDateTime)
		{
			string result = null;

			if ((mySplits != null) && (forUtcDateTime != DateTime.MinValue))
			{
				foreach (Split split in mySplits)
				{
					if (forUtcDateTime >= split.SplitTime)
					{
						// One day is added to SplitTime for the date shown, which is formatted as
						// MM/dd/yyyy.
						DateTime splitOccuringTime = split.SplitTime + System.TimeSpan.FromDays(1);
						// The result is an HTML fragment showing divider then multiplier, and only
						// the first split at or before the time is described.
						return mySymbol + "&nbsp;(" + splitOccuringTime.ToString("MM/dd/yyyy") + "):&nbsp;&nbsp;<b>" + split.SplitDivider.ToString() + ":" + split.SplitMultiplier.ToString() + "</b>";
					}
				}
			}

			return result;
		}

		public int GetSplitDirection(DateTime forUtcDateTime)
		{
			int result = 0;

			if ((mySplits != null) && (forUtcDateTime != DateTime.MinValue))
			{
				foreach (Split split in mySplits)
				{
					if (forUtcDateTime >= split.SplitTime)
					{
						// 2 when the multiplier is greater than the divider, 1 otherwise, and 0
						// when no split is at or before the time.
						if (split.SplitMultiplier > split.SplitDivider)
						{
							result = 2;
							break;
						}
						else
						{
							result = 1;
							break;
						}
					}
				}
			}

			return result;
		}

		public void AddSymbolInfoListener(SymbolInfoListener symbolInfoListener)
		{
			if (!mySessionInfoListeners.Contains(symbolInfoListener))
			{
				mySessionInfoListeners.Add(symbolInfoListener);
			}
		}

		public void RemoveSymbolInfoListener(SymbolInfoListener symbolInfoListener)
		{
			mySessionInfoListeners.Remove(symbolInfoListener);
		}
		#endregion

		#region StatusSource Implementation

		public int Status => myStatus;

		public StatusDescription StatusDescription => myStatusDescription;

		public void AddStatusListener(StatusListener statusListener)
		{
			// Registering a listener at once reports the current status through
			// OnConnectedToSource.
			Param.Check(statusListener != null);

			myStatusListeners.Add(statusListener);
			statusListener.OnConnectedToSource(this, myStatus);
		}

		public void RemoveStatusListener(StatusListener statusListener)
		{
			Param.Check(myStatusListeners.Contains(statusListener));

			myStatusListeners.Remove(statusListener);
			statusListener.OnDisconnectedFromSource(this, myStatus);
		}

		#endregion

		private charts.util.CanonicalSession[] FormSessions(TradingSession[] tradingSessions)
		{
			charts.util.CanonicalSession[] cs = charts.util.CanonicalSession.BreakDown(tradingSessions);
			// When a session ends exactly where the next one starts, it is shortened by one minute
			// so the boundary minute belongs to one session only.
			for (int i = 0; i < cs.Length-1; i++)
			{
				if (cs[i].StartingMinuteOfWeek + cs[i].Length == cs[i+1].StartingMinuteOfWeek)
				{
					cs[i] = new charts.util.CanonicalSession(cs[i].StartingMinuteOfWeek, cs[i].Length - 1, cs[i].SessionNumber, cs[i].LogicalLength);
				}
			}
			charts.util.CanonicalSession lastSession = cs.Length > 0 ? cs[cs.Length-1] : null;
			// The same trim applies when the last session ends exactly at the end of the week.
			if (lastSession != null && lastSession.StartingMinuteOfWeek + lastSession.Length == charts.util.CanonicalSession.MinutesPerWeek)
			{
				cs[cs.Length-1] = new charts.util.CanonicalSession(lastSession.StartingMinuteOfWeek, lastSession.Length - 1, lastSession.SessionNumber, lastSession.LogicalLength);
			}

			if (myIsForex)
			{
				charts.util.CanonicalSession[] csa = cs;
				cs = new charts.util.CanonicalSession[csa.Length+1];
				Array.Copy(csa, 0, cs, 0, csa.Length);
				// For forex, a final hour of the week is added with length 59 and logical length
				// 61.
				cs[csa.Length] = new charts.util.CanonicalSession(charts.util.CanonicalSession.MinutesPerWeek - 60,
					60 - 1/* Push it off a bit to avoid tick/bar collision */, 0, 61);
			}

			return cs;
		}

		public charts.util.CanonicalSession GetParentSession(DateTime tickTime, bool exactMatch)
		{
			if ((myCanonicalSessions == null) || (myCanonicalSessions.Length == 0))
			{
				return null;
			}

			int tickTimeInMinutes = tickTime.MinutesInsideWeek();

			int i;
			// Looks for the last session whose start is not after the tick, which assumes the
			// sessions are in ascending order of start minute.
			for (i = myCanonicalSessions.Length - 1; i >= 0; i--)
			{
				if (myCanonicalSessions[i].StartingMinuteOfWeek <= tickTimeInMinutes)
				{
					break;
				}
			}
			if (i == -1)
			{
				// Occurs if the day is Saturday and the symbol has a session from 5pm to 8pm
				// We need to return the last session in that case
				return exactMatch ? null : myCanonicalSessions[myCanonicalSessions.Length - 1];
			}
			else
			{
				// Check not only against the session start, but also against the session end
				if (exactMatch && ((myCanonicalSessions[i].StartingMinuteOfWeek + myCanonicalSessions[i].Length) < tickTimeInMinutes))
				{
					return null;
				}
				// When the last session's logical length is longer than its length, it wraps past
				// the week end and also covers ticks in the first session.
				if ((i == 0) && (myCanonicalSessions[myCanonicalSessions.Length - 1].LogicalLength >
					myCanonicalSessions[myCanonicalSessions.Length - 1].Length))
				{
					// Special case for a single session wrapping around the week (seen with futures like CV)
					// Such session is split into two sessions, since charting uses a fixed number of bars
					// in a week, but the last of the visible bars extends beyond a week
					// Now, why is it nececssary to convert to the session that extends beyond week?
					// Well, because if we have symbol that has a session for last 20 minutes of the week and first
					// 20 minutes of the week and if the tick time falls inside either of these two 20 minutes chunks,
					// we cannot determine which session we should be using - the last 20 minutes of the week session,
					// or the first 20 minutes of the week session. We need a single session, hence we factor out
					// a session that extends beyond a week.
					return myCanonicalSessions[myCanonicalSessions.Length - 1];
				}
				else
				{
					// A normal case where we can return the session by index
					return myCanonicalSessions[i];
				}
			}
		}

		public void OnTimeZoneOffsetChanged(TimeZoneOffset timeZoneOffset)
		{
			if (myTimeZoneOffset != null)
			{
				myTimeZoneOffset.Dispose();
			}
			// The previous offset is disposed and a clone is kept, so the field does not depend on
			// the caller's instance.
			myTimeZoneOffset = (TimeZoneOffset) timeZoneOffset.Clone();
			myTimeZoneOffsetKnown = true;
			ProcessSessionInfos();
		}
	}
}
