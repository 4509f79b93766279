/*
 * Service aggregation types. Unknown is pinned to -1, so BidsAsksAndTrades is 0 and MonthlyAverage
 * is 11.
 */
namespace DORLABEX.Base.Enums
{
    public enum ESvcAggregationType
    {
        Unknown = -1,
        BidsAsksAndTrades,
        Tick,
        TickBar,
        Intraday,
        Daily,
        Weekly,
        Monthly,
        Quarterly,
        Semiannually,
        Annually,
        WeeklyAverage,
        MonthlyAverage
    }
}
