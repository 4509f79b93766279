/*
 * Wraps a reference-counted history or live time series for a symbol that may belong to any of
 * several kits. The constructor initialises the shared resolver if needed and gets this symbol's
 * resolver. If the symbol is resolved to a kit, it fetches the inner series at once; otherwise it
 * waits on the resolver's event. Until the inner series exists, members return fallback values:
 * default-kit fields, simulated iterators and a weekday session. Afterwards calls are forwarded,
 * the inner series' timeline and field events are re-raised with this proxy as source, and its
 * status is copied.
 */
using System;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.KitSupport;

namespace DalleZo.MultiKitHandlers
{
	internal class MultiTimeSeriesSymbolContainmentProxy: RefCountedStatusSource, 
		HistoryTimeSeries		
	{
		/// <summary>
		/// Live-series overload: isHistoryRequest false selects GetTimeSeriesFor, so the MinValue
		/// times and -1 bar count are never used.
		/// </summary>
		public MultiTimeSeriesSymbolContainmentProxy(Kit[] kits, SymbolName symbolName, TimeSeriesProperties tsProperties):
			this(kits, symbolName, tsProperties, DateTime.MinValue, DateTime.MinValue, -1, false)
		{
		}

		/// <summary>
		/// Reported as LastTime until the inner series exists. It is captured when the proxy is
		/// constructed and does not advance afterwards.
		/// </summary>
		DateTime myDefaultLastTime = DateTime.Now;
		/// <summary>
		/// The initial true is always overwritten by the constructor argument.
		/// </summary>
		bool myIsHistoryRequest = true;

		public MultiTimeSeriesSymbolContainmentProxy(Kit[] kits, SymbolName symbolName, TimeSeriesProperties tsProperties,
			DateTime startTime, DateTime endTime, int nBars, bool isHistoryRequest=true)
		{
			if (!MultiSymbolResolver.Instance.IsInitialized)
				MultiSymbolResolver.Instance.Init(kits);

			myIsHistoryRequest = isHistoryRequest;

			mySymbolName = symbolName;
			myTimeSeriesProperties = tsProperties;
			myStartTime = startTime;
			myEndTime = endTime;
			myNBars = nBars;

			mySymbolResolver = MultiSymbolResolver.Instance.GetResolverFor(symbolName);
			// If the symbol is already resolved to no kit, the status is set to an error and no
			// inner series is ever created.
			if (mySymbolResolver.Resolved)
			{
				if (mySymbolResolver.ResolvedToKit != null)
				{
					if (myIsHistoryRequest)
					{
						myInnerObject = ((TimeSeriesFacet)mySymbolResolver.ResolvedToKit).GetHistoryTimeSeriesFor(
							mySymbolName, myTimeSeriesProperties,
							myStartTime, myEndTime, myNBars);
					}
					else
					{
						myInnerObject = ((TimeSeriesFacet)mySymbolResolver.ResolvedToKit).GetTimeSeriesFor(
							mySymbolName, myTimeSeriesProperties);
					}

					// Status is copied before subscribing, so the proxy starts with the inner
					// series' current state; later changes arrive through ConnectEvents.
					OnInnerObjectStatusChanged(null);
					ConnectEvents();
					return;
				}
				else
					SetStatus(StatusCode.Error, new SimpleStatusDescription("Symbol does not belong to any kit"));
			}
			else
			{
				SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Resolving symbol"));
				mySymbolResolver.SymbolResolvedEvent += new SymbolResolved(OnSymbolResolved);
			}
		}

		public DateTime RequestedStartTime => myStartTime;

		public DateTime RequestedEndTime => myEndTime;

		public int RequestedNBars => myNBars;

		/// <summary>
		/// The inner series is cast to FieldCollection for its default field. Before resolution,
		/// the default field is asked of the resolver's default kit.
		/// </summary>
		public TimeSeriesField DefaultField => myInnerObject != null ? ((FieldCollection)myInnerObject).DefaultField
			: ((TimeSeriesFacet)MultiSymbolResolver.Instance.DefaultKit).GetDefaultFieldFor(mySymbolName, myTimeSeriesProperties);

		public DateTime LastTime => myInnerObject != null ? myInnerObject.LastTime : myDefaultLastTime;

		public DateTime FirstTime => myInnerObject != null ? myInnerObject.FirstTime : DateTime.MinValue;

		public bool HasFirstTime => myInnerObject != null ? myInnerObject.HasFirstTime : false;

		public TimeSeriesDataInfo GetDataInfo()
		{
			if (myInnerObject == null)
				return new TimeSeriesDataInfo();
			return myInnerObject.GetDataInfo();
		}

		public bool Expired => myInnerObject != null ? myInnerObject.Expired : false;

		public TimeSeriesField[] Fields => myInnerObject != null ? ((FieldCollection)myInnerObject).Fields
			: ((TimeSeriesFacet)MultiSymbolResolver.Instance.DefaultKit).GetFieldsFor(mySymbolName, myTimeSeriesProperties);

		/// <summary>
		/// False until an inner series exists, is a DynamicFieldsTimeSeries and reports IsDynamic.
		/// AddFieldToRequest and IsFieldRequested both depend on this check.
		/// </summary>
		public bool IsDynamic => (myInnerObject != null) && (myInnerObject is DynamicFieldsTimeSeries) &&
			((DynamicFieldsTimeSeries)myInnerObject).IsDynamic;
		
		/// <summary>
		/// Answered from the requested properties, so the result is the same before and after
		/// resolution.
		/// </summary>
		public Aggregation GetAggregation()
		{
			return myTimeSeriesProperties.Aggregation;
		}

		public TimeIterator GetSmallerOrEqualTimeIterator(DateTime d)
		{
			// Before resolution, a simulated iterator built from d and the requested aggregation
			// lets callers walk time without data.
			if (myInnerObject == null)
				return SimulatedTimeIterator.NewDefaultIteratorForAggregation(d, myTimeSeriesProperties.Aggregation);
			return myInnerObject.GetSmallerOrEqualTimeIterator(d);
		}

		public TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
		{
			if (myInnerObject == null)
				return DalleZo.Avalanche.TimeSeriesSuite.Utilities.EmptyTimeSeriesIterator.Instance;
			return myInnerObject.GetSmallerOrEqualIterator(d);
		}

		public CanonicalSession[] GetSessions()
		{
			// Fallback session runs Monday to Friday with the values 9*60 = 540 and 17*60 = 1020,
			// broken down with a zero-hour offset.
			if (myInnerObject == null)
				return CanonicalSession.BreakDown(new TradingSession[] {
					new TradingSession(DayOfWeek.Monday, DayOfWeek.Friday, 9*60, 17*60)},
					TimeSpan.FromHours(0));
			return myInnerObject.GetSessions();
		}

		public object GetIdentity()
		{
			// Before resolution the proxy is its own identity; afterwards the inner series'
			// identity applies, which is why OnSymbolResolved raises TimelineIdentityChanged.
			if (myInnerObject == null)
				return this;
			return myInnerObject.GetIdentity();
		}

		public event BarsInRangeChanged BarsInRangeChanged;
		public event FieldsChanged FieldsChanged;
		public event LastTimeChanged LastTimeChanged;
		public event FirstTimeChanged FirstTimeChanged;
		public event TimelineChanged TimelineChanged;
		public event TimelineIdentityChanged TimelineIdentityChanged;

		private void OnInnerObjectStatusChanged(StatusSource source)
		{
			SetStatus(myInnerObject.StatusCode, myInnerObject.StatusDescription);
		}
		/// <summary>
		/// Re-raises with this proxy as source so subscribers never see the inner series; the
		/// handlers below follow the same pattern.
		/// </summary>
		private void OnInnerObjectBarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField)
		{
			if (BarsInRangeChanged != null)
				BarsInRangeChanged(this, from, to, changedField);
		}
		private void OnInnerObjectFieldsChanged(TimeSeries source)
		{
			if (FieldsChanged != null)
				FieldsChanged(this);
		}
		private void OnInnerObjectLastTimeChanged(Timeline source)
		{
			if (LastTimeChanged != null)
				LastTimeChanged(this);
		}
		private void OnInnerObjectFirstTimeChanged(Timeline source)
		{
			if (FirstTimeChanged != null)
				FirstTimeChanged(this);
		}
		private void OnInnerObjectTimelineChanged(Timeline source, DateTime from, DateTime to)
		{
			if (TimelineChanged != null)
				TimelineChanged(this, from, to);
		}
		private void OnInnerObjectTimelineIdentityChanged(Timeline source)
		{
			if (TimelineIdentityChanged != null)
				TimelineIdentityChanged(this);
		}

