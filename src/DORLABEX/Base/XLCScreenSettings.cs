/*
 * Holds the CScreen configuration file name as a compile-time constant.
 */
using DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
    public static class XLCScreenSettings
    {
        public const string CONFIGURATION_FILE = "CScreen";

    }
}
