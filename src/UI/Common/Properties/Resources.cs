namespace UI.Common.Properties
{
    /// <summary>
    /// UI.Common's text resources: TxtTSFields lists the default time-series fields, one a line
    /// (the standard fields of DalleZo.Avalanche.TimeSeriesSuite.StandardFields).
    /// </summary>
    internal static class Resources
    {
        internal static string TxtTSFields =>
            "Open\r\nHigh\r\nLow\r\nClose\r\nSettlement\r\nVolume\r\nOpenInterest\r\n";
    }
}
