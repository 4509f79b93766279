/*
 * Hosts the formula services: each ServiceMethod entry reads its request view from the link's
 * request data and returns a service object, passing along the one lazily built expression engine
 * that every Provider instance shares. It also keeps a running estimate of engine time per
 * thousand bars. The estimate is read from the profiler once the provider node exists, averaged
 * with later measurements through UpdateEETimePerKBars, written back at most every ten minutes,
 * and saved once more on disposal. Profiler reads and writes are marshalled onto the node's
 * thread.
 */
using System;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.Attributes;
using DORLABEX.Common.DLValues;
using DORLABEX.Common.Processors;
using DORLABEX.Common.Services;
using DORLABEX.Providers.StudyProvider.Services;
using DORTANEX.FormulaValue;
using ExpressionEngine.Expressions;

namespace DORLABEX.Providers.StudyProvider
{
    public class Provider : Common.Provider
    {
        public const int DEFAULT_EE_TIME_PER_KBARS = 20000;

        public const int FILE_UPDATE_EE_TIME_PERIOD = 10 * 60 * 1000;

        /// <summary>
        /// Static and lazy, so the engine is built on first use of Engine and shared by every
        /// Provider and by every service it hands out.
        /// </summary>
        private static readonly Lazy<DORTANEX.FormulaValue.ExpressionEngine> _engine = new Lazy<DORTANEX.FormulaValue.ExpressionEngine>(
            () => new DORTANEX.FormulaValue.ExpressionEngine());

        public DORTANEX.FormulaValue.ExpressionEngine Engine => _engine.Value;

        /// <summary>
        /// Starting at long.MinValue makes the first averaged update save at once, since
        /// long.MinValue plus 600000 is still below any tick count.
        /// </summary>
        private long _lastSavedEETimePerKBars = long.MinValue;
        /// <summary>
        /// Zero or below means no measurement yet, and EETimePerKBars then falls back to 20000.
        /// </summary>
        private long _eeTimePerKBars = -1;

        public long EETimePerKBars => _eeTimePerKBars <= 0 ? DEFAULT_EE_TIME_PER_KBARS : _eeTimePerKBars;

        public Provider() : base(true)
        {
            Initialize();
            ProviderNode.Instance.OnNodeCreated += Instance_OnNodeCreated;
        }

        private void Instance_OnNodeCreated(Node obj)
        {
            // Unsubscribes first so the profiler is read only once, on the first node created.
            ProviderNode.Instance.OnNodeCreated -= Instance_OnNodeCreated;

            // The read is run on the node's thread; off that thread it is posted there and this
            // call returns.
            if (ProviderNode.Instance.InvokeRequired)
            {
                ProviderNode.Instance.Invoke(() => ReadEETimePerKBars());
                return;
            }

            ReadEETimePerKBars();
        }

        private void ReadEETimePerKBars()
        {
            using (var request = new XLReadProfiler())
            {
                ((XLReadFile)request).IsSnapshot.Set(true);
                new ReadProfilerService(request, svc =>
                {
                    long eeTimePerKBars;
                    // The profiler service is disposed as soon as the value is taken. The value
                    // then follows the same path as a fresh measurement, so it is averaged if one
                    // has already arrived.
                    using (svc) eeTimePerKBars = svc.RpView.EETimePerKBars;
                    UpdateEETimePerKBars(eeTimePerKBars);
                });
            }
        }


        public void UpdateEETimePerKBars(long milliseconds)
        {
            // The first value is taken as is, and nothing is saved for it.
            if (_eeTimePerKBars <= 0)
            {
                _eeTimePerKBars = milliseconds;
                return;
            }
            // Later values are averaged with the running figure, so older readings weigh less at
            // each step. For example, 20000 then 30000 gives 25000.
            _eeTimePerKBars = (_eeTimePerKBars + milliseconds) / 2;

            var tickCount = Environment.TickCount;
            // Saves at most once per FILE_UPDATE_EE_TIME_PERIOD of Environment.TickCount, which is
            // ten minutes.
            if (_lastSavedEETimePerKBars + FILE_UPDATE_EE_TIME_PERIOD <= tickCount)
            {
                _lastSavedEETimePerKBars = tickCount;
                SaveEETimePerKBars();
            }
        }