		/// <summary>
		/// Gives back a reference on the inner series rather than disposing it, then unsubscribes
		/// from the resolver and drops the count held on it.
		/// </summary>
		protected override void dispose()
		{
			if (myInnerObject != null)
			{
				DisconnectEvents();
				myInnerObject.DecrementRefCount();
			}
			mySymbolResolver.SymbolResolvedEvent -= new SymbolResolved(OnSymbolResolved);
			mySymbolResolver.DecrementRefCount();
		}
		
		private void OnSymbolResolved(SymbolName symbolName, Kit kit)
		{
			mySymbolResolver.SymbolResolvedEvent -= new SymbolResolved(OnSymbolResolved);
			if (mySymbolResolver.ResolvedToKit != null)
			{
				if (myIsHistoryRequest)
					myInnerObject = ((TimeSeriesFacet)mySymbolResolver.ResolvedToKit).GetHistoryTimeSeriesFor(
						mySymbolName, myTimeSeriesProperties,
						myStartTime, myEndTime, myNBars);
				else
					myInnerObject = ((TimeSeriesFacet)mySymbolResolver.ResolvedToKit).GetTimeSeriesFor(mySymbolName, myTimeSeriesProperties);

				// Announces status, fields, the full MinValue to MaxValue timeline and identity as
				// changed, since subscribers so far saw only fallback values. The null source is
				// never read by these handlers.
				OnInnerObjectStatusChanged(null);
				OnInnerObjectFieldsChanged(null);
				OnInnerObjectTimelineChanged(null, DateTime.MinValue, DateTime.MaxValue);
				OnInnerObjectTimelineIdentityChanged(null);
				
				// Subscribed after the announcements, so only later changes of the inner series
				// are forwarded from here on.
				ConnectEvents();
			}
			else
				SetStatus(StatusCode.Error, new SimpleStatusDescription("Symbol does not belong to any kit"));
		}

