/*
 * Provides a chart data source that averages prices across a strip of contract symbols for one
 * root, year and season. The constructor hands root, year and season to a
 * SeasonAverageSymbolsResolver and subscribes to its status and symbol events. Whenever the
 * resolver is Ok or its symbols change, InitializeDataSource rebuilds the hover info and the
 * ergonomic name, whose long name is an averaging expression over the resolved symbols. When
 * expired symbols are included, a SeasonAverageHelperRecord sums their daily records and reports
 * LAST changes back through a callback posted to the message queue. The resolver, name, time
 * series, expression source and helper record are reference counted and released in dispose.
 */
using System;
using System.Globalization;
using DalleZo.Avalanche.Expressions;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;

namespace DalleZo.Avalanche.Charts.Expressions
{
  public class SeasonAverageChartDataSource : RefCountedStatusSource, ChartDataSource, FieldCollection
  {
    /// <summary>
    /// The source starts as Downloading with a "Resolving" description; within this class, status
    /// is later set only to Error, copied from the resolver.
    /// </summary>
    public SeasonAverageChartDataSource(Kit kit, TimeSeriesProperties timeSeriesProperties, string root, int year, ESeason season, bool useExpired)
      : base(StatusCode.Downloading, new SimpleStatusDescription("Resolving"))
    {
      myKit = kit;
      myTimeSeriesProperties = timeSeriesProperties;
      // The root is upper-cased with the invariant culture before decoding, so "cl" and "CL"
      // resolve alike whatever the current culture is.
      myRoot = new SymbolName(root.ToUpper(System.Globalization.CultureInfo.InvariantCulture)).Decoded;
      myYear = year;
      mySeason = season;
      myUseExpired = useExpired;
      myResolver = new SeasonAverageSymbolsResolver(myKit, myRoot, myYear, mySeason);
      // Handlers are attached before the status check, so a resolver that finishes later still
      // triggers initialization; an already-Ok resolver is initialized at once below.
      myResolver.StatusChangedEvent += OnResolverStatusChanged;
      myResolver.SymbolsChanged += OnResolverSymbolsChanged;
      if(myResolver.StatusCode == StatusCode.Ok) {
        InitializeDataSource();
      }      
    }

    public TimeSeriesField[] Fields
    {
      get
      {
        return new TimeSeriesField[] { StandardFields.Close};
      }
    }

    public TimeSeriesField DefaultField
    {
      get
      {
        return StandardFields.Close;
      }
    }

    /// <summary>
    /// Handlers are detached before the resolver is released, so no callbacks arrive afterwards;
    /// each field is nulled, so a second dispose call releases nothing twice.
    /// </summary>
    protected override void dispose()
    {
      if(myResolver != null)
      {
        myResolver.StatusChangedEvent -= OnResolverStatusChanged;
        myResolver.SymbolsChanged -= OnResolverSymbolsChanged;
        myResolver.DecrementRefCount();
        myResolver = null;
      }

      if(myErgonomicName != null)
      {
        myErgonomicName.DecrementRefCount();
        myErgonomicName = null;
      }

      if(myTimeSeries != null)
      {
        myTimeSeries.DecrementRefCount();
        myTimeSeries = null;
      }

      if(myExpressionDataSource != null)
      {
        myExpressionDataSource.DecrementRefCount();
        myExpressionDataSource = null;
      }
      if(myHelperRecord!=null)
      {
        myHelperRecord.DecrementRefCount();
        myHelperRecord = null;
      }
    }

    public string GetName(KindOfName kind)
    {
      return "SACDS";
    }
    #region Private methods

