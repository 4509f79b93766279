/*
 * Stands in front of a kit's record and symbol-info facets and hands out record,
 * format-definition, ergonomic-name and time-zone-offset proxies that follow one shared
 * live-or-snapshot mode. A proxy requested in the current mode is cached per symbol value. Each
 * repeat request shares it with its ref count raised, and it leaves the cache when it raises
 * Disposing. Flipping IsSnapshot pushes the new mode into every cached proxy. A request in the
 * other mode gets a fresh proxy that is neither cached nor switched later. Historic-record, field,
 * throttling, currency, quotes-only and alias calls go straight to the base kit.
 */
namespace DalleZo.Avalanche.SnapshotSupport
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using DalleZo.Avalanche.KitSupport;
	using DalleZo.Avalanche.RecordSuite;
	using DalleZo.Avalanche.TimeSeriesSuite;

	public class SnapshotKitProxy : RecordFacet, SymbolInfoFacet, IDisposable
	{
		public SnapshotKitProxy(Kit baseKit, bool isSnapshot)
		{
			myBaseKit = baseKit;
			myIsSnapshot = isSnapshot;
			// Both casts yield null when the kit lacks the interface. The record facet is
			// dereferenced just below, so the kit must implement RecordFacet, while a missing
			// SymbolInfoFacet fails only when first used.
			myRecordFacet = myBaseKit as RecordFacet;
			mySymbolInfoFacet = myBaseKit as SymbolInfoFacet;

			myRecordFacet.FieldsChanged += OnBaseRecordFacetFieldsChanged;
		}

		/// <summary>
		/// Only detaches from the base facet; cached proxies stay with their holders and are not
		/// disposed here.
		/// </summary>
		public void Dispose()
		{
			myRecordFacet.FieldsChanged -= OnBaseRecordFacetFieldsChanged;
		}

		public bool IsSnapshot
		{
			get
			{
				return myIsSnapshot;
			}

			set
			{
				if (myIsSnapshot == value)
				{
					return;
				}
				
				myIsSnapshot = value;

				// Each cached proxy receives the new mode; proxies handed out for the other mode
				// are not in these tables and keep theirs.
				foreach (RecordSnapshotProxy i in myRecords.Values)
				{
					i.IsSnapshot = myIsSnapshot;
				}

				foreach (LiveFormatDefSnapshotProxy i in myLiveFormatDefs.Values)
				{
					i.IsSnapshot = myIsSnapshot;
				}

				foreach (ErgonomicNameSnapshotProxy i in myErgonomicNames.Values)
				{
					i.IsSnapshot = myIsSnapshot;
				}

				foreach (TimeZoneOffsetSnapshotProxy i in myTimeZoneOffsets.Values)
				{
					i.IsSnapshot = myIsSnapshot;
				}
			}
		}

		public Record GetRecordFor(SymbolName symbol)
		{
			return GetRecordFor(symbol, myIsSnapshot);
		}

		public Record GetRecordFor(SymbolName symbol, bool isSnapshot)
		{
			if (isSnapshot != myIsSnapshot)
			{
				// Uncached and without a Disposing handler, so the caller alone holds this proxy.
				return new RecordSnapshotProxy(myRecordFacet, symbol, isSnapshot);
			}

			// Hashtable returns null for a missing key, so the first request for a symbol creates
			// and caches the proxy and later ones share it.
			RecordSnapshotProxy result = myRecords[symbol.Value] as RecordSnapshotProxy;
			if (result == null)
			{
				result = new RecordSnapshotProxy(myRecordFacet, symbol, isSnapshot);
				// When this proxy is disposed, the handler removes its entry by symbol value, so
				// the next request builds a new proxy.
				result.Disposing += OnRecordDisposing;
				myRecords[symbol.Value] = result;
			}
			else
			{
				result.IncrementRefCount();
			}
			
			return result;
		}

		/// <summary>
		/// Historic records bypass the snapshot layer and are neither wrapped nor cached.
		/// </summary>
		public Record GetHistoricRecordFor(SymbolName symbol, DateTime forWhen, Aggregation ag, bool exactTime)
		{
			return myRecordFacet.GetHistoricRecordFor(symbol, forWhen, ag, exactTime);
		}

		public Record GetHistoricBidAskRecordFor(SymbolName symbol, Aggregation ag, DateTime forWhen, int index, bool fillForward)
		{
			return myRecordFacet.GetHistoricBidAskRecordFor(symbol, ag, forWhen, index, fillForward);
		}

		/// <summary>
		/// Relays the base facet's FieldsChanged, subscribed in the constructor, to this proxy's
		/// own subscribers.
		/// </summary>
		private void OnBaseRecordFacetFieldsChanged()
		{
			if (FieldsChanged != null)
			{
				FieldsChanged();
			}
		}

		public RecordField[] GetFields()
		{
			return myRecordFacet.GetFields();
		}

		public event System.Action FieldsChanged;

		public bool ThrottleRecordUpdates
		{
			get
			{
				return myRecordFacet.ThrottleRecordUpdates;
			}

			set
			{
				myRecordFacet.ThrottleRecordUpdates = value;
			}
		}
		public bool IsQuotesOnlySymbol(SymbolName s)
		{
			return mySymbolInfoFacet.IsQuotesOnlySymbol(s);
		}

		public CurrencyCode GetCurrency(SymbolName s)
		{
			return mySymbolInfoFacet.GetCurrency(s);
		}

		public void RequestAliasesFor(System.Collections.Generic.IEnumerable<string> symbols, bool forRoots, System.Action<System.Collections.Generic.Dictionary<string, string>> callback)
        {
            mySymbolInfoFacet.RequestAliasesFor(symbols, forRoots, callback);
        }

		public LiveFormatDef GetFormatDefFor(SymbolName s)
		{
			LiveFormatDefSnapshotProxy result = myLiveFormatDefs[s.Value] as LiveFormatDefSnapshotProxy;
			if (result == null)
			{
				result = new LiveFormatDefSnapshotProxy(mySymbolInfoFacet, s, myIsSnapshot);
				result.Disposing += OnLiveFormatDefDisposing;
				myLiveFormatDefs[s.Value] = result;
			}
			else
			{
				result.IncrementRefCount();
			}
			
			return result;
		}

		/// <summary>
		/// When the mode matches, this delegates to the single-argument overload, which uses the
		/// shared cache.
		/// </summary>
		public LiveFormatDef GetFormatDefFor(SymbolName s, bool isSnapshot)
		{
			if (isSnapshot != myIsSnapshot)
			{
				return new LiveFormatDefSnapshotProxy(mySymbolInfoFacet, s, isSnapshot);
			}

			return GetFormatDefFor(s);
		}
	
		public ErgonomicName GetErgonomicNameFor(SymbolName s)
		{
			ErgonomicNameSnapshotProxy result = myErgonomicNames[s.Value] as ErgonomicNameSnapshotProxy;
			if (result == null)
			{
				result = new ErgonomicNameSnapshotProxy(mySymbolInfoFacet, s, myIsSnapshot);
				result.Disposing += OnErgonomicNameDisposing;
				myErgonomicNames[s.Value] = result;
			}
			else
			{
				result.IncrementRefCount();
			}
			
			return result;
		}

		public ErgonomicName GetErgonomicNameFor(SymbolName s, bool isSnapshot)
		{
			if (isSnapshot != myIsSnapshot)
			{
				return new ErgonomicNameSnapshotProxy(mySymbolInfoFacet, s, isSnapshot);
			}

			return GetErgonomicNameFor(s);
		}

		public TimeZoneOffset GetTimeZoneOffsetFor(SymbolName s)
		{
			TimeZoneOffsetSnapshotProxy result = myTimeZoneOffsets[s.Value] as TimeZoneOffsetSnapshotProxy;
			if (result == null)
			{
				result = new TimeZoneOffsetSnapshotProxy(mySymbolInfoFacet, s, myIsSnapshot);
				result.Disposing += OnTimeZoneOffsetDisposing;
				myTimeZoneOffsets[s.Value] = result;
			}
			else
			{
				result.IncrementRefCount();
			}
			
			return result;
		}

		public TimeZoneOffset GetTimeZoneOffsetFor(SymbolName s, bool isSnapshot)
		{
			if (isSnapshot != myIsSnapshot)
			{
				return new TimeZoneOffsetSnapshotProxy(mySymbolInfoFacet, s, isSnapshot);
			}

			return GetTimeZoneOffsetFor(s);
		}

		private void OnRecordDisposing(object sender, EventArgs e)
		{
			RecordSnapshotProxy record = sender as RecordSnapshotProxy;
			if (record != null)
			{
				myRecords.Remove(record.Symbol.Value);
			}
		}

		private void OnLiveFormatDefDisposing(object sender, EventArgs e)
		{
			LiveFormatDefSnapshotProxy liveFormatDef = sender as LiveFormatDefSnapshotProxy;
			if (liveFormatDef != null)
			{
				myLiveFormatDefs.Remove(liveFormatDef.Symbol.Value);
			}
		}

		/// <summary>
		/// Symbol returns the symbol given to the proxy's constructor, so the entry removed is the
		/// one GetErgonomicNameFor added under that value.
		/// </summary>
		private void OnErgonomicNameDisposing(object sender, EventArgs e)
		{
			ErgonomicNameSnapshotProxy ergonomicName = sender as ErgonomicNameSnapshotProxy;
			if (ergonomicName != null)
			{
				myErgonomicNames.Remove(ergonomicName.Symbol.Value);
			}
		}

		private void OnTimeZoneOffsetDisposing(object sender, EventArgs e)
		{
			TimeZoneOffsetSnapshotProxy timeZoneOffset = sender as TimeZoneOffsetSnapshotProxy;
			if (timeZoneOffset != null)
			{
				myTimeZoneOffsets.Remove(timeZoneOffset.Symbol.Value);
			}
		}

		private Kit myBaseKit;
		private bool myIsSnapshot;
		private RecordFacet myRecordFacet;
		private SymbolInfoFacet mySymbolInfoFacet;
		/// <summary>
		/// Hashtables keyed by SymbolName.Value. Each holds only proxies that the single-mode
		/// getters created in the current mode.
		/// </summary>
		private Hashtable myRecords = new Hashtable();
		private Hashtable myLiveFormatDefs = new Hashtable();
		private Hashtable myErgonomicNames = new Hashtable();
		private Hashtable myTimeZoneOffsets = new Hashtable();
	}
}
