/*
 * Test run that executes a time series request through TimeSeriesManager and is registered under
 * the node service name of TimeSeriesTableSvc.
 */
using UI.Managers;
using CU;
using CU.Core.Test;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.TimeSeries;

namespace TorsaTia
{
    public class CalnoMexRun_TimeSeriesSvc : TestRun<XLTimeSeriesParams>
    {
        public CalnoMexRun_TimeSeriesSvc(ITestCaseRecord testCase) : base(testCase)
        {
        }

		public static string SvcName
		{
			get
			{
				return NodeSvcTT<TimeSeriesTableSvc, XLTimeSeriesParams, XLTimeSeriesParamsView, TTimeSeriesReplyView, TVarRecordView>.NodeSvcName;
			}
		}

        protected override bool executeRq()
        {
            // Unlike most of the service runs, TestCase is as-cast to TestCaseRecord here, so any
            // other ITestCaseRecord reaches ConstructLastRp as null.
            var trr = TestResultRecord.ConstructLastRp(TestCase as TestCaseRecord);
            var errMsg = string.Empty;
            
            var timeout = GetTimeout();
            
            var result = TimeSeriesManager.Execute(ref errMsg, trr, myRq, timeout);
            
            SetResult(trr);

            return result;
        }
    }
}
