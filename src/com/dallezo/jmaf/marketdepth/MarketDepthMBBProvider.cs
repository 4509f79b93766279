using System;
using System.Collections.Generic;

namespace com.dallezo.jmaf.marketdepth
{
	using com.dallezo.jmaf.session;
	/// <summary>
	/// MarketDepthMBBProvider duplicates MarketDepthProvider data in MBB.
	/// It creates an intermediate not-sorted quote which are not populated to listeners.
	/// </summary>
	public class MarketDepthMBBProvider : MarketDepthProvider, StatusSource, IDisposable, MarketDepthListener, StatusListener, FormatDefinitionUpdateListener
	{
		/// <summary>
		/// Wraps another provider, keeping one consolidated row per key on each side and forwarding
		/// its events after updating these rows.
		/// </summary>
		private MarketDepthProvider myProvider;
		private List<MarketDepthMBBData> myBids;
		private List<MarketDepthMBBData> myAsks;
		private Dictionary<string, MarketDepthMBBData> myBidsMap;
		private Dictionary<string, MarketDepthMBBData> myAsksMap;
		private List<MarketDepthListener> myMarketDepthListeners;
		private List<StatusListener> myStatusListeners;
		private LiveFormatDef myLiveFormatDef;


		/// <summary>
		/// Constructor used to create market depth object.
		/// </summary>
		/// <param name="session"> session </param>
		/// <param name="symbol"> symbol </param>
		/// <param name="provider"> provider </param>
		public MarketDepthMBBProvider(com.dallezo.jmaf.session.Session session, string symbol, MarketDepthProvider provider)
		{
			// The null check comes after the assignment but before any use, so a null provider
			// never gets listeners attached.
			myProvider = provider;
			if (myProvider == null)
			{
				throw new System.ArgumentException("provider can not be null");
			}

			myBids = new List<MarketDepthMBBData>();
			myAsks = new List<MarketDepthMBBData>();
			myBidsMap = new Dictionary<string, MarketDepthMBBData>();
			myAsksMap = new Dictionary<string, MarketDepthMBBData>();
			myMarketDepthListeners = new List<MarketDepthListener>();
			myStatusListeners = new List<StatusListener>();
			if (symbol != null)
			{
                // With a symbol, the session must be a SymbolPropertiesSession or this throws;
                // with no symbol, the format definition stays null and rows are left unformatted.
                SymbolPropertiesSession a = session as SymbolPropertiesSession;
				myLiveFormatDef = a.GetFormatDefinitionFor(new RawSymbolName(symbol));
				myLiveFormatDef.AddFormatDefinitionUpdateListener(this);
			}
			myProvider.AddMarketDepthListener(this);
			myProvider.AddStatusListener(this);
		}

		/// <summary>
		/// Gets number of market depth data for buy or sell.
		/// </summary>
		/// <param name="bidQuotes"> if true, gets number of bid quotes, otherwise gets number of ask quotes. </param>
		public virtual int GetCount(bool bidQuotes)
		{
			return GetQuotes(bidQuotes).Count;
		}

		/// <summary>
		/// Gets market depth data in the index postion for buy or sell.
		/// </summary>
		/// <param name="index"> index index in the list. </param>
		/// <param name="bidQuotes"> if true, gets bid quotes, otherwise gets ask quotes. </param>
		/// <returns> market depth data in the index position for buy or sell. </returns>
		public virtual MarketDepthData GetMarketDepthData(int index, bool bidQuotes)
		{
			List<MarketDepthMBBData> quotes = GetQuotes(bidQuotes);
			if (index < 0 || index >= quotes.Count)
			{
				return null;
			}
			return quotes[index];
		}

		/// <summary>
		/// Gets all market depth data for buy or sell.
		/// </summary>
		/// <param name="bidQuotes"> if true, gets all bid quotes, otherwise gets all ask quotes. </param>
		public virtual MarketDepthData[] GetMarketDepthData(bool bidQuotes)
		{
			return GetQuotes(bidQuotes).ToArray();
		}

		/// <summary>
		/// Sets time display type. </summary>
		/// <param name="value"> value </param>
		public virtual int TimeDisplayType
		{
			set
			{
				myProvider.TimeDisplayType = value;
			}
		}

