/*
 * Aggregation periods, each with a Description attribute that holds its display text. Values run
 * implicitly from Second = 0 to Unknown = 11, and Unknown displays as "???". Reordering members
 * changes their numbers.
 */
using System.ComponentModel;

namespace DORLABEX.Base.Enums
{
    public enum EAggregation
    {
        [Description("Seconds")]
        Second,

        [Description("Minutes")]
        Minute,

        [Description("Hours")]
        Hour,

        [Description("Days")]
        Day,

        [Description("Weeks")]
        Week,

        [Description("Weeks Avg")]
        WeekAvg,

        [Description("Months")]
        Month,

        [Description("Months Avg")]
        MonthAvg,

        [Description("Quarters")]
        Quarter,

        [Description("Years")]
        Year,

        [Description("Values")]
        Value,

        [Description("???")]
        Unknown
    }
}
