/*
 * Reports the date of a given bar from a formula value service that is already registered in the
 * shared Cache under the request key and the full formula list. The timer polls for that service.
 * Once the service is found, each tick reads column 0 of a row counted from the end of its result
 * matrix and sends it as a DateTime scalar, updating only on change. Disposal stops the timer on
 * the node's thread.
 */
using System;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.Processors;
using DORLABEX.Common.DLValues;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.StudyProvider.Services
{
    internal class FormulaCacheTimelineCellValueSvc : ProxyService
    {
        //First request - 1000, after - update use 5000
        public const int INITIALIZATION_PERIOD = 1000;
        public const int REFRESH_PERIOD = 5000;

        private readonly int _rowIndex;
        private readonly string _key;
        /// <summary>
        /// Null until the cached service is found; it is set from the timer tick.
        /// </summary>
        private volatile FormulaValueSvc _formulaValueSvc;
        private readonly NodeTimer _timer;

        public FormulaCacheTimelineCellValueSvc(NodeSvcLink service, XLFormulaCellValueParamsView request) : base(service)
        {
            _rowIndex = request.BarIndex.Value;

            var request2 = request.FormulaParams;
            var formulaTextList = request2.Formulas.GetStringArray();

            _key = Cache.CreateCacheKey(request.Key.Value, formulaTextList);
            _timer = NodeTimer.StartAutoReset(OnTimerTick, INITIALIZATION_PERIOD, true);
        }

        private void OnTimerTick(NodeTimer source)
        {
            // Until the cached service is found, each tick only retries the lookup.
            if (_formulaValueSvc == null)
            {
                if (Cache.Instance.TryGetFormulaValueSvc(_key, out var value))
                {
                    _formulaValueSvc = value;
                    // Once the service is found, the same timer is restarted with the longer
                    // refresh period.
                    source.Start(OnTimerTick, REFRESH_PERIOD, true);
                }
                else
                {
                    return;
                }
            }

            // A disposed source service, or a result that is not a matrix, leaves the reply
            // untouched.
            if (!_formulaValueSvc.IsDisposed)
            {
                if (_formulaValueSvc.Value is TVarMatrix matrices)
                {
                    try
                    {
                        var view = Value;

                        // ReSharper disable once TooWideLocalVariableScope
                        TVarView var;

                        // The bar index counts back from the last row. With 10 rows, BarIndex 0
                        // reads row 9 and BarIndex 3 reads row 6. BarIndex 10 or more gives a
                        // negative index, which clears the reply instead.
                        var index = matrices.NRows - 1 - _rowIndex;
                        if (index >= 0 &&
                            (var = matrices.Get((uint)index, 0)).NotNull)
                        {
                            var value = var.GetDateTime();
                            // The first value constructs the scalar reply. An equal value sends
                            // nothing, and a different one is written into the existing DateTime
                            // scalar and sent again.
                            if (view == null || view.IsNull)
                            {
                                var dateTimeValue = SMValueFactory.Instance.ConstructScalar(value);
                                SetReply(dateTimeValue);
                            }
                            else if (value.Equals(view.GetVarView().GetDateTime()))
                            {
                            }
                            else
                            {
                                ((TScalar<DateTime>)view).Set(value);
                                SetReply();
                            }
                        }
                        else if (view != null && view.NotNull)
                        {
                            // A missing row or a null cell nulls the existing reply, keeping its
                            // flat type, and sends it.
                            view.Set(null, view.GetVarView().FlatType);
                            SetReply();
                        }
                    }
                    catch (Exception ex)
                    {
                        SetError(ex.Message);
                    }
                }
            }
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
        }

        /// <summary>
        /// Dispose all instance members and remove instance.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The flag makes the release run once.
            if (!_disposedValue)
            {
                ReleaseEE();
                _disposedValue = true;
            }

            base.Dispose(disposing);
        }
    }
}
