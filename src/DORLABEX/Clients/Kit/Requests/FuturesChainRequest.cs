/*
 * Request carrying a futures root, a flag for live contracts only, and Skip/Take paging values.
 * GetResponse passes the request and the connector to a FuturesChainResponse.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.Clients.Kit.Responses;

namespace DORLABEX.Clients.Kit.Requests
{
    public class FuturesChainRequest : Request<IKitConnector>
    {
        public string Root { get; }
        public bool OnlyLiveContracts { get; }
        /// <summary>
        /// Skip and Take are stored as given, and no range check is made here.
        /// </summary>
        public int Skip { get; }
        public int Take { get; }

        public FuturesChainRequest(string root, bool onlyLiveContracts, int skip, int take)
        {
            Root = root;
            OnlyLiveContracts = onlyLiveContracts;
            Skip = skip;
            Take = take;
        }

        protected override IResponse GetResponse(IKitConnector dp) =>
            new FuturesChainResponse(this, dp);
    }
}
