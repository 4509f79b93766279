/*
 * Holds one historic bar (open, high, low, close, volume, open interest and bar time) for a symbol
 * and aggregation, chosen either by an index counted back from the last bar or by a request date.
 * After the constructor normalizes the date, the bar comes from one of two sources: a TimeSeries
 * from the session, watched for status and bar-range events, or a one-off request to the session's
 * historic bars aggregator, which answers through OnBarData. With a time series,
 * CheckAndFireFieldsChangedIfNeeded compares the iterator's bar with the cached values and sends
 * listeners only the fields that changed. In date mode the series is released, and
 * TimeSeriesDisposed listeners told, once it holds bars later than the request date. Clone and
 * Dispose share one reference count, and teardown runs only when that count reaches zero.
 */
using System;
using System.Collections;

using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using com.dallezo.util;
using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using CommonUtility;
using RenviRio;

namespace com.dallezo.jmafkit.marketcenter    
{
  public class McHistoricRecord : ActiveRecord, IDisposable, StatusSource, StatusListener, TimeSeriesObserver, HistoricBarListener
  {                    
    /// <summary>
    /// StatusChanged compares statuses reported by the time series directly against these codes, so
    /// they share one scale.
    /// </summary>
    private const int STATUS_OK = 0;
    private const int STATUS_INITIALIZING = 1;
    /// <summary>
    /// A stale record still returns its cached values from the read methods, as an OK one does.
    /// </summary>
    private const int STATUS_STALE = 3;

    protected internal McSession mySession;
    protected internal RawSymbolName mySymbol;
    protected internal Aggregation myAggregation;
    protected internal int myIntradayMinutes;
    protected internal string myKey;
    protected internal bool myStrict;
    /// <summary>
    /// Bars counted back from the last bar, where 0 is the last bar itself; a negative value means
    /// the bar is chosen by myRequestDate.
    /// </summary>
    protected internal int myIndex;
    /// <summary>
    /// Zero ticks equals DateTime.MinValue, which every check here treats as "no date given".
    /// </summary>
    protected internal System.DateTime myRequestDate = new System.DateTime(0);
    /// <summary>
    /// Set once the aggregator path is taken and never reset, so from then on OnBarsInRangeChanged
    /// ignores series events.
    /// </summary>
    protected internal bool myUsingBarRequest = false;
    /// <summary>
    /// Cleared only when a reply is null or rejected; while set, Dispose unregisters this record
    /// from the aggregator.
    /// </summary>
    protected internal bool myWaitingForBarReply = false;
    protected internal TimeSeries myTimeSeries = null;
    /// <summary>
    /// Time of the newest bar seen so far, so OnBarsInRangeChanged can tell when bars were appended
    /// after it.
    /// </summary>
    protected internal System.DateTime myLastKnownLastBarTime;                 
    protected internal System.Collections.Hashtable myValues = new System.Collections.Hashtable();
    protected internal bool myIsDisposed;    
    
    private int myStatus = STATUS_INITIALIZING;
    private StatusDescription myStatusDescription = new SimpleStatusDescription("Downloading");
    
    /// <summary>
    /// Starts at 1 for the creator; each Clone adds one and each Dispose takes one away.
    /// </summary>
    private int myRefCount = 1;    
        
    /// <summary>
    /// Cached bar values stay undefined until a bar is copied in from a series iterator or an
    /// aggregator reply.
    /// </summary>
    protected internal double myOpen = Price.undefined;
    protected internal double myHigh = Price.undefined;
    protected internal double myLow = Price.undefined;
    protected internal double myClose = Price.undefined;
    protected internal int myVolume = Price.undefinedInt;
    protected internal int myOpenInterest = Price.undefinedInt;
    protected internal System.DateTime myBarTime = new System.DateTime(0);
    
    private FastVector myStatusListeners = new FastVector();
    private FastVector myListeners = new FastVector();
    protected internal FastVector myTimeSeriesDisposedListeners = new FastVector();
    
    private static readonly Logger logger = LoggerFactory.GetLogger(typeof(McHistoricRecord));
    
