/*
 * Builds one merged timeline of bar times for one or more symbols and exposes it as a record whose
 * BAR_TIME field reads as a '|'-joined string. The constructor splits the symbol list, gets a
 * filled time series per symbol from FilledTimeSeriesCache, and builds a timeline strategy over
 * them: calendar, union, intersection or relative. In batch mode series load in chunks of
 * MaxSymbolsPerBatch: requestNextDataChunk asks for data, BarsArrived and status events mark chunk
 * entries done, and checkChunkComplete moves on and publishes progress. DataReady and status
 * events drive fireFilteredFieldsChanged, which recalculates times, may restart the load with
 * larger bar counts, and finalizes non-floating records.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using CommonUtility;
using CommonUtility.Logger;

namespace DalleZo.Avalanche.HistoricRecord
{
  public class HistoricTimeRTDRecord : RefCountedStatusSource, Record, IdentifiedObject
  {
    public HistoricTimeRTDRecord(Kit kit, string symbol,
        EFillOption? fillOpt,
        DayOfWeekMask dowMask, Aggregation aggregation,
        TimeOfDayRange intradayTimeRange, MonthMask monthMask, 
        string timeRefType, TimelineSpec timeline, TimeRangeSpec timeRange, 
        bool forceLoadSeriesForCalendar = false, Dictionary<string, HashSet<string>> aggregatedFields = null, bool useDataTable= false)
      : base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
    {
      // Each instance takes the next ID, and holds one reference on itself until finalize or the
      // floating-refresh path in fireFilteredFieldsChanged releases it.
      ID = IdentifiedObjectHelpers<HistoricTimeRTDRecord>.GetNextID();
      IncrementRefCount();
      // need to escape because we're getting symbol using RTD which uses ';' to delimit, and when 
      // ';' is inside the consumed argument it breaks everything
      mySymbols = symbol.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
          .Select(x => StringUtility.UnescapePunctuation(x.Trim()))
          .ToList();

      // handle relative here
      List<string> symbolsRequested = new List<string>();
      List<string> symbolsIntersected = new List<string>();
      // A symbol containing "//" is split into parts. For "A//B", each part's item (its
      // ItemWithUnitOfMeasure item) goes once into both the request list and the intersect list. A
      // plain symbol goes only into the request list, and duplicates are skipped either way.
      foreach (string inputSymbolStr in mySymbols)
      {
        if (inputSymbolStr.IndexOf("//") > 0)
        {
          // its a relative or intersection symbol, so split it
          string[] symbolsToIntersect = inputSymbolStr.Split(new[] { "//" }, StringSplitOptions.RemoveEmptyEntries)
              .Select(x => x.Trim())
              .ToArray();
          foreach (string toIntersect in symbolsToIntersect)
          {
            string unitFreeItem = (new ItemWithUnitOfMeasure(toIntersect.Trim())).item;
            if (!symbolsRequested.Contains(unitFreeItem))
            {
              symbolsRequested.Add(unitFreeItem);
            }
            if (!symbolsIntersected.Contains(unitFreeItem))
            {
              symbolsIntersected.Add(unitFreeItem);
            }
          }
        }
        else if (!symbolsRequested.Contains(inputSymbolStr))
        {
          symbolsRequested.Add(inputSymbolStr);
        }
      }
      // symbols requesteds, after splitting relative per-unit things
      mySymbolsToRequest =
          symbolsRequested.Select(s => new SymbolName(s)).ToList();
      // symbols that should have the merge stratagey applied
      mySymbolsToIntersect = symbolsIntersected; ;

      // Null day-of-week and intraday masks become the unfiltered ALL and FULL values, so later
      // code can compare against those instead of checking for null.
      myAggregation = aggregation;
      myFill = fillOpt;
      myDowMask = dowMask ?? DayOfWeekMask.ALL;
      myIntradayTimeRange = intradayTimeRange ?? TimeOfDayRange.FULL;
      myMonthMask = monthMask;
      myTimeRefType = timeRefType;
      myTimeline = timeline;
      myTimeRange = timeRange;
      myKit = kit;
      myForceLoadSeriesForCalendar = forceLoadSeriesForCalendar;
      myAggregatedFields = aggregatedFields;
      myUseDataTable = useDataTable;
      Log.Invariants(this, "Created");
      // The "*" end time must be fixed before any series is requested, because the range is cloned
      // per symbol in createTimeSeriesForSymbol.
      recalculateTimeRange();

      // The first progress message is posted rather than fired directly, so FieldsChangedEvent is
      // raised on the posting thread after construction.
      MessageQueuePoster.Post(new Action(() => { fireInitialProgressMessage(); }));
      // For a forced calendar merge, the strategy is built before any series exists.
      // createTimeSeriesForSymbol then uses its calculated timeline as the predecessor for each
      // series. Weekly aggregations are excluded from this early build.
      if (myTimeline.Merge == MergingStrategy.Calendar && myForceLoadSeriesForCalendar &&
        myAggregation.AggregationType != AggregationType.Weekly &&
        myAggregation.AggregationType != AggregationType.WeeklyAverage)
      {
        createMergingStrategy();
      }
      // Batch mode creates every series but requests data only in chunks. It posts an empty
      // progress message that names the symbols of the first chunk.
      if (UseBatchMode)
      {
        createTimeSeriesManualMode();
        MessageQueuePoster.Post(new Action(() => { fireProgressChunkFinished(new List<DateTime>(), 
          currentChunk.Keys.Select(series => series.DisplaySymbolName).ToList()); }));
      }
      else
      {
        createTimeSeries();
      }
      // When no series data is needed, the calendar strategy alone yields the timeline, so the
      // strategy is built again once all series exist.
      if (!isDataRequired())
      {
        createMergingStrategy();
      }
      Log.Invariants(this, "Created");
    }

    public int ID { get; private set; }

    [LoggableInvariant]
    public EFillOption? Fill { get { return myFill; } }
    [LoggableInvariant("", 1)]
    public Aggregation Aggregation { get { return myAggregation; } }
    [LoggableInvariant]
    public DayOfWeekMask DowMask { get { return myDowMask; } }
    [LoggableInvariant]
    public MonthMask MonthMask { get { return myMonthMask;}}
    [LoggableInvariant]
    public TimeOfDayRange IntradayTimeRange { get { return myIntradayTimeRange; } }
    [LoggableInvariant("", 0)]
    public TimeRangeSpec TimeRange { get { return myTimeRange; } }
    [LoggableInvariant]
    public TimelineSpec Timeline { get { return myTimeline; } }
    [LoggableInvariant]
    public bool IsFloating { get { return myTimeRange.IsFloating; } }

    /// <summary>
    /// Are all timeseries ready to be told its time to calculate timeline?
    /// Note: it doesn't mean that timeline has been calculated,
    /// it means that we can try to calculate timeline
    /// </summary>
    [LoggableState]
    public bool AllTimeSeriesReady
    {
      // allTimeSeriesCreated keeps a partially built list from counting as ready. Once creation
      // has finished, an empty list counts as ready.
      get
      {
        lock (myFilteredTimeSeriesList.SyncRoot)
        { return allTimeSeriesCreated && myFilteredTimeSeriesList.All(fts => fts.IsDataReady()); }
      }
    }

    [LoggableState]
    public bool DataReady
    {
      get
      {
        // Calendar merges that need no series data are ready at once. All other merges wait for
        // every series.
        return (!isDataRequired()) || AllTimeSeriesReady;
      }
    }


    [LoggableState(typeof(CommonUtility.SimpleListLogFormatter))]
    public List<DateTime> CurrentTimes
    {
      get {
        return currentTimes;
      }
    }

    /// <summary>
    /// Times uses the same lazily computed list as DateTimes, formatted by dateTimeToString. It
    /// returns null while the data is not ready.
    /// </summary>
    public List<string> Times
    {
      get
      {
        if (!DataReady) return null;

        return DateTimes.Select(time => dateTimeToString(time)).ToList();
      }
    }

    [LoggableState(typeof(CommonUtility.SimpleListLogFormatter))]
    public List<DateTime> DateTimes
    {
      get
      {
        if (!DataReady) return null;

        // The timeline is computed on first read only. Later refreshes go through
        // fireFilteredFieldsChanged or ReadField.
        if (myCalculatedTimes == null)
        {
          recalculateTimes();
        }
        return myCalculatedTimes;
      }
    }

    public bool SetFidAll
    {
      get
      {return mySetFidAll;}
      set
      {
        // The value is pushed to each existing series' ranged series. Series created later are not
        // changed by this setter.
        mySetFidAll = value;
        foreach(var ts in myFilteredTimeSeriesList)
        {
          ts.RangedTimeSeries.SetFieldsAll = value;
        }

      }
    }
    [LoggableState(typeof(CommonUtility.SimpleListLogFormatter))]
    public List<FilledTimeSeriesAdapter> SecurityTimeSeriesList
    {
      get
      {
        // The list is copied under its lock so callers can enumerate it while handlers add to or
        // clear the original.
        lock (myFilteredTimeSeriesList.SyncRoot) { return myFilteredTimeSeriesList.ToList(); }
      }
    }

    private bool isDataRequired()
    {
      // Series data is needed for every non-calendar merge. A calendar merge still needs it for an
      // all-values range, when loading is forced, or for weekly and weekly-average aggregation.
      return myTimeline.Merge != MergingStrategy.Calendar || isAllValues() || myForceLoadSeriesForCalendar ||
        myAggregation.AggregationType == AggregationType.Weekly || myAggregation.AggregationType == AggregationType.WeeklyAverage;
    }

    /// <summary>
    /// Returns now time in specified timezone
    /// </summary>
    private DateTime getNow()
    {
      lock (myFilteredTimeSeriesList.SyncRoot)
      {
        // The result is the later of the UTC clock and the latest LastBarArrived of any series.
        // With no series, MinValue makes UtcNow win.
        DateTime maxEnd = myFilteredTimeSeriesList.Count > 0 ? myFilteredTimeSeriesList.Max(
            fts => fts.RangedTimeSeries != null ? fts.RangedTimeSeries.LastBarArrived : DateTime.MinValue) : DateTime.MinValue;
        return DateTime.UtcNow > maxEnd ? DateTime.UtcNow : maxEnd;
      }
    }

    private DateTime incrementDateTime(DateTime current, int delta)
    {
      // The choice to step manually is made on the first call and cached, since the masks and
      // aggregation it reads do not change afterwards.
      if (!shouldIncrementManually.HasValue)
      {
        var containsDayOfWeekDisallowed = !(myDowMask == DayOfWeekMask.ALL);
        // A month mask with all 12 months, or with none, counts as no month filtering.
        var containsMonthFiltering = myMonthMask != null && !(myMonthMask.MonthList.Count == 12 || myMonthMask.MonthList.Count == 0);
        var containsTimeFiltering = myIntradayTimeRange != null && !myIntradayTimeRange.IsFull;
        // Manual stepping is needed when a filter can skip periods that
        // Aggregation.IncrementDateTime alone would land on. Examples are a day-of-week or month
        // mask for daily bars, a month mask for weekly-or-greater bars, and any mask or
        // time-of-day range for intraday bars.
        var incrementManually =
          (Aggregation.AggregationType == AggregationType.Daily && (containsMonthFiltering || containsDayOfWeekDisallowed)) ||
          (Aggregation.IsWeeklyOrGreater && containsMonthFiltering) ||
          (Aggregation.IsIntraday && (containsMonthFiltering || containsDayOfWeekDisallowed || containsTimeFiltering));
        shouldIncrementManually = incrementManually;
      }
      if (!shouldIncrementManually.Value)
      {
        return Aggregation.IncrementDateTime(current, delta);
      }

      // Manual mode moves one unit at a time and reapplies the filters after each step. For delta
      // -3, factor is -1, and the loop runs three times, each time stepping back one bar and then
      // letting ApplyFilters move past excluded times.
      int count = 0;
      int factor = Math.Sign(delta);
      DateTime result = current;
      for (; count < Math.Abs(delta); count++)
      {
        result = Aggregation.IncrementDateTime(result, factor);
        result = FilterUtils.ApplyFilters(result, factor, Aggregation, 
            myMonthMask, myDowMask, myIntradayTimeRange);
      }
      return result;
    }

    private DateTime CalculatedEndTime
    {
      get
      {
        // The range is resolved against getNow and the filter-aware incrementDateTime, so
        // bar-count ranges count only bars that survive the masks.
        return myTimeRange.CalculateEndTime(new GetDateTimeNow(getNow), new IncrementDateTime(incrementDateTime));
      }
    }
    private DateTime CalculatedStartTime
    {
      get
      {
        return myTimeRange.CalculateStartTime(new GetDateTimeNow(getNow), new IncrementDateTime(incrementDateTime));
      }
    }

    private void recalculateTimeRange()
    {
      // DateTime.MaxValue marks an open end. It is pinned to the current UTC time at construction.
      if (myTimeRange.EndTime.HasValue && myTimeRange.EndTime.Value == DateTime.MaxValue)
      {
        // "*"
        myTimeRange.EndTime = DateTime.UtcNow;
      }
    }
    
    private void createMergingStrategy()
    {
      switch (myTimeline.Merge)
      {
        case MergingStrategy.Calendar:
          // The calendar strategy gets a snapshot of the current series list, so it is rebuilt
          // whenever that list must be reflected, as after a floating DataReady.
          lock (myFilteredTimeSeriesList.SyncRoot)
          {
            myTimelineStrategy = new CalendarTimelineStrategy(myTimeRange, myAggregation, myFilteredTimeSeriesList.Cast<RangedTimeSeries>().ToList(), myMonthMask, myDowMask, myIntradayTimeRange);
          }
          // when there is a constraint on the data (eg dowmask/monthmask/etc) then we don't want to force the FTS to be calculated
          // so wait until the above createMergingStrategy has been called, then start be byl calling the OnFTS to recalculate the timeline
          if (!myForceLoadSeriesForCalendar)
          {
            // A null-sender status change is posted so the timeline is calculated once the
            // strategy exists, without waiting for a series event.
            MessageQueuePoster.Post(new StatusChanged(OnFilteredTimeSeriesStatusChanged), new object[] { null });
          }
            // Floating calendar records are refreshed by CalendarTimer until finalize unregisters
            // them.
            if (IsFloating)
          {
            CalendarTimer.Register(this);
          }
          break;
        case MergingStrategy.Union:
          lock (myFilteredTimeSeriesList.SyncRoot)
          {
            myTimelineStrategy = new UnionTimelineStrategy(myTimeRange, myFilteredTimeSeriesList.Cast<RangedTimeSeries>().ToList(), mySymbols, myAggregation, myDowMask);
          }
          break;
        case MergingStrategy.Intersection:
          lock (myFilteredTimeSeriesList.SyncRoot)
          {
            myTimelineStrategy = new IntersectionTimelineStrategy(myTimeRange, myFilteredTimeSeriesList.Cast<RangedTimeSeries>().ToList(), myAggregation, myDowMask);
          }
          break;
        // Only the first symbol decides the relative case. Without "//" the first series is used
        // alone through a union strategy.
        case MergingStrategy.Relative:
          if (mySymbols[0].IndexOf("//") < 0)
          { // single symbol 
            lock (myFilteredTimeSeriesList.SyncRoot)
            {
              myTimelineStrategy = new UnionTimelineStrategy(myTimeRange,
                myFilteredTimeSeriesList.Cast<RangedTimeSeries>().Take(1).ToList(), null, myAggregation, myDowMask); //single series, so no intersecton needed
            }
          }
          else
          {
            // this is a relative symbol, like "ESU10//NQU10"
            List<string> symbolsToIntersect =
              StringUtility.UnescapePunctuation(mySymbols[0].ToUpperInvariant()).Split(new[] { "//" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            List<RangedTimeSeries> seriesToIntersect = new List<RangedTimeSeries>();
            lock (myFilteredTimeSeriesList.SyncRoot)
            {
              foreach (var fts in myFilteredTimeSeriesList)
              {
                if (symbolsToIntersect.IndexOf(fts.SymbolName) >= 0)
                {
                  seriesToIntersect.Add(fts);
                }
              }
            }
            myTimelineStrategy = new IntersectionTimelineStrategy(myTimeRange, seriesToIntersect, myAggregation, myDowMask);
          }
          break;
        default: break;
      }
    }
    
    private string[] GetFieldsForSymbol(string symbol)
    {
      // Returns null when no aggregated fields were given or the symbol has none. This tells
      // createTimeSeriesForSymbol to request no extra fields.
      if (myAggregatedFields == null || !myAggregatedFields.ContainsKey(symbol))
        return null;
      return myAggregatedFields[symbol].ToArray();
    }

    private bool isAllValues()
    {
      // A range with no bar count and no defined start means all available values.
      return myTimeRange.BarCount == 0 && !myTimeRange.IsStartDefined;
    }

    private void createTimeSeriesManualMode()
    {
      // The first series, up to MaxSymbolsPerBatch minus the entries already in currentChunk, are
      // seeded with their readiness. This happens directly on the posting thread, or through a
      // posted action from any other thread.
      int currentNumRequested = currentChunk.Count;
      foreach (var symbol in mySymbolsToRequest)
      {
        var fts = createTimeSeriesForSymbol(symbol, mySymbolsToIntersect.Contains(symbol.Decoded), GetFieldsForSymbol(symbol.Decoded), myTimeRefType);
        if (currentNumRequested++ < MaxSymbolsPerBatch)
        {
          if (MessageQueuePoster.IsPostingThread)
          {
            currentChunk[fts] = fts.IsDataReady();
          }
          else
          {
            MessageQueuePoster.Post(new Action(() =>
            {
              currentChunk[fts] = fts.IsDataReady();
            }));
          }
        }
      }
      // The strategy is built only after every series exists, so it sees the full list before the
      // first chunk is requested.
      allTimeSeriesCreated = true;
      createMergingStrategy();
      requestNextDataChunk();
      // The first completion check runs on the posting thread, immediately or posted, because
      // ready series may never raise BarsArrived.
      if (MessageQueuePoster.IsPostingThread)
      {
        checkChunkComplete();
      }
      else
      {
        MessageQueuePoster.Post(new Action(() => { checkChunkComplete(); }));
      }
    }

    private void requestNextDataChunk()
    {
      Log.Info(this, "Requesting next data chunk");
      // Each call starts a fresh chunk. Entries from the previous chunk are dropped, whatever
      // their state.
      currentChunk.Clear();
      List<FilledTimeSeriesAdapter> list;
      lock (myFilteredTimeSeriesList.SyncRoot)
      {
        list = myFilteredTimeSeriesList.ToList();
      }
      // Nothing is requested when there are no series or none of them is in manual mode.
      if (list.Count == 0 || list.All(fts => !fts.ManualMode))
      {
        return;
      }
      bool noSymbolsFoundReady;
      do
      {
        // The window starts at symbolsAutomatonIndex and holds at most MaxSymbolsPerBatch series.
        // With 25 symbols and a batch size of 10, the windows are 0–9, 10–19 and 20–24. When the
        // end reaches the symbol count, the index wraps to 0.
        int lastIndex = Math.Min(Math.Min(mySymbolsToRequest.Count, list.Count), symbolsAutomatonIndex + MaxSymbolsPerBatch);
        for (var symbolIdx = symbolsAutomatonIndex; symbolIdx < lastIndex; symbolIdx++)
        {
          FilledTimeSeriesAdapter fts = list[symbolIdx];
          // Only manual-mode series still missing data are added. Ready ones are skipped, so a
          // window can yield an empty chunk.
          if (!fts.IsDataReady() && fts.ManualMode)
          {
            currentChunk[fts] = false;
            fts.RequestNextChunk();
          }
        }

        if (lastIndex == mySymbolsToRequest.Count)
        {
          symbolsAutomatonIndex = 0;
          allTimeSeriesCreated = true;
        }
        else
        {
          symbolsAutomatonIndex = lastIndex;
        }

        if (AllTimeSeriesReady)
        {
          break;
        }

        // The loop moves to the next window while the chunk is empty. It stops once every manual
        // series is ready after a full pass, so it cannot spin forever.
        noSymbolsFoundReady = allTimeSeriesCreated && list.All(fts => fts.IsDataReady() || !fts.ManualMode);
      }
      while (currentChunk.Count == 0 && !noSymbolsFoundReady);

      // A completion check is posted because BarsArrived may fire before every chunk entry is
      // registered.
      if (currentChunk.Count > 0)
      {
        Log.Info(this, "Requested data for " + string.Join(", ", currentChunk.Keys.Select(fts => fts.SymbolName + " at " + fts.RequestedEndTime)));
        MessageQueuePoster.Post(new Action(() =>
        {
          checkChunkComplete();
        }));
      }
    }

    private void createTimeSeries()
    {
      foreach (var symbol in mySymbolsToRequest)
      {
        createTimeSeriesForSymbol(symbol, mySymbolsToIntersect.Contains(symbol.Decoded), GetFieldsForSymbol(symbol.Decoded), myTimeRefType);
      }
      allTimeSeriesCreated = true;
      createMergingStrategy();
    }
    
    bool? shouldIncrementManually = null;

    private FilledTimeSeriesAdapter createTimeSeriesForSymbol(SymbolName symbol, bool isIntersected, string[] fields, string timeRefType) 
    {
      Log.Debug(this, "createTimeSeriesForSymbol: " + symbol.Decoded + ", for fields " + (fields == null ? "<null>" : string.Join(", ", fields)));
      // The predecessor timeline exists only for forced calendar merges, and only if the strategy
      // was built early in the constructor.
      List<DateTime> predecessor = (myTimeline.Merge == MergingStrategy.Calendar && myForceLoadSeriesForCalendar) ? myTimelineStrategy?.CalculateTimeline() : null;
      TimeRangeSpec rangeToUse = myTimeRange.Clone();
      if (rangeToUse.BarCount != 0 && (myTimeline.Merge == MergingStrategy.Intersection | isIntersected))
      {
        // if we have an intersection and bar count is defined we want to load more bars from every

        // by default load more 1/5th of barCount, but not more than 5
        var times = 2;
        if (myAggregation.AggregationType == AggregationType.Intraday && myAggregation.IntradayMinutes < 10)
        {
          // small BarWidth requires more data due to footer bars
          times = 2 * 2;
        }
        // For BarCount 100 on a daily intersection with restartCount 0, the count becomes 100 +
        // min(20, 5) = 105 and then 105 × 1 × 2 = 210. With intraday bars under 10 minutes, the
        // multiplier 4 gives 420.
        rangeToUse.BarCount += Math.Min(rangeToUse.BarCount / 5, 5);
        // every time data is insufficient we load even more 
        rangeToUse.BarCount *= (restartCount + 1) * times;
      }
      // The fetch-time fill option is passed only for calendar merges. Other merges fetch without
      // filling.
      EFillOption? fetchLiteralFillOption = myFill;
      if (myTimeline.Merge != MergingStrategy.Calendar)
      {
        fetchLiteralFillOption = null;
      }

      // Fill options are mapped by merge type. ForwardEnd stays ForwardEnd for calendar merges and
      // becomes Forward otherwise. Forward becomes ForwardCalendar for calendar merges and stays
      // Forward otherwise. Every other option is passed unchanged.
      EFillOption? literalFillOption = myFill;
      if (myFill == EFillOption.ForwardEnd)
      {
        // forward-end filling is kept for calendar merges, otherwise plain forward filling is used
        literalFillOption =
          myTimeline.Merge == MergingStrategy.Calendar
          ? EFillOption.ForwardEnd
          : EFillOption.Forward;
      }
      else if (myFill == EFillOption.Forward)
      {
        literalFillOption =
          myTimeline.Merge == MergingStrategy.Calendar
          ? EFillOption.ForwardCalendar
          : EFillOption.Forward;
      }

      // The symbol is trimmed and upper-cased with the invariant culture. The relative strategy
      // compares series names against upper-cased symbol parts.
      var fts = FilledTimeSeriesCache.Instance.GetFilledTimeSeries(myKit,
          symbol.Decoded.Trim().ToUpper(CultureInfo.InvariantCulture),
          rangeToUse, myAggregation, fetchLiteralFillOption, literalFillOption, myIntradayTimeRange, myDowMask, myMonthMask, timeRefType,
          predecessor, fields, UseBatchMode);
      // Aggregated fields are requested explicitly for non-intraday aggregations only.
      if (fields != null && myAggregation.AggregationType != AggregationType.Intraday)
      {
        foreach (var field in fields)
        {
          fts.RequestField(field);
        }
      }
      fts.DataReady += new EventHandler(filteredTimeSeries_DataReady);
      fts.StatusChangedEvent += new StatusChanged(OnFilteredTimeSeriesStatusChanged);
      lock (myFilteredTimeSeriesList.SyncRoot)
      {
        myFilteredTimeSeriesList.Add(fts);
      }
      // A series that is already finished raises no further status events. The handler is posted
      // once here so chunk tracking and release still happen for it.
      if (fts.StatusCode == StatusCode.Ok || fts.StatusCode == StatusCode.Error)
      {
        // if fts is in error, then we need to fire the statusChangedEvent here a.k.a once - there won't be any
        // more statuschanged events (which is where usually we release the FTS when floating)
        MessageQueuePoster.Post(new StatusChanged(OnFilteredTimeSeriesStatusChanged), fts);
      }
      // BarsArrived is subscribed only for manual-mode series, since only those take part in chunk
      // requests.
      if (fts.ManualMode)
      {
        fts.BarsArrived += new EventHandler(filteredTimeSeries_BarsArrived);
      }
      return fts;
    }

    private void filteredTimeSeries_BarsArrived(object sender, EventArgs e)
    {
      Log.Event(this, "FTS BarsArrived");
      if (!UseBatchMode) { 
        // ignore events when not in batch mode
        return;
      }

      // A series that is not in the current chunk only triggers a completion check. Its flag is
      // not set.
      FilledTimeSeriesAdapter fts = sender as FilledTimeSeriesAdapter;
      if (currentChunk.ContainsKey(fts))
      {
        currentChunk[fts] = true;
      }
      MessageQueuePoster.Post(new Action(() =>
      {
        checkChunkComplete();
      }));
    }

    /// <summary>
    /// Check if all data from the last chunk is loaded, so it's time to request a next chunk,
    /// or if it's time to fire final timeline recalculation.
    /// </summary>
    private void checkChunkComplete()
    {
      if (finalized) return;
      // Keys are copied first because the chunk can change while they are checked. An entry counts
      // as done if it is flagged or its series now reports data ready.
      if (currentChunk.Keys.ToArray().All(kvp => currentChunk[kvp] || kvp.IsDataReady()))
      {
        // all symbols are calculated, time to merge timelines
        Log.Info(this, "All timeseries downloaded for current chunk, creating temporary timeline");
        // The next chunk is requested before the temporary timeline is built, so loading continues
        // while it is calculated.
        requestNextDataChunk();
        bool allFtsDataReady = false;
        lock (myFilteredTimeSeriesList.SyncRoot)
        {
          // The temporary timeline is computed only when every series has data or is in error and
          // creation has finished. Otherwise an empty list is reported.
          allFtsDataReady = myFilteredTimeSeriesList.All(fts => fts.RangedTimeSeries.Series != null || fts.StatusCode == StatusCode.Error); 
          currentTimes = allTimeSeriesCreated && allFtsDataReady && myTimelineStrategy != null ? myTimelineStrategy.CalculateTimeline() : new List<DateTime>();
          fireProgressChunkFinished(currentTimes, 
            currentChunk.Keys.Select(series => series.DisplaySymbolName).ToList()); 
        }
      }
      else
      {
        if (currentChunk.Count == 0)
        {
          Log.Debug(this, "Chunk is empty");
          return;
        }
        int markedFinished = currentChunk.Where(kvp => kvp.Value).Count();
        // At least one entry here is unflagged and not ready, so First always finds a match.
        string notCompletedSymbol = currentChunk.First(kvp => !kvp.Value).Key.SymbolName;
        Log.Info(this, "{0} completed, {1} and {2} more still to finish", markedFinished,
            notCompletedSymbol, Math.Max(0, currentChunk.Count - markedFinished - 1));
      }

      // Non-floating records release their series and themselves once all series are ready,
      // whichever branch ran.
      if (canReleaseSeries())
      {
        finalize(StatusCode.Ok, new SimpleStatusDescription("Ok"));
      }
    }

    private void fireInitialProgressMessage()
    {
      // The progress string has the form "__PROGRESS__|-1|-1|-1|Request received on the
      // publisher". The -1 values mean no bar counts are known yet.
      progressMessage = string.Join("|", "__PROGRESS__", -1, -1, -1, "Request received on the publisher");
      if (FieldsChangedEvent != null)
      {
        FieldsChangedEvent(this, new[] { StandardRecordFields.BAR_TIME });
      }
    }

    private void fireProgressChunkFinished(List<DateTime> currentTimeline, List<string> nextSymbols)
    {
      // The total is the requested bar count. Without one, it is the distance between the range's
      // calculated start and end, in calculateDistance units.
      int maxBars = myTimeRange.BarCount > 0 ? myTimeRange.BarCount : calculateDistance(myTimeRange.CalculatedStartTime, myTimeRange.CalculatedEndTime);
      int barsCalculated = currentTimeline.Count > 0 ? calculateDistance(currentTimeline[0], currentTimeline[currentTimeline.Count - 1]) : 0;

      if (barsCalculated > 0)
      {
        // don't log empty times: upon updates it takes ~1m to calculate timeline,
        // which means that during this 1 m we receive many RTD updates that do not 
        // contain updates and they cause this info to be logged over and over.
        Log.Info(this, "Chunk {2} of {3} ({4} timeline rows) finished, timeline ranges from {0} to {1}",
          currentTimeline[0], currentTimeline[currentTimeline.Count - 1], barsCalculated, maxBars, currentTimeline.Count);
      }

      // Fields are: marker, total bars, bars covered by the current timeline, timeline rows, and
      // the next chunk's symbols joined by ';'. ReadField hands the string out once.
      progressMessage = string.Join("|", "__PROGRESS__", maxBars, barsCalculated, currentTimeline.Count, string.Join(";", nextSymbols));
      if (FieldsChangedEvent != null)
      {
        FieldsChangedEvent(this, new[] { StandardRecordFields.BAR_TIME });
      }
    }

    /// <summary>
    /// The unit depends on the aggregation: minutes for intraday, seconds for seconds-based tick
    /// bars, and days otherwise. Each is rounded up, so 09:30 to 10:15 intraday gives 45, and 36
    /// hours daily gives 2.
    /// </summary>
    internal int calculateDistance(DateTime start, DateTime finish)
    {
      if (Aggregation.IsIntraday)
      {
        return (int)Math.Ceiling((finish - start).TotalMinutes);
      }
      else if (Aggregation.IsTickBar)
      {
        if (Aggregation.TickBarType == TickBarType.Seconds)
        {
          return (int)Math.Ceiling((finish - start).TotalSeconds);
        }
      }
      /* tick, daily or long are in the default case */
      return (int)Math.Ceiling((finish - start).TotalDays);
    }

    bool firedDataReady = false;
    private void filteredTimeSeries_DataReady(object sender, EventArgs e)
    {
      FilledTimeSeriesAdapter fts;
      // Events from series that clearList has already removed are ignored.
      lock (myFilteredTimeSeriesList.SyncRoot)
      {
        // return when disposed
        bool contains = myFilteredTimeSeriesList.Contains((sender as FilledTimeSeriesAdapter));
        if (!contains)
        {
          return;
        }
      }
      fts = sender as FilledTimeSeriesAdapter;
      // Once this record is in error, readiness events no longer change anything.
      if (StatusCode == StatusCode.Error)
      {
        return;
      }
      lock (myFilteredTimeSeriesList.SyncRoot)
      {
        if (myFilteredTimeSeriesList.Count(x => !x.IsDataReady()) > 0)
        {
          Log.Debug(this, "FTS DataReady, {0} symbols not ready: {1}",
              myFilteredTimeSeriesList.Count(x => !x.IsDataReady()),
              string.Join(",", myFilteredTimeSeriesList.Where(x => !x.IsDataReady()).Select(x => x.SymbolName).ToArray())
            );
        }
      }
      // need to call this again when the isDataReady changes for any of the timeseries
      // - it may need to change the timeline
      if (DataReady)
      {
        // Fields are refired only the first time, or when this series' last bar or last arrival
        // time differs from the stored snapshot. This avoids repeated recalculation for events
        // that change nothing.
        if (!firedDataReady || !myPreviousTimeSeriesEndTime.ContainsKey(fts) || myPreviousTimeSeriesEndTime[fts] != fts.LastBar ||
          !myPreviousTimeSeriesLastArrived.ContainsKey(fts) || myPreviousTimeSeriesLastArrived[fts] != fts.RangedTimeSeries.LastBarArrived)
        {
          lock (myFilteredTimeSeriesList.SyncRoot)
          {
            foreach (var i in myFilteredTimeSeriesList)
            {
              myPreviousTimeSeriesEndTime[i] = fts.LastBar;
              myPreviousTimeSeriesLastArrived[i] = fts.RangedTimeSeries.LastBarArrived;
            }
          }
          // recalc merging strategy only for floating merges
          if (myTimeRange.IsFloating)
          {
            createMergingStrategy();
          }
          fireFilteredFieldsChanged();
          firedDataReady = true;
        }
      }
    }

    public string ProgressMessage
    {
      get
      {
        return progressMessage;
      }
    }

    protected void OnFilteredTimeSeriesStatusChanged(StatusSource sender)
    {
      // The handler re-posts itself when it is called off the posting thread, and the rest runs
      // only on that thread.
      if (MessageQueuePoster.PostIfNeeded(OnFilteredTimeSeriesStatusChanged, sender))
      {
        return;
      }
      lock (myFilteredTimeSeriesList.SyncRoot)
      {
        // A null sender is the kick posted by createMergingStrategy. Any other sender must still
        // be in the list.
        if (sender != null && !myFilteredTimeSeriesList.Contains(sender as FilledTimeSeriesAdapter))
        {
          return;
        }
      }
      if (sender != null && sender.StatusCode == StatusCode.Error)
      {
        lock (myFilteredTimeSeriesList.SyncRoot)
        {
          // The record goes to Error only when every series has failed. A partial failure just
          // marks the failed chunk entry as done.
          if (myFilteredTimeSeriesList.Count > 0 && myFilteredTimeSeriesList.All(fts => fts.StatusCode == StatusCode.Error))
          {
            finalize(StatusCode.Error, new SimpleStatusDescription(""));
          }
        }
        if (currentChunk.ContainsKey(sender as FilledTimeSeriesAdapter))
        {
          currentChunk[sender as FilledTimeSeriesAdapter] = true;
        }
        MessageQueuePoster.Post(new Action(() =>
        {
          checkChunkComplete();
        }));
        return;
      }
      FilledTimeSeriesAdapter fts_ = sender as FilledTimeSeriesAdapter;
      // Non-null senders are passed on only for calendar strategies or finished series. They are
      // forwarded as BarsArrived so batch tracking sees them.
      if (sender == null 
        || (myTimelineStrategy != null && myTimelineStrategy is CalendarTimelineStrategy)
        || ( (fts_ != null) && ((fts_.StatusCode == StatusCode.Ok) || (fts_.StatusCode == StatusCode.Error)) ) )
      {
        if (sender != null)
        {
          filteredTimeSeries_BarsArrived(sender, EventArgs.Empty);
        }
        else
        {
          Log.Info(this, "FTS StatusChanged, null sender");
        }
        if (DataReady)
        {
          fireFilteredFieldsChanged();
        }
      }
    }

    bool finalized = false;
    private void finalize(StatusCode statusCode, SimpleStatusDescription statusDescription)
    {
      // The finalized flag makes this run at most once. Later chunk checks and timer callbacks
      // return early because of it.
      if(finalized)
      {
        return;
      }
      finalized = true;
      Log.Debug(this, "Finalize");
      // This undoes the CalendarTimer registration that createMergingStrategy makes for floating
      // calendar merges.
      if (IsFloating && myTimeline.Merge == MergingStrategy.Calendar)
      {
        CalendarTimer.Unregister(this);
      }
      SetStatus(statusCode, statusDescription);
      // Releases the reference the constructor took.
      DecrementRefCount();
    }

    private bool firedFieldsChanged = false;
    private void fireFilteredFieldsChanged()
    {
      if (StatusCode == StatusCode.Error)
      {
        return;
      }
      // The old list is kept so the event fires only when the times actually change.
      var previousCalculatedTimes = myCalculatedTimes;
      recalculateTimes();
      if (myCalculatedTimes != null)
      {
        // For an end-backward range, getting fewer times than BarCount means the window was too
        // short. Every series is reloaded with a larger count, at most MaxRestartCount times.
        if (myTimeRange.RangeType == TimeRangeType.EndBackward && myCalculatedTimes != null && myCalculatedTimes.Count < myTimeRange.BarCount)
        {
          // today bar
          var todayBar = myAggregation.TruncateDateTime(DateTime.UtcNow, DayOfWeek.Friday);

          lock (myFilteredTimeSeriesList.SyncRoot)
          {
            bool relaod = myFilteredTimeSeriesList.Any(fts => !fts.RangedTimeSeries.IsExhausted && (myTimeline.Merge == MergingStrategy.Calendar || !fts.ContainsDateTime(todayBar)));
            if (relaod && restartCount < MaxRestartCount)
            {
              restartLoad();
            }
          }
        }
        if (canReleaseSeries())
        {
          finalize(StatusCode.Ok, new SimpleStatusDescription("Ok"));
        }
        else
        {
          // For floating records, the constructor's reference is released once, the first time all
          // series are ready. The record then stays alive only through its other holders.
          if (AllTimeSeriesReady && IsFloating && _disposeAutomaticRefresh)
          {
            _disposeAutomaticRefresh = false;
            DecrementRefCount();
          }
          SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
        }

        // The event also fires when it has never fired, even if the times match the earlier list.
        if (previousCalculatedTimes is null
          || !myCalculatedTimes.SequenceEqual(previousCalculatedTimes)
          || !firedFieldsChanged)
        {
          if (FieldsChangedEvent != null)
          {
            FieldsChangedEvent(this, new[] { StandardRecordFields.BAR_TIME });
            firedFieldsChanged = true;
          }
        }
      }
    }

    /// <summary>
    /// Returns true if we don't need the timeseries anymore and we can release them
    /// </summary>
    private bool canReleaseSeries()
    {
      // Floating records keep their series so that new bars can extend the timeline.
      return !IsFloating && AllTimeSeriesReady;
    }

    int restartCount = 0;
    const int MaxRestartCount = 10;
    /// <summary>
    /// Called when data has been loaded, but the load did not return any earlier data,
    /// or didn't load all the data early enough
    /// </summary>
    private void restartLoad()
    {
      restartCount++;
        // Old series are unsubscribed and released before new ones are requested.
        // createTimeSeriesForSymbol applies the higher restartCount to the bar counts.
        clearFTSList();
      allTimeSeriesCreated = false;
      // Batch windows restart from the first symbol.
      symbolsAutomatonIndex = 0;
      if (UseBatchMode)
      {
        createTimeSeriesManualMode();
        MessageQueuePoster.Post(new Action(() => { fireProgressChunkFinished(new List<DateTime>(), 
          currentChunk.Keys.Select(series => series.DisplaySymbolName).ToList()); }));
      }
      else
      {
        createTimeSeries();
      }
    }

    public RecordField[] GetFields()
    {
      return new RecordField[] { StandardRecordFields.BAR_TIME };
    }

    public object ReadField(RecordField field)
    {
      // Several symbols feed the timeline, so there is no single symbol value to report.
      if (field == StandardRecordFields.SYMBOL)
      {
        return string.Empty; // multiple symbols 
      }
      if (StatusCode == StatusCode.Error)
      {
        return StatusDescriptionUtils.SafeGetText(StatusDescription);
      }
      if (field == StandardRecordFields.BAR_TIME)
      {
        Log.State(this, "ReadField");
        // While data loads, BAR_TIME returns the latest progress string once and then an empty
        // string, until a newer progress message is set.
        if (!DataReady)
        {
          Log.Debug(this, "Reading BAR_TIME as progress");
          if (!string.IsNullOrEmpty(progressMessage))
          {
            string result = progressMessage;
            progressMessage = null;
            return result;
          }
          return string.Empty;
        }
        if (myCalculatedTimes == null || myCalculatedTimes.Count == 0)
        {
          recalculateTimes();
        }
        // An empty timeline is reported as "N/A". Otherwise the DateTime values are joined with
        // '|' using default ToString formatting.
        if (myCalculatedTimes.Count == 0)
        {
          Log.Debug(this, "Reading BAR_TIME as N/A");
          return "N/A";
        }
        else
        {
          Log.Info(this, "Reading BAR_TIME, returning {0} values", myCalculatedTimes.Count);
          return string.Join("|", myCalculatedTimes);
        }
      }
      return null;
    }

    public event FieldsChangedDelegate FieldsChangedEvent;

    public bool Initialized
    {
      get { return true; }
    }

    public bool IsSnapshot { get { return false; } set { } }
    public void Refresh() { }
    public Nullable<DateTime> GetTimeAtIndex(int index)
    {
      // Returns null before the first calculation or for an index outside the list.
      if (myCalculatedTimes == null || index < 0 || index >= myCalculatedTimes.Count)
        return null;
      return myCalculatedTimes[index];
    }
    internal string dateTimeToString(DateTime time)
    {
      // Daily and longer aggregations show only the short date. Intraday, tick-bar and tick values
      // keep the time.
      if (!myAggregation.IsIntraday && !myAggregation.IsTickBar && !myAggregation.IsTick)
      {
        // lets strip all the time if not intraday
        return time.ToShortDateString();
      }
      else
      {
        return time.ToString();
      }
    }

    private List<DateTime> getLastBars()
    {
      lock (myFilteredTimeSeriesList.SyncRoot)
      {
        return myFilteredTimeSeriesList.Select(fs => fs.RangedTimeSeries.LastBarArrived).ToList();
      }
    }

    private void recalculateTimes()
    {
      if (!DataReady || myTimelineStrategy == null) return;      
      // prevent recalculating timeline if none of the lastbars hasn't been updated
      var lastBars = getLastBars();
      // The timeline is recalculated only when some series' last arrival time has changed since
      // the previous calculation, or when none exists yet.
      if (myCalculatedTimes != null && previousLastBars != null && previousLastBars.SequenceEqual(lastBars))
        return;
      myCalculatedTimes = myTimelineStrategy.CalculateTimeline();
      // Last bars are read again after the calculation for logging only; the earlier snapshot is kept, because bars can arrive while it runs.
      var lastBarsNow = getLastBars();
      if (myCalculatedTimes.Count > 0 && previousLastBars != null)
      {
        Log.Debug(this, "recalculateTimes:");
        Log.Debug(this, "-- Last bar before: {0}", 
          string.Join("", previousLastBars.Select(bar => bar.ToString())));
        Log.Debug(this, "-- Last time after recalc:" + myCalculatedTimes.Last().ToString());
        Log.Debug(this, "-- Last bar now: {0}",
          string.Join("", lastBarsNow.Select(bar => bar.ToString())));
      }
      previousLastBars = lastBars;
    }

    protected override void dispose()
    {
      Log.Debug(this, "Dispose");
      clearFTSList();
    }

    private void clearFTSList()
    {
      // Each series is unsubscribed from all three events and released under the lock before the
      // list is emptied.
      lock (myFilteredTimeSeriesList.SyncRoot)
      {
        foreach (var fts in myFilteredTimeSeriesList)
        {
          fts.BarsArrived -= new EventHandler(filteredTimeSeries_BarsArrived);
          fts.DataReady -= new EventHandler(filteredTimeSeries_DataReady);
          fts.StatusChangedEvent -= new StatusChanged(OnFilteredTimeSeriesStatusChanged);
          fts.DecrementRefCount();
        }
        // MUST make sure that when disposing we don't have any queued callbacks....
        if (MessageQueuePoster.IsPostingThread)
        {
          myFilteredTimeSeriesList.Clear();
          return;
        }
      }
      MessageQueuePoster.PostAction(() => { myFilteredTimeSeriesList.Clear(); });
    }

    internal void CalendarTimerFired()
    {
      // After finalize the timer may still call in. Such calls are ignored.
      if (finalized) 
      {
        return;
      }
      // the main thread/ widget update thread
      if (DataReady)
      {
        var lastBarsBefore = getLastBars();
        Log.Debug(this, "Last bar before firing calendar timer: {0}",
          string.Join("", lastBarsBefore.Select(bar => bar.ToString())));
        // Recalculation is posted to the posting thread, like the other handlers that call
        // fireFilteredFieldsChanged.
        MessageQueuePoster.PostAction(() => fireFilteredFieldsChanged());
      }
    }

    private string myTimeRefType;
    public static int IntradayDaysLimit = 0;
    /// <summary>
    /// Global switch for chunked loading. It is read at construction, on restart and in
    /// BarsArrived, and passed on to the cache.
    /// </summary>
    public static bool UseBatchMode = true;
    /// <summary>
    /// Upper bound on the number of series requested in one chunk.
    /// </summary>
    public static int MaxSymbolsPerBatch = 10;
    public bool mySetFidAll = false;
    /// <summary>
    /// Makes sure the floating-refresh release in fireFilteredFieldsChanged happens only once.
    /// </summary>
    bool _disposeAutomaticRefresh = true;
    private EFillOption? myFill;
    private Aggregation myAggregation;
    private DayOfWeekMask myDowMask;
    [LoggableInvariant("", -1)]
    private MonthMask myMonthMask = null;
    private TimeOfDayRange myIntradayTimeRange;
    private TimeRangeSpec myTimeRange;
    private TimelineSpec myTimeline;
    private List<string> mySymbols;
    private List<SymbolName> mySymbolsToRequest;
    private List<string> mySymbolsToIntersect;
    private TimelineStrategy myTimelineStrategy;
    private List<DateTime> myCalculatedTimes;
    private string progressMessage;
    private List<DateTime> previousLastBars;
    public string CacheKey;
    private Kit myKit;

    /// <summary>
    /// Shared by every handler and guarded through its SyncRoot.
    /// </summary>
    private SynchronizedCollection<FilledTimeSeriesAdapter> myFilteredTimeSeriesList = new SynchronizedCollection<FilledTimeSeriesAdapter>();
    private bool myForceLoadSeriesForCalendar = false;
    private List<DateTime> currentTimes = new List<DateTime>();
    /// <summary>
    /// Maps each series in the active chunk to whether it has finished. It is cleared at the start
    /// of each requestNextDataChunk.
    /// </summary>
    private ConcurrentDictionary<FilledTimeSeriesAdapter, bool> currentChunk = new ConcurrentDictionary<FilledTimeSeriesAdapter, bool>();
    /// <summary>
    /// Start of the next batch window in the series list.
    /// </summary>
    private int symbolsAutomatonIndex = 0;
    /// <summary>
    /// Stays false until every symbol has a series. It keeps AllTimeSeriesReady false during
    /// creation and restarts.
    /// </summary>
    private bool allTimeSeriesCreated = false;
    private Dictionary<RangedTimeSeries, string> myCacheKeyForRangedSeries = new Dictionary<RangedTimeSeries, string>();
    
    /// <summary>
    /// for Weekly avarage
    /// </summary>
    private Dictionary<string, HashSet<string>> myAggregatedFields;
    /// <summary>
    /// Last-bar and last-arrival snapshots per series, used by the DataReady handler to skip events
    /// that bring no new bars.
    /// </summary>
    private Dictionary<FilledTimeSeries, DateTime> myPreviousTimeSeriesEndTime = new Dictionary<FilledTimeSeries, DateTime>();
    private Dictionary<FilledTimeSeries, DateTime> myPreviousTimeSeriesLastArrived = new Dictionary<FilledTimeSeries, DateTime>();
    private bool myUseDataTable = false;
  }
}
