/*
 * Test run that sends a bond-analytics request through IPAManager and is registered under the
 * fixed name BondAnalyticsSvc.
 */
using UI.Managers;
using CU;
using CU.Core.Test;
using DORLABEX.Base;

namespace TorsaTia
{
    class CalnoMexRun_BondAnalyticsSvc : TestRun<XLIPATableParams>
    {
        public CalnoMexRun_BondAnalyticsSvc(ITestCaseRecord testCase) : base(testCase)
        {
        }

		public static string SvcName
		{
			get
			{
				return "BondAnalyticsSvc";
			}
        }

        protected override bool executeRq()
        {
            var trr = TestResultRecord.ConstructLastRp(TestCase);
            var errMsg = string.Empty;
            
            var timeout = GetTimeout();
            
            var result = IPAManager.Execute(ref errMsg, trr, myRq, timeout);
            
            // SetResult runs whether Execute succeeded or not, so a failed call still hands over
            // its result record.
            SetResult(trr);

            return result;
        }
    }
}
