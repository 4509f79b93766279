/*
 * Bundles the parameters of a historical time-series query for one symbol: the fields to read,
 * start and end times, the bar aggregation, a bar count and a snapshot flag.
 * RecognitionTimeSeriesColumnResponse reads them to fetch the series and walk back from EndTime.
 * Unless IsSnapshot is set, it also keeps following bar changes.
 */
using System;
using System.Collections.Generic;
using CU.ShMem;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Recognition.TimeSeries;
using DORLABEX.Common;
using DORLABEX.Clients.Common;
using DORLABEX.Clients.Common.Statuses;
using DORLABEX.Clients.Recognition.Responses;
using DORLABEX.Core;

namespace DORLABEX.Clients.Recognition.Requests
{
    public class RecognitionTimeSeriesColumnRequest : Request<IRecognitionConnector>
    {
        public string Symbol { get; }
        public DLAggregation Aggregation { get; }
        public DateTime StartTime { get; }
        public DateTime EndTime { get; }
        public int NBars { get; }
        public IEnumerable<string> Fields { get; }
        public bool IsSnapshot { get; }

        /// <summary>
        /// nBars defaults to -1 and isSnapshot to true, so a caller giving only symbol, fields,
        /// times and aggregation gets a one-off snapshot.
        /// </summary>
        public RecognitionTimeSeriesColumnRequest(string symbol, IEnumerable<string> fields, DateTime startTime, DateTime endTime, DLAggregation aggregation, int nBars = -1, bool isSnapshot = true)
        {
            Symbol = symbol;
            Aggregation = aggregation;
            StartTime = startTime;
            EndTime = endTime;
            NBars = nBars;
            IsSnapshot = isSnapshot;
            Fields = fields;
        }

        protected override IResponse GetResponse(IRecognitionConnector dp)
        {
            return new RecognitionTimeSeriesColumnResponse(this, dp);
        }
    }
}
