/*
 * Evaluates one formula itself and serves its value at a requested date, for requests that carry
 * no cache key. The constructor asks the engine for the formula's value object, subscribes to
 * ValueChanged and starts a one-second timer. A change only raises a flag, and the next tick reads
 * the series, finds the date and updates the reply if the value differs. Unlike the cache-backed
 * variant, this service creates the value object and disposes it on release.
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
    internal class FormulaCellValueSvc : ProxyService
    {
        public const int REFRESH_PERIOD = 1000;

        private readonly DORTANEX.FormulaValue.ExpressionEngine _engine;
        private readonly XLFormulaCellValueParamsView _request;
        private readonly IValue _formulaValue;
        /// <summary>
        /// Starts false, so nothing is sent until the value object reports its first change.
        /// </summary>
        private volatile bool _isValueChanged;
        private readonly NodeTimer _timer;

        public FormulaCellValueSvc(NodeSvcLink service, XLFormulaCellValueParamsView request, DORTANEX.FormulaValue.ExpressionEngine engine) : base(service)
        {
            _request = request;
            _engine = engine;

            try
            {
                var index = (uint)request.FormulaIndex.Value;
                var request2 = request.FormulaParams;
                // The formula text is picked by FormulaIndex from the formula list, and the engine
                // also receives the request's formula parameters and Id.
                _formulaValue = _engine.Get(request2.Formulas.GetStringAt(index), request.FormulaParams, request.Id.Value);
                _formulaValue.ValueChanged += OnValueChanged;
                _timer = NodeTimer.StartAutoReset(OnTimerTick, REFRESH_PERIOD, false);
            }
            catch (Exception ex)
            {
                // A failure here becomes the reply error; no timer is started, so the service
                // stays idle.
                SetError(ex.Message);
            }
        }

        protected override void SetReply()
        {
            // Held back while a newer change is pending, so that the next tick sends the fresher
            // value.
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
            // A change raised while the engine is not ready stays flagged and is handled on a
            // later tick.
            if (_isValueChanged && _engine.IsReady && !_formulaValue.IsDisposed)
            {
                // Cleared before reading, so a change during the read is kept for the next tick.
                _isValueChanged = false;
                try
                {
                    var result = _formulaValue?.GetValue();
                    // Only a list of time series records is accepted; any other result, or null,
                    // is reported as an error.
                    if (result is IList<TimeSeriesRecord> list)
                    {
                        var value = Find(list, _request.DateTime.Value);

                        // A null from Find means no value at that time. Before the first reply it
                        // sends nothing; after that it nulls the scalar, keeping its flat type.
                        var currentValue = Value;
                        if (currentValue == null)
                        {
                            if (value != null)
                            {
                                var ss = SMValueFactory.Instance.ConstructScalar(value);
                                SetReply(ss);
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
                    else
                    {
                        SetError(result != null ? $"Unexpected value type - [{result.GetType()}: {result}]" : "UNKNOWN");
                    }
                }
                catch (Exception ex)
                {
                    SetError(ex.Message);
                }
            }
        }

        /// <summary>
        /// Uses the same newest-first binary search as the cache variant, returning the record's
        /// value. A missing time and a record holding null both give null. With a single record,
        /// the loop runs once and compares that record directly.
        /// </summary>
        private static object Find(IList<TimeSeriesRecord> list, DateTime dateTime)
        {
            var minInd = 0;
            var maxInd = list.Count - 1;
            while (minInd <= maxInd)
            {
                var center = (minInd + maxInd) / 2;
                if (dateTime == list[center].Time)
                {
                    return list[center].Value.Value;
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
            return null;
        }

        private volatile bool _disposedValue;

        private void ReleaseEE() //do it once
        {
            if (ProviderNode.Instance.InvokeRequired)
            {
                ProviderNode.Instance.Invoke(() => ReleaseEE());
                return;
            }

            _timer?.Dispose();

            var formulaValue = _formulaValue;
            if (formulaValue != null)
            {
                formulaValue.ValueChanged -= OnValueChanged;
                // Disposed here because this service created it through the engine.
                formulaValue.Dispose();
            }
        }

        /// <summary>
        /// Dispose all instance members and remove instance.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                ReleaseEE();
                _disposedValue = true;
            }
            base.Dispose(disposing);
        }
    }
}
