/*
 * Requests the time-series field list, daily or intraday depending on IsIntraday.
 * TimeSeriesFieldListResponse filters the list by an optional case-insensitive prefix, where null
 * means no filter, and caps it by Count, where a negative value means no limit.
 */
using DORLABEX.Clients.MELVORIX.Responses;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.Clients.MELVORIX.Requests;

namespace DORLABEX.Clients.MELVORIX.Requests {
    public class TimeSeriesFieldListRequest : ConnectionlessRequest<IELJConnector> {
        public bool IsIntraday { get; }

        public string Prefix { get; }

        public int Count { get; }

        public TimeSeriesFieldListRequest(bool isIntraday, string prefix = null, int count = -1, bool isSnapshot = true)
            : base(isSnapshot) {
            IsIntraday = isIntraday;
            Prefix = prefix;
            Count = count;
        }

        protected override IResponse GetResponse(IELJConnector dp) {
            return new TimeSeriesFieldListResponse(this, dp);
        }
    }
}
