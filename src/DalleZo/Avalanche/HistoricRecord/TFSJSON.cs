using System;
using System.Collections.Generic;
using System.Collections;

namespace DalleZo.Avalanche.HistoricRecord
{
    /// <summary>
    /// Simple objects that are used as a schema to convert JSON directly to an object.
    /// </summary>

    public class TimeAndSalesJSONProgress
    {
        public int Downloaded;
        public int Unfiltered;
        public int CurrentProgress;
        public int TotalProgress;
    }

    /// <summary>
    /// Fields must match the JSON names of a time-and-sales download for direct conversion.
    /// </summary>
    public class TimeAndSalesJSONRecord
    {
        public TimeAndSalesJSONProgress Progress;
        public string Warning;
        public List<string> NotEntSymbols;
        public List<string> TimeLine;
        /// <summary>
        /// Keyed by name; each list holds one entry per TimeLine element.
        /// </summary>
        public Dictionary<string, ArrayList> Values;
    }
}
