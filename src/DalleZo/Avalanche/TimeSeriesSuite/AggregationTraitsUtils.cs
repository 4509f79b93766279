/*
 * Picks daily or intraday traits for an aggregation, lists timestamps produced by stepping an
 * aggregation, and groups sorted timestamps into runs of consecutive periods.
 */
using DalleZo.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
    internal static class AggregationTraitsUtils
    {
        public static AggregationTraits CreateTraits(Aggregation aggregation)
        {
            if (aggregation.IsDailyOrGreater)
            {
                return new DailyAggregationTraits();
            }
            else
                return new IntradayAggregationTraits();
        }

        /// <summary>
        /// startTime is always included, even when it is after endTime, because the check comes
        /// after the first add. Stepping stops at endTime, or when a step reaches DateTime.MinValue
        /// or MaxValue.
        /// </summary>
        public static List<DateTime> GetTimesBetween(DateTime startTime, DateTime endTime, Aggregation aggregation)
        {
            List<DateTime> result = new List<DateTime>();
            DateTime dt = startTime;

            do
            {
                if (dt == DateTime.MinValue || dt == DateTime.MaxValue)
                    return result;
                result.Add(dt);
                dt = aggregation.IncrementDateTime(dt);
            } while (dt <= endTime);

            return result;
        }

        /// <summary>
        /// Works on a sorted copy and needs at least one time, because refTimes[0] is read. Each
        /// next time must equal the traits' next lower bound of the previous one, or a new period
        /// starts. Example with daily traits: 2020-01-01, 2021-01-01, 2023-01-01 gives [2020–2021]
        /// and [2023–2023].
        /// </summary>
        public static List<PeriodDefinition> GetPeriodsForTimes(this AggregationTraits traits, List<DateTime> refTimes)
        {
            refTimes = refTimes.OrderBy(d => d).ToList();

            List<PeriodDefinition> result = new List<PeriodDefinition>();

            int i = 0;
            DateTime checkDateTime = refTimes[0];

            result.Add(new PeriodDefinition() { Start = checkDateTime });

            for (i = 1; i < refTimes.Count; i++)
            {
                checkDateTime = traits.NextLowerBound(checkDateTime, 1);

                if (refTimes[i] != checkDateTime)
                {
                    checkDateTime = refTimes[i];
                    result[result.Count - 1].End = refTimes[i - 1];
                    result.Add(new PeriodDefinition() { Start = checkDateTime });
                }
            }
            // After the loop, i equals Count, so this closes the last period with the final time.
            result[result.Count - 1].End = refTimes[i - 1];

            return result;
        }

    }
}
