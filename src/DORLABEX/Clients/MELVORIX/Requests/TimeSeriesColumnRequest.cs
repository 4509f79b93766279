/*
 * Builds the query for a table of time-series bars. It keeps the symbol, the requested fields and
 * the snapshot flag, and folds the symbol, aggregation settings and time window into a
 * TimeSeriesParameters that TimeSeriesColumnResponse hands to the connector.
 */
using System;
using System.Collections.Generic;
using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using DORLABEX.Clients.MELVORIX.Responses;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;
using com.dallezo.jmafkit.marketcenter;

namespace DORLABEX.Clients.MELVORIX.Requests {
    public class TimeSeriesColumnRequest : Request<IELJConnector> {
        public string Symbol { get; }

        public IList<string> Fields { get; }

        public bool IsSnapshot { get; }

        public TimeSeriesParameters Parameters { get; }

        public TimeSeriesColumnRequest(
            string symbol,
            IList<string> fields,
            DateTime startTime,
            DateTime endTime,
            int nBars,
            Aggregation aggregation,
            int intradayAggregation = 10,
            bool gaplessIntraday = true,
            bool isSnapshot = true) {
            IsSnapshot = isSnapshot;
            // A positive nBars overrides startTime. With nBars = 100 the parameters get
            // DateTime.MinValue as the start and 100 as the count. With nBars = 0 or below,
            // startTime is passed through with a count of -1.
            Parameters = new TimeSeriesParameters(
                new RawSymbolName(symbol),
                aggregation, intradayAggregation, false,
                true, gaplessIntraday, false, 0,
                true,
                null,
                nBars > 0 ? DateTime.MinValue : startTime,
                endTime,
                nBars > 0 ? nBars : -1,
                null,
                null
            );
            Fields = fields;
            Symbol = symbol;
        }

        protected override IResponse GetResponse(IELJConnector dp) {
            return new TimeSeriesColumnResponse(this, dp);
        }
    }
}
