/*
 * Test run that executes a quote table request through QuoteTableManager and registers under the
 * node service name of QuoteTableSvc.
 */
using UI.Managers;
using CU;
using CU.Core.Test;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Quotes;

namespace TorsaTia
{
	public class CalnoMexRun_QuoteTableSvc : TestRun<XLQuoteTableParams>
	{
		public CalnoMexRun_QuoteTableSvc(ITestCaseRecord testCase) : base(testCase)
		{
		}

		public static string SvcName
		{
			get
			{
				return NodeSvcTT<QuoteTableSvc, XLQuoteTableParams, XLQuoteTableParamsView, TQuoteTableReplyView, TVarRecordView>.NodeSvcName;
			}
		}

		/// <summary>
		/// Builds the result record, runs myRq with the inherited timeout, hands the record to
		/// SetResult, then returns the manager's success flag.
		/// </summary>
		protected override bool executeRq()
		{
			var trr = TestResultRecord.ConstructLastRp(TestCase);
			var errMsg = string.Empty;
			
			var timeout = GetTimeout();
			
			var result = QuoteTableManager.Execute(ref errMsg, trr, myRq, timeout);
			
			SetResult(trr);
            
			return result;
        }		
    }
}
