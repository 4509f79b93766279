/*
 * Keeps a live, sorted bid and ask book for one symbol, fed by binary advise packets from a market
 * center session. A subscribe packet goes out only when the session is connected and both the
 * symbol's active record and the market depth info provider report OK. Status callbacks and
 * OnConnected drive that, and myRequestSent stops duplicate requests. ParseAdviseFromStream
 * decodes each record layout into MarketDepthData and passes it through OnMarketDepth to Add,
 * Update, Delete, Close or Reset, which keep the sorted lists and unique-id maps in step under a
 * lock and notify market depth listeners. Clone and Dispose share one reference-counted instance.
 */
using RenviRio;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using com.dallezo.jmaf;
using com.dallezo.jmaf.marketdepth;
using com.dallezo.jmaf.util;
using com.dallezo.livecharts.runtime;
using com.dallezo.jmaf.tuple;
using LanriLia.IOHelpers;
using com.dallezo.jmafkit;
using LanriLia.NetworkDataHandlers;

namespace com.dallezo.jmafkit.marketcenter
{
	/// <summary>
	/// A default EljMarketDepth implementation.
	/// </summary>
	public class EljMarketDepth : CommunicationEventsAdapter, FormatDefinitionUpdateListener, TimeZoneOffsetListener, MarketDepthProvider
	,StatusSource, IDisposable, StatusListener
	{
		/// <summary>
		/// Action codes carried in each record's byRecType byte and switched on in OnMarketDepth.
		/// Parsing turns an add or update with size zero into ACTION_DELETE.
		/// </summary>
		public const byte ACTION_ADD = 1;
		public const byte ACTION_UPDATE = 2;

		public const byte ACTION_DELETE = 3;

		public const byte ACTION_CLOSE = 4;

		public const byte ACTION_RESET = 5;

		/// <summary>
		/// Record layout codes read from the first header byte in ParseAdviseFromStream; each
		/// selects a different field sequence for the records that follow.
		/// </summary>
		public const int RECTYPE_ORDER_BOOK_RECORD = 1;

		public const int RECTYPE_BOOK_BY_PRICE_RECORD = 2;

		public const int RECTYPE_BOOK_BY_MARKET_MAKER_RECORD = 3;

		public const int RECTYPE_AGGREGATE_DEPTH_RECORD = 4;

        public const int RECTYPE_BOOK_BY_MARKET_MARKER_EXT_RECORD = 5;

		public const int RECTYPE_RESET_CACHE = 8;

		public const int RECTYPE_BONDS_ORDER_BOOK_RECORD = 9;

		/// <summary>
		/// Status codes for this object's own state; the same values are compared against the info
		/// provider's and the active record's Status.
		/// </summary>
		private const int STATUS_OK = 0;
		private const int STATUS_LOADING = 1;
		private const int STATUS_ERROR = 2;
		private const int STATUS_IDLE = 3;

		/// <summary>
		/// First byte of the outgoing subscribe and unsubscribe packets built by SendRequest and
		/// SendUnsubscribeQuery.
		/// </summary>
		private const byte CHCA_MARKET_DEPTH = 81;
		private const byte CHCA_MARKET_DEPTH_UNSUBSCRIBE = 82;

		private static readonly RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(EljMarketDepth));

		private McSession session;

		private string symbol;
		private short sourceId;
		/// <summary>
		/// Sent as a single byte, so -1 goes out as 255 through the unchecked byte cast.
		/// SendRequest may replace it with the source's default filter.
		/// </summary>
		private int filterId = -1;
		private int typeId;
		/// <summary>
		/// Chosen once in the constructor from sourceId and passed to every MarketDepthData created
		/// by the parser, so it fixes how entries compare and sort.
		/// </summary>
		private MarketDepthSortType sortType;
		private MarketDepthInfoProvider marketDepthInfoProvider;
		/// <summary>
		/// When true, order book unique ids are not prefixed with the market maker id.
		/// </summary>
		private bool isVariableBroker;
		/// <summary>
		/// Set once a subscribe packet has been sent for the current symbol and connection. It is
		/// cleared on disconnect and on symbol replacement so the next OK status sends a new
		/// request.
		/// </summary>
		private bool myRequestSent;
		private SymbolRecord symbolRecord;
		private TimeZoneOffset myTimeZoneOffset;
		private LiveFormatDef myLiveFormatDef;
		private ICollection<MarketDepthListener> myMarketDepthListeners;

		/// <summary>
		/// Number of holders sharing this instance. Clone adds one, Dispose removes one, and
		/// teardown runs only when it reaches zero.
		/// </summary>
		private int refCount = 1;

		private ICollection<StatusListener> statusListeners = new LinkedList<StatusListener>();

		/// <summary>
		/// One of the STATUS_* codes, replaced by SetState together with myStatusDescription.
		/// </summary>
		private int myStatus;
		private StatusDescription myStatusDescription = new SimpleStatusDescription("OK");

		private int myTimeDisplayType;

		/// <summary>
		/// Bid and ask entries kept sorted by MarketDepthData.CompareTo, which FindQuoteIndex
		/// relies on for its binary searches. Read and written under lock(this).
		/// </summary>
		private List<MarketDepthData> myBids = new List<MarketDepthData>();
		private List<MarketDepthData> myAsks = new List<MarketDepthData>();

		/// <summary>
		/// Index entries that carry a UniqueId, per side, so an update can find the entry it
		/// replaces even when its price or size moved it. Every list change clears or updates these
		/// maps too.
		/// </summary>
		private Dictionary<string, MarketDepthData> bidMap = new Dictionary<string, MarketDepthData>();
		private Dictionary<string, MarketDepthData> askMap = new Dictionary<string, MarketDepthData>();

