/*
 * Fetches one symbol list or futures chain for a root symbol from the session and exposes the
 * result with a status. The constructor subscribes to communication events and sends the request
 * at once if connected, otherwise on OnConnected. Replies may come in pages flagged by
 * hasMoreData; pages accumulate in pending collections and are published only on the last page,
 * which sets the status to OK and unsubscribes. A timer started with the request switches the
 * status to timed out if no final page has arrived by then.
 */
using System.Collections.Generic;

namespace com.dallezo.jmafkit.marketcenter
{

	using com.dallezo.jmaf;
	using com.dallezo.jmaf.futureschain;
	using com.dallezo.jmaf.symbollists;
	using com.dallezo.jmaf.util;
	using com.dallezo.util;

	public class McSymbolListProvider : CommunicationEventsAdapter, SymbolListProvider, StatusSource, System.IDisposable
	{
		private McSession mySession;
		private string mySymbol;
		private string myBareRoot;
		private string mySuffix;
		private int mySymbolListType;
		/// <summary>
		/// Delay passed to SynchronizedTimer.InvokeAfter before the timeout check runs.
		/// </summary>
		private const int REQUEST_TIMEOUT = 20000;
		private const int STATUS_OK = 0;
		private const int STATUS_CONNECTING = 1;
		private const int STATUS_REQUEST_TIMEOUT = 2;
		private const int LIST_TYPE_FULL = 2;
		private const int LIST_TYPE_CHAIN = 3;
		private const int LIST_TYPE_NONADJUSTED = 5;
		private bool requestSent;

		/// <summary>
		/// False for roots ending in "-IDIR"; for other roots, chain items with an expiration year
		/// of 1970 or earlier are dropped.
		/// </summary>
		public static bool SupportsFutureForwards(string root)
		{
			return (root != null) && (!root.EndsWith("-IDIR"));
		}

		public static bool SupportsPerpetualFutures(string root)
		{
			return (root != null) && (root.EndsWith("-OMIP"));
		}

		public McSymbolListProvider(McSession session, string symbol, int symbolListType)
		{
			mySession = session;
			mySymbol = symbol;
			mySymbolListType = symbolListType;
			Split(symbol, out myBareRoot, out mySuffix);
			session.AddCommunicationEventsListener(this);
			if (session.Connected)
			{
				SendRequest();
			}
		}

		public virtual string[] Symbols
		{
			get
			{
				return mySymbolList.ToArray();
			}
		}

		public virtual FuturesChainItem[] GetFutures()
		{
			return GetFutures("DM");
		}

		/// <summary>
		/// Each character of categorySubset is one category key; "DM" merges the "D" and "M" chains
		/// and sorts the result. Unknown keys are skipped.
		/// </summary>
		public virtual FuturesChainItem[] GetFutures( string categorySubset)
		{
			List<FuturesChainItem> list = new List<FuturesChainItem>();
			for (int i = 0; i < categorySubset.Length; i++)
			{
				string category = categorySubset.Substring(i, 1);
				if (myFuturesList.ContainsKey(category))
				{
					list.AddRange(myFuturesList[category]);
				}
			}
			list.Sort();
			return list.ToArray();
		}

		private IList<StatusListener> myStatusListeners = new List<StatusListener>();

		private int myStatus = STATUS_CONNECTING;
		public virtual int Status
		{
			get
			{
				return myStatus;
			}
		}

		private SimpleStatusDescription myStatusDescription = new SimpleStatusDescription("Downloading");
		public virtual StatusDescription StatusDescription
		{
			get
			{
				return myStatusDescription;
			}
		}

		public virtual void AddStatusListener( StatusListener statusListener)
		{
			myStatusListeners.Add(statusListener);
		}

		public virtual void RemoveStatusListener( StatusListener statusListener)
		{
			myStatusListeners.Remove(statusListener);
		}

		private void SendRequest()
		{
			// The non-adjusted list type sends nothing but still marks the request sent and starts
			// the timer.
			if (mySymbolListType != LIST_TYPE_NONADJUSTED)
			{
				mySession.SendRequestSymbolList(mySymbol, (byte)mySymbolListType);
			}
			requestSent = true;
			SynchronizedTimer.DefaultTimer.InvokeAfter(REQUEST_TIMEOUT, new RunnableAnonymousInnerClassHelper2(this));
		}

		private class RunnableAnonymousInnerClassHelper2 : LanriLia.Runnnable.Runnable
		{
			private readonly McSymbolListProvider outerInstance;

			public RunnableAnonymousInnerClassHelper2(McSymbolListProvider outerInstance)
			{
				this.outerInstance = outerInstance;
			}

			/// <summary>
			/// Acts only if no final reply set the status meanwhile; it then stops listening and
			/// reports STATUS_REQUEST_TIMEOUT.
			/// </summary>
			public virtual void Run()
			{
				if (outerInstance.myStatus == STATUS_CONNECTING)
				{
					logger.warn(string.Format("Timeout exceeded for getting {0} symbollists", outerInstance.mySymbol));
					outerInstance.mySession.RemoveCommunicationEventsListener(outerInstance);
					outerInstance.SetState(STATUS_REQUEST_TIMEOUT, "Request timeout");
				}
			}
		}

		private List<string> mySymbolList = new List<string>();
		private List<string> myPendingSymbols = new List<string>();
		private static readonly RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(McSymbolListProvider));

