/*
 * Builds a bid and ask depth view for one symbol from a list of related symbols, with one record
 * per listed symbol and each record contributing at most one bid and one ask row. The symbol list
 * provider drives the lifecycle: on CONNECTED the records are rebuilt, and field changes then flow
 * from each record through ExtractBid or ExtractAsk into the sorted lists. Status and depth
 * listeners are notified afterwards. The statusListenersNotified flag is shared by the delayed
 * timer callback and NotifyListenersContentChanged, so listeners hear of CONNECTED once, from
 * whichever comes first.
 */
using com.dallezo.jmaf.marketdepth;
using System;
using System.Collections.Generic;
using RenviRio;
using com.dallezo.util;
using com.dallezo.livecharts.runtime;
using com.dallezo.jmaf.symbollists;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.session;
using com.dallezo.jmaf.util;
using Runnable = LanriLia.Runnnable.Runnable;

namespace com.dallezo.jmaf.marketdepth
{

	/// <summary>
	/// Serves as both a status source for its own listeners and a status listener on the symbol
	/// list provider, whose status it reports as its own.
	/// </summary>
	public class MarketDepthRegionalsProvider : MarketDepthProvider, StatusSource, IDisposable, StatusListener
	{
		public MarketDepthRegionalsProvider(Session session, string symbol)
		{
			mySession = session;
			logger.info("Creating MarketDepthRegionalsProvider for " + symbol);
			// The session must also be a SymbolListSession; the cast gives null otherwise, and the
			// call then fails.
			SymbolListProvider provider = (session as SymbolListSession).GetSymbolListsProvider(symbol, 2);

			symbolListProvider = provider;
			symbolListProvider.AddStatusListener(this);

			// If the provider is already connected, no status event will come for the current
			// state, so records are built here and the CONNECTED notice is scheduled directly.
			if (symbolListProvider.Status == CONNECTED)
			{
				InitSymbolRecordList();
				NotifyStatusListenersLater(DISCONNECTED, CONNECTED);
			}
		}

		/// <summary>
		/// Clearing the flag arms a pending notice that fires 2000 ms later unless content arrives
		/// first and sends it through NotifyListenersContentChanged.
		/// </summary>
		private void NotifyStatusListenersLater(int oldStatus, int newStatus)
		{
			statusListenersNotified = false;
			SynchronizedTimer.DefaultTimer.InvokeAfter(2000L, new RunnableAnonymousInnerClassHelper(this, oldStatus, newStatus));
		}

		private class RunnableAnonymousInnerClassHelper : Runnable
		{
			private readonly MarketDepthRegionalsProvider outerInstance;

			private int oldStatus;
			private int newStatus;

			public RunnableAnonymousInnerClassHelper(MarketDepthRegionalsProvider outerInstance, int oldStatus, int newStatus)
			{
				this.outerInstance = outerInstance;
				this.oldStatus = oldStatus;
				this.newStatus = newStatus;
			}

			public virtual void Run()
			{
				// The flag check makes the timer a fallback: if data already triggered the notice,
				// this run does nothing.
				if (!outerInstance.statusListenersNotified)
				{
					outerInstance.NotifyStatusListeners(oldStatus, newStatus);
				}
			}
		}

		/// <summary>
		/// Setting the flag afterwards cancels any pending delayed notice for the same transition.
		/// </summary>
		private void NotifyStatusListeners(int oldStatus, int newStatus)
		{
			logger.debug("notifyStatusListeners, oldStatus: " + oldStatus + ", newStatus: " + newStatus);
			foreach (StatusListener statusListener in statusListeners)
			{
				statusListener.OnStatusChanged(this, oldStatus, newStatus);
			}
			statusListenersNotified = true;
		}

		public virtual int Status
		{
			get
			{
				return symbolListProvider.Status;
			}
		}

		public virtual StatusDescription StatusDescription
		{
			get
			{
				return symbolListProvider.StatusDescription;
			}
		}

		public virtual void AddStatusListener(StatusListener statusListener)
		{
			statusListeners.Add(statusListener);
		}

		public virtual void RemoveStatusListener(StatusListener statusListener)
		{
			statusListeners.Remove(statusListener);
		}

