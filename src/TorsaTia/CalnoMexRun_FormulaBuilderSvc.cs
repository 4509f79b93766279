/*
 * Test run that sends a formula builder request through FormulaBuilderManager and registers under
 * the node service name derived from FormulaBuilderTableSvc.
 */
using UI.Managers;
using CU;
using CU.Core.Test;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.FormulaBuilder;

namespace TorsaTia
{
    public class CalnoMexRun_FormulaBuilderSvc : TestRun<XLFormulaBuilderParams>
    {
		public CalnoMexRun_FormulaBuilderSvc(ITestCaseRecord testCase) : base(testCase)
        {
        }

		public static string SvcName
		{
			get
			{
				return
					NodeSvcTT<FormulaBuilderTableSvc, XLFormulaBuilderParams, XLFormulaBuilderParamsView, TFormulaBuilderReplyView, TVarRecordView>.NodeSvcName;
			}
		}
		
        protected override bool executeRq()
        {
            var trr = TestResultRecord.ConstructLastRp(TestCase);
            var errMsg = string.Empty;
            
            // The TestRun base supplies the timeout, and this run passes it to the manager
            // unchanged.
            var timeout = GetTimeout();
            
            var result = FormulaBuilderManager.Execute(ref errMsg, trr, myRq, timeout);
            
            // SetResult is reached whether Execute returned true or false.
            SetResult(trr);

            return result;
        }
    }
}
