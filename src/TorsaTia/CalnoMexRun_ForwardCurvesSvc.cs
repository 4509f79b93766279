/*
 * Test run that executes a forward curves request through ForwardCurvesManager using
 * XLForwardCurvesParams, the same parameter type the bond curves run uses.
 */
using UI.Managers;
using CU;
using CU.Core.Test;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.ForwardCurves;

namespace TorsaTia
{
    public class CalnoMexRun_ForwardCurvesSvc : TestRun<XLForwardCurvesParams>
    {
		public CalnoMexRun_ForwardCurvesSvc(ITestCaseRecord testCase) : base(testCase)
        {
        }

		/// <summary>
		/// Looked up by name via reflection during registration; the key is NodeSvcName of the
		/// ForwardCurvesTableSvc instantiation.
		/// </summary>
		public static string SvcName
		{
			get
			{
				return
					NodeSvcTT<ForwardCurvesTableSvc, XLForwardCurvesParams, XLForwardCurvesParamsView, TForwardCurvesReplyView, TVarRecordView>.NodeSvcName;
			}
		}

        protected override bool executeRq()
        {
            var trr = TestResultRecord.ConstructLastRp(TestCase);
            var errMsg = string.Empty;
            
            var timeout = GetTimeout();
            
            var result = ForwardCurvesManager.Execute(ref errMsg, trr, myRq, timeout);
            
            SetResult(trr);

            return result;
        }
    }
}
