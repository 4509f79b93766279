/*
 * Connectionless request for time-series field names, split by an intraday flag, with an optional
 * prefix and count that default to null and -1. The snapshot flag, true by default, goes to the
 * base class, and a TimeSeriesFieldListResponse serves the request.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.Clients.Kit.Responses;
using DORLABEX.Clients.Kit.Requests;
using DORLABEX.Clients.Common.Requests;

namespace DORLABEX.Clients.Kit.Requests
{
    public class TimeSeriesFieldListRequest : ConnectionlessRequest<IKitConnector>
    {
        public bool IsIntraday { get; }
        public string Prefix { get; }
        public int Count { get; }

        public TimeSeriesFieldListRequest(bool isIntraday, string prefix = null, int count = -1, bool isSnapshot = true) : base(isSnapshot)
        {
            IsIntraday = isIntraday;
            Prefix = prefix;
            Count = count;
        }

        protected override IResponse GetResponse(IKitConnector dp) => 
            new TimeSeriesFieldListResponse(this, dp);
    }
}
