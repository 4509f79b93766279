/*
 * Holds a connectionless request for the complete field list, with an optional name prefix and a
 * result count. GetResponse wraps the request and connector in a CompleteFieldListResponse. The
 * defaults are a null prefix, a count of -1 and snapshot true, all passed through unchanged.
 */
using DORLABEX.Clients.MELVORIX.Responses;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;

namespace DORLABEX.Clients.MELVORIX.Requests {
    public class CompleteFieldListRequest : ConnectionlessRequest<IELJConnector> {
        public string Prefix { get; }

        public int Count { get; }

        public CompleteFieldListRequest(string prefix = null, int count = -1, bool isSnapshot = true)
            : base(isSnapshot) {
            Prefix = prefix;
            Count = count;
        }

        protected override IResponse GetResponse(IELJConnector dp) {
            return new CompleteFieldListResponse(this, dp);
        }
    }
}
