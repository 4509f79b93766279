/*
 * Two time enums. ETimeRefType pins Default to -1, so ExchangeTime is 0 and IntervalStartEnd is 3.
 */
namespace DORLABEX.Base.Enums
{
    public enum ETimeRangeType
    {
        Empty,
        Fixed,
        RelativeToToday,
        RelativeToOther
    }
    public enum ETimeRefType
    {
        Default = -1,
        ExchangeTime,
        IntervalStart,
        IntervalEnd,
        IntervalStartEnd
    }
}
