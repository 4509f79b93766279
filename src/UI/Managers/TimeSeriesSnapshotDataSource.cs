/*
 * Combines a time-series table service and a symbol-info service into one data source whose status
 * is the composite of both, and raises one completion callback when that composite reports
 * resolved. Init drops any previous state, optionally rewrites the request's start and end periods
 * into absolute times, then starts the table service under slot 0 and creates the symbol-info
 * service under slot 1. Each service's callback updates its own slot and checks the composite, so
 * completion waits on both. Table info updates become progress callbacks, and the snapshot and
 * view accessors read through to the table service.
 */
using CU.Core;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using DORLABEX.Base.TimeSeries;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UI.Common.Utility;
using UI.TimeSeries;
using XL.Common.Enums;
using static XL.Common.Extensions;

namespace UI.Managers
{
    internal class TimeSeriesSnapshotDataSource : IDisposable
    {
        #region structs && classes

        #endregion

        #region constants

        #endregion


        #region private variables

        private TimeSeriesTableSvc myTSDataSvc;
        private SymbolInfoSvc mySymbolInfoSvc;

        /// <summary>
        /// Keyed by slot: 0 holds the table service status and 1 holds the symbol-info service
        /// status.
        /// </summary>
        private CU.ShMem.TSvcStatusList myCompositeStatus;

        private Action myOnCompleted;
        /// <summary>
        /// Receives title, body, current and total, as built in OnTSTableInfo.
        /// </summary>
        private Action<string, string, int, int> myOnProgress;

        #endregion

        #region public variables

        #endregion

        #region events

        #endregion

        #region construction & destruction

        /// <summary>
        /// The table service and status list are created once and reused across Init/Deinit cycles,
        /// while the symbol-info service is created anew on each Init.
        /// </summary>
        public TimeSeriesSnapshotDataSource() : base()
        {
            myTSDataSvc = new TimeSeriesTableSvc();
            myCompositeStatus = new TSvcStatusList();
        }

        /// <summary>
        /// After Dispose the table service and status list are null, so Init, Deinit and the
        /// accessors must not be called again.
        /// </summary>
        public void Dispose()
        {
            if (myTSDataSvc != null)
            {
                myTSDataSvc.Dispose();
                myTSDataSvc = null;
            }
            deinitSymbolInfo();
            myCompositeStatus = null;
        }

        #endregion

        #region [PUBLIC] {methods}

        /// <summary>
        /// Deinit runs first, so a repeated Init starts from cleared statuses and no symbol-info
        /// service. If preprocessing fails, it returns false before the new callbacks are stored or
        /// any service is started.
        /// </summary>
        public bool Init(XLTimeSeriesParams rq, Action onCompleted, Action<string, string, int, int> onProgress, bool skipRequestPreProcessing)
        {
            Deinit();
            if (!skipRequestPreProcessing)
            {
                if (!PreProcessRequest(rq))
                {
                    return false;
                }
            }
            myOnCompleted = onCompleted;
            myOnProgress = onProgress;
            // Callbacks are stored before the services start, so any callback raised during these
            // calls already sees them.
            initTSData(rq);
            initSymbolInfo(rq);
            return true;
        }

        public void Deinit()
        {
            // The stored callbacks are kept, so a late callback from a service can still reach
            // them.
            myCompositeStatus.Clear();
            myTSDataSvc.Deinit();
            deinitSymbolInfo();
        }

        public bool IsInitialized => myTSDataSvc.IsInitialized;

        public TSvcStatus Status => myCompositeStatus.CompositeStatus;

        public TTimeSeriesReplyView RpView => myTSDataSvc.RpView;

        public TVarRecordView InfoView => myTSDataSvc.InfoView;

        public CoreDataView<DateTime> DataView => myTSDataSvc.GetDataView();

        public IList<IList<object>> GetSnapshotValues(bool descending = false)
        {
            return myTSDataSvc.GetSnapshotValues(descending);
        }

        /// <summary>
        /// Each cell of the rows returned by GetSnapshotValues is overwritten in place by its
        /// string form, with null cells becoming empty strings.
        /// </summary>
        public IList<IList<object>> GetSnapshotStringValues(bool descending = false)
        {
            IList<IList<object>> snapshotValues = GetSnapshotValues(descending);
            foreach (var row in snapshotValues)
            {
                for (int i = 0; i < row.Count; i++)
                {
                    row[i] = valueToString(row[i]);
                }
            }
            return snapshotValues;
        }

        public DateTime[] GetTimelineValues(bool descending = false)
        {
            return myTSDataSvc.GetLocalTimelineValues(descending);
        }

        private static string valueToString(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return value.ToString();
        }

        #endregion

        #region [PUBLIC] {acc}

