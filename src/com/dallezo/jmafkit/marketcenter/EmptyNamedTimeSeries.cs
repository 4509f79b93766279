/*
 * An empty time series that keeps its symbol and session so Dispose can remove it from the
 * session's registry under that symbol.
 */
using System;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.charts.util;

namespace com.dallezo.jmafkit.marketcenter
{
    [Serializable]
    public class EmptyNamedTimeSeries : EmptyTimeSeries
    {
        private readonly String mySymbol;

        /// <summary>
        /// Not serialized, so a deserialized copy has no session.
        /// </summary>
        [NonSerialized]
        private readonly McSession mySession;

        public EmptyNamedTimeSeries(string symbol, McSession session, int status, ChartProperties chartProperties)
            : base(status, chartProperties)
        {
            this.mySymbol = symbol;
            this.mySession = session;
        }

        public override void Dispose()
        {
            mySession.RemoveTimeSeriesFromRegistry(mySymbol, this);
        }

    }
}
