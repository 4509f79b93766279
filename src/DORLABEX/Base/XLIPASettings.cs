/*
 * Holds the BNDA configuration file name as a compile-time constant.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
    public static class XLIPASettings
    {
        public const string CONFIGURATION_FILE = "BNDA";
    }
}
