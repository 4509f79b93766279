/*
 * Two holders: one copies symbol and field sequences into new lists and keeps the aggregation
 * text, time range, bar count and other settings unchanged; the other pairs one symbol with an
 * aggregation string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SeltaNia
{
    public class PyTimeSeriesRequest
    {
        public List<string> Symbols;
        public List<string> Fields;
        public string AggregationSpec;
        public DateTime StartTime;
        public DateTime EndTime;
        public int NBars;
        public string Timeline;
        public int TimeRefType;
        public string IntradayFilter;

        public PyTimeSeriesRequest(IEnumerable<string> symbols, IEnumerable<string> fields, string aggstring,
            DateTime startTime, DateTime endTime, int nBars, string timeline, int timeRefType, string intradayFilter)
        {
            Symbols = symbols.ToList();
            Fields = fields.ToList();
            // The aggstring parameter is stored as AggregationSpec under a different name, with
            // its text unchanged.
            AggregationSpec = aggstring;
            // DateTime is a value type, so start and end are copied, and nothing checks that start
            // comes before end.
            StartTime = startTime;
            EndTime = endTime;
            NBars = nBars;
            Timeline = timeline;
            TimeRefType = timeRefType;
            IntradayFilter = intradayFilter;
        }
    }

    public class PyTimeSeriesFieldsRequest
    {
        public string Symbol;
        public string AggregationSpec;

        /// <summary>
        /// Neither argument is checked, so null strings are stored as null.
        /// </summary>
        public PyTimeSeriesFieldsRequest(string symbol, string aggstring)
        {
            Symbol = symbol;
            AggregationSpec = aggstring;
        }
    }
}