		/// <summary>
		/// The provider is released before the per-symbol records it supplied.
		/// </summary>
		public virtual void Dispose()
		{
			symbolListProvider.Dispose();
			foreach (SymbolRecord symbolRecord in symbolRecordList)
			{
				symbolRecord.Dispose();
			}
		}

		public virtual int GetCount(bool bidQuotes)
		{
			return bidQuotes ? bidDataList.Count : askDataList.Count;
		}

		/// <summary>
		/// Returns null for an index at or past the end of the chosen side rather than throwing.
		/// </summary>
		public virtual MarketDepthData GetMarketDepthData(int index, bool bidQuote)
		{
			if (index >= GetCount(bidQuote))
			{
				return null;
			}
			return bidQuote ? bidDataList[index] : askDataList[index];
		}

		public virtual MarketDepthData[] GetMarketDepthData(bool bidQuotes)
		{
			return bidQuotes ? bidDataList.ToArray() : askDataList.ToArray();
		}

		/// <summary>
		/// Existing rows are updated in place with the new display type and each record's own time
		/// zone offset, and then depth listeners redraw once.
		/// </summary>
		public virtual int TimeDisplayType
		{
			set
			{
				logger.debug("setTimeDisplayType : " + value);
				myTimeDisplayType = value;
      
				foreach (SymbolRecord symbolRecord in symbolRecordList)
				{
					NotifyMDDataTimeZoneChanged(symbolRecord);
				}

				NotifyListenersContentChanged();
			}
		}

		private void NotifyMDDataTimeZoneChanged(SymbolRecord symbolRecord)
		{
			string symbol = symbolRecord.Symbol;
			MarketDepthData mdData;
			// TryGetValue leaves mdData null when the symbol has no row on that side, so the null
			// checks skip such symbols.
			bidMap.TryGetValue(symbol, out mdData);
			if (mdData != null)
			{
				mdData.OnTimeZoneChanged(myTimeDisplayType, symbolRecord.TimeZoneOffset);
			}
			askMap.TryGetValue(symbol, out mdData);
			if (mdData != null)
			{
				mdData.OnTimeZoneChanged(myTimeDisplayType, symbolRecord.TimeZoneOffset);
			}
		}

		public virtual void AddMarketDepthListener(MarketDepthListener marketDepthListener)
		{
			marketDepthListeners.Add(marketDepthListener);
		}

		public virtual void RemoveMarketDepthListener(MarketDepthListener marketDepthListener)
		{
			marketDepthListeners.Remove(marketDepthListener);
		}

		public virtual void OnConnectedToSource(StatusSource source, int sourceStatus)
		{
		}

		public virtual void OnDisconnectedFromSource(StatusSource source, int sourceStatus)
		{
		}

		/// <summary>
		/// A non-connected status is passed on at once, while CONNECTED waits until the records are
		/// rebuilt and then until data or the timer sends it.
		/// </summary>
		public virtual void OnStatusChanged(StatusSource source, int oldStatus, int newStatus)
		{
			if (newStatus == CONNECTED)
			{
				InitSymbolRecordList();

				NotifyStatusListenersLater(oldStatus, newStatus);
			}
			else
			{
				NotifyStatusListeners(oldStatus, newStatus);
			}
		}

		/// <summary>
		/// Records from an earlier load are released first, so each CONNECTED event leaves one set
		/// of records for the symbols.
		/// </summary>
		public virtual void InitSymbolRecordList()
		{
			foreach (SymbolRecord oldRecord in symbolRecordList)
			{
				oldRecord.Dispose();
			}
			symbolRecordList.Clear();
			string[] symbols = symbolListProvider.Symbols;
			bool somethingRead = false;
			foreach (string symbol in symbols)
			{
				// The subclass routes each record's field and time zone callbacks back into this
				// provider.
				SymbolRecord symbolRecord = new SymbolRecordAnonymousInnerClassHelper(mySession, this, symbol);
				symbolRecord.Wakeup();

				// Only a connected record with a BID or ASK value contributes a row now; the rest
				// wait for later field changes.
				if (symbolRecord.RecordStatus == CONNECTED)
				{
					if (symbolRecord.HasValue(StandardActiveFields.BID))
					{
						ExtractBid(symbolRecord);
						somethingRead = true;
					}
					if (symbolRecord.HasValue(StandardActiveFields.ASK))
					{
						ExtractAsk(symbolRecord);
						somethingRead = true;
					}
				}
				symbolRecordList.Add(symbolRecord);
			}

			// Listeners are told only if at least one row was built; otherwise the delayed timer
			// alone sends the CONNECTED notice.
			if (somethingRead)
			{
				NotifyListenersContentChanged();
			}
		}