    private void InitializeDataSource()
    {
      // Required because OnResolverStatusChanged calls this for every non-Error status, including
      // intermediate ones.
      if(myResolver.StatusCode!=StatusCode.Ok) {
        return;
      }
      // The hover name is the season function name followed by "(root, year)"; expired month-years
      // are passed only when expired contracts are requested, otherwise an empty list, so the
      // tooltip then shows active ones only.
      myExtendedTSInfo = new SeasonAverageExtendedTimeSeriesInfoAtTime(
        SeasonAverageSymbolsResolver.SeasonToFunctionName(mySeason, myUseExpired)+"("+myRoot+", "+myYear.ToString()+")",
        myUseExpired?myResolver.ExpiredMYs:new string[0],
        myResolver.ActiveMYs);

      // Taken only when expired symbols are requested and the resolver found some; every other
      // case falls to the else branch, which averages a single list.
      if(myUseExpired && myResolver.ExpiredSymbols.Length!=0)
      {
        // the record won't be created unless specific expired symbols are used
        if(myResolver.ExpiredSymbols.Length!=0)
        {
          myHelperRecord = new SeasonAverageHelperRecord(myKit, myResolver.ExpiredSymbols);
          myHelperRecord.FieldsChangedEvent += OnHelperRecordFieldsChanged;

          if(myHelperRecord.StatusCode==StatusCode.Ok)
          {
            // Fields already loaded raise no further change event, so the handler is called
            // directly with all fields.
            OnHelperRecordFieldsChanged(myHelperRecord, myHelperRecord.GetFields());
          }
        }


        // Builds "(expired + active) / count"; for expired {A, B} and active {C, D} the result is
        // "(A + B + C + D) / 4".
        string expression="(";
        if (myResolver.ExpiredSymbols.Length!=0)
        {
          for(int k=0;k<myResolver.ExpiredSymbols.Length-1;k++)
          {
            expression+=myResolver.ExpiredSymbols[k]+" + ";
          }
          expression+=myResolver.ExpiredSymbols[myResolver.ExpiredSymbols.Length-1];
        }
        if(myResolver.ActiveSymbols.Length!=0)
        {
          // A length above 2 means expired symbols were already appended after "(", so a " + "
          // separator is needed before the active ones.
          if(expression.Length>2)
          {
            expression+=" + ";
          }

          for(int k=0;k<myResolver.ActiveSymbols.Length-1;k++)
          {
            expression+=myResolver.ActiveSymbols[k]+" + ";
          }
          expression+=myResolver.ActiveSymbols[myResolver.ActiveSymbols.Length-1];
        }

        expression+=")"+" / "+(myResolver.ExpiredSymbols.Length+myResolver.ActiveSymbols.Length).ToString();

        if(myErgonomicName==null)
        {
          myErgonomicName=new SimpleErgonomicName("", "");
        }
        // The short name is the function text "NAME(root, year)"; the long name is the averaging
        // expression just built.
        myErgonomicName.SetNames(SeasonAverageSymbolsResolver.SeasonToFunctionName(mySeason, myUseExpired)+"("+myRoot+", "+myYear.ToString()+")", expression);
      }
      else
      {
        // Here the expression starts with "=" and averages the active symbols, or the expired ones
        // when no active symbol exists; active {C, D} gives "=(C + D) / 2".
        string expression="=(";
        if(myResolver.ActiveSymbols.Length==0)
        {
          for(int k=0;k<myResolver.ExpiredSymbols.Length-1;k++)
          {
            expression+=myResolver.ExpiredSymbols[k]+" + ";
          }
          expression+=myResolver.ExpiredSymbols[myResolver.ExpiredSymbols.Length-1]+") / "+myResolver.ExpiredSymbols.Length.ToString();
        }
        else
        {
          for(int k=0;k<myResolver.ActiveSymbols.Length-1;k++)
          {
            expression+=myResolver.ActiveSymbols[k]+" + ";
          }
          expression+=myResolver.ActiveSymbols[myResolver.ActiveSymbols.Length-1]+") / "+myResolver.ActiveSymbols.Length.ToString();
        }

        if (myErgonomicName == null)
        {
          myErgonomicName = new SimpleErgonomicName("", "");
        }
        myErgonomicName.SetNames(SeasonAverageSymbolsResolver.SeasonToFunctionName(mySeason, myUseExpired)+"("+myRoot+", "+myYear.ToString()+")", expression);
      }

    }

    private void OnHelperRecordFieldsChanged(Record record, RecordField[] changedFields)
    {
      // Only a LAST change matters; the rebuild is posted to the message queue so it runs later,
      // outside the record's event handler.
      if(Array.IndexOf(changedFields, StandardRecordFields.LAST)>=0)
      {
        // we use field LAST from helper record, but only after it becomes loaded. Let's just recreate the expression data source
        MessageQueuePoster.Post(new VoidFunction(RecreateExpressionDataSource));
      }
    }

