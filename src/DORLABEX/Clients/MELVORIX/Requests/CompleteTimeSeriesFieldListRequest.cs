/*
 * Holds a connectionless request for the complete time-series field list, with an optional name
 * prefix and a result count. GetResponse passes it and the connector to a
 * CompleteTimeSeriesFieldListResponse. The defaults are a null prefix, a count of -1 and snapshot
 * true.
 */
using DORLABEX.Clients.MELVORIX.Responses;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;

namespace DORLABEX.Clients.MELVORIX.Requests {
    public class CompleteTimeSeriesFieldListRequest : ConnectionlessRequest<IELJConnector> {
        public string Prefix { get; }

        public int Count { get; }

        public CompleteTimeSeriesFieldListRequest(string prefix = null, int count = -1, bool isSnapshot = true)
            : base(isSnapshot) {
            Prefix = prefix;
            Count = count;
        }

        protected override IResponse GetResponse(IELJConnector dp) {
            return new CompleteTimeSeriesFieldListResponse(this, dp);
        }
    }
}
