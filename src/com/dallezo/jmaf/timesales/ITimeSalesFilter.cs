/*
 * Predicate over time-and-sales entries, configured through a write-only filter value string.
 */
namespace com.dallezo.jmaf.timesales {

    public interface ITimeSalesFilter {
        bool IsCondition(TimeSalesInfo timeSalesInfo, TimeSalesProvider timeSalesProvider);
        string FilterValue { set; }
    }
}
