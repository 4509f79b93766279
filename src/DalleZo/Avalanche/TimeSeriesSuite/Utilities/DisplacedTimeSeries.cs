/*
 * Presents an input time series shifted by a fixed number of timeline steps, passing data and
 * events through from that input. Timestamps move by walking a TimeIterator of the input one step
 * at a time with MoveTimeIterator, while field reads come from the input unchanged, so only the
 * time attached to each value moves. GetSmallerOrEqualIterator steps back by the displacement to
 * find the source bar and wraps it in DisplacedIterator, which works out its reported time lazily
 * from two timeline iterators. The constructor takes a reference on the input and binds the
 * handlers, and dispose undoes both.
 */
using System;
using CommonUtility;
using DalleZo.Utility;

namespace DalleZo.Avalanche.TimeSeriesSuite.Utilities
{
	/// <summary>
	/// A displaced view of a <c>TimeSeries</c>.  For example, a <c>DisplacedTimeSeries(myTimeSeries, 1)</c>
	/// takes the TimeSeries and displaces every item it basically "right" or "one forward".
	/// <para>
	/// We also separate the notion of "index", which is signed, with the actual value in
	/// its iterator, which is always positive.  If we displace to the left more items than
	/// we have in our input series, the index falls below 0.  However in order for all the
	/// inteface's methods to work, the iterator must stay at the head.  So if the DisplacedTimeSeries
	/// has 10 values and is displaced backwards by 100, it will always return the first value
	/// of the series.
	/// </para>
	/// </summary>
	public class DisplacedTimeSeries : RefCountedImpl, TimeSeries
	{
		/// <summary>
		/// The displacement may be negative or zero, and zero makes GetSmallerOrEqualIterator hand
		/// out the input's own iterator.
		/// </summary>
		public DisplacedTimeSeries(TimeSeries input, int displacement)
		{
			myInput = input;
			myDisplacement = displacement;
			
			// This reference is released in dispose, so the input lives at least as long as this
			// view.
			myInput.IncrementRefCount();
			
			// Binds the handlers marked with ListensTo to the events named on myInput, and dispose
			// unbinds them.
			EventBinder.Bind(this, typeof(DisplacedTimeSeries));
		}

		#region Timeline

		public DateTime LastTime { 
			get
			{
				// Starts at the input's last bar and walks forward by the displacement, so with a
				// displacement of 2 the result is the time two Increment steps after the input's
				// last bar.
				TimeIterator it = myInput.GetSmallerOrEqualTimeIterator(myInput.LastTime);
				MoveTimeIterator(it, myDisplacement);
				return it.Time;
			}
		}

		public DateTime FirstTime { 
			get
			{
				if (myInput.HasFirstTime)
				{
					TimeIterator it = myInput.GetSmallerOrEqualTimeIterator(myInput.FirstTime);
					// FirstTime steps forward by the displacement, like LastTime and
					// GetDataInfo.
					MoveTimeIterator(it, myDisplacement);
					return it.Time;
				}
				else
				{
					// With no first time on the input, no iterator is made or moved.
					return DateTime.MinValue;
				}
			}
		}

		public bool HasFirstTime {
			get
			{
				return myInput.HasFirstTime;
			}
		}

		public bool Expired {
			get
			{
				return myInput.Expired;
			}
		}

		/// <summary>
		/// Gets data info about stored data
		/// </summary>
		/// <returns>Info</returns>
		public TimeSeriesDataInfo GetDataInfo ()
		{
			// Both bar-time bounds are shifted in the same way as FirstTime and LastTime, and the
			// other members of the info pass through.
			TimeSeriesDataInfo info = myInput.GetDataInfo();
			
			TimeIterator it = myInput.GetSmallerOrEqualTimeIterator(info.FirstBarTime);
			MoveTimeIterator(it, myDisplacement);
			info.FirstBarTime = it.Time;
			
			it = myInput.GetSmallerOrEqualTimeIterator(info.LastBarTime);
			MoveTimeIterator(it, myDisplacement);
			info.LastBarTime = it.Time;
			
			return info;
		}

		protected override void dispose ()
		{
			EventBinder.Unbind(this, typeof(DisplacedTimeSeries));
			myInput.DecrementRefCount();
		}
		
