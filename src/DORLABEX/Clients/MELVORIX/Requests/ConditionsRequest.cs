/*
 * Asks for conditions through the connector. Because it derives from Request rather than
 * ConnectionlessRequest, it keeps its own IsSnapshot flag, and GetResponse builds a
 * ConditionsResponse.
 */
using DORLABEX.Clients.MELVORIX.Responses;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.ConnectionManager.Factory.ELJ;

namespace DORLABEX.Clients.MELVORIX.Requests {
    public class ConditionsRequest : Request<IELJConnector> {
        public bool IsSnapshot { get; }

        public ConditionsRequest(bool isSnapshot) {
            IsSnapshot = isSnapshot;
        }

        protected override IResponse GetResponse(IELJConnector dp) {
            return new ConditionsResponse(this, dp);
        }
    }
}
