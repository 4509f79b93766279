/*
 * Carries an options chain query. OptionsChainResponse passes the root symbol and the byte Type
 * unchanged to the connector's GetOptionChainFor, and its ToRecords drops the first Skip
 * expiration groups.
 */
using DORLABEX.Clients.MELVORIX.Responses;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;

namespace DORLABEX.Clients.MELVORIX.Requests {
    public class OptionsChainRequest : Request<IELJConnector> {
        public string Root { get; }

        public int Skip { get; }

        public byte Type { get; }

        public OptionsChainRequest(string root, int skip, byte type) {
            Root = root;
            Skip = skip;
            Type = type;
        }

        protected override IResponse GetResponse(IELJConnector dp) {
            return new OptionsChainResponse(this, dp);
        }
    }
}
