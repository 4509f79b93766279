/*
 * Works out the first and last bar times available for one symbol by chaining asynchronous history
 * requests through an ELJKit, then reports the result through StatusChangedEvent. The constructor
 * starts the chain at once. Two hourly intraday probes come first. If both succeed, the range may
 * be extended back with a monthly request; if either fails, a monthly fallback is refined by daily
 * probes around its ends. At each step a series that has already finished is handled directly, and
 * otherwise a handler is subscribed to wait for it; the handlers share the series fields.
 */
using System;
using DalleZo.Utility;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.TimeSeriesSuite;
using StatusCode = DalleZo.Avalanche.StatusCode;

namespace EvbeRix
{
	public class ELJServerDataRange : ServerDataRange
	{
		private ELJKit myKit;
		private SymbolName mySymbol;
		private Aggregation myAggregation;		
		private TimeSeries myMinIntradayTimeSeries;
		private TimeSeries myMaxIntradayTimeSeries;
		private TimeSeries myMonthlyTimeSeries;
		private TimeSeries myMinDailyTimeSeries;
		private TimeSeries myMaxDailyTimeSeries;
		/// <summary>
		/// Status starts as Downloading, and both times stay DateTime.MinValue until a handler sets
		/// them; OnDailyTimeSeriesStatusChanged treats MinValue as a range not yet found.
		/// </summary>
		private StatusCode myStatusCode = DalleZo.Avalanche.StatusCode.Downloading;
		private StatusDescription myStatusDescription = new SimpleStatusDescription("Downloading");
		private DateTime myFirstTime = DateTime.MinValue;
		private DateTime myLastTime = DateTime.MinValue;

		public ELJServerDataRange(ELJKit kit, SymbolName symbol, Aggregation ag)
		{
			myKit = kit;
			mySymbol = symbol;
			myAggregation = ag;

			// Requests start inside the constructor, so an already finished series can set the
			// status before the constructor returns, when no caller can have subscribed to
			// StatusChangedEvent yet.
			SendRequests();
		}

		private void SendRequests()
		{
			// Probe ending at 1970-01-01 with a count of 1; OnIntradayTimeSeriesStatusChanged
			// walks it to find the range start.
			myMinIntradayTimeSeries = myKit.GetHistoryTimeSeriesFor(mySymbol, new SimpleTimeSeriesProperties(Aggregation.Intraday60min), DateTime.MinValue, new DateTime(1970, 1, 1), 1, false, true, false, false);
			// Probe ending 730 days after the current UTC time; its LastTime becomes the range
			// end.
			myMaxIntradayTimeSeries = myKit.GetHistoryTimeSeriesFor(mySymbol, new SimpleTimeSeriesProperties(Aggregation.Intraday60min), DateTime.MinValue, DateTime.UtcNow + TimeSpan.FromDays(730), 1);

			// A probe that has already finished raises no further event, so the handler is called
			// directly with a null source; otherwise both probes are subscribed.
			if (myMinIntradayTimeSeries.StatusCode != DalleZo.Avalanche.StatusCode.Downloading && myMaxIntradayTimeSeries.StatusCode != DalleZo.Avalanche.StatusCode.Downloading)
				OnIntradayTimeSeriesStatusChanged(null);
			else
			{
				myMinIntradayTimeSeries.StatusChangedEvent += new StatusChanged(OnIntradayTimeSeriesStatusChanged);
				myMaxIntradayTimeSeries.StatusChangedEvent += new StatusChanged(OnIntradayTimeSeriesStatusChanged);
			}
		}
		
