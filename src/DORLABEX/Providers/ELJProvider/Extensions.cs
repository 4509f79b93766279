/*
 * Translates the two internal aggregation forms, the EAggregation enum and the DLAggregation
 * object, into the charting library's Aggregation value and an intraday bar length in minutes. For
 * each source type, ToMQAggregation picks the bar kind and ToMQIntradayCount gives the minute
 * count. The count is a real number only for minute input, and also for hour input in the
 * EAggregation version. In every other case it is -1.
 */
using System;
using com.dallezo.jmaf.charts;
using DORLABEX.Base.Enums;
using DORLABEX.Core;
using DLAggregation = DORLABEX.Core.DLAggregation;

namespace DORLABEX.Providers.ELJProvider
{
    static internal class Extensions
    {
        /// <summary>
        /// Averaged and plain periods map to the same bar kind, so WeekAvg and Week both give
        /// WEEKLY. Any value not listed, including Minute and Hour, falls to INTRADAY.
        /// </summary>
        public static Aggregation ToMQAggregation(this EAggregation aggregation)
        {
            switch (aggregation)
            {
                case EAggregation.Day:
                    return Aggregation.DAILY;

                case EAggregation.Week:
                    return Aggregation.WEEKLY;

                case EAggregation.WeekAvg:
                    return Aggregation.WEEKLY;

                case EAggregation.Month:
                    return Aggregation.MONTHLY;

                case EAggregation.MonthAvg:
                    return Aggregation.MONTHLY;

                case EAggregation.Quarter:
                    return Aggregation.QUARTERLY;

                case EAggregation.Year:
                    return Aggregation.YEARLY;

                case EAggregation.Value:
                    return Aggregation.TICK;

                default:
                    return Aggregation.INTRADAY;
            }
        }

        /// <summary>
        /// Gives the length in minutes for the INTRADAY bars chosen above. For example, Hour with a
        /// count of 2 gives 60 * 2 = 120.
        /// </summary>
        public static int ToMQIntradayCount(this EAggregation aggregation, int count)
        {
            switch (aggregation)
            {
                case EAggregation.Minute:
                    return count;

                case EAggregation.Hour:
                    return 60 * count;

                default:
                    // -1 marks a non-intraday aggregation, so callers should read the count only
                    // when the kind is INTRADAY.
                    return -1;
            }
        }

        /// <summary>
        /// Chooses the case by the aggregation's ID, so any ID not listed here becomes INTRADAY.
        /// </summary>
        public static Aggregation ToMQAggregation(this DLAggregation aggregation)
        {
            switch (aggregation.ID)
            {
                case EDLAggregationID.None:
                    return Aggregation.NONE;
                case EDLAggregationID.Day:
                    return Aggregation.DAILY;
                case EDLAggregationID.Week:
                    return Aggregation.WEEKLY;
                case EDLAggregationID.Month:
                    return Aggregation.MONTHLY;
                case EDLAggregationID.Tick:
                    return Aggregation.TICK;

                default:
                    return Aggregation.INTRADAY;
            }
        }

        /// <summary>
        /// Only a Minute ID gives its Count. Every other ID gives -1, even one that ToMQAggregation
        /// mapped to INTRADAY.
        /// </summary>
        public static System.Int32 ToMQIntradayCount(this DLAggregation aggregation)
        {
            if (aggregation.ID == EDLAggregationID.Minute)
            {
                return aggregation.Count;
            }
            
            return -1;
        }
    }
}