		public EljMarketDepth(McSession session, MarketDepthInfoProvider marketDepthInfoProvider, string symbol, short sourceId, int typeId, int filterId)
		{
			this.session = session;
			this.marketDepthInfoProvider = marketDepthInfoProvider;
			this.sourceId = sourceId;
			this.typeId = typeId;
			this.filterId = filterId;
			// Source ids in the CanadianSource list sort by price, time, size; all others sort by
			// price, size, time.
			sortType = CanadianSource ? MarketDepthSortType.price_time_size : MarketDepthSortType.price_size_time;
			isVariableBroker = VariableBrokerSource;
			// Going through the setter creates the SymbolRecord and registers for format and time
			// zone updates. Because symbol is still null here, the setter does not attach the
			// status listener, so the constructor does it below.
			Symbol = symbol;

			if (symbolRecord != null)
			{
				ActiveRecord symbolActiveRecord = symbolRecord.ActiveRecord;
				if (this.symbolRecord.ActiveRecord != null)
				{
					symbolActiveRecord.AddStatusListener(this);
				}
			}

			// Created after the Symbol setter; that setter's non-null path does not touch this
			// collection.
			myMarketDepthListeners = new LinkedList<MarketDepthListener>();
			// Lets OnConnected and OnDisconnected resend or reset the subscription as the session
			// connection changes.
			this.session.AddCommunicationEventsListener(this);
		}

		/// <summary>
		/// Shared decision path for active record status. It acts only while connected with the
		/// record OK, then follows the info provider: if loading, it waits for the provider's OK in
		/// OnStatusChanged; if OK, it subscribes once; if in error, it copies the provider's
		/// description.
		/// </summary>
		private void OnRecordStatusChanged(int oldStatus, int newStatus)
		{
			bool connected = session.Connected;
			if (connected && newStatus == STATUS_OK)
			{
				switch (marketDepthInfoProvider.Status)
				{
					case STATUS_LOADING:
						marketDepthInfoProvider.AddStatusListener(this);
						SetState(STATUS_LOADING, "Downloading");
						break;
					case STATUS_OK:
						if (!myRequestSent)
						{
							SendRequest();
							myRequestSent = true;
						}
						break;
					case STATUS_ERROR:
						SetState(STATUS_ERROR, marketDepthInfoProvider.StatusDescription.ToString());
						break;
				}
			}
		}

