/*
 * Reads null-display options from the current common plugin settings on each access. The
 * empty-string-instead-of-NULL flag is the inverse of showing null volume as 0, and missing values
 * are an empty string.
 */
using DORLABEX.Common;



using DORLABEX.Base;

using XL.Common;

using CU;
using DORLABEX.Base.FixedIncome;


namespace XL.Rtd
{
    class RtdSettings
    {
        public static bool DisplayNullVolumeAs0 => CommonPluginSettings.CurrentSettings.DisplayNullVolumeAs0;
        public static string DisplayNullStringAndDateAs => CommonPluginSettings.CurrentSettings.DisplayNullStringAndDateAs;
        public static string DisplayNullNumberAs => CommonPluginSettings.CurrentSettings.DisplayNullNumberAs;

        public static bool ShowEmptyStringInsteadNULL => !DisplayNullVolumeAs0;
        public static object MissingValue => string.Empty;
    }
}
