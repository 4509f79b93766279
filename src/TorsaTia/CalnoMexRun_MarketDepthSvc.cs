/*
 * Test run that executes a market depth request through MarketDepthManager and is registered under
 * the literal name MarketDepthSvc.
 */
using UI.Managers;
using CU;
using CU.Core.Test;
using DORLABEX.Base;

namespace TorsaTia
{
    class CalnoMexRun_MarketDepthSvc : TestRun<XLMarketDepthParams>
    {
        public CalnoMexRun_MarketDepthSvc(ITestCaseRecord testCase) : base(testCase)
        {
        }

		/// <summary>
		/// Unlike the NodeSvcTT-based runs, this name is a hard-coded literal; the registry reads
		/// it by reflection, so the property must keep the name SvcName.
		/// </summary>
		public static string SvcName
		{
			get
			{
				return "MarketDepthSvc";
			}
        }
        
        protected override bool executeRq()
        {
            var trr = TestResultRecord.ConstructLastRp(TestCase);
            var errMsg = string.Empty;
            
            var timeout = GetTimeout();
            
            var result = MarketDepthManager.Execute(ref errMsg, trr, myRq, timeout);
            
            SetResult(trr);

            return result;
        }        
    }
}