    /// <summary>
    /// constructor for Clonable implementation
    /// </summary>
    protected internal McHistoricRecord()
    {        
    }
    
    /// <summary>
    /// Tries to start a data source only if CheckIndexAndRequestDate accepts the arguments; if not,
    /// the record stays initializing with no source, so every read returns undefined.
    /// </summary>
    public McHistoricRecord(McSession session, RawSymbolName symbol, System.DateTime forWhen,
                          Aggregation aggregation, int intradayMinutes, int index, 
                          string key, bool strict)
    {                
      SetRecordArguments(session, symbol, forWhen, aggregation, 
        intradayMinutes, index, key, strict);
      if (CheckIndexAndRequestDate(symbol))
      {
        InitializeTimeSeries();
      }
    }            
        
    /// <summary>
    /// Stores the arguments and snaps a given date to the start time of the bar that will contain
    /// it, so later equality checks against bar times can match.
    /// </summary>
    protected internal virtual void SetRecordArguments(McSession session, RawSymbolName symbol, 
           System.DateTime forWhen, Aggregation aggregation, int intradayMinutes, int index, 
            string key, bool strict)
    {
      
      mySession = session;
      mySymbol = symbol;
      myRequestDate = forWhen;
      myIndex = index;
      myAggregation = aggregation;
      myIntradayMinutes = intradayMinutes;
      myKey = key;
      myStrict = strict;
      
      // optimize find logic for daily / weekly / monthly charts
      if (myRequestDate > DateTime.MinValue)
      {
        // Time of day is dropped; for example, 15:30 on some day becomes midnight of that day.
        myRequestDate = myRequestDate.Date;
        
        if (myAggregation == Aggregation.WEEKLY)
        {
          // Moves the date to the Thursday of its Sunday-based week: a Monday (DayOfWeek 1) gains
          // 3 days, and a Saturday (6) loses 2.
          myRequestDate = myRequestDate + TimeSpan.FromDays(4 - (int)myRequestDate.DayOfWeek);
        }
        else if (myAggregation == Aggregation.MONTHLY)
        {
          // Moves the date to the first of its month; the 17th loses 16 days.
          myRequestDate = myRequestDate - TimeSpan.FromDays(myRequestDate.Day - 1);
        }
      }
    }
        
    /// <summary>
    /// A date takes priority over an index, so the index is cleared when both are given. Only a
    /// date combined with intraday or tick aggregation is rejected.
    /// </summary>
    protected internal virtual bool CheckIndexAndRequestDate(RawSymbolName symbol)
    {
      if (myIndex >= 0 && myRequestDate > DateTime.MinValue) 
      {
        logger.info("Both index and date are given for " + symbol + " historic record, ignoring index");
        myIndex = -1;
      }
      if (myRequestDate > DateTime.MinValue)
      {
        if (myAggregation == Aggregation.INTRADAY || myAggregation == Aggregation.TICK)
        {
          logger.warn("Date parameter is supported only for Daily / Weekly / Monthly aggregations: " + symbol);
          return false;
        }
      }
      return true;
    }
     
                
    /// <summary>
    /// Uses a live series when an index is given, or when the date is recent enough that its bar
    /// may still change. Otherwise the bar is fetched once from the aggregator.
    /// </summary>
    protected internal virtual void InitializeTimeSeries()
    {      
      bool useTimeSeries = myIndex >= 0; 
      if (!useTimeSeries) 
      {            
        System.DateTime utcNow = System.DateTime.UtcNow;
        // A date after the current UTC time, such as a Thursday later in the current week, always
        // goes to the series.
        if (myRequestDate > utcNow) 
        {
          useTimeSeries = true;
        }
        else
        {
          utcNow = utcNow.Date;
          if (myAggregation == Aggregation.DAILY)
          {
            // Daily: if today UTC is day D, any request date from D-2 onward uses the series.
            utcNow = utcNow - TimeSpan.FromDays(2);
            if (myRequestDate >= utcNow)
            {
              useTimeSeries = true;
            }
          }
          else if (myAggregation == Aggregation.WEEKLY)
          {
            // Weekly: the request date, already moved to a Thursday, must be no more than 7 days
            // before today.
            utcNow = utcNow - TimeSpan.FromDays(7);
            if (myRequestDate >= utcNow)
            {
              useTimeSeries = true;
            }
          }
          else if (myAggregation == Aggregation.MONTHLY)
          {
            // Monthly: the request must fall in the current month, since the threshold is the
            // first of this month.
            utcNow = utcNow - TimeSpan.FromDays(utcNow.Day - 1);
            if (myRequestDate >= utcNow)
            {
              useTimeSeries = true;
            }
          }
        }
      }
      
      if (useTimeSeries)
      {        
        // Read only once and cached. If the session returns null, neither source is started and
        // the record stays initializing.
        myTimeSeries = TimeSeries;
        if (myTimeSeries != null)
        {          
          // The status registration routes series status to StatusChanged; the observer
          // registration routes bar events to OnTimelineChanged and OnBarsInRangeChanged.
          myTimeSeries.AddStatusListener(this);
          myTimeSeries.AddObserver(this);
        }
        
      }
      else
      {
        // this is a historical request - let historical bars aggregator deal with it
        myUsingBarRequest = true;
        // Both flags are set before the request, because OnBarData clears myWaitingForBarReply;
        // setting them afterwards would undo a reply delivered during the call.
        myWaitingForBarReply = true;
        SetStatus(STATUS_INITIALIZING, "Downloading");         
        mySession.HistoricBarsAggregator.GetHistoricBarFor(myRequestDate, 
          mySymbol.ToString(), myAggregation, this, myStrict);     
      }
    }         
    