		/// <summary>
		/// Adds market depth listener.
		/// </summary>
		/// <param name="marketDepthListener"> marketDepthListener marketDepthListener </param>
		public virtual void AddMarketDepthListener(MarketDepthListener marketDepthListener)
		{
			if (!myMarketDepthListeners.Contains(marketDepthListener))
			{
				myMarketDepthListeners.Add(marketDepthListener);
				// A newly added listener is told to refresh at once when data already exists, so
				// it need not wait for the next change.
				if (myBids.Count > 0 || myAsks.Count > 0)
				{
					marketDepthListener.OnMarketDepthContentChanged();
				}
			}
		}

		/// <summary>
		/// Removes market depth listener.
		/// </summary>
		/// <param name="marketDepthListener"> marketDepthListener marketDepthListener </param>
		public virtual void RemoveMarketDepthListener(MarketDepthListener marketDepthListener)
		{
			myMarketDepthListeners.Remove(marketDepthListener);
		}

		private string GenerateMapKey(MarketDepthData data)
		{
			return GenerateMapKey(data.MMID, data.PriceString, data.Open);
		}

		private string GenerateMapKey(string mmId, string price, bool isOpen)
		{
			// The price text, not the double, goes into the key, so two prices only share a row if
			// they format the same way; e.g. "AB", "10.5", open gives "AB_10.5_0".
			return mmId + "_" + price + "_" + (isOpen ? "0" : "1");
		}

		private List<MarketDepthMBBData> GetQuotes(bool bidQuotes)
		{
			return bidQuotes ? myBids : myAsks;
		}

		private Dictionary<string, MarketDepthMBBData> GetMap(bool bidMap)
		{
			return bidMap ? myBidsMap : myAsksMap;
		}

		private static MarketDepthMBBData GetItem(Dictionary<string, MarketDepthMBBData> map, string key)
		{
			MarketDepthMBBData item;
			map.TryGetValue(key, out item);
			return item;
		}

		private MarketDepthData[] GetProviderData(bool isBid)
		{
			return myProvider.GetMarketDepthData(isBid);
		}

		private MarketDepthMBBData CreateItem(MarketDepthData item)
		{
			MarketDepthMBBData @object = new MarketDepthMBBData(item);
			if (myLiveFormatDef != null)
			{
				@object.OnFormatDefinitionChanged(myLiveFormatDef.FormatDefinition);
			}
			return @object;
		}

		private void Recalculate(List<MarketDepthMBBData> quotes, Dictionary<string, MarketDepthMBBData> map, MarketDepthData[] dataArray, string key, bool sort)
		{
			foreach (MarketDepthData data in dataArray)
			{
				string dataKey = GenerateMapKey(data);
				// A null key rebuilds every row; otherwise only rows with that key are rebuilt
				// from the provider's full array.
				if (key == null || ((key != null) && key.Equals(dataKey)))
				{
					MarketDepthMBBData item = GetItem(map, dataKey);
					if (item != null)
					{
						item.AddOrder(data.Size);
					}
					else
					{
						item = CreateItem(data);
						map[dataKey] = item;
						quotes.Add(item);
					}
				}
			}
			if (sort)
			{
				quotes.Sort();
			}
		}

		private void NotifyOnContenetChange()
		{
			foreach (MarketDepthListener listeners in myMarketDepthListeners)
			{
				listeners.OnMarketDepthContentChanged();
			}
		}

		/// <summary>
		/// Recalculate MBB objects.
		/// </summary>
		public virtual void OnMarketDepthContentChanged()
		{
			// A full change rebuilds both sides from scratch, bids then asks, before listeners
			// hear of it once.
			for (int i = 0; i < 2; i++)
			{
				bool isBid = (i == 0);
				List<MarketDepthMBBData> quotes = GetQuotes(isBid);
				Dictionary<string, MarketDepthMBBData> map = GetMap(isBid);
				MarketDepthData[] dataArray = GetProviderData(isBid);
				quotes.Clear();
				map.Clear();
				Recalculate(quotes, map, dataArray, null, true);
			}
			NotifyOnContenetChange();
		}

