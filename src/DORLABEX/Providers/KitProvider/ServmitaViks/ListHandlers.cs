/*
 * Turns star-prefixed list expressions into arrays of symbol strings. The number of leading stars
 * picks the handler: one for futures, two for spreads, three for options. Each constructor parses
 * the rest of the text. It then either sets Result and IsReady at once, or asks the kit for a
 * chain or symbols list and waits for its StatusChanged event. Finished results go through
 * fireReady, which stores them on the Node thread and raises ReadyChanged. Dispose releases any
 * chain or list the handler still holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonUtility;
using CU.ShMem;
using DalleZo.Avalanche;
using DalleZo.Utility;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
	internal abstract class ListHandler
	{
		#region Events and Properties

		/// <summary>
		/// Only fireReady raises this event; constructors that set Result directly do not, so a
		/// caller must check IsReady right after construction.
		/// </summary>
		public event Action ReadyChanged;

		public bool IsReady { get; protected set; }
		public string[] Result { get; protected set; }

		#endregion

		protected DalleZo.Avalanche.KitSupport.Kit myKit;
		protected string myExpression;

		public ListHandler(DalleZo.Avalanche.KitSupport.Kit kit, string expression, int numstars)
		{
			myKit = kit;
			// The first numstars characters are dropped, so "**ES 1-3" with numstars 2 becomes "ES
			// 1-3"; expression must be non-null and at least that long.
			myExpression = expression.Substring(numstars).ToUpperInvariant().Trim();
		}

		protected void fireReady(string[] result)
		{
			// Off the Node thread, the method re-enters itself through Invoke, so Result, IsReady
			// and ReadyChanged change only on that thread; the return stops a second run.
			if(Node.Instance.InvokeRequired)
			{
				Node.Instance.Invoke(new TCallback1<string[]>.DCallback(fireReady), result);
				return;
			}

			Result = result;
			IsReady = true;
			ReadyChanged?.Invoke();
		}

		public abstract void Dispose();

		/// <summary>
		/// Parses "n", "a-b", "-b" or "a-" after removing spaces: "3" gives 3..3, "2-5" gives 2..5,
		/// "-4" gives 1..4 and "3-" gives 3..10000. Non-numbers, zero or a reversed range return
		/// false.
		/// </summary>
		protected bool getBounds(string expr, out int lobound, out int ubound)
		{
			// Starting at 1 is what makes an omitted lower bound such as "-4" mean 1.
			lobound = ubound = 1;

			expr = new string(expr.Where(x => x != ' ').ToArray());

			int idx = expr.IndexOf('-');

			if(idx < 0)
			{
				if(int.TryParse(expr, out lobound))
				{
					ubound = lobound;
					return lobound > 0;
				}
				return false;
			}

			string lo = expr.Substring(0, idx);
			string hi = expr.Substring(idx + 1);

			if(string.IsNullOrEmpty(lo) == false)
			{
				if(int.TryParse(lo, out lobound) == false)
					return false;
			}

			if(string.IsNullOrEmpty(hi) == false)
			{
				if(int.TryParse(hi, out ubound) == false)
					return false;
			}
			else
				ubound = 10000;

			return ubound >= lobound && lobound > 0 && ubound > 0;
		}	
	}

	/// <summary>
	/// Default handler. Returns the provided expression.
	/// </summary>
	internal class DefaultHandler : ListHandler
	{
		public DefaultHandler(DalleZo.Avalanche.KitSupport.Kit kit, string exp) : base(kit, exp, 0)
		{
			Result = new string[] { myExpression };
			IsReady = true;
		}

		public override void Dispose()
		{
		}
	}

	/// <summary>
	/// Handler for single star, i.e. futures contracts and lists
	/// </summary>
	internal class FuturesHandler : ListHandler
	{
		/// <summary>
		/// Element 0 is the root, possibly with a "+" or "-" prefix; any later elements are range
		/// text.
		/// </summary>
		private string[] myParts;
		private string myBareRoot;
		private string mySuffix;

		private bool myIncludeExpired;
		private bool myExpiredOnly;
		private bool myIncludeExpirations;

		/// <summary>
		/// A value of -1 in both bounds means no range was given.
		/// </summary>
		private int myLowerBound = -1;
		private int myUpperBound = -1;

		private IFuturesChainFacet myFCFacet;
		private ISymbolsListFacet mySLFacet;
		private SymbolInfoFacet mySIFacet;

		private IFuturesChain myChain;
		private ISymbolsList myList;

		public FuturesHandler(DalleZo.Avalanche.KitSupport.Kit kit, string exp) : base(kit, exp, 1)
		{
			myParts = myExpression.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

			if(myParts.Length == 0) // user has not provided any futures roots
			{
				Result = new string[] { exp };
				IsReady = true;
				return;
			}

			// Any "E" token after the root turns on expiration dates and is removed. The root
			// itself is never removed, even when it is "E".
			if(myParts.Skip(1).Where(x => x.ToLowerInvariant() == "e").Any()) // part with flag for expirations
			{
				myIncludeExpirations = true;
				myParts = myParts.Where((x, idx) => idx == 0 || x.ToLowerInvariant() != "e").ToArray();
			}

			if(myParts.Length > 1)
			{
				int lo, up;
				// The range tokens are rejoined, so "1 - 3" still parses: getBounds strips the
				// spaces and reads "1-3".
				string bounds = string.Join(" ", myParts.Skip(1));

				// An invalid range makes the handler finish at once and return the original
				// unparsed text.
				if(getBounds(bounds, out lo, out up) == false)
				{
					Result = new string[] { exp };
					IsReady = true;
					return;
				}

				myLowerBound = lo;
				myUpperBound = up;                            
			}

			myFCFacet = kit as IFuturesChainFacet;
			mySLFacet = kit as ISymbolsListFacet;
			mySIFacet = kit as SymbolInfoFacet;

			// "+" asks for expired contracts as well as active ones, and "-" for expired ones
			// only; the prefix is stripped before the alias lookup.
			if(myParts[0].StartsWith("+"))
			{
				myIncludeExpired = true;
				myParts[0] = myParts[0].Substring(1);
			}
			else if(myParts[0].StartsWith("-"))
			{
				myExpiredOnly = true;
				myParts[0] = myParts[0].Substring(1);
			}

			// Work continues in onAliasResolved once the aliases arrive.
			mySIFacet.RequestAliasesFor(new string[] { myParts[0].ToUpperInvariant()}, true, onAliasResolved);
		}

		/// <summary>
		/// Swaps the root for its alias when one exists, then picks a source. Weather autolists and
		/// "+"/"-" requests use a futures chain, the latter with "\DM" appended to the root.
		/// Everything else uses a futures symbols list.
		/// </summary>
		private void onAliasResolved(Dictionary<string, string> aliases)
		{
			if(aliases.ContainsKey(myParts[0].ToUpperInvariant()))
			{
				myParts[0] = aliases[myParts[0].ToUpperInvariant()];
			}

			string root = myParts[0];
			(myBareRoot, mySuffix) = SplitRoot(root);

			if(SymbolUtility.IsWeatherForecastAutolist(myExpression))
			{
				myChain = myFCFacet.GetWeatherListFor(root);
			}
			else if(myIncludeExpired || myExpiredOnly)
			{
				myChain = myFCFacet.GetFuturesChainFor(root + @"\DM", !myIncludeExpired && !myExpiredOnly);
			}
			else
			{
				myList = mySLFacet.GetSymbolsListFor(root, ESymbolsListType.ESLTFUTURES_SYMBOLS);
				myList.StatusChanged += OnList_StatusChanged;
				return;
			}

			myChain.StatusChanged += OnChain_StatusChanged;
			// The direct call covers a chain that is already ready or failed before the
			// subscription; while it is neither, the handler does nothing.
			OnChain_StatusChanged(null, null);
		}

		/// <summary>
		/// Each source is nulled after disposal, so a second Dispose call skips it.
		/// </summary>
		public override void Dispose()
		{
			if(myChain != null)
			{
				((IDisposable)myChain).Dispose();
				myChain = null;
			}

			if(myList != null)
			{
				myList.StatusChanged -= OnList_StatusChanged;
				((IDisposable)myList).Dispose();
				myList = null;
			}
		}

		/// <summary>
		/// With symbols, takes the 1-based positions lobound..ubound. Without them, builds
		/// continuous names: root "AB-IDFX" with bounds 1..2 yields "AB D1!-IDFX" and "AB
		/// D2!-IDFX".
		/// </summary>
		private string[] generateResult(int lobound, int ubound, string[] symbols = null)
		{
			string daily = mySuffix == "-IDFX" ? "D" : "";

			var res = new List<string>();

			for(int i = lobound; i <= ubound; i++)
			{
				if(symbols != null)
				{
					res.Add(symbols[i - 1]);
				}
				else
				{
					res.Add($"{myBareRoot} {daily}{i}!{mySuffix}");
				}
			}

			return res.ToArray();
		}

		/// <summary>
		/// Splits at the last '-' unless it is at position 0, and the suffix keeps the dash:
		/// "ABC-X" gives ("ABC", "-X"), while "-ABC" stays whole.
		/// </summary>
		private (string, string) SplitRoot(string root)
		{
			int idx = root.LastIndexOf('-');
			string prefname = root;
			string postfname = "";

			if(idx > 0)
			{
				prefname = root.Substring(0, idx);
				postfname = root.Substring(idx);
			}

			return (prefname, postfname);
		}

		private string getFuturesSymbolResult(IFuturesChainItem item)
		{
			// An ExpirationDate of DateTime.MinValue counts as unknown and gets no date.
			if(myIncludeExpirations && item.ExpirationDate != DateTime.MinValue)
			{
				return item.Symbol + "," + item.ExpirationDate.ToString("yyyy-MM-dd");
			}

			return item.Symbol;
		}

		/// <summary>
		/// On error, the result is the single star plus the stripped, upper-cased expression.
		/// </summary>
		private void OnChain_StatusChanged(object sender, EventArgs e)
		{
			if(myChain.IsError)
			{
				fireReady(new string[] { "*" + myExpression });
				return;
			}

			if(myChain.IsReady)
			{
				string[] customList = null;
				bool dailyCheck = false;
				int lower = myLowerBound;
				int upper = myUpperBound;

				// If any item has period "D", real chain symbols are used instead of generated
				// continuous names.
				for(int i = 0; i < myChain.Count; i++)
				{
					if(myChain[i].Period == "D")
					{
						dailyCheck = true;
						break;
					}
				}

				// Expired-only bounds count from the end of the list of inactive items. With 5
				// expired, "1-2" gives lobound 5 and ubound 4, so items 4..5, the last two. With
				// "2-7", lobound is 4 and ubound is -1, so items 1..4.
				if(myExpiredOnly)
				{
					var expiredList = new List<string>();

					for(int i = 0; i < myChain.Count; i++)
					{
						if(!myChain[i].Active)
						{
							expiredList.Add(getFuturesSymbolResult(myChain[i]));
						}
					}

					customList = expiredList.ToArray();

					if(myLowerBound != -1 && myUpperBound != -1)
					{
						int lobound = customList.Length - lower + 1;
						int ubound = customList.Length - upper + 1;

						// A computed position below 1 is raised to 1, so an out-of-range request
						// still yields a non-empty slice when any expired contract exists.
						lower = ubound < 1 ? 1 : ubound;
						upper = Math.Min(lobound < 1 ? 1 : lobound, customList.Length);
					}
					else
					{
						lower = 1;
						// An empty expired list gives 1..0, so the result is an empty array.
						upper = customList.Length;
					}
				}
				else if(myIncludeExpired)
				{
					var customSymbols = new List<string>();

					for(int i = 0; i < myChain.Count; i++)
					{
						customSymbols.Add(getFuturesSymbolResult(myChain[i]));
					}

					customList = customSymbols.ToArray();
				}
				else if(myIncludeExpirations)
				{
					var customSymbols = new List<string>();

					for(int i = 0; i < myChain.Count; i++)
					{
						customSymbols.Add(getFuturesSymbolResult(myChain[i]));
					}

					customList = customSymbols.ToArray();
				}
				else if(dailyCheck)
				{
					var customSymbols = new List<string>();

					for(int i = 0; i < myChain.Count; i++)
					{
						customSymbols.Add(getFuturesSymbolResult(myChain[i]));
					}

					customList = customSymbols.ToArray();
				}
				
				// Only a request with no range and no "-" prefix reaches this branch. An
				// expired-only request always has both bounds set by this point.
				if(lower == -1 && upper == -1)
				{
					fireReady(generateResult(1, myChain.Count, customList));
				}
				else
				{
					// A start past the chain length gives the starred error string; the end is
					// only clamped.
					if(lower > myChain.Count)
					{
						fireReady(new string[] { "*" + myExpression });
						return;
					}

					if(upper > myChain.Count)
						upper = myChain.Count;

					fireReady(generateResult(lower, upper, customList));
				}
			}
		}

		/// <summary>
		/// Same range rules as the chain path, applied to the list items. The clamp overwrites
		/// myUpperBound itself.
		/// </summary>
		private void OnList_StatusChanged(object sender, EventArgs e)
		{
			if(myList.IsError)
			{
				fireReady(new string[] { "*" + myExpression });
				return;
			}

			if(myList.IsReady)
			{
				if(myLowerBound == -1 && myUpperBound == -1)
				{
					fireReady(generateResult(1, myList.Items.Length, myList.Items));
				}
				else
				{
					if(myLowerBound > myList.Items.Length)
					{
						fireReady(new string[] { "*" + myExpression });
						return;
					}

					if(myUpperBound > myList.Items.Length)
						myUpperBound = myList.Items.Length;

					fireReady(generateResult(myLowerBound, myUpperBound, myList.Items));
				}
			}
		}
	}

	/// <summary>
	/// The two stars are stripped in the base class. Text that still starts with "*", or is blank,
	/// passes through unchanged.
	/// </summary>
	internal class SpreadsHandler : ListHandler
	{
		private ISymbolsList myList;
		private int myLowerBound = -1; // -1 = N/A, [1 - Inf] = Symbol ID
		private int myUpperBound = -1; // -1 = N/A, [1 - Inf] = Symbol ID

		public SpreadsHandler(DalleZo.Avalanche.KitSupport.Kit kit, string exp) : base(kit, exp, 2)
		{
			var l1iOnlineKit = kit as ISymbolsListFacet;
			if(myExpression.StartsWith("*") || string.IsNullOrWhiteSpace(myExpression))
			{
				Result = new string[] { exp };
				IsReady = true;
				return;
			}

			var parts = myExpression.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			string spreadsStarter = parts[0];

			// With no range, the whole expression, which is just the root, names the spread list.
			if(parts.Length == 1) // user wants all symbols
			{
				myList = l1iOnlineKit.GetSymbolsListFor(myExpression, ESymbolsListType.ESLTSPREAD_SYMBOLS);
				myList.StatusChanged += OnList_StatusChanged;
				return;
			}

			int lo, up;
			string bounds = string.Join(" ", parts.Skip(1));
			bool isCorrect = getBounds(bounds, out lo, out up);

			if(!isCorrect)
			{
				Result = new string[] { exp };
				IsReady = true;
				return;
			}

			myLowerBound = lo;
			myUpperBound = up;
			myList = l1iOnlineKit.GetSymbolsListFor(spreadsStarter, ESymbolsListType.ESLTSPREAD_SYMBOLS);

			myList.StatusChanged += OnList_StatusChanged;
		}

		private void OnList_StatusChanged(object sender, EventArgs e)
		{
			if(myList.IsError)
			{
				// Errors here echo the expression with two stars.
				fireReady(new string[] { "**" + myExpression });
				return;
			}

			if(myList.IsReady)
			{
				if(myLowerBound == -1 && myUpperBound == -1)
				{
					fireReady(generateResult(1, myList.Items.Length, myList.Items));
				}
				else
				{
					if(myLowerBound > myList.Items.Length)
					{
						fireReady(new string[] { "**" + myExpression });
						return;
					}

					if(myUpperBound > myList.Items.Length)
						myUpperBound = myList.Items.Length;

					fireReady(generateResult(myLowerBound, myUpperBound, myList.Items));
				}
			}
		}

		public override void Dispose()
		{
			if(myList != null)
			{
				((IDisposable)myList).Dispose();
				myList = null;
			}
		}

		/// <summary>
		/// The caller has already clamped ubound to the list length, so every index is within
		/// Items.
		/// </summary>
		private string[] generateResult(int lobound, int ubound, string[] symbols)
		{
			List<string> ans = new List<string>();

			for(int i = lobound; i <= ubound; i++)
			{
				ans.Add(symbols[i - 1]);
			}

			return ans.ToArray();
		}
	}

	internal class OptionsHandler : ListHandler
	{
		private ISymbolsList myList;

		public OptionsHandler(DalleZo.Avalanche.KitSupport.Kit kit, string exp) : base(kit, exp, 3)
		{
			if(myExpression.StartsWith("*") || string.IsNullOrWhiteSpace(myExpression))
			{
				Result = new string[] { exp };
				IsReady = true;
				return;
			}

			// Splits on spaces and tabs, then peels trailing tokens off from right to left. The
			// optional tokens are "fut" or "stk", then "c" or "p", then "atm:N", "otm:N" or
			// "itm:N", and the expiration comes last. For "SPX 240621 OTM:5 C", optionType is 'c',
			// optPos is 'o', numOptions is 5 and the expiration is "240621".
			List<string> parts = new List<string>(myExpression.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));

			if(parts.Count == 0)
			{
				Result = new string[]{ exp };
				IsReady = true;
				return;
			}

			string last = parts[parts.Count - 1].ToLowerInvariant();
			char futSpotType = ' ';

			if(last == "fut" || last == "stk")
			{
				// Keeps 'f' or 's'.
				futSpotType = last[0];
				parts.RemoveAt(parts.Count - 1);

				if(parts.Count == 0)
				{
					Result = new string[]{ exp };
					IsReady = true;
					return;
				}

				last = parts[parts.Count - 1].ToLowerInvariant();
			}

			// A root alone requests its expirations list. If the list is already finished, the
			// handler is posted to the message queue, so it runs after this constructor returns.
			if(parts.Count == 1)
			{
				myList = new OptionExpirationsList(myKit, parts[0], futSpotType);
				myList.StatusChanged += OnList_StatusChanged;

				if(myList.IsReady || myList.IsError)
					MessageQueuePoster.Post(new Action<object, EventArgs>(OnList_StatusChanged), new object[] { myList, null });

				return;
			}

			char optionType = ' ';
			if(last == "c" || last == "p")
			{
				optionType = last[0];

				parts.RemoveAt(parts.Count - 1); // removing option you may have noticed
				last = parts[parts.Count - 1].ToLowerInvariant();
			}

			int numOptions = -1;
			char optPos = ' ';
			if(last.StartsWith("atm:") || last.StartsWith("otm:") || last.StartsWith("itm:"))
			{
				if(!int.TryParse(last.Substring(4), out numOptions))
				{
					// Format errors return a plain message instead of echoing the expression.
					fireReady(new string[]{ "Error: Invalid number of symbols" });
					return;
				}

				optPos = last[0]; // saving position, itm, otm, atm

				parts.RemoveAt(parts.Count - 1); // removing position
				last = parts[parts.Count - 1].ToLowerInvariant();
			}

			if(parts.Count < 2)
			{
				fireReady(new string[] { "Error: Needing <root> <expiration>" });
				return;
			}

			string yymmdd = "";
			string monthyy = "";
			// Expiration tokens can be YYMMDD, a table letter followed by digits, digits followed
			// by a table letter, or digits followed by '!'. The value of cnt only confirms that
			// the digits parse.
			string monthyys = "fghjkmnquvxzc"; // this is kind of temporary lookup for monthe-year format for futures
			int cnt = -1;

			DateTime aux;
			if(DateTime.TryParseExact(last, "yyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out aux))
			{
				yymmdd = last;
			}
			else if(monthyys.IndexOf(last[0]) >= 0 || monthyys.IndexOf(last[last.Length - 1]) >= 0 || last[last.Length - 1] == '!')
			{
				if(monthyys.IndexOf(last[0]) >= 0) // option expiration
				{
					if(int.TryParse(last.Substring(1), out cnt))
						monthyy = last;
				}
				else if(monthyys.IndexOf(last[last.Length - 1]) >= 0) // futures expiration
				{
					if(int.TryParse(last.Substring(0, last.Length - 1), out cnt))
						monthyy = last.Substring(last.Length - 1) + last.Substring(0, last.Length - 1);// reorganize in format we need and save
				}
				else if(last[last.Length - 1] == '!')
				{
					if(int.TryParse(last.Substring(0, last.Length - 1), out cnt))
						monthyy = last;
				}
			}

			if(yymmdd == "" && monthyy == "")
			{
				fireReady(new string[] { "Error: Wrong expiration format, has to be either MYY, n! or YYMMDD" });
				return;
			}

			// Exactly one of monthyy and yymmdd is non-empty. numOptions is -1 and optPos and
			// optionType are ' ' when they were not given.
			myList = new OptionsList(myKit, parts[0], monthyy, yymmdd, optPos, numOptions, optionType);
			myList.StatusChanged += OnList_StatusChanged;

			if(myList.IsReady || myList.IsError)
				MessageQueuePoster.Post(new Action<object, EventArgs>(OnList_StatusChanged), new object[] { myList, null });
		}

		private void OnList_StatusChanged(object sender, EventArgs e)
		{
			if(myList.IsError)
			{
				// Errors echo the expression with three stars; ready items are passed on
				// unchanged.
				fireReady(new string[] { "***" + myExpression });
				return;
			}

			if(myList.IsReady)
			{
				fireReady(myList.Items);
			}
		}	
	
		public override void Dispose()
		{
			if(myList != null)
			{
				((IDisposable)myList).Dispose();
				myList = null;
			}
		}
	}
}
