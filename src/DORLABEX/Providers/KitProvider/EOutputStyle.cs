namespace DORLABEX.Providers.KitProvider
{
    /// <summary>
    /// Which clock a time-series reply's times are given in: UTC (intraday bars) or the
    /// instrument's own exchange time.
    /// </summary>
    public enum EOutputStyle
    {
        INSTRUMENT_TIME,
        UTC_TIME
    }
}