		/// <summary>
		/// Handles market depth item addition.
		/// </summary>
		/// <param name="data"> data new data </param>
		public virtual void OnMarketDepthItemAdded(MarketDepthData data)
		{
			bool isBid = data.Bid;
			List<MarketDepthMBBData> quotes = GetQuotes(isBid);
			Dictionary<string, MarketDepthMBBData> map = GetMap(isBid);
			string key = GenerateMapKey(data);
			MarketDepthMBBData item = GetItem(map, key);
			if (item != null)
			{
				item.AddOrder(data.Size);
			}
			else
			{
				item = CreateItem(data);
				map[key] = item;
				quotes.Add(item);
			}
			// The list is resorted after every add because the row's size or position may have
			// changed.
			quotes.Sort();
			foreach (MarketDepthListener listener in myMarketDepthListeners)
			{
				listener.OnMarketDepthItemAdded(data);
			}
		}

		/// <summary>
		/// Closes given existing market depth data.
		/// </summary>
		/// <param name="data"> data new data </param>
		public virtual void OnMarketDepthItemClosed(MarketDepthData data)
		{
			bool isBid = data.Bid;
			List<MarketDepthMBBData> quotes = GetQuotes(isBid);
			Dictionary<string, MarketDepthMBBData> map = GetMap(isBid);
			string key = GenerateMapKey(data.MMID, data.PriceString, true);
			MarketDepthMBBData item = GetItem(map, key);
			if (item != null)
			{
				// A row is only reduced while it holds more than one order; with a single order the
				// whole row goes.
				if (item.OrdersCount > 1)
				{
					item.RemoveOrder(data.Size);
				}
				else
				{
					quotes.Remove(item);
					map.Remove(key);
				}
			}
			// A closed order is moved into the closed row for the same participant and price,
			// creating that row if needed.
			string key1 = GenerateMapKey(data.MMID, data.PriceString, false);
			MarketDepthMBBData top = GetItem(map, key1);
			if (top != null)
			{
				top.AddOrder(data.Size);
			}
			else
			{
				top = CreateItem(data);
				map[key1] = top;
				quotes.Add(top);
			}
			quotes.Sort();
			foreach (MarketDepthListener listener in myMarketDepthListeners)
			{
				listener.OnMarketDepthItemClosed(data);
			}
		}

		/// <summary>
		/// Deletes given existing market depth data.
		/// </summary>
		/// <param name="data"> Market depth data </param>
		public virtual void OnMarketDepthItemDeleted(MarketDepthData data)
		{
			bool isBid = data.Bid;
			List<MarketDepthMBBData> quotes = GetQuotes(isBid);
			Dictionary<string, MarketDepthMBBData> map = GetMap(isBid);

			string key = GenerateMapKey(data);
			MarketDepthMBBData item = GetItem(map, key);
			// Deletes for an unknown key are dropped without telling listeners.
			if (item == null)
			{
				return;
			}
			if (item.OrdersCount > 1)
			{
				item.RemoveOrder(data.Size);
				// Only the reduced row needs a resort; removing a row leaves the rest in order.
				quotes.Sort();
			}
			else
			{
				quotes.Remove(item);
				map.Remove(key);
			}

			foreach (MarketDepthListener listener in myMarketDepthListeners)
			{
				listener.OnMarketDepthItemDeleted(data);
			}
		}

		/// <summary>
		/// Updates given existing market depth data.
		/// </summary>
		/// <param name="data"> Market depth data </param>
		public virtual void OnMarketDepthItemUpdated(MarketDepthData data)
		{
			bool isBid = data.Bid;
			List<MarketDepthMBBData> quotes = GetQuotes(isBid);
			Dictionary<string, MarketDepthMBBData> map = GetMap(isBid);
			MarketDepthData[] dataArray = GetProviderData(isBid);
			string key = GenerateMapKey(data.MMID, data.PriceString, true);
			MarketDepthMBBData open = GetItem(map, key);
			// Both the open and closed rows for this participant and price are thrown away and
			// rebuilt from the provider's current data, so the update itself is only used for its
			// key.
			if (open != null)
			{
				quotes.Remove(open);
				map.Remove(key);
			}
			Recalculate(quotes, map, dataArray, key, false);
			string key1 = GenerateMapKey(data.MMID, data.PriceString, false);
			MarketDepthMBBData top = GetItem(map, key1);
			if (top != null)
			{
				quotes.Remove(top);
				map.Remove(key1);
			}
			Recalculate(quotes, map, dataArray, key1, true);
			foreach (MarketDepthListener listener in myMarketDepthListeners)
			{
				listener.OnMarketDepthItemUpdated(data);
			}
		}

