/*
 * Merges the time-and-sales series of several symbols into one list ordered newest first, holding
 * at most the requested number of entries across all symbols together. The constructor gets one
 * series per symbol from the kit and subscribes to its content and status events. Every status
 * change recomputes one combined status, which is mirrored into this object's own status. Content
 * changes only set a flag. A one-second ticker turns that flag into at most one
 * WaterfallContentsChanged per interval. The merged list is rebuilt lazily on the next Count or
 * indexer read after the dirty flag is set.
 */
using System;
using System.Collections.Generic;
using DalleZo.Avalanche.ExpressionFunctions;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using DalleZo.Avalanche;
using CU.ShMem;

namespace EvbeRix
{
  public class ELJWaterfall : RefCountedStatusSource, WaterfallSeries
  {
    public string Key { get; set; }
    public event Action<WaterfallSeries> WaterfallDisposed;

    public ELJWaterfall(ELJKit kit, SymbolName[] symbols, int nBars, TimeAndSalesFilter valueFilter)
      : base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
    {
      myKit = kit;
      mySymbols = new List<SymbolName>(symbols);
      myRequestedNBars = nBars;
      myFilter = valueFilter;

      myAmIDirty = true;
      myStatus = new SimpleStatusSource(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));

      // The ticker runs from construction until dispose, and its callback does nothing while no
      // content change has been flagged.
      myThrottlingTicker = SharedNode.Provider.StartTicker(onThrottlingTicker, THROTTLING_INTERVAL);

      foreach (var symbol in mySymbols)
      {
        var ats = myKit.GetTimeAndSalesFor(symbol, DateTime.MinValue, DateTime.MinValue, snapshot: false, combineTicks: true, nBars: nBars, valueFilter: valueFilter) as ELJTimeAndSalesSeries;
        ats.TimeAndSalesContentChanged += OnTimeAndSalesContentChanged;
        ats.TimeAndSalesContentInvalidated += OnTimeAndSalesContentInvalidated;
        ats.StatusChangedEvent += OnTSStatusChanged;
        mySeries.Add(ats);
      }
      // Computes the first combined status from the series' current states, because no status
      // event may fire for series that are already settled.
      OnTSStatusChanged(null);

      myStatus.StatusChangedEvent += OnStatusChanged;

      // The status handler is attached only after the first combined status is set, so that change
      // did not reach the base status; it is pushed here unless it is still Downloading, which the
      // base already holds.
      if (myStatus.StatusCode != StatusCode.Downloading)
        OnStatusChanged(myStatus);
    }

    /// <summary>
    /// Content changes that arrive within one interval collapse into a single notification. While
    /// the combined status is not Ok the flag stays set, so the notification is delayed to the
    /// first tick after the status becomes Ok.
    /// </summary>
    private void onThrottlingTicker(SharedNodeTicker ticker)
    {
      if (myShouldInvalidate && myStatus.StatusCode == StatusCode.Ok)
      {
        myAmIDirty = true;
        myShouldInvalidate = false;
        WaterfallContentsChanged?.Invoke();
      }
    }

    /// <summary>
    /// A single Downloading series makes the whole waterfall Downloading and stops the scan.
    /// Otherwise one Ok series is enough for Ok, e.g. [Ok, Error] gives Ok. [Error, Error] or an
    /// empty series list gives Error.
    /// </summary>
    private void OnTSStatusChanged(StatusSource source)
    {
      bool isOK = false;
      foreach (var ats in mySeries)
      {
        if (ats.StatusCode == StatusCode.Downloading)
        {
          myStatus.SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));
          return;
        }

