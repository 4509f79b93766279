/*
 * Wraps series from a base data layer in proxy objects and wraps the facets that hand them out.
 * Each proxy series takes one reference on its base series and keeps its own reference count,
 * starting at 1. It re-raises the base's events with itself as the sender and reports every change
 * to its own count to its parent facet. ProxyTimeSeriesFacet tracks the proxies it creates and
 * disposes one when its count reaches zero, or all of them when the facet is disposed.
 * Deserialized proxies wait until OnDeserialization to take the base reference and subscribe to
 * events, then register with their parent again.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using DalleZo.Utility.CommonCollections;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Forex;

namespace DalleZo.Avalanche.ProxyKitSupport
{
	#region ProxyTimeSeries
	/// <summary>
	/// Proxy for one base TimeSeries. Data members read straight through to the base, while the
	/// reference count and event subscribers belong to the proxy alone.
	/// </summary>
	[Serializable]
	public class ProxyTimeSeries : IDisposable, IDeserializationCallback, ISerializable, TimeSeries
	{
		/// <summary>
		/// Receives every change to this proxy's count, and receives the proxy again after
		/// deserialization, so it can track the proxy and dispose it.
		/// </summary>
		private ProxyTimeSeriesFacet myParent;

		/// <summary>
		/// This proxy's own count, separate from the base series' count. The proxy holds exactly
		/// one reference on the base, however high this count goes.
		/// </summary>
		private int myRefCount;
		#region IDisposeSignal Implementation
		public event Disposed Disposed;
		#endregion
		#region BaseTimeSeries
		/// <summary>
		/// Null after Dispose. Every forwarding member dereferences it, so none of them may be used
		/// on a disposed proxy.
		/// </summary>
		protected TimeSeries myBaseObject;
		#endregion

		#region Construction
		/// <summary>
		/// The base reference is taken before events are hooked, and the count starts at 1 for the
		/// caller that receives the new proxy.
		/// </summary>
		internal ProxyTimeSeries(ProxyTimeSeriesFacet parent, TimeSeries baseTimeSeries)
		{
			myParent = parent;
			myBaseObject = baseTimeSeries;
			myBaseObject.IncrementRefCount();

			myRefCount = 1;

			SubscribeToBaseEvents();
		}
		#endregion

		#region Properties
		public TimeSeries BaseObject
		{
			get
			{
				return myBaseObject;
			}
		}

		public DateTime LastTime
		{
			get { return myBaseObject.LastTime; }
		}

		public DateTime FirstTime
		{
			get { return myBaseObject.FirstTime; }
		}

		public bool HasFirstTime
		{
			get { return myBaseObject.HasFirstTime; }
		}

		public TimeSeriesDataInfo GetDataInfo()
		{
			return myBaseObject.GetDataInfo();
		}
		#endregion

		#region Serialization

		/// <summary>
		/// Runs while the object graph is still being rebuilt, so it only stores references. The
		/// base reference and event hooks wait for OnDeserialization, when the base is fully
		/// restored. The parent is taken from the ProxyKit carried in the streaming context.
		/// </summary>
		public ProxyTimeSeries(SerializationInfo info, StreamingContext context)
		{
			ProxyKit pk = KitSerializationContextHelpers.GetProxyKitFromStreamingContext(context);

			myParent = pk.TimeSeriesFacet;

			// The value is read as object and cast with 'as', so a stored value of another type
			// gives null. OnDeserialization needs this to be non-null.
			myBaseObject = info.GetValue("BaseObject", typeof ( object )) as TimeSeries;

			// Counts are not serialized, so a restored proxy always starts again at one reference.
			myRefCount = 1;
		}

		#region IDeserializationCallback Members

		/// <summary>
		/// Finishes what the constructor left undone: it takes one reference on the base and hooks
		/// its events, then hands the proxy to the facet's tracking collection.
		/// </summary>
		public void OnDeserialization(object sender)
		{
			myBaseObject.IncrementRefCount();
			SubscribeToBaseEvents();

			myParent.JustDeserialized(this);
		}

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Only the base series is written. The parent, the counts and the event subscribers are
		/// rebuilt on load.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("BaseObject", myBaseObject);
		}
		#endregion
		#endregion
		#region IDisposable Implementation
		/// <summary>
		/// Safe to call more than once. The null check makes sure events are unhooked and the base
		/// reference is released only on the first call, and every call raises Disposed.
		/// </summary>
		public void Dispose()
		{
			if (myBaseObject != null)
			{
				UnsubscribeFromBaseEvents();
				// Releases the single base reference that was taken in the constructor or in
				// OnDeserialization.
				myBaseObject.DecrementRefCount();
				myBaseObject = null;
			}
			if (Disposed != null)
				Disposed(this);
		}
		#endregion

		#region TimeSeries Members

		public bool Expired
		{
			get { return myBaseObject.Expired; }
		}

		public TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
		{
			return myBaseObject.GetSmallerOrEqualIterator(d);
		}

		/// <summary>
		/// These events are raised only by the private handlers below, which pass the proxy rather
		/// than the base as the source.
		/// </summary>
		public event BarsInRangeChanged BarsInRangeChanged;
		public event FieldsChanged FieldsChanged;
		public TimeIterator GetSmallerOrEqualTimeIterator(DateTime d)
		{
			return myBaseObject.GetSmallerOrEqualTimeIterator(d);
		}

		public Aggregation GetAggregation()
		{
			return myBaseObject.GetAggregation();
		}

		public CanonicalSession[] GetSessions()
		{
			return myBaseObject.GetSessions();
		}

		public event TimelineIdentityChanged TimelineIdentityChanged;

		public event TimelineChanged TimelineChanged;

		public event LastTimeChanged LastTimeChanged;

		public event FirstTimeChanged FirstTimeChanged;

		public object GetIdentity()
		{
			return myBaseObject.GetIdentity();
		}
		#endregion
		#region RefCounted Members

		/// <summary>
		/// Each change is reported with both the old and new count. The facet acts only when the
		/// new count is zero.
		/// </summary>
		public void IncrementRefCount()
		{
			int nPrevRefCount = myRefCount;
			myRefCount++;
			myParent.RefCountChanged(this, nPrevRefCount, myRefCount);
		}

		/// <summary>
		/// Example: a proxy fresh from GetTimeSeriesFor has count 1. One call here makes it 0, and
		/// the facet then removes and disposes the proxy. A further decrement would give -1, which
		/// the facet ignores.
		/// </summary>
		public void DecrementRefCount()
		{
			int nPrevRefCount = myRefCount;
			myRefCount--;
			myParent.RefCountChanged(this, nPrevRefCount, myRefCount);
		}

		public int RefCount
		{
			get { return myRefCount; }
		}

		#endregion

		#region Status
		public StatusCode StatusCode
		{
			get { return myBaseObject.StatusCode; }
		}

		public StatusDescription StatusDescription
		{
			get { return myBaseObject.StatusDescription; }
		}

		#region IStatusSource Members

		public event StatusChanged StatusChangedEvent;

		#endregion
		#endregion

		#region FieldCollection Members

		public TimeSeriesField[] Fields
		{
			get { return myBaseObject.Fields; }
		}

		public TimeSeriesField DefaultField
		{
			get { return myBaseObject.DefaultField; }
		}

		#endregion

		#region Internal
		/// <summary>
		/// Must be matched by UnsubscribeFromBaseEvents. Otherwise the base keeps calling into a
		/// disposed proxy and keeps it reachable.
		/// </summary>
		private void SubscribeToBaseEvents()
		{
			myBaseObject.BarsInRangeChanged += new BarsInRangeChanged(BaseObject_BarsInRangeChanged);
			myBaseObject.FieldsChanged += new FieldsChanged(BaseObject_FieldsChanged);
			myBaseObject.LastTimeChanged += new LastTimeChanged(BaseObject_LastTimeChanged);
			myBaseObject.FirstTimeChanged += new FirstTimeChanged(BaseObject_FirstTimeChanged);
			myBaseObject.StatusChangedEvent += new StatusChanged(BaseObject_StatusChangedEvent);
			myBaseObject.TimelineChanged += new TimelineChanged(BaseObject_TimelineChanged);
			myBaseObject.TimelineIdentityChanged += new TimelineIdentityChanged(BaseObject_TimelineIdentityChanged);
		}

		/// <summary>
		/// Removing a newly built delegate works because delegates over the same method and target
		/// compare equal, so the one added in SubscribeToBaseEvents is the one removed.
		/// </summary>
		private void UnsubscribeFromBaseEvents()
		{
			myBaseObject.BarsInRangeChanged -= new BarsInRangeChanged(BaseObject_BarsInRangeChanged);
			myBaseObject.FieldsChanged -= new FieldsChanged(BaseObject_FieldsChanged);
			myBaseObject.LastTimeChanged -= new LastTimeChanged(BaseObject_LastTimeChanged);
			myBaseObject.FirstTimeChanged -= new FirstTimeChanged(BaseObject_FirstTimeChanged);
			myBaseObject.StatusChangedEvent -= new StatusChanged(BaseObject_StatusChangedEvent);
			myBaseObject.TimelineChanged -= new TimelineChanged(BaseObject_TimelineChanged);
			myBaseObject.TimelineIdentityChanged -= new TimelineIdentityChanged(BaseObject_TimelineIdentityChanged);
		}

		/// <summary>
		/// Each handler drops the base's source argument and passes this proxy instead, while other
		/// arguments pass through unchanged. Subscribers therefore only ever see the proxy.
		/// </summary>
		private void BaseObject_BarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField)
		{
			if (BarsInRangeChanged != null)
				BarsInRangeChanged(this, from, to, changedField);
		}

		private void BaseObject_FieldsChanged(TimeSeries source)
		{
			if (FieldsChanged != null)
				FieldsChanged(this);
		}

		private void BaseObject_LastTimeChanged(Timeline source)
		{
			if (LastTimeChanged != null)
				LastTimeChanged(this);
		}

		private void BaseObject_FirstTimeChanged(Timeline source)
		{
			if (FirstTimeChanged != null)
				FirstTimeChanged(this);
		}

		private void BaseObject_StatusChangedEvent(StatusSource source)
		{
			if (StatusChangedEvent != null)
				StatusChangedEvent(this);
		}

		private void BaseObject_TimelineChanged(Timeline source, DateTime from, DateTime to)
		{
			if (TimelineChanged != null)
				TimelineChanged(this, from, to);
		}

		private void BaseObject_TimelineIdentityChanged(Timeline source)
		{
			if (TimelineIdentityChanged != null)
				TimelineIdentityChanged(this);
		}
		#endregion
	}
	#endregion
	#region ProxyTimeAndSalesSeries
	/// <summary>
	/// Proxy for a base TimeAndSalesSeries. It follows the same pattern of counting, serialization
	/// and event forwarding as ProxyTimeSeries, with ProxyTimeAndSalesFacet as the parent.
	/// </summary>
	[Serializable]
	public class ProxyTimeAndSalesSeries : IDisposable, IDeserializationCallback, ISerializable, TimeAndSalesSeries
	{
		/// <summary>
		/// Receives every change to this proxy's count and receives the proxy again after
		/// deserialization.
		/// </summary>
		private ProxyTimeAndSalesFacet myParent;

		private int myRefCount;
		#region IDisposeSignal Implementation
		public event Disposed Disposed;
		#endregion
		#region BaseTimeAndSalesSeries
		protected TimeAndSalesSeries myBaseObject;
		#endregion

		#region Construction
		internal ProxyTimeAndSalesSeries(ProxyTimeAndSalesFacet parent, TimeAndSalesSeries baseTimeAndSalesSeries)
		{
			myParent = parent;
			myBaseObject = baseTimeAndSalesSeries;
			myBaseObject.IncrementRefCount();

			myRefCount = 1;

			SubscribeToBaseEvents();
		}
		#endregion

		#region Properties
		public TimeAndSalesSeries BaseObject
		{
			get
			{
				return myBaseObject;
			}
		}
		#endregion

		#region TimeAndSalesSeries Members

		public int Count
		{
			get { return myBaseObject.Count; }
		}

		public int UnfilteredCount
		{
			get { return myBaseObject.UnfilteredCount; }
		}

		public TimeAndSalesInfo this[int index]
		{
			get { return myBaseObject[index]; }
		}

		public int FindIndexOf(DateTime t)
		{
			return myBaseObject.FindIndexOf(t);
		}

		public TimeAndSalesInfo FirstDownloadedTimeSalesData
		{
			get { return myBaseObject.FirstDownloadedTimeSalesData; }
		}

		public int RealTimeCount
		{
			get { return myBaseObject.RealTimeCount; }
		}

		public TimeAndSalesInfo GetRealTimeData(int index)
		{
			return myBaseObject.GetRealTimeData(index);
		}

		public int HistoricalCount
		{
			get { return myBaseObject.HistoricalCount; }
		}

		public TimeAndSalesInfo GetHistoricalData(int index)
		{
			return myBaseObject.GetHistoricalData(index);
		}

		public bool HistoricalDataComplete
		{
			get { return myBaseObject.HistoricalDataComplete; }
		}

		/// <summary>
		/// Write-only and forwarded, so the value is set on the base series itself rather than kept
		/// on the proxy.
		/// </summary>
		public int TimeDisplayType
		{
			set { myBaseObject.TimeDisplayType = value; }
		}

		#region events
		public event Action<TimeAndSalesSeries, int, int> TimeAndSalesContentChanged;
		public event Action<TimeAndSalesSeries> TimeAndSalesContentInvalidated;
		#endregion
		#endregion

		#region		VectorTimeAndSales interface

		/// <summary>
		/// Data requests go straight to the base. Results show up through the forwarded content
		/// events, not through a return value.
		/// </summary>
		public void RequestMoreData(int ticCount, bool cleanUpExistingData)
		{
			myBaseObject.RequestMoreData(ticCount, cleanUpExistingData);
		}

		public void RequestMoreData()
		{
			myBaseObject.RequestMoreData();
		}

		/// <summary>
		/// Write-only and forwarded to the base, like TimeDisplayType.
		/// </summary>
		public int TotalTicsLimit
		{
			set { myBaseObject.TotalTicsLimit = value; }

		}

		public bool TotalTicsLimitReached
		{
			get { return myBaseObject.TotalTicsLimitReached; }

		}

		public double MinBlockTrade
		{
			get { return myBaseObject.MinBlockTrade; }
		}

		public void Refresh()
		{
			myBaseObject.Refresh();
		}

		public bool UseCache()
		{
			return myBaseObject.UseCache();
		}

		#endregion
		#region Serialization

		/// <summary>
		/// Only stores references. The base reference and event hooks are completed in
		/// OnDeserialization once the graph is restored.
		/// </summary>
		public ProxyTimeAndSalesSeries(SerializationInfo info, StreamingContext context)
		{
			ProxyKit pk = KitSerializationContextHelpers.GetProxyKitFromStreamingContext(context);

			myParent = pk.TimeAndSalesFacet;

			// Null if the stored value is not a TimeAndSalesSeries. OnDeserialization needs this
			// to be non-null.
			myBaseObject = info.GetValue("BaseObject", typeof ( object )) as TimeAndSalesSeries;

			myRefCount = 1;
		}

		#region IDeserializationCallback Members

		/// <summary>
		/// Takes the base reference, hooks the events, then registers with the time-and-sales
		/// facet.
		/// </summary>
		public void OnDeserialization(object sender)
		{
			myBaseObject.IncrementRefCount();
			SubscribeToBaseEvents();

			myParent.JustDeserialized(this);
		}

		#endregion

		#region ISerializable Members

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("BaseObject", myBaseObject);
		}
		#endregion
		#endregion
		#region IDisposable Implementation
		/// <summary>
		/// After the first call the base is null, so repeated calls only raise Disposed again.
		/// </summary>
		public void Dispose()
		{
			if (myBaseObject != null)
			{
				UnsubscribeFromBaseEvents();
				myBaseObject.DecrementRefCount();
				myBaseObject = null;
			}
			if (Disposed != null)
				Disposed(this);
		}
		#endregion

		#region RefCounted Members

		/// <summary>
		/// Counting matches ProxyTimeSeries. Every change goes to the parent with both the old and
		/// new value.
		/// </summary>
		public void IncrementRefCount()
		{
			int nPrevRefCount = myRefCount;
			myRefCount++;
			myParent.RefCountChanged(this, nPrevRefCount, myRefCount);
		}

		public void DecrementRefCount()
		{
			int nPrevRefCount = myRefCount;
			myRefCount--;
			myParent.RefCountChanged(this, nPrevRefCount, myRefCount);
		}

		public int RefCount
		{
			get { return myRefCount; }
		}

		#endregion

		#region Status
		public StatusCode StatusCode
		{
			get { return myBaseObject.StatusCode; }
		}

		public StatusDescription StatusDescription
		{
			get { return myBaseObject.StatusDescription; }
		}

		#region IStatusSource Members

		public event StatusChanged StatusChangedEvent;

		#endregion
		#endregion
		#region Internal
		private void SubscribeToBaseEvents()
		{
			myBaseObject.TimeAndSalesContentChanged += new Action<TimeAndSalesSeries, int, int>(BaseObject_TimeAndSalesContentChanged);
			myBaseObject.TimeAndSalesContentInvalidated += new Action<TimeAndSalesSeries>(BaseObject_TimeAndSalesContentInvalidated);
			myBaseObject.StatusChangedEvent += new StatusChanged(BaseObject_StatusChangedEvent);
		}

		private void UnsubscribeFromBaseEvents()
		{
			myBaseObject.TimeAndSalesContentChanged -= new Action<TimeAndSalesSeries, int, int>(BaseObject_TimeAndSalesContentChanged);
			myBaseObject.TimeAndSalesContentInvalidated -= new Action<TimeAndSalesSeries>(BaseObject_TimeAndSalesContentInvalidated);
			myBaseObject.StatusChangedEvent -= new StatusChanged(BaseObject_StatusChangedEvent);
		}

		private void BaseObject_TimeAndSalesContentInvalidated(TimeAndSalesSeries source)
		{
			if (TimeAndSalesContentInvalidated != null)
				TimeAndSalesContentInvalidated(this);
		}

		/// <summary>
		/// Update count and position are passed on unchanged. Only the source is replaced with the
		/// proxy.
		/// </summary>
		private void BaseObject_TimeAndSalesContentChanged(TimeAndSalesSeries source, int numberOfDynamicUpdates, int newPosition)
		{
			if (TimeAndSalesContentChanged != null)
				TimeAndSalesContentChanged(this, numberOfDynamicUpdates, newPosition);
		}

		private void BaseObject_StatusChangedEvent(StatusSource source)
		{
			if (StatusChangedEvent != null)
				StatusChangedEvent(this);
		}
		#endregion
	}
	#endregion

	#region ProxyWaterfallSeries
	/// <summary>
	/// Proxy for a base WaterfallSeries. Compared with the other proxies, it also forwards
	/// WaterfallDisposed and carries a Key of its own.
	/// </summary>
	[Serializable]
	public class ProxyWaterfallSeries : IDisposable, IDeserializationCallback, ISerializable, WaterfallSeries
	{
		private ProxyTimeAndSalesFacet myParent;

		private int myRefCount;
		#region IDisposeSignal Implementation
		public event Disposed Disposed;
		#endregion
		#region BaseWaterfallSeries
		protected WaterfallSeries myBaseObject;
		#endregion

		#region Construction
		internal ProxyWaterfallSeries(ProxyTimeAndSalesFacet parent, WaterfallSeries baseWaterfallSeries)
		{
			myParent = parent;
			myBaseObject = baseWaterfallSeries;
			myBaseObject.IncrementRefCount();

			myRefCount = 1;

			SubscribeToBaseEvents();
		}
		#endregion

		#region Properties
		/// <summary>
		/// Stored on the proxy only. It is not forwarded to the base and not written by
		/// GetObjectData, so it is lost when the proxy is serialized.
		/// </summary>
		public string Key { get; set; }
		public WaterfallSeries BaseObject
		{
			get
			{
				return myBaseObject;
			}
		}
		#endregion

		#region TimeAndSalesSeries Members

		public int Count
		{
			get { return myBaseObject.Count; }
		}

		public WaterfallInfo this[int index]
		{
			get { return myBaseObject[index]; }
		}

		#region events
		/// <summary>
		/// Has no source parameter, so subscribers get no sender from this event.
		/// </summary>
		public event Action WaterfallContentsChanged;
		#endregion
		#endregion

		#region Serialization

		/// <summary>
		/// Parent and base are restored here, while the base reference and event hooks wait for
		/// OnDeserialization.
		/// </summary>
		public ProxyWaterfallSeries(SerializationInfo info, StreamingContext context)
		{
			ProxyKit pk = KitSerializationContextHelpers.GetProxyKitFromStreamingContext(context);

			myParent = pk.TimeAndSalesFacet;

			myBaseObject = info.GetValue("BaseObject", typeof ( object )) as WaterfallSeries;

			myRefCount = 1;
		}

		#region IDeserializationCallback Members

		public void OnDeserialization(object sender)
		{
			myBaseObject.IncrementRefCount();
			SubscribeToBaseEvents();

			myParent.JustDeserialized(this);
		}

		#endregion

		#region ISerializable Members

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("BaseObject", myBaseObject);
		}
		#endregion
		#endregion
		#region IDisposable Implementation
		/// <summary>
		/// WaterfallDisposed is raised only on the first call, inside the null check. Disposed is
		/// raised on every call.
		/// </summary>
		public void Dispose()
		{
			if (myBaseObject != null)
			{
				UnsubscribeFromBaseEvents();
				myBaseObject.DecrementRefCount();
				myBaseObject = null;
				// The base no longer reaches this proxy, so the proxy reports its own disposal.
				WaterfallDisposed?.Invoke(this);
			}
			if (Disposed != null)
				Disposed(this);
		}
		#endregion

		#region RefCounted Members

		public void IncrementRefCount()
		{
			int nPrevRefCount = myRefCount;
			myRefCount++;
			myParent.RefCountChanged(this, nPrevRefCount, myRefCount);
		}

		public void DecrementRefCount()
		{
			int nPrevRefCount = myRefCount;
			myRefCount--;
			myParent.RefCountChanged(this, nPrevRefCount, myRefCount);
		}

		public int RefCount
		{
			get { return myRefCount; }
		}

		#endregion

		#region Status
		public StatusCode StatusCode
		{
			get { return myBaseObject.StatusCode; }
		}

		public StatusDescription StatusDescription
		{
			get { return myBaseObject.StatusDescription; }
		}

		#region IStatusSource Members

		public event StatusChanged StatusChangedEvent;

		#endregion
		#endregion
		#region Internal
		/// <summary>
		/// Raised in two cases: when the base reports its own disposal, and when this proxy is
		/// disposed first. In both cases the argument is the proxy.
		/// </summary>
		public event Action<WaterfallSeries> WaterfallDisposed;

		private void SubscribeToBaseEvents()
		{
			myBaseObject.WaterfallContentsChanged += new Action(BaseObject_WaterfallContentsChanged);
			myBaseObject.StatusChangedEvent += new StatusChanged(BaseObject_StatusChangedEvent);
			// WaterfallDisposed is subscribed here and removed in UnsubscribeFromBaseEvents.
			myBaseObject.WaterfallDisposed += BaseObject_WaterfallDisposed;
		}

		/// <summary>
		/// Passes the proxy rather than the base object to subscribers.
		/// </summary>
		private void BaseObject_WaterfallDisposed(WaterfallSeries obj)
		{
			WaterfallDisposed?.Invoke(this);
		}

		private void UnsubscribeFromBaseEvents()
		{
			myBaseObject.WaterfallContentsChanged -= new Action(BaseObject_WaterfallContentsChanged);
			myBaseObject.StatusChangedEvent -= new StatusChanged(BaseObject_StatusChangedEvent);
			myBaseObject.WaterfallDisposed -= BaseObject_WaterfallDisposed;
		}

		/// <summary>
		/// Forwards a notification that has no arguments, so it is re-raised as it stands.
		/// </summary>
		private void BaseObject_WaterfallContentsChanged()
		{
			if (WaterfallContentsChanged != null)
				WaterfallContentsChanged();
		}

		private void BaseObject_StatusChangedEvent(StatusSource source)
		{
			if (StatusChangedEvent != null)
				StatusChangedEvent(this);
		}
		#endregion
	}
	#endregion


	#region ProxyTimeSeriesFacet
	/// <summary>
	/// Hands out proxies instead of the base facet's series and keeps every proxy it creates or
	/// restores in a collection. Settings and lookups that return no series go straight to the base
	/// facet.
	/// </summary>
	public class ProxyTimeSeriesFacet : IDisposable, TimeSeriesFacet
	{
		#region Private
		private TimeSeriesFacet myBaseTimeSeriesFacet;
		/// <summary>
		/// Holds the proxies made by the Get methods plus those restored by deserialization.
		/// Entries leave when their count reaches zero or when the facet is disposed.
		/// </summary>
		private ObjectCollection myTimeSeries = new ObjectCollection();
		#endregion
		#region Construction
		public ProxyTimeSeriesFacet(TimeSeriesFacet baseTimeSeriesFacet)
		{
			myBaseTimeSeriesFacet = baseTimeSeriesFacet;
		}

		/// <summary>
		/// The clone shares the base facet but starts with an empty collection. Proxies made by
		/// this facet are not tracked or disposed by the clone.
		/// </summary>
		public ProxyTimeSeriesFacet Clone()
		{
			return new ProxyTimeSeriesFacet(myBaseTimeSeriesFacet);
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Disposes every tracked entry whatever its count. Each entry is cast to ProxyTimeSeries
		/// before Dispose is called.
		/// </summary>
		public void Dispose()
		{
			foreach (object obj in myTimeSeries)
			{
				ProxyTimeSeries pts = obj as ProxyTimeSeries;
				pts.Dispose();
			}

			// The collection is cleared only after the loop. ProxyTimeSeries.Dispose does not call
			// back into the facet, so the collection does not change during the loop.
			myTimeSeries.Clear();
		}
		#endregion
		#region TimeSeriesFacet Members

		/// <summary>
		/// The proxy constructor adds one reference to the base series, and the decrement below
		/// takes one away. The base's count ends where the base facet's call left it, and the
		/// proxy's Dispose later releases that reference.
		/// </summary>
		public TimeSeries GetTimeSeriesFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties)
		{
			TimeSeries baseTimeSeries = myBaseTimeSeriesFacet.GetTimeSeriesFor(symbol, timeSeriesProperties);
			ProxyTimeSeries pts = new ProxyTimeSeries(this, baseTimeSeries);
			myTimeSeries.Add(pts);
			baseTimeSeries.DecrementRefCount();
			return pts;
		}

		/// <summary>
		/// This overload gets its series from the base facet's GetTimeSeriesFor, then wraps and
		/// balances the references the same way.
		/// </summary>
		public TimeSeries GetHistoryTimeSeriesFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties)
		{
			TimeSeries baseTimeSeries = myBaseTimeSeriesFacet.GetTimeSeriesFor(symbol, timeSeriesProperties);
			ProxyTimeSeries pts = new ProxyTimeSeries(this, baseTimeSeries);
			myTimeSeries.Add(pts);
			baseTimeSeries.DecrementRefCount();
			return pts;
		}

		/// <summary>
		/// Passes the time range and bar count to the base facet and wraps the result in
		/// ProxyHistoryTimeSeries. It is tracked in the same collection and its base reference is
		/// balanced in the same way.
		/// </summary>
		public HistoryTimeSeries GetHistoryTimeSeriesFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties, DateTime startTime, DateTime endTime, int nBars)
		{
			HistoryTimeSeries baseTimeSeries = myBaseTimeSeriesFacet.GetHistoryTimeSeriesFor(symbol, timeSeriesProperties, startTime, endTime, nBars);
			ProxyHistoryTimeSeries pts = new ProxyHistoryTimeSeries(this, baseTimeSeries);
			myTimeSeries.Add(pts);
			baseTimeSeries.DecrementRefCount();
			return pts;
		}

		/// <summary>
		/// This member and those below pass straight through. The setters change the base facet, so
		/// a clone that shares it sees the same values.
		/// </summary>
		public ServerDataRange GetDataRangeFor(SymbolName symbol, Aggregation ag)
		{
			return myBaseTimeSeriesFacet.GetDataRangeFor(symbol, ag);
		}

		public string GetMultiTimeRefList()
		{
			return myBaseTimeSeriesFacet.GetMultiTimeRefList();
		}

		public string GetAdditionalFieldsForSymbol(string symbol, string exchange)
		{
			return myBaseTimeSeriesFacet.GetAdditionalFieldsForSymbol(symbol, exchange);
		}

		public string GetTickFieldsForSymbol(string symbol, string exchange)
		{
			return myBaseTimeSeriesFacet.GetTickFieldsForSymbol(symbol, exchange);
		}

		public TimeSeriesField[] GetFieldsFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties)
		{
			return myBaseTimeSeriesFacet.GetFieldsFor(symbol, timeSeriesProperties);
		}

		public TimeSeriesField GetDefaultFieldFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties)
		{
			return myBaseTimeSeriesFacet.GetDefaultFieldFor(symbol, timeSeriesProperties);
		}

		public bool GaplessIntraday
		{
			get
			{
				return myBaseTimeSeriesFacet.GaplessIntraday;
			}
			set
			{
				myBaseTimeSeriesFacet.GaplessIntraday = value;
			}
		}

		public bool UseCloseOnlyForDailyBars
		{
			get { return myBaseTimeSeriesFacet.UseCloseOnlyForDailyBars; }
			set { myBaseTimeSeriesFacet.UseCloseOnlyForDailyBars = value; }
		}

		public bool FixSettleRange
		{
			get { return myBaseTimeSeriesFacet.FixSettleRange; }
			set { myBaseTimeSeriesFacet.FixSettleRange = value; }
		}

		public SessionTimes GetSessionTimes(SymbolName symbol, int nSession)
		{
			return myBaseTimeSeriesFacet.GetSessionTimes(symbol, nSession);
		}

		public bool ThrottleTimeSeriesUpdates
		{
			get { return myBaseTimeSeriesFacet.ThrottleTimeSeriesUpdates; }
			set { myBaseTimeSeriesFacet.ThrottleTimeSeriesUpdates = value; }
		}

		public int TimeSeriesUpdatesPerSecond
		{
			get { return myBaseTimeSeriesFacet.TimeSeriesUpdatesPerSecond; }
			set { myBaseTimeSeriesFacet.TimeSeriesUpdatesPerSecond = value; }
		}

		#endregion
		#region Internal

		/// <summary>
		/// Only a drop to zero matters. The proxy is taken out of tracking before it is disposed.
		/// </summary>
		internal void RefCountChanged(ProxyTimeSeries source, int prevRefCount, int nextRefCount)
		{
			if (nextRefCount == 0)
			{
				// Checking that the proxy is still tracked means one that has already left the
				// collection is not disposed again, for example if its count reaches zero a second
				// time.
				if (myTimeSeries.Contains(source))
				{
					myTimeSeries.Remove(source);
					source.Dispose();
				}
			}
		}

		/// <summary>
		/// Restored proxies rejoin tracking here, so they are disposed with the facet and when
		/// their count reaches zero.
		/// </summary>
		internal void JustDeserialized(ProxyTimeSeries source)
		{
			myTimeSeries.Add(source);
		}
		#endregion

	}
	#endregion
	#region ProxyForexAndUnitConversionFacet
	/// <summary>
	/// Pure pass-through to the base forex and unit conversion facet. It hands out no series and
	/// tracks nothing, so Dispose has nothing to release.
	/// </summary>
	public class ProxyForexAndUnitConversionFacet : IDisposable, ForexAndUnitConversionFacet
	{
		#region Private
		private ForexAndUnitConversionFacet myBaseForexConversionFacet;
		#endregion
		#region Construction
		public ProxyForexAndUnitConversionFacet(ForexAndUnitConversionFacet baseForexConversionFacet)
		{
			myBaseForexConversionFacet = baseForexConversionFacet;
		}
		#endregion

		#region Public methods
		public void Dispose()
		{
		}
		#endregion
		#region ForexAndUnitConversionFacet Members

		public DalleZo.Avalanche.Forex.IForexManager GetForexConversion()
		{
			return myBaseForexConversionFacet.GetForexConversion();
		}

		public DalleZo.Avalanche.Forex.IUnitManager GetUnitConversion()
		{
			return myBaseForexConversionFacet.GetUnitConversion();
		}
		#endregion
	}
	#endregion
	#region ProxySymbolsListFacet
	/// <summary>
	/// Pure pass-through to the base symbol-list facet. Lists are returned as they come and not
	/// wrapped, so Dispose has nothing to release.
	/// </summary>
	public class ProxySymbolsListFacet : IDisposable, ISymbolsListFacet
	{
		#region Private
		private ISymbolsListFacet myBaseSymbolsListFacet;
		#endregion
		#region Construction
		public ProxySymbolsListFacet(ISymbolsListFacet baseSymbolsListFacet)
		{
			myBaseSymbolsListFacet = baseSymbolsListFacet;
		}
		#endregion

		#region Public methods
		public void Dispose()
		{
		}
		#endregion

		#region Implementation of ISymbolsListFacet

		public ISymbolsList GetSymbolsListFor(string root, ESymbolsListType listType)
		{
			return myBaseSymbolsListFacet.GetSymbolsListFor(root, listType);
		}
		#endregion
	}
	#endregion
}