		/// <summary>
		/// {@inheritDoc}
		/// <br> This event is ignored.
		/// 
		/// </summary>
		public virtual void OnMarketDepthTrade(DateTime time, double price, int size, string timeStr, string priceStr, string sizeStr)
		{
			/*Ignored*/
		}

		public virtual void AddStatusListener(StatusListener statusListener)
		{
			myStatusListeners.Add(statusListener);
			// Each new status listener gets the current status at once; removal also sends a
			// disconnect.
			statusListener.OnConnectedToSource(this, myProvider.Status);
		}

		public virtual void RemoveStatusListener(StatusListener statusListener)
		{
			myStatusListeners.Remove(statusListener);
			statusListener.OnDisconnectedFromSource(this, myProvider.Status);
		}

		public virtual int Status
		{
			get
			{
				return myProvider.Status;
			}
		}

		public virtual StatusDescription StatusDescription
		{
			get
			{
				return myProvider.StatusDescription;
			}
		}

		/// <summary>
		/// Rethrow connection event.
		/// </summary>
		/// <param name="source"> source   </param>
		/// <param name="sourceStatus"> source status </param>
		public virtual void OnConnectedToSource(StatusSource source, int sourceStatus)
		{
			foreach (StatusListener statusListener in myStatusListeners)
			{
				// Events are passed on with this wrapper as source so listeners see the wrapper,
				// not the inner provider.
				statusListener.OnConnectedToSource(this, sourceStatus);
			}
		}

		/// <summary>
		/// Rethrow disconnection event.
		/// </summary>
		/// <param name="source"> source   </param>
		/// <param name="sourceStatus"> source status </param>
		public virtual void OnDisconnectedFromSource(StatusSource source, int sourceStatus)
		{
			foreach (StatusListener statusListener in myStatusListeners)
			{
				statusListener.OnDisconnectedFromSource(this, sourceStatus);
			}
		}

		/// <summary>
		/// Rethrow status change event.
		/// </summary>
		/// <param name="source"> source   </param>
		/// <param name="oldStatus"> old Status </param>
		/// <param name="newStatus"> oldStatus </param>
		public virtual void OnStatusChanged(StatusSource source, int oldStatus, int newStatus)
		{
			foreach (StatusListener statusListener in myStatusListeners)
			{
				statusListener.OnStatusChanged(this, oldStatus, newStatus);
			}
		}


		/// <summary>
		/// Update formatting definition from the symbol update.
		/// </summary>
		/// <param name="formatDef"> format Def </param>
		public virtual void OnNewFormatDefinitionReceived(LiveFormatDef formatDef)
		{
			// A different definition replaces the held one with a clone, and the old one is
			// disposed; the same instance just reformats existing rows.
			if (myLiveFormatDef != formatDef)
			{
				myLiveFormatDef.Dispose();
				myLiveFormatDef = (LiveFormatDef) formatDef.Clone();
			}
			foreach (MarketDepthMBBData data in myBids)
			{
				data.OnFormatDefinitionChanged(myLiveFormatDef.FormatDefinition);
			}
			foreach (MarketDepthMBBData data in myAsks)
			{
				data.OnFormatDefinitionChanged(myLiveFormatDef.FormatDefinition);
			}
			NotifyOnContenetChange();
		}

		/// <summary>
		/// Client should call this method to free memory.
		/// </summary>
		public virtual void Dispose()
		{
			myProvider.RemoveMarketDepthListener(this);
			myProvider.RemoveStatusListener(this);
			if (myLiveFormatDef != null)
			{
				myLiveFormatDef.RemoveFormatDefinitionUpdateListener(this);
				myLiveFormatDef.Dispose();
			}
			// Disposing the wrapper also disposes the wrapped provider, so it must not be shared
			// with other users.
			myProvider.Dispose();
		}
	}
}
