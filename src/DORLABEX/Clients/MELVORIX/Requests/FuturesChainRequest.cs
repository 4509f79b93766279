/*
 * Carries a futures chain query: a root symbol, a flag limiting it to live contracts, and
 * Skip/Take paging values, all stored as given without checks. GetResponse hands the request and
 * connector to a FuturesChainResponse.
 */
using DORLABEX.Clients.MELVORIX.Responses;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;

namespace DORLABEX.Clients.MELVORIX.Requests {
    public class FuturesChainRequest : Request<IELJConnector> {
        public string Root { get; }

        public bool OnlyLiveContracts { get; }

        public int Skip { get; }

        public int Take { get; }

        public FuturesChainRequest(string root, bool onlyLiveContracts, int skip, int take) {
            Root = root;
            OnlyLiveContracts = onlyLiveContracts;
            Skip = skip;
            Take = take;
        }

        protected override IResponse GetResponse(IELJConnector dp) {
            return new FuturesChainResponse(this, dp);
        }
    }
}
