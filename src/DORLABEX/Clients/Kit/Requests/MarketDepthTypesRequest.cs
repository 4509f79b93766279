/*
 * Request for the market-depth types of one symbol. Its snapshot flag is kept as its own property
 * rather than passed to a base class, and GetResponse creates a MarketDepthTypesResponse.
 */
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Kit.Responses;
using DORLABEX.Clients.Common.Requests;

namespace DORLABEX.Clients.Kit.Requests
{
    public class MarketDepthTypesRequest : Request<IKitConnector>
    {
        public string Symbol { get; }
        public bool IsSnapshot { get; }

        public MarketDepthTypesRequest(string symbol, bool isSnapshot)
        {
            Symbol = symbol;
            IsSnapshot = isSnapshot;
        }

        protected override IResponse GetResponse(IKitConnector dp) => 
            new MarketDepthTypesResponse(this, dp);
    }
}
