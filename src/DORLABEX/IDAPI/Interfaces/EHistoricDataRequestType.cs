namespace DORLABEX.IDAPI.Interfaces
{
    /// <summary>
    /// Kind of historic data a request asks for.
    /// </summary>
    public enum EHistoricDataRequestType
    {
        Pricing,
        NAV,
        Coupon,
        PrincipalFactor,
        InflationFactor,
        MBSStatistics,
        CMOStatistics,
        StepScheduleRateCorp,
        StepScheduleRateMuni
    }
}