		private class SymbolRecordAnonymousInnerClassHelper : SymbolRecord
		{
			private readonly MarketDepthRegionalsProvider outerInstance;

			public SymbolRecordAnonymousInnerClassHelper(Session session, MarketDepthRegionalsProvider outerInstance, string symbol) : base(session, symbol)
			{
				this.outerInstance = outerInstance;
			}

			public override void OnFieldsChanged(ActiveRecord record, ActiveField[] changedFields)
			{
				outerInstance.OnFieldsChanged(this, changedFields);
			}

			public override void OnTimeZoneOffsetChanged(TimeZoneOffset timeZoneOffset)
			{
				// The base call runs first so that TimeZoneOffset already holds the new value when
				// the rows are updated.
				base.OnTimeZoneOffsetChanged(timeZoneOffset);
				outerInstance.NotifyMDDataTimeZoneChanged(this);
				outerInstance.NotifyListenersContentChanged();
			}
		}

		/// <summary>
		/// Keeps at most one bid row per symbol, with bidMap pointing at the row that currently
		/// sits in bidDataList.
		/// </summary>
		private void ExtractBid(SymbolRecord symbolRecord)
		{
			double bid = symbolRecord.GetDoubleValue(StandardActiveFields.BID);
			int bidVol = symbolRecord.GetIntValue(StandardActiveFields.BID_VOLUME);
			// An undefined or zero bid removes this symbol's old entry from the list and returns.
			if (Price.IsUndefined(bid) || (bid == 0))
			{
				MarketDepthData staleBid;
				bidMap.TryGetValue(symbolRecord.Symbol, out staleBid);
				bidDataList.Remove(staleBid);
				bidMap.Remove(symbolRecord.Symbol);
				return;
			}
			string symbol = symbolRecord.Symbol;
			string bidExchange = (string)symbolRecord.GetValue(StandardActiveFields.BID_EXCHANGE);
			// The row time comes from LAST_TIME, the same field ExtractAsk uses.
			DateTime bidTime = (DateTime)symbolRecord.GetValue(StandardActiveFields.LAST_TIME);

			MarketDepthData bidData = new MarketDepthData(bidExchange, null, null, bidTime, true, bidVol, bid, null, myTimeDisplayType, symbolRecord.TimeZoneOffset);
			logger.debug("created Bid : " + bidExchange + ", " + bid + ", " + bidVol + ", " + bidTime);

			MarketDepthData oldBidData;
			bidMap.TryGetValue(symbol, out oldBidData);
			// The old row is taken out before the insertion point is searched, so the list never
			// holds two rows for one symbol.
			bidDataList.Remove(oldBidData);

			// Walks back from the end while the new row compares lower and inserts after the first
			// row that does not. For example, if the new row is lower than row 2 but not row 1,
			// the walk stops at 1 and the row goes in at 2. Rows that compare equal keep their
			// arrival order.
			int bidIndex = bidDataList.Count - 1;
			while (bidIndex >= 0 && bidData.CompareTo(bidDataList[bidIndex], false) < 0)
			{
				--bidIndex;
			}

			bidDataList.Insert(bidIndex + 1, bidData);
			bidMap[symbol] = bidData;
		}

