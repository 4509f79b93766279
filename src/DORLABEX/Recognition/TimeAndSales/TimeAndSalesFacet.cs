/*
 * Creates a time-and-sales series from a symbol, a start and end time, a snapshot flag and a bar
 * count.
 */
using System;

using DORLABEX.Recognition.Context;
using DORLABEX.Recognition.Context.Entities;

using static DORLABEX.Recognition.Data.Extensions;

namespace DORLABEX.Recognition.TimeAndSales {
    public class TimeAndSalesFacet {

        public TimeAndSalesSeries GetTimeAndSalesFor(string symbol, DateTime startTime, DateTime endTime, bool snapshot, bool combineTicks, int nBars) {
            // Each call builds a new series, and nothing is cached between calls.
            return new TimeAndSalesSeries(symbol, startTime, endTime, snapshot, nBars);
        }
    }
}
