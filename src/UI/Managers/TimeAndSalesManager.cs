/*
 * Runs one time-and-sales request through a new manager, which is disposed afterwards, and returns
 * the success flag from GetResultMatrix.
 */
using CU.Core.Test;
using DORLABEX.Base;

namespace UI.Managers
{
    public class TimeAndSalesManager : TimeAndSalesManager_V2
    {
        public static bool Execute(ref string statusText, TestResultRecord dstMatrix
            , DORLABEX.Base.XLTimeAndSalesParams rq, int toutMs)
        {
            using (TimeAndSalesManager mgr = new TimeAndSalesManager())
            {
                // The destination record is set as TestResultRecord.Current only while
                // GetResultMatrix runs.
                TestResultRecord.Current = dstMatrix;
                bool b = mgr.GetResultMatrix(ref statusText, dstMatrix, rq, toutMs);
                TestResultRecord.Current = null;

                return b;
            }
        }
    }
}
