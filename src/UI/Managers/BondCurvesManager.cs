/*
 * Drives bond-curve requests from Excel cells. It builds a table service from a cell's parameters,
 * turns each snapshot reply into rows plus a timeline, and writes them back to the sheet. Only the
 * BCA curves type is served: other types get no service, and their refresh callback is invoked at
 * once. A second path keeps auto-refresh cells current. Definition cells are announced as "+cell"
 * and "-cell" lines in a shared text block and folded into a static set, and on each timer tick
 * every cell whose stored request has AutomaticRefresh set gets a fresh service. Replies for those
 * items are written through one private manager owned by the per-thread queue, after ForceRq swaps
 * in the item's request.
 */
using System.Collections.Generic;

using CU.ShMem;
using CU.Core;

using DORLABEX.Base;
using DORLABEX.Base.BondCurves;
using DORLABEX.Base.Enums;
using DORLABEX.Base.TimeSeries;

using XL.Common.Params;

using DORLABEX.Common;

using UI.Common.Utility;

using System;
using XL.Common;
using System.Linq;
using CU.Core.Test;
using UI.Common;
using UI.Common.Data;

using ServiceType = DORLABEX.Base.BondCurves.BondCurvesTableSvc;
using XlManagerType = UI.BondCurves.BondCurves;
using XLServiceType = XL.Services.ForwardCurvesXL;
using ParamsType = DORLABEX.Base.XLForwardCurvesParams;
using ParamsViewType = DORLABEX.Base.XLForwardCurvesParamsView;
using ReplyType = CU.ShMem.TVarMatrixView;