    private void RecreateExpressionDataSource()
    {
      // The posted call can run after dispose has nulled the helper record, or when no helper
      // record exists.
      if(myHelperRecord==null)
      {
        return;
      }

      if(myExpressionDataSource!=null)
      {
        myExpressionDataSource.DecrementRefCount();
      }

      // Expired contracts enter as one number, the helper's summed LAST, while the divisor still
      // counts every symbol; two expired summing 150 and active {C} give "=(150 + C) / 3".
      string expression="=("+((double)(Price)myHelperRecord.ReadField(StandardRecordFields.LAST)).ToString();
      if(myResolver.ActiveSymbols.Length!=0)
      {
        for (int k = 0; k < myResolver.ActiveSymbols.Length; k++)
        {
          expression += " + " + myResolver.ActiveSymbols[k];
        }
      }
      expression += ") / " + (myResolver.ExpiredSymbols.Length+myResolver.ActiveSymbols.Length).ToString();
    }

    private void OnResolverStatusChanged(StatusSource source)
    {
      // Only an Error status is copied; any other status reruns initialization, which itself does
      // nothing until the resolver is Ok.
      if (myResolver.StatusCode == StatusCode.Error)
      {
        SetStatus(StatusCode.Error, myResolver.StatusDescription);
      }
      else
      {
        InitializeDataSource();
      }
    }

    private void OnResolverSymbolsChanged()
    {
      InitializeDataSource();
    }

    #endregion

    #region SA api

    public bool IsAggregationSpecific()
    {
      return false;
    }

    public bool IsWithDefaultField()
    {
      return true;
    }

    public bool DependsOn(ChartDataSource chartDataSource)
    {
      return false;
    }
    /// <summary>
    /// The info does not vary with time; the same object is returned for any date or date range.
    /// </summary>
    public ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime d)
    {
      return myExtendedTSInfo;
    }

    public ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime d1, DateTime d, DateTime d2)
    {
      return myExtendedTSInfo;
    }

    public bool TimeSeriesHasFirstTime
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// The proxy is created once and shared; each call increments its reference count, so every
    /// caller owns a reference it must release.
    /// </summary>
    public TimeSeries GetTimeSeries()
    {
      if(myTimeSeries==null)
      {
        myTimeSeries = new SeasonAverageTimeSeriesProxy(this, myKit, myTimeSeriesProperties);
      }
      myTimeSeries.IncrementRefCount();
      return myTimeSeries;
    }

    public LiveFormatDef GetFormatDef()
    {
      return myResolver.GetFormatDef();
    }

    public ErgonomicName GetErgonomicName()
    {
      // If asked before initialization, both names are the function text with Ok status;
      // InitializeDataSource later overwrites them through SetNames.
      if(myErgonomicName==null)
      {
        myErgonomicName = new SimpleErgonomicName(
          SeasonAverageSymbolsResolver.SeasonToFunctionName(mySeason, myUseExpired)+"("+myRoot+", "+myYear.ToString()+")",
          SeasonAverageSymbolsResolver.SeasonToFunctionName(mySeason, myUseExpired)+"("+myRoot+", "+myYear.ToString()+")",
          StatusCode.Ok);
      }
      myErgonomicName.IncrementRefCount();
      return myErgonomicName;
    }

    public TimeZoneOffset GetTimeZoneOffset()
    {
      return myResolver.GetTimeZoneOffset();
    }
    #endregion

    #region coeffectors

    private Kit myKit;
    private TimeSeriesProperties myTimeSeriesProperties;
    #endregion

    #region Private data members
    private string myRoot;
    private int myYear;
    private ESeason mySeason;
    private bool myUseExpired;

    private SeasonAverageSymbolsResolver myResolver;

    private SeasonAverageTimeSeriesProxy myTimeSeries;
    private ChartDataSource myExpressionDataSource;

    private SeasonAverageHelperRecord myHelperRecord;
    private SimpleErgonomicName myErgonomicName;
    private ExtendedTimeSeriesInfoAtTime myExtendedTSInfo;
    #endregion

  }
}
