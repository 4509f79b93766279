/*
 * Declares the time arithmetic for one aggregation. It snaps a time to its bucket's lower or upper
 * bound and steps those bounds by a delta. It finds a bar's first and last time for an Aggregation
 * and lists the times between two points. It also tests whether two times are adjacent and whether
 * a time passes a TimeFilter, and supplies a default page size.
 */
using System;
using System.Collections.Generic;
using DalleZo.Avalanche.TimeSeriesSuite;
namespace DalleZo.Avalanche
{
    public interface AggregationTraits
    {
        DateTime LowerBound(DateTime dateTime);
        DateTime UpperBound(DateTime dateTime);
        DateTime NextLowerBound(DateTime dateTime, int delta);
        DateTime NextUpperBound(DateTime dateTime, int delta);
        DateTime FirstTimeForBar(DateTime dateTime, Aggregation aggregation);
        DateTime LastTimeForBar(DateTime dateTime, Aggregation aggregation);
        List<DateTime> GetTimesBetween(DateTime startTime, DateTime endTime);
        bool AreAdjacent(DateTime first, DateTime second);
        bool IsValidDateTimeForFilter(DateTime value, TimeFilter filter, bool useLocalTime);
        int GetDefaultPageSize();
    }
}
