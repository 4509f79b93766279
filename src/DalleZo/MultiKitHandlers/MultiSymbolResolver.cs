/*
 * Each SymbolName is mapped to the kit that owns it. MultiSymbolResolver is a lazily created
 * singleton that must be given the kit list through Init before it hands out resolvers. It shares
 * one reference-counted SymbolResolver per normalized name. Each resolver asks the kits that
 * implement SymbolContainmentFacet one after another until one claims the symbol. It falls back to
 * the first kit without that facet when none does. The result is reported through
 * SymbolResolvedEvent, usually from a call posted to the message queue, so callers can subscribe
 * after getting the resolver.
 */
using System;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using System.Collections;
using DalleZo.Utility;

namespace DalleZo.MultiKitHandlers
{
	public class MultiSymbolResolver
	{
		static private MultiSymbolResolver ourInstance = null;

		public static MultiSymbolResolver Instance
		{
			get
			{
				if (ourInstance==null)
					ourInstance = new MultiSymbolResolver();
				return ourInstance;
			}
		}

		/// <summary>
		/// After this, the next Instance access builds a new, uninitialized resolver whose resolver
		/// cache is empty.
		/// </summary>
		public static void DeinitInstance()
		{
			ourInstance = null;
		}

		/// <summary>
		/// Filled by Init: myKitsToAsk keeps the kits with SymbolContainmentFacet in their original
		/// order, and myKitToDefaultIfAllNegative is the first kit without it, or null if every kit
		/// has the facet.
		/// </summary>
		private bool myInitialized = false;
		private Kit[] myKits;
		private Kit[] myKitsToAsk;
		private Kit myKitToDefaultIfAllNegative;

		private Hashtable myResolvers = new Hashtable();

		private MultiSymbolResolver()
		{
		}

		public bool IsInitialized 
		{
			get { return myInitialized; }
		}

		public Kit DefaultKit 
		{
			get 
			{ 
				if (myKits.Length==0)
					return null;
				return myKits[0]; 
			}
		}

		/// <summary>
		/// Must run before GetResolverFor, because the SymbolResolver constructor reads KitsToAsk
		/// and KitToDefaultIfAllNegative. Example: kits [A(facet), B, C(facet)] give KitsToAsk [A,
		/// C] and default B.
		/// </summary>
		public void Init(Kit[] kits)
		{
			myKits = kits;
			myKitToDefaultIfAllNegative = null;
			ArrayList kitsToAsk = new ArrayList();
			foreach(Kit kit in myKits)
			{
				if (kit is SymbolContainmentFacet)
				{
					kitsToAsk.Add(kit);
				}
				else
				{
					if (myKitToDefaultIfAllNegative==null)
						myKitToDefaultIfAllNegative = kit;
				}
			}
			myKitsToAsk = (Kit[])kitsToAsk.ToArray(typeof(Kit));
			myInitialized = true;
		}

		/// <summary>
		/// Names with the same Normalized form share one resolver. A cached one gets its reference
		/// count raised, so each caller must release its own reference. The resolver's dispose
		/// removes the cache entry.
		/// </summary>
		public SymbolResolver GetResolverFor(SymbolName symbolName)
		{
			string key = symbolKey(symbolName);
			if (myResolvers.Contains(key))
			{
				SymbolResolver sr = (SymbolResolver)myResolvers[key];
				sr.IncrementRefCount();
				return sr;
			}
			else
			{
				// The constructor may already start a kit query; the cache entry is only stored
				// after it returns.
				SymbolResolver sr = new SymbolResolver(this,symbolName);
				myResolvers[key] = sr;
				return sr;
			}
		}

		internal void RemoveResolver(SymbolName symbolName)
		{
			string key = symbolKey(symbolName);
			myResolvers.Remove(key);
		}

		internal string symbolKey(SymbolName symbolName)
		{
			return symbolName.Normalized;
		}

		internal Kit[] KitsToAsk
		{
			get { return myKitsToAsk; }
		}

		internal Kit[] AllKits
		{
			get { return myKits; }
		}

		internal Kit KitToDefaultIfAllNegative {
			get { return myKitToDefaultIfAllNegative; }
		}
	}

