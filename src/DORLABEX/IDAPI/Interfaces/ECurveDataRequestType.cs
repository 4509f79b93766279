namespace DORLABEX.IDAPI.Interfaces
{
    /// <summary>
    /// Kind of bond curve data a request asks for.
    /// </summary>
    public enum ECurveDataRequestType
    {
        None,
        Intraday,
        Daily
    }
}
