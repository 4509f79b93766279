using System;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common.Services;

namespace XL.Ribbon
{
    /// <summary>
    /// Enables each feature button of the ribbon only while the user is entitled to the feature, as
    /// the entitled-widgets service reports it. Until the first report every button stays as the
    /// ribbon set it at load (disabled).
    /// </summary>
    internal class EntitlementsHandler : IDisposable
    {
        private readonly Ribbon myRibbon;
        private EntitledWidgetsListService mySvc;

        /// <summary>Raised after the entitlements were applied to the ribbon.</summary>
        public event Action<EntitlementsHandler> Changed;

        /// <summary>The entitlements last applied (all false before the first report).</summary>
        public RibbonPropertyRecord<bool> Entitled { get; } = new RibbonPropertyRecord<bool>();

        public EntitlementsHandler(Ribbon ribbon, bool isSnapshot)
        {
            myRibbon = ribbon;
            var rq = new XLEntitledWidgetsListParams();
            rq.IsSnapshot.Set(isSnapshot);
            mySvc = new EntitledWidgetsListService(rq, onChanged);
        }

        private void onChanged(INodeSvcT<XLEntitledWidgetsListParamsView, TEntitledWidgetsListView> svc)
        {
            if (svc.IsError)
                return;

            var view = svc.RpView;
            var rec = Entitled;
            rec.QuoteTable = view.AllowQuoteTable.Value;
            rec.DataPoint = view.AllowDataPoint.Value;
            rec.TimeSeries = view.AllowTimeSeries.Value;
            rec.FormulaBuilder = view.AllowFormulaBuilder.Value;
            rec.ForwardCurves = view.AllowForwardCurves.Value;
            rec.FixedIncome = view.AllowFixedIncome.Value;
            rec.Curves = rec.ForwardCurves || rec.FixedIncome;
            rec.TimeAndSales = view.AllowTimeAndSales.Value;
            rec.Waterfall = view.AllowWaterfall.Value;
            rec.MarketDepth = view.AllowMarketDepth.Value;
            rec.Options = view.AllowOptions.Value;
            rec.QuoteBoard = view.AllowCScreen.Value;
            rec.BondAnalytics = view.AllowIPA.Value;
            rec.IceChat = view.AllowBasicXL.Value;
            rec.Refresh = view.AllowBasicXL.Value;

            myRibbon.SetEnabled(rec);
            Changed?.Invoke(this);
        }

        public void Dispose()
        {
            if (mySvc != null)
            {
                mySvc.Deinit();
                mySvc = null;
            }
        }
    }
}
