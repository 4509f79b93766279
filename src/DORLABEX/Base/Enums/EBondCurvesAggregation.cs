/*
 * Int-backed bond curve aggregations, Days = 0 through Intraday = 3.
 */
namespace DORLABEX.Base.Enums
{
    public enum EBondCurvesAggregation : int
    {
        Days,
        Months,
        Years,
        Intraday
    }
}