        if (ats.StatusCode == StatusCode.Ok)
          isOK = true;
      }

      if (isOK)
        myStatus.SetStatus(StatusCode.Ok, new SimpleStatusDescription("OK"));
      else
        myStatus.SetStatus(StatusCode.Error, new SimpleStatusDescription("Error"));
    }

    private void OnStatusChanged(StatusSource source)
    {
      SetStatus(myStatus.StatusCode, myStatus.StatusDescription);
    }

    /// <summary>
    /// Reading Count or an item rebuilds the list first if it is dirty, so consumers see fresh data
    /// only after a ticker pass has set myAmIDirty.
    /// </summary>
    public int Count
    {
      get
      {
        if (myAmIDirty)
        {
          RecalculateTicks();
        }

        return myTicks.Count;
      }
    }

    public WaterfallInfo this[int index]
    {
      get
      {
        if (myAmIDirty)
        {
          RecalculateTicks();
        }

        // Out-of-range indexes return null instead of throwing.
        if (index < 0 || index >= myTicks.Count)
          return null;

        return myTicks[index];
      }
    }

    public event Action WaterfallContentsChanged;

    private void OnTimeAndSalesContentInvalidated(TimeAndSalesSeries source)
    {
      InvalidateContent(source, 0, -1);
    }

    private void OnTimeAndSalesContentChanged(TimeAndSalesSeries source, int numberOfDynamicUpdates, int newPosition)
    {
      InvalidateContent(source, numberOfDynamicUpdates, newPosition);
    }

    /// <summary>
    /// The update count and position are ignored. Any change only raises the throttled flag, and
    /// the ticker decides when readers see it.
    /// </summary>
    private void InvalidateContent(TimeAndSalesSeries source, int numberOfDynamicUpdates, int newPosition)
    {
      myShouldInvalidate = true;
    }

    private const int THROTTLING_INTERVAL = 1000;// ms default 1000
    private List<WaterfallInfo> myTicks = new List<WaterfallInfo>();
    private List<ELJTimeAndSalesSeries> mySeries = new List<ELJTimeAndSalesSeries>();
    private ELJKit myKit;
    private List<SymbolName> mySymbols;
    private int myRequestedNBars;
    private TimeAndSalesFilter myFilter;
    private SimpleStatusSource myStatus;
    private bool myAmIDirty;
    private bool myShouldInvalidate; // basically myAmIDirty but takes throttling into account
    private SharedNodeTicker myThrottlingTicker;

    /// <summary>
    /// Does one step of a k-way merge. It takes the entry with the latest DateTime among the
    /// current cursors, then moves that series' cursor one step back. Ties keep the earlier series
    /// because the comparison is strict. Example: A holds times [1,3] with its cursor at 1, and B
    /// holds [2] with its cursor at 0. The picks come out as A@3, then B@2, then A@1. Null entries
    /// are never chosen.
    /// </summary>
    private WaterfallInfo GetNextWFInfo(List<ELJTimeAndSalesSeries> series, List<int> indices)
    {
      ELJTimeAndSalesInfo latestInfo = null;
      DateTime latestDateTime = DateTime.MinValue;
      int latestSymbolIndex = -1;

      for (int i = 0; i < series.Count; i++)
      {
        var info = series[i][indices[i]] as ELJTimeAndSalesInfo;
        if (info != null && info.DateTime > latestDateTime)
        {
          latestInfo = info;
          latestDateTime = info.DateTime;
          latestSymbolIndex = i;

          // The symbol is written onto each entry that becomes the current candidate, including
          // entries that a later series replaces in the same pass.
          info.Symbol = series[i].ResolvedSymbol;
        }
      }

      if (latestSymbolIndex < 0)
        return null;
      else
      {
        indices[latestSymbolIndex]--;
        return latestInfo;
      }
    }

    /// <summary>
    /// Series in Error or with no entries are left out. Each remaining cursor starts at the series'
    /// last index, which the merge treats as its newest entry. The requested bar count caps the
    /// total across all symbols, not each symbol.
    /// </summary>
    private void RecalculateTicks()
    {
      List<WaterfallInfo> newTicks = new List<WaterfallInfo>();

      List<ELJTimeAndSalesSeries> series = new List<ELJTimeAndSalesSeries>();
      List<int> indices = new List<int>();
      foreach (var s in mySeries)
      {
        if (s.StatusCode != StatusCode.Error && s.Count > 0)
        {
          series.Add(s);
          indices.Add(s.Count - 1);
        }
      }

      for (int i = 0; i < myRequestedNBars; i++)
      {
        WaterfallInfo nextInfo = GetNextWFInfo(series, indices);
        if (nextInfo == null)
          break;

        newTicks.Add(nextInfo);
      }

      // The list is swapped whole, so an indexer read never sees a half-built list.
      myTicks = newTicks;
      myAmIDirty = false;
    }

    /// <summary>
    /// Stops the ticker first so no notification fires during teardown. It then detaches the
    /// content handlers, releases each series' reference, and raises WaterfallDisposed last.
    /// </summary>
    protected override void dispose()
    {
      if (myThrottlingTicker != null)
      {
        myThrottlingTicker.Dispose();
        myThrottlingTicker = null;
      }

      foreach (var ats in mySeries)
      {
        ats.TimeAndSalesContentChanged -= OnTimeAndSalesContentChanged;
        ats.TimeAndSalesContentInvalidated -= OnTimeAndSalesContentInvalidated;

        ats.DecrementRefCount();
      }

      mySeries.Clear();

      WaterfallDisposed?.Invoke(this);
    }
  }
}
