/*
 * Merges several time series into one iterator position, and wraps a historical series that
 * reports Ok only once the requested span of bars has arrived. ELJTimeIterator starts at the
 * latest time at or before a date among the inner, recognition, IDAPI, bid/ask, end-of-day bid/ask
 * and FactSet series. It then steps through the inner and recognition series together.
 * ELJHistoryTimeSeries builds an averaged or plain series in Connect, subscribes to its status and
 * bar events, and forwards most members to it. Its two handlers share myGotData: until that flag
 * is set, bar events are checked against the requested range or bar count instead of being passed
 * on.
 */
using com.dallezo.jmafkit.marketcenter;
using DalleZo.Avalanche;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using System;
using System.Collections.Generic;

namespace EvbeRix
{
	/// <summary>
	/// The current position is myTime. Increment and Decrement move only myIterator and
	/// myRecognitionIterator. The IDAPI, bid/ask, end-of-day bid/ask and FactSet iterators only
	/// raise the starting time in the constructor.
	/// </summary>
	public class ELJTimeIterator : TimeIterator
	{
		ELJPlainTimeSeries myTimeSeries;
		com.dallezo.jmaf.charts.TimeIterator myIterator;
		TimeIterator myRecognitionIterator;
		TimeIterator myIDAPIIterator;
		TimeIterator myBidAskIterator;
		com.dallezo.jmaf.charts.TimeIterator myEODBidAskIterator;
		com.dallezo.jmaf.charts.TimeIterator myFactSetIterator;
		DateTime myTime;

		/// <summary>
		/// Each present series is positioned at or before d, and myTime becomes the latest of those
		/// times. For example, inner at 9:00 and FactSet at 9:45 gives myTime 9:45. The inner
		/// series is required, since its iterator is used without a null check.
		/// </summary>
		public ELJTimeIterator(ELJPlainTimeSeries ts, DateTime d)
		{
			myTimeSeries = ts;

			myIterator = myTimeSeries.InnerSeries.GetSmallerOrEqualTimeIterator(d);
			myTime = myIterator.GetTime();

			if(myTimeSeries.RecognitionSeries != null)
			{
				myRecognitionIterator = myTimeSeries.RecognitionSeries.GetSmallerOrEqualTimeIterator(d);
				if(myRecognitionIterator.Time > myTime)
					myTime = myRecognitionIterator.Time;
			}

			if(myTimeSeries.IDAPISeries != null)
			{
				myIDAPIIterator = myTimeSeries.IDAPISeries.GetSmallerOrEqualTimeIterator(d);
				if(myIDAPIIterator.Time > myTime)
					myTime = myIDAPIIterator.Time;
			}

			if(myTimeSeries.BidAskSeries != null)
			{
				myBidAskIterator = myTimeSeries.BidAskSeries.GetSmallerOrEqualTimeIterator(d);
				if(myBidAskIterator != null && myBidAskIterator.Time > myTime)
					myTime = myBidAskIterator.Time;
			}

			if(myTimeSeries.EODBidAskSeries != null)
			{
				myEODBidAskIterator = myTimeSeries.EODBidAskSeries.GetSmallerOrEqualTimeIterator(d);
				if(myEODBidAskIterator != null && myEODBidAskIterator.GetTime() > myTime)
					myTime = myEODBidAskIterator.GetTime();
			}

			if(myTimeSeries.FactSetSeries != null)
			{
				myFactSetIterator = myTimeSeries.FactSetSeries.GetSmallerOrEqualTimeIterator(d);
				if(myFactSetIterator != null && myFactSetIterator.GetTime() > myTime)
					myTime = myFactSetIterator.GetTime();
			}
		}

		/// <summary>
		/// Steps back every iterator sitting at myTime, so equal times in both series collapse into
		/// one step, then takes the later of the two. Example: inner at 10:00, recognition at 9:30,
		/// myTime 10:00; the inner moves to 9:00 and myTime becomes 9:30.
		/// </summary>
		public void Decrement()
		{
			if (myIterator.GetTime() == myTime)
				myIterator.Decrement();

			if (myRecognitionIterator != null)
			{
				if (myRecognitionIterator.Time == myTime)
					myRecognitionIterator.Decrement();

				myTime = myIterator.GetTime() > myRecognitionIterator.Time ? myIterator.GetTime() : myRecognitionIterator.Time;
			}
			else
				myTime = myIterator.GetTime();
		}

		/// <summary>
		/// Mirror of Decrement that takes the earlier time. Example: inner at 10:00, recognition at
		/// 10:30, myTime 10:00; the inner moves to 11:00 and myTime becomes 10:30.
		/// </summary>
		public void Increment()
		{
			if (myIterator.GetTime() == myTime)
				myIterator.Increment();

			if (myRecognitionIterator != null)
			{
				if (myRecognitionIterator.Time == myTime)
					myRecognitionIterator.Increment();

				myTime = myIterator.GetTime() < myRecognitionIterator.Time ? myIterator.GetTime() : myRecognitionIterator.Time;
			}
			else
				myTime = myIterator.GetTime();
		}

