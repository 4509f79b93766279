/*
 * Test run that executes a data point request through DataPointManager and registers under the
 * node service name of DataPointSvc.
 */
using UI.Managers;
using CU;
using CU.Core.Test;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.DataPoint;

namespace TorsaTia
{
	public class CalnoMexRun_DataPointSvc : TestRun<XLDataPointParams>
    {
		public CalnoMexRun_DataPointSvc(ITestCaseRecord testCase) : base(testCase)
        {
        }

		public static string SvcName
		{
			get
			{
				return NodeSvcTT<DataPointSvc, XLDataPointParams, XLDataPointParamsView, TVarValueView, TFlatNullView>.NodeSvcName;
			}
		}

        protected override bool executeRq()
        {
            var trr = TestResultRecord.ConstructLastRp(TestCase);
            var errMsg = string.Empty;
            
            var timeout = GetTimeout();
            
            // errMsg starts empty and is passed by ref; myRq is the request inherited from the
            // TestRun base, and the manager's boolean becomes the run's outcome.
            var result = DataPointManager.Execute(ref errMsg, trr, myRq, timeout);
            
            SetResult(trr);
			
            return result;
        }
    }
}