    protected internal virtual TimeSeries TimeSeries
    {
      get
      {        
        // Asks the session for a series each time it is read; InitializeTimeSeries reads it once
        // and keeps the result.
        return mySession.GetTimeSeriesFor(mySymbol, myAggregation, myIntradayMinutes, false,
                                        true, false, false, 0, false, null, null);        
      }
    }
    
    public virtual bool UsingTimeSeries
    {
      get 
      {
        return myTimeSeries != null;
      }      
    }         
    
    
    /// <summary>
    /// Used to iterate through the fields of this record / tuple.  
    /// @return The list of active fields
    /// </summary>    
    public virtual ActiveField[] Fields {
            get {
                // A new array is built on every read. LAST and CLOSE both map to myClose. MEAN can
                // be read but is not listed, so full-field notifications never include it.
                return new ActiveField[] {
                        StandardActiveFields.OPEN,
                        StandardActiveFields.HIGH,
                        StandardActiveFields.LOW,
                        StandardActiveFields.LAST,
                        StandardActiveFields.CLOSE,
                        StandardActiveFields.BAR_TIME,
                        StandardActiveFields.BAR_DATE,
                        StandardActiveFields.VOLUME,
                        StandardActiveFields.OPEN_INT
                };
            }
        }
    
    
    public virtual int ReadIntField(ActiveField field)
    {
      // Any status other than OK or stale, including initializing, hides the cached values behind
      // undefined.
      if (myStatus != STATUS_OK && myStatus != STATUS_STALE) return Price.undefinedInt;        
        if (field == StandardActiveFields.VOLUME) {
            return myVolume;
        }
        else if (field == StandardActiveFields.OPEN_INT) {
            return myOpenInterest;
        }
      return Price.undefinedInt;
    }
    

    
    public virtual double ReadDoubleField(ActiveField field)
    {       
      if (myStatus != STATUS_OK && myStatus != STATUS_STALE) return Price.undefined;
      if (field == StandardActiveFields.OPEN) 
      {        
        return myOpen;
      } 
      else if (field == StandardActiveFields.HIGH) 
      {
        return myHigh;
      } 
      else if (field == StandardActiveFields.LOW) 
      {                
        return myLow;
      } 
      else if (field == StandardActiveFields.LAST || field == StandardActiveFields.CLOSE) 
      {        
        return myClose;
      }     
      else if (field == StandardActiveFields.MEAN) {
        // The mean is the midpoint of high and low, so high 10.5 and low 9.5 give 10; it is
        // undefined if either bound is NaN.
        if (double.IsNaN(myHigh) || double.IsNaN(myLow)) 
        {
          return Price.undefined;          
        }
        return (myHigh + myLow) / (double)2;
      }        
      return Price.undefined;
    }
    
