/*
 * Builds the option chain for one symbol and type from session events and reports progress through
 * status codes to its listeners. A request is sent on construction when connected, and again on
 * every OnConnected. It is either a symbol-list request, when protocol 249 is supported, or an
 * option-info request. OnOptionInfo turns the info reply into one option-list request per root and
 * counts them; OnOptionChain gathers batches until hasMoreData is false. Both paths feed
 * AddOptionData, which files each option under expiration, underlier key and strike. Clone and
 * Dispose share one reference count, and the query members flatten these nested maps into sorted
 * lists.
 */
namespace com.dallezo.jmafkit.marketcenter
{
	using com.dallezo.jmaf;
	using com.dallezo.jmaf.options;
	using com.dallezo.util;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public class McOptionChain : CommunicationEventsAdapter, OptionChain, StatusSource, IDisposable
	{
		private static readonly RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(McOptionChain));

		private McSession mySession;
		private string mySymbol;
		private byte myType;
		/// <summary>
		/// Example: symbol "SPX" with type 0 gives "SPX:0". The last Dispose uses this key to
		/// remove the chain from the session registry.
		/// </summary>
		private string myKey;
		private int myStatus;
		/// <summary>
		/// Number of option-list requests still unanswered on the option-info path. When it drops
		/// to zero, OnOptionList sets the final status.
		/// </summary>
		private int myPendingRoots;
		/// <summary>
		/// Starts at 1 for the creator; each Clone adds one and each Dispose subtracts one.
		/// </summary>
		private int myReferenceCount = 1;
		private Dictionary<DateTime, Dictionary<string, Dictionary<double, TwoOptions>>> myOptions = new Dictionary<DateTime, Dictionary<string, Dictionary<double, TwoOptions>>>();
		private List<string> myRoots = new List<string>();
		/// <summary>
		/// Holds OnOptionChain batches until the last batch arrives, then is processed and cleared.
		/// </summary>
		private List<OptionData> myPendingOptions = new List<OptionData>();
		/// <summary>
		/// Replaced as a whole when each complete chain arrives. The getter returns this live list.
		/// </summary>
		private List<Option> myRawChain = new List<Option>();
		private List<string> myUnderliers = new List<string>();
		private FastVector myStatusListeners = new FastVector();
		private com.dallezo.jmaf.util.SimpleStatusDescription myStatusDescription = new com.dallezo.jmaf.util.SimpleStatusDescription("OK");

		public McOptionChain(McSession session, RawSymbolName symbol, byte type)
		{
			mySession = session;
			mySymbol = symbol.ToString();
			// Incoming symbols are compared with a case-sensitive Equals against this trimmed,
			// upper-cased form.
			mySymbol = mySymbol.Trim().ToUpperInvariant();
			myType = type;
			myKey = mySymbol + ":" + myType;

			mySession.AddCommunicationEventsListener(this);
			// When not connected, the status is only set to Downloading; the request goes out from
			// OnConnected.
			if (mySession.Connected)
			{
				SendRequest();
			}
			else
			{
				SetState(1, "Downloading");
			}
		}

		public virtual DateTime[] Maturities
		{
			get
			{
				System.Collections.Generic.List<DateTime> arr = new System.Collections.Generic.List<DateTime>();

				foreach (DateTime maturity in myOptions.Keys)
				{
					arr.Add(maturity);
				}
				// Dictionary key order is unspecified, so the maturities are sorted ascending
				// here.
				arr.Sort();

				return arr.ToArray();
			}
		}

		public virtual List<DateTime> MaturitiesList
		{
			get
			{
				System.Collections.Generic.List<DateTime> arr = new System.Collections.Generic.List<DateTime>();

				foreach (DateTime maturity in myOptions.Keys)
				{
					arr.Add(maturity);
				}
				arr.Sort();

				return arr;
			}
		}

		public virtual List<Option> RawChain
		{
			get
			{
				return myRawChain;
			}
		}

		/// <summary>
		/// Returns the same instance, not a copy. Each Clone must be matched by a Dispose, or
		/// teardown never happens.
		/// </summary>
		public virtual object Clone()
		{
			myReferenceCount++;
			return this;
		}

