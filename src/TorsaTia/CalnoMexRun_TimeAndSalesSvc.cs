/*
 * Test run that executes a time and sales request through TimeAndSalesManager and is registered
 * under the node service name of TimeAndSalesTableSvc.
 */
using UI.Managers;
using CU;
using CU.Core.Test;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.TimeAndSales;

namespace TorsaTia
{
	public class CalnoMexRun_TimeAndSalesSvc : TestRun<XLTimeAndSalesParams>
    {
        public CalnoMexRun_TimeAndSalesSvc(ITestCaseRecord testCase) : base(testCase)
        {
        }

		public static string SvcName
		{
			get
			{
				return
					NodeSvcTT<TimeAndSalesTableSvc, XLTimeAndSalesParams, XLTimeAndSalesParamsView, TTimeAndSalesReplyView, TVarRecordView>.NodeSvcName;
			}
		}

        protected override bool executeRq()
        {
            var trr = TestResultRecord.ConstructLastRp(TestCase);
            var errMsg = string.Empty;
            
            var timeout = GetTimeout();
            
            // Execute receives errMsg by ref, starting empty; its boolean becomes the run's
            // result, and SetResult below runs in either case.
            var result = TimeAndSalesManager.Execute(ref errMsg, trr, myRq, timeout);
            
            SetResult(trr);

            return result;
        }        
    }
}