    public virtual object ReadField(ActiveField field) 
    {
        // Routes to the typed readers, so the status gate applies to prices and counts but not to
        // bar time, which is returned in any status.
        if (field == StandardActiveFields.VOLUME || field == StandardActiveFields.OPEN_INT) 
        {
            return ReadIntField(field);
        } 
        else if (field == StandardActiveFields.OPEN || field == StandardActiveFields.HIGH ||
                 field == StandardActiveFields.LOW || field == StandardActiveFields.LAST || 
                 field == StandardActiveFields.CLOSE || field == StandardActiveFields.MEAN) 
        {
            return ReadDoubleField(field);
        } 
        else if (field == StandardActiveFields.BAR_TIME || field == StandardActiveFields.BAR_DATE) 
        {                                         
          // MC2 field time populated as a missing datetime (0000-01-01 00:00:00) for "end of day"
          // since it looks smarter and more consistent than calendar time
          if (myBarTime == DateTime.MinValue || myAggregation == Aggregation.TICK || myAggregation == Aggregation.INTRADAY) 
          {
            return myBarTime;
          }
          return myBarTime.Date;                    
        }        
        return null;                
    }   
                   
    
    /// <summary>
    /// A flag to determine if the requester has a fresh value at the tuple level.
    /// For example, if the Bid providing requester has the highest priority requster for BidPrice, 
    /// yet another lower priority BidSize requster requests Bid and sets due flag, the BidPrice flag 
    /// will be updated to have due as well.  This mechanism is meant for reliable consumption of 
    /// Flags at the tuple level .                
    /// </summary>    
    public virtual bool HasGlobalFlag(ActiveField field, ActiveFieldFlag activeFieldFlag) {
        // Global flags are not tracked, so this always reports false and ClearGlobalFlag does
        // nothing.
        return false;
    }

    public virtual void ClearGlobalFlag(ActiveField field, ActiveFieldFlag activeFieldFlag) {
    }
    
    /// <summary>
    /// Returns true is this active record has a non-null value for the give
    /// <code>ActiveField</code>.
    /// </summary>    
    public virtual bool HasValue(ActiveField field)
    {      
      // Reports which fields this record supports, not whether data has arrived. MEAN is left out
      // even though ReadDoubleField computes it.
      return field == StandardActiveFields.VOLUME ||
            field == StandardActiveFields.OPEN_INT ||
            field == StandardActiveFields.OPEN ||
            field == StandardActiveFields.HIGH ||
            field == StandardActiveFields.LOW ||
            field == StandardActiveFields.LAST ||
            field == StandardActiveFields.CLOSE ||
            field == StandardActiveFields.BAR_TIME ||
            field == StandardActiveFields.BAR_DATE;
    }
             
    
    public virtual void AddActiveRecordListener(ActiveRecordListener listener)
    {
      Param.Check(listener != null);
      myListeners.Add(listener);
    }
    
    public virtual void RemoveActiveRecordListener(ActiveRecordListener listener)
    {
      myListeners.Remove(listener);
    }             
        
    
    public virtual void AddStatusListener(StatusListener statusListener)
    {
      Param.Check(statusListener != null);
      myStatusListeners.Add(statusListener);
      // A new status listener is told the current status at once, so it need not wait for the next
      // change.
      statusListener.OnConnectedToSource(this, myStatus);
    }
    
    public virtual void RemoveStatusListener(StatusListener statusListener) 
    {
      // Removing a listener that was never added fails Param.Check instead of being ignored.
      Param.Check(myStatusListeners.Contains(statusListener));
      myStatusListeners.Remove(statusListener);
      statusListener.OnDisconnectedFromSource(this, myStatus);
    }
    
    public virtual void AddTimeSeriesDisposedListener(TimeSeriesDisposedListener tsdListener) 
    {
      Param.Check(tsdListener != null);
      myTimeSeriesDisposedListeners.Add(tsdListener);
    }
    
