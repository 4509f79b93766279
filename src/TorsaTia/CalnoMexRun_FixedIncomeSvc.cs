/*
 * Test run that executes a fixed income request through FixedIncomeManager; its registration name
 * comes from the FixedIncomeTableSvc node service, which shares the quote-table reply view type.
 */
using UI.Managers;
using CU;
using CU.Core.Test;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.FixedIncome;
using DORLABEX.Base.Quotes;

namespace TorsaTia
{
	public class CalnoMexRun_FixedIncomeSvc : TestRun<XLFixedIncomeParams>
    {
        public CalnoMexRun_FixedIncomeSvc(ITestCaseRecord testCase) : base(testCase)
        {
        }

		public static string SvcName
		{
			get
			{
				return NodeSvcTT<FixedIncomeTableSvc, XLFixedIncomeParams, XLFixedIncomeParamsView, TQuoteTableReplyView, TVarRecordView>.NodeSvcName;
			}
		}

        /// <summary>
        /// The result record is built before Execute so the manager receives it, and it is handed
        /// to SetResult after the call returns.
        /// </summary>
        protected override bool executeRq()
        {
            var trr = TestResultRecord.ConstructLastRp(TestCase);
            var errMsg = string.Empty;
            
            var timeout = GetTimeout();
            
            var result = FixedIncomeManager.Execute(ref errMsg, trr, myRq, timeout);
            
            SetResult(trr);

            return result;
        }        
    }
}
