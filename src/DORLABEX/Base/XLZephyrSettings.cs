/*
 * Holds the Zephyr configuration file name as a compile-time constant.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
    public static class XLZephyrSettings
    {
        public const string CONFIGURATION_FILE = "Zephyr";
    }
}