    public virtual void RemoveTimeSeriesDisposedListener(TimeSeriesDisposedListener tsdListener) 
    {
      if (myTimeSeriesDisposedListeners.Contains(tsdListener)) 
      {
        myTimeSeriesDisposedListeners.Remove(tsdListener);
      }
    }    
    
    protected internal virtual void FireTimeSeriesDisposed() 
    {
      // The listeners are copied first, so one of them can remove itself during the callback
      // without breaking the loop.
      FastVector listeners = new FastVector(myTimeSeriesDisposedListeners);
      for (int i = 0; i < listeners.Size; i++) 
      {
        TimeSeriesDisposedListener l = (TimeSeriesDisposedListener)listeners.Get(i);
        l.OnTimeSeriesDisposed(this, mySymbol.ToString(), myAggregation, myIntradayMinutes);
      }
    } 
    
    /// <summary>
    /// Hands back this same shared instance. Every Clone has to be matched by a Dispose, or
    /// teardown never runs.
    /// </summary>
    public virtual object Clone()
    {
      myRefCount++;
      return this;
    }
    
    public virtual bool AmISnapshotRecord()
    {
      return false;
    }        
    
    public virtual void Refresh()
    {
      // noop
    }           
    
    public virtual void Dispose()
    {
      // Teardown runs only when the count lands exactly on zero; later calls push it below zero
      // and do nothing.
      myRefCount--;
      if (myRefCount == 0)
      {                
        if (myTimeSeries != null) 
        {
          // Unhooking comes before the series is disposed, and the field is set to null before
          // listeners are told, so inside their callbacks UsingTimeSeries is already false.
          myTimeSeries.RemoveObserver(this);
          myTimeSeries.RemoveStatusListener(this);
          myTimeSeries.Dispose();
          myTimeSeries = null;       
          FireTimeSeriesDisposed();
        }
        if (myWaitingForBarReply) 
        {
          mySession.HistoricBarsAggregator.RemoveHistoricBarListener(
            mySymbol.ToString(), myAggregation, this, myStrict);
        }
        // The registry key is released last, after both data sources have been detached.
        RemoveRecordFromRegistry();              
        myIsDisposed = true;
      }
    }       
    
    protected internal virtual void RemoveRecordFromRegistry()
    {        
      mySession.RemoveHistoricRecordFromRegistry(myKey);       
    }
        
        
    public virtual int Status
    {
      get 
      {
        return myStatus;
      }
    }        
        
    public virtual StatusDescription StatusDescription
    {
      get 
      {
        return myStatusDescription;
      }
    }     
    
    public virtual void OnConnectedToSource(StatusSource source, int sourceStatus)
    {
      // Treats the status the series has on connection like a change, so an already-loaded series
      // fills the record straight away.
      StatusChanged(sourceStatus);
    }        
    
    public virtual void OnDisconnectedFromSource(StatusSource source, int sourceStatus)
    {
      // noop
    }
    
    public virtual void OnStatusChanged(StatusSource source, int oldStatus, int newStatus)
    {            
      StatusChanged(newStatus);      
    }
    
