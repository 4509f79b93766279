/*
 * Fetches one symbol field as a time series and publishes it as the node's value. The constructor
 * takes an argument-stack id from the last child. Initialize then splits the first parameter into
 * symbol and field, builds request parameters from that stack entry or from defaults, and starts
 * the main service. When outer nodes have asked for extra lookback through UpdatePeriod and
 * InitializePeriod, OnTSChanged issues a second request for that many bars ending at the first bar
 * of the main data, and SetValue combines both. The stack entry is detached on a reply, on error,
 * on a timer, or on Release.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.TimeSeries;
using DORLABEX.Common;
using ExpressionEngine.ArithmeticTree;
using ExpressionEngine.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IParameter = ExpressionEngine.Interfaces.IParameter;
using Integer = ExpressionEngine.Parameters.Integer;
using Node = ExpressionEngine.ArithmeticTree.Node;

namespace DORTANEX.FormulaValue.ArithmeticTree
{
    internal class TimeSeriesNode : Node, ITimeSeriesNode, IInitializable
    {
        public const string DEFAULT_FIELD = "Last";
        public const int RELEASE_PARAMS_TIMEOUT = 5000;
        private long? _id;
        private SpinLock _syncObj;
        private volatile string _symbol;
        private volatile string _field;
        private XLFormulaValueParamsView? _fParams;
        private XLTimeSeriesParams _tsParams;
        private TimeSeriesTableSvc _tsService;
        private XLTimeSeriesParams _tsExtensionParams;
        private TimeSeriesTableSvc _tsExtensionService;
        private int? _newAdditionalBarCount;
        private int? _additionalBarCount;
        private DateTime? _startTime;
        private TimeSpan? _barSize;
        private NodeTimer _releaseParamsTimer;
        private volatile bool _isInitialized;

        public long? TS_Id => _id;
        public string Symbol => _symbol;
        public string Field => _field;
        public XLFormulaValueParamsView? FParams => _fParams;
        public TimeSpan? BarSize
        {
            get
            {
                if (_barSize.HasValue) return _barSize;
                var tsParams = _tsParams;
                if (tsParams is object)
                {
                    // Computed from the aggregation unit and count, then cached, so later changes
                    // to _tsParams do not affect it.
                    return _barSize = tsParams.Aggregation.Value.ToTimeSpan(tsParams.AggregationCount.Value);
                }
                // Not cached, so once _tsParams is set a later read computes the real bar size.
                return TimeSpan.FromDays(1);
            }
        }

        public TimeSeriesNode(string creationString, global::ExpressionEngine.Interfaces.IFunction function, IEnumerable<INode> children)
            : base(creationString, function, children)
        {
            // Only an Integer last child is treated as an argument-stack id; the entry attached
            // here is detached in ReleaseParams.
            IParameter param = children?.LastOrDefault()?.GetValue();
            if (param != null && param.TryCast<Integer>(out var intParam))
            {
                _id = intParam.IntegerValue;
                ArgumentStack.Instance.Attach((long)_id);
            }
        }

        void IInitializable.InitializePeriod()
        {
            // The pending count is consumed on every call but applied only when it exceeds the
            // current one, so the lookback never shrinks. Applying it clears _startTime and
            // _isInitialized, so the next Initialize and data callback rebuild both requests.
            var val = _newAdditionalBarCount;
            _newAdditionalBarCount = null;

            if (val is int newBarCount)
            {
                if (!_additionalBarCount.HasValue || _additionalBarCount < newBarCount)
                {
                    _additionalBarCount = newBarCount;
                    _startTime = null;
                    _isInitialized = false;
                }
            }
        }

        void IInitializable.Initialize()
        {
            // Repeated calls do nothing until InitializePeriod clears the flag.
            if (_isInitialized) return;
            _isInitialized = true;
            string symbol_field = Parameters?.FirstOrDefault()?.ToString();
            if (symbol_field is null) return;
            // Splits at the last dot, so "A.B.Close" gives symbol "A.B" and field "Close"; with no
            // dot the field defaults to Last.
            int last_index = symbol_field.LastIndexOf('.');
            if (last_index >= 0)
            {
                _symbol = symbol_field.Substring(0, last_index);
                _field = symbol_field.Substring(last_index + 1);
            }
            else
            {
                _symbol = symbol_field;
                _field = DEFAULT_FIELD;
            }
            // Any timer from an earlier run is disposed before a new one may be started below.
            _releaseParamsTimer?.Dispose();

            // Parameters are built once and reused when Initialize runs again; only the symbol and
            // field lists are rewritten.
            if (_tsParams is null)
            {
                if (_id.HasValue && ArgumentStack.Instance.TryPeek(_id.Value, out var fVal))
                {
                    _fParams = fVal;
                    _tsParams = Helpers.CreateParamsFrom(fVal.TimeSeriesParams);
                }
                else
                {
                    _tsParams = Helpers.CreateDefaultTSParams();
                }
            }
            _tsParams.SymbolList.Clear();
            _tsParams.SymbolList.Append(_symbol);
            _tsParams.SymbolFieldsList.RemoveAll();
            var fields = new TStringArray();
            fields.Append(_field);
            _tsParams.SymbolFieldsList.Append(fields);
            // For non-snapshot requests the timer calls ReleaseParams after RELEASE_PARAMS_TIMEOUT
            // even if no reply arrives.
            if (_tsParams.Base.IsSnapshot.Value == false)
            {
                _releaseParamsTimer = NodeTimer.StartOneOff(OnReleaseParamsTimerTick, RELEASE_PARAMS_TIMEOUT);
            }
            (_tsService ?? (_tsService = new TimeSeriesTableSvc()))
                .Init(_tsParams, OnTSChanged, null);
        }

        /// <summary>
        /// Called by the main service. With no extra bars requested, or no data, the main series is
        /// published alone. Otherwise the time of the record first reached by the reader anchors
        /// the extension request.
        /// </summary>
        private void OnTSChanged(TimeSeriesTableSvc service)
        {
            if (service.IsError)
            {
                ReleaseParams();
                return;
            }
            if (!_additionalBarCount.HasValue || _additionalBarCount <= 0)
            {
                SetValue();
                ReleaseParams();
                return;
            }
            var currD = LastOrDefault(service.RpView)?.Time;
            if (!currD.HasValue)
            {
                SetValue();
                ReleaseParams();
                return;
            }

            // The extension request is rebuilt only when the earliest bar or the extra count changes;
            // otherwise the current data is republished.
            if (_startTime != currD)
            {
                _startTime = currD;

                // The extension copies the stack entry's settings rather than _tsParams, then
                // overrides symbol, field and range.
                var oldEParams = _fParams;
                DisposeAndNull(ref _tsExtensionParams);
                _tsExtensionParams = oldEParams.HasValue ? Helpers.CreateParamsFrom(oldEParams.Value.TimeSeriesParams) : Helpers.CreateDefaultTSParams();
                _tsExtensionParams.SymbolList.Clear();
                _tsExtensionParams.SymbolList.Append(_symbol);
                _tsExtensionParams.SymbolFieldsList.RemoveAll();
                var fileds = new TStringArray();
                fileds.Append(_field);
                _tsExtensionParams.SymbolFieldsList.Append(fileds);
                _tsExtensionParams.TimelineMerge.Set(DORLABEX.Base.Enums.EMergeOption.Union);
                _tsExtensionParams.StartPeriod.RangeType.Set(DORLABEX.Base.Enums.ETimeRangeType.RelativeToOther);
                _tsExtensionParams.StartPeriod.Time.Set(DateTime.MinValue);
                // Requests _additionalBarCount + 1 bars ending at currD: e.g. 4 extra bars request
                // 5, and SetValue keeps the same 5.
                _tsExtensionParams.StartPeriod.Bars.Set(_additionalBarCount + 1);
                _tsExtensionParams.StartPeriod.Delta.Set(1);
                _tsExtensionParams.StartPeriod.Unit.Set("B");
                _tsExtensionParams.EndPeriod.RangeType.Set(DORLABEX.Base.Enums.ETimeRangeType.Fixed);
                _tsExtensionParams.EndPeriod.Time.Set((DateTime?)currD);
                _tsExtensionParams.EndPeriod.Bars.Set(int.MinValue);
                _tsExtensionParams.EndPeriod.Delta.Set(int.MinValue);
                if (_tsExtensionParams.Base.IsSnapshot.Value == false)
                {
                    // Restarts the timer only if it still exists; after ReleaseParams has run it
                    // is null.
                    _releaseParamsTimer?.Start(OnReleaseParamsTimerTick, RELEASE_PARAMS_TIMEOUT, false);
                }

                (_tsExtensionService ?? (_tsExtensionService = new TimeSeriesTableSvc()))
                    .Init(_tsExtensionParams, OnTSExtensionChanged, null);
                // Publishing waits for the extension reply, which calls SetValue itself.
                return;
            }
            SetValue();
        }
        private void OnTSExtensionChanged(TimeSeriesTableSvc service)
        {
            if (!service.IsError)
            {
                SetValue();
            }
            // The stack entry is released whether or not the extension request failed.
            ReleaseParams();
        }

        /// <summary>
        /// Builds the value from the main series and, once an extension service exists, from its
        /// newest barCount records. barCount is -1 when no extra count is set, which keeps every
        /// extension record.
        /// </summary>
        private void SetValue()
        {
            var timeSeries = _tsService.RpView;
            var items = GetItems(timeSeries);
            if (_tsExtensionService is null)
            {
                SetValue(new DORTANEX.FormulaValue.Parameters.TimeSeriesColumnParameter(items));
                return;
            }
            var extTS = _tsExtensionService.RpView;
            var barCount = (_additionalBarCount.HasValue ? _additionalBarCount.Value + 1 : -1);
            var extItems = barCount > 0 ? GetItems(extTS).Take(barCount) : GetItems(extTS);

            SetValue(new DORTANEX.FormulaValue.Parameters.TimeSeriesColumnParameter(items, extItems, barCount));
        }

        /// <summary>
        /// Iterator: the reader opens only when the sequence is enumerated, and each enumeration
        /// opens a new one. Records come newest first, from MoveToLast back through MovePrev, and
        /// the reader closes when enumeration ends or is disposed.
        /// </summary>
        private IEnumerable<TimeSeriesRecord> GetItems(TTimeSeriesReplyView timeSeries)
        {
            using (var tsReader = timeSeries.GetDataReader())
            {
                var isSuccess = tsReader.MoveToLast();
                while (isSuccess)
                {
                    var key = tsReader.CurrentKey;
                    var value = tsReader.GetCurrentObjValueAt(0);
                    yield return new TimeSeriesRecord(key, value);

                    isSuccess = tsReader.MovePrev();
                }
            }
        }
        /// <summary>
        /// Returns the record reached by the reader's first MoveNext, or null when the view is null
        /// or empty.
        /// </summary>
        private TimeSeriesRecord LastOrDefault(TTimeSeriesReplyView timeSeries)
        {
            if (!timeSeries.IsNull)
            {
                using (var tsReader = timeSeries.GetDataReader())
                {
                    if (tsReader.MoveNext())
                    {
                        return new TimeSeriesRecord(tsReader.CurrentKey, tsReader.GetCurrentObjValueAt(0));
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Accumulates period - 1 across calls until InitializePeriod consumes it. E.g. calls with
        /// 5 then 3 give 4, then 6, so nested studies add up their lookbacks.
        /// </summary>
        public void UpdatePeriod(int period)
        {
            if (!_newAdditionalBarCount.HasValue)
            {
                _newAdditionalBarCount = period - 1;
            }
            else
            {
                _newAdditionalBarCount = _newAdditionalBarCount + period - 1;
            }
        }

        private void OnReleaseParamsTimerTick(NodeTimer source)
        {
            ReleaseParams();
        }
        /// <summary>
        /// TryEnter does not wait: if another thread holds the lock, this call returns without
        /// releasing. The second _id check keeps the detach to a single run, and clearing _id makes
        /// later calls return at once.
        /// </summary>
        private void ReleaseParams()
        {
            if (!_id.HasValue) return;
            bool taken = false;
            _syncObj.TryEnter(ref taken);
            if (taken)
            {
                try
                {
                    if (_id.HasValue)
                    {
                        ArgumentStack.Instance.Detach(_id.Value, out _);
                        _id = null;
                        var releaseParamsTimer = _releaseParamsTimer;
                        _releaseParamsTimer = null;
                        releaseParamsTimer?.Dispose();
                    }
                }
                finally
                {
                    _syncObj.Exit();

                }
            }
        }

        private static void DisposeAndNull<T>(ref T t)
            where T : class, IDisposable
        {
            t?.Dispose();
            t = null;
        }
        /// <summary>
        /// Disposes both services and their parameters, detaches the stack entry, then lets the
        /// base node release.
        /// </summary>
        protected override void Release()
        {
            DisposeAndNull(ref _tsService);
            DisposeAndNull(ref _tsParams);
            DisposeAndNull(ref _tsExtensionService);
            DisposeAndNull(ref _tsExtensionParams);
            ReleaseParams();
            base.Release();
        }
    }
}
