/*
 * Builds a formula-value request for service type 108. Its formula list is filled only after the
 * chain generator has expanded each input expression into a futures chain. An OnReady handler per
 * expression stores that chain's expressions. Once every distinct expression has reported, all of
 * them are appended to the request formulas and the base Init starts the request with the stored
 * callbacks. The reply is read as a matrix whose column 0 is a timeline and whose later columns
 * hold values. On release, handlers still attached are detached, and parameters built here are
 * disposed.
 */
using System;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.TimeSeries;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.Common.Services
{
    public class ForwardCurvesValueService : NodeSvcT<XLFormulaValueParams, XLFormulaValueParamsView, TVarMatrixView>
    {
        /// <summary>
        /// Uses the caller's request object as it is; _ownParameters is false, so OnReleased leaves
        /// it for the caller to dispose.
        /// </summary>
        public ForwardCurvesValueService(XLFormulaValueParams rqData, IList<string> expressions, string filter, bool isRelative, int count, Action<INodeSvcT<XLFormulaValueParamsView, TVarMatrixView>> onChanged, Action<INodeSvcT<XLFormulaValueParamsView, TVarMatrixView>> onInfo = null)
            : base(new TSvcType(108))
        {
            _onSvcReply = onChanged;
            _onSvcInfo = onInfo;
            _ownParameters = false;
            _params = rqData;
            _expressions = expressions;
            Init(_expressions, filter, isRelative, count);
        }

        /// <summary>
        /// Builds a fresh XLFormulaValueParams from the forward-curve view. Time-series settings go
        /// through the builder and FillParamsFromView, the key is copied, and formulas and contract
        /// filter settings come from the same view; these owned params are disposed on release.
        /// </summary>
        public ForwardCurvesValueService(XLForwardCurvesParams rqData, Action<INodeSvcT<XLFormulaValueParamsView, TVarMatrixView>> onChanged, Action<INodeSvcT<XLFormulaValueParamsView, TVarMatrixView>> onInfo = null)
            : base(new TSvcType(108))
        {
            _onSvcReply = onChanged;
            _onSvcInfo = onInfo;
            _params = new XLFormulaValueParams();
            var builder = new XLTimeSeriesParamsBuilder();
            var view = rqData.GetView();
            builder.ReadFrom(view);
            FillParamsFromView(builder.Construct(), this._params.TimeSeriesParams);
            this._params.Key.Set(view.Key.Value);
            _ownParameters = true;
            _expressions = view.Formulas.GetStringArray();
            var filter = view.ContractFilter.Value;
            var isRelative = view.ContractRollingRelative.Value;
            var count = view.ContractCount.Value;
            Init(_expressions, filter, isRelative, count);
        }

        private void Init(IList<string> expressions, string filter, bool isRelative, int count)
        {
            _chains.Clear();
            // With null expressions nothing is subscribed, so the base Init is never reached. An
            // empty list ends the same way, because no handler ever runs.
            if (expressions == null)
            {
                return;
            }
            // With expressions A, B, A this starts at 2. When the second A reports, its handler
            // finds A already stored and does nothing, so only B's report brings the count to
            // zero.
            var pendingExpressions = expressions.Distinct().Count();
            foreach (var expression in expressions)
            {
                var chain = DORTANEX.FuturesChainGenerator.Generator.GenerateChain(expression, filter, isRelative, count);
                // Set to null first so the lambda can refer to itself and detach from
                // chain.OnReady after it has run.
                Action<DORTANEX.FuturesChainGenerator.IExpressionsChain> onChainReady = null;
                onChainReady = _ =>
                {
                    // Repeated expressions share one key, so only the first to report ready is
                    // stored and counted; the count therefore starts at the number of distinct
                    // expressions.
                    if (!_chains.ContainsKey(expression))
                    {
                        chain.OnReady -= onChainReady;
                        var expressionsChain = chain.ExpressionsChain.ToArray();
                        _chains[expression] = expressionsChain;
                        if (--pendingExpressions == 0)
                        {
                            // GetChains follows _expressions order, so for A, B, A the formulas
                            // get A's chain, then B's chain, then A's chain again.
                            _params.Formulas.AppendRange(GetChains().SelectMany(it => it.Value));
                            // This is the base overload taking parameters and callbacks; because
                            // it is only reached here, the request starts once every chain is
                            // known.
                            Init(_params, _onSvcReply, _onSvcInfo);
                        }
                    }
                };
                chain.OnReady += onChainReady;
                // Kept so OnReleased can detach handlers of chains that never reported ready.
                _chainUnsubscribers.Add(() => chain.OnReady -= onChainReady);
            }
        }

        /// <summary>
        /// Copies the time-series settings, one field at a time, from the constructed view into the
        /// request's TimeSeriesParams block. Any setting not listed here stays as it was in the new
        /// XLFormulaValueParams.
        /// </summary>
        private static void FillParamsFromView(XLTimeSeriesParamsView view, XLTimeSeriesParams data)
        {
            data.Title.Set(view.Title.Value);
            data.Base.OutputCell.Set(view.Base.OutputCell.Value);
            data.Base.ClearArray.Set(view.Base.ClearArray.Value);
            data.Sort.Set(view.Sort.Value);
            data.Base.Plot.Set(view.Base.Plot.Value);
            data.ShowSymbolDescriptions.Set(view.ShowSymbolDescriptions.Value);
            data.ShowDeliveries.Set(view.ShowDeliveries.Value);
            data.ShowSymbols.Set(view.ShowSymbols.Value);
            data.MergeSymbolHeaders.Set(view.MergeSymbolHeaders.Value);
            data.Base.UseReference.Set(view.Base.UseReference.Value);
            data.Base.UsePrecision.Set(view.Base.UsePrecision.Value);
            data.Base.Precision.Set(view.Base.Precision.Value);
            data.Fill.Set(view.Fill.Value);
            data.TimelineMerge.Set(view.TimelineMerge.Value);
            data.Base.IsSnapshot.Set(view.Base.IsSnapshot.Value);
            data.DateType.Set(view.DateType.Value);
            data.StartPeriod.RangeType.Set(view.StartPeriod.RangeType.Value);
            data.StartPeriod.Time.Set(view.StartPeriod.Time.Value);
            data.EndPeriod.RangeType.Set(view.EndPeriod.RangeType.Value);
            data.EndPeriod.Time.Set(view.EndPeriod.Time.Value);
            data.AutomaticRefresh.Set(view.AutomaticRefresh.Value);
            data.OutputGranularityAmount.Set(view.OutputGranularityAmount.Value);
            data.Aggregation.Set(view.Aggregation.Value);
            data.AggregationCount.Set(view.AggregationCount.Value);
            data.Seasonality.Set(view.Seasonality.Value);
            data.Months.Set(view.Months.Value);
            data.DayOfWeek.Set(view.DayOfWeek.Value);
            data.IntradayTimeRange.Set(view.IntradayTimeRange.Value);
            data.IntradayTimeRange.Set(view.IntradayTimeRange.Value);
            data.StartPeriod.Unit.Set(view.StartPeriod.Unit.Value);
            data.StartPeriod.Delta.Set(view.StartPeriod.Delta.Value);
            data.StartPeriod.Bars.Set(view.StartPeriod.Bars.Value);
            data.StartPeriod.RangeType.Set(view.StartPeriod.RangeType.Value);
            data.StartPeriod.Time.Set(view.StartPeriod.Time.Value);
            data.EndPeriod.Unit.Set(view.EndPeriod.Unit.Value);
            data.EndPeriod.Delta.Set(view.EndPeriod.Delta.Value);
            data.EndPeriod.Bars.Set(view.EndPeriod.Bars.Value);
            data.EndPeriod.RangeType.Set(view.EndPeriod.RangeType.Value);
            data.EndPeriod.Time.Set(view.EndPeriod.Time.Value);
        }

        /// <summary>
        /// An inner join, so expressions whose chain has not reported yet are left out, and a
        /// repeated expression yields its pair once per occurrence.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string[]>> GetChains()
        {
            return _expressions.Join(_chains, expression => expression, chain => chain.Key, (expression, chain) => chain);
        }

        public DateTime GetTimelineCellAt(uint index)
        {
            return RpView.Get(index, 0).GetDateTime();
        }

        /// <summary>
        /// Returns an empty array when the reply has no columns. Otherwise it returns one date per
        /// row, read from column 0, with localTime passed on to GetDateTime.
        /// </summary>
        public DateTime[] GetTimelineArray(bool localTime = false)
        {
            var view = RpView;
            if (view.NCols > 0)
            {
                var n = view.NRows;
                var array = new DateTime[n];
                for (uint i = 0; i < n; ++i)
                {
                    array[i] = view.Get(i, 0).GetDateTime(localTime);
                }
                return array;
            }
            return new DateTime[0];
        }
        /// <summary>
        /// Lazy form of GetTimelineArray; RpView is read when enumeration starts, not when the
        /// method is called.
        /// </summary>
        public IEnumerable<DateTime> GetTimeline(bool localTime = false)
        {
            var view = RpView;
            if (view.NCols > 0)
            {
                var n = view.NRows;
                for (uint i = 0; i < n; ++i)
                {
                    yield return view.Get(i, 0).GetDateTime(localTime);
                }
            }
        }

        /// <summary>
        /// Yields one sequence per row holding columns 1 to NCols-1, skipping the timeline column.
        /// With NCols 4, Enumerable.Range(1, 3) selects columns 1, 2 and 3.
        /// </summary>
        public IEnumerable<IEnumerable<object>> GetSnapshot(bool localTime = false)
        {
            var view = RpView;
            var n = view.NRows;
            var m = (int) view.NCols - 1;
            for (uint i = 0; i < n; ++i)
            {
                // The for variable is shared across iterations, so this copy keeps each lazily
                // evaluated row sequence bound to its own row.
                var row = i;
                yield return Enumerable.Range(1, m).Select(j => view.Get(row, (uint) j).ToValueObject(localTime));
            }
        }

        #region INodeSvc members

        protected override void OnReleased()
        {
            // Detaching first stops a chain that becomes ready after release from writing into
            // this service's map or params.
            foreach (var unsubscribe in _chainUnsubscribers)
            {
                unsubscribe();
            }
            _chainUnsubscribers.Clear();
            if (_ownParameters && _params != null)
            {
                _params.Dispose();
            }
            base.OnReleased();
        }

        #endregion

        #region private members

        private readonly Action<INodeSvcT<XLFormulaValueParamsView, TVarMatrixView>> _onSvcReply;
        private readonly Action<INodeSvcT<XLFormulaValueParamsView, TVarMatrixView>> _onSvcInfo;
        private readonly XLFormulaValueParams _params;
        private readonly IList<string> _expressions;
        private readonly Dictionary<string, string[]> _chains = new Dictionary<string, string[]>();
        private readonly List<Action> _chainUnsubscribers = new List<Action>();
        private readonly bool _ownParameters = true;
        #endregion
    }
}
