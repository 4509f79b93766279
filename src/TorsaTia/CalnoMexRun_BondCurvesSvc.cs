/*
 * Test run that executes a bond curves request through BondCurvesManager and reuses the
 * forward-curves parameter type XLForwardCurvesParams.
 */
using UI.Managers;
using CU;
using CU.Core.Test;
using CU.ShMem;

using DORLABEX.Base;
using DORLABEX.Base.BondCurves;
using DORLABEX.Base.TimeSeries;

namespace TorsaTia
{
	public class CalnoMexRun_BondCurvesSvc : TestRun<XLForwardCurvesParams>
    {
		public CalnoMexRun_BondCurvesSvc(ITestCaseRecord testCase) : base(testCase)
        {
        }

		/// <summary>
		/// CalnoMexRunRegistry reads this property by name through reflection; the value depends on
		/// the NodeSvcTT type arguments, so changing them changes the registration key.
		/// </summary>
		public static string SvcName
		{
			get
			{
				return
					NodeSvcTT<BondCurvesTableSvc, XLForwardCurvesParams, XLForwardCurvesParamsView, TTimeSeriesReplyView, TVarRecordView>.NodeSvcName;
			}
		}

        protected override bool executeRq()
        {
            // The as-cast yields null for any ITestCaseRecord that is not a TestCaseRecord.
            var trr = TestResultRecord.ConstructLastRp(TestCase as TestCaseRecord);
            var errMsg = string.Empty;
            
            var timeout = GetTimeout();
            
            var result = BondCurvesManager.Execute(ref errMsg, trr, myRq, timeout);
            
            SetResult(trr);

            return result;
        }		
    }
}
