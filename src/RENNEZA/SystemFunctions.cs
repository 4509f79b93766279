/*
 * Registers an Excel worksheet function that passes Excel-DNA's RTD call to FNCounter's Invoke and
 * returns whatever that produces.
 */
using static XL.Common.XLUdfInfo.System;
using ExcelDna.Integration;

namespace RENNEZA {
    public static class SystemFunctions {
        [ExcelFunction(Name = "ICECounter", Description = "Total RTD update count")]
        public static object Counter([ExcelArgument("ID")] string id) {
            return FNCounter.Invoke(ExcelDna.Integration.XlCall.RTD);
        }
    }
}