		public virtual void Dispose()
		{
			myReferenceCount--;

			// Teardown runs only when the count reaches exactly zero.
			if (myReferenceCount == 0)
			{
				mySession.RemoveOptionChainFromRegistry(myKey);
				mySession.RemoveCommunicationEventsListener(this);

				myOptions.Clear();
			}
		}

		private void SetState(int code, string description)
		{
			logger.debug("SetState - " + description + "; " + code);

			int prevCode = myStatus;
			myStatus = code;
			myStatusDescription = new com.dallezo.jmaf.util.SimpleStatusDescription(description);
			// A listener exception is printed to the console so the remaining listeners are still
			// notified.
			for (int k = 0; k < myStatusListeners.Size; k++)
			{
				try
				{
					((StatusListener)myStatusListeners.Get(k)).OnStatusChanged(this, prevCode, myStatus);
				}
				catch (Exception e)
				{
					Console.WriteLine(e.ToString());
					Console.Write(e.StackTrace);
				}
			}
		}

		private void SendRequest()
		{
			logger.info("Option Chain Request [" + mySymbol + "]");

			SetState(1, "Downloading");

			// The working state is reset so a request after a reconnect starts from empty.
			// myUnderliers and myRawChain are not cleared here.
			myPendingRoots = 0;
			myOptions.Clear();
			myRoots.Clear();
			myPendingOptions.Clear();

			// Protocol 249 selects the symbol-list request. Otherwise the option-info request is
			// sent, and OnOptionInfo expands its reply into per-root list requests.
			if (McSession.SupportsProtocol(249))
			{
				mySession.SendRequestSymbolList(mySymbol, myType);
			}
			else
			{
				mySession.SendRequestOptionInfo(mySymbol);
			}
		}

		private void CancelRequest()
		{
		}

		// StatusSource implementation

		public virtual void AddStatusListener(StatusListener statusListener)
		{
			// A null listener fails the check. A new listener is told the current status at once.
			CommonUtility.Param.Check(statusListener != null);

			myStatusListeners.Add(statusListener);
			statusListener.OnConnectedToSource(this, myStatus);
		}

		public virtual void RemoveStatusListener(StatusListener statusListener)
		{
			// Removing a listener that was never added fails the check.
			CommonUtility.Param.Check(myStatusListeners.Contains(statusListener));

			myStatusListeners.Remove(statusListener);
			statusListener.OnDisconnectedFromSource(this, myStatus);
		}

		public virtual int Status
		{
			get
			{
				return myStatus;
			}
		}

		public virtual com.dallezo.jmaf.StatusDescription StatusDescription
		{
			get
			{
				return myStatusDescription;
			}
		}

		// CommunicationEventsAdapter implementation

		public override void OnConnected()
		{
			SendRequest();
		}

		public override void OnDisconnected()
		{
			SetState(3, "OK");
			CancelRequest();
		}

		public override void OnOptionInfo(string symbol, OptionInfo[] optionInfo)
		{
			// Every chain on the session receives these events, so replies for other symbols are
			// ignored.
			if (!symbol.Equals(mySymbol))
			{
				return;
			}
			logger.debug("OptionInfo: " + optionInfo.Length);
			// An empty reply ends the request with code 2 and sends no list requests.
			if (optionInfo.Length == 0)
			{
				SetState(2, "no data");
				return;
			}
			for (int i = 0; i < optionInfo.Length; i++)
			{
				OptionInfo info = optionInfo[i];
				myRoots.Add(info.RootSymbol);
				mySession.SendRequestOptionList(info.RootSymbol);
				myPendingRoots++;
			}
		}

		public override void OnOptionList(string rootSymbol, OptionData[] optionList)
		{
			// Lists for roots this chain never requested or discovered are ignored.
			if (!myRoots.Contains(rootSymbol))
			{
				return;
			}
			logger.info("OptionList: [" + rootSymbol + "] " + optionList.Length);
			for (int i = 0; i < optionList.Length; i++)
			{
				AddOptionData(rootSymbol, optionList[i]);
			}
			myPendingRoots--;
			// Status is decided only after the last root is answered: code 2 if nothing was
			// stored, otherwise code 0.
			if (myPendingRoots == 0)
			{
				if (myOptions.Count == 0)
				{
					SetState(2, "no data");
				}
				else
				{
					SetState(0, "OK.");
				}
			}
		}