		private void OnIntradayTimeSeriesStatusChanged(StatusSource source)
		{
			// Both fields are cleared when the probes are released, so any later event from them
			// is ignored.
			if (myMinIntradayTimeSeries == null || myMaxIntradayTimeSeries == null)
				return;

			if (myMinIntradayTimeSeries.StatusCode == DalleZo.Avalanche.StatusCode.Downloading || myMaxIntradayTimeSeries.StatusCode == DalleZo.Avalanche.StatusCode.Downloading)
				return;

			if (myMinIntradayTimeSeries.StatusCode == DalleZo.Avalanche.StatusCode.Ok && myMaxIntradayTimeSeries.StatusCode == DalleZo.Avalanche.StatusCode.Ok)
			{
				// Moves from the last bar back to the head, then one step forward; the time there
				// becomes the range start.
				TimeSeriesIterator it = myMinIntradayTimeSeries.GetSmallerOrEqualIterator(myMinIntradayTimeSeries.LastTime);

				while (!it.IsAtHead())
					it.Decrement();
				
				it.Increment();

				myFirstTime = it.Time;
				myLastTime = myMaxIntradayTimeSeries.LastTime;
				
				// A start before 1999 triggers a monthly history request of up to 200 bars ending
				// at that start, and OnMonthlyBeginningTimeSeriesStatusChanged decides the final
				// start.
				if (myFirstTime.Year < 1999)
				{
					myMonthlyTimeSeries = myKit.GetHistoryTimeSeriesFor(mySymbol, new SimpleTimeSeriesProperties(Aggregation.Monthly), DateTime.MinValue, myFirstTime, 200);
					if (myMonthlyTimeSeries.StatusCode != DalleZo.Avalanche.StatusCode.Downloading)
					{
						OnMonthlyBeginningTimeSeriesStatusChanged(null);
						return;
					}
					myMonthlyTimeSeries.StatusChangedEvent += new StatusChanged(OnMonthlyBeginningTimeSeriesStatusChanged);
					return;
				}
				myStatusCode = DalleZo.Avalanche.StatusCode.Ok;
				myStatusDescription = new SimpleStatusDescription("Ok");
				if (StatusChangedEvent != null)
					StatusChangedEvent(this);
			}
			else
			{
				// If either probe is not Ok, the whole monthly series is requested instead; only
				// an Ok status is handled at once, and any other status waits for an event.
				myMonthlyTimeSeries = myKit.GetTimeSeriesFor(mySymbol, new SimpleTimeSeriesProperties(Aggregation.Monthly));			
				
				if (myMonthlyTimeSeries.StatusCode == DalleZo.Avalanche.StatusCode.Ok)
					OnMonthlyTimeSeriesStatusChanged(null);
				else
					myMonthlyTimeSeries.StatusChangedEvent += new StatusChanged(OnMonthlyTimeSeriesStatusChanged);
			}

			// Releases both probes and clears their fields.
			myMinIntradayTimeSeries.StatusChangedEvent -= new StatusChanged(OnIntradayTimeSeriesStatusChanged);
			myMaxIntradayTimeSeries.StatusChangedEvent -= new StatusChanged(OnIntradayTimeSeriesStatusChanged);
			myMinIntradayTimeSeries.DecrementRefCount();
			myMinIntradayTimeSeries = null;
			myMaxIntradayTimeSeries.DecrementRefCount();
			myMaxIntradayTimeSeries = null;
		}
		
		private void OnMonthlyTimeSeriesStatusChanged(StatusSource source)
		{
			if (myMonthlyTimeSeries.StatusCode == DalleZo.Avalanche.StatusCode.Downloading)
				return;
			
			// On Error the status becomes Error and control falls through to raise the event and
			// release the monthly series.
			if (myMonthlyTimeSeries.StatusCode == DalleZo.Avalanche.StatusCode.Error)
			{
				myStatusCode = DalleZo.Avalanche.StatusCode.Error;
				myStatusDescription = new SimpleStatusDescription("Error");
			}
			else
			{
				TimeSeriesDataInfo timeSeriesDataInfo = myMonthlyTimeSeries.GetDataInfo();
				// While data is not exhausted, the iterator is moved to the head and decremented
				// once more, and the handler returns still subscribed, so a later status change
				// re-enters it.
				if (!timeSeriesDataInfo.IsExhausted)
				{
					TimeSeriesIterator it = myMonthlyTimeSeries.GetSmallerOrEqualIterator(myMonthlyTimeSeries.FirstTime);

					while (!it.IsAtHead())
						it.Decrement();
				
					it.Decrement();
					return;
				}
				else
				{
					// Exhausted monthly data gives a coarse range, refined by daily probes
					// covering 31 days before the first bar and 31 days after the last bar.
					myLastTime = timeSeriesDataInfo.LastBarTime;
					myFirstTime = timeSeriesDataInfo.FirstBarTime;

					myMaxDailyTimeSeries = myKit.GetHistoryTimeSeriesFor(mySymbol, new SimpleTimeSeriesProperties(Aggregation.Daily), myLastTime, myLastTime + TimeSpan.FromDays(31), -1);
					myMinDailyTimeSeries = myKit.GetHistoryTimeSeriesFor(mySymbol, new SimpleTimeSeriesProperties(Aggregation.Daily), myFirstTime - TimeSpan.FromDays(31), myFirstTime, -1);

					if (myMinDailyTimeSeries.StatusCode != DalleZo.Avalanche.StatusCode.Downloading && myMaxDailyTimeSeries.StatusCode != DalleZo.Avalanche.StatusCode.Downloading)
						OnDailyTimeSeriesStatusChanged(null);
					else
					{
						myMinDailyTimeSeries.StatusChangedEvent += new StatusChanged(OnDailyTimeSeriesStatusChanged);
						myMaxDailyTimeSeries.StatusChangedEvent += new StatusChanged(OnDailyTimeSeriesStatusChanged);
					}
					return;
				}
			}

			// Reached only from the Error branch, since both other branches return.
			if (StatusChangedEvent != null)
				StatusChangedEvent(this);
	
			myMonthlyTimeSeries.StatusChangedEvent -= new StatusChanged(OnMonthlyTimeSeriesStatusChanged);	
			myMonthlyTimeSeries.DecrementRefCount();
			myMonthlyTimeSeries = null;
		}
		
