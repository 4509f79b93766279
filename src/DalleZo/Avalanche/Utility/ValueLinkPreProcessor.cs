/*
 * Resolves value-link strings that hold {CC,...} placeholders into plain strings.
 * ValueLinkPreProcessor splits the text into constant items and ValueLinkPPItem_CC items. Each CC
 * item takes a reference-counted CombinedFuturesChain from the factory singleton. That chain
 * listens to one futures chain per root and, once all are ready, builds a sorted list of the
 * year/month entries that every root shares. Ready and error changes flow upward through Changed
 * events, from chain to CC item to preprocessor, and the preprocessor then rebuilds its
 * ProcessedString.
 */
using CommonUtility;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text;

namespace DalleZo.Avalanche.Utility
{
	public delegate void InfoChangedEventHandler(IValueLink link);
	public delegate void ValueChangedEventHandler(IValueLink link);

	public interface IValueLink : StatusSource, IDisposable
	{
		object	Value					{ get; }

		event ValueChangedEventHandler	ValueChangedEvent;

		string	CreationString			{ get; }
		bool	IsSnapshot				{ get; set; }

		void	Refresh();
	}

	/// <summary>
	/// Holds one year/month bucket, mapping each root to its adjusted symbol name; the bucket is
	/// identified by the int year*100+month.
	/// </summary>
	public class CombinedFuturesChainItem
	{
		int				myMonth;
		int				myYear;
		StringDictionary	myRootToSymbol = new StringDictionary();

		public CombinedFuturesChainItem(int intKey)
		{
			// Example: intKey 710 gives year 7 and month 10.
			extractMonthYearFromIntKey(intKey, out myYear, out myMonth);
		}

		public bool	AddItem(IFuturesChainItem item)
		{
			string	root = ExtractRoot(item);
			if (root == null)
				return false;

			// A later item with the same root overwrites the earlier one, so RootCount counts
			// distinct roots. StringDictionary lowercases keys, so roots differing only in case
			// share one entry.
			myRootToSymbol[root] = adjustSymbolName(item.Symbol);

			return true;
		}

		private string	adjustSymbolName(string sym)
		{
			// Stored names are the normalized symbol with a fixed prefix, so SymbolNameForRoot
			// returns this form rather than item.Symbol.
			return "ES@" + DalleZo.Utility.SymbolNameEncoder.Normalize(sym);
		}

		public int	RootCount
		{
			get
			{
				return myRootToSymbol.Count;
			}
		}

		public bool	ContainsRoot(string root)
		{
			return myRootToSymbol.ContainsKey(root);
		}

		public string	SymbolNameForRoot(string root)
		{
			// StringDictionary returns null for a root that is not present rather than throwing.
			return myRootToSymbol[root];
		}

		public int	Month
		{
			get
			{
				return myMonth;
			}
		}

		public int	Year
		{
			get
			{
				return myYear;
			}
		}

		public int	IntKey
		{
			get
			{
				return generateIntKey(myYear, myMonth);
			}
		}

		/// <summary>
		/// Only the month and year outputs of the segmenter are used; false means the symbol could
		/// not be segmented.
		/// </summary>
		public static bool	ExtractMY(IFuturesChainItem item, out int year, out int month)
		{
			string	di, dt, ui, ut, ex, sy;
			if (!DalleZo.Utility.CommonSymbolNameSegmenter.ProcessSymbolName(item.Symbol, out di, out dt, out ui, out ut, out ex, out sy, out month, out year))
				return false;

			return true;
		}

		public static string	ExtractRoot(IFuturesChainItem item)
		{
			string	root;
			string	di, dt, ui, ut, ex;
			int		month, year;
			if (!DalleZo.Utility.CommonSymbolNameSegmenter.ProcessSymbolName(item.Symbol, out root, out di, out dt, out ui, out ut, out ex, out month, out year))
				return null;

			return root;
		}

		/// <summary>
		/// Symbols that cannot be segmented all get key 0, so buildItems puts them in the same
		/// bucket.
		/// </summary>
		public static int	ExtractIntKey(IFuturesChainItem item)
		{
			int year, month;
			if (!ExtractMY(item, out year, out month))
				return 0;

			return generateIntKey(year, month);
		}

		private static int	generateIntKey(int year, int month)
		{
			// Example: year 7, month 10 gives 710; the split back into month and year holds only
			// while month stays below 100.
			int key = year * 100 + month;
			return key;
		}

		private static void	extractMonthYearFromIntKey(int intKey, out int year, out int month)
		{
			month	= intKey % 100;
			year	= intKey / 100;
		}

