/*
 * Presents a filtered, optionally gap-filled view of a RangedTimeSeriesAdapter. It holds a
 * reference count on that source and listens to its events. When the source reports data or a
 * status change, updateTimeline rebuilds Timeline, a list of bar times. Each time in it passes the
 * day-of-week, time-of-day and month masks and the requested range, bar count or explicit list.
 * createValues then copies the source's field values into the Values dictionary, keyed by those
 * times. Public iterators call ensureValidTimeline before they are built, so they see a current
 * timeline. dispose undoes the subscriptions and releases the reference.
 */
namespace DalleZo.Avalanche.TimeSeriesSuite {
	using CommonUtility;
	using CommonUtility.Logger;
	using DalleZo.Avalanche.Utility;
	using DalleZo.Utility;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public class FilledTimeSeriesAdapter : RefCountedStatusSource, RangedTimeSeries, FilledTimeSeries, IdentifiedObject {

		/// <summary>
		/// Set by RequestField and cleared at the end of createValues. While it is set,
		/// createValues rewrites every stored entry of a dynamic series instead of stopping at the
		/// first older entry it already holds, so a newly requested field also gets history.
		/// </summary>
		bool myInvalidateDynamicHistory = false;	

		public FilledTimeSeriesAdapter(RangedTimeSeriesAdapter timeSeries, TimeRangeSpec timeRange,
									   EFillOption? fill, TimeOfDayRange timeOfDay, DayOfWeekMask dayOfWeekMask,
									   MonthMask monthMask, string timeRefType, List<DateTime> timeline) {

			// Only the source is checked; masks and timeline may be null, and a null mask lets
			// every time pass in isDateTimeValidForFilter.
			Param.NotNull(timeSeries);

			this.ID = IdentifiedObjectHelpers<FilledTimeSeriesAdapter>.GetNextID();
			this.myTimeRange = timeRange;
			this.myRangedTimeSeries = timeSeries;
			// Balanced by DecrementRefCount in dispose.
			this.myRangedTimeSeries.IncrementRefCount();
			this.myRangedTimeSeries.StatusChangedEvent += myRangedTimeSeries_StatusChangedEvent;
			this.myRangedTimeSeries.DataReady += new EventHandler(myRangedTimeSeries_DataReady);
			this.myRangedTimeSeries.BarsArrived += new EventHandler(myRangedTimeSeries_BarsArrived);
			this.myRangedTimeSeries.ClearAllData += myRangedTimeSeries_ClearAllData;
			this.Fill = fill;
			this.TimeOfDay = timeOfDay;
			this.DayOfWeekMask = dayOfWeekMask;
			// filterTimeline drops times failing isDateTimeValid and sorts the rest newest first.
			// RequestedTimeline is still null here, so the range part of that check uses
			// RequestedStartTime and RequestedEndTime rather than a list.
			this.RequestedTimeline = filterTimeline(timeline);
			this.MonthMask = monthMask;
			this.TimeRefType = timeRefType;

			Log.Invariants(this, "Created");

			// Starts with the source's status so the first status-change event compares against a
			// mirrored state.
			SetStatus(myRangedTimeSeries.StatusCode, myRangedTimeSeries.StatusDescription);

			if (myRangedTimeSeries.StatusCode == StatusCode.Ok ) {
				// Posting defers the first timeline build until the message queue runs it, after
				// construction has finished and all handlers are attached.
				MessageQueuePoster.Post(new EventHandler(myRangedTimeSeries_DataReady), new object[] { myRangedTimeSeries, EventArgs.Empty });
			}			
		}

		/// <summary>
		/// Clears both collections in place. The null checks are needed because neither collection
		/// exists before the first updateTimeline.
		/// </summary>
		void myRangedTimeSeries_ClearAllData() {
			this.Timeline?.Clear();
			this.Values?.Clear();
		}

		public DayOfWeek WeeklyBarDay {
			get { return this.myRangedTimeSeries.WeeklyBarDay; }
		}

		// Fields

		public bool RequestField(string fieldName) {
			// Marks stored history as stale so the next createValues refreshes every entry with
			// the added field.
			this.myInvalidateDynamicHistory = true;
			return this.myRangedTimeSeries.RequestField(fieldName);
		}

		public int ID { get; private set; }

		[LoggableInvariant("", 0)]
		public string SymbolName {
			get { return this.myRangedTimeSeries.SymbolName; }
		}

		public string DisplaySymbolName {
			get { return this.myRangedTimeSeries.DisplaySymbolName; }
		}

		[LoggableInvariant("", 4)]
		public Aggregation Aggregation {
			get { return this.myRangedTimeSeries.Aggregation; }
		}

		// Filter
		[LoggableInvariant("", 5)]
		public EFillOption? Fill { get; internal set; }

		[LoggableInvariant("")]
		public TimeOfDayRange TimeOfDay { get; internal set; }

		[LoggableInvariant("")]
		public DayOfWeekMask DayOfWeekMask { get; internal set; }

		[LoggableInvariant("")]
		public MonthMask MonthMask { get; internal set; }

		public string TimeRefType { get; internal set; }

		// Range

		[LoggableInvariant("", 1)]
		public DateTime RequestedStartTime {
			get {
				// An explicit start wins. Floating or fixed-expression starts are computed against
				// getNow, and DateTime.MinValue means no start was given.
				if (this.myTimeRange.StartTime.HasValue) {
					return this.myTimeRange.StartTime.Value;
				}
				else if (this.myTimeRange.IsStartFloating || (this.myTimeRange.StartExpression != null && this.myTimeRange.StartExpression.IsFixedDateTime)) {
					return this.myTimeRange.CalculateStartTime(getNow, null);
				}
				else {
					return DateTime.MinValue;
				}
			}
		}

		[LoggableInvariant("", 2)]
		public DateTime RequestedEndTime {
			get {
				if (this.myTimeRange.EndTime.HasValue) {
					// An end and a start that are both MinValue turn into MaxValue.
					// calculateTimeline reads MaxValue as UtcNow, and the containment checks treat
					// it as open-ended up to now.
					if (this.myTimeRange.EndTime.Value == DateTime.MinValue && this.myTimeRange.StartTime.HasValue && this.myTimeRange.StartTime == DateTime.MinValue) {

						return DateTime.MaxValue;
					}
					else {
						return this.myTimeRange.EndTime.Value;
					}
				}
				else if (this.myTimeRange.IsEndFloating || (this.myTimeRange.EndExpression != null && this.myTimeRange.EndExpression.IsFixedDateTime)) {
					return this.myTimeRange.CalculateEndTime(getNow, null);
				}
				else {
					return DateTime.MinValue;
				}
			}
		}

		[LoggableInvariant("", 3)]
		public int RequestedBarCount {
			// A value of 0 means no count limit in calculateTimeline and postProcess.
			get { return this.myTimeRange.BarCount; }
		}

		[LoggableInvariant(typeof(SimpleListLogFormatter))]
		public List<DateTime> RequestedTimeline { get; internal set; }

		[LoggableInvariant("")]
		public TimeRangeSpec TimeRange {
			get { return this.myRangedTimeSeries.TimeRange; }
		}


		[LoggableInvariant("")]
		public bool ManualMode {
			get { return this.myRangedTimeSeries.ManualMode; }
		}

		// Timeline

		[LoggableState]
		public DateTime FirstBar {
			get {
				if (this.Timeline != null && this.Timeline.Count > 0) {
					// The backward-building branches of calculateTimeline store times newest
					// first, so the oldest bar is the last element.
					return this.Timeline.Last();
				}
				return DateTime.MinValue;
			}
		}

		[LoggableState]
		public DateTime LastBar {
			get {
				if (this.Timeline != null && this.Timeline.Count > 0) {
					// Newest-first order puts the most recent bar at index 0.
					return this.Timeline.First();
				}
				return DateTime.MinValue;
			}
		}

		[LoggableState]
		public int BarCount {
			get {
				if (this.Timeline != null)
					return this.Timeline.Count;
				else
					return 0;
			}
		}

		public TimeSeriesField[] Fields {
			get { return this.myRangedTimeSeries.Fields; }
		}

		// Impl.

		[LoggableState(typeof(SimpleListLogFormatter))]
		public List<DateTime> Timeline { get; internal set; }

		[LoggableState(typeof(SimpleListLogFormatter))]
		public Dictionary<DateTime, TimeSeriesFieldValues> Values { get; internal set; }

		[LoggableState]
		public RangedTimeSeriesAdapter RangedTimeSeries { get { return this.myRangedTimeSeries; } }

		DateTime getNow() {
			
			if (this.Fill.HasValue) {
				// When filling, prefer the last arrived bar if it lies beyond the current time,
				// so that the calculated start time keeps the target 'now' rather than the current time.

				if (this.myRangedTimeSeries != null && this.myRangedTimeSeries.LastBarArrived > DateTime.UtcNow)
					return this.myRangedTimeSeries.LastBarArrived;
				else
					return DateTime.UtcNow;
			}
			else {
				// Without fill, LastBarArrived is used as soon as the source has any LastBar;
				// otherwise the clock time is used.
				if (this.myRangedTimeSeries != null && this.myRangedTimeSeries.LastBar != DateTime.MinValue)
					return this.myRangedTimeSeries.LastBarArrived;
				else
					return DateTime.UtcNow;
			}
		}

		void myRangedTimeSeries_BarsArrived(object sender, EventArgs e) {
			if (this.BarsArrived != null)
				this.BarsArrived(this, e);
		}

		void myRangedTimeSeries_DataReady(object sender, EventArgs e) {

			Log.Event(this, "RTS DataReady");

			// Rebuilding before raising DataReady means handlers already see the new Timeline and
			// Values.
			updateTimeline();

			if (this.DataReady != null)
				this.DataReady(this, e);
		}

		void updateTimeline() {

			// A rebuild is forced when nothing has been built yet, and on every call while the
			// status is still Downloading.
			bool needTimelineUpdate = this.Timeline == null || this.Timeline.Count == 0 
				                                            || Values == null
															|| this.StatusCode == StatusCode.Downloading;

			bool haveFirstBar = this.Timeline != null && this.Timeline.Count > 0;

			// A floating range is rebuilt only when the source's latest bar falls in a different
			// aggregated bar than at the last rebuild. Two arrivals inside the same bar truncate
			// to the same value and cause no rebuild.
			bool isChangeNeedUpdate = 
				this.Timeline != null && myTimeRange.IsFloating && 
				Aggregation.TruncateDateTime(myRangedTimeSeries.LastBar, myRangedTimeSeries.WeeklyBarDay) != previousLastBar;

			// A fixed range is rebuilt when the source's newest bar lies inside the requested
			// range but has no entry in the current Timeline yet.
			bool isTimelineFixedForNewLastBar =
				this.Timeline != null && !myTimeRange.IsFloating && 
				ContainsDateTimeInRange(myRangedTimeSeries.LastBar) && !ContainsDateTimeInBars(myRangedTimeSeries.LastBar );

			// if we have never loaded a timeline
			// (A first time OR Last bar changed)
			if (needTimelineUpdate || haveFirstBar && (isChangeNeedUpdate || isTimelineFixedForNewLastBar|| myRangedTimeSeries.IsDynamicSeries())) {

				this.timelineLastUpdatedAt = DateTime.UtcNow;
				// Stored in truncated form so the next isChangeNeedUpdate compares bar to bar.
				this.previousLastBar = Aggregation.TruncateDateTime(myRangedTimeSeries.LastBar, myRangedTimeSeries.WeeklyBarDay);

				// Must run before createValues, which walks the new Timeline through
				// FilledTimeSeriesIterator.
				createTimeline();

				createValues();

				Log.State(this, "Updated timeline and values");
			}

			// Runs after every call, rebuild or not, so the bar holding the latest arrival keeps
			// fresh values.
			if (this.Aggregation != Aggregation.Tick) {
				updateRealTimeTimelineEntry();
			}
		}

		void createValues() {

			if (this.Values == null)
				this.Values = new Dictionary<DateTime, TimeSeriesFieldValues>();
			else if (this.Timeline.Count == 0)
				this.Values.Clear();

			List<TimeSeriesField> fieldsToUpdate;
			// Dynamic series copy only the fields that have been requested, which keeps values for
			// unrequested fields out of Values.
			if (myRangedTimeSeries.IsDynamicSeries()) {
				fieldsToUpdate = myRangedTimeSeries.Fields.Where(x => myRangedTimeSeries.IsFieldRequested(x.Name)).ToList();
			}
			else {
				fieldsToUpdate = myRangedTimeSeries.Fields.ToList();
			}

			FilledTimeSeriesIterator iter = new FilledTimeSeriesIterator(this,0);
			// Walks from iterator index 0 with Decrement until IsAtHead or Decrement ends it. A
			// continue jumps straight to the Decrement condition, skipping the assignment.
			do {
				HeartbeatManager.LockFreeUpdateTimerIfNeeded();

				if (iter.IsAtHead()) {
					break;
				}

				// An entry that is already stored, older than LastBarArrived and not in its bar
				// counts as settled. Tick and weather-forecast series skip just that entry. Other
				// series stop the walk, leaving all remaining entries as stored.
				if(!myRangedTimeSeries.IsDynamicSeries() || !myInvalidateDynamicHistory) {
					if (Values.ContainsKey(iter.Time)) {
						if (iter.Time < myRangedTimeSeries.LastBarArrived) {
							if (!Aggregation.IsInsideBar(myRangedTimeSeries.LastBarArrived, iter.Time)) {
								if (this.Aggregation == Aggregation.Tick) {
									continue;
								}
								else if (myRangedTimeSeries.IsWeatherForecast) {
									continue;
								}
								else {
									break;
								}
							}
						}
					}
				}

				// Inserts or overwrites the entry with values read from the source series at the
				// iterator's position.
				this.Values[iter.Time] = TimeSeriesFieldValues.FromIterator(myRangedTimeSeries.mySeries, iter, fieldsToUpdate);
			}
			while (iter.Decrement());

			// Cleared only after a full pass, so one RequestField causes exactly one full refresh.
			myInvalidateDynamicHistory = false;
		}

		void updateRealTimeTimelineEntry() {

			// Only real-time sources have a moving latest bar to refresh.
			if (!myRangedTimeSeries.IsRealTime()) {
				return;
			}

			// Finds the source bar at or before the latest arrival; a MinValue time means there is
			// no such bar.
			TimeSeriesIterator smallerOrEqual = myRangedTimeSeries.GetSmallerOrEqualIterator(myRangedTimeSeries.LastBarArrived);
			if (smallerOrEqual.Time == DateTime.MinValue) {
				return;
			}
			

			List<TimeSeriesField> fieldsToUpdate;
			if (myRangedTimeSeries.IsDynamicSeries()) {
				fieldsToUpdate = myRangedTimeSeries.Fields.Where(x => myRangedTimeSeries.IsFieldRequested(x.Name)).ToList();
			}
			else {
				fieldsToUpdate = myRangedTimeSeries.Fields.ToList();
			}

			// in the event of an export which is behind and closed exchange
			// the LastBarArrived can be midnight because no current data is available
			// so what you really need to do is item the item you would have at midnight given the aggregation
			// may also have a premarket/afterhours except secs, mins, and ticks
			// which will later can have them set to false and then it will truncate properly by date only

			if( Aggregation.TruncateDateTime(smallerOrEqual.Time, myRangedTimeSeries.WeeklyBarDay) != myRangedTimeSeries.LastBarArrived 
				&& ContainsDateTimeInRange(myRangedTimeSeries.LastBarArrived) && !ContainsDateTimeInBars(myRangedTimeSeries.LastBarArrived) ) {
				
				// Logs the mismatch only; the updates below go ahead either way.
				Log.Debug(this,"Iter not in the bars");
			}

			// Bars that the filters or range removed from Timeline get no value entry.
			if (Timeline.Contains(smallerOrEqual.Time)) {
				Values[smallerOrEqual.Time] = TimeSeriesFieldValues.FromIterator(myRangedTimeSeries.mySeries, smallerOrEqual, fieldsToUpdate);
			}

			// When the filled timeline reaches past the latest arrival, the future bars missing
			// from Values get an entry. Filling stops at the first bar that is at or before the
			// arrival or that already has one.
			if (LastBar > myRangedTimeSeries.LastBarArrived) {
				// Set values according to the appropriate 'as-of' bar.

				FilledTimeSeriesIterator iter = new FilledTimeSeriesIterator(this, 0);
				do {
					if (iter.IsAtHead() || iter.Time <= myRangedTimeSeries.LastBarArrived || Values.ContainsKey(iter.Time)) {
						break;
					}

					Values[iter.Time] = TimeSeriesFieldValues.FromIterator(myRangedTimeSeries.mySeries, iter, fieldsToUpdate);
				}
				while (iter.Decrement());
			}
		}

		void myRangedTimeSeries_StatusChangedEvent(StatusSource source) {
			Param.NotNull(source);

			if (source.StatusCode != StatusCode.Downloading) {
				// updateTimeline runs before SetStatus, so inside it this.StatusCode is still the
				// old status. Moving from Downloading to Ok therefore still forces a full rebuild
				// through needTimelineUpdate.
				updateTimeline();
			}

			SetStatus(source.StatusCode, source.StatusDescription);
		}

		internal bool IsRealTimeAt(int index) {

			// Out-of-range indexes report false instead of throwing.
			if (index < 0 || index >= this.Timeline.Count)
				return false;

			// True when the current UTC time lies inside the bar at that Timeline position.
			return this.Aggregation.IsInsideBar(this.Timeline[index], DateTime.UtcNow);
		}

		internal bool IsRealTimeAt(DateTime timeIndex) {

			// Forecast series count every time as real time.
			if (myRangedTimeSeries.IsWeatherForecast) {
				return true;
			}

			// A real-time bar reported by the source takes precedence over mapping through Values.
			if (myRangedTimeSeries.RealtimeBar != DateTime.MinValue) {
				return this.Aggregation.IsInsideBar(myRangedTimeSeries.RealtimeBar, timeIndex);
			}

			if (!ContainsDateTime(timeIndex) )
				return false;

			DateTime index = this.GetBarForDateTime(timeIndex);
			if( index == DateTime.MinValue )
				return false;
			else
				return this.Aggregation.IsInsideBar(index, DateTime.UtcNow);
		}

		public object GetFieldAt(string field, int index) {

			// Requesting on demand sets myInvalidateDynamicHistory, so the next createValues pass
			// backfills this field.
			if (myRangedTimeSeries.IsDynamicSeries() && !myRangedTimeSeries.IsFieldRequested(field) ) {
				this.RequestField(field);
			}
			// The index is passed through unchanged, so it is interpreted against the source
			// series, not against Timeline.
			return myRangedTimeSeries.GetFieldAt(field, index);
		}

		public TimeSeriesRecord GetRecordAt(int index) {

			return this.myRangedTimeSeries.GetRecordAt(index);
		}

		public bool IsDataReady() {

			return this.myRangedTimeSeries.IsDataReady();
		}

		void ensureValidTimeline() {

			if (this.StatusCode == StatusCode.Error) {
				// In error status Timeline becomes a single undefined time and Values is left as
				// it was.
				this.Timeline = createErrorTimeline();				
			}
			else {

				updateTimeline();
			}

		}
		List<DateTime> createErrorTimeline() {

			List<DateTime> timeline = new List<DateTime>();
			timeline.Add(Value.UndefinedDateTime);
			return timeline;		
		}

		public TimeSeriesIterator GetIterAt(int index) {

			// Brings Timeline and Values up to date before the iterator reads them.
			this.ensureValidTimeline();

			FilledTimeSeriesIterator iter = new FilledTimeSeriesIterator(this, index);
			return iter;
		}

		public TimeSeriesIterator GetIterAt(DateTime dateTimeIndex) {

			this.ensureValidTimeline();

			FilledTimeSeriesIterator iter = new FilledTimeSeriesIterator(this, dateTimeIndex);
			return iter;
		}

		internal TimeSeriesIterator GetInternalIterAt(int index) {

			// Unfiltered access straight to the source series, with no masks or filling applied.
			return this.myRangedTimeSeries.GetIterAt(index);
		}

		internal TimeSeriesIterator GetInternalIterAt(DateTime index) {

			return this.myRangedTimeSeries.GetIterAt(index);
		}

		public TimeIterator GetTimeIterator(DateTime time) {

			return this.myRangedTimeSeries.GetTimeIterator(time);
		}

		public event EventHandler DataReady;
		public event EventHandler BarsArrived;

		protected override void dispose() {
			Log.Debug(this, "Dispose");

			if (this.myRangedTimeSeries != null) {
				// Removing handlers built from the same methods works because delegate equality
				// compares target and method.
				this.myRangedTimeSeries.StatusChangedEvent -= myRangedTimeSeries_StatusChangedEvent;
				this.myRangedTimeSeries.DataReady -= new EventHandler(myRangedTimeSeries_DataReady);
				this.myRangedTimeSeries.BarsArrived -= new EventHandler(myRangedTimeSeries_BarsArrived);
				this.myRangedTimeSeries.ClearAllData -= myRangedTimeSeries_ClearAllData;
				this.myRangedTimeSeries.DecrementRefCount();
			}
		}

		#region For testing

		public List<DateTime> CalculateCurrentTimeline() {

			return this.calculateTimeline();
		}

		public List<DateTime> CalculateBarsArrivedTimeline() {

			// Each early return covers a source with nothing arrived yet, no series or no bars,
			// and yields an empty list.
			if (this.myRangedTimeSeries.LastBarArrived == DateTime.MinValue) {
				return new List<DateTime>();
			}

			if (this.myRangedTimeSeries.Series == null) {
				return new List<DateTime>();
			}

			if (this.myRangedTimeSeries.FirstBar == DateTime.MinValue || this.myRangedTimeSeries.LastBar == DateTime.MinValue) {
				return new List<DateTime>();
			}

			// Clips the timeline that a rebuild would produce to the window of bars that have
			// arrived, narrowed further by the current Timeline's bounds when those are tighter.
			List<DateTime> wouldBeTimeline = calculateTimeline();

			DateTime lastTime = myRangedTimeSeries.LastBarArrived;
			if (this.LastBar != DateTime.MinValue && this.LastBar < myRangedTimeSeries.LastBarArrived) {
				lastTime = this.LastBar;
			}

			DateTime firstTime = myRangedTimeSeries.FirstBarArrived;
			if (this.FirstBar > myRangedTimeSeries.FirstBarArrived) {
				firstTime = this.FirstBar;
			}

			return wouldBeTimeline.Where(dt => dt <= lastTime && dt >= firstTime).ToList();
		}

		#endregion // For testing

		List<DateTime> calculateTimeline() {

			// An explicit timeline was already filtered and sorted newest first in the
			// constructor; a copy is returned so callers cannot change it.
			if (this.RequestedTimeline != null)
				return RequestedTimeline.ToList();

			List<DateTime> result = new List<DateTime>();

			if (myRangedTimeSeries.FirstBar == DateTime.MinValue || myRangedTimeSeries.LastBar == DateTime.MinValue) {
				return result; // return empty timeline
			}

			if (!this.Fill.HasValue) {
				// No-fill mode lists only bars the source really has, walking back from iterator
				// index 0. When called from createTimeline, Timeline is null, so FirstBar is
				// MinValue and the FirstBar checks pass for every bar.
				TimeSeriesIterator iter = this.myRangedTimeSeries.GetIterAt(0);
				if( iter.Time != DateTime.MinValue && iter.Time != DateTime.MaxValue ) {
					// Skips newest bars that fail the filters or range, so the collection loop
					// starts at a valid bar.
					while (!this.isDateTimeValid(iter.Time)) {
						if (iter.Time >= this.FirstBar) {
							if (!iter.Decrement())
								break; // Somehow we have no valid bars so let's exit gracefully
						}
						else {
							break;
						}
					}

					while (true) {

						if (iter.Time >= this.FirstBar) {
							if (this.isDateTimeValid(iter.Time) && iter.Time != DateTime.MinValue)
								result.Add(iter.Time);
						}

						if (!iter.Decrement()) {
							break;
						}

						// While the walk is at or after the start, or inside the start bar, it
						// keeps collecting. Past that point it stops at once with no bar count, or
						// when the count is reached. With no start and a count of 3, three valid
						// bars are added.
						if (RequestedStartTime != DateTime.MinValue) {
							if (iter.Time >= RequestedStartTime) {
								continue;
							}
							else if (Aggregation.IsInsideBar(iter.Time, RequestedStartTime)) {
								continue;
							}
						}

						if (RequestedBarCount == 0) {
							break;
						}
						else if (result.Count >= RequestedBarCount) {
							break;
						}
					}
				}
			}
			else if (RequestedEndTime != DateTime.MinValue) {
				// Fill mode with an end builds every valid aggregated time backwards from the end,
				// including times the source has no data for.
				DateTime dt = RequestedEndTime;

				if (RequestedEndTime == DateTime.MaxValue) {
					// User specified startmonth > endmonth so set to UtcNow
					dt = DateTime.UtcNow;
				}

				dt = Aggregation.TruncateDateTime(dt, myRangedTimeSeries.WeeklyBarDay);
				if (!this.isDateTimeValid(dt)) {
					dt = this.decrementDateTimeToNextValid(dt);
				}

				while (true) {
					if (dt != DateTime.MinValue) {
						if (RequestedStartTime == DateTime.MinValue || dt >= RequestedStartTime || Aggregation.IsInsideBar(dt, RequestedStartTime)) {

							result.Add(dt);
						}
					}

					dt = this.decrementDateTimeToNextValid(dt);
					if (dt == DateTime.MinValue)
						break;

					// With neither start nor count, filling runs back to the first arrived bar,
					// including the bar that contains it.
					if (this.isAllBars()) {
						if (dt >= myRangedTimeSeries.FirstBarArrived) {
							continue;
						}
						else if (Aggregation.IsInsideBar(dt, myRangedTimeSeries.FirstBarArrived)) {
							continue;
						}
					}

					// Until the count is met the loop goes on, even past the requested start, and
					// postProcess trims the extra entries afterwards.
					if (RequestedBarCount != 0 && result.Count < RequestedBarCount) {
						continue;
					}

					if (RequestedStartTime != DateTime.MinValue) {
						if (dt >= RequestedStartTime) {

						}
						else if (Aggregation.IsInsideBar(dt, RequestedStartTime)) {
							// No break, keep going
						}
						else {
							break; // Out of loop
						}
					}
					else {
						break;  // All bars
					}
				}
			}
			else { // Forwards

				// Fill without an end walks forward from the start and stops past the source's
				// LastBar or at the bar count. This branch produces oldest-first order. If no
				// start is known, dt stays MinValue and the result stays empty.
				DateTime dt = this.RequestedStartTime;
				if (!this.isDateTimeValid(dt)) {
					dt = this.incrementDateTimeToNextValid(dt);
				}

				do {
					if (dt != DateTime.MinValue) {
						result.Add(dt);
					}

					dt = this.incrementDateTimeToNextValid(dt);
				}
				while (dt != DateTime.MinValue && result.Count < RequestedBarCount);
			}

			result = postProcess(result);

			return result;
		}

		bool isAllBars() {

			// True when there is neither a start nor a bar count, meaning all bars are wanted.
			return this.RequestedStartTime == DateTime.MinValue && this.RequestedBarCount == 0;
		}

		List<DateTime> postProcess(List<DateTime> result) {

			// Lists with no positive count, or exactly the requested count, pass unchanged.
			// Otherwise a list of five with a count of 3 keeps the first three when a start is
			// defined and the last three when it is not. Shorter lists pass through untrimmed.
			if (RequestedBarCount <= 0) {
				return result;
			}

			if (RequestedBarCount > 0 && result.Count == RequestedBarCount) {
				return result;
			}

			if (Value.IsDefined(RequestedStartTime)) {
				return result.Take(RequestedBarCount).ToList();
			}
			else {
				return result.Reverse<DateTime>().Take(RequestedBarCount).Reverse<DateTime>().ToList();
			}
		}

		void createTimeline() {
			// Nulled first so FirstBar and related properties read as empty while
			// calculateTimeline runs.
			this.Timeline = null;
			this.Timeline = calculateTimeline();
			Log.Debug("Created FTS timeline with {0} values", this.Timeline.Count);
		}

		List<DateTime> filterTimeline(List<DateTime> timeline) {

			if (timeline == null) {
				return null;
			}

			// Invalid times are dropped and the rest are sorted newest first, the order used by
			// FirstBar, LastBar and isDateTimeInsideRequestedBars.
			return timeline.Where(dt => this.isDateTimeValid(dt)).OrderByDescending(dt => dt).ToList();
		}

		internal DateTime decrementDateTimeToNextValid(DateTime current) {

			// MinValue is the "no earlier valid time" result; callers end their loops on it.
			if (myRangedTimeSeries.FirstBar == DateTime.MinValue || myRangedTimeSeries.LastBar == DateTime.MinValue) {
				return DateTime.MinValue;
			}

			// Without fill, the walk never goes before the source's first bar; with fill it may.
			if (current == DateTime.MinValue || current < myRangedTimeSeries.FirstBar && !this.Fill.HasValue) {
				return DateTime.MinValue;
			}

			current = this.Aggregation.TruncateDateTime(current, myRangedTimeSeries.WeeklyBarDay);

			// Steps back one aggregation period at a time. Times rejected only by the masks are
			// skipped, for example Saturday and Sunday under a weekday mask, so a walk from Monday
			// lands on Friday. Leaving the requested range ends the walk. With an explicit
			// timeline, any time not in the list also ends it.
			while (true) {

				current = this.Aggregation.IncrementDateTime(current, -1);
				if (this.isDateTimeValid(current)) {
					break;
				}

				if (!this.isDateTimeInsideRequestedBars(current)) {
					return DateTime.MinValue;
				}
			}

			return current;
		}

		internal DateTime incrementDateTimeToNextValid(DateTime current) {

			if (myRangedTimeSeries.FirstBar == DateTime.MinValue || myRangedTimeSeries.LastBar == DateTime.MinValue) {
				return DateTime.MinValue;
			}

			// Going forward is bounded by the source's LastBar rather than by the requested range.
			if (current == DateTime.MinValue || current > myRangedTimeSeries.LastBar) {
				return DateTime.MinValue;
			}

			current = this.Aggregation.TruncateDateTime(current, myRangedTimeSeries.WeeklyBarDay);

			while (true) {

				current = this.Aggregation.IncrementDateTime(current, 1);

				// Stepping beyond LastBar yields MinValue, which ends the forward loop in
				// calculateTimeline.
				if (current > myRangedTimeSeries.LastBar) {

					current = DateTime.MinValue;
					break;
				}

				if (this.isDateTimeValid(current)) {
					break;
				}

			}

			return current;
		}

		internal bool isDateTimeValidForFilter(DateTime current) {
			bool result = true;
			if (!Aggregation.IsWeeklyOrGreater) { // Day of week filter doesn't apply to weekly or greater bars
				result = result && (this.DayOfWeekMask == null || (
					Aggregation.HasTime ? this.DayOfWeekMask.IsValidLocal(current) : this.DayOfWeekMask.IsValid(current)));
			}
			if (Aggregation.IsIntraday) { // Time of day filter applies to intraday bars only
				result = result && (this.TimeOfDay == null || this.TimeOfDay.Contains(current));
			}
			result = result && (this.MonthMask == null || (
				Aggregation.HasTime ? this.MonthMask.IsValidLocal(current) : this.MonthMask.IsValid(current)));

			return result;
		}

		internal bool isDateTimeInsideRequestedBars(DateTime current) {
			bool result = true;
			if (this.RequestedTimeline == null && this.RequestedEndTime != DateTime.MinValue) {
				// The range bounds count a bar that only partly overlaps the start or end bar as
				// inside, through IsInsideBar.
				result = result && (
					current <= RequestedEndTime || Aggregation.IsInsideBar(current, RequestedEndTime));
			}
			if (this.RequestedTimeline == null && this.RequestedStartTime != DateTime.MinValue) {
				result = result && (
					current >= RequestedStartTime || Aggregation.IsInsideBar(current, RequestedStartTime));
			}
			// With an explicit list a time must be in it. The exception is an open end (MaxValue),
			// which also accepts times from the list's newest entry up to now.
			result = result && (this.RequestedTimeline == null || this.RequestedTimeline.Contains(current) ||
				(RequestedEndTime == DateTime.MaxValue && current <= DateTime.UtcNow && RequestedTimeline.Count > 0 && current >= RequestedTimeline[0]));

			return result;
		}

		internal bool isDateTimeValid(DateTime current) {
			bool result = this.isDateTimeValidForFilter(current);
			result = result && this.isDateTimeInsideRequestedBars(current);
			return result;
		}

		internal bool RequestNextChunk() {
			return this.myRangedTimeSeries.RequestNextChunk();
		}
		public bool ContainsDateTimeInRange(DateTime value) {

			// Checked in order: forecast series defer to the source; then the requested start and
			// end; then the open-ended case; then the span of the current Timeline.
			if (this.myRangedTimeSeries != null && this.myRangedTimeSeries.IsWeatherForecast) {
				return this.myRangedTimeSeries.ContainsDateTime(value);
			}
			else if (Value.IsDefined(RequestedStartTime) && Value.IsDefined(RequestedEndTime)) {
				DateTime fixedStartTime = Aggregation.TruncateDateTime(RequestedStartTime, myRangedTimeSeries.WeeklyBarDay);
				if (RequestedEndTime == DateTime.MaxValue) {
					// An open end reaches the current time, and the bars holding now and the start
					// also count.
					return Is.Between(value, fixedStartTime, DateTime.UtcNow) || Aggregation.IsInsideBar(Aggregation.TruncateDateTime(DateTime.UtcNow, myRangedTimeSeries.WeeklyBarDay), value) || Aggregation.IsInsideBar(fixedStartTime, value);
				}
				else {

					DateTime fixedEndTime = Aggregation.TruncateDateTime(RequestedEndTime, myRangedTimeSeries.WeeklyBarDay);

					if (Aggregation.IsIntraday) {
						// Intraday values on dates outside the requested day span are rejected
						// before any bar-overlap test.
						if (value.Date < fixedStartTime.Date || value.Date > fixedEndTime.Date) {
							return false;
						}
					}

					return Is.Between(value, fixedStartTime, fixedEndTime) || Aggregation.IsInsideBar(fixedEndTime, value) || Aggregation.IsInsideBar(fixedStartTime, value);
				}
			}
			else if (Value.IsDefined(FirstBar) && RequestedEndTime == DateTime.MaxValue) {
				return Is.Between(value, FirstBar, DateTime.UtcNow);
			}
			else if (Value.IsDefined(FirstBar) && Value.IsDefined(LastBar)) {
				// The upper bound is one aggregation step after LastBar minus a second, for
				// example 14:59:59 for an hourly LastBar of 14:00.
				return Is.Between(value, FirstBar, Aggregation.IncrementDateTime(LastBar, 1).AddSeconds(-1));
			}
			else {
				return false;
			}
		}

		public bool ContainsDateTime(DateTime value) {

			// Only an Ok status checks the built bars; other states answer from the requested
			// range with untruncated bounds.
			if (this.StatusCode == StatusCode.Ok) {
				return this.ContainsDateTimeInBars(value);
			}
			else if (Value.IsDefined(RequestedStartTime) && Value.IsDefined(RequestedEndTime)) {
				return Is.Between(value, RequestedStartTime, RequestedEndTime);
			}
			else if (Value.IsDefined(FirstBar) && RequestedEndTime == DateTime.MaxValue) {
				return Is.Between(value, FirstBar, DateTime.UtcNow);
			}
			else {
				return false;
			}
		}

		internal bool ContainsDateTimeInBars(DateTime indexTime) {

			if (this.Timeline == null || this.Timeline.Count == 0) {
				return false;
			}

			DateTime aggDate = indexTime;
			if (Aggregation == Aggregation.Weekly || Aggregation == Aggregation.WeeklyAverage) {
				// Weekly bars are keyed by the week's start, so the value is aligned to that start
				// before the span check.
				aggDate = Aggregation.TruncateDateTime(indexTime, myRangedTimeSeries.WeeklyBarDay);
			}

			// While downloading, the timeline is incomplete, so the span check is skipped and only
			// the bar lookup decides.
			if ( StatusCode != StatusCode.Downloading ) {
				if (!Is.Between(aggDate, this.FirstBar, Aggregation.IncrementDateTime(LastBar, 1).AddSeconds(-1))) {
					// when we do intraday slices there are weird stuff at the end
					// and as long as the group of days falls within we should
					// just let it default to NaN
					return false;
				}
			}

			DateTime index = GetBarForDateTime(indexTime);

			if (this.Aggregation.AggregationType == AggregationType.Intraday) {
				if (this.Aggregation.IntradayMinutes > 1) {
					// Bars spanning several minutes match only exactly. With 5-minute bars, 10:03
					// maps to the 10:00 bar but returns false, while 10:05 returns true.
					return index != DateTime.MinValue && index == indexTime;
				}
			}

			return index != DateTime.MinValue;
		}

		internal bool ContainsDateTimeInArrivedBars(DateTime indexTime) {

			// Error status reports nothing as arrived, whatever the source holds.
			if (myRangedTimeSeries == null || this.StatusCode == StatusCode.Error) {
				return false;
			}

			return myRangedTimeSeries.ContainsInArrivedBars(indexTime);
		}

		internal DateTime GetBarForDateTime(DateTime value) {

			if ( Values == null || Values.Count == 0 ) {
				return DateTime.MinValue;
			}

			if (this.Aggregation.AggregationType == AggregationType.Weekly || this.Aggregation.AggregationType == AggregationType.WeeklyAverage) {
				// Weekly keys are looked up by the value's date without truncation, so the caller
				// must pass the week's start day.
				if (!Values.ContainsKey(value.Date)) {
					return DateTime.MinValue;
				}
				return value.Date;
			}
			else if (Aggregation.IsDailyOrGreater || 
					(Aggregation.AggregationType == AggregationType.Intraday && Aggregation.IntradayMinutes == 1) || 
					Aggregation.TickBarType == TickBarType.Seconds
					) {
				// For these aggregations, truncation gives the exact key of the bar.
				if (!Values.ContainsKey(Aggregation.TruncateDateTime(value, myRangedTimeSeries.WeeklyBarDay))) {
					return DateTime.MinValue;
				}
				return Aggregation.TruncateDateTime(value, myRangedTimeSeries.WeeklyBarDay);
			}
			else if (this.Values.ContainsKey(value)) {
				return value;
			}
			else {

				// First look at all bars that are less than or equal to the passed in value.
				// If none are, look at all valid bars that are greater than the passed in
				// value, to see if the passed in value is "inside" the bar.

				IOrderedEnumerable<DateTime> barsLessThanOrEqual = this.Values.Keys.OrderByDescending(k => k);
				DateTime? bar = barsLessThanOrEqual.FirstOrDefault(time => time <= value || Aggregation.IsInsideBar(time, value));
				if (bar.HasValue) {
					if (!Aggregation.IsInsideBar(bar.Value, value)) {
						// If passed in value is not before/greater or equal to the bar, and it's not 'inside' the bar,
						// figure out that there is no bar.
						bar = null;
					}
				}

				return bar ?? DateTime.MinValue;
			}
		}

		internal TimeSeriesFieldValues GetFieldValuesForDateTime(DateTime value) {

			DateTime key = GetBarForDateTime(value);
			if (key == DateTime.MinValue) {
				return null;
			}

			// Rejects bars matched only by containment when they are not the value's own truncated
			// bar.
			if (key != Aggregation.TruncateDateTime(value, myRangedTimeSeries.WeeklyBarDay)) {
				return null;
			}

			return this.Values[key];
		}

		/// <summary>
		/// Set to the clock time on every rebuild in updateTimeline.
		/// </summary>
		DateTime timelineLastUpdatedAt;
		/// <summary>
		/// The range this adapter was asked for; the TimeRange property returns the source's range
		/// instead.
		/// </summary>
		TimeRangeSpec myTimeRange;
		RangedTimeSeriesAdapter myRangedTimeSeries;

		// Optimization            
		DateTime previousLastBar;

	}
}
