/*
 * Int-backed time series field kinds, None = 0 through EDLBondCurveField = 6.
 */
namespace DORLABEX.Base.Enums
{
    public enum EDLTimeSeriesFieldTypeID : int
    {
        None,
        Intraday,
        DWM,
        Flex,
        Standard,
        Security,
        EDLBondCurveField
    }
}