		////////////////////////////////////////////////////////////////////////

		private class Comparer : IComparer
		{
			public int	Compare(object x, object y)
			{
				CombinedFuturesChainItem xc = x as CombinedFuturesChainItem;
				CombinedFuturesChainItem yc = y as CombinedFuturesChainItem;

				// A larger IntKey means a later year, or a later month in the same year, so the
				// sort runs ascending in time.
				return xc.IntKey - yc.IntKey;
			}
		}

		private	static Comparer ourComparer = new Comparer();

		public static IComparer	GetComparer()
		{
			return ourComparer;
		}
	}

	/// <summary>
	/// Merges the futures chains of several roots into the months that every root has. It is
	/// reference-counted, and its dispose() releases the per-root chains.
	/// </summary>
	public class CombinedFuturesChain : DalleZo.Utility.RefCountedImpl
	{
		public delegate void ChangeHandler(CombinedFuturesChain source);

		IFuturesChainFacet	myFCFacet;
		string[]			myRoots;
		string				myKey;
		IFuturesChain[]		myChains;
		ArrayList			myItems;
		bool				myIsReady, myIsError;
		bool				myWasReady, myWasError;

		public CombinedFuturesChain(IFuturesChainFacet fcFacet, string[] roots, string key)
		{
			myFCFacet	= fcFacet;
			myRoots		= roots;
			myKey		= key;

			init();
		}
		protected override void	dispose()
		{
			deinit();
		}

		public string[]	Roots
		{
			get
			{
				return myRoots;
			}
		}

		public string	Key
		{
			get
			{
				return myKey;
			}
		}

		public int	Count
		{
			get
			{
				return myItems == null ? 0 : myItems.Count;
			}
		}

		public string	GetSymbolNameForRoot(string root, int index)
		{
			return (myItems[index] as CombinedFuturesChainItem).SymbolNameForRoot(root);
		}

		public bool		IsReady	{ get { return myItems != null; } }
		public bool		IsError	{ get { return hasChainError(); } }

		public event ChangeHandler	Changed;

		////////////////////////////////////////////////////////////////////////

		private void	init()
		{
			if (myChains == null)
			{
				myChains = new IFuturesChain[myRoots.Length];

				for (int i = 0; i < myRoots.Length; i++)
				{
					string	root = myRoots[i];
					// Each per-root chain is subscribed here and unsubscribed and disposed in
					// deinit.
					myChains[i]	= myFCFacet.GetFuturesChainFor(root, true);
					myChains[i].StatusChanged += OnChainStatusChanged;
				}

				// Evaluates the current status at once, so chains that are already ready yield
				// items during construction; Changed has no subscribers yet at this point.
				OnChainStatusChanged(null, null);
			}
		}

		private void	deinit()
		{
			// Clearing items first makes IsReady false and Count 0 after disposal.
			myItems = null;

			if (myChains != null)
			{
				foreach (IFuturesChain chain in myChains)
				{
					chain.StatusChanged -= OnChainStatusChanged;
					chain.Dispose();
				}

				myChains = null;
			}
		}

		/// <summary>
		/// Buckets every item of every chain by its int key, keeps only buckets holding a symbol
		/// for each root, and sorts them ascending. Example: if root A has months 3 and 6 and root
		/// B has only 6, one item remains, for month 6.
		/// </summary>
		private void	buildItems()
		{
			Hashtable	hash = new Hashtable();

			foreach (IFuturesChain chain in myChains)
			{
				for (int i = 0; i < chain.Count; i++)
				{
					IFuturesChainItem	citem	= chain[i];

					int					key		= CombinedFuturesChainItem.ExtractIntKey(citem);
					CombinedFuturesChainItem	item = hash[key] as CombinedFuturesChainItem;

					if (item == null)
					{
						item = new CombinedFuturesChainItem(key);
						hash.Add(key, item);
					}

					item.AddItem(citem);
				}
			}

			myItems = new ArrayList();

			foreach (CombinedFuturesChainItem item in hash.Values)
			{
				// If roots lists the same root twice, a bucket holds at most one entry for it, so
				// no bucket reaches the length and the list stays empty.
				if (item.RootCount == myRoots.Length)
					myItems.Add(item);
			}

			myItems.Sort(CombinedFuturesChainItem.GetComparer());
		}

