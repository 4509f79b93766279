/*
 * Requests market depth data through a BaseManager subclass. Before each retrieval it translates
 * the symbol alias and queues the request for usage tracking. The static Execute runs one manager
 * against a TestResultRecord.
 */
using System;
using System.Collections.Generic;
using CU.Core.Test;
using CU.ShMem;
using CU.WPF;
using DORLABEX.Base;
using DORLABEX.Common;
using UI.Common.Data;
using UI.Common.Services;
using UI.MarketDepth;
using XL.Services;

namespace UI.Managers
{
    public class MarketDepthManager : BaseManager<UI.MarketDepth.MarketDepth, MarketDepthXL, XLMarketDepthParams, XLMarketDepthParamsView, TVarView>
    {
        public MarketDepthManager() : base("MarketDepthDefaultParams.json", FieldType.MarketDepth )
        {
        }

        protected override void ReadDefaultParams(Dictionary<string, object> values, XLMarketDepthParams parameters)
        {
            object val;
            if (values.TryGetValue("RowCount", out val))
            {
                // Convert.ToInt32 accepts a string or a numeric value, so "25" and 25.0 both give
                // 25 rows.
                parameters.NumberOfRows.Set(Convert.ToInt32( val ));
            }
        }

        protected override void DoBeforeRetrieveData()
        {
            // Alias translation runs before the usage-tracking call.
            translateAliasesInRequest();
            UsageTrackingManager.Enqueue(_params.GetView(), _isRefreshMode);
        }

        private void translateAliasesInRequest()
        {
            try
            {
                // Sends a one-element array and keeps element 0 of the result. Any exception is
                // swallowed, which leaves the symbol untranslated.
                _params.Symbol.Value = CommonUIDataService.Instance.GetAliasTranslation(new string[] { _params.Symbol.Value }, false)[0];
            }
            catch
            {
            }
        }
        
        public static bool Execute(ref string statusText, TestResultRecord dstMatrix, XLMarketDepthParams rq, int toutMs)
        {
            using (MarketDepthManager man = new MarketDepthManager())
            {
                TestResultRecord.Current = dstMatrix;
                bool result = man.GetResultMatrix(ref statusText, dstMatrix, rq, toutMs);
                TestResultRecord.Current = null;
                return result;
            }
        }
    }
}
