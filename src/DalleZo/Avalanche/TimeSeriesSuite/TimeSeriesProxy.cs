/*
 * Reference-counted TimeSeries that forwards its queries to an inner series and re-raises that
 * series' events with itself as sender. SetInnerTimeSeries is where the inner series changes: it
 * releases the previous one, binds the ListensTo handlers through EventBinder, takes a reference
 * and announces a full change. dispose undoes the binding and the reference through
 * CleanUpInnerSeries. After deserialization, the IDeserializationCallback hook takes the reference
 * and binds again. The properties-aware subclasses swap the inner series at run time through the
 * same method.
 */
using System;
using System.Runtime.Serialization;
using DalleZo.Utility;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
	[Serializable]
	public class TimeSeriesProxy : RefCountedImpl, TimeSeries, IDeserializationCallback
	{
		/// <summary>
		/// will use reference counting on inner...
		/// </summary>
		public TimeSeriesProxy()
		{
		}

        #region Timeline members

        public DateTime LastTime
        {
            get { return  myInner.LastTime; }
        }

        public DateTime FirstTime
        {
            get { return myInner.FirstTime; }
        }

        public bool HasFirstTime
        {
            get { return myInner.HasFirstTime; }
        }

        #endregion

        public TimeSeriesDataInfo GetDataInfo()
        {
            return myInner.GetDataInfo();
        }
		

		/// <summary>
		/// Passes forcedRefCount to RefCountedImpl and, like the parameterless constructor, leaves
		/// myInner null, so the forwarding members need SetInnerTimeSeries first.
		/// </summary>
		protected TimeSeriesProxy(int forcedRefCount) : base(forcedRefCount)
		{
		}

		/// <summary>
		/// will use reference counting
		/// </summary>
		/// <param name="inner"></param>
		public TimeSeriesProxy(TimeSeries inner)
		{
			this.SetInnerTimeSeries( inner );
		}

		#region Serialization

		/// <summary>
		/// The ListensTo attributes below refer to this field by the string myInner, so renaming it
		/// means updating them.
		/// </summary>
		private TimeSeries myInner;

		/// <summary>
		/// Virtual so subclasses can add their own bindings; the base binds with
		/// typeof(TimeSeriesProxy), as SetInnerTimeSeries does.
		/// </summary>
		protected virtual void SubscribeToEventsOnDeserialization()
		{
			EventBinder.Bind( this , typeof( TimeSeriesProxy ) );
		}

		protected virtual void OnDeserialization()
		{
			// Mirrors SetInnerTimeSeries, taking the reference before binding, so a deserialized
			// proxy owns a reference just as a constructed one does.
			myInner.IncrementRefCount();

			SubscribeToEventsOnDeserialization();
		}

		void IDeserializationCallback.OnDeserialization( object sender )
		{
			this.OnDeserialization();
		}

		#endregion

		public TimeSeries PeekInnerSeries ()
		{
			return myInner;
		}

		public void SetInnerTimeSeries(TimeSeries inner)
		{
			// Setting the current series again is a no-op; neither the reference count nor the
			// change events move.
			if ( inner == myInner )
			{
				return;
			}

			// The old series is unbound and released before the field is overwritten, so its
			// events stop reaching this proxy.
			CleanUpInnerSeries();

			myInner = inner;

			// Bound after the assignment so the handlers attach to the new series.
			EventBinder.Bind( this , typeof( TimeSeriesProxy ) );

			myInner.IncrementRefCount();

			//that's our way of propagating...

			OnInnerStatusChanged( this );
			OnTimelineIdentityChanged( this );
			OnFieldsChanged( this );
			// The MinValue..MaxValue range tells TimelineChanged listeners that the whole timeline
			// may differ.
			OnTimelineChanged( this , DateTime.MinValue , DateTime.MaxValue );
		}

		// If the inner series' data could not be loaded when initializing, Expired will return true
		public bool Expired { get { return myInner.Expired; } }
		
		/// <summary>
		/// Performs IncrementRefCount( )
		/// Don't forget to DecrementRefCount() ...
		/// </summary>
		public TimeSeries GetInnerTimeSeries()
		{
			// With no inner series this returns null without counting anything.
			if ( null != myInner )
			{
				myInner.IncrementRefCount();
			}
			
			return myInner;
		}

        #region FieldCollection members

        public virtual TimeSeriesField[] Fields
        {
            get { return myInner.Fields ; }
        }

        public virtual TimeSeriesField DefaultField
        {
            get { return myInner.DefaultField; }
        }

        #endregion

        #region TimeSeries members

        public virtual TimeSeriesIterator GetSmallerOrEqualIterator (DateTime d)
        {
            return myInner.GetSmallerOrEqualIterator( d ); 
        }
        #endregion

        #region Timeline events

        public event TimelineIdentityChanged TimelineIdentityChanged;
        public event TimelineChanged TimelineChanged;
        public event LastTimeChanged LastTimeChanged;
        public event FirstTimeChanged FirstTimeChanged;

        #endregion

        #region TimeSeries Events

        public event BarsInRangeChanged BarsInRangeChanged;
        public event FieldsChanged FieldsChanged;

        #endregion

        #region StatusSource events

        public event StatusChanged StatusChangedEvent;

        #endregion

        #region Timeline Members

        public TimeIterator GetSmallerOrEqualTimeIterator ( DateTime d )
        {
            return myInner.GetSmallerOrEqualTimeIterator( d ); 
        }

        /// <summary>
        /// Returns the Aggregation of the inner series.
        /// </summary>
        public Aggregation GetAggregation()
        {
            return myInner.GetAggregation();
        }

		/// <summary>
		/// Returns the trading sessions of the inner series.
		/// </summary>
		public CanonicalSession[] GetSessions()
		{
            return myInner.GetSessions();
        }

        public object GetIdentity()
        {
            return myInner.GetIdentity();
        }

        #endregion

        #region StatusSource members

        public virtual StatusCode StatusCode
        {
            get { return myInner.StatusCode; }
        }

        public virtual StatusDescription StatusDescription
        {
            get { return myInner.StatusDescription; }
        }

        #endregion

		/// <summary>
		/// CleanUpInnerSeries sets the field to null, so a second dispose does nothing.
		/// </summary>
		protected override void dispose ()
		{
			this.CleanUpInnerSeries();
		}
		
		private void CleanUpInnerSeries()
		{
			if ( null != myInner )
			{
				EventBinder.Unbind( this , typeof( TimeSeriesProxy ) );
				myInner.DecrementRefCount();
				myInner = null;
			}
		}

        /// <summary>
        /// Each handler below re-raises its event with this proxy as sender, only when there are
        /// subscribers; SetInnerTimeSeries also calls four of them directly.
        /// </summary>
        [ListensTo( "myInner" , "StatusChangedEvent" )]
        public void OnInnerStatusChanged(StatusSource source)
        {
            if ( this.StatusChangedEvent != null )
            {
                this.StatusChangedEvent( this );
            }
        }

		[ListensTo( "myInner" , "TimelineChanged" )]
		public void OnTimelineChanged ( Timeline source , DateTime from , DateTime to )
        {
            if ( this.TimelineChanged != null )
            {
                this.TimelineChanged( this , from , to );
            }
        }

		[ListensTo( "myInner" , "BarsInRangeChanged" )]
		public void OnBarsInRangeChanged ( TimeSeries source , DateTime from , DateTime to , TimeSeriesField changedField)
        {
            if ( this.BarsInRangeChanged != null )
            {
                this.BarsInRangeChanged( this , from , to , changedField);
            }
        }

		[ListensTo( "myInner" , "FieldsChanged" )]
		public void OnFieldsChanged( TimeSeries source )
        {
            if ( this.FieldsChanged != null)
            {
                this.FieldsChanged( this );
            }
        }

		[ListensTo( "myInner" , "TimelineIdentityChanged" )]
		public void OnTimelineIdentityChanged ( Timeline source )
        {
            if ( this.TimelineIdentityChanged != null )
            {
                this.TimelineIdentityChanged( this );
            }
        }

		[ListensTo( "myInner" , "LastTimeChanged" )]
		public void OnLastTimeChanged( Timeline source )
		{
			if ( this.LastTimeChanged != null )
			{
				this.LastTimeChanged(this);
			}
		}

		[ListensTo( "myInner" , "FirstTimeChanged" )]
		public void OnFirstTimeChanged( Timeline source )
		{
			if ( this.FirstTimeChanged != null )
			{
				this.FirstTimeChanged(this);
			}
		}
		
		/// <summary>
		/// Like PeekInnerSeries, returns the inner series without taking a reference.
		/// </summary>
		protected TimeSeries InnerSeries { get {return myInner;} }
	}
}
