/*
 * Holds the Profiler file name as a single compile-time constant.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
    public static class XLProfiler
    {
        public const string FILE_NAME = "Profiler";
    }
}