        /// <summary>
        /// These three accessors read the symbol-info service, which exists only between a
        /// successful Init and the next Deinit or Dispose.
        /// </summary>
        public IList<string> DescriptionList => mySymbolInfoSvc.DescriptionList;

        public IList<string> DeliveryList => mySymbolInfoSvc.DeliveryList;

        public IList<string> SymbolList => mySymbolInfoSvc.SymbolList;

        #endregion

        #region [PUBLIC STATIC] {methods}

        /// <summary>
        /// Both steps are evaluated before the &amp;&amp; is applied, so the period calculation
        /// still runs when the time-range preparation fails. The result is true only when both
        /// succeed.
        /// </summary>
        public static bool PreProcessRequest(XLTimeSeriesParams rq)
        {
            bool boolStart = PreProcessTimeRange(rq);
            bool boolEnd = PreProcessPeriodStartEnd(rq);
            return boolStart && boolEnd;
        }

        private static bool PreProcessPeriodStartEnd(XLTimeSeriesParams rq)
        {
            try
            {
                // A relative-to-today period with zero delta and Bars at Int32.MinValue means the
                // current time.
                if ((rq.StartPeriod.RangeType.Value == ETimeRangeType.RelativeToToday) && (rq.StartPeriod.Delta.Value == 0) && (rq.StartPeriod.Bars.Value == Int32.MinValue))
                {
                    rq.StartPeriod.Time.Set(DateTime.Now);
                }
                else if (rq.StartPeriod.RangeType.Value == ETimeRangeType.RelativeToToday)
                {
                    // With unit "B" the unit comes from the aggregation and the offset is Bars
                    // times OutputGranularityAmount (at least 1). For example, Bars 10 with
                    // granularity 5 moves the start back 50 units.
                    rq.StartPeriod.Time.Set(CalculateDateTime(DateTime.Now, (rq.StartPeriod.Unit.Value != "B" ? rq.StartPeriod.Unit.Value : TTimeRangePeriodUtils.PeriodFromAggregation(rq.Aggregation.Value)), (rq.StartPeriod.Unit.Value != "B" ? rq.StartPeriod.Delta.Value : (-rq.StartPeriod.Bars.Value * Math.Max(rq.OutputGranularityAmount.Value, 1)))));  // subtracting barsCount*OutputGranularityAmount if the start is specified in bars (return bars count will be multiplied by OutputGranularityAmount)
                }
                if ((rq.EndPeriod.RangeType.Value == ETimeRangeType.RelativeToToday) && (rq.EndPeriod.Delta.Value == 0) && (rq.EndPeriod.Bars.Value == Int32.MinValue))
                {
                    rq.EndPeriod.Time.Set(DateTime.Now);
                }
                else if (rq.EndPeriod.RangeType.Value == ETimeRangeType.RelativeToToday)
                {
                    rq.EndPeriod.Time.Set(CalculateDateTime(DateTime.Now, (rq.EndPeriod.Unit.Value != "B" ? rq.EndPeriod.Unit.Value : TTimeRangePeriodUtils.PeriodFromAggregation(rq.Aggregation.Value)), (rq.EndPeriod.Unit.Value != "B" ? rq.EndPeriod.Delta.Value : (rq.EndPeriod.Bars.Value * Math.Max(rq.OutputGranularityAmount.Value, 1)))));  // adding barsCount*OutputGranularityAmount if the end is specified in bars (return bars count will be multiplied by OutputGranularityAmount)
                }

                // A start relative to the other end uses the end time resolved above. Because of
                // the else-if, the end is computed from the start only when the start is not
                // itself relative to the other end.
                if (rq.StartPeriod.RangeType.Value == ETimeRangeType.RelativeToOther)
                {
                    // For example, with an end at 10:00, unit "h" and delta -2, the start becomes
                    // 08:00, since a non-bar delta is applied with its own sign.
                    rq.StartPeriod.Time.Set(CalculateDateTime(rq.EndPeriod.Time.Value, (rq.StartPeriod.Unit.Value != "B" ? rq.StartPeriod.Unit.Value : TTimeRangePeriodUtils.PeriodFromAggregation(rq.Aggregation.Value)), (rq.StartPeriod.Unit.Value != "B" ? rq.StartPeriod.Delta.Value : (-rq.StartPeriod.Bars.Value * Math.Max(rq.OutputGranularityAmount.Value, 1)))));  // subtracting barsCount*OutputGranularityAmount if the start is specified in bars (return bars count will be multiplied by OutputGranularityAmount)
                }
                else if (rq.EndPeriod.RangeType.Value == ETimeRangeType.RelativeToOther)
                {
                    rq.EndPeriod.Time.Set(CalculateDateTime(rq.StartPeriod.Time.Value, (rq.EndPeriod.Unit.Value != "B" ? rq.EndPeriod.Unit.Value : TTimeRangePeriodUtils.PeriodFromAggregation(rq.Aggregation.Value)), (rq.EndPeriod.Unit.Value != "B" ? rq.EndPeriod.Delta.Value : (rq.EndPeriod.Bars.Value * Math.Max(rq.OutputGranularityAmount.Value, 1)))));  // adding barsCount*OutputGranularityAmount if the end is specified in bars (return bars count will be multiplied by OutputGranularityAmount)
                }

                // AggregationCount is set from OutputGranularityAmount without the minimum of 1
                // used for the bar offsets above.
                rq.AggregationCount.Set(rq.OutputGranularityAmount.Value);
                return true;
            }
            catch (Exception)
            {
                // Any exception yields false, but fields already set on the request stay changed.
                return false;
            }
        }

