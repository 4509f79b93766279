/*
 * Test run that executes a waterfall request through WaterfallManager with WaterfallParams and is
 * registered under the literal name WaterfallSvc.
 */
using UI.Managers;
using CU;
using CU.Core.Test;
using DORLABEX.Base;

namespace TorsaTia
{
    public class CalnoMexRun_WaterfallSvc : TestRun<WaterfallParams>
    {
        public CalnoMexRun_WaterfallSvc(ITestCaseRecord testCase) : base(testCase)
        {
        }

		public static string SvcName
		{
			get
			{
				return "WaterfallSvc";
			}
		}

        protected override bool executeRq()
        {
	        var trr    = TestResultRecord.ConstructLastRp(TestCase);
	        var errMsg = string.Empty;
	        
	        var timeout = GetTimeout();
	        
	        // The manager's boolean is returned as the run's outcome, after SetResult has been
	        // given trr.
	        var result = WaterfallManager.Execute(ref errMsg, trr, myRq, timeout);
	        
	        SetResult(trr);
	        
	        return result;
        }		
    }
}