        public void SaveEETimePerKBars()
        {
            if (ProviderNode.Instance.InvokeRequired)
            {
                ProviderNode.Instance.Invoke(() => SaveEETimePerKBars());
                return;
            }

            // Copied once so that the check and the request use the same value; nothing is written
            // while no measurement exists.
            var eeTimePerKBars = _eeTimePerKBars;
            if (eeTimePerKBars > 0)
            {
                using (var req = new XLUpdateProfiler { EETimePerKBars = eeTimePerKBars })
                    new UpdateProfilerService(req, svc => svc?.Dispose());
            }
        }

        [ServiceMethod((int)ServiceType.formula_auto_suggest)]
        public ISMService ProvideFormulaAutoSuggest(NodeSvcLink svc)
        {
            var request = new XLFormulaAutoSuggestParamsView(svc.RqData);
            return new FormulaAutoSuggestSvc(request.Keyword.Value, request.MaxNumberOfSuggestions.Value, svc, Engine);
        }

        [ServiceMethod((int)ServiceType.formula_value_at_cell)]
        public ISMService ProvideFormulaCellValue(NodeSvcLink svc)
        {
            var request = new XLFormulaCellValueParamsView(svc.RqData);
            //Live
            if (!string.IsNullOrWhiteSpace(request.Key.Value))
            {
                // A non-blank key selects a cache-backed service. A FormulaIndex of 0 or more asks
                // for one formula's value at a date; a negative index asks for the timeline date
                // at a bar index.
                if (request.FormulaIndex.Value >= 0)
                {
                    return new FormulaCacheCellValueSvc(svc, request, Engine);
                }
                return new FormulaCacheTimelineCellValueSvc(svc, request);
            }

            // Without a key, the service builds and evaluates the formula itself through the
            // engine.
            return new FormulaCellValueSvc(svc, request, Engine);
        }

        [ServiceMethod((int)ServiceType.formula_list)]
        public ISMService ProvideFormulaList(NodeSvcLink svc)
        {
            return new FormulaListSvc(svc, Engine);
        }

        [ServiceMethod((int)ServiceType.formula_value_and_symbol_field)]
        public ISMService ProvideFormulaValueAndSymbolField(NodeSvcLink svc)
        {
            var request = new XLFormulaValueParamsView(svc.RqData);
            // The snapshot flag alone picks the snapshot variant; otherwise the live proxy serves
            // values and symbol fields.
            if (request.TimeSeriesParams.Base.IsSnapshot.Value)
            {
                return new SnapshotFormulaValueAndSymbolFieldSvc(svc, request, Engine, this);
            }
            return new LiveFormulaValueAndSymbolFieldSvc.Proxy(svc, request, Engine, this);
        }

        [ServiceMethod((int)ServiceType.formula_value)]
        public ISMService ProvideFormulaValue(NodeSvcLink svc)
        {
            var request = new XLFormulaValueParamsView(svc.RqData);
            //Snapshot
            if (request.TimeSeriesParams.Base.IsSnapshot.Value || 
                request.Key.IsNull || 
                request.Formulas.IsNull)
            {
                // A snapshot flag, a missing key or a missing formula list each lead to a snapshot
                // evaluation. Only a request that has both a key and formulas, outside snapshot
                // mode, gets the live proxy.
                return new SnapshotFormulaValueSvc(svc, request, Engine, this);
            }
            return new LiveFormulaValueSvc.Proxy(svc, request, Engine, this);
        }

        protected override void Dispose(bool disposing)
        {
            // Saves the estimate before the base disposal so that the last average is kept.
            SaveEETimePerKBars();
            base.Dispose(disposing);
        }
    }
}