		private void OnMonthlyBeginningTimeSeriesStatusChanged(StatusSource source)
		{
			if (myMonthlyTimeSeries.StatusCode == DalleZo.Avalanche.StatusCode.Downloading)
				return;
			
			// If the monthly request fails, a daily history of up to 200 bars ending at the
			// intraday start is requested; only the minimum daily series is set here.
			if (myMonthlyTimeSeries.StatusCode == DalleZo.Avalanche.StatusCode.Error)
			{
				myMinDailyTimeSeries = myKit.GetHistoryTimeSeriesFor(mySymbol, new SimpleTimeSeriesProperties(Aggregation.Daily), DateTime.MinValue, myFirstTime, 200);
				if (myMinDailyTimeSeries.StatusCode != DalleZo.Avalanche.StatusCode.Downloading)
				{
					OnDailyTimeSeriesStatusChanged(null);
					return;
				}
				myMinDailyTimeSeries.StatusChangedEvent += new StatusChanged(OnDailyTimeSeriesStatusChanged);
				return;
			}
			
			TimeSeriesDataInfo timeSeriesDataInfo = myMonthlyTimeSeries.GetDataInfo();
			// Same step past the head as in OnMonthlyTimeSeriesStatusChanged; the handler stays
			// subscribed until the data is exhausted.
			if (!timeSeriesDataInfo.IsExhausted)
			{
				TimeSeriesIterator it = myMonthlyTimeSeries.GetSmallerOrEqualIterator(myMonthlyTimeSeries.FirstTime);

				while (!it.IsAtHead())
					it.Decrement();
			
				it.Decrement();
			}
			else
			{
				// Only the start moves earlier; the end found by the intraday probe is kept.
				myFirstTime = timeSeriesDataInfo.FirstBarTime;
				myStatusCode = DalleZo.Avalanche.StatusCode.Ok;
				myStatusDescription = new SimpleStatusDescription("Ok");				
				if (StatusChangedEvent != null)
					StatusChangedEvent(this);
	
				myMonthlyTimeSeries.StatusChangedEvent -= new StatusChanged(OnMonthlyBeginningTimeSeriesStatusChanged);	
				myMonthlyTimeSeries.DecrementRefCount();
				myMonthlyTimeSeries = null;
			}
		}
		
		private void OnDailyTimeSeriesStatusChanged(StatusSource source)
		{
			if (myMinDailyTimeSeries == null && myMaxDailyTimeSeries == null)
				return;
			
			// The maximum series is null when the daily request came from
			// OnMonthlyBeginningTimeSeriesStatusChanged, so it is checked before use.
			if (myMinDailyTimeSeries.StatusCode == DalleZo.Avalanche.StatusCode.Downloading || (myMaxDailyTimeSeries != null && myMaxDailyTimeSeries.StatusCode == DalleZo.Avalanche.StatusCode.Downloading))
				return;

			if (myMinDailyTimeSeries.StatusCode == DalleZo.Avalanche.StatusCode.Ok && myMaxDailyTimeSeries != null && myMaxDailyTimeSeries.StatusCode == DalleZo.Avalanche.StatusCode.Ok)
			{
				// Same walk as for the intraday start: back to the head, then one step forward.
				TimeSeriesIterator it = myMinDailyTimeSeries.GetSmallerOrEqualIterator(myMinDailyTimeSeries.LastTime);

				while (!it.IsAtHead())
					it.Decrement();
				
				it.Increment();
				myFirstTime = it.Time;
				if (myMaxDailyTimeSeries != null)
					myLastTime = myMaxDailyTimeSeries.LastTime;
				myStatusCode = DalleZo.Avalanche.StatusCode.Ok;
				myStatusDescription = new SimpleStatusDescription("Ok");
			}
			else if (myFirstTime != DateTime.MinValue && myLastTime != DateTime.MinValue)
			{
				myStatusCode = DalleZo.Avalanche.StatusCode.Ok;
				myStatusDescription = new SimpleStatusDescription("Ok");
			}
			else
			{
				myStatusCode = DalleZo.Avalanche.StatusCode.Error;
				myStatusDescription = new SimpleStatusDescription("Error");
			}
		
			// The event is raised before the daily series are released.
			if (StatusChangedEvent != null)
				StatusChangedEvent(this);

			myMinDailyTimeSeries.StatusChangedEvent -= new StatusChanged(OnDailyTimeSeriesStatusChanged);
			myMinDailyTimeSeries.DecrementRefCount();
			myMinDailyTimeSeries = null;
		
			// Only released when present.
			if (myMaxDailyTimeSeries != null)
			{
				myMaxDailyTimeSeries.StatusChangedEvent -= new StatusChanged(OnDailyTimeSeriesStatusChanged);
				myMaxDailyTimeSeries.DecrementRefCount();
				myMaxDailyTimeSeries = null;
			}

		}

		/// <summary>
		/// Raised when the range reaches Ok or Error; handlers receive this object as the source.
		/// </summary>
		public event StatusChanged StatusChangedEvent;

		public Aggregation Aggregation => myAggregation;
		/// <summary>
		/// These stay DateTime.MinValue until a handler sets them and can remain so when the status
		/// is Error.
		/// </summary>
		public DateTime FirstDateTime => myFirstTime;
		public DateTime LastDateTime => myLastTime;
		public StatusCode StatusCode => myStatusCode;
		public StatusDescription StatusDescription => myStatusDescription;
	}
}