		public override void OnSymbolList( string symbol,  string[] symbols, int type, bool hasMoreData)
		{
			// Replies for other symbols or list types are ignored.
			if (symbol.Equals(mySymbol) && (mySymbolListType == type))
			{
				myPendingSymbols.AddRange(symbols);
				if (!hasMoreData)
				{
					if (mySymbolListType == LIST_TYPE_FULL)
					{
						// For the full list type only symbols containing "=" are kept.
						myPendingSymbols.RemoveAll(delegate(string x) { return (x.Contains("=") == false); } );
					}
					mySymbolList.Clear();
					mySymbolList.AddRange(myPendingSymbols);
					SetState(STATUS_OK, "OK");
					mySession.RemoveCommunicationEventsListener(this);
				}
			}
		}

		private Dictionary<string, List<FuturesChainItem>> myFuturesList = new Dictionary<string, List<FuturesChainItem>>();
		private Dictionary<string, List<FuturesChainItem>> myPendingFutures = new Dictionary<string, List<FuturesChainItem>>();

		public override void OnFuturesChain( string rootSymbol,  FuturesChainItem[] futuresList, bool hasMoreData)
		{
			// Only a provider created for the chain list type handles chain replies for its own
			// root.
			if (rootSymbol.Equals(mySymbol) && (mySymbolListType == LIST_TYPE_CHAIN))
			{
				bool bSF = SupportsFutureForwards(mySymbol);
				foreach(FuturesChainItem item in futuresList)
				{
					if(!bSF || item.ExpirationYear > 1970)
					{
						// Items are grouped by the category string derived from their symbol.
						string category = LanriLia.CommonUtils.SymbolUtil.GetFutureCategory(item.Symbol);
						List<FuturesChainItem> list = myPendingFutures.ContainsKey(category) ? myPendingFutures[category] : new List<FuturesChainItem>();
						list.Add(item);
						myPendingFutures[category] = list;
					}
				}
				if (!hasMoreData)
				{
					// Last page: each category chain is copied, sorted and published.
					myFuturesList.Clear();
					foreach (string cat in myPendingFutures.Keys)
					{
						List<FuturesChainItem> chain = new List<FuturesChainItem>();
						chain.AddRange(myPendingFutures[cat]);
						chain.Sort();
						myFuturesList[cat] = chain;
					}

					mySymbolList.Clear();
					if (myFuturesList.ContainsKey("M"))
					{
						// The "M" chain becomes numbered names rather than item symbols: root
						// "AB-XY" with three items gives "AB 1!-XY", "AB 2!-XY" and "AB 3!-XY".
						for (int i = 1; i <= myFuturesList["M"].Count; i++)
						{
							mySymbolList.Add(string.Format("{0} {1}!{2}", myBareRoot, i, mySuffix));
						}
					}
					// Then the item symbols of the "D", "W", "Q" and "Y" chains are appended in
					// that order.
					if (myFuturesList.ContainsKey("D"))
					{
						foreach (FuturesChainItem item in myFuturesList["D"])
						{
							mySymbolList.Add(item.Symbol);
						}
					}
					if (myFuturesList.ContainsKey("W"))
					{
						foreach (FuturesChainItem item in myFuturesList["W"])
						{
							mySymbolList.Add(item.Symbol);
						}
					}
					if (myFuturesList.ContainsKey("Q"))
					{
						foreach (FuturesChainItem item in myFuturesList["Q"])
						{
							mySymbolList.Add(item.Symbol);
						}
					}
					if (myFuturesList.ContainsKey("Y"))
					{
						foreach (FuturesChainItem item in myFuturesList["Y"])
						{
							mySymbolList.Add(item.Symbol);
						}
					}
					SetState(STATUS_OK, "OK");
					mySession.RemoveCommunicationEventsListener(this);
				}
			}
		}

		/// <summary>
		/// Splits at the last dash, keeping the dash in the suffix: "AB-XY" gives "AB" and "-XY". A
		/// dash at index 0 or no dash leaves the whole root bare with an empty suffix; a null or
		/// empty root gives two empty strings. Returns whether the bare root is non-empty.
		/// </summary>
		private bool Split(string root, out string bareRoot, out string rootExt)
		{
			if (string.IsNullOrEmpty(root))
			{
				bareRoot = rootExt = string.Empty;
			}
			else
			{
				int index = root.LastIndexOf('-');
				if (index > 0)
				{
					bareRoot = root.Substring(0, index);
					rootExt = root.Substring(index);
				}
				else
				{
					bareRoot = root;
					rootExt = string.Empty;
				}
			}
			return !string.IsNullOrEmpty(bareRoot);
		}

		private void SetState(int code, string description)
		{
			logger.debug("*****SetState - " + description + "; " + code.ToString());
			int oldStatus = myStatus;
			myStatus = code;
			myStatusDescription = new SimpleStatusDescription(description);
			// Each listener is called in its own try block so that one throwing listener does not
			// stop the others from being notified.
			for (int i = 0; i < myStatusListeners.Count; i++)
			{
				try
				{
					myStatusListeners[i].OnStatusChanged(this, oldStatus, myStatus);
				}
				catch (System.Exception e)
				{
					logger.error("Error notifying symbol list status listeners", e);
				}
			}
		}

		public override void OnConnected()
		{
			// Sends the request at most once, on the first connect, when the constructor ran while
			// disconnected.
			if (!requestSent) SendRequest();
		}

		public virtual void Dispose()
		{
			mySession.RemoveCommunicationEventsListener(this);
		}

	}
}