    protected internal virtual void StatusChanged(int status)
    {      
      // An initializing status is ignored; the record keeps its own initializing status until the
      // series leaves that state.
      if (status == STATUS_INITIALIZING) 
      {
        return;// wait till it is out of initializing
      }
      
      if (status != STATUS_OK) 
      {        
        // Any other non-OK status, stale for example, is copied together with the series' own
        // description.
        SetStatus(status, myTimeSeries.StatusDescription.ToString());
        return;
      }
      
      TimeSeriesIterator lastBarIt = myTimeSeries.LastBarIterator;
      // AtHead here means there is no last bar, i.e. the series is empty, so the previous known
      // time is kept.
      if (!lastBarIt.AtHead) {
        myLastKnownLastBarTime = lastBarIt.GetTime();
      }
      
      if (myIndex >= 0) 
      {
        TimeSeriesIterator iterator = IterateThroughLastBarIterator();
        if (iterator == null) 
        {      
          // index is too big - nothing to do
          return;          
        }
        CheckAndFireFieldsChangedIfNeeded(iterator);
      } 
      else 
      {
        // Looks for the newest bar at or before the request date; AtHead means the series has no
        // such bar.
        TimeSeriesIterator it = myTimeSeries.GetSmallerOrEqualIterator(myRequestDate);
        if (!it.AtHead) 
        {          
          // In strict mode only an exact start-time match fills the fields. A daily request for a
          // day without a bar lands on the day before, which is skipped.
          if (it.GetTime().Equals(myRequestDate) || !myStrict) 
          {
            CheckAndFireFieldsChangedIfNeeded(it);
          } 
          else 
          {                                 
            // do not dispose chart - could be that user makes history request when new time frame not yet arrived
            SetStatus(STATUS_OK, "Ok");
            // The fields stay as they are, still undefined if nothing was filled, but the status
            // becomes OK so readers stop waiting.
            FireFieldsChanged(Fields);
          }
          // we use last bar iterator to see if smaller or equal returned smaller entry  
          if (myTimeSeries.LastBarIterator.GetTime() > myRequestDate) 
          {            
            myTimeSeries.RemoveObserver(this);
            myTimeSeries.RemoveStatusListener(this);
            myTimeSeries.Dispose();
            myTimeSeries = null;
            FireTimeSeriesDisposed();
          }
        } 
        else 
        {
          // No bar at or before the date exists in the series, so the record falls back to a
          // one-off aggregator request, just as InitializeTimeSeries does.
          myTimeSeries.RemoveObserver(this);
          myTimeSeries.RemoveStatusListener(this);
          myTimeSeries.Dispose();
          myTimeSeries = null;
          FireTimeSeriesDisposed();
        
          // this is a historical request - let historical bars aggregator deal with it
          myUsingBarRequest = true;
          myWaitingForBarReply = true;
          SetStatus(STATUS_INITIALIZING, "Downloading");          
          mySession.HistoricBarsAggregator.GetHistoricBarFor(myRequestDate, 
            mySymbol.ToString(), myAggregation, this, myStrict);
        }
      }
    }
    
    public virtual void OnTimelineChanged(TimeSeries source, System.DateTime before, System.DateTime after)
    {
      OnBarsInRangeChanged(source, before, after);
    }
    
    /// <summary>
    /// Follows the same selection as StatusChanged's OK path, but with no fallback to the
    /// aggregator, and it tests release against the new last time passed in.
    /// </summary>
    protected internal virtual void OnLastTimeChanged(TimeSeries source, System.DateTime prevLastTime, System.DateTime newLastTime)
    {      
      if (myIndex >= 0) 
      {
        TimeSeriesIterator it = IterateThroughLastBarIterator();
        if (it == null) 
        {      
          // index is too big - nothing to do
          return;          
        }
        CheckAndFireFieldsChangedIfNeeded(it);
      } 
      else 
      {
        TimeSeriesIterator it = myTimeSeries.GetSmallerOrEqualIterator(myRequestDate);
        if (!it.AtHead) 
        {          
          if (it.GetTime().Equals(myRequestDate) || !myStrict) 
          {
            CheckAndFireFieldsChangedIfNeeded(it);          
          }                        
          // we use last bar iterator to see if smaller or equal returned smaller entry  
          if (newLastTime > myRequestDate) 
          {        
            myTimeSeries.RemoveObserver(this);
            myTimeSeries.RemoveStatusListener(this);
            myTimeSeries.Dispose();
            myTimeSeries = null;
            FireTimeSeriesDisposed();            
          }
        } 
      }
    }