		/// <summary>
		/// Each subscription here needs a matching removal in DisconnectEvents, or the inner series
		/// keeps a reference to this proxy after dispose.
		/// </summary>
		private void ConnectEvents()
		{
			myInnerObject.StatusChangedEvent += new StatusChanged(OnInnerObjectStatusChanged);
			myInnerObject.BarsInRangeChanged += new BarsInRangeChanged(OnInnerObjectBarsInRangeChanged);
			myInnerObject.FieldsChanged += new FieldsChanged(OnInnerObjectFieldsChanged);
			myInnerObject.LastTimeChanged += new LastTimeChanged(OnInnerObjectLastTimeChanged);
			myInnerObject.FirstTimeChanged += new FirstTimeChanged(OnInnerObjectFirstTimeChanged);
			myInnerObject.TimelineChanged += new TimelineChanged(OnInnerObjectTimelineChanged);
			myInnerObject.TimelineIdentityChanged += new TimelineIdentityChanged(OnInnerObjectTimelineIdentityChanged);			
		}

		private void DisconnectEvents()
		{
			myInnerObject.StatusChangedEvent -= new StatusChanged(OnInnerObjectStatusChanged);
			myInnerObject.BarsInRangeChanged -= new BarsInRangeChanged(OnInnerObjectBarsInRangeChanged);
			myInnerObject.FieldsChanged -= new FieldsChanged(OnInnerObjectFieldsChanged);
			myInnerObject.LastTimeChanged -= new LastTimeChanged(OnInnerObjectLastTimeChanged);
			myInnerObject.FirstTimeChanged -= new FirstTimeChanged(OnInnerObjectFirstTimeChanged);
			myInnerObject.TimelineChanged -= new TimelineChanged(OnInnerObjectTimelineChanged);
			myInnerObject.TimelineIdentityChanged -= new TimelineIdentityChanged(OnInnerObjectTimelineIdentityChanged);			
		}
				
		/// <summary>
		/// Ignored when the series is not dynamic, including before resolution, so a request made
		/// then is not kept.
		/// </summary>
		public void AddFieldToRequest(string fieldName)
		{
			if (IsDynamic)
			{
				((DynamicFieldsTimeSeries)myInnerObject).AddFieldToRequest(fieldName);
			}
		}

		public bool IsFieldRequested(string fieldName)
		{
			return IsDynamic && ((DynamicFieldsTimeSeries)myInnerObject).IsFieldRequested(fieldName);
		}

		SymbolName mySymbolName;
		SymbolResolver mySymbolResolver;

		/// <summary>
		/// Null until the symbol resolves to a kit; members that read it check for null first.
		/// </summary>
		TimeSeries myInnerObject;
		TimeSeriesProperties myTimeSeriesProperties;
		DateTime myStartTime;
		DateTime myEndTime;
		int myNBars;

	}
}
