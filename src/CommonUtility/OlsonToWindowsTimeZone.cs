using TimeZoneConverter;

namespace CommonUtility
{
    /// <summary>
    /// Turns an Olson (IANA) time zone name, e.g. "America/New_York", into the Windows time zone id
    /// that TimeZoneInfo.FindSystemTimeZoneById takes ("Eastern Standard Time").
    /// </summary>
    public static class OlsonToWindowsTimeZone
    {
        /// <summary>Throws InvalidTimeZoneException for a name it does not know.</summary>
        public static string GetWindowsTimeZoneName(string olsonName)
        {
            return TZConvert.IanaToWindows(olsonName);
        }
    }
}
