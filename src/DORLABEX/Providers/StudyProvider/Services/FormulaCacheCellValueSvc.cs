/*
 * Serves the value of one formula at one date from results already placed in the shared Cache
 * under a key built from the request key and the formula text. A timer ticks every second, and
 * until a cached value is bound, each tick scans the cached entries and binds to the first whose
 * time series holds the requested date. Binding subscribes to ValueChanged, which only raises a
 * flag. The next tick then re-reads the series, looks up the date and updates the reply only when
 * the value differs. Disposal stops the timer and drops the subscription on the node's thread.
 */
using System;
using System.Collections.Generic;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.Processors;
using DORLABEX.Common.DLValues;
using DORLABEX.Providers.Common.Services;
using DORTANEX.FormulaValue;
using ExpressionEngine.Expressions;
using ExpressionEngine.Interfaces;

namespace DORLABEX.Providers.StudyProvider.Services
{
    internal class FormulaCacheCellValueSvc : ProxyService
    {
        public const int REFRESH_PERIOD = 1000;

        private readonly DORTANEX.FormulaValue.ExpressionEngine _engine;
        private readonly XLFormulaCellValueParamsView _request;
        private readonly string _key;
        /// <summary>
        /// Null until a cached entry is bound; it is read from the timer tick and released in
        /// ReleaseEE, hence volatile.
        /// </summary>
        private volatile IValue _formulaValue;
        /// <summary>
        /// Set on binding and by ValueChanged, and cleared by the tick that consumes it.
        /// </summary>
        private volatile bool _isValueChanged;
        private readonly NodeTimer _timer;

        public FormulaCacheCellValueSvc(NodeSvcLink service, XLFormulaCellValueParamsView request,
            DORTANEX.FormulaValue.ExpressionEngine engine) : base(service)
        {
            _request = request;
            _engine = engine;

            var request2 = request.FormulaParams;
            // Provider only builds this service when FormulaIndex is 0 or more, so the cast keeps
            // the value.
            var index = (uint)request.FormulaIndex.Value;
            var formulaText = request2.Formulas.GetStringAt(index);

            _key = Cache.CreateCacheKey(request.Key.Value, formulaText);
            _timer = NodeTimer.StartAutoReset(OnTimerTick, REFRESH_PERIOD, true);
        }

        protected override void SetReply()
        {
            // While a newer change is pending, the reply is held back, and the pending tick sends
            // the fresher value instead.
            if (!_isValueChanged)
            {
                base.SetReply();
            }
        }

        private void OnValueChanged(IValue expression)
        {
            _isValueChanged = true;
        }

        private void OnTimerTick(NodeTimer source)
        {
            // Until the engine is ready, nothing is bound or sent, and the timer simply tries
            // again on the next tick.
            if (!_engine.IsReady)
            {
                return;
            }

            object value = null;

            // Binding happens only once. If no cached series contains the date yet, the service
            // stays unbound and retries on the next tick.
            if (_formulaValue == null && Cache.Instance.TryGetValue(_key, out var list))
            {
                foreach (var formulaValue in list)
                {
                    if (formulaValue.GetValue() is IList<TimeSeriesRecord> items &&
                        TryFind(items, _request.DateTime.Value, out value))
                    {
                        _formulaValue = formulaValue;
                        _formulaValue.ValueChanged += OnValueChanged;
                        _isValueChanged = true;
                        break;
                    }
                }
            }
            // The first tick after binding replies at once; later ticks reply after a change notification.
            if (_isValueChanged && !_formulaValue.IsDisposed)
            {
                // Cleared before reading, so a change that arrives during the read sets the flag
                // again and is picked up on the next tick.
                _isValueChanged = false;
                try
                {
                    // On the binding tick the value was already found, so the series is read again
                    // only for later changes.
                    if (value == null)
                    {
                        var result = _formulaValue.GetValue();
                        if (!(result is IList<TimeSeriesRecord> items))
                        {
                            SetError(result != null ? $"Unexpected value type - [{result.GetType()}: {result}]" : "UNKNOWN");
                            return;
                        }
                        TryFind(items, _request.DateTime.Value, out value);
                    }

                    // If there is no reply yet and no value, nothing is sent. An equal value sends
                    // nothing, and a different value is written into the existing scalar. A value
                    // that has disappeared sets the scalar to null of the same flat type.
                    var currentValue = Value; 
                    if (currentValue == null)
                    {
                        if (value != null)
                        {
                            SetReply(SMValueFactory.Instance.ConstructScalar(value));
                        }
                    }
                    else
                    {
                        if (value != null) //update
                        {
                            if (!value.Equals(currentValue.GetVarView().GetObjValue()))
                            {
                                currentValue.Set(value);
                                SetReply();
                            }
                        }
                        else if (!currentValue.GetVarView().IsNull)
                        {
                            currentValue.Set(null, currentValue.GetVarView().FlatType);
                            SetReply();
                        }
                    }
                }
                catch (Exception ex)
                {
                    SetError(ex.Message);
                }
            }
        }

        /// <summary>
        /// Binary search over records ordered newest first: a date earlier than the middle record
        /// moves the lower bound up. With times [t5,t4,t3,t2,t1] and target t2, centre 2 holds t3,
        /// and t2 is earlier, so the range becomes 3..4. Centre 3 then holds t2 and its value is
        /// returned. Only exact time matches count, and an empty list returns false.
        /// </summary>
        private static bool TryFind(IList<TimeSeriesRecord> list, DateTime dateTime, out object value)
        {
            var minInd = 0;
            var maxInd = list.Count - 1;
            while (minInd <= maxInd)
            {
                var center = (minInd + maxInd) / 2;
                if (dateTime == list[center].Time)
                {
                    value = list[center].Value.Value;
                    return true;
                }
                if (dateTime < list[center].Time)
                {
                    minInd = center + 1;
                }
                else
                {
                    maxInd = center - 1;
                }
            }
            value = null;
            return false;
        }

        private volatile bool _disposedValue;

        private void ReleaseEE() //do it once
        {
            if (ProviderNode.Instance.InvokeRequired)
            {
                ProviderNode.Instance.Invoke(() => ReleaseEE());
                return;
            }

            // Runs on the node's thread. The cached value is only unsubscribed, not disposed,
            // since it came from the shared Cache and was not built here.
            _timer?.Dispose();
            var formulaValue = _formulaValue;
            if (formulaValue != null)
            {
                formulaValue.ValueChanged -= OnValueChanged;
            }
        }

        /// <summary>
        /// Dispose all instance members and remove instance.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The flag makes the release happen once, however often Dispose is called.
            if (!_disposedValue)
            {
                ReleaseEE();
                _disposedValue = true;
            }
            base.Dispose(disposing);
        }
    }
}