		public override void OnOptionChain(string symbol, int type, OptionData[] optionList, bool hasMoreData)
		{
			// Both symbol and type must match, since chains of different types for the same symbol
			// share the session.
			if (!symbol.Equals(mySymbol) || myType != type)
			{
				return;
			}
			myPendingOptions.AddRange(optionList);
			logger.debug("OptionChain: [" + symbol + "/" + type + "] " + optionList.Length + ", total " + myPendingOptions.Count);
			// This is a partial batch, so the method waits for the final one before building
			// anything.
			if (hasMoreData)
			{
				return;
			}

			foreach (OptionData optionData in myPendingOptions)
			{
				AddOptionData(symbol, optionData);
			}

			// The option type is 1 for a call and 2 for everything else. The list is sorted by
			// Option's own comparison.
			myRawChain = myPendingOptions.Select(x => new Option(x.OptionSymbol, x.Expiration, x.StrikePrice, x.IsCall() ? 1 : 2, x.Underlier)).ToList();
			myRawChain.Sort();

			// The result is judged on the total across all batches, not just the last one.
			if (myPendingOptions.Count == 0)
			{
				SetState(2, "no data");
			}
			else
			{
				SetState(0, "OK.");
			}
			myPendingOptions.Clear();
		}

		// Implementation

		private void AddOptionData(string rootSymbol, OptionData option)
		{
			if (option.IsCall() || option.IsPut())
			{
			}
			// A non-empty root taken from the option symbol is added once, and the root list is
			// kept sorted.
			string root = OptionPair.GetRootSymbol(option.OptionSymbol);
			if (!"".Equals(root) && !myRoots.Contains(root))
			{
				myRoots.Add(root);
				myRoots.Sort();
			}

			string underlier = option.Underlier;

			// New underliers are kept sorted. An option with no underlier is filed under its root
			// instead.
			if (underlier != null && !myUnderliers.Contains(underlier))
			{
				myUnderliers.Add(underlier);
				myUnderliers.Sort();
			}
			else if (underlier == null)
			{
				underlier = root;
			}

			// When the matching side is already taken at this key, expiration and strike, the key
			// gets a numbered suffix. Example: a second call for "ABC" at the same expiry and
			// strike goes under "ABC@duplicate@1", and a third under "ABC@duplicate@2".
			int count = 0;

			while (true)
			{
				string kakakey = underlier + (count > 0 ? "@duplicate@" + count : "");
				TwoOptions blb = GetOptionsFor(kakakey, option.Expiration, option.StrikePrice);

				if (option.IsCall() && blb.Call == null)
				{
					blb.Call = option;
					break;
				}
				else if (option.IsPut() && blb.Put == null)
				{
					blb.Put = option;
					break;
				}
				count++;
			}
		}

		private Dictionary<string, Dictionary<double, TwoOptions>> GetOptionsFor(DateTime expiration)
		{
			// The level is created on demand, so even a lookup adds the expiration to myOptions.
			if (!myOptions.ContainsKey(expiration))
			{
				myOptions[expiration] = new Dictionary<string, Dictionary<double, TwoOptions>>();
			}
			return myOptions[expiration];
		}

		/// <summary>
		/// Both inner levels are created on demand. The result is either the existing slot or a new
		/// empty one left in the map.
		/// </summary>
		private TwoOptions GetOptionsFor(string rootSymbol, DateTime expiration, double strikePrice)
		{
			Dictionary<string, Dictionary<double, TwoOptions>> m1 = GetOptionsFor(expiration);
			Dictionary<double, TwoOptions> m2 = m1.ContainsKey(rootSymbol) ? m1[rootSymbol] : null;
			if (m2 == null)
			{
				m2 = new Dictionary<double, TwoOptions>();
				m1[rootSymbol] = m2;
			}
			TwoOptions so = m2.ContainsKey(strikePrice) ? m2[strikePrice] : null;
			if (so == null)
			{
				so = new TwoOptions();
				m2[strikePrice] = so;
			}
			return so;
		}

