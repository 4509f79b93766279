/*
 * Stands in for a snapshot whose symbol may not yet be tied to a kit. The constructor initialises
 * the shared resolver on first use. If the symbol is already resolved to a kit, it builds the
 * inner snapshot at once; otherwise it subscribes to the resolver's event and builds the snapshot
 * in OnSymbolResolved. Until then reads return empty defaults, with fields taken from the
 * resolver's default kit. Once built, the proxy copies the inner snapshot's status on every status
 * change.
 */
using System;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.MultiKitHandlers
{
	internal class MultiTimeSeriesSnapshotSymbolContainmentProxy : 
		SimpleStatusSource, TimeSeriesSnapshot 
	{
		public MultiTimeSeriesSnapshotSymbolContainmentProxy(Kit[] kits, SymbolName symbolName, Aggregation aggregation, int count, DateTime from, DateTime to)
			: base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
		{
			if (!MultiSymbolResolver.Instance.IsInitialized)
				MultiSymbolResolver.Instance.Init(kits);

			mySymbolName = symbolName;
			myAggregation = aggregation;
			myCount = count;
			myFrom = from;
			myTo = to;

			mySymbolResolver = MultiSymbolResolver.Instance.GetResolverFor(symbolName);
			if (mySymbolResolver.Resolved)
			{
				if (mySymbolResolver.ResolvedToKit != null)
				{
					// Any count above -1 selects GetTail. The -1 passed for range requests selects
					// GetRange with the stored from/to.
					if (myCount > -1)
						myInnerObject = ((TimeSeriesSnapshotFacet)mySymbolResolver.ResolvedToKit).GetTail(
							mySymbolName, myAggregation, myCount);
					else
						myInnerObject = ((TimeSeriesSnapshotFacet)mySymbolResolver.ResolvedToKit).GetRange(
							mySymbolName, myAggregation, myFrom, myTo);

					ConnectEvents();
					// Copies the inner snapshot's current status immediately, because the
					// subscription above only reports later changes.
					OnInnerObjectStatusChanged(null);
					return;
				}
				// Resolved but to no kit: no inner snapshot is ever created, and the error status
				// stays.
				SetStatus(StatusCode.Error, new SimpleStatusDescription("Symbol does not belong to any kit"));
			}
			else
			{
				this.SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Resolving symbol"));
				mySymbolResolver.SymbolResolvedEvent += new SymbolResolved(OnSymbolResolved);
			}
		}

		/// <summary>
		/// Disconnects and disposes the inner snapshot if one was built, then unsubscribes from the
		/// resolver and drops this proxy's count on it.
		/// </summary>
		public void Dispose()
		{
			if (myInnerObject != null)
			{
				DisconnectEvents();
				myInnerObject.Dispose();
				myInnerObject = null;
			}
			mySymbolResolver.SymbolResolvedEvent -= new SymbolResolved(OnSymbolResolved);
			mySymbolResolver.DecrementRefCount();
		}

		public SymbolName SymbolName => mySymbolName;

		public Aggregation Aggregation => myAggregation;

		/// <summary>
		/// Before resolution the field list comes from the resolver's default kit, so callers can
		/// see fields while still downloading.
		/// </summary>
		public TimeSeriesField[] Fields => myInnerObject != null ? myInnerObject.Fields : 
			((TimeSeriesFacet)MultiSymbolResolver.Instance.DefaultKit).GetFieldsFor(
				mySymbolName, new SimpleTimeSeriesProperties(myAggregation));


		public int Count => myInnerObject != null ? myInnerObject.Count : 0;

		public object ReadField(int index, TimeSeriesField field)
		{
			if (myInnerObject == null)
				return null;
			return myInnerObject.ReadField(index, field);
		}

		public FormatDefinition FormatDefinition => myInnerObject != null ? myInnerObject.FormatDefinition : null;

		public TimeSpan GetOffsetFromUTC(DateTime t)
		{
			if (myInnerObject == null)
				return TimeSpan.FromTicks(0);
			return myInnerObject.GetOffsetFromUTC(t);
		}

		private void OnInnerObjectStatusChanged(StatusSource source)
		{
			SetStatus(myInnerObject.StatusCode, myInnerObject.StatusDescription);
		}

		private void OnSymbolResolved(SymbolName symbolName, Kit kit)
		{
			// Unsubscribes first so this handler runs at most once per proxy. Here status is
			// copied before subscribing, which is the reverse of the constructor's order.
			mySymbolResolver.SymbolResolvedEvent -= new SymbolResolved(OnSymbolResolved);
			if (mySymbolResolver.ResolvedToKit != null)
			{
				if (myCount > -1)
					myInnerObject = ((TimeSeriesSnapshotFacet)mySymbolResolver.ResolvedToKit).GetTail(
						mySymbolName, myAggregation, myCount);
				else
					myInnerObject = ((TimeSeriesSnapshotFacet)mySymbolResolver.ResolvedToKit).GetRange(
						mySymbolName, myAggregation, myFrom, myTo);

				OnInnerObjectStatusChanged(null);
				ConnectEvents();
			}
			else
				SetStatus(StatusCode.Error, new SimpleStatusDescription("Symbol does not belong to any kit"));
		}

		private void ConnectEvents()
		{
			myInnerObject.StatusChangedEvent += new StatusChanged(OnInnerObjectStatusChanged);
		}

		private void DisconnectEvents()
		{
			myInnerObject.StatusChangedEvent -= new StatusChanged(OnInnerObjectStatusChanged);
		}

		SymbolName mySymbolName;
		SymbolResolver mySymbolResolver;

		TimeSeriesSnapshot myInnerObject;

		Aggregation myAggregation;
		int myCount;
		DateTime myFrom;
		DateTime myTo;
	}
}
