/*
 * Immutable request describing one market-depth cell by symbol, field, depth type, side and row.
 * The constructor does no validation, so a MarketDepthCellResponse gets the values exactly as
 * passed.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.Clients.Kit.Responses;

namespace DORLABEX.Clients.Kit.Requests
{
    public class MarketDepthCellRequest : Request<IKitConnector>
    {
        public string Symbol { get; }
        public string Field { get; }
        public string MDType { get;  }
        public string Side { get; }
        public int Row { get; }

        public MarketDepthCellRequest(string symbol, string field, string mdType, string side, int row)
        {
            Symbol = symbol;
            Field = field; 
            MDType = mdType; 
            Side = side;
            Row = row;
        }

        protected override IResponse GetResponse(IKitConnector dp) => 
            new MarketDepthCellResponse(this, dp);
    }
}