		public virtual List<OptionPair> GetAllOptionPairs(DateTime maturity)
		{
			// Returns the prefix of the sorted pair list up to the first pair whose expiration is
			// later than that of its first element.
			List<OptionPair> allOps = AllOptionPairs;
			if (allOps.Count > 0)
			{
				DateTime earlyMaturity = allOps[0].Expiration;

				for (int i = 0; i < allOps.Count; i++)
				{
					if (allOps[i].Expiration > earlyMaturity)
						return allOps.GetRange(0, i);
				}
			}
			return allOps;
		}

		public virtual List<OptionPair> FirstOptionPairs
		{
			get
			{
				List<OptionPair> ops = AllOptionPairs;
				// Finds the earliest maturity on or after today's local date. If there is none,
				// startdate stays MinValue; any pair then exceeds it at index 0, so a non-empty
				// chain yields an empty list.
				var today = System.DateTime.Now.Date;
				DateTime[] maturities = Maturities;
				var immediateMaturity = DateTime.MinValue;
				foreach (var maturity in maturities)
				{
					if(maturity.CompareTo(today) >= 0)
					{
						if(immediateMaturity == DateTime.MinValue)
						{
							immediateMaturity = maturity;
							continue;
						}

						if(maturity < immediateMaturity)
						{
							immediateMaturity = maturity;
						}
					}
				}
				var startdate = immediateMaturity;
				for (int i = 0; i < ops.Count; ++i)
				{
					if (ops[i].Expiration > startdate)
					{
						return ops.GetRange(0, i);
					}
				}
				return ops;
			}
		}

		public virtual List<OptionPair> AllOptionPairs
		{
			get
			{
				List<OptionPair> arr = new List<OptionPair>();

				foreach (Dictionary<string, Dictionary<double, TwoOptions>> m1 in myOptions.Values)
				{
					foreach (Dictionary<double, TwoOptions> m2 in m1.Values)
					{
						foreach (TwoOptions blb in m2.Values)
						{
							// Empty slots are skipped. Expiration and strike come from the put
							// when there is one, otherwise from the call.
							if (blb.Put == null && blb.Call == null)
							{
								continue;
							}
							DateTime expiration = blb.Put != null ? blb.Put.Expiration : blb.Call.Expiration;
							double strikePrice = blb.Put != null ? blb.Put.StrikePrice : blb.Call.StrikePrice;
							string calSymbol = blb.Call != null ? blb.Call.OptionSymbol : null;
							string putSymbol = blb.Put != null ? blb.Put.OptionSymbol : null;
							OptionPair pair = new OptionPair(expiration, strikePrice, calSymbol, putSymbol);
							arr.Add(pair);
						}
					}
				}

				arr.Sort();
				return arr;
			}
		}

		public virtual List<OptionPair> GetOptionPairs(string underlier)
		{
			try
			{
				List<OptionPair> retVal = new List<OptionPair>();
				foreach (DateTime maturity in MaturitiesList)
				{
					// For each maturity in ascending order, only the first underlier bucket and
					// its first strike, in dictionary enumeration order, are inspected. If that
					// slot has both sides and its call symbol starts with the underlier, every
					// pair in the bucket is returned. Any exception is logged, and both that case
					// and finding no match fall back to FirstOptionPairs.
					Dictionary<string, Dictionary<double, TwoOptions>>.ValueCollection.Enumerator m1 = myOptions[maturity].Values.GetEnumerator();
					m1.MoveNext();
					Dictionary<double, TwoOptions> result = m1.Current;
					Dictionary<double, TwoOptions>.ValueCollection.Enumerator m2 = result.Values.GetEnumerator();
					m2.MoveNext();
					TwoOptions blb = m2.Current;
					if (blb.Put != null && blb.Call != null && blb.Call.OptionSymbol.StartsWith(underlier))
					{
						foreach (TwoOptions blb2 in result.Values)
						{
							if (blb2.Put == null && blb2.Call == null)
							{
								continue;
							}
							DateTime expiration = blb2.Put != null ? blb2.Put.Expiration : blb2.Call.Expiration;
							double strikePrice = blb2.Put != null ? blb2.Put.StrikePrice : blb2.Call.StrikePrice;
							string calSymbol = blb2.Call != null ? blb2.Call.OptionSymbol : null;
							string putSymbol = blb2.Put != null ? blb2.Put.OptionSymbol : null;
							OptionPair pair = new OptionPair(expiration, strikePrice, calSymbol, putSymbol);
							retVal.Add(pair);
						}
						retVal.Sort();
						return retVal;
					}
				}
			}
			catch (Exception)
			{
				logger.warn("Option pairs for underlier " + underlier + " NOT found for symbol " + mySymbol);
			}
			return FirstOptionPairs;
		}

