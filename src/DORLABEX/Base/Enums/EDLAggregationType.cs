/*
 * Aggregation types with implicit values from None = 0 to Values = 14; reordering renumbers every
 * later member.
 */
namespace DORLABEX.Base.Enums
{
    public enum EDLAggregationType
    {
        None,
        BATE,
        Tick,
        Seconds,
        Minutes,
        Hours,
        Daily,
        Weekly,
        WeeklyAvg,
        Monthly,
        MonthlyAvg,
        Quarterly,
        Semiannually,
        Annualy,
        Values
    }
}