		/// <summary>
		/// Items are built once, on the first callback where all chains are ready; later status
		/// changes do not rebuild them. Changed fires only when the ready or error state flips.
		/// </summary>
		private void	OnChainStatusChanged(object sender, EventArgs e)
		{
			myIsReady = areChainsReady();
			myIsError = hasChainError();

			if ((myItems == null) && myIsReady)
				buildItems();

			if (myWasReady != myIsReady || myWasError != myIsError)
			{
				if (Changed != null)
					Changed(this);

				myWasReady = myIsReady;
				myWasError = myIsError;
			}
		}

		#region Private Methods

		/// <summary>
		/// Every Chain is ready?
		/// </summary>
		private bool areChainsReady()
		{
			foreach (IFuturesChain chain in myChains)
			{
				if (!chain.IsReady)
					return false;
			}

			return true;
		}

		/// <summary>
		/// At least one Chain has error?
		/// </summary>
		private bool hasChainError()
		{
			foreach (IFuturesChain chain in myChains)
			{
				if (chain.IsError)
					return true;
			}

			return false;
		}

		#endregion
	}

	/// <summary>
	/// Caches one CombinedFuturesChain per roots key. A cache hit increments its ref count, and an
	/// entry leaves the cache when its chain raises Disposed.
	/// </summary>
	public class CombinedFuturesChainFactory
	{
		IFuturesChainFacet			myFCFacet;
		Hashtable					myChains = new Hashtable();

		public CombinedFuturesChainFactory(IFuturesChainFacet fcFacet)
		{
			myFCFacet = fcFacet;
		}

		public CombinedFuturesChain	GetChain(string[] roots)
		{
			string					key		= createKey(roots);
			CombinedFuturesChain		result	= myChains[key] as CombinedFuturesChain;

			if (result == null)
			{
				result		= new CombinedFuturesChain(myFCFacet, roots, key);
				myChains[result.Key] = result;
				result.Disposed += OnCombinedChain_Disposed;
			}
			else
			{
				result.IncrementRefCount();
			}
			return result;
		}

		private void	OnCombinedChain_Disposed(DalleZo.Utility.RefCounted obj)
		{
			CombinedFuturesChain	chain = obj as CombinedFuturesChain;

			if (chain != null)
			{
				chain.Disposed -= OnCombinedChain_Disposed;
				myChains.Remove(chain.Key);
			}
		}

		private static string	createKey(string[] items)
		{
			// Order matters: roots {A,B} and {B,A} give different keys and so different chains.
			return string.Concat(items);
		}

		private static Kit	Kit	{ get { return KitSingleton.Kit; } }

		private static CombinedFuturesChainFactory	ourInstance;

		public static CombinedFuturesChainFactory	Instance
		{
			get
			{
				// Built on first access from the global kit, viewed as the futures-chain facet.
				if (ourInstance == null)
					ourInstance = new CombinedFuturesChainFactory(Kit as IFuturesChainFacet);

				return ourInstance;
			}
		}
	}

	/// <summary>
	/// Use CurrentChain
	/// </summary>
	public class ValueLinkPPItem_CC : IValueLinkPPItem
	{
		/// <summary>
		/// Original holds the full {CC,...} text. Processed holds the resolved symbol, or null
		/// while the chain is not ready or on error.
		/// </summary>
		string					myOriginalString;
		string					myProcessedString;
		string					myValueRoot;
		int						myValueFwdRate;
		string[]				myRoots;
		CombinedFuturesChain	myChain;
		bool					myIsReady, myIsError;
		bool					myWasReady, myWasError;

		public ValueLinkPPItem_CC(string originalString, string valueRoot, int valueFwdRate, string[] roots)
		{
			myOriginalString	= originalString;
			myProcessedString	= null;

			myValueRoot			= valueRoot;
			myValueFwdRate		= valueFwdRate;
			myRoots				= roots;

			// Takes a shared chain reference, which Dispose releases with DecrementRefCount.
			myChain = CombinedFuturesChainFactory.Instance.GetChain(myRoots);
			myChain.Changed += OnChain_Changed;

			// Evaluates the state at once, so ProcessedString is set if the chain is already
			// ready.
			OnChain_Changed(null);
		}

		public void	Dispose()
		{
			if (myChain != null)
			{
				myChain.Changed -= OnChain_Changed;
				myChain.DecrementRefCount();
				myChain = null;
			}
		}

		public string	OriginalString	{ get { return myOriginalString; } }
		public string	ProcessedString	{ get { return myProcessedString; } }

		public bool		IsReady			{ get { return myIsReady; } }
		public bool		IsError			{ get { return myIsError; } }