		public virtual List<OptionPair> GetAllOptionPairsByExpiration(DateTime maturity)
		{
			List<OptionPair> arr = new List<OptionPair>();
			// An unknown maturity returns the whole chain rather than an empty list.
			Dictionary<string, Dictionary<double, TwoOptions>> m1 = myOptions.ContainsKey(maturity) ? myOptions[maturity] : null;
			if (m1 == null)
			{
				return AllOptionPairs;
			}
			foreach (Dictionary<double, TwoOptions> m2 in m1.Values)
			{
				foreach (TwoOptions blb in m2.Values)
				{
					if (blb.Put == null && blb.Call == null)
					{
						continue;
					}
					DateTime expiration = blb.Put != null ? blb.Put.Expiration : blb.Call.Expiration;
					double strikePrice = blb.Put != null ? blb.Put.StrikePrice : blb.Call.StrikePrice;
					string calSymbol = blb.Call != null ? blb.Call.OptionSymbol : null;
					string putSymbol = blb.Put != null ? blb.Put.OptionSymbol : null;
					OptionPair pair = new OptionPair(expiration, strikePrice, calSymbol, putSymbol);
					arr.Add(pair);
				}
			}
			arr.Sort();
			return arr;
		}

		public virtual string[] Underliers
		{
			get
			{
				return myUnderliers.ToArray();
			}
		}

		public virtual string GetUnderlier(DateTime maturity)
		{
			Dictionary<string, Dictionary<double, TwoOptions>> m1 = myOptions[maturity];
			if (m1 != null && m1.Count > 0)
			{
				// Returns the first underlier key in enumeration order, which may carry an
				// "@duplicate@" suffix.
				Dictionary<string, Dictionary<double, TwoOptions>>.KeyCollection.Enumerator u = m1.Keys.GetEnumerator();
				if (u.MoveNext())
				{
					return u.Current;
				}
			}
			return null;
		}

		public virtual Dictionary<DateTime, Tuple<string, string>> PairsByDateMap
		{
			get
			{
				Dictionary<DateTime, Tuple<string, string>> map = new Dictionary<DateTime, Tuple<string, string>>();
				foreach (DateTime maturity in myOptions.Keys)
				{
					Dictionary<string, Dictionary<double, TwoOptions>> m1 = myOptions[maturity];
					foreach (string underlier in m1.Keys)
					{
						Dictionary<double, TwoOptions> m2 = m1[underlier];
						// Each underlier is represented by the option in its first strike slot,
						// the call if present, otherwise the put. Its symbol is cut just before
						// the last "C" or "P". Example: "XYZ0119C100" becomes "XYZ0119".
						Dictionary<double, TwoOptions>.KeyCollection.Enumerator strikes = m2.Keys.GetEnumerator();
						strikes.MoveNext();
						double val = strikes.Current;
						TwoOptions blb = m2[val];
						OptionData option = blb.Call;
						string cpStr = "C";
						if (option == null)
						{
							option = blb.Put;
							cpStr = "P";
						}
						if (option != null)
						{
							string symbol = option.OptionSymbol;
							symbol = symbol.Substring(0, symbol.LastIndexOf(cpStr));
							map.Add(maturity, new Tuple<string, string>(underlier, symbol));
						}
					}
				}
				return map;
			}
		}