	/// <summary>
	/// Tracks which kit in the parent's KitsToAsk is being queried (myAskingIndex) and holds the
	/// pending SymbolBelongsTo query in mySBT until that query answers or the resolver is disposed.
	/// </summary>
	public class SymbolResolver : RefCountedImpl
	{
		private MultiSymbolResolver myParent;
		private SymbolName mySymbolName;
		private int myAskingIndex = 0;
		private SymbolBelongsTo mySBT=null;
		private bool myResolved = false;
		private Kit myResolvedToKit;

		public bool Resolved {get {return myResolved;}}
		public Kit ResolvedToKit {get {return myResolvedToKit;}}

		public event SymbolResolved SymbolResolvedEvent;

		internal SymbolResolver(MultiSymbolResolver parent,SymbolName symbolName)
		{
			myParent = parent;
			mySymbolName = symbolName;
			// With no kit to ask, the answer is the default kit at once: Resolved is already true
			// and no event is posted.
			if (myParent.KitsToAsk.Length==0)
			{
				myResolvedToKit = myParent.KitToDefaultIfAllNegative;
				myResolved = true;
				return;
			}
			if (myParent.KitToDefaultIfAllNegative==null)
			{
				if (myParent.KitsToAsk.Length==0)
				{
					MessageQueuePoster.Post(new VoidFunction(OnSymbolResolved));
					return;
				}
				else if (myParent.KitsToAsk.Length==1)
				{
					myResolvedToKit = myParent.KitsToAsk[0];
					MessageQueuePoster.Post(new VoidFunction(OnSymbolResolved));
					return;
				}
			}
			bool esKitFound = false;
			Kit esKit = null;
			// Kit prefixes are compared case-insensitively against "ES". A symbol that
			// ForcedESignalSymbolList.IsESSymbol accepts goes to that kit before any other kit is
			// consulted.
			foreach(Kit k in myParent.AllKits)
			{
				if( k.KitPrefix.ToUpper() == "ES" )
				{
					esKitFound = true;
					esKit = k;
					break;
				}
			}
			if(esKitFound && ForcedESignalSymbolList.IsESSymbol(symbolName.Decoded))
			{
				myResolved = true;
				myResolvedToKit = esKit;
				MessageQueuePoster.Post(new VoidFunction(OnSymbolResolved));
				return;
			}
			// Kits whose validity checker rejects the decoded name are skipped. Kits without
			// SymbolValidityCheckerFactory are always asked. Example: [A rejects, B no factory]
			// leaves myAskingIndex at 1, so B is queried first.
			while(myAskingIndex<myParent.KitsToAsk.Length)
			{
				if (myParent.KitsToAsk[myAskingIndex] is SymbolValidityCheckerFactory)
				{
					if (!((SymbolValidityCheckerFactory)myParent.KitsToAsk[myAskingIndex]).GetSymbolValidityChecker().IsValidSymbol(mySymbolName.Decoded))
					{
						myAskingIndex++;
						continue;
					}
				}
				break;
			}
			// Every kit rejected the name, so the default kit (possibly null) is reported without
			// any query.
			if (myAskingIndex==myParent.KitsToAsk.Length)
			{
				myResolvedToKit = myParent.KitToDefaultIfAllNegative;
				MessageQueuePoster.Post(new VoidFunction(OnSymbolResolved));
				return;
			}
			StartSearching();
		}

		/// <summary>
		/// Releases the pending query and retry timer, and drops this resolver from the parent's
		/// cache so the next GetResolverFor builds a fresh one.
		/// </summary>
		protected override void dispose()
		{
			StopRetryTimer();
			if (mySBT!=null)
			{
				mySBT.StatusChangedEvent-=new StatusChanged(OnSBTStatusChanged);
				mySBT.DecrementRefCount();
				mySBT = null;
			}
			myParent.RemoveResolver(mySymbolName);
		}

		/// <summary>
		/// myAskingIndex must already point at a kit that accepts the name.
		/// </summary>
		private void StartSearching()
		{
			SymbolContainmentFacet scf = myParent.KitsToAsk[myAskingIndex] as SymbolContainmentFacet;
			mySBT = scf.SymbolBelongsTo(mySymbolName);
			mySBT.StatusChangedEvent+=new StatusChanged(OnSBTStatusChanged);
			// A query may already be complete when returned; in that case no status change fires,
			// so the handler call is posted and subscribers can attach first.
			if (mySBT.StatusCode==StatusCode.Ok)
				MessageQueuePoster.Post(new VoidFunction(OnSBTAlreadyOk));
		}