		/// <summary>
		/// The constructor positions every underlying iterator afresh at or before myTime, so the
		/// copy's sub-iterators need not sit where this iterator's do.
		/// </summary>
		public TimeIterator MakeCopy()
		{
			// The copy is rebuilt from myTime.
			return new ELJTimeIterator(myTimeSeries, myTime);
		}

		public DateTime Time
		{
			get { return myTime; }
		}
	}

	/// <summary>
	/// A LanriLia TimeSeries.  Internally constructs the right
	///  type of TimeSeries (Averaged vs. Plain)
	/// </summary>
	public class ELJHistoryTimeSeries : RefCountedStatusSource, ELJHistoricTimeSeries
	{
		/// <summary>
		/// Set to true once the requested range or bar count is covered, or the source is
		/// exhausted. After that, bar events are forwarded straight through and a Downloading
		/// status from the source is passed on.
		/// </summary>
		private bool myGotData = false;
		private ELJTimeSeries myTimeSeries;
		private ELJKit myKit;
		private McSession mySession;
		private SymbolName mySymbolName;
		private TimeSeriesProperties myProps;
		private bool mySearchForward;

		/// <summary>
		/// Stores the request and calls Connect, so a wrapped series exists from construction on.
		/// The status stays Downloading until a handler decides the data suffices.
		/// </summary>
		public ELJHistoryTimeSeries(ELJKit kit, McSession session, SymbolName s, TimeSeriesProperties tsp,
			DateTime startTime, DateTime endTime, int nBars, bool searchForward)
			: base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
		{
			myKit = kit;
			mySession = session;
			RequestedStartTime = startTime;
			RequestedEndTime = endTime;
			RequestedNBars = nBars;
			mySymbolName = s;
			myProps = tsp;
			mySearchForward = searchForward;
			Connect();
		}

		public string Key { get; set; }

		// ELJTimeSeries Stuff
		public void Reconnect(McSession session)
		{
			// Handlers are detached and the old series' reference released before Connect builds a
			// replacement against the new session, and Connect replays the names in
			// myFieldsToRequest. myGotData is not reset, so a series that was Ok keeps forwarding
			// events.
			mySession = session;

			if (myTimeSeries != null)
			{
				myTimeSeries.StatusChangedEvent -= OnTimeSeries_StatusChanged;
				myTimeSeries.BarsInRangeChanged -= OnTimeSeries_BarsInRangeChanged;
				myTimeSeries.DecrementRefCount();
			}

			Connect();
		}

		public DateTime RequestedStartTime { get; private set; }
		public DateTime RequestedEndTime { get; private set; }
		public int RequestedNBars { get; private set; }

		public TimeSeriesIterator GetSmallerOrEqualIterator(System.DateTime d)
		{
			return myTimeSeries.GetSmallerOrEqualIterator(d);
		}

		#region TimeSeries Members

		#region Events

#pragma warning disable 67
		public event BarsInRangeChanged BarsInRangeChanged;
		public event FieldsChanged FieldsChanged;
#pragma warning restore 67

		#endregion

		#region Methods

		public bool Expired
		{
			get { return myTimeSeries.Expired; }
		}

		public TimeSeriesDataInfo GetDataInfo()
		{
			return myTimeSeries.GetDataInfo();
		}

		public TimeIterator GetSmallerOrEqualTimeIterator(System.DateTime d)
		{
			return myTimeSeries.GetSmallerOrEqualTimeIterator(d);
		}

		public Aggregation GetAggregation()
		{
			return myTimeSeries.GetAggregation();
		}

		public CanonicalSession[] GetSessions()
		{
			return myTimeSeries.GetSessions();
		}

		public DayOfWeek WeeklyBarDay
		{
			get { return myTimeSeries.WeeklyBarDay; }
		}

		#endregion

		#endregion

		#region Timeline Members

		#region Events

#pragma warning disable 67
		public event TimelineIdentityChanged TimelineIdentityChanged;
		public event TimelineChanged TimelineChanged;
		public event LastTimeChanged LastTimeChanged;
		public event FirstTimeChanged FirstTimeChanged;
#pragma warning restore 67

		#endregion

		#region Methods

		public object GetIdentity()
		{
			return myTimeSeries.GetIdentity();
		}

		public DateTime LastTime
		{
			get { return myTimeSeries.LastTime; }
		}

		public DateTime FirstTime
		{
			get { return myTimeSeries.FirstTime; }
		}

		public bool HasFirstTime
		{
			get { return myTimeSeries.HasFirstTime; }
		}