		public event ValueLinkPPItemEventHandler	Changed;

		////////////////////////////////////////////////////////////////////////

		private void	OnChain_Changed(CombinedFuturesChain source)
		{
			myIsReady	= myChain.IsReady;
			myIsError	= myChain.IsError;

			buildResult();

			// ProcessedString is recomputed on every chain change, but Changed fires only when the
			// ready or error state flips.
			if (myIsReady != myWasReady || myIsError != myWasError)
			{
				myWasReady = myIsReady;
				myWasError = myIsError;

				if (Changed != null)
					Changed(this);
			}
		}

		private void	buildResult()
		{
			try
			{
				if (myChain.IsReady)
				{
					// The forward rate is one-based. Example: a rate of 2 with sorted months 3, 6
					// and 9 picks the month-6 symbol for myValueRoot.
					myProcessedString = myChain.GetSymbolNameForRoot(myValueRoot, myValueFwdRate - 1);
				}
				else
				{
					myProcessedString = null;
				}
			}
			catch
			{
				// A rate of 0, or one above Count, makes the ArrayList index throw, and the item
				// ends in error.
				myIsError = true;
				myProcessedString = null;
			}
		}
	}

	////////////////////////////////////////////////////////////////////////

	public class ValueLinkPPItem_Const : IValueLinkPPItem
	{
		/// <summary>
		/// Literal text segment: always ready, never in error, and its processed string is the
		/// original text.
		/// </summary>
		string					myOriginalString;

		public ValueLinkPPItem_Const(string originalString)
		{
			myOriginalString = originalString;
		}

		public void	Dispose()
		{
		}

		public string	OriginalString	{ get { return myOriginalString; } }
		public string	ProcessedString	{ get { return myOriginalString; } }

		public bool		IsReady			{ get { return true; } }
		public bool		IsError			{ get { return false; } }

		public event ValueLinkPPItemEventHandler	Changed;

		////////////////////////////////////////////////////////////////////////

		private void	fireChanged()
		{
			if (Changed != null)
				Changed(this);
		}
	}

	public interface IValueLinkPPItem : IDisposable
	{
		string	OriginalString		{ get; }
		string	ProcessedString		{ get; }

		bool	IsReady				{ get; }
		bool	IsError				{ get; }

		event ValueLinkPPItemEventHandler	Changed;
	}
	public delegate void ValueLinkPPItemEventHandler(IValueLinkPPItem source);

	////////////////////////////////////////////////////////////////////////

	public class ValueLinkPreProcessor : IDisposable
	{
		public delegate void Event(ValueLinkPreProcessor source);

		string					myOriginalString;
		string					myProcessedString;
		IValueLinkPPItem[]		myItems;

		bool					myIsReady, myIsError;
		bool					myWasReady, myWasError;

		public ValueLinkPreProcessor(string originalString)
		{
			myOriginalString	= originalString;
			initItems();

			// If the first evaluation is neither ready nor error, no flag flips, so
			// ProcessedString stays null rather than ".". Example: an empty string parses to no
			// items, which counts as ready, so the result is "".
			OnItemChanged(null);
		}

		public void	Dispose()
		{
			deinitItems();

			// After disposal the flags report error, but ProcessedString is left as it was and
			// Changed is not raised.
			myIsReady	= false;
			myIsError	= true;
		}

		public string	OriginalString		{ get { return myOriginalString; } }
		public string	ProcessedString		{ get { return myProcessedString; } }

		public bool		IsReady				{ get { return myIsReady; } }
		public bool		IsError				{ get { return myIsError; } }

		public event Event	Changed;

		////////////////////////////////////////////////////////////////////////

		private string	buildResult()
		{
			// When ready, the items' processed strings are concatenated; a single item is returned
			// as is. Example: "x{CC,...}y" gives "x", then the symbol, then "y". Otherwise the
			// result is "?" on error and "." while pending.
			if (myIsReady)
			{
				if (myItems.Length == 1)
					return myItems[0].ProcessedString;

				StringBuilder	sb = new StringBuilder();

				foreach (IValueLinkPPItem item in myItems)
					sb.Append(item.ProcessedString);

				string			result	= sb.ToString();

				return result;
			}

			if (myIsError)
				return "?";

			return ".";
		}

		/// <summary>
		/// Every Item is ready?
		/// </summary>
		private bool	isReady()
		{
			foreach (IValueLinkPPItem item in myItems)
			{
				if (!item.IsReady)
					return false;
			}

			return true;
		}