		public event BarsInRangeChanged BarsInRangeChanged;
		public event TimelineIdentityChanged TimelineIdentityChanged;
		public event TimelineChanged TimelineChanged;
		public event LastTimeChanged LastTimeChanged;
		public event FirstTimeChanged FirstTimeChanged;
		public event StatusChanged StatusChangedEvent;
		public event FieldsChanged FieldsChanged;

		/// <summary>
		/// Status, fields, identity, first-time and last-time events are raised again with this
		/// object as the source.
		/// </summary>
		[ListensTo ("myInput", "StatusChangedEvent")]
		public void OnInnerStatusChanged (StatusSource source)
		{
			if (StatusChangedEvent != null)
			{
				StatusChangedEvent(this);
			}
		}

		[ListensTo ("myInput", "TimelineChanged")]
		public void OnTimelineChanged (Timeline source, DateTime from, DateTime to)
		{
			if (TimelineChanged != null)
			{
				// A forward shift keeps the start of the range and widens its end to all later
				// time, while a backward shift widens the range to all time.
				if (myDisplacement >= 0)
				{
					TimelineChanged(this, from, DateTime.MaxValue);
				}
				else
				{
					TimelineChanged(this, DateTime.MinValue, DateTime.MaxValue);
				}
			}
		}

		/// <summary>
		/// Uses the same widening as OnTimelineChanged, and passes the incoming from bound
		/// unshifted.
		/// </summary>
		[ListensTo ("myInput", "BarsInRangeChanged")]
		public void OnBarsInRangeChanged (TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField)
		{
			if (BarsInRangeChanged != null)
			{
				if (myDisplacement >= 0)
				{
					BarsInRangeChanged(this, from, DateTime.MaxValue, changedField);
				}
				else
				{
					BarsInRangeChanged(this, DateTime.MinValue, DateTime.MaxValue, changedField);
				}
			}
		}

		[ListensTo ("myInput", "FieldsChanged")]
		public void OnFieldsChanged (TimeSeries source)
		{
			if (FieldsChanged != null)
			{
				FieldsChanged(this);
			}			
		}

		[ListensTo ("myInput", "TimelineIdentityChanged")]
		public void OnTimelineIdentityChanged (Timeline source)
		{
			if (TimelineIdentityChanged != null)
			{
				TimelineIdentityChanged(this);
			}			
		}

		[ListensTo ("myInput", "LastTimeChanged")]
		public void OnLastTimeChanged (Timeline source)
		{
			if (LastTimeChanged != null)
			{
				LastTimeChanged(this);
			}			
		}

		[ListensTo ("myInput", "FirstTimeChanged")]
		public void OnFirstTimeChanged (Timeline source)
		{
			if (FirstTimeChanged != null)
			{
				FirstTimeChanged(this);
			}			
		}
		#endregion

		#region TimeSeries
		/// <summary>
		/// Example with displacement 1: d falls on the day-5 bar, the time iterator moves back one
		/// step to day 4, and the wrapped iterator reads day-4 values while reporting a time one
		/// step later.
		/// </summary>
		public TimeSeriesIterator GetSmallerOrEqualIterator (DateTime d)
		{
			if (myDisplacement != 0)
			{
				TimeIterator it = myInput.GetSmallerOrEqualTimeIterator(d);
				MoveTimeIterator(it, -myDisplacement);
				return new DisplacedIterator(myInput.GetSmallerOrEqualIterator(it.Time), myInput, myDisplacement);
			}
			else
			{
				return myInput.GetSmallerOrEqualIterator(d);
			}
		}

		/// <summary>
		/// Time iterators are not shifted, and only bar iterators carry the displacement.
		/// </summary>
		public TimeIterator GetSmallerOrEqualTimeIterator (DateTime d) { return myInput.GetSmallerOrEqualTimeIterator(d); }
		public Aggregation GetAggregation() { return myInput.GetAggregation(); }
		public CanonicalSession[] GetSessions() { return myInput.GetSessions(); }
		/// <summary>
		/// The identity is this instance, so it differs from the input's identity.
		/// </summary>
		public object GetIdentity() { return this; }
		
		public StatusCode StatusCode { 
			get
			{
				return myInput.StatusCode;
			}
		}

		public StatusDescription StatusDescription { 
			get
			{
				return myInput.StatusDescription;
			}
		}
		
