/*
 * Supporting types for the kit: connection event forwarding, connection parameters and their
 * equality, ext-ID conversion, last-trade lookups, and market depth metadata.
 * SessionEventsListener passes server-status, connection-watcher and field-definition callbacks to
 * its ELJKit. ExtIDHandler keeps one list of waiting listeners per ext ID, so only the first
 * request for an ID starts a conversion. ELJLastRequester queues LTRequest objects, keeps at most
 * 25 in flight, asks a time-and-sales provider for one trade tick per request, caches answers per
 * symbol sorted by request time, and fails requests that stall for more than 10 seconds. The
 * market depth classes turn a provider's info into dictionaries of sources, types and filters
 * keyed by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommonUtility;
using System.Windows.Forms;

using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using com.dallezo.jmaf;
using com.dallezo.jmaf.tuple;
using com.dallezo.livecharts.runtime.symext;
using com.dallezo.jmafkit;
using com.dallezo.jmafkit.util;
using com.dallezo.jmaf.marketdepth;
using com.dallezo.livecharts.runtime;
using com.dallezo.jmaf.serverstatus;
using RenviRio;
using com.dallezo.jmaf.session;
using com.dallezo.jmaf.timesales;
using DORLABEX.IDAPI;
using DORLABEX.Base;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.MarketDepth;
using DalleZo.Utility;
using CU.ShMem;

namespace EvbeRix
{
	#region SessionStatusListener

	/// <summary>
	/// Each callback goes unchanged to the owning kit, except a field-definition change, which
	/// becomes a call to UpdateFieldsMapping.
	/// </summary>
	class SessionEventsListener :
		ServerStatusListener, ConnectionWatcherListener, ActiveFieldsDefinitionListener
	{
		private ELJKit myParent;

		public SessionEventsListener(ELJKit parent)
		{
			myParent = parent;
		}

		#region ServerStatusListener

		public void OnServerConnectionEstablished()
		{
			myParent.OnServerConnectionEstablished();
		}

		public void OnAuthorizedServerConnectionEstablished()
		{
			myParent.OnAuthorizedServerConnectionEstablished();
		}

		public void OnServerConnectionTerminated()
		{
			myParent.OnServerConnectionTerminated();
		}

		public void OnServerConnectionPermanentlyTerminated(string reason)
		{
			myParent.OnServerConnectionPermanentlyTerminated(reason);
		}

		public void OnSessionExpired()
		{
			myParent.OnSessionExpired();
		}
  
		#endregion

		#region ConnectionWatcherListener

		public void OnConnectionProblem(ConnectionWatcher watcher, String problemMessage)
		{
			myParent.OnConnectionProblem(watcher, problemMessage);
		}
 
		#endregion
        
		#region ActiveFieldsDefinitionListener

		public void ActiveFieldsDefinitionChanged()
		{
			myParent.UpdateFieldsMapping();
		}

		#endregion
    }

	#endregion SessionStatusListener

	/// <summary>
	/// The port given to the base class is always 80, whatever server address is passed.
	/// </summary>
	public class ELJKitParameters : ServiceParameters
	{
		private string mySSOToken;
		private EServerConnectionType myServerConnectionType;
		private string mySessionString = null;
		private bool myUseNewProtocol = true;

		/// <summary>
		/// The constructor assigns every field, so the initializer of myUseNewProtocol never takes
		/// effect: if useNewProtocol is omitted, the value is false.
		/// </summary>
		public ELJKitParameters(string srvaddr, string username, string password, string ssoToken, EServerConnectionType connType = default(EServerConnectionType), string sessionString = null, bool useNewProtocol = false)
			: base(srvaddr, 80, username, password)
		{
			mySSOToken = ssoToken;
			myServerConnectionType = connType;
			mySessionString = sessionString;
			myUseNewProtocol = useNewProtocol;
		}

		public EServerConnectionType ConnectionType
		{
			get { return myServerConnectionType; }
			set { myServerConnectionType = value; }
		}

		public bool UseNewProtocol
		{
			get { return myUseNewProtocol; }
			set { myUseNewProtocol = value; }
		}

		public string SessionString
		{
			get { return mySessionString; }
		}

		public string SSOToken
		{
			get { return mySSOToken; }
		}

		/// <summary>
		/// The clone gets a null session string. A clone of parameters that carry session string
		/// "s" is therefore not Equal to the original, because "s" differs from null.
		/// </summary>
		public override object Clone()
		{
			return new ELJKitParameters(ServerAddress, Username, Password, SSOToken, ConnectionType, null, myUseNewProtocol);
		}

		/// <summary>
		/// If either side has a session string, only the session strings and the protocol flag are
		/// compared. For example, two parameter sets that both carry "s" are equal even when their
		/// usernames differ.
		/// </summary>
		[ParametersChecked]
		public virtual bool Equals(ELJKitParameters other)
		{
			if (mySessionString != null || other.mySessionString != null)
				return mySessionString == other.mySessionString && myUseNewProtocol == other.myUseNewProtocol;

			return Username == other.Username && Password == other.Password && SSOToken == other.SSOToken && ConnectionType == other.ConnectionType &&
				ServerAddress == other.ServerAddress && myUseNewProtocol == other.myUseNewProtocol;
		}
	}

	#region ExtIDHandler

	/// <summary>
	/// Requests for the same ext ID share one base conversion. Every listener waiting on the ID is
	/// notified once when the search finishes, and then the entry is dropped.
	/// </summary>
	public class ExtIDHandler : SymbolExtIdConverter
	{
		public override void OnSearchFinished(string extId, String[][] searchResult, String error)
		{
			NotifyListenersOnSearchFinished(extId, searchResult, error);
		}

		/// <summary>
		/// An entry here means a conversion for that ID is in flight. Every access happens under
		/// myListenerSync.
		/// </summary>
		private Dictionary<string, List<ExtIdListener>> myExtIdListeners;
		private object myListenerSync = new object();

		public ExtIDHandler(ELJKit kit) : base(kit.InitParams, true)
		{
			myExtIdListeners = new Dictionary<string, List<ExtIdListener>>();
		}

		/// <summary>
		/// Surrounding whitespace is ignored, so "  ?ABC" is a candidate and "ABC?" is not.
		/// </summary>
		public bool IsValidCandidate(string extId)
		{
			extId = extId.Trim();
			return extId.StartsWith("?");
		}

		/// <summary>
		/// A listener for an ID that already has an entry only joins the list, and no second
		/// request is sent. The entry is stored before base.ConvertExtId, so a result delivered
		/// during or after that call finds its listeners.
		/// </summary>
		public void ConvertExtId(string extId, ExtIdListener extIdListener)
		{
			lock (myListenerSync)
			{
				List<ExtIdListener> listeners = myExtIdListeners.ContainsKey(extId) ? myExtIdListeners[extId] : null;
				if (listeners != null)
				{
					listeners.Add(extIdListener);
					return;
				}

				listeners = new List<ExtIdListener>();
				listeners.Add(extIdListener);
				myExtIdListeners.Add(extId, listeners);
                
				base.ConvertExtId(extId);
			}
		}

		/// <summary>
		/// Removing the last listener drops the entry. A later ConvertExtId for the same ID then
		/// starts a new conversion, even while the earlier one is still running.
		/// </summary>
		public void RemoveListener(string extId, ExtIdListener extIdList)
		{
			if (string.IsNullOrEmpty(extId))
				return;

			lock (myListenerSync)
			{
				List<ExtIdListener> listeners = myExtIdListeners.ContainsKey(extId) ? myExtIdListeners[extId] : null;
				if ((listeners != null) && (listeners.Contains(extIdList)))
				{
					listeners.Remove(extIdList);

					if (listeners.Count == 0)
						myExtIdListeners.Remove(extId);
				}
			}
		}

		/// <summary>
		/// Listeners are called while the lock is held. A result for an ID with no entry is
		/// ignored.
		/// </summary>
		protected void NotifyListenersOnSearchFinished(string extId, string[][] searchResult, string error)
		{
			lock (myListenerSync)
			{
				List<ExtIdListener> listeners = myExtIdListeners.ContainsKey(extId) ? myExtIdListeners[extId] : null;
				if (listeners == null)
					return;
				//collect the listeners into the temporary list because one of
				//the listeners can get rid and try to remove itself
				foreach (ExtIdListener extListener in new List<ExtIdListener>(listeners))
				{
					extListener.OnExtIdSymbolConverted(extId, searchResult, error);
				}
				//remove the listeners who were just notified
				myExtIdListeners.Remove(extId);
			}
		}

		/// <summary>
		/// Takes the first element of each result row, separated by commas, and uses a space for an
		/// empty row. For example, rows {"AAA","x"}, {}, {"BBB"} give "...symbols: AAA, ,BBB".
		/// </summary>
		public string CreateExtIdMessage(String[][] convertedSymbols)
		{
			StringBuilder sb = new StringBuilder("The request resolved in multiple symbols: ");
			for (int i = 0; i < convertedSymbols.Length; i++)
			{
				sb.Append(convertedSymbols[i].Length > 0 ? convertedSymbols[i][0] : " ");
				if (i < convertedSymbols.Length - 1)
					sb.Append(",");
			}
			return sb.ToString();
		}
	}

	#endregion ExtIDHandler

	#region LTRequester

	/// <summary>
	/// This is a singleton class that provides the last trade price and time for a symbol at a given moment
	/// via RequestLast().  Each request gets a time&sales data provider with one trade tick from a few days back.
	/// This class takes the last trade event, stores both the last trade price and its time in the LTRequest
	/// object, then calls the callback routine to tell that the data is ready.
	/// </summary>
	public class ELJLastRequester : com.dallezo.jmaf.StatusListener
	{
		private static RenviRio.Logger log = RenviRio.LoggerFactory.GetLogger(typeof (ELJLastRequester));
		/// <summary>
		/// Requests beyond this count wait in myPendingRequests until a running one completes.
		/// </summary>
		private const int MAX_CONCURRENT_REQUESTS = 25;
		/// <summary>
		/// myRequests and mySourcesByRequest map provider and request in both directions. Both are
		/// filled in sendTimeSalesRequest and emptied together in OnStatusChanged.
		/// </summary>
		private Dictionary<com.dallezo.jmaf.StatusSource, LTRequest> myRequests = new Dictionary<com.dallezo.jmaf.StatusSource, LTRequest>();
		private Dictionary<LTRequest, com.dallezo.jmaf.StatusSource> mySourcesByRequest = new Dictionary<LTRequest, com.dallezo.jmaf.StatusSource>();
		/// <summary>
		/// First-in, first-out queue of requests not yet sent.
		/// </summary>
		private List<LTRequest> myPendingRequests = new List<LTRequest>();
		/// <summary>
		/// Requests that have been taken off the queue and have not yet completed.
		/// </summary>
		private HashSet<LTRequest> myCurrentRequests = new HashSet<LTRequest>();
		private static ELJLastRequester ourInstance;
		/// <summary>
		/// Symbol keys ignore case. Each list is kept in ascending RequestTime order by cacheData,
		/// which LTFinder relies on.
		/// </summary>
		private Dictionary<string, List<LTRequest>> myCache = new Dictionary<string, List<LTRequest>>(System.StringComparer.OrdinalIgnoreCase);
		private com.dallezo.jmafkit.marketcenter.McSession mySession;
		private System.Timers.Timer myCheckerTimer;

		/// <summary>
		/// The instance is created lazily on first access, and its timer starts then.
		/// </summary>
		public static ELJLastRequester Instance
		{
			get
			{
				if (ourInstance == null)
					ourInstance = new ELJLastRequester();
				return ourInstance;
			}
		}

		private ELJLastRequester()
		{
			myCheckerTimer = new System.Timers.Timer();
			myCheckerTimer.Interval = 1000.0;
			myCheckerTimer.AutoReset = true;
			myCheckerTimer.Elapsed += new System.Timers.ElapsedEventHandler(onCheckerTimer_Elapsed);
			myCheckerTimer.Start();
		}

		/// <summary>
		/// The stall check is handed to MessageQueuePoster instead of running on the timer's
		/// thread.
		/// </summary>
		private void onCheckerTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			MessageQueuePoster.Post(new Action(checkStalledRequests));
		}

		/// <summary>
		/// Must be set before the first non-CEP request is sent, because sendTimeSalesRequest calls
		/// GetTimeSalesFor on it.
		/// </summary>
		public com.dallezo.jmafkit.marketcenter.McSession Session
		{
			get { return mySession; }
			set { mySession = value; }
		}

		/// <summary>
		/// The cache answers only an exact RequestTime match. With entries at 10:00 and 10:05, a
		/// request for 10:03 lands on 10:00, the times differ, and a new request is queued. A cache
		/// hit posts the callback instead of calling it directly.
		/// </summary>
		public void RequestLast(string symbol, DateTime forWhen, System.Action<LTRequest> callback)
		{
			if (myCache.ContainsKey(symbol))
			{
				List<LTRequest> ticks = CommonUtility.DictionaryUtility.SafeGet(myCache, symbol);
				if (ticks != null)
				{
					LTFinder finder = new LTFinder(ticks);
					finder.SetTarget(forWhen);
					int ind = finder.Find(0, ticks.Count - 1);
					if (ind >= 0 && ind < ticks.Count && ticks[ind].RequestTime == forWhen)
					{
						MessageQueuePoster.Post(callback, ticks[ind]);
						return;
					}
				}
			}
			// On a miss the request is queued, and postNextRequest sends it at once if fewer than
			// 25 are in flight.
			myPendingRequests.Add(new LTRequest(symbol, forWhen, callback));
			postNextRequest();
		}

		/// <summary>
		/// Only the first matching request that is still pending is removed. A request that was
		/// already sent cannot be cancelled, and its callback still runs.
		/// </summary>
		public void CancelLast(string symbol, DateTime forWhen)
		{
			for (int i = 0; i < myPendingRequests.Count; i++)
			{
				LTRequest req = myPendingRequests[i];
				if (req.Symbol == symbol && req.RequestTime == forWhen)
				{
					myPendingRequests.RemoveAt(i);
					return;
				}
			}
		}

		/// <summary>
		/// A request sent more than 10 seconds ago that still has a provider is failed by faking an
		/// ERROR status. That runs the normal completion path: NaN value, caching, callback and
		/// disposal. The set is iterated over a copy because completion removes from it.
		/// </summary>
		private void checkStalledRequests()
		{
			foreach (LTRequest req in myCurrentRequests.ToList())
			{
				if ((DateTime.UtcNow - req.TimeOfRequestSent).TotalSeconds > 10 && mySourcesByRequest.ContainsKey(req))
				{
					log.warn(string.Format("Request for {0} at {1} timed out", req.Symbol, req.RequestTime));
					// newStatus is ERROR, so the newStatus == 1 early return in OnStatusChanged
					// does not apply.
					OnStatusChanged(mySourcesByRequest[req], 1, com.dallezo.jmaf.StatusListener_Fields.ERROR);
				}
			}
		}

		public void ClearCache()
		{
			myCache.Clear();
		}

		/// <summary>
		/// Suffixes are stored with a leading dash so they match Substring(dashIndex) in
		/// IsCEPSymbol.
		/// </summary>
		private static HashSet<string> ourCEPSuffixes = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// The suffix runs from the first dash to the end. "ABC-XY" checks "-XY", and "A-B-C"
		/// checks "-B-C". A symbol with no dash, or with a dash at position 0, is never a CEP
		/// symbol.
		/// </summary>
		public static bool IsCEPSymbol(string symbol)
		{
			initCEPSuffixes();

			// Check if symbol has any suffix
			int dashIndex = symbol.IndexOf('-');
			if (dashIndex <= 0)
				return false;

			// Look for this exact suffix
			return ourCEPSuffixes.Contains(symbol.Substring(dashIndex));
		}

		private static void initCEPSuffixes()
		{
			// The set is filled only while it is empty. If the "CEP" exchange is missing, it stays
			// empty and the lookup is retried on the next call.
			if (ourCEPSuffixes.Count == 0)
			{
				com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexExchange exch = com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexDictionaryManager.Instance.GetExchange("CEP");
				if (exch != null)
					ourCEPSuffixes.UnionWith(exch.Suffixes.Select((string sfx) => ("-" + sfx)));
			}
		}

		/// <summary>
		/// CEP symbols are answered at once with NaN and DateTime.MinValue, are not cached, and
		/// leave the in-flight set before their callback runs synchronously.
		/// </summary>
		private void sendRequest(LTRequest rq)
		{
			rq.TimeOfRequestSent = DateTime.UtcNow;

			if (IsCEPSymbol(rq.Symbol))
			{
				rq.SetValues(double.NaN, DateTime.MinValue);
				myCurrentRequests.Remove(rq);
				rq.Callback(rq);
			}
			else
				sendTimeSalesRequest(rq);
		}

		private void sendTimeSalesRequest(LTRequest rq)
		{
			TimeSalesRequestData data = new TimeSalesRequestData(rq.Symbol);
			data.TradesOnlyFilter = true;
			// A RequestTime later than now sets TimeTo to DateTime.MinValue, and the window is
			// then measured back from the current UTC time.
			data.TimeTo = rq.RequestTime > DateTime.UtcNow ? DateTime.MinValue : rq.RequestTime;

			// Request ticks from a few days back to cover for the weekends 
			int daysBack = 1;
			DateTime refTime = (data.TimeTo == DateTime.MinValue ? DateTime.UtcNow : data.TimeTo);
			if (refTime.DayOfWeek == DayOfWeek.Saturday)
				daysBack = 2;
			else if (refTime.DayOfWeek == DayOfWeek.Sunday || refTime.DayOfWeek == DayOfWeek.Monday)
				daysBack = 3;
			data.TimeFrom = refTime - TimeSpan.FromDays(daysBack);

			data.NumberOfTicksPerRequest = 1;
			data.Dynamic = false;

			TimeSalesProvider ts = mySession.GetTimeSalesFor(data);
			// Both maps are filled before the listener is attached, so any status event delivered
			// from then on finds its request.
			myRequests[ts] = rq;
			mySourcesByRequest[rq] = ts;
			ts.AddStatusListener(this);
			rq.IsRequested = true;
		}

		public void OnConnectedToSource(com.dallezo.jmaf.StatusSource source, int sourceStatus)
		{
		}

		public void OnDisconnectedFromSource(com.dallezo.jmaf.StatusSource source, int sourceStatus)
		{
		}

		/// <summary>
		/// Called after every new request and every completion. It sends queued requests in order
		/// until 25 are in flight or the queue is empty.
		/// </summary>
		private void postNextRequest()
		{
			while (myCurrentRequests.Count < MAX_CONCURRENT_REQUESTS && myPendingRequests.Count > 0)
			{
				LTRequest nextRequest = myPendingRequests[0];
				myPendingRequests.RemoveAt(0);
				myCurrentRequests.Add(nextRequest);
				sendRequest(nextRequest);
			}
		}

		/// <summary>
		/// An error or an empty provider gives NaN and MinValue. Failed results are cached too, so
		/// repeating the same symbol and time returns NaN until ClearCache runs. The request leaves
		/// the in-flight set before its callback, so postNextRequest can refill that slot
		/// afterwards.
		/// </summary>
		public void OnStatusChanged(com.dallezo.jmaf.StatusSource source, int oldStatus, int newStatus)
		{
			if (newStatus == 1)
				return;
			TimeSalesProvider tsp = source as TimeSalesProvider;
			if (tsp != null && myRequests.ContainsKey(tsp))
			{
				LTRequest rq = myRequests[tsp];
				if (newStatus == com.dallezo.jmaf.StatusListener_Fields.ERROR || tsp.Count == 0)
				{
					rq.SetValues(double.NaN, DateTime.MinValue);
				}
				else
				{
					double last = double.NaN;
					DateTime lastTime = DateTime.MinValue;
					// Scans from the newest tick backward, keeping the latest "TRADE" entry. If
					// none is found, Last stays NaN.
					for (int i = tsp.Count - 1; i >= 0; i--)
					{
						TimeSalesInfo info = tsp.GetTimeSalesData(i);
						if (info.LongType == "TRADE")
						{
							last = info.Price;
							lastTime = info.DateTime;
							break;
						}
					}
					rq.SetValues(last, lastTime);
				}
				cacheData(rq);
				myCurrentRequests.Remove(rq);
				rq.Callback(rq);
				myRequests.Remove(tsp);
				mySourcesByRequest.Remove(rq);
				tsp.RemoveStatusListener(this);
				tsp.Dispose();

				postNextRequest();
			}
		}

		/// <summary>
		/// The new request goes right after the last entry not later than its RequestTime, which
		/// keeps the list ascending. For [9:00, 10:00] and a new 9:30, Find gives 0 and the request
		/// is inserted at 1. A duplicate 10:00 goes after the existing one.
		/// </summary>
		private void cacheData(LTRequest rq)
		{
			List<LTRequest> ticks;
			if (myCache.ContainsKey(rq.Symbol))
			{
				ticks = myCache[rq.Symbol];
			}
			else
			{
				ticks = new List<LTRequest>();
				myCache[rq.Symbol] = ticks;
			}
			LTFinder finder = new LTFinder(ticks);
			finder.SetTarget(rq.RequestTime);
			int ind = finder.Find(0, ticks.Count - 1);
			ticks.Insert(ind + 1, rq);
		}
	}

	/// <summary>
	/// Compares each cached request's RequestTime with the target for the base search. The list
	/// must be in ascending order, and SetTarget must be called before Find.
	/// </summary>
	class LTFinder : FindSmallerOrEqual
	{
		private DateTime myTarget;
		private List<LTRequest> myBars;

		public LTFinder(List<LTRequest> bars)
		{
			myBars = bars;
		}

		protected override ComparisonResult CompareElementAt(int pos)
		{
			DateTime t = myBars[pos].RequestTime;
			if (t < myTarget)
				return ComparisonResult.SmallerThanTarget;
			else if (t > myTarget)
				return ComparisonResult.GreaterThanTarget;
			return ComparisonResult.EqualToTarget;
		}

		public void SetTarget(DateTime target)
		{
			myTarget = target;
		}
	}

	public class LTRequest
	{
		/// <summary>
		/// Stamped in sendRequest. checkStalledRequests compares it with the current UTC time.
		/// </summary>
		public DateTime TimeOfRequestSent;
		private readonly string mySymbol;
		private readonly DateTime myForWhen;
		private readonly System.Action<LTRequest> myCallback;

		private DateTime myLastTime;
		private bool myIsSet;
		private bool myIsRequested;
		private double myLast = Double.NaN;

		public LTRequest(string symbol, DateTime forWhen, System.Action<LTRequest> callback)
		{
			mySymbol = symbol;
			myForWhen = forWhen;
			myCallback = callback;
		}

		/// <summary>
		/// Marks the request as set even when last is NaN, so IsSet means a response was handled,
		/// not that a price was found.
		/// </summary>
		public void SetValues(double last, DateTime lastTime)
		{
			myLast = last;
			myLastTime = lastTime;
			myIsSet = true;
		}

		public bool IsRequested
		{
			get { return myIsRequested; }
			set { myIsRequested = value; }
		}

		public System.Action<LTRequest> Callback
		{
			get { return myCallback; }
		}

		public string Symbol
		{
			get { return mySymbol; }
		}

		public DateTime RequestTime
		{
			get { return myForWhen; }
		}

		public DateTime LastTime
		{
			get { return myLastTime; }
		}

		public double Last
		{
			get { return myLast; }
		}

		public bool IsSet
		{
			get { return myIsSet; }
		}
	}

	#endregion LTRequester

	#region ELJMarketDepthInfo

	/// <summary>
	/// Once the provider's info arrives, this class builds the source dictionary, the default type
	/// and the display types, then detaches from the provider and disposes it.
	/// </summary>
	public class ELJMarketDepthInfo : RefCountedStatusSource, DalleZo.Avalanche.MarketDepth.IMarketDepthInfo, com.dallezo.jmaf.StatusListener
	{
		private DalleZo.Avalanche.SymbolName mySymbol;
		private com.dallezo.jmaf.marketdepth.MarketDepthInfoProvider myMDInfoProvider;
		private com.dallezo.jmaf.marketdepth.MarketDepthInfo myMDInfo;
		/// <summary>
		/// Keyed by source Id and null until info arrives. SourceInfos, GetSourceInfo and
		/// GetDisplayTypes' lookups therefore need Ok status first.
		/// </summary>
		private Dictionary<int,ELJMarketDepthSourceInfo> mySourceInfos;
		private ELJMarketDepthTypeInfo myDefaultTypeInfo;
		private IMarketDepthTypeInfo [] myDisplayTypes;

		/// <summary>
		/// Starts in Downloading state. If the provider is already satisfied or failed, the status is
		/// set at once. Otherwise the object waits for the provider's status events.
		/// </summary>
		public ELJMarketDepthInfo(DalleZo.Avalanche.SymbolName symbol, com.dallezo.jmaf.marketdepth.MarketDepthInfoProvider infoProvider) : 
			base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
		{
			mySymbol = symbol;
			myMDInfoProvider = infoProvider;

			if (infoProvider.Status == com.dallezo.jmaf.StatusListener_Fields.OK)
			{
				UpdateWithInfo(infoProvider.MarketDepthInfo);
				SetStatus (StatusCode.Ok, new SimpleStatusDescription ("OK"));
			}
			else if (infoProvider.Status == com.dallezo.jmaf.StatusListener_Fields.ERROR)
			{
				SetStatus(StatusCode.Error, new SimpleStatusDescription(infoProvider.StatusDescription.ToString()));
			}
			else
			{
				infoProvider.AddStatusListener(this);
			}
		}

		/// <summary>
		/// Each display type is paired with its source through DepthSourceInfo.Id, so every type
		/// the provider returns must name a source present in the info.
		/// </summary>
		public IMarketDepthTypeInfo[] GetDisplayTypes()
		{
			if (myDisplayTypes != null)
				return myDisplayTypes;

			List<ELJMarketDepthTypeInfo> res = new List<ELJMarketDepthTypeInfo>();
			// Returns an empty array before the info has arrived. That empty result is not
			// stored, so the display types are built once the info arrives.
			if (myMDInfoProvider != null && myMDInfo != null)
			{
				com.dallezo.jmaf.marketdepth.MarketDepthTypeInfo[] goodInfos = myMDInfoProvider.GetDisplayTypes();
				foreach (com.dallezo.jmaf.marketdepth.MarketDepthTypeInfo info in goodInfos)
					res.Add(new ELJMarketDepthTypeInfo(info, mySourceInfos[info.DepthSourceInfo.Id]));
			}
            
			if (myMDInfo == null)
				return res.ToArray();
			return myDisplayTypes = res.ToArray();
		}

		/// <summary>
		/// Releases the provider only if it is still held, because it is already released once info
		/// has been processed.
		/// </summary>
		protected override void dispose()
		{
			if (myMDInfoProvider != null)
			{
				myMDInfoProvider.RemoveStatusListener(this);
				myMDInfoProvider.Dispose();
				myMDInfoProvider = null;
			}
		}

		private void UpdateWithInfo(com.dallezo.jmaf.marketdepth.MarketDepthInfo info)
		{
			myMDInfo = info;

			mySourceInfos = new Dictionary<int, ELJMarketDepthSourceInfo> ();
			// Dictionary.Add throws if two sources share an Id.
			foreach (com.dallezo.jmaf.marketdepth.MarketDepthSourceInfo srcInfo in myMDInfo.SourceInfos)
				mySourceInfos.Add(srcInfo.Id, new ELJMarketDepthSourceInfo(srcInfo));

			if (myMDInfo.DefaultTypeInfo != null)
				myDefaultTypeInfo = new ELJMarketDepthTypeInfo(myMDInfo.DefaultTypeInfo, mySourceInfos[myMDInfo.DefaultTypeInfo.DepthSourceInfo.Id]);

			// Must run before the provider is released below, because building display types reads
			// from the provider. Later calls return the cached array.
			GetDisplayTypes ();
			
			myMDInfoProvider.RemoveStatusListener(this);
			myMDInfoProvider.Dispose();
			myMDInfoProvider = null;
		}

		public IMarketDepthTypeInfo DefaultTypeInfo
		{
			get { return myDefaultTypeInfo; }
		}

		public DalleZo.Avalanche.MarketDepth.IMarketDepthSourceInfo[] SourceInfos
		{
			get { return mySourceInfos.Values.ToArray (); }
		}

		public DalleZo.Avalanche.MarketDepth.IMarketDepthSourceInfo GetSourceInfo(int sourceId)
		{
			if (!mySourceInfos.ContainsKey(sourceId))
				return null;
			return mySourceInfos[sourceId];
		}

		/// <summary>
		/// Delegates to the received info, so it needs Ok status first.
		/// </summary>
		public bool IsSupported(int sourceId, int typeId)
		{
			return myMDInfo.IsSupported(sourceId, typeId);
		}

		#region JMAF StatusListener implementations

		public void OnConnectedToSource(com.dallezo.jmaf.StatusSource source, int sourceStatus)
		{
		}

		public void OnDisconnectedFromSource(com.dallezo.jmaf.StatusSource source, int sourceStatus)
		{
		}

		/// <summary>
		/// Reads source.Status rather than newStatus. On error, the status is set and the listener
		/// is removed, but the provider is kept until dispose.
		/// </summary>
		public void OnStatusChanged(com.dallezo.jmaf.StatusSource source, int oldStatus, int newStatus)
		{
			if (source.Status == 1)
				return;

			if (source.Status == com.dallezo.jmaf.StatusListener_Fields.OK)
			{
				UpdateWithInfo(((com.dallezo.jmaf.marketdepth.MarketDepthInfoProvider)source).MarketDepthInfo);
				SetStatus(StatusCode.Ok, new SimpleStatusDescription ("OK"));
				source.RemoveStatusListener (this);
			}
			else if (source.Status == com.dallezo.jmaf.StatusListener_Fields.ERROR)
			{
				SetStatus(StatusCode.Error, new SimpleStatusDescription(source.StatusDescription.ToString()));
				source.RemoveStatusListener(this);
			}
		}

		#endregion
	}

	#endregion ELJMarketDepthInfo

	#region ELJMarketDepthTypeInfo

	/// <summary>
	/// Equality and hash use only Id. Two types with Id 3 from different sources compare equal.
	/// </summary>
	public class ELJMarketDepthTypeInfo : IMarketDepthTypeInfo
	{
		private com.dallezo.jmaf.marketdepth.MarketDepthTypeInfo myMDTInfo;
		private ELJMarketDepthSourceInfo mySource;

		public ELJMarketDepthTypeInfo(com.dallezo.jmaf.marketdepth.MarketDepthTypeInfo info, ELJMarketDepthSourceInfo src)
		{
			myMDTInfo = info;
			mySource = src;
		}

		public string Description
		{
			get { return myMDTInfo.Desc; }
		}

		public int Id
		{
			get { return myMDTInfo.Id; }
		}

		public bool IsClientAggregate
		{
			get { return myMDTInfo.ClientAggregate; }
		}

		public bool IsDefault
		{
			get { return myMDTInfo.Default; }
		}

		public DalleZo.Avalanche.MarketDepth.IMarketDepthSourceInfo SourceInfo
		{
			get { return mySource; }
		}

		public override bool Equals(object obj)
		{
			IMarketDepthTypeInfo other = obj as IMarketDepthTypeInfo;
			if (other == null)
				return false;

			return other.Id == Id;
		}

		public override int GetHashCode()
		{
			return Id.GetHashCode();
		}
	}

	#endregion ELJMarketDepthTypeInfo

	#region ELJMarketDepthFilterInfo

	/// <summary>
	/// Values are fixed at construction, and the private setters are never used elsewhere.
	/// </summary>
	public class ELJMarketDepthFilterInfo : IMarketDepthFilterInfo
	{
		public ELJMarketDepthFilterInfo(int id, string description, IMarketDepthSourceInfo sInfo)
		{
			Id = id;
			Description = description;
			SourceInfo = sInfo;
		}

		public string Description
		{
			get; private set;
		}

		public int Id
		{
			get; private set;
		}

		public IMarketDepthSourceInfo SourceInfo
		{
			get; private set;
		}
	}

	#endregion ELJMarketDepthFilterInfo

	#region ELJMarketDepthSourceInfo

	/// <summary>
	/// Builds filter and type dictionaries keyed by Id, with each wrapper pointing back to this
	/// source. A duplicate Id throws during construction.
	/// </summary>
	public class ELJMarketDepthSourceInfo : IMarketDepthSourceInfo
	{
		private Dictionary<int,ELJMarketDepthFilterInfo> myFilters;
		private Dictionary<int,ELJMarketDepthTypeInfo> myTypes;

		public ELJMarketDepthSourceInfo (com.dallezo.jmaf.marketdepth.MarketDepthSourceInfo info)
		{
			DefaultFilter = info.DefaultFilter;
			Description = info.Desc;
			Id = info.Id;

			myFilters = new Dictionary<int, ELJMarketDepthFilterInfo>();
            foreach (com.dallezo.jmaf.marketdepth.MarketDepthFilterInfo fltrinfo in info.MarketDepthFilterInfos)
                myFilters.Add(fltrinfo.Id, new ELJMarketDepthFilterInfo(fltrinfo.Id, fltrinfo.Desc, this));

			myTypes = new Dictionary<int, ELJMarketDepthTypeInfo>();
			foreach (com.dallezo.jmaf.marketdepth.MarketDepthTypeInfo typeInfo in info.MarketDepthTypeInfos)
                myTypes.Add(typeInfo.Id, new ELJMarketDepthTypeInfo(typeInfo, this));
        }

		public int DefaultFilter
		{
			get; private set;
		}

		public string Description
		{
			get; private set;
		}

		/// <summary>
		/// Returns a new array on each call, in the dictionary's enumeration order.
		/// </summary>
		public IMarketDepthFilterInfo[] FilterInfos
		{
			get { return myFilters.Values.ToArray (); }
		}

		public int Id
		{
			get; private set;
		}

		public IMarketDepthTypeInfo[] TypeInfos
		{
			get { return myTypes.Values.ToArray (); }
		}

		/// <summary>
		/// Support means the Id appeared in the provider's filter list when this object was built.
		/// </summary>
		public bool IsFilterSupported(int filterId)
		{
			return myFilters.ContainsKey(filterId);
		}

		public bool IsTypeSupported(int typeId)
		{
			return myTypes.ContainsKey(typeId);
		}
	}

	#endregion ELJMarketDepthSourceInfo

}