		#endregion

		#endregion

		#region FieldCollection Members

		public TimeSeriesField[] Fields
		{
			get { return myTimeSeries.Fields; }
		}

		public TimeSeriesField DefaultField
		{
			get { return myTimeSeries.DefaultField; }
		}

		#endregion

		/// <summary>
		/// Remembers every requested field name so Connect can reapply them to a replacement
		/// series; the HashSet drops duplicates.
		/// </summary>
		private HashSet<string> myFieldsToRequest = new HashSet<string>();

		public void AddFieldToRequest(string fieldName)
		{
			// Only a plain series receives the request here, yet the name is stored either way.
			if (myTimeSeries != null && myTimeSeries is ELJPlainTimeSeries)
				((ELJPlainTimeSeries)myTimeSeries).AddFieldToRequest(fieldName);

			myFieldsToRequest.Add(fieldName);
		}

		#region Methods

		void Connect()
		{
			// Weekly and monthly averages use an averaged series that loads from DateTime.MinValue
			// with a count of 200, ignoring the requested start, bar count and search direction.
			// All other aggregations pass the request through.
			if (myProps.Aggregation == Aggregation.WeeklyAverage || myProps.Aggregation == Aggregation.MonthlyAverage)
				myTimeSeries = new ELJAveragedTimeSeries(myKit, mySession, mySymbolName, myProps, DateTime.MinValue, RequestedEndTime, 200);
            else
				myTimeSeries = new ELJPlainTimeSeries(myKit, mySession, mySymbolName, myProps, RequestedStartTime, RequestedEndTime, RequestedNBars, mySearchForward);

			myTimeSeries.StatusChangedEvent += OnTimeSeries_StatusChanged;
			myTimeSeries.BarsInRangeChanged += OnTimeSeries_BarsInRangeChanged;

			if (myTimeSeries is ELJPlainTimeSeries && myFieldsToRequest.Count > 0)
				foreach (var f in myFieldsToRequest)
					((ELJPlainTimeSeries)myTimeSeries).AddFieldToRequest(f);

			// A series already past Downloading may not raise the events just subscribed. So the
			// status handler, and for Ok a full-range bar change, are posted through
			// MessageQueuePoster rather than waited for.
			if (myTimeSeries.StatusCode != StatusCode.Downloading)
			{
				MessageQueuePoster.Post(new Action<StatusSource>(OnTimeSeries_StatusChanged), myTimeSeries);

				if (myTimeSeries.StatusCode == StatusCode.Ok)
					MessageQueuePoster.Post(new Action<TimeSeries, DateTime, DateTime, TimeSeriesField>(OnTimeSeries_BarsInRangeChanged), myTimeSeries,
						DateTime.MinValue, DateTime.MaxValue, StandardFields.DefaultDoubleField);
			}
        }

		// The underlying timeseries has changed, determine if we can be Ok.
		private void OnTimeSeries_BarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField)
		{
			if (myTimeSeries == null)
				return;

			// For Tick aggregation, bar events are dropped; status is mirrored in
			// OnTimeSeries_StatusChanged instead.
			if (myProps.Aggregation == Aggregation.Tick)
				return;

			if (myGotData)
			{
				if (BarsInRangeChanged != null)
					BarsInRangeChanged(this, from, to, changedField);
				return;
			}

			if (source.StatusCode == StatusCode.Ok)
			{
				// A start other than MinValue means a time range was requested; otherwise a bar
				// count is used.
				if (RequestedStartTime != DateTime.MinValue) // time range
				{
					// Seek to EndTime and decrement until we hit the StartTime.
					TimeSeriesIterator tE = myTimeSeries.GetSmallerOrEqualIterator(RequestedEndTime);
					// Walks back from the last bar at or before RequestedEndTime until it reaches
					// RequestedStartTime or the head. Stopping short of the head means a bar at or
					// before the start is loaded.
					while (!tE.IsAtHead() && tE.Time > RequestedStartTime)
						tE.Decrement();
					// We're done when we found the StartTime or the series is Ok
					if (!tE.IsAtHead() || myTimeSeries.StatusCode == StatusCode.Ok)
					{
						SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
						myGotData = true;
					}
				}
				else if (RequestedNBars > 0)
				{
					// From a given point (EndTime depending on the SearchForward flag), 
					// decrement to the beginning, or decrement to go back RequestedNBars
					TimeSeriesIterator tE = myTimeSeries.GetSmallerOrEqualIterator(mySearchForward ? DateTime.UtcNow : RequestedEndTime);
					int n = 0;
					// Counts with a pre-increment. For RequestedNBars 3, the loop decrements twice
					// and leaves the iterator on the third bar back; with RequestedNBars 1 it
					// never moves.
					while (!tE.IsAtHead() && ++n < RequestedNBars)
						tE.Decrement();
					// If the head is reached before the count is met, one more Decrement is
					// applied at the head before the check below.
					if (tE.IsAtHead() && n < RequestedNBars)
						tE.Decrement();
					if (!tE.IsAtHead() || myTimeSeries.StatusCode == StatusCode.Ok)
					{
						SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
						myGotData = true;
					}
				}
			}

			// Reached with myGotData true only on the call that just set it, so listeners first
			// get one full-range change instead of the narrower from/to of the triggering event.
			if (myGotData && BarsInRangeChanged != null)
				BarsInRangeChanged(this, DateTime.MinValue, DateTime.MaxValue, changedField);
		}
		