		public TimeSeriesField[] Fields
		{
			get
			{
				return myInput.Fields;
			}
		}
		
		public TimeSeriesField DefaultField
		{
			get
			{
				return myInput.DefaultField;
			}
		}
		#endregion

		/// <summary>
		/// Takes one Increment or Decrement per unit, so the cost grows with the displacement, and
		/// zero leaves the iterator where it is.
		/// </summary>
		private static void MoveTimeIterator (TimeIterator it, int howMuch)
		{
			while (howMuch > 0)
			{
				it.Increment();
				--howMuch;
			}
			while (howMuch < 0)
			{
				it.Decrement();
				++howMuch;
			}
		}
		
		#region Implementation Details
		private readonly TimeSeries myInput;
		private readonly int myDisplacement;

		/// <summary>
		/// Reads values at the source bar but reports a time displacement steps away.
		/// myCurPosIterator follows the input's position on the timeline, and myDistanceIterator
		/// stays displacement steps from it. Both stay null until Time is first read.
		/// </summary>
		private class DisplacedIterator : MarshalByRefObject, TimeSeriesIterator
		{
			public DisplacedIterator(TimeSeriesIterator input, Timeline timeline, int displacement)
			{
				Param.NotNull(input, timeline);
				myInput = input;
				myInputTimeline = timeline;
				myDisplacement = displacement;
			}

			public override object InitializeLifetimeService()
			{
				return null;
			}

			public bool Increment()
			{
				if (!myInput.Increment())
				{
					return false;
				}
				// Both cached iterators move with the input. If the tracking iterator then no
				// longer matches the input's time, the cache is dropped and is rebuilt on the next
				// Time read.
				if (myCurPosIterator != null)
				{
					myCurPosIterator.Increment();
					if (myInput.Time == myCurPosIterator.Time)
					{
						// Optimization
						myDistanceIterator.Increment();
					}
					else
					{
						myDistanceIterator = null;
						myCurPosIterator = null;
					}
				}
				return true;
			}
		
			public bool Decrement()
			{
				if (!myInput.Decrement())
				{
					return false;
				}
				if (myCurPosIterator != null)
				{
					myCurPosIterator.Decrement();
					// Once the input reaches its head, the time comparison is skipped and the
					// distance iterator still steps back.
					if (myInput.IsAtHead() || myInput.Time == myCurPosIterator.Time)
					{
						// Optimization
						myDistanceIterator.Decrement();
					}
					else
					{
						myDistanceIterator = null;
						myCurPosIterator = null;
					}
				}
				return true;
			}

			public bool IsAtHead()
			{
				return myInput.IsAtHead();
			}
			
			public DateTime Time
			{
				get
				{
					// At the head, MinValue is returned whatever the displacement is.
					if (IsAtHead())
					{
						return DateTime.MinValue;
					}
					if (myDistanceIterator == null)
					{
						MakeTimeIterators();
					}
					return myDistanceIterator.Time;
				}
			}

			public object ReadField (TimeSeriesField field)
			{
				return myInput.ReadField(field);
			}

			public int ReadIntField (TimeSeriesField field)
			{
				return myInput.ReadIntField(field);
			}

			public long ReadLongField (TimeSeriesField field)
			{
				return myInput.ReadLongField(field);
			}

			public double ReadDoubleField (TimeSeriesField field)
			{
				return myInput.ReadDoubleField(field);
			}

			/// <summary>
			/// The copy starts with an empty cache and builds its iterators on its first Time read.
			/// </summary>
			public TimeSeriesIterator MakeCopy ()
			{
				return new DisplacedIterator(myInput.MakeCopy(), myInputTimeline, myDisplacement);
			}

			private void MakeTimeIterators ()
			{
				// Positions the tracking iterator at the input's current time, then copies it and
				// moves the copy by the displacement to get the reported time.
				myCurPosIterator = myInputTimeline.GetSmallerOrEqualTimeIterator(myInput.Time);
				myDistanceIterator = myCurPosIterator.MakeCopy();
				MoveTimeIterator(myDistanceIterator, myDisplacement);
			}

			private readonly TimeSeriesIterator myInput;
			private TimeIterator myCurPosIterator;
			private TimeIterator myDistanceIterator;
			private readonly Timeline myInputTimeline;
			private readonly int myDisplacement;
		}
		#endregion
	}
}
