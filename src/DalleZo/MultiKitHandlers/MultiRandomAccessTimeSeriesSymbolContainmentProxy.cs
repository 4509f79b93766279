using System;
using System.Collections;

using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.MultiKitHandlers
{

/// <summary>
/// This is a proxy for a RandomAccessTimeSeries. This is used in a multikit program. It is created when the first segment of a kitprefix@symbol is not recognised as a base kit, such as an IG segment, or QuoteServer segment.
/// It uses the same type of symbol resolution device as the other Containment Proxies - MultiRecordSymbolContainmentProxy, MultiCurrencyContainmentProxy, MultiErgonomicNameSymbolContainmentProxy, MultiTimeZoneContainmentProxy
/// </summary>
class MultiRandomAccessTimeSeriesSymbolContainmentProxy : DisposableStatusSource, RandomAccessTimeSeries, RandomAccessTimeSeriesListener
{
	
	private ArrayList myListeners = new ArrayList();
	private SymbolName mySymbolName;
	private Aggregation myAggregation;
	private TimeSeriesProperties myTimeSeriesProperties;
	private int myNumBars;
	private RandomAccessTimeSeriesListener myRandomAccessTimeSeriesListener;
	
	private SymbolResolver mySymbolResolver;
	
	/// <summary>
	/// Stays null until the symbol resolves to a kit; every forwarding member checks for null
	/// before use.
	/// </summary>
	private RandomAccessTimeSeries myInnerObject;
	
	/// <summary> 
	/// Constructed with a symbol. If the symbolname is "IGBase1@..." then the resolver has to "ResolveToAKit", which could time Kit implementation are not available yet.
	/// </summary>
	internal MultiRandomAccessTimeSeriesSymbolContainmentProxy(Kit[] kits, SymbolName symbolName, Aggregation aggregation, int numBars, RandomAccessTimeSeriesListener listener)
	{
		// when constructed the RandomAccessTimeSeriesSymbolContainmentProxy first asks the facet declaring class to RandomAccessTimeSeriesFacet.GetRandomAccessTimeSeriesTail()
		
		
		// This is the first time MultiSymbolResolver is used. If the Symboladapters of the different facets needed for the program have been added, the MultiSymbolResolver.Instance will be initialized.
			if (!MultiSymbolResolver.Instance.IsInitialized)
			{
				// Init runs only once per process; later proxies reuse the kits given to the first
				// caller.
				MultiSymbolResolver.Instance.Init(kits);
			}

			this.mySymbolName = symbolName;
			this.myAggregation = aggregation;
			this.myTimeSeriesProperties = new SimpleTimeSeriesProperties(aggregation);
			this.myNumBars = numBars;
			this.myRandomAccessTimeSeriesListener = listener;
			
			// get the resolver for the symbol passed in
			this.mySymbolResolver = MultiSymbolResolver.Instance.GetResolverFor(symbolName);
			
			// If it is resolved already the data structures can be set up right away.
			if (mySymbolResolver.Resolved)
			{
				// A resolved symbol can still have no kit, and then the proxy reports an error
				// and the inner object stays null.
				if (this.mySymbolResolver.ResolvedToKit != null)
				{
					/// The resolved symbol has to be one on the MultiSymbolLookup for where it comes from - this symbol will be passed on to the appropriate function on the facet.
					this.myInnerObject = ((RandomAccessTimeSeriesFacet)mySymbolResolver.ResolvedToKit).GetRandomAccessTimeSeriesTail(mySymbolName, myAggregation, myNumBars, myRandomAccessTimeSeriesListener);
					
					// Copies the inner status at once, because ConnectEvents only reports later
					// changes.
					OnInnerObjectStatusChanged(null);
					ConnectEvents();
				}
				else
					SetStatus(StatusCode.Error, new SimpleStatusDescription("Symbol does not belong to any kit"));
			}
			else
			{
				/// If the symbol is not resolved yet there may be symbol resolvers (ie. IG12345,Base2@XYZ needing resolution) - we set up an event to fire when they are resolved.
				/// remember that resolving a symbol with a IGBaseX kit could involve GUITHREAD events - ig these are used for the first time at any time, and resolving is done at a context switch.
				/// getting the context switch right in the long initializing subroutine of a kit is not possible.
				SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Resolving symbol"));
				// The handler unsubscribes itself on first call, so the series is built at most
				// once.
				this.mySymbolResolver.SymbolResolvedEvent += new SymbolResolved(OnSymbolResolved);
			}
		}
	
	public override void Dispose()
	{

		if (myInnerObject != null)
		{
			// Only detaches when an inner object exists, since events were connected only in that
			// case.
			DisconnectEvents();
			
			myInnerObject.Dispose();
		}
		
		// Removing a handler that was never added, or already removed, is a no-op for a delegate,
		// so this is fine in every state.
		mySymbolResolver.SymbolResolvedEvent -= new SymbolResolved(OnSymbolResolved);
		// Releases the reference taken by GetResolverFor.
		mySymbolResolver.DecrementRefCount();
	}

	/// <summary> the resolver resolved the symbol. Now the data structures can be created.
	/// </summary>
	private void OnSymbolResolved(SymbolName symbolName, Kit kit)
	{
		// Detaches first so a repeated resolve event cannot build a second inner series.
		mySymbolResolver.SymbolResolvedEvent -= new SymbolResolved(OnSymbolResolved);
		
		if (this.mySymbolResolver.ResolvedToKit != null)
		{
			this.myInnerObject = ((RandomAccessTimeSeriesFacet)this.mySymbolResolver.ResolvedToKit).GetRandomAccessTimeSeriesTail(this.mySymbolName, myAggregation, myNumBars, myRandomAccessTimeSeriesListener);
			
			OnInnerObjectStatusChanged(null);
			ConnectEvents();
		}
		else
		{
			// Resolution finished without a kit; the proxy stays empty and reports a configuration
			// error.
			SetStatus(StatusCode.Error, new SimpleStatusDescription("Symbol does not belong to any kit"));
		}
	}

	// This method is called when the status of the inner object changes. The containment proxy takes over that status.
	private void OnInnerObjectStatusChanged(StatusSource source)
	{
		// Assumes myInnerObject is set; it is called only after the inner object is assigned.
		SetStatus(myInnerObject.StatusCode, myInnerObject.StatusDescription);
	}
	
	// Once the containment proxy have been set up, these are the event handler for the RandomAccessTimeSeryListeners that register with the containment proxy.
	public void OnBarAdded(DateTime t)
	{
		// Iterating an ArrayList throws if a listener adds or removes itself during the callback.
		foreach (object o in myListeners)
		{
			RandomAccessTimeSeriesListener listener = (RandomAccessTimeSeriesListener) o;
			listener.OnBarAdded(t);
		}
	}
	
	public void OnAllChunksReceived()
	{
		foreach (object o in myListeners)
		{
			RandomAccessTimeSeriesListener listener = (RandomAccessTimeSeriesListener) o;
			listener.OnAllChunksReceived();
		}
	}
	
	public void OnBarChanged(DateTime t)
	{
		foreach (object o in myListeners)
		{
			RandomAccessTimeSeriesListener listener = (RandomAccessTimeSeriesListener) o;
			listener.OnBarChanged(t);
		}
	}
	
	public void OnChunkReceived()
	{
		foreach (object o in myListeners)
		{
			RandomAccessTimeSeriesListener listener = (RandomAccessTimeSeriesListener) o;
			listener.OnChunkReceived();
		}
	}
	
	private void ConnectEvents()
	{
		this.myInnerObject.StatusChangedEvent += new StatusChanged(OnInnerObjectStatusChanged);
		this.myInnerObject.AddListener(this);
	}

	private void DisconnectEvents()
	{
		this.myInnerObject.StatusChangedEvent -= new StatusChanged(OnInnerObjectStatusChanged);
		this.myInnerObject.Remove(this);
	}
	
	/// these methods all forward calls to the constructed data structure.
	
	public DateTime GetTimeAt(int index)
	{
		if (this.myInnerObject == null)
		{
			// Before resolution there is no data to index, so reads throw, while Count reports 0.
			throw new Exception("not implemented");
		}
		return myInnerObject.GetTimeAt(index);
	}
	
	public int Count
	{
		get
		{
			if (this.myInnerObject == null)
			{
				// Callers that check Count first see an empty series while the symbol is still
				// resolving.
				return 0;
			}
			return myInnerObject.Count;
		}
	}
	
	public CanonicalSession[] GetSessions()
	{
		if (this.myInnerObject == null)
		{
			throw new Exception("not implemented");
		}
		return myInnerObject.GetSessions();
	}
	
	public int ReadIntFieldAt(int index, TimeSeriesField field)
	{
		if (this.myInnerObject == null)
		{
			throw new Exception("not implemented");
		}
		return myInnerObject.ReadIntFieldAt(index, field);
	}
	
	public long ReadLongFieldAt(int index, TimeSeriesField field)
	{
		if (this.myInnerObject == null)
		{
			throw new Exception("not implemented");
		}
		return myInnerObject.ReadLongFieldAt(index, field);
	}
	
	public double ReadDoubleFieldAt(int index, TimeSeriesField field)
	{
		if (this.myInnerObject == null)
		{
			throw new Exception("not implemented");
		}
		return myInnerObject.ReadDoubleFieldAt(index, field);
	}
	
	public object ReadFieldAt(int index, TimeSeriesField field)
	{
		if (this.myInnerObject == null)
		{
			throw new Exception("not implemented");
		}
		return myInnerObject.ReadFieldAt(index, field);
	}
	
	public void RequestMoreBars(int numBars)
	{
		if (this.myInnerObject == null)
		{
			throw new Exception("not implemented");
		}
		myInnerObject.RequestMoreBars(numBars);
	}

	// Listener can register to recieve event from the containment proxy
	public void AddListener(RandomAccessTimeSeriesListener listener)
	{
		this.myListeners.Add(listener);
	}
	
	// Listener can register to recieve event from the containment proxy
	public void Remove(RandomAccessTimeSeriesListener listener)
	{
		this.myListeners.Remove(listener);
	}
	
	public TimeSeriesField[] Fields
	{
		get
		{
			if (myInnerObject == null)
				return ((TimeSeriesFacet) MultiSymbolResolver.Instance.DefaultKit).GetFieldsFor(mySymbolName, myTimeSeriesProperties);
			return ((FieldCollection)myInnerObject).Fields;
		}
	}
	
	public TimeSeriesField DefaultField
	{
		get
		{
			if (myInnerObject == null)
				return ((TimeSeriesFacet)MultiSymbolResolver.Instance.DefaultKit).GetDefaultFieldFor(mySymbolName, myTimeSeriesProperties);
			return ((FieldCollection)myInnerObject).DefaultField;
		}
	}
}
}
