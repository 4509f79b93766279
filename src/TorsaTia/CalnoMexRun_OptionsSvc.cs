/*
 * Test run that executes an options request through OptionsManager under the literal service name
 * OptionsSvc.
 */
using UI.Managers;
using CU;
using CU.Core.Test;
using DORLABEX.Base;

namespace TorsaTia
{
    class CalnoMexRun_OptionsSvc : TestRun<XLOptionsParams>
    {
        public CalnoMexRun_OptionsSvc(ITestCaseRecord testCase) : base(testCase)
        {
        }

		public static string SvcName
		{
			get
			{
				return "OptionsSvc";
			}
        }

        protected override bool executeRq()
        {
            // The as-cast gives null when TestCase is an ITestCaseRecord that is not a
            // TestCaseRecord, and ConstructLastRp then receives that null.
            var trr = TestResultRecord.ConstructLastRp(TestCase as TestCaseRecord);
            var errMsg = string.Empty;
            
            var timeout = GetTimeout();
            
            var result = OptionsManager.Execute(ref errMsg, trr, myRq, timeout);
            
            SetResult(trr);
			
            return result;
        }        
    }
}
