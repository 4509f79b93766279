/*
 * Wraps a spread record as a time series that stays empty until the record reports status 0 and
 * its short name differs from the requested symbol (ignoring case). At that point it fetches the
 * real series under that short name and forwards nearly every query to it. The constructor looks
 * up the spread record through the session and subscribes a nested listener; record status changes
 * then flow through OnRecordStatusChanged into OnSpreadStatusChanged, which builds the inner
 * series and subscribes this object to it. Until then CurrentTimeSeries answers from an
 * EmptyTimeSeries. Status and observer events from the inner series are relayed to this object's
 * own listeners. The lifetime is reference counted through Clone and Dispose.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.charts.util;
using com.dallezo.jmaf.tuple;

namespace com.dallezo.jmafkit.marketcenter
{
  public class McSpreadTimeSeries : HistoryTimeSeries, CloneTestable, StatusListener, TimeSeriesObserver
  {
    /// <summary>
    /// Starts as an EmptyActiveRecord and is replaced by the record for "internal " plus the short
    /// name when the inner series is built; ReadRecordField reads from it.
    /// </summary>
    private ActiveRecord myActiveRecord;
    private McSpreadRecord mySpreadRecord;
    /// <summary>
    /// Stays null until OnSpreadStatusChanged builds the series; the members here test this null to
    /// decide whether real data exists.
    /// </summary>
    private TimeSeries mySeries;
    private TimeSeries myEmptyTimeSeries;
    private MyRecordStatusListener myRecordStatusListener;
    private LiveFormatDef myLiveFormatDef;
    private TimeZoneOffset myTimeZoneOffset;
    private ErgonomicName myErgonomicName;
    private ChartSession mySession;
    private ActiveRecordSession activeRecordSession;
    private SymbolPropertiesSession propertiesSession;
    private IList<TimeSeriesObserver> myObservers = new List<TimeSeriesObserver>();
    private IList<StatusListener> myStatusListeners = new List<StatusListener>();
    private List<FormatDefinitionUpdateListener> myFormatDefinitionListeners = new List<FormatDefinitionUpdateListener>();
    private List<ErgonomicNameListener> myErgonomicNameListeners = new List<ErgonomicNameListener>();
    private List<TimeZoneOffsetListener> myTimeZoneOffsetListeners = new List<TimeZoneOffsetListener>();
    private ChartProperties myChartProperties;
    private String mySymbol;
    private bool empty = true;

    private int myOldStatus = 1;
    /// <summary>
    /// The status last seen from the record or the inner series; it is what listeners receive,
    /// while the Status property reads the current series instead.
    /// </summary>
    private int myStatus = 1;

    /// <summary>
    /// Counts holders of this single instance: 1 for the creator plus one per Clone call.
    /// </summary>
    protected internal int myReferenceCount = 1;

    public McSpreadTimeSeries(ChartSession session, RawSymbolName symbol, ChartProperties chartProperties, DateTime startTime, DateTime endTime, int nBars)
    {
      mySession = session;
      mySymbol = symbol == null ? null : symbol.ToString();
      myChartProperties = chartProperties;
      RequestedStartTime = startTime;
      RequestedEndTime = endTime;
      RequestedNBars = nBars;

      myEmptyTimeSeries = new EmptyTimeSeries(1, chartProperties);
      myActiveRecord = new EmptyActiveRecord();

      activeRecordSession = session as ActiveRecordSession;
      propertiesSession = session as SymbolPropertiesSession;

      mySpreadRecord = (McSpreadRecord)activeRecordSession.GetActiveRecordFor(symbol);

      myRecordStatusListener = new MyRecordStatusListener(this);
      // The listener is attached before the Initialized check, so a record that becomes ready
      // later still reaches OnRecordStatusChanged.
      mySpreadRecord.AddStatusListener(myRecordStatusListener);
      // For a record that is already initialized, the call passes old status myStatus (1) and new
      // status 0. Because the two differ and the new value is 0, OnRecordStatusChanged goes
      // straight on to OnSpreadStatusChanged.
      if (mySpreadRecord.Initialized)
      {
        // Initially need to fire status change.
        OnRecordStatusChanged(mySpreadRecord, myStatus, 0);
      }
    }

    public DateTime RequestedStartTime { get; private set; }

    public DateTime RequestedEndTime { get; private set; }

    public int RequestedNBars { get; private set; }


    public virtual bool DependsOn(TimeSeries ts)
    {
      // Only the instance itself counts as a dependency, not the inner series.
      return this == ts;
    }

    /// <summary>
    /// Gives every forwarding member a non-null target, so queries made before the spread resolves
    /// get answers from the empty series.
    /// </summary>
    private TimeSeries CurrentTimeSeries
    {
      get
      {
        if (mySeries == null)
        {
          return myEmptyTimeSeries;
        }
        return mySeries;
      }
    }

    public virtual int Status
    {
      get { return CurrentTimeSeries.Status; }
    }

    public virtual StatusDescription StatusDescription
    {
      get { return CurrentTimeSeries.StatusDescription; }
    }

    public virtual void AddStatusListener(StatusListener statusListener)
    {
      myStatusListeners.Add(statusListener);
      // A new listener is told the current relayed status straight away, so it does not need to
      // wait for the next change.
      statusListener.OnConnectedToSource(this, myStatus);
    }

    public virtual void RemoveStatusListener(StatusListener statusListener)
    {
      myStatusListeners.Remove(statusListener);
      statusListener.OnDisconnectedFromSource(this, myStatus);
    }

    public virtual TimeIterator LastTimeIterator
    {
      get { return CurrentTimeSeries.LastTimeIterator; }
    }

    public virtual TimeIterator GetSmallerOrEqualTimeIterator(DateTime d)
    {
      return CurrentTimeSeries.GetSmallerOrEqualTimeIterator(d);
    }

    public virtual Aggregation Aggregation
    {
      get { return CurrentTimeSeries.Aggregation; }
    }

    public virtual int IntradayMinutesAggregation
    {
      get { return CurrentTimeSeries.IntradayMinutesAggregation; }
    }

    public virtual bool AreAggregationsCompatible()
    {
      return CurrentTimeSeries.AreAggregationsCompatible();
    }

    public virtual CanonicalSession[] Sessions
    {
      get { return CurrentTimeSeries.Sessions; }
    }

    public virtual Object Identity
    {
      get { return CurrentTimeSeries.Identity; }
    }

    public virtual DateTime LastTime
    {
      get { return CurrentTimeSeries.LastTime; }
    }

    public virtual DateTime FirstTime
    {
      get { return CurrentTimeSeries.FirstTime; }
    }

    public virtual DateTime GetFirstTime(StretchPeriod stretchPeriod)
    {
      return CurrentTimeSeries.GetFirstTime(stretchPeriod);
    }

    public virtual DateTime GetLastTime(StretchPeriod stretchPeriod)
    {
      return CurrentTimeSeries.GetLastTime(stretchPeriod);
    }

    /// <summary>
    /// Resources are released only when the count reaches zero. For example, the creator plus one
    /// Clone makes the count 2, so two Dispose calls are needed.
    /// </summary>
    public virtual void Dispose()
    {
      myReferenceCount--;
      if (myReferenceCount == 0)
      {
        DisposeSpreadRecord();
        DisposeMySeries();
        if (myActiveRecord != null)
        {
          myActiveRecord.Dispose();
          myActiveRecord = null;
        }
      }
    }

    private void DisposeSpreadRecord()
    {
      if (mySpreadRecord != null)
      {
        // The listener is unhooked before disposing so the record cannot call back into this
        // object during or after teardown.
        mySpreadRecord.RemoveStatusListener(myRecordStatusListener);
        mySpreadRecord.Dispose();
        mySpreadRecord = null;
      }
    }

    private void DisposeMySeries()
    {
      if (mySeries != null)
      {
        // This object is unsubscribed from both status and observer events before the inner series
        // is disposed.
        mySeries.RemoveStatusListener(this);
        mySeries.RemoveObserver(this);
        mySeries.Dispose();
      }
    }

    public virtual TimeSeriesField[] TimeSeriesFields
    {
      get { return CurrentTimeSeries.TimeSeriesFields; }
    }

    public virtual TimeSeriesField[] SpecialTimeSeriesFields
    {
      get { return CurrentTimeSeries.SpecialTimeSeriesFields; }
    }

    public virtual TimeSeriesField DefaultField
    {
      get { return CurrentTimeSeries.DefaultField; }
    }

    public virtual TimeSeriesField TimeSeriesReferenceField
    {
      get { return null; }
    }

    /// <summary>
    /// Returns a new empty array rather than null, so callers can iterate it without checking.
    /// </summary>
    public virtual TimeSeriesField[] AllTimeSeriesReferenceFields
    {
      get { return new TimeSeriesField[0]; }
    }

    public virtual TimeSeriesField[][] PossibleFieldCombinations
    {
      get { return CurrentTimeSeries.PossibleFieldCombinations; }
    }

    public virtual TimeSeriesIterator LastBarIterator
    {
      get { return CurrentTimeSeries.LastBarIterator; }
    }

    public virtual TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
    {
      return CurrentTimeSeries.GetSmallerOrEqualIterator(d);
    }

    public virtual TimeSeriesIterator Head
    {
      get { return CurrentTimeSeries.Head; }
    }

    public virtual void AddObserver(TimeSeriesObserver o)
    {
      myObservers.Add(o);
    }

    public virtual void RemoveObserver(TimeSeriesObserver o)
    {
      myObservers.Remove(o);
    }

    public virtual int BarCount
    {
      get { return CurrentTimeSeries.BarCount; }
    }

    public virtual bool Complete
    {
      // Reports false while no real series exists, rather than asking the empty series.
      get { return mySeries != null && mySeries.Complete; }
    }

    public virtual bool IsComplete(ICollection<TimeSeriesField> fields)
    {
      return mySeries != null && mySeries.IsComplete(fields);
    }

    public bool MultiTickAspect
    {
      get { return true; }
    }

    public bool DataSourceExhausted
    {
      get { return (mySeries != null && mySeries.DataSourceExhausted); }
    }

    public bool IsTradingClosed
    {
      get { return mySeries != null && mySeries.IsTradingClosed; }
    }

    public virtual bool Restricting
    {
      get { return CurrentTimeSeries.Restricting; }
    }

    public object Clone()
    {
      // The same instance is returned, so clones share all state; each clone must be matched by a
      // Dispose.
      myReferenceCount++;
      return this;
    }

    private void NotifyObservers()
    {
      foreach (TimeSeriesObserver o in myObservers)
      {
        // The range from year 1 to year 3000 covers any bar time, so observers refresh everything.
        o.OnBarsInRangeChanged(this, new DateTime(1, 1, 1), new DateTime(3000, 1, 1));
      }
    }

    private void NotifyStatusListeners(StatusSource source)
    {
      foreach (StatusListener listener in myStatusListeners)
      {
        // Every listener receives this object as source with the stored old and new status,
        // whatever source was passed in.
        listener.OnStatusChanged(this, myOldStatus, myStatus);
      }
    }

    public virtual void OnSpreadStatusChanged()
    {
      String shortName = mySpreadRecord.ShortName;
      // Runs at most once with effect: after mySeries is set, the null test blocks later calls. If
      // the record's short name equals the requested symbol, ignoring case, nothing is built.
      if (mySeries == null && !shortName.Equals(mySymbol, StringComparison.CurrentCultureIgnoreCase))
      {
        // The record is disposed and unhooked here, so no further record status events arrive
        // after this point.
        DisposeSpreadRecord();
        RawSymbolName rawSymbolName = new RawSymbolName(shortName);
        RawSymbolName newSymbol = new RawSymbolName("internal " + shortName);
        myActiveRecord.Dispose();
        myActiveRecord = activeRecordSession.GetActiveRecordFor(newSymbol);
        empty = false;

        // A default end time selects the live series; any other value requests a history series
        // bounded by the stored start, end and bar count.
        if (RequestedEndTime == DateTime.MinValue)
        {
          mySeries = mySession.GetTimeSeriesFor(rawSymbolName, myChartProperties);
        }
        else
        {
          mySeries = mySession.GetHistoryTimeSeriesFor(rawSymbolName, myChartProperties, RequestedStartTime, RequestedEndTime, RequestedNBars);
        }

        // Subscribing makes the inner series' bar and status changes reach OnBarsInRangeChanged,
        // OnTimelineChanged and OnStatusChanged here.
        mySeries.AddObserver(this);
        mySeries.AddStatusListener(this);

        // If the new series' identity is an EmptyTimeSeries, observers are not notified yet; they
        // are told about fields and bars only when real data backs it.
        if (!(mySeries.Identity is EmptyTimeSeries))
        {
          OnFieldsChanged(mySeries);
          NotifyObservers();
        }
      }
    }

    #region StatusListener Members
    //Called when the source object has successfully connected to the 
    //package object.  This also passes the current status of the source
    //object.  
    public virtual void OnConnectedToSource(StatusSource source, int sourceStatus)
    {
      // NA
    }

    // Called when the source object has successfully completed its operation
    // Returns the source object, and it's current status
    public virtual void OnDisconnectedFromSource(StatusSource source,
                                         int sourceStatus)
    {
      // NA
    }

    // Called when the source object's status has changed
    // Returns the source object, the old status and the new status
    public virtual void OnStatusChanged(StatusSource source, int oldStatus,
                                int newStatus)
    {
      // Status changes of the inner series are stored and relayed with this object as the source.
      myOldStatus = myStatus;
      myStatus = newStatus;

      NotifyStatusListeners(source);
    }

    #region RecordStatusListener Members

    // Called when the source object's status has changed
    // Returns the source object, the old status and the new status
    public virtual void OnRecordStatusChanged(StatusSource source, int oldStatus, int newStatus)
    {


      // While no inner series exists, a change to 0 builds the series and a change to a value
      // above 1 is relayed. A change to 1 is ignored. Once the series exists, record changes do
      // nothing.
      if (oldStatus != newStatus)
      {
        if (mySeries == null)
        {
          if (newStatus == 0)
          {
            OnSpreadStatusChanged();
          }
          else if (newStatus > 1)
          {
            myOldStatus = myStatus;
            myStatus = newStatus;
            NotifyStatusListeners(source);
          }
        }
      }
      else if (newStatus == 0 && mySeries == null)
      {
        OnSpreadStatusChanged();
      }

    }

    #endregion
    #endregion

    public override string ToString()
    {
      StringBuilder buf = new StringBuilder();
      buf.Append("---spread time series---  ");
      buf.Append("symbol = " + mySymbol);
      buf.Append("  userAggregation = " + myChartProperties.Aggregation);
      buf.Append("   ");
      buf.Append("McTimeSeries: ");
      // Shows "null" until the inner series has been built.
      if (mySeries == null)
      {
        buf.Append("null");
      }
      else
      {
        buf.Append("  " + mySeries.StatusDescription);
      }

      buf.Append("   ---\n");

      return buf.ToString();
    }

    #region TimeSeriesObserver members

    public virtual void OnTimelineChanged(TimeSeries source, DateTime before, DateTime after)
    {
      foreach (TimeSeriesObserver o in myObservers)
      {
        // The event is re-raised with this wrapper as the source, so observers see the spread
        // series rather than the inner one.
        o.OnTimelineChanged(this, before, after);
      }
    }

    public virtual void OnBarsInRangeChanged(TimeSeries source, DateTime rangeFirst, DateTime rangeLast)
    {
      foreach (TimeSeriesObserver o in myObservers)
      {
        o.OnBarsInRangeChanged(this, rangeFirst, rangeLast);
      }
    }

    public virtual void OnFieldsChanged(TimeSeries source)
    {
      foreach (TimeSeriesObserver o in myObservers)
      {
        // Unlike the other two relays, this passes the original source through unchanged.
        o.OnFieldsChanged(source);
      }
    }

    #endregion

    public virtual void RefreshClearDownFlags(com.dallezo.jmaf.timebeacon.TimeBeaconProvider timeBeacon)
    {
      // Intentionally empty.
    }

    public Object ReadRecordField(ActiveField field)
    {
      // After Dispose has cleared the active record, reads return null.
      if (myActiveRecord != null)
      {
        return myActiveRecord.ReadField(field);
      }
      return null;
    }

    public virtual bool CanBeClonedFor(CloneTestParameters p)
    {
      // Reports that it cannot be cloned for any parameters, even though Clone itself still
      // returns the shared instance.
      return false;
    }

    /// <summary>
    /// Routes the spread record's status events to OnRecordStatusChanged, keeping them apart from
    /// the inner series' events, which arrive at OnStatusChanged on the outer class.
    /// </summary>
    private class MyRecordStatusListener : StatusListener
    {
      private McSpreadTimeSeries myParent;

      public MyRecordStatusListener(McSpreadTimeSeries parent)
      {
        myParent = parent;
      }

      public void OnStatusChanged(StatusSource source, int oldStatus, int newStatus)
      {
        myParent.OnRecordStatusChanged(source, oldStatus, newStatus);
      }

      #region StatusListener Members

      public void OnConnectedToSource(StatusSource source, int sourceStatus)
      {
        // NA
      }

      public void OnDisconnectedFromSource(StatusSource source, int sourceStatus)
      {
        // NA
      }

      #endregion
    }


  }
}