		// We have a new status on the wrapped timeseries.  Determine if we should consider ourselves updated.
		private void OnTimeSeries_StatusChanged(StatusSource source)
		{
			if (myTimeSeries == null)
				return;

			// Tick series mirror the source status unchanged.
			if (myProps.Aggregation == Aggregation.Tick)
			{
				SetStatus(source.StatusCode, source.StatusDescription);
				return;
			}

			// While data is lacking, this series is already Downloading, so only one that had data
			// switches back.
			if (source.StatusCode == StatusCode.Downloading)
			{
				if (myGotData)
					SetStatus(StatusCode.Downloading, source.StatusDescription);
			}
			else if (source.StatusCode == StatusCode.Downloading)
				SetStatus(StatusCode.Downloading, source.StatusDescription);
			else if (myTimeSeries.GetDataInfo().IsExhausted)
			{
				// An exhausted source has nothing more to deliver, so the series counts as Ok even
				// if the requested range was not reached, and listeners get a full-range change.
				SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
				if (BarsInRangeChanged != null)
					BarsInRangeChanged(this, DateTime.MinValue, DateTime.MaxValue, StandardFields.DefaultDoubleField);
				myGotData = true;
			}
			else if (StatusCode != StatusCode.Ok)
			{
				// Reached only while this series is not Ok. Without data yet, the coverage check
				// in OnTimeSeries_BarsInRangeChanged is run again.
				if (myGotData)
					SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
				else
					OnTimeSeries_BarsInRangeChanged(myTimeSeries, DateTime.MinValue, DateTime.MaxValue, StandardFields.DefaultDoubleField);
			}
		}

		protected override void dispose()
		{
			// Nulling myTimeSeries makes both handlers return early if a posted or late call still
			// arrives.
			if (myTimeSeries != null)
			{
				myTimeSeries.StatusChangedEvent -= OnTimeSeries_StatusChanged;
				myTimeSeries.BarsInRangeChanged -= OnTimeSeries_BarsInRangeChanged;
				myTimeSeries.DecrementRefCount();
				myTimeSeries = null;
			}
		}

		#endregion

		#region DynamicFieldsTimeSeries Members

		public bool IsDynamic
		{
			// False when there is no wrapped series or it does not implement
			// DynamicFieldsTimeSeries; IsFieldRequested below follows the same rule.
			get { return myTimeSeries != null && myTimeSeries is DynamicFieldsTimeSeries && ((DynamicFieldsTimeSeries)myTimeSeries).IsDynamic; }
		}

		public bool IsFieldRequested(string fieldName)
		{
			return myTimeSeries != null && myTimeSeries is DynamicFieldsTimeSeries && ((DynamicFieldsTimeSeries)myTimeSeries).IsFieldRequested(fieldName);
		}

		#endregion

		#region ELJTimeSeries Members

		/// <summary>
		/// Routes the interface's Disposed event to the Disposed event inherited from the base
		/// class.
		/// </summary>
		event RefCountedDisposed ELJTimeSeries.Disposed
		{
			add { this.Disposed += value; }
			remove { this.Disposed -= value; }
		}

		#endregion
	}

	#region AVGBars

	/// <summary>
	/// Our internal bar-representation for averaged TimeSeries
	/// </summary>
	class AVGBarData
	{
		public DateTime StartTime;
		public DateTime EndTime;
		public DateTime FirstTime;
		public DateTime LastTime;
		public bool IsComplete;
		public Dictionary<TimeSeriesField, double> Values = new Dictionary<TimeSeriesField, double>();
		public Dictionary<TimeSeriesField, int> NumVals = new Dictionary<TimeSeriesField, int>();
		public TimeSeriesField[] Fields;
		/// <summary>
		/// Every field starts at NaN with a count of 0, and all four times start at
		/// DateTime.MinValue.
		/// </summary>
		public AVGBarData(TimeSeriesField[] fields)
		{
			Fields = fields;
			StartTime = EndTime = FirstTime = LastTime = DateTime.MinValue;
			foreach (var f in fields)
			{
				Values[f] = double.NaN;
				NumVals[f] = 0;
			}
		}
	}
	#endregion
}