		/// <summary>
		/// At least one Item has error?
		/// </summary>
		private bool	isError()
		{
			foreach (IValueLinkPPItem item in myItems)
			{
				if (item.IsError)
					return true;
			}

			return false;
		}

		////////////////////////////////////////////////////////////////////////

		private void	initItems()
		{
			if (myItems == null)
			{
				myItems = parse(myOriginalString);

				foreach (IValueLinkPPItem item in myItems)
					item.Changed += OnItemChanged;
			}
		}

		private void	deinitItems()
		{
			if (myItems != null)
			{
				foreach (IValueLinkPPItem item in myItems)
				{
					item.Changed -= OnItemChanged;
					item.Dispose();
				}

				myItems = null;
			}
		}

		////////////////////////////////////////////////////////////////////////

		private void	OnItemChanged(IValueLinkPPItem source)
		{
			myIsReady = isReady();
			myIsError = isError();

			// The string is rebuilt only when a flag flips, so a change that keeps every item
			// ready does not update it.
			if (myIsReady != myWasReady || myIsError != myWasError)
			{
				myProcessedString = buildResult();

				if (Changed != null)
					Changed(this);

				myWasReady = myIsReady;
				myWasError = myIsError;
			}
		}

		/// <summary>
		/// Splits the text at braces. Text before '{' becomes a constant. Each '{' up to the next
		/// '}' is tried as a CC item and kept as constant text if it does not parse. A '{' with no
		/// later '}' ends parsing, with the rest as a constant. Example: "x{CC,A,1,A,B}y" yields
		/// "x", a CC item, then "y".
		/// </summary>
		private static IValueLinkPPItem[]	parse(string toParse)
		{
			ArrayList		result	= new ArrayList();
			string			s		= toParse;

			while (true)
			{
				if (s == null || s.Length == 0)
					break;

				int			openBrace = s.IndexOf('{');

				if (openBrace < 0)
				{
					result.Add(new ValueLinkPPItem_Const(s));
					break;
				}

				if (openBrace > 0)
				{
					// allow text before preProcessor item begins
					result.Add(new ValueLinkPPItem_Const(s.Substring(0, openBrace)));
					s = s.Substring(openBrace);
				}
				else
				{
					int		closeBrace	= s.IndexOf('}');

					if (closeBrace < 0)
					{
						result.Add(new ValueLinkPPItem_Const(s));
						break;
					}

					string			ppString	= s.Substring(0, closeBrace + 1);
					IValueLinkPPItem	item		= parsePPItem(ppString);

					if (item != null)
						result.Add(item);
					else
						result.Add(new ValueLinkPPItem_Const(ppString));

					s = s.Substring(closeBrace + 1);
				}
			}

			return (IValueLinkPPItem[])	result.ToArray(typeof(IValueLinkPPItem));
		}

		/// <summary>
		/// Accepts {CC,valueRoot,adjustment,root1,...,rootN}; any step that does not match returns
		/// null, so the caller keeps the text as a constant.
		/// </summary>
		private static IValueLinkPPItem	parsePPItem(string pps)
		{
			Parser				p		= new Parser(pps);

			if (!p.SkipChar('{', false, false))
				return null;

			if (!p.SkipLiteral("CC", true, true))
				return null;

			if (!p.SkipChar(',', false, true))
				return null;

			string				root		= p.GetUpToDelimiter(',', true);
			if (root == null)
				return null;

			string				sAdjustment	= p.GetInt(true);
			if (sAdjustment == null)
				return null;

			int						adjustment	= int.Parse(sAdjustment);

			if (!p.SkipChar(',', false, true))
				return null;

			ArrayList			al			= new ArrayList();
			CharacterSet		mySet		= new CharacterSet(",}");
			string[]			roots;
			char				delim		= default(char);

			// Roots are read until the delimiter found is '}'. Example: ",A,B}" after the
			// adjustment yields roots A and B.
			do
			{
				string		item		= p.GetUpToDelimiterFromSet(mySet, true, out delim);
				if (item == null)
					return null;

				al.Add(item);
			}
			while (delim != '}');

			roots	= (string[])	al.ToArray(typeof(string));

			return new ValueLinkPPItem_CC(pps, root, adjustment, roots);
		}

		/// <summary>
		/// The order of the braces is not checked: "a}b{" returns true, while "}{" returns false
		/// because its '}' is at position 0.
		/// </summary>
		public static bool IsForPreProcessing(string s)
		{
			return (s != null && s.IndexOf('{') >= 0 && s.IndexOf('}') > 0);
		}
	}
}