namespace UI.Managers
{
    public class BondCurvesManager :
        BaseManager<XlManagerType, XLServiceType, ParamsType, ParamsViewType, ReplyType>
    {
        /// <summary>
        /// Shared, named text block of size 102400 that collects the "+cell" and "-cell" lines
        /// appended by OnDefinitionCellCreated and OnDefinitionCellDropped;
        /// UpdateActiveDefinitionCells reads it and applies the lines.
        /// </summary>
        private static CU.Core.SharedTextBlock ourPendingAutoRefreshQueue = 
            new CU.Core.SharedTextBlock("BondCurvesPendingAutoRefreshQueue", 102400, true);
        /// <summary>
        /// Cell strings currently treated as definition cells, built only from the shared block's
        /// lines; being a set, a cell added twice is stored once and a single "-" line removes it.
        /// </summary>
        private static HashSet<string> ourActiveDefinitionCells = new HashSet<string>();

        /// <summary>
        /// One auto-refresh request: the parameters read from a cell, where to write the result,
        /// and the live service whose reply feeds back into the owning queue.
        /// </summary>
        private class AutoRefreshItem
        {
            public ParamsType Rq;
            public XLPosition Position;
            /// <summary>
            /// Also serves as the item's key in the queue's sorted map, so AddItem may push it
            /// forward by a few ticks to avoid a clash.
            /// </summary>
            public DateTime LastRefresh;
            public AutoRefreshQueue Parent;
            public DORLABEX.Base.BondCurves.BondCurvesTableSvc Svc;

            /// <summary>
            /// Callback from the service; once onTimer has cleared Parent, a late reply is dropped
            /// instead of being re-queued or written.
            /// </summary>
            private void onSnapshotReply(DORLABEX.Base.BondCurves.BondCurvesTableSvc service)
            {
                Parent?.OnSnapshotReply(this);
            }
            /// <summary>
            /// Calls Deinit first, so re-initialising an item disposes its previous service before
            /// replacing it.
            /// </summary>
            public void Init(ParamsType rq, XLPosition position, AutoRefreshQueue parent)
            {
                Deinit();

                Rq = rq;
                Position = position;
                LastRefresh = DateTime.UtcNow;
                Parent = parent;

                // Only a reply callback is passed; no progress callback is registered for
                // auto-refresh items.
                Svc = new DORLABEX.Base.BondCurves.BondCurvesTableSvc(Rq, onSnapshotReply, null);
            }
            public void Deinit()
            {
                if (Svc != null)
                {
                    Svc.Dispose();
                    Svc = null;
                }
            }
            /// <summary>
            /// Restarts the request with the same Rq, Position and Parent, replacing only the
            /// service.
            /// </summary>
            public void Reinit()
            {
                Deinit();

                Svc = new DORLABEX.Base.BondCurves.BondCurvesTableSvc(Rq, onSnapshotReply, null);
            }
        }
        /// <summary>
        /// Per-thread singleton that owns a refresh timer and a private BondCurvesManager used only
        /// to write auto-refresh results.
        /// </summary>
        private class AutoRefreshQueue :
            IDisposable
        {
            /// <summary>
            /// 900000 ms is 15 minutes between timer ticks.
            /// </summary>
            private const int RefreshIntervalMS = 900000;

            /// <summary>
            /// Keyed by UtcNow at enqueue or reply time. Add throws on a duplicate key, so Enqueue
            /// and OnSnapshotReply move a colliding stamp forward one tick at a time until it is free.
            /// </summary>
            private SortedDictionary<DateTime, AutoRefreshItem> myItems = new SortedDictionary<DateTime, AutoRefreshItem>();
            private BondCurvesManager myManager;
            private NodeTimer myTimer;

            /// <summary>
            /// Returns false without creating anything when the request's AutomaticRefresh is off;
            /// otherwise the item starts its service at once and is stored in the calling thread's
            /// Instance.
            /// </summary>
            public static bool Enqueue(ParamsType rq, XLPosition position)
            {
                if (!IsRefreshable(rq))
                {
                    return false;
                }

                AutoRefreshItem item = new AutoRefreshItem();
                item.Init(rq, position, Instance);
                Instance.AddItem(item);

                return true;
            }

            /// <summary>
            /// Private, so a queue can only be obtained through Instance; construction creates the
            /// writer manager and starts the timer.
            /// </summary>
            private AutoRefreshQueue()
            {
                initManager();
                initTimer();
            }
            /// <summary>
            /// Releases in reverse order of construction: the timer first, then the writer manager.
            /// </summary>
            public  void Dispose()
            {
                deinitTimer();
                deinitManager();
            }
            private void initTimer()
            {
                // Guarded so repeated calls keep a single timer; the timer auto-resets and calls
                // onTimer every RefreshIntervalMS.
                if (myTimer == null)
                {
                    myTimer = NodeTimer.StartAutoReset(onTimer, RefreshIntervalMS, false);
                }
            }
            private void deinitTimer()
            {
                if (myTimer != null)
                {
                    myTimer.Dispose();
                    myTimer = null;
                }
            }

            private void initManager()
            {
                myManager = new BondCurvesManager();
            }
            private void deinitManager()
            {
                if (myManager != null)
                {
                    myManager.Dispose();
                    myManager = null;
                }
            }
            /// <summary>
            /// First detaches and releases every queued item, then queues one fresh item for each
            /// active definition cell. Items are re-added with a new timestamp only when their
            /// reply arrives, so an item whose reply never comes drops out of the queue.
            /// </summary>
            private void onTimer(CU.ShMem.NodeTimer src)
            {
                while (myItems.Count > 0)
                {
                    var item = myItems.First();
                    myItems.Remove(item.Key);

                    item.Value.Parent = null;
                    item.Value.Deinit();
                }

                // Re-reads every active definition cell, so an edited request or an
                // AutomaticRefresh that was turned off takes effect on the next tick.
                EnqueuePendingAutoRefreshPositions();
            }

            /// <summary>
            /// The request's AutomaticRefresh value is the only condition checked.
            /// </summary>
            private static bool IsRefreshable(ParamsType rq)
            {
                return rq.AutomaticRefresh.Value;
            }
            internal void OnSnapshotReply(AutoRefreshItem item)
            {
                // The item is re-stamped and re-queued before its result is written, so it is
                // already back in the map when WriteReply runs.
                item.LastRefresh = DateTime.UtcNow;
                AddItem(item);

                WriteReply(item);
            }
            private void AddItem(AutoRefreshItem item)
            {
                // Example: two items stamped at the same tick T end up keyed T and T plus one
                // tick.
                while (myItems.ContainsKey(item.LastRefresh))
                {
                    item.LastRefresh = item.LastRefresh.AddTicks(1);
                }
                myItems.Add(item.LastRefresh, item);
            }
            private void WriteReply(AutoRefreshItem item)
            {
                IList<IList<object>> snapshotValues;
                DateTime[] timeline;

                // The bool result is not used; on an error reply the cell receives the error text
                // as a single row, with DateTime.MinValue as its timeline.
                ProcessSnapshotReply(item.Rq, item.Svc, out snapshotValues, out timeline);

                // One writer manager serves every item, so the item's request is forced in before
                // each write; this also carries any descriptions just rebuilt by
                // ProcessSnapshotReply.
                myManager.ForceRq(item.Rq);
                myManager.WriteExcelDataAt(item.Position, snapshotValues, timeline);
            }

            /// <summary>
            /// ThreadStatic: each thread that reads Instance gets its own queue, timer and writer
            /// manager.
            /// </summary>
            [ThreadStatic]
            private static AutoRefreshQueue ourInstance;
            public static AutoRefreshQueue Instance
            {
                get
                {
                    if (ourInstance == null)
                    {
                        ourInstance = new AutoRefreshQueue();
                    }
                    return ourInstance;
                }
            }
            /// <summary>
            /// Reads Instance only for its side effect of creating the queue and starting its timer
            /// on the calling thread.
            /// </summary>
            public static void Touch()
            {
                var x = Instance;
            }
        }

        /// <summary>
        /// Built lazily by getXLService and never reset here; used to read request definitions from
        /// cells.
        /// </summary>
        private static XLServiceType ourXLService;

        public BondCurvesManager() :
            base ("BondCurvesDefaultParams.json", FieldType.BondCurves)
        {
        }

        /// <summary>
        /// Prefers the parameters read from the workbook: when ReadExcelData succeeds the answer is
        /// whether CurvesType is BCA, otherwise the caller's widget flag is returned unchanged.
        /// </summary>
        public bool IsBondCurves(bool isBondCurvesWidgetClicked)
        {
            if (ReadExcelData())
            {
                return _params.CurvesType.Value == EDLCurvesTypeID.BCA;
            }
            return isBondCurvesWidgetClicked;
        }

        /// <summary>
        /// New parameter sets are forced to bond curves with the Days aggregation and a
        /// default title.
        /// </summary>
        protected override void DoAfterParametersCreated(ParamsType parameters)
        {
            parameters.CurvesType.Set(EDLCurvesTypeID.BCA);
            parameters.Title.Set("Bond Curves Analysis");
            parameters.BondCurvesAggregation.Set(EBondCurvesAggregation.Days);
        }

        /// <summary>
        /// Returns null for any curves type other than BCA, so no service is created for those
        /// requests.
        /// </summary>
        protected override CU.ShMem.INodeSvc ConstructActiveService()
        {
            if (_params.CurvesType.Value != EDLCurvesTypeID.BCA)
            {
                return null;
            }
            return new ServiceType(_params, OnSnapshotReply, OnSnapshotProgressInfo);
        }

        /// <summary>
        /// Falls back to the active cell only when no refresh cell position is available.
        /// </summary>
        private XLPosition GetRefreshOrActiveCellPosition()
        {
            XLPosition result = GetRefreshCellPosition();
            return result != null ? result : GetActiveCellPosition();
        }
        public static XLPosition GetActiveCellPosition()
        {
            return GetPositionFor(XLEasyCell.GetActive());
        }
        /// <summary>
        /// Copies the book name, sheet name and local cell address; no workbook lookup happens
        /// here.
        /// </summary>
        public static XLPosition GetPositionFor(XLEasyCell cell)
        {
            return new XLPosition
            {
                Workbook = cell.BookName,
                Worksheet = cell.SheetName,
                Cell = cell.LocalCell.ToString()
            };
        }
        /// <summary>
        /// On a failed read any partly built parameters are disposed and null is returned, so
        /// callers only need a null check.
        /// </summary>
        public static ParamsType ReadRqDataAt(XLEasyCell cell)
        {
            XLPosition cellPosition = GetPositionFor(cell);

            ParamsType result;
            if (!getXLService().Read(cellPosition, out result))
            {
                result?.Dispose();
                return null;
            }

            return result;
        }

        /// <summary>
        /// The factory is disposed as soon as the service has been constructed from it.
        /// </summary>
        private static XLServiceType constructXLService()
        {
            using (var factory = new XLContextFactory(XLLink.Application))
            {
                return new XLServiceType(factory);
            }
        }
        private static XLServiceType getXLService()
        {
            if (ourXLService == null)
            {
                ourXLService = constructXLService();
            }
            return ourXLService;
        }

        /// <summary>
        /// Non-BCA requests skip retrieval entirely, but refreshDone is still invoked through the
        /// node so the caller's completion logic runs.
        /// </summary>
        public override void Refresh(ParamsType xlParams, XLPosition cellPosition, Action refreshDone)
        {
            if (xlParams.CurvesType.Value != EDLCurvesTypeID.BCA)
            {
                CU.ShMem.Node.Instance.Invoke(new CU.ShMem.TCallback0.DCallback(refreshDone));
            }
            else
            {
                base.Refresh(xlParams, cellPosition, refreshDone);
            }
        }

        /// <summary>
        /// Creates the calling thread's queue and timer; later calls on the same thread reuse them.
        /// </summary>
        public static void InitAutoRefresh()
        {
            AutoRefreshQueue.Touch();
        }
        /// <summary>
        /// Empty override, so no real-time retrieval step runs for bond curves.
        /// </summary>
        protected override void RetrieveRealTimeData()
        {

        }
        /// <summary>
        /// Turns a reply into rows and a matching timeline, and may rewrite rq.CurveDescriptions;
        /// always returns true, error replies included.
        /// </summary>
        internal static bool ProcessSnapshotReply(ParamsType rq, ServiceType service, out IList<IList<object>> snapshotValues, out DateTime[] timeline)
        {
            snapshotValues = new List<IList<object>>();

            if (service.IsError)
            {
                snapshotValues.Add(new List<object>()
                {
                    service.ErrorView.GetString()
                });
                timeline = new DateTime[] { DateTime.MinValue };
            } else
            {
                TTimeSeriesReplyView rpView = service.RpView;

                // CurveDescriptions is a '|'-separated list of symbol::name pairs. Example:
                // "CL::Crude|NG::Gas" yields CL to Crude and NG to Gas; entries that do not split
                // into exactly two parts, such as "CL" or "a::b::c", are skipped.
                string descriptions = rpView.Properties.GetValue("CurveDescriptions").GetString();
                if (!string.IsNullOrEmpty(descriptions))
                {
                    Dictionary<string, string> dicDescriptions = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
                    foreach (var descr in descriptions.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        var parts = descr.Split(new string[] { "::" }, StringSplitOptions.RemoveEmptyEntries);
                        if (parts.Length == 2)
                        {
                            dicDescriptions[parts[0]] = parts[1];
                        }
                    }
                    // Descriptions are rebuilt only if at least one pair parsed; otherwise the
                    // request's existing descriptions are kept.
                    if (dicDescriptions.Count > 0)
                    {
                        rq.CurveDescriptions.RemoveAll();
                        // Rebuilt in CurveList order with an empty string for each unmatched
                        // symbol, so CurveDescriptions stays index-aligned with CurveList; the
                        // symbol lookup ignores case.
                        for (uint idx = 0; idx < rq.CurveList.Count; ++idx)
                        {
                            string symbol = rq.CurveList.GetStringAt(idx);
                            string cmdtyName;
                            if (dicDescriptions.TryGetValue(symbol, out cmdtyName))
                            {
                                rq.CurveDescriptions.Append(cmdtyName);
                            }
                            else
                            {
                                rq.CurveDescriptions.Append(string.Empty);
                            }
                        }
                    }
                }

                timeline = new DateTime[rpView.RowCount];
                // Intraday results have their timestamps converted to local time. They
                // are also always emitted newest first, regardless of Sort.
                bool toLocal = rq.BondCurvesAggregation.Value == EBondCurvesAggregation.Intraday;
                // Example with RowCount 3 and reverse set: timeline[0] takes key 2, timeline[1]
                // key 1 and timeline[2] key 0, while row data is still fetched with the forward
                // rowIdx.
                bool reverse = rq.Sort.Value == ESortDirection.Descending || rq.BondCurvesAggregation.Value == EBondCurvesAggregation.Intraday;
                for (UInt32 rowIdx = 0; rowIdx < rpView.RowCount; ++rowIdx)
                {
                    timeline[rowIdx] = (toLocal ?
                        rpView.Data.Keys.GetAt(reverse ? (uint)(rpView.RowCount - rowIdx - 1) : rowIdx).ToLocalTime() :
                        rpView.Data.Keys.GetAt(reverse ? (uint)(rpView.RowCount - rowIdx - 1) : rowIdx));

                    var item = new List<object>();
                    object[] row = new object[service.ColumnCount];
                    // If GetRowData fails, the row is kept as an empty list, so snapshotValues and
                    // timeline keep the same count.
                    if (service.GetRowData(rowIdx, row, true))
                    {
                        item.AddRange(row);
                    }

                    snapshotValues.Add(item);
                }
            }

            return true;
        }

        /// <summary>
        /// Processes against the instance request, so description updates land in _params before
        /// the write.
        /// </summary>
        private void OnSnapshotReply_V1(ServiceType service)
        {
            IList<IList<object>> snapshotValues;
            DateTime[] timeline;
            ProcessSnapshotReply(_params, service, out snapshotValues, out timeline);

            WriteToExcelAndCloseView(snapshotValues, timeline);
        }
        /// <summary>
        /// Builds rows and a timeline the same way ProcessSnapshotReply does, inline against
        /// _params, and writes them itself; a failed reply returns early after writing the error
        /// row.
        /// </summary>
        private void OnSnapshotReply_V0(ServiceType service)
        {
            IList<IList<object>> snapshotValues = new List<IList<object>>();

            if (service.IsError)
            {
                snapshotValues.Add(new List<object>()
                {
                    service.ErrorView.GetString()
                });
                WriteToExcelAndCloseView(snapshotValues, new DateTime[] { DateTime.MinValue });
                return;
            }

            TTimeSeriesReplyView rpView = service.RpView;

            string descriptions = rpView.Properties.GetValue("CurveDescriptions").GetString();
            if (!string.IsNullOrEmpty(descriptions))
            {
                Dictionary<string, string> dicDescriptions = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
                foreach (var descr in descriptions.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var parts = descr.Split(new string[] { "::" }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 2)
                    {
                        dicDescriptions[parts[0]] = parts[1];
                    }
                }
                if (dicDescriptions.Count > 0)
                {
                    _params.CurveDescriptions.RemoveAll();
                    for (uint idx = 0; idx < _params.CurveList.Count; ++idx)
                    {
                        string symbol = _params.CurveList.GetStringAt(idx);
                        string cmdtyName;
                        if (dicDescriptions.TryGetValue(symbol, out cmdtyName))
                        {
                            _params.CurveDescriptions.Append(cmdtyName);
                        }
                        else
                        {
                            _params.CurveDescriptions.Append(string.Empty);
                        }
                    }
                }
            }

            var timeline = new DateTime[rpView.RowCount];
            bool toLocal = _params.BondCurvesAggregation.Value == EBondCurvesAggregation.Intraday;
            bool reverse = _params.Sort.Value == ESortDirection.Descending || _params.BondCurvesAggregation.Value == EBondCurvesAggregation.Intraday;
            for (UInt32 rowIdx = 0; rowIdx < rpView.RowCount; ++rowIdx)
            {
                timeline[rowIdx] = (toLocal ?
                    rpView.Data.Keys.GetAt(reverse ? (uint)(rpView.RowCount - rowIdx - 1) : rowIdx).ToLocalTime() :
                    rpView.Data.Keys.GetAt(reverse ? (uint)(rpView.RowCount - rowIdx - 1) : rowIdx));

                var item = new List<object>();
                object[] row = new object[service.ColumnCount];
                if (service.GetRowData(rowIdx, row, true))
                {
                    item.AddRange(row);
                }

                snapshotValues.Add(item);
            }
            WriteToExcelAndCloseView(snapshotValues, timeline);
        }
        /// <summary>
        /// Dispatch point for service replies; routes to OnSnapshotReply_V1.
        /// </summary>
        private void OnSnapshotReply(ServiceType service)
        {
            OnSnapshotReply_V1(service);
        }

        /// <summary>
        /// Runs before each retrieval: clears EmptySymbolAndField, adjusts the date and time
        /// parameters for the service, and records usage with the current refresh mode.
        /// </summary>
        protected override void DoBeforeRetrieveData()
        {
            _params.Base.EmptySymbolAndField.Value = false;
            ManagersSharedHelper.PrepareDateTimeParamsForService(_params);
            UsageTrackingManager.Enqueue(_params.GetView(), _isRefreshMode);
        }
        public void OnSnapshotProgressInfo(ServiceType service)
        {
            // Each curve symbol is cut at its first space for display. Example: "CL 1 Comdty"
            // becomes "CL"; a symbol with no space, or whose first space is at index 0, is used
            // whole.
            string symbols = string.Join(",", _params.CurveList.GetView().GetStringList().Select(x => x.IndexOf(" ") > 0 ? x.Substring(0, x.IndexOf(" ")) : x));
            var progressInfoTupple = ManagersSharedHelper.ExtractProggressInfo(service.InfoView);
            // A negative second tuple value makes the third value the whole status text; otherwise
            // that text is prefixed with "Receiving data for ".
            string serviceInfoResult = progressInfoTupple.Item2 < 0 ? progressInfoTupple.Item3 : string.Concat("Receiving data for ", progressInfoTupple.Item3);
            UpdateProgressInfo($"Retrieving data for {symbols}", serviceInfoResult, progressInfoTupple.Item2, progressInfoTupple.Item1);
        }

        /// <summary>
        /// Only keys present in the defaults are applied, and absent keys leave the parameter
        /// unchanged. Enum values are read as integers, and some keys differ from the field they
        /// set, such as OutputGranularity for AggregationCount and Aggregation for AggregationType.
        /// </summary>
        protected override void ReadDefaultParams(Dictionary<string, object> values, ParamsType parameters)
        {
            object value;
            if (values.TryGetValue("Title", out value)) parameters.Title.Set(value);
            if (values.TryGetValue("Sort", out value)) parameters.Sort.Set((ESortDirection)Convert.ToInt32(value));
            if (values.TryGetValue("Fill", out value)) parameters.Fill.Set((EFill)Convert.ToInt32(value));
            if (values.TryGetValue("TimelineMerge", out value)) parameters.TimelineMerge.Set((EMergeOption)Convert.ToInt32(value));
            if (values.TryGetValue("FromRangeType", out value)) parameters.StartPeriod.RangeType.Set((ETimeRangeType)Convert.ToInt32(value));
            if (values.TryGetValue("FromTime", out value)) parameters.StartPeriod.Time.Set(Convert.ToDateTime(value));
            if (values.TryGetValue("FromUnit", out value)) parameters.StartPeriod.Unit.Set(value);
            if (values.TryGetValue("FromDelta", out value)) parameters.StartPeriod.Delta.Set(Convert.ToInt32(value));
            if (values.TryGetValue("FromBars", out value)) parameters.StartPeriod.Bars.Set(Convert.ToInt32(value));
            if (values.TryGetValue("ToRangeType", out value)) parameters.EndPeriod.RangeType.Set((ETimeRangeType)Convert.ToInt32(value));
            if (values.TryGetValue("ToTime", out value)) parameters.EndPeriod.Time.Set(Convert.ToDateTime(value));
            if (values.TryGetValue("ToUnit", out value)) parameters.EndPeriod.Unit.Set(value);
            if (values.TryGetValue("ToDelta", out value)) parameters.EndPeriod.Delta.Set(Convert.ToInt32(value));
            if (values.TryGetValue("ToBars", out value)) parameters.EndPeriod.Bars.Set(Convert.ToInt32(value));
            if (values.TryGetValue("AutomaticRefresh", out value)) parameters.AutomaticRefresh.Set(value);
            if (values.TryGetValue("OutputGranularity", out value)) parameters.AggregationCount.Set(Convert.ToInt32(value));
            if (values.TryGetValue("Aggregation", out value)) parameters.AggregationType.Set((EAggregation)Convert.ToInt32(value));
            if (values.TryGetValue("Months", out value)) parameters.Months.Set(value);
            if (values.TryGetValue("DayOfWeek", out value)) parameters.DayOfWeek.Set(value);
            if (values.TryGetValue("IntradayTimeRange", out value)) parameters.IntradayTimeRange.Set(value);
            if (values.TryGetValue("MergeSymbolHeaders", out value)) parameters.MergeSymbolHeaders.Set(value);
            if (values.TryGetValue("ContractFilter", out value)) parameters.ContractFilter.Set(value);
            if (values.TryGetValue("ContractCount", out value)) parameters.ContractCount.Set(Convert.ToInt32(value));
            if (values.TryGetValue("ContractRollingRelative", out value)) parameters.ContractRollingRelative.Set(value);
            if (values.TryGetValue("BondCurvesAggregation", out value)) parameters.BondCurvesAggregation.Set((EBondCurvesAggregation)Convert.ToInt32(value));
        }

        /// <summary>
        /// TestResultRecord.Current points at dstMatrix only while GetResultMatrix runs, and the
        /// temporary manager is disposed afterwards.
        /// </summary>
        public static bool Execute(ref string statusText, TestResultRecord dstMatrix, ParamsType rq, int toutMs)
        {
            using (BondCurvesManager manager = new BondCurvesManager())
            {
                TestResultRecord.Current = dstMatrix;
                bool result = manager.GetResultMatrix(ref statusText, dstMatrix, rq, toutMs);
                TestResultRecord.Current = null;

                return result;
            }
        }

        /// <summary>
        /// Lines are only appended here; they take effect when UpdateActiveDefinitionCells next
        /// reads the block.
        /// </summary>
        public static void OnDefinitionCellCreated(string callerStr)
        {
            ourPendingAutoRefreshQueue.AppendText("\n+" + callerStr);
        }
        public static void OnDefinitionCellDropped(string callerStr)
        {
            ourPendingAutoRefreshQueue.AppendText("\n-" + callerStr);
        }
        /// <summary>
        /// Lines are applied in order, so "+A" followed by "-A" leaves A inactive. Lines shorter
        /// than two characters, and lines starting with anything other than '+' or '-', are
        /// ignored.
        /// </summary>
        private static void UpdateActiveDefinitionCells()
        {
            var addedAccum = ourPendingAutoRefreshQueue.GetText(true);
            if (string.IsNullOrEmpty(addedAccum))
            {
                return;
            }

            var added = addedAccum.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in added)
            {
                if (item.Length >= 2)
                {
                    string cell = item.Substring(1);
                    if (item[0] == '+')
                    {
                        ourActiveDefinitionCells.Add(cell);
                    }
                    else if (item[0] == '-')
                    {
                        ourActiveDefinitionCells.Remove(cell);
                    }
                }
            }
        }

        /// <summary>
        /// Each stored cell string is parsed back into a cell; HashSet enumeration order is
        /// unspecified, so the order of the result is too.
        /// </summary>
        private static XLEasyCell[] GetPendingAutoRefreshPositions()
        {
            UpdateActiveDefinitionCells();

            var result = new List<XLEasyCell>();
            foreach (var item in ourActiveDefinitionCells)
            {
                XLEasyCell cell = XLEasyCell.Parse(item);
                result.Add(cell);
            }

            return result.ToArray();
        }
        /// <summary>
        /// Cells whose definition cannot be read, or whose AutomaticRefresh is off, are skipped;
        /// each remaining cell gets a new queue item with its own service.
        /// </summary>
        internal static void EnqueuePendingAutoRefreshPositions()
        {
            foreach (XLEasyCell cell in GetPendingAutoRefreshPositions())
            {
                ParamsType rq = ReadRqDataAt(cell);
                if (rq != null && rq.AutomaticRefresh.Value)
                {
                    XLPosition position = GetPositionFor(cell);
                    AutoRefreshQueue.Enqueue(rq, position);
                }
            }
        }
    }
}
