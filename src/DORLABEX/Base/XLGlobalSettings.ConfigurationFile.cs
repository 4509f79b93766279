/*
 * Holds the GlobalSettings configuration file name as a compile-time constant.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
    public static class XLGlobalSettings
    {
        public const string CONFIGURATION_FILE = "GlobalSettings";
    }
}