    public virtual void OnBarsInRangeChanged(TimeSeries source, System.DateTime rangeFirst, System.DateTime rangeLast)
    {  
      // After switching to the aggregator the series is gone, so any late events are dropped here
      // before myTimeSeries is used.
      if (myUsingBarRequest) 
      {
        // we are waiting for time frame in HistoricChartBarAggregator after space was given for request execution
        // this also takes care of case when last time in the source TimeSeries comes
        // before HistoricChartBarAggregator allocates new HistoricRecord on top of it
        // TimeSeries is disposed for BarTimeRange query during this time
        return;
      }
      
      // Due to the ability to insert timeframes very far into history we can not let
      // shrink bars in range without last time check
      if (rangeLast > myLastKnownLastBarTime) 
      {
        TimeSeriesIterator lastBarIt = myTimeSeries.LastBarIterator;
        if (!lastBarIt.AtHead) 
        {
          System.DateTime newLastTime = lastBarIt.GetTime();
          if (newLastTime > myLastKnownLastBarTime) 
          {
            OnLastTimeChanged(source, myLastKnownLastBarTime, newLastTime);
            myLastKnownLastBarTime = rangeLast;
            return;         
          }
        }
      }
      
      // Only ranges that cover the cached bar matter. Before any bar is filled myBarTime is
      // MinValue, so only a range starting at MinValue gets through.
      if (myBarTime >= rangeFirst && myBarTime <= rangeLast) 
      {
        // data we care about could have come
        TimeSeriesIterator it;
        if (myRequestDate > DateTime.MinValue) 
        {
          it = myTimeSeries.GetSmallerOrEqualIterator(myRequestDate);
          // A strict request with no exact bar for its date keeps its current values.
          if (!it.GetTime().Equals(myRequestDate) && myStrict) 
          {              
            // nothing to do
            return;  
          }
        } 
        else 
        {          
          it = IterateThroughLastBarIterator();
          if (it == null) 
          {      
            // index is too big - nothing to do
            return;          
          }
        } 
        CheckAndFireFieldsChangedIfNeeded(it);
      }              
    }
    
    public virtual void OnFieldsChanged(TimeSeries source)
    {
      // noop - no bar change happened
    }
    
    public virtual void OnDataReady(TimeSeries source)
    {
      // not needed
    }
    
    protected internal virtual TimeSeriesIterator IterateThroughLastBarIterator()
    {
      // Steps back myIndex bars from the last one: index 0 returns the last-bar iterator as it is,
      // and index 2 returns the bar two before it. If the head is reached early, null is returned.
      lock(this) 
      {
        TimeSeriesIterator it = myTimeSeries.LastBarIterator;
            
        for (int i = 0; i < myIndex; i++) 
        {
          it.Decrement();
          if (it.AtHead) 
          {
            // index is too big - nothing to do
            it.Decrement();
            return null;          
          }
        }
        return it;    
      }      
    }

    
    public virtual void OnBarData(BarData b)
    {      
      if (b != null) 
      {        
        // A reply is accepted if its start time equals the normalized request date or the record
        // is not strict; an accepted reply returns before the waiting flag is cleared.
        if (b.StartTime == myRequestDate || !myStrict) 
        { 
          BarData = b;          
          return;
        }
      } 
      else 
      {        
        // A null reply means no bar exists. The status becomes OK with the values left undefined.
        SetStatus(STATUS_OK, "Ok");         
      }      
      // A rejected, non-null reply only clears the flag, so the status stays initializing.
      myWaitingForBarReply = false;
    }
    
    public virtual void OnGenericBarData(GenericBarData b)
    {
      if (b != null) 
      {        
        if (b.DateTime == myRequestDate || !myStrict) 
        {
          // The GenericBarData setter is empty, so an accepted generic reply changes neither
          // fields nor status and leaves the waiting flag set.
          GenericBarData = b;          
          return;
        }
      } 
      else 
      {                
        SetStatus(STATUS_OK, "Ok");         
      }    
      myWaitingForBarReply = false;
    }
    
    /// <summary>
    /// Copies every value of the aggregator bar, casting volume and open interest to int, then
    /// announces the full field list rather than only the fields that changed.
    /// </summary>
    protected internal virtual BarData BarData
    {
            set
            {                               
                myOpen = value.Open;
                myHigh = value.High;
                myLow = value.Low;
                myClose = value.Close;                                                     
                myVolume = (int)value.Volume;
                myOpenInterest = (int)value.OpenInt;
                myBarTime = value.StartTime;    
                
                SetStatus(STATUS_OK, "Ok");
                FireFieldsChanged(Fields);              
            }
        }
    