		public virtual Dictionary<string, Tuple<string, DateTime>> PairsBySymbolMap
		{
			get
			{
				Dictionary<string, Tuple<string, DateTime>> map = new Dictionary<string, Tuple<string, DateTime>>();
				foreach (DateTime maturity in myOptions.Keys)
				{
					Dictionary<string, Dictionary<double, TwoOptions>> m1 = myOptions[maturity];
					foreach (string underlier in m1.Keys)
					{
						Dictionary<double, TwoOptions> m2 = m1[underlier];
						Dictionary<double, TwoOptions>.KeyCollection.Enumerator strikes = m2.Keys.GetEnumerator();
						strikes.MoveNext();
						double val = strikes.Current;
						TwoOptions blb = m2[val];
						OptionData option = blb.Call;
						string cpStr = "C";
						if (option == null)
						{
							option = blb.Put;
							cpStr = "P";
						}
						if (option != null)
						{
							string symbol = option.OptionSymbol;
							symbol = symbol.Substring(0, symbol.LastIndexOf(cpStr));
							map.Add(symbol, new Tuple<string, DateTime>(underlier, maturity));
						}
					}
				}
				return map;
			}
		}

		public virtual DateTime GetMaturityForSymbol(string symbol)
		{
			foreach (DateTime maturity in myOptions.Keys)
			{
				Dictionary<string, Dictionary<double, TwoOptions>> m1 = myOptions[maturity];
				foreach (string underlier in m1.Keys)
				{
					Dictionary<double, TwoOptions> m2 = m1[underlier];
					// Checks only the call in the first strike slot of each underlier. Returns
					// MinValue when no symbol prefix matches.
					Dictionary<double, TwoOptions>.KeyCollection.Enumerator strikes = m2.Keys.GetEnumerator();
					strikes.MoveNext();
					double val = strikes.Current;
					TwoOptions blb = m2[val];
					OptionData option = blb.Call;
					if (option.OptionSymbol.StartsWith(symbol))
					{
						return maturity;
					}
				}
			}
			return DateTime.MinValue;
		}

		public virtual List<DateTime> GetMaturitiesList(string aUnderlier)
		{
			List<DateTime> arr = new List<DateTime>();
			foreach (DateTime maturity in myOptions.Keys)
			{
				foreach (string underlier in myOptions[maturity].Keys)
				{
					// The match is case-insensitive and exact, so suffixed duplicate keys do not
					// match the plain underlier name.
					if (aUnderlier.Equals(underlier, StringComparison.InvariantCultureIgnoreCase))
					{
						arr.Add(maturity);
					}
				}
			}
			arr.Sort();
			return arr;
		}

		public virtual DateTime GetMaturity(string underlier)
		{
			List<DateTime> maturities = GetMaturitiesList(underlier);
			if (maturities.Count == 0)
			{
				return DateTime.MinValue;
			}
			return maturities[0];
		}

		public virtual DateTime GetMaturity(string underlier, byte position)
		{
			List<DateTime> maturities = GetMaturitiesList(underlier);
			if (maturities.Count == 0)
			{
				return DateTime.MinValue;
			}
			// A position of 0 selects the earliest maturity; any other value selects the latest.
			return maturities[position == 0 ? 0 : (maturities.Count - 1)];
		}

		public virtual string[] Roots
		{
			get
			{
				// With no known roots, the chain's own symbol serves as the only root.
				if (myRoots.Count != 0)
				{
					return myRoots.ToArray();
				}
				return new string[]
				{
					mySymbol
				};
			}
		}

		public virtual bool FutureOptionChain
		{
			get
			{
				return myType == 1;
			}
		}
	}

	/// <summary>
	/// One call slot and one put slot per underlier key, expiration and strike. AddOptionData fills
	/// whichever slot matches the option's side.
	/// </summary>
	internal class TwoOptions
	{
		public OptionData Call;
		public OptionData Put;
	}
}