		/// <summary>
		/// Parses the fixed comma- or space-separated id list on each call and reports whether any
		/// entry equals sourceId.
		/// </summary>
		private bool CanadianSource
		{
			get
			{
				String[] canadianSources = "10,11,12,13,14,15,16".Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);

				foreach (String strCanadianSource in canadianSources)
				{
					int canadianSourceId;

					if (!int.TryParse(strCanadianSource, System.Globalization.NumberStyles.Integer,
						CultureInfo.InvariantCulture, out canadianSourceId))
					{
						canadianSourceId = -1;
					}

					if (canadianSourceId == sourceId)
					{
						return true;
					}
				}

				return false;
			}
		}

		private bool VariableBrokerSource
		{
			get
			{
				// Same matching as CanadianSource, but entries that fail to parse become -1 and
				// are excluded by the >= 0 check.
				String[] variableBrokerSources = "13".Split(',');

				foreach (String strVariableBrokerSourceId in variableBrokerSources)
				{
					int variableBrokerSourceId;

					if (!int.TryParse(strVariableBrokerSourceId, System.Globalization.NumberStyles.Integer, 
						CultureInfo.InvariantCulture, out variableBrokerSourceId))
					{
						variableBrokerSourceId = -1;
					}

					if (variableBrokerSourceId >= 0 &&
						variableBrokerSourceId == sourceId)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// A listener already present is ignored. A new one gets an immediate content-changed call
		/// when the book already holds entries, so it can read the current data at once.
		/// </summary>
		public virtual void AddMarketDepthListener(MarketDepthListener marketDepthListener)
		{
			if (!myMarketDepthListeners.Contains(marketDepthListener))
			{
				myMarketDepthListeners.Add(marketDepthListener);
				if (myBids.Count > 0 || myAsks.Count > 0)
				{
					marketDepthListener.OnMarketDepthContentChanged();
				}
			}
		}


		public virtual void RemoveMarketDepthListener(MarketDepthListener marketDepthListener)
		{
			myMarketDepthListeners.Remove(marketDepthListener);
		}

		/// <summary>
		/// Returns the same instance rather than a copy, so every Clone must be matched by one
		/// Dispose. For example, create (1) then Clone (2): the first Dispose leaves 1 and the
		/// second tears down.
		/// </summary>
		public virtual object Clone()
		{
			refCount++;
			return this;
		}

		public virtual void Dispose()
		{
			// Teardown on zero releases the symbol record, unsubscribes, leaves the session
			// registry and its event listeners, and detaches from record, format and time zone
			// updates.
			refCount--;
			if (refCount == 0)
			{
				if (symbolRecord != null)
				{
					symbolRecord.Dispose();
				}
				SendUnsubscribeQuery();
				session.RemoveMarketDepthFromRegistry(this);
				session.RemoveCommunicationEventsListener(this);
				RemoveListeners();
			}
		}


		public string Symbol
		{
			get => symbol;
			// The comparison ignores case, so a value differing only in case is a no-op. A null
			// value unsubscribes, detaches and notifies listeners of a content change.
			set
			{
				if (value == null && symbol != null)
				{
					SendUnsubscribeQuery();
					RemoveListeners();
					OnContentChanged();
					if (symbolRecord != null)
					{
						symbolRecord.Dispose();
						symbolRecord = null;
					}
				}
				else if (value != null && !value.Equals(symbol, System.StringComparison.CurrentCultureIgnoreCase))
				{
					bool replacing = symbol != null;
					if (symbol != null)
					{
						// The unsubscribe must go out before symbol changes, because
						// SendUnsubscribeQuery writes the current symbol, source, type and filter.
						SendUnsubscribeQuery();
						RemoveListeners();
						if (symbolRecord != null)
						{
							symbolRecord.Dispose();
						}
					}


					symbolRecord = new SymbolRecordAnonymousInnerClassHelper(session, this, value);
					// The new record's format definition and time zone are taken and listened to
					// right after Wakeup, before the symbol field is updated.
					symbolRecord.Wakeup();

					myLiveFormatDef = symbolRecord.LiveFormatDef;
					myLiveFormatDef.AddFormatDefinitionUpdateListener(this);

					myTimeZoneOffset = symbolRecord.TimeZoneOffset;
					myTimeZoneOffset.AddTimeZoneOffsetListener(this);

					symbol = value;
					// Only a replacement resets the request flag and attaches to the new record's
					// status here; the first assignment is handled by the constructor.
					if (replacing)
					{
						myRequestSent = false;
						if (symbolRecord.ActiveRecord != null)
						{
							symbolRecord.ActiveRecord.AddStatusListener(this);
						}
					}
				}
			}
		}


		/// <summary>
		/// Custom numeric format with at least three digits: order id 7 becomes "007", 12345 stays
		/// "12345".
		/// </summary>
		private static string TSX_DECIMAL_FORMAT = "##000";

		/// <summary>
		/// Symbol record that turns trade-bearing field changes into OnMarketDepthTrade calls on
		/// the outer object's market depth listeners.
		/// </summary>
		private class SymbolRecordAnonymousInnerClassHelper : SymbolRecord
		{
			private readonly EljMarketDepth outerInstance;

			public SymbolRecordAnonymousInnerClassHelper(com.dallezo.jmaf.session.Session session, EljMarketDepth outerInstance, string symbol)
				: base(session, symbol)
			{
				logger.debug("Creating SymbolRecord for symbol " + symbol);
				this.outerInstance = outerInstance;
			}

			public override void OnFieldsChanged(ActiveRecord record, ActiveField[] aChangedFields)
			{
				int status1 = record.ReadIntField(StandardActiveFields.STATUS1);
				int status6 = record.ReadIntField(StandardActiveFields.STATUS6);
				// Bit 2 of STATUS6 marks bonds. Trades are flagged by bits 8 or 1 of STATUS6, or
				// by bonds; failing those, STATUS1 must have bit 2 set and bit 1 clear. For
				// example, STATUS6 0 with STATUS1 2 counts as trades, but STATUS1 3 does not.
				bool bonds = ((status6 & 2) != 0);
				bool trades = ((status6 & 8) != 0) || bonds || ((status6 & 1) != 0);
				if (!trades) trades = ((status1 & 2) != 0 && (status1 & 1) == 0);
				if (trades || bonds)
				{
					ActiveRecord activeRecord = outerInstance.symbolRecord.ActiveRecord;

					// Defaults stand in when the record has no active record. Both the raw values
					// and the formatted strings are sent, and bonds use FORMT in place of LAST.
					DateTime lastTimeFieldValue = DateTime.MinValue;
					double lastFieldValue = Price.undefined;
					int tradeSizeFieldValue = -1;
					if (activeRecord != null)
					{
						lastTimeFieldValue = (DateTime)activeRecord.ReadField(StandardActiveFields.LAST_TIME);
						lastFieldValue = activeRecord.ReadDoubleField((bonds ? (ActiveField)StandardActiveFields.FORMT : StandardActiveFields.LAST));
						tradeSizeFieldValue = activeRecord.ReadIntField(StandardActiveFields.TRADE_SIZE);
					}
					string lastTimeValue = outerInstance.symbolRecord.Format(StandardActiveFields.LAST_TIME);
					string lastValue = outerInstance.symbolRecord.Format((bonds ? (ActiveField)StandardActiveFields.FORMT : StandardActiveFields.LAST));
					string tradeSizeValue = outerInstance.symbolRecord.Format(StandardActiveFields.TRADE_SIZE);
					foreach (MarketDepthListener l in outerInstance.myMarketDepthListeners)
					{
						l.OnMarketDepthTrade(lastTimeFieldValue, lastFieldValue, tradeSizeFieldValue, lastTimeValue, lastValue, tradeSizeValue);
					}
				}
			}
		}


		public virtual int Type => typeId;

		public virtual int ID => sourceId;

		public virtual int FilterId => filterId;

		public virtual int GetCount(bool bidQuotes)
		{
			lock (this)
			{
				return bidQuotes ? myBids.Count : myAsks.Count;
			}
		}

		public virtual MarketDepthData GetMarketDepthData(int index, bool bidQuote)
		{
			lock (this)
			{
				IList<MarketDepthData> quotes = bidQuote ? myBids : myAsks;
				// An out-of-range index returns null instead of throwing.
				return index >= 0 && index < quotes.Count ? quotes[index] : null;
			}
		}

		public virtual MarketDepthData[] GetMarketDepthData(bool bidQuotes)
		{
			lock (this)
			{
				// Returns a copy taken under the lock, so callers can iterate while the book
				// changes.
				return bidQuotes ? myBids.ToArray() : myAsks.ToArray();
			}
		}

		public virtual int TimeDisplayType
		{
			set
			{
				// Only a real change reformats the book, which raises one content-changed event.
				if (myTimeDisplayType != value)
				{
					myTimeDisplayType = value;
					RecalculateMarketDepth();
				}
			}
		}

		/// <summary>
		/// Notifies even when the code is unchanged; OnMarketDepth calls this with OK for every
		/// record parsed. A throwing listener is logged and does not stop the rest.
		/// </summary>
		private void SetState(int code, string description)
		{
			int oldStatus = myStatus;
			myStatus = code;
			myStatusDescription = new SimpleStatusDescription(description);
			foreach (StatusListener listener in statusListeners)
			{
				try
				{
					listener.OnStatusChanged(this, oldStatus, myStatus);
				}
				catch (Exception e)
				{
					logger.error("", e);
				}
			}
		}

		/// <summary>
		/// Reapplies the current format definition and time zone to every entry on both sides, then
		/// raises one content-changed event instead of one per entry.
		/// </summary>
		private void RecalculateMarketDepth()
		{
			lock (this)
			{
				foreach (MarketDepthData bidData in myBids)
				{
					bidData.OnFormatDefinitionChanged(myLiveFormatDef.FormatDefinition);
					bidData.OnTimeZoneChanged(myTimeDisplayType, myTimeZoneOffset);
				}
				foreach (MarketDepthData askData in myAsks)
				{
					askData.OnFormatDefinitionChanged(myLiveFormatDef.FormatDefinition);
					askData.OnTimeZoneChanged(myTimeDisplayType, myTimeZoneOffset);
				}
				OnContentChanged();
			}
		}

		public virtual TimeZoneOffset TimeZoneOffset => myTimeZoneOffset;

		public virtual LiveFormatDef LiveFormatDef => myLiveFormatDef;

		/// <summary>
		/// Detaches this object from the active record status, format definition and time zone.
		/// Market depth listeners and status listeners stay registered.
		/// </summary>
		private void RemoveListeners()
		{
			if (symbolRecord != null)
			{
				ActiveRecord activeRecord = symbolRecord.ActiveRecord;
				if (activeRecord != null)
				{
					symbolRecord.ActiveRecord.RemoveStatusListener(this);
				}
			}

			if (myLiveFormatDef != null)
			{
				myLiveFormatDef.RemoveFormatDefinitionUpdateListener(this);
			}

			if (myTimeZoneOffset != null)
			{
				myTimeZoneOffset.RemoveTimeZoneOffsetListener(this);
			}
		}

		private void SendRequest()
		{
			lock (this)
			{
				// If the info provider says this source and type are not supported, the provider's
				// default source and type are used. If the filter is unsupported for the resulting
				// source, the default filter is used. These changed fields are also what a later
				// unsubscribe sends.
				var info = marketDepthInfoProvider.MarketDepthInfo;
				if (info != null)
				{
					if (!info.IsSupported(sourceId, Math.Abs(typeId)))
					{
						var typeInfo = info.DefaultTypeInfo;
						if (typeInfo != null)
						{
							sourceId = (short) typeInfo.DepthSourceInfo.Id;
							typeId = typeInfo.Id;
						}
					}
				}

				if (info != null)
				{
					var sourceInfoMD = info.GetSourceInfo(sourceId);
					if (sourceInfoMD != null)
					{
						if (!sourceInfoMD.IsFilterSupported(filterId))
						{
							filterId = sourceInfoMD.DefaultFilter;
						}
					}
				}

				// The book is emptied before subscribing because the server's reply rebuilds it
				// from scratch.
				myBids.Clear();
				myAsks.Clear();
				bidMap.Clear();
				askMap.Clear();
				SetState(STATUS_LOADING, "Downloading");

		    MemoryStream memStream = new MemoryStream();
		    NetworkBinaryWriter binWriter = new NetworkBinaryWriter(memStream);
		    try
		    {
		        ((BinaryWriter)binWriter).Write(CHCA_MARKET_DEPTH);
		        IOHelpers.writeByteEncodedPascalString(binWriter, symbol);
		        binWriter.Write(sourceId);
		        ((BinaryWriter)binWriter).Write((byte) Math.Abs(typeId));
		        ((BinaryWriter)binWriter).Write((byte) filterId);

		        binWriter.Flush();
		    }
		    catch (Exception)
		    {
		        throw;
		    }
		    byte[] data = memStream.ToArray();
				session.SendPacketToServer(data);
			}
		}

		private void SendUnsubscribeQuery()
		{
		    MemoryStream memStream = new MemoryStream();
		    NetworkBinaryWriter binWriter = new NetworkBinaryWriter(memStream);
		    try
		    {
		        ((BinaryWriter)binWriter).Write(CHCA_MARKET_DEPTH_UNSUBSCRIBE);
		        IOHelpers.writeByteEncodedPascalString(binWriter, symbol);
		        binWriter.Write(sourceId);
		        ((BinaryWriter)binWriter).Write((byte) Math.Abs(typeId));
		        ((BinaryWriter)binWriter).Write((byte) filterId);

		        binWriter.Flush();
		    }
		    catch (Exception)
		    {
		        throw;
		    }
		    byte[] data = memStream.ToArray();
			session.SendPacketToServer(data);
		}

		private void OnContentChanged()
		{
			foreach (MarketDepthListener listener in myMarketDepthListeners)
			{
				listener.OnMarketDepthContentChanged();
			}
		}

		public virtual void OnNewFormatDefinitionReceived(LiveFormatDef formatDef)
		{
			// When a different definition arrives, the held one is disposed and a clone of the new
			// one is kept. The book is reformatted either way.
			if (myLiveFormatDef != formatDef)
			{
				myLiveFormatDef.Dispose();
				myLiveFormatDef = (LiveFormatDef)formatDef.Clone();
			}
			RecalculateMarketDepth();
		}

		public virtual void OnTimeZoneOffsetChanged(TimeZoneOffset timeZoneOffset)
		{
			// Follows the same pattern as OnNewFormatDefinitionReceived: dispose the held offset,
			// keep a clone of the new one, then reformat.
			if (myTimeZoneOffset != timeZoneOffset)
			{
				myTimeZoneOffset.Dispose();
                myTimeZoneOffset = (TimeZoneOffset)timeZoneOffset.Clone();
			}
			RecalculateMarketDepth();
		}

		public override void OnConnected()
		{
			// Nothing is requested until the symbol's active record reports OK; that status change
			// then goes through OnRecordStatusChanged.
			if (symbolRecord == null|| symbolRecord.ActiveRecord == null ||
				symbolRecord.ActiveRecord.Status != STATUS_OK)
			{
				return;
			}
			switch (marketDepthInfoProvider.Status)
			{
				case STATUS_LOADING:
					marketDepthInfoProvider.AddStatusListener(this);
					SetState(STATUS_LOADING, "Downloading");
					break;
				case STATUS_OK:
					// Unlike OnRecordStatusChanged, this ignores myRequestSent, because a new
					// connection needs a new subscription.
					SendRequest();
					myRequestSent = true;
					break;
				case STATUS_ERROR:
					SetState(STATUS_ERROR, marketDepthInfoProvider.StatusDescription.ToString());
					break;
			}
		}

		public override void OnDisconnected()
		{
			// Clearing the flag lets the next connection or OK status send a new subscribe
			// request.
			myRequestSent = false;
			SetState(STATUS_IDLE, "OK");
		}

		/// <summary>
		/// Returns the index of the entry that mdData replaces, or a negative insertion point
		/// (bitwise complement) as List.BinarySearch does. Entries with a UniqueId are first looked
		/// up in the side's map, and the stored object is searched for, since its sort position may
		/// differ from the new data's.
		/// </summary>
		private int FindQuoteIndex(List<MarketDepthData> quotes, MarketDepthData mdData)
		{
			if (mdData.HasUniqueId())
			{
				Dictionary<string, MarketDepthData> quoteMap = mdData.Bid ? bidMap : askMap;
				MarketDepthData marketDepthData = quoteMap.ContainsKey(mdData.UniqueId) ? quoteMap[mdData.UniqueId] : null;
				if (marketDepthData != null)
				{
					return quotes.BinarySearch(marketDepthData);
				}
			}

			int index = quotes.BinarySearch(mdData);
			// An inexact search still scans the run of equal prices for an entry that Equals
			// mdData. For example, a result of -3 gives i = 2; i steps back over earlier equal
			// prices, then forward, returning a match or the original -3.
			if (index < 0)
			{
				int i = -index - 1;
				while ((i - 1) >= 0 && (quotes[i - 1].Price) == mdData.Price)
				{
					i--;
				}

				while (i < quotes.Count && quotes[i].Price == mdData.Price)
				{
					if (mdData.Equals(quotes[i]))
					{
						return i;
					}
					i++;
				}
				return index;
			}

			return index;
		}


		private void Add(MarketDepthData mdData)
		{
			lock (this)
			{
				mdData.OnFormatDefinitionChanged(myLiveFormatDef.FormatDefinition);
				mdData.OnTimeZoneChanged(myTimeDisplayType, myTimeZoneOffset);
				// Zero-size entries are dropped without any listener event.
				if (mdData.Size != 0) // filter out "empty" entries
				{
					List<MarketDepthData> quotes = mdData.Bid ? myBids : myAsks;
					int index = FindQuoteIndex(quotes, mdData);

					if (index < 0)
					{ // new insert
						quotes.Insert(-index - 1, mdData);
					}
					else
					{
						// A match is replaced in place and then moved, because the new data may
						// sort differently from the entry it replaced.
						quotes[index] = mdData;
						MoveToProperPlace(quotes, index, mdData);
					}

					if (mdData.HasUniqueId())
					{
						Dictionary<string, MarketDepthData> quoteMap = mdData.Bid ? bidMap : askMap;
						quoteMap[mdData.UniqueId] = mdData;
					}
					foreach (MarketDepthListener listener in myMarketDepthListeners)
					{
						listener.OnMarketDepthItemAdded(mdData);
					}
				}
			}
		}

		/// <summary>
		/// Single-element repair that assumes the rest of the list is sorted. It shifts mdData left
		/// while its predecessor compares greater, then right while its successor compares smaller.
		/// For example, [1,5,3] at index 1 with value 5 moves one step right to [1,3,5].
		/// </summary>
		private void MoveToProperPlace(IList<MarketDepthData> quotes, int updatedIndex, MarketDepthData mdData)
		{
			for (; updatedIndex > 0 && quotes[updatedIndex - 1].CompareTo(mdData) > 0; updatedIndex--)
			{
				quotes[updatedIndex] = quotes[updatedIndex - 1];
				quotes[updatedIndex - 1] = mdData;
			}
			int size = quotes.Count;

			for (; updatedIndex < (size - 1) && quotes[updatedIndex + 1].CompareTo(mdData) < 0; updatedIndex++)
			{
				quotes[updatedIndex] = quotes[updatedIndex + 1];
				quotes[updatedIndex + 1] = mdData;
			}
		}

		private void Update(MarketDepthData mdData)
		{
			lock (this)
			{
				List<MarketDepthData> quotes = mdData.Bid ? myBids : myAsks;
				int index = FindQuoteIndex(quotes, mdData);
				if (index >= 0) // update
				{
					mdData.OnFormatDefinitionChanged(myLiveFormatDef.FormatDefinition);
					mdData.OnTimeZoneChanged(myTimeDisplayType, myTimeZoneOffset);
					quotes[index] = mdData;
					// An updated entry with size zero stays in the book but is marked not open.
					mdData.IsOpen = mdData.Size != 0;
					MoveToProperPlace(quotes, index, mdData);
				}
				else
				{
					logger.debug("Assert error in market depth update: " + mdData.MMID + ", " + mdData.Price.ToString());
					// An update for an unknown entry is inserted at its sorted position, and
					// listeners still receive OnMarketDepthItemUpdated.
					quotes.Insert(-index - 1, mdData);
				}

				if (mdData.HasUniqueId())
				{
					Dictionary<string, MarketDepthData> quoteMap = mdData.Bid ? bidMap : askMap;
					quoteMap[mdData.UniqueId] = mdData;
				}
				foreach (MarketDepthListener listener in myMarketDepthListeners)
				{
					listener.OnMarketDepthItemUpdated(mdData);
				}
			}
		}

		private void Delete(MarketDepthData mdData)
		{
			lock (this)
			{
				List<MarketDepthData> quotes = mdData.Bid ? myBids : myAsks;
				int index = FindQuoteIndex(quotes, mdData);
				if (index >= 0) // delete
				{
					// Deleting drops the map entry as well, so a later record with the same
					// UniqueId is treated as new.
					quotes.RemoveAt(index);

					if (mdData.HasUniqueId())
					{
						Dictionary<string, MarketDepthData> quoteMap = mdData.Bid ? bidMap : askMap;
						quoteMap.Remove(mdData.UniqueId);
					}
					foreach (MarketDepthListener listener in myMarketDepthListeners)
					{
						listener.OnMarketDepthItemDeleted(mdData);
					}
				}
				else
				{
					logger.debug("Assert error in market depth delete: " + mdData.MMID + ", " + mdData.Price.ToString() + ", " + mdData.OrderId);
				}
			}
		}

		/// <summary>
		/// Close takes the lock, like Add, Update and Delete.
		/// </summary>
		private void Close(MarketDepthData mdData)
		{
			lock (this)
			{
				List<MarketDepthData> quotes = mdData.Bid ? myBids : myAsks;
				int index = FindQuoteIndex(quotes, mdData);
				if (index >= 0)
				{
					// The stored entry is marked closed rather than removed, while listeners
					// receive the incoming mdData object.
					quotes[index].IsOpen = false;
				}
				else
				{
					// in the case that record is lost, but is closed by the source
					quotes.Insert(-index - 1, mdData);

					if (mdData.HasUniqueId())
					{
						Dictionary<string, MarketDepthData> quoteMap = mdData.Bid ? bidMap : askMap;
						quoteMap[mdData.UniqueId] = mdData;
					}

					mdData.IsOpen = false;
				}
				foreach (MarketDepthListener listener in myMarketDepthListeners)
				{
					listener.OnMarketDepthItemClosed(mdData);
				}
			}
		}

		private void Reset()
		{
			lock (this)
			{
				// Both sides and both maps are cleared together so the lists and maps stay
				// consistent, followed by a single content-changed event.
				myBids.Clear();
				myAsks.Clear();
				bidMap.Clear();
				askMap.Clear();
				foreach (MarketDepthListener listener in myMarketDepthListeners)
				{
					listener.OnMarketDepthContentChanged();
				}
			}
		}


		public virtual void AddStatusListener(StatusListener statusListener)
		{
			// The new listener is immediately told the current status. The collection is a linked
			// list, so adding the same listener twice registers it twice.
			statusListeners.Add(statusListener);
			statusListener.OnConnectedToSource(this, myStatus);
		}

		public virtual void RemoveStatusListener(StatusListener statusListener)
		{
			statusListeners.Remove(statusListener);
			statusListener.OnDisconnectedFromSource(this, myStatus);
		}

		public virtual int Status => myStatus;

		public virtual StatusDescription StatusDescription => myStatusDescription;

		public virtual void ParseAdviseFromStream(NetworkBinaryReader rd, ICollection<CommunicationEventsListener> commEventsListeners)
		{
			// Header: record layout byte, record count as a 16-bit value, and a 32-bit info mask
			// that is consumed but not used by the parsing below.
			int action = rd.ReadByte();
		    int count = rd.ReadInt16();
		    int infoMask = rd.ReadInt32();

			// An empty batch only refreshes the status to OK. Action 255 matches no case in
			// OnMarketDepth's switch, and a null entry is skipped. A reset-cache record carries no
			// entries, so it is allowed through.
			if (count <= 0 && action != RECTYPE_RESET_CACHE)
			{
				OnMarketDepth(null, 255);
				return;
			}

			switch (action)
			{
				case RECTYPE_ORDER_BOOK_RECORD:
				{
					for (int i = 0; i < count; i++)
					{
						string id = IOHelpers.readByteEncodedPascalString(rd);
						Byte bySide = rd.ReadByte();
						double dbPrice = rd.ReadDouble();
						rd.ReadByte();
						int size = rd.ReadInt32();
                        DateTime dtTime = IOHelpers.ConvertTime(rd.ReadInt32());
	                    rd.ReadInt32();
						Byte byRecType = rd.ReadByte();
						int orderId = rd.ReadInt32();
                        string strMMID = IOHelpers.readByteEncodedPascalString(rd);
				        Byte fmtPrice = rd.ReadByte();
						if (size == 0)
						{
							if (byRecType == 1 || byRecType == 2)
							{
								byRecType = 3;
							}
						}
						// orderId above zero becomes the market maker id in TSX_DECIMAL_FORMAT;
						// otherwise the MMID string is used. With id "A1", orderId 7 and format
						// byte 4, the unique id is "007|A1|4", or "A1|4" for a variable broker
						// source.
						string marketMarkerId = orderId > 0 ? orderId.ToString(TSX_DECIMAL_FORMAT) : "";
						if (string.IsNullOrEmpty(marketMarkerId))
						{
							if (!string.IsNullOrEmpty(strMMID))
							{
								marketMarkerId = strMMID;
							}
						}
						MarketDepthData data = new MarketDepthData(marketMarkerId, id, null, dtTime, 
							bySide == 0, size, dbPrice, System.Convert.ToString(fmtPrice), sortType);
						if (!string.IsNullOrEmpty(id))
						{
							string uniqueId = id;
							if (!string.IsNullOrEmpty(marketMarkerId) && !isVariableBroker)
							{
								uniqueId = marketMarkerId + "|" + uniqueId;
							}
							uniqueId = uniqueId + "|" + Convert.ToString(fmtPrice);
							data.UniqueId = uniqueId;
						}

						OnMarketDepth(data, byRecType);
					}
					break;
				}
				case RECTYPE_BOOK_BY_PRICE_RECORD:
				{
					for (int i = 0; i < count; i++)
					{
						double dPrice = rd.ReadDouble();
						Byte bySide = rd.ReadByte();
						rd.ReadByte();
						int size = rd.ReadInt32();
                        DateTime dtTime = IOHelpers.ConvertTime(rd.ReadInt32());
                        rd.ReadInt32();
					    int orderCount = rd.ReadInt32();
                        Byte priceFormat = rd.ReadByte();
						Byte byRecType = rd.ReadByte();
						if (size == 0)
						{
							if (byRecType == 1 || byRecType == 2)
							{
								byRecType = 3;
							}
						}
						// Price-level records get no UniqueId, so FindQuoteIndex matches them only
						// by binary search and Equals. The order count goes in the third
						// constructor argument.
						MarketDepthData data = new MarketDepthData("", "", Convert.ToString(orderCount), dtTime, bySide == 0, size, dPrice, System.Convert.ToString(priceFormat), sortType);
						OnMarketDepth(data, byRecType);
					}
					break;
				}
				case RECTYPE_BOOK_BY_MARKET_MAKER_RECORD:
				{
					for (int i = 0; i < count; i++)
					{
						string id = IOHelpers.readByteEncodedPascalString(rd);
						double dPrice = rd.ReadDouble();
						int bidSize = rd.ReadInt32();
						double dAskPrice = rd.ReadDouble();
						int askSize = rd.ReadInt32();
						DateTime dtTime = IOHelpers.ConvertTime(rd.ReadInt32());
						rd.ReadByte();
						int quoteBitmask = rd.ReadInt32();
						// One record can yield a bid entry (bit 0x1) and an ask entry (bit 0x2).
						// Each side checks its own size for the zero-size delete rule and shares
						// the same UniqueId, which lives in separate bid and ask maps.
						bool sendBid = (quoteBitmask & 0x1) == 0x1;
                        bool sendAsk = (quoteBitmask & 0x2) == 0x2;
						byte byRecType = rd.ReadByte();

						if (sendBid)
						{
							byte recType = byRecType;
							if (bidSize == 0)
							{
								if (byRecType == 1 || byRecType == 2)
								{
									recType = 3;
								}
							}

							MarketDepthData bidData = new MarketDepthData(id, "", null, dtTime, true, bidSize, dPrice, null, sortType);
							bidData.UniqueId = id;
							OnMarketDepth(bidData, recType);
						}
						if (sendAsk)
						{
							byte recType = byRecType;
							if (askSize == 0)
							{
								if (byRecType == 1 || byRecType == 2)
								{
									recType = 3;
								}
							}

							MarketDepthData askData = new MarketDepthData(id, "", null, dtTime, false, askSize, dAskPrice, null, sortType);
							askData.UniqueId = id;
							OnMarketDepth(askData, recType);
						}
					}
					break;
				}
				case RECTYPE_AGGREGATE_DEPTH_RECORD:
				{
					for (int i = 0; i < count; i++)
					{
						int id = rd.ReadInt32();
						Byte bySide = rd.ReadByte();
						double dbPrice = rd.ReadDouble();
						rd.ReadByte();
						int size = rd.ReadInt32();
                        DateTime dtTime = IOHelpers.ConvertTime(rd.ReadInt32());
	                    rd.ReadInt32();
						Byte byRecType = rd.ReadByte();
						int marketMarkerId = rd.ReadInt32();
						if (size == 0)
						{
							if (byRecType == 1 || byRecType == 2)
							{
								byRecType = 3;
							}
						}
						// Convert.ToString of an int is never empty, so every aggregate entry gets
						// the leading id as both MMID and UniqueId.
						String marketMarkerStrId = Convert.ToString(id);
						MarketDepthData data = new MarketDepthData(marketMarkerStrId, "", null, dtTime, bySide == 0, size, dbPrice, null, sortType);
						if (!string.IsNullOrEmpty(marketMarkerStrId))
						{
							data.UniqueId = marketMarkerStrId;
						}

						OnMarketDepth(data, byRecType);
					}
					break;
				}
				case RECTYPE_BOOK_BY_MARKET_MARKER_EXT_RECORD:
				{
					for (int i = 0; i < count; i++)
					{
						string id = IOHelpers.readByteEncodedPascalString(rd);
						double dPrice = rd.ReadDouble();
						Byte bySide = rd.ReadByte();
						rd.ReadByte();
						int size = rd.ReadInt32();
						DateTime dtTime = IOHelpers.ConvertTime(rd.ReadInt32());
	                    rd.ReadInt32();
						Byte byRecType = rd.ReadByte();
	                    long extFieldsMask = rd.ReadInt64();
						if (size == 0)
						{
							if (byRecType == 1 || byRecType == 2)
							{
								byRecType = 3;
							}
						}
						// Extended market maker entries carry no UniqueId; the 64-bit extension
						// mask is read only to advance the stream.
						MarketDepthData data = new MarketDepthData(id, "", null, dtTime, bySide == 0, size, dPrice, null, sortType);
						OnMarketDepth(data, byRecType);
					}
					break;
				}
		        case RECTYPE_RESET_CACHE:
		        {
                    OnMarketDepth(null, ACTION_RESET);
		            break;
		        }
		        case RECTYPE_BONDS_ORDER_BOOK_RECORD:
		        {
		            for (int i = 0; i < count; ++i)
		            {
		                long id = rd.ReadInt64();
		                int algorithmType = rd.ReadInt32();
		                byte bySide = rd.ReadByte();
		                double dblPrice = rd.ReadDouble();
		                // Both MPI prices go through IntToPrice using this single format code.
		                char fmtPrice = Convert.ToChar(rd.ReadByte());
		                int size = rd.ReadInt32();
		                int fmtPriceMPI = rd.ReadInt32();
		                Price mpiPrice = IntToPrice(fmtPriceMPI, fmtPrice);
                        int fmtCalculatedPriceMPI = rd.ReadInt32();
                        Price calculatedMPIPrice = IntToPrice(fmtCalculatedPriceMPI, fmtPrice);
                        int estimatedReleaseVolume = rd.ReadInt32();
                        int estimatedReleaseTimeSeconds = rd.ReadInt32();
                        int estimatedReleaseContribution = rd.ReadInt32();
		                byte byRecType = rd.ReadByte();
                        byte bondsStationInfoMask = rd.ReadByte(); // not interested at this point
                        int mdInfoMask = rd.ReadInt32();
		                DateTime dtTime = IOHelpers.ConvertTime(rd.ReadInt32());

		                if (size == 0)
		                {
		                    if (byRecType == 1 || byRecType == 2)
		                    {
		                        byRecType = 3;
		                    }
		                }
		                // The bonds id serves as MMID, order id and UniqueId, so updates find
		                // their entry through the map.
		                MarketDepthData data = new MarketDepthData(id.ToString(), id.ToString(), null, dtTime, bySide == 0, size, dblPrice, null, sortType, algorithmType, (double)mpiPrice, (double)calculatedMPIPrice, estimatedReleaseVolume, estimatedReleaseContribution, estimatedReleaseTimeSeconds);
		                data.UniqueId = id.ToString();

		                OnMarketDepth(data, byRecType);
		            }
		            break;
		        }
		        default:
		        {
					// Unknown record layouts are handled like an empty batch: the status is set to
					// OK and the book is left unchanged.
					OnMarketDepth(null, 255);
		            break;
		        }
			}
		}

		/// <summary>
		/// Converts a C++ price format to a Price.
		/// </summary>
		/// <param name="val">the value to convert</param>
		/// <param name="baseCode">the price code, as defined in PriceFormat</param>
		/// <returns>the price value</returns>
		internal Price IntToPrice(int val, char baseCode) 
		{
			int v = val;
    
			// int.MaxValue and int.MinValue mark an undefined price.
			if (v == int.MaxValue || v == int.MinValue) 
			{
				return new Price(Price.undefined);
			} 
			else if ("".Equals(baseCode)) 
			{
				return new Price(v);
			} 
			else 
			{
				switch (baseCode) 
				{
					case 'A':
					case 'a':
						return new Price(v * 10000.0);
					case 'B':
					case 'b':
						return new Price(v * 1000.0);
					case 'C':
					case 'c':
						return new Price(v * 100.0);
					case 'D':
					case 'd':
						return new Price(v * 10.0);
					case 'E':
					case 'e':
						return new Price((double) v);
					case 'I':
					case 'i':
						return new Price(v / 10.0);
					case 'M':
					case 'm':
						return new Price(v / 100.0);
					case 'N':
					case 'n':
						return new Price(v / 1000.0);
					case 'O':
					case 'o':
						return new Price(v / 10000.0);
					case 'P':
					case 'p':
						return new Price(v / 100000.0);
					case 'W':
					case 'w':
						return new Price(v / 1000000.0);
					case 'X':
					case 'x':
						return new Price(v / 10000000.0);
					case 'Y':
					case 'y':
						return new Price(v / 100000000.0);
					case 'Z':
					case 'z':
						return new Price(v / 1000000000.0);
					case 'f':
						return new Price(v / 2.0);
					case 'g':
						return new Price(v / 4.0);
					case 'h':
						return new Price(v / 8.0);
					case 'j':
						return new Price(v / 16.0);
					case 'k':
						return new Price(v / 32.0);
					case 'l':
						return new Price(v / 64.0);
					case 'q':
						return new Price(v / 128.0);
					case 'r':
						return new Price(v / 256.0);
					case 's':
						return new Price(v / 320.0);
					// Uppercase fractional codes split the integer: the leading digits are the
					// whole part and the trailing digits a numerator. For example, 'K' with 1216
					// gives 12 + 16 / 32 = 12.5.
					case 'F':
						return new Price((v / 10) + (v % 10) / 2.0);
					case 'H':
						return new Price((v / 10) + (v % 10) / 8.0);
					case 'J':
						return new Price((v / 100) + (v % 100) / 16.0);
					case 'K':
						return new Price((v / 100) + (v % 100) / 32.0);
					case 'L':
						return new Price((v / 100) + (v % 100) / 64.0);
					case 'Q':
						return new Price((v / 1000) + (v % 1000) / 128.0);
					case 'R':
						return new Price((v / 1000) + (v % 1000) / 256.0);
					case 'S':
					case 'U':
						return new Price((v / 1000) + (v % 1000) / 320.0);
					case 'V':
						return new Price((v / 1000) + (v % 1000) / 640.0);
					case 'G':
					{
						// A last digit of 2 or 7 adds half a unit before scaling, so 1232 gives
						// 1232.5 / 100 = 12.325, while 1230 gives 12.3.
						double adjustedValue = val;
						if ((v % 10) == 2 || (v % 10) == 7)
						{
							adjustedValue += 0.5;
						}
						return new Price(adjustedValue / 100.0);
					}
					default:
						// An unrecognised code returns the raw integer unscaled.
						return new Price((double) v);
						
				}
			}
		}

		/// <summary>
		/// Handles the parsed market depth data.
		/// </summary>
		/// <param name="mdData">the market depth data to handle</param>
		private void OnMarketDepth(MarketDepthData mdData, byte action)
		{
			// Runs for every parsed record, so each one also sends status listeners an OK
			// notification.
			SetState(STATUS_OK, "OK");
			if (action == ACTION_RESET) // reset cache
			{
				Reset();
				return;
			}

			if (mdData != null)
			{
				if (myLiveFormatDef != null)
				{
					mdData.OnFormatDefinitionChanged(myLiveFormatDef.FormatDefinition);
				}

				// Entries without a market maker id take the symbol's EXCHANGE field value, or an
				// empty string.
				if (string.IsNullOrEmpty(mdData.MMID))
				{
					mdData.MMID = symbolRecord.GetValue(StandardActiveFields.EXCHANGE)!=null? (string) symbolRecord.GetValue(StandardActiveFields.EXCHANGE) : "";
				}

				// Only codes 1 to 4 reach the book. Any other code, such as 255, leaves it
				// unchanged after the status update.
				switch (action)
				{
					case ACTION_ADD:
					{
						Add(mdData);
						break;
					}
					case ACTION_UPDATE:
					{
						Update(mdData);
						break;
					}
					case ACTION_DELETE:
					{
						Delete(mdData);
						break;
					}
					case ACTION_CLOSE:
					{
						Close(mdData);
						break;
					}
				}
			}
		}

		#region StatusListener

		public virtual void OnConnectedToSource(StatusSource source, int sourceStatus)
		{
			// Only the symbol's active record matters here. The -1 old status stands for no
			// previous value and is not read by OnRecordStatusChanged.
			if (source == symbolRecord?.ActiveRecord)
			{
				OnRecordStatusChanged(-1, sourceStatus);
			}
		}

		public virtual void OnDisconnectedFromSource(StatusSource source, int sourceStatus)
		{
		}

		public virtual void OnStatusChanged(StatusSource source, int oldStatus, int newStatus)
		{
			if (ReferenceEquals(source, marketDepthInfoProvider))
			{
				// Once the provider finishes loading, this object stops listening to it. It
				// subscribes only if connected, not yet sent, and the record is OK. If
				// disconnected, it stays in Downloading until OnConnected.
				if (oldStatus == STATUS_LOADING && newStatus == STATUS_OK)
				{
					marketDepthInfoProvider.RemoveStatusListener(this);
					if (session.Connected && !myRequestSent && symbolRecord?.ActiveRecord?.Status == STATUS_OK)
					{
						SendRequest();
						myRequestSent = true;
					}
					else if (!session.Connected)
					{
						SetState(STATUS_LOADING, "Downloading");
					}
				}
				else if (newStatus == STATUS_ERROR)
				{
					SetState(STATUS_ERROR, marketDepthInfoProvider.StatusDescription.ToString());
				}
			}
			else if (ReferenceEquals(source, symbolRecord?.ActiveRecord))
			{
				OnRecordStatusChanged(oldStatus, newStatus);
			}
		}

		#endregion
	}
}