		/// <summary>
		/// Mirrors ExtractBid for the ask side, with askMap and askDataList and the same insertion
		/// rule.
		/// </summary>
		private void ExtractAsk(SymbolRecord symbolRecord)
		{
			double ask = symbolRecord.GetDoubleValue(StandardActiveFields.ASK);
			int askVol = symbolRecord.GetIntValue(StandardActiveFields.ASK_VOLUME);
			// An undefined or zero ask drops the symbol's current ask row and builds none.
			if (Price.IsUndefined(ask) || (ask == 0))
			{
				MarketDepthData staleAsk;
				askMap.TryGetValue(symbolRecord.Symbol, out staleAsk);
				askDataList.Remove(staleAsk);
				askMap.Remove(symbolRecord.Symbol);
				return;
			}

			string symbol = symbolRecord.Symbol;
			string askExchange = (string)symbolRecord.GetValue(StandardActiveFields.ASK_EXCHANGE);
			DateTime askTime = (DateTime)symbolRecord.GetValue(StandardActiveFields.LAST_TIME);

			MarketDepthData askData = new MarketDepthData(askExchange, null, null, askTime, false, askVol, ask, null, myTimeDisplayType, symbolRecord.TimeZoneOffset);
			logger.debug("created Ask : " + askExchange + ", " + ask + ", " + askVol + ", " + askTime);

			MarketDepthData oldAskData;
			askMap.TryGetValue(symbol, out oldAskData);
			askDataList.Remove(oldAskData);
			int askIndex = askDataList.Count - 1;
			while (askIndex >= 0 && askData.CompareTo(askDataList[askIndex], false) < 0)
			{
				--askIndex;
			}
			askDataList.Insert(askIndex + 1, askData);
			askMap[symbol] = askData;
		}

		private void OnFieldsChanged(SymbolRecord symbolRecord, ActiveField[] changedFields)
		{
			bool extractBid = false;
			bool extractAsk = false;
			// A change to either price or volume rebuilds the whole row, because a row holds both
			// values.
			if (Array.IndexOf(changedFields, StandardActiveFields.BID) >= 0 || Array.IndexOf(changedFields, StandardActiveFields.BID_VOLUME) >= 0)
			{
				extractBid = true;
			}
			if (Array.IndexOf(changedFields, StandardActiveFields.ASK) >= 0 || Array.IndexOf(changedFields, StandardActiveFields.ASK_VOLUME) >= 0)
			{
				extractAsk = true;
			}

			// Both sides are updated before listeners hear once, so they never see one side
			// changed and the other not.
			if (extractBid || extractAsk)
			{
				if (extractBid)
				{
					ExtractBid(symbolRecord);
				}
				if (extractAsk)
				{
					ExtractAsk(symbolRecord);
				}
				NotifyListenersContentChanged();
			}
		}

		/// <summary>
		/// The first content change after a rebuild also sends the pending CONNECTED status notice,
		/// before the depth listeners are told.
		/// </summary>
		private void NotifyListenersContentChanged()
		{
			if (!statusListenersNotified)
			{
				NotifyStatusListeners(DISCONNECTED, CONNECTED);
				statusListenersNotified = true;
			}
			foreach (MarketDepthListener marketDepthListener in marketDepthListeners)
			{
				marketDepthListener.OnMarketDepthContentChanged();
			}
		}

		/// <summary>
		/// These status codes must match the values the symbol list provider reports.
		/// </summary>
		private const int CONNECTED = 0;
		private const int DISCONNECTED = 1;

		private List<SymbolRecord> symbolRecordList = new List<SymbolRecord>();
		private List<MarketDepthData> bidDataList = new List<MarketDepthData>();
		private List<MarketDepthData> askDataList = new List<MarketDepthData>();
		/// <summary>
		/// Maps each symbol to the row it owns in the matching list; every list row is reached
		/// through one of these entries.
		/// </summary>
		private Dictionary<string, MarketDepthData> bidMap = new Dictionary<string, MarketDepthData>();
		private Dictionary<string, MarketDepthData> askMap = new Dictionary<string, MarketDepthData>();
		private SymbolListProvider symbolListProvider;
		private static readonly RenviRio.Logger logger = LoggerFactory.GetLogger(typeof(MarketDepthRegionalsProvider));
		private List<StatusListener> statusListeners = new List<StatusListener>();
		private List<MarketDepthListener> marketDepthListeners = new List<MarketDepthListener>();
		private int myTimeDisplayType;
		/// <summary>
		/// It starts true, so no status notice is pending until the first connection arms one.
		/// </summary>
		private bool statusListenersNotified = true;
		private Session mySession;
	}
}