    protected internal virtual GenericBarData GenericBarData
    {
      set 
      {
      }
    }

    /// <summary>
    /// Notifies listeners on every call, even when the code is the same. An exception from one
    /// listener is logged so the others still run.
    /// </summary>
    protected internal virtual void SetStatus(int code, String description) 
    {            
      int oldStatus = myStatus;
      myStatus = code;
      myStatusDescription = new SimpleStatusDescription(description);   
      
      // fire listeners
      for (int i = 0; i < myStatusListeners.Size; i++) 
      {
        try 
        {
          ((StatusListener)myStatusListeners.Get(i)).OnStatusChanged(this, oldStatus, myStatus);
        } 
        catch (System.Exception e) 
        {
          logger.error("", e);
        }
      }
    }

    
    /// <summary>
    /// Every listener receives the same changedFields array.
    /// </summary>
    protected internal virtual void FireFieldsChanged(ActiveField[] changedFields) 
    {
      // using vector for performance reasons
      for (int i=0; i < myListeners.Size; i++) 
      {
        ((ActiveRecordListener)myListeners.Get(i)).OnFieldsChanged(this, changedFields);
      }      
    }       
    
    protected internal virtual void CheckAndFireFieldsChangedIfNeeded(TimeSeriesIterator it)
    {
      System.Collections.Generic.List<ActiveField> changedFields = new System.Collections.Generic.List<ActiveField>();
      // Each changed field is noted and then cached. With doubles, != is true whenever either side
      // is NaN, so a NaN field counts as changed on every call.
      if (myOpen != it.ReadDoubleField(StandardFields.open))        
      {                
        changedFields.Add(StandardActiveFields.OPEN);
        myOpen = it.ReadDoubleField(StandardFields.open);        
      }
      
      if(myHigh != it.ReadDoubleField(StandardFields.high))
      {
        changedFields.Add(StandardActiveFields.HIGH);
        myHigh = it.ReadDoubleField(StandardFields.high);
      }
      if(myLow != it.ReadDoubleField(StandardFields.low))
      {
        changedFields.Add(StandardActiveFields.LOW);
        myLow = it.ReadDoubleField(StandardFields.low);
      }      
      
      if(myClose != it.ReadDoubleField(StandardFields.close))
      {
        // A change in close is reported under both LAST and CLOSE, since both read myClose.
        changedFields.Add(StandardActiveFields.LAST);
        changedFields.Add(StandardActiveFields.CLOSE);
        myClose = it.ReadDoubleField(StandardFields.close);        
      }
      // Volume is read through the double reader and cast to int before comparison, so only a
      // change in the integer part counts.
      if(myVolume != (int)it.ReadDoubleField(StandardFields.volume))                
      {
        changedFields.Add(StandardActiveFields.VOLUME);
        myVolume = (int)it.ReadDoubleField(StandardFields.volume);        
      }
      if(myOpenInterest != it.ReadIntField(StandardFields.openInterest))        
      {
        changedFields.Add(StandardActiveFields.OPEN_INT);
        myOpenInterest = it.ReadIntField(StandardFields.openInterest);          
      }                 
      FillBarTime(it, changedFields);
    
      // The first successful fill moves the record out of initializing or stale before listeners
      // hear about the fields.
      if(myStatus != STATUS_OK) 
      {
        SetStatus(STATUS_OK, "Ok");
      }
      // Fires even when nothing changed, in which case listeners get an empty array.
      FireFieldsChanged(changedFields.ToArray());
    }
    
    protected internal virtual void FillBarTime(TimeSeriesIterator it, System.Collections.IList cfields) 
    {
      // The raw iterator time is stored; ReadField cuts it to a date on output for daily and
      // longer aggregations.
      System.DateTime t = it.GetTime();
      if (myBarTime != t) 
      {
        // set it for the new record as well (that's the whole point)
        cfields.Add(StandardActiveFields.BAR_TIME);
        // BAR_DATE is derived from the same time, so both fields are reported together.
        cfields.Add(StandardActiveFields.BAR_DATE);
        myBarTime = t;
      }
    }

  }
}