		private void OnSBTAlreadyOk()
		{
			// A status change may have resolved the symbol before this posted call runs.
			if (mySBT!=null && !myResolved)
				OnSBTStatusChanged(mySBT);
		}
		
		private void OnSBTStatusChanged(StatusSource source)
		{
			// Events from a query that has since been replaced are ignored.
			if (mySBT!=(SymbolBelongsTo)source)
				return;
			if (mySBT.StatusCode==StatusCode.Ok)
			{
				mySBT.StatusChangedEvent-=new StatusChanged(OnSBTStatusChanged);
				// The claiming query is kept in mySBT and released only in dispose.
				if (mySBT.IsMySymbol)
				{
					myResolvedToKit = myParent.KitsToAsk[myAskingIndex];
					OnSymbolResolved();
					return;
				}
				else
				{
					mySBT.DecrementRefCount();
					mySBT = null;
					// Later kits are queried directly, without the validity pre-check used in the
					// constructor. When the last kit also declines, the default kit is reported.
					if (myAskingIndex<myParent.KitsToAsk.Length-1)
					{
						myAskingIndex++;
						SymbolContainmentFacet scf = myParent.KitsToAsk[myAskingIndex] as SymbolContainmentFacet;
						mySBT = scf.SymbolBelongsTo(mySymbolName);
						mySBT.StatusChangedEvent+=new StatusChanged(OnSBTStatusChanged);
						if (mySBT.StatusCode==StatusCode.Ok)
							OnSBTStatusChanged(mySBT);
					}
					else
					{
						myResolvedToKit = myParent.KitToDefaultIfAllNegative;
						OnSymbolResolved();
					}
					return;
				}
			}
			else if (mySBT.StatusCode==StatusCode.Error)
			{
				mySBT.StatusChangedEvent-=new StatusChanged(OnSBTStatusChanged);
				mySBT.DecrementRefCount();
				mySBT = null;
				++myRetryAttempts;
				StartRetryTimer();
			}

		}

		private int myRetryAttempts = 0;
		private CommonTimer myRetryTimer;

		private void StartRetryTimer()
		{
			StopRetryTimer();
			// myRetryAttempts is raised before this call, so retries 1 to 6 wait 10000 and retry 7
			// onward wait 60000. The timer is one-shot.
			myRetryTimer = new CommonTimer(myRetryAttempts<=6?10000:60000,new EventHandler(OnRetryTimerTick));
			myRetryTimer.Circular = false;
			myRetryTimer.Start();
		}

		private void StopRetryTimer()
		{
			if (myRetryTimer!=null)
			{
				myRetryTimer.Stop();
				myRetryTimer.Dispose();
				myRetryTimer = null;
			}
		}

		/// <summary>
		/// After an error mySBT is already null, so the release branch only matters if a query is
		/// still attached.
		/// </summary>
		private void OnRetryTimerTick(object source,EventArgs e)
		{
			SymbolContainmentFacet scf = myParent.KitsToAsk[myAskingIndex] as SymbolContainmentFacet;
			if (mySBT!=null)
			{
				mySBT.StatusChangedEvent-=new StatusChanged(OnSBTStatusChanged);
				mySBT.DecrementRefCount();
			}
			// The retry tick starts a new query and handles it at once if it is already complete.
			mySBT = scf.SymbolBelongsTo(mySymbolName);
			mySBT.StatusChangedEvent+=new StatusChanged(OnSBTStatusChanged);
			if (mySBT.StatusCode==StatusCode.Ok)
				OnSBTStatusChanged(mySBT);
		}

		/// <summary>
		/// Marks the resolver as resolved even when the chosen kit is null, then notifies
		/// subscribers with the name and kit.
		/// </summary>
		private void OnSymbolResolved()
		{
			myResolved = true;
			if (SymbolResolvedEvent!=null)
				SymbolResolvedEvent.Invoke(mySymbolName,myResolvedToKit);
		}
	}
}