        private static bool PreProcessTimeRange(XLTimeSeriesParams rq)
        {
            try
            {
                ManagersSharedHelper.PrepareParameters(rq);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Units are case-sensitive, so "m" means minutes and "M" means months. A week is 7 days
        /// and a quarter is 3 months. Any other unit, such as an empty string, returns the time
        /// unchanged.
        /// </summary>
        private static DateTime CalculateDateTime(DateTime dateTime, string unit, int delta)
        {
            switch (unit)
            {
                case "s":
                    return dateTime.AddSeconds(delta);
                case "m":
                    return dateTime.AddMinutes(delta);
                case "h":
                    return dateTime.AddHours(delta);
                case "D":
                    return dateTime.AddDays(delta);
                case "W":
                    return dateTime.AddDays(7 * delta);
                case "M":
                    return dateTime.AddMonths(delta);
                case "Q":
                    return dateTime.AddMonths(3 * delta);
                case "Y":
                    return dateTime.AddYears(delta);
                default:
                    return dateTime;
            }
        }
        #endregion

        #region [PRIVATE] {var}

        #endregion

        #region [PRIVATE] {methods}

        private void initTSData(XLTimeSeriesParams rq)
        {
            myTSDataSvc.Init(rq, OnTSTableChanged, OnTSTableInfo);
            // Slot 0 starts with the status the table service has right after its Init.
            myCompositeStatus.Add(0, myTSDataSvc.Status);
        }

        private void initSymbolInfo(XLTimeSeriesParams rq)
        {
            // The symbol-info service works from the request's view and reports back through
            // onSymbolInfoResolved.
            mySymbolInfoSvc = new SymbolInfoSvc(rq.GetView(), onSymbolInfoResolved);
            myCompositeStatus.Add(1, mySymbolInfoSvc.Status);
        }

        private void deinitSymbolInfo()
        {
            if (mySymbolInfoSvc != null)
            {
                mySymbolInfoSvc.Dispose();
                mySymbolInfoSvc = null;
            }
        }

        /// <summary>
        /// A missing symbol-info service counts as fulfilled, so its slot alone would not hold back
        /// a resolved state.
        /// </summary>
        private TSvcStatus safeSymbolInfoSvcStatus => mySymbolInfoSvc == null ? TSvcStatus.Fulfilled : mySymbolInfoSvc.Status;

        private void onSymbolInfoResolved()
        {
            // Once the service has been disposed, slot 1 keeps its last status, but the composite
            // is still checked.
            if (mySymbolInfoSvc != null)
            {
                myCompositeStatus.Update(1, mySymbolInfoSvc.Status);
            }
            if (myCompositeStatus.IsResolved)
            {
                myOnCompleted?.Invoke();
            }
        }

        private void OnTSTableChanged(TimeSeriesTableSvc svc)
        {
            // The status is read from the field rather than the svc argument.
            myCompositeStatus.Update(0, myTSDataSvc.Status);
            if (myCompositeStatus.IsResolved)
            {
                myOnCompleted?.Invoke();
            }
        }

        private void OnTSTableInfo(TimeSeriesTableSvc svc)
        {
            if (myOnProgress == null) return;
            string title = "Retrieving data for " + string.Join(", ", svc.RqView.SymbolList.GetStringList());
            // A negative Current drops the "Retrieving " prefix, so Current 3 with Message
            // "prices" gives "Retrieving prices", while Current -1 gives just "prices".
            string body = (InfoView.GetValue("Current").GetInt() < 0 ? "" : "Retrieving ") + InfoView.GetValue("Message").GetString();
            // Current and Total are passed through unchanged, including negative values.
            myOnProgress(title, body, InfoView.GetValue("Current").GetInt(), InfoView.GetValue("Total").GetInt());
        }
        #endregion

    }
}
