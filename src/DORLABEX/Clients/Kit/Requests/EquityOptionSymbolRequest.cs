/*
 * Option-board request that passes symbol, type and price through unchanged as its three
 * parameters, answered by an EquityOptionSymbolResponse.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Kit.Responses;
using DORLABEX.ConnectionManager.Factory.Kit;

namespace DORLABEX.Clients.Kit.Requests
{
    public class EquityOptionSymbolRequest : OptionBoardRequest
    {
        public EquityOptionSymbolRequest(string symbol, string type, string price) : 
            base(symbol, type, price)
        {
        }

        protected override IResponse GetResponse(IKitConnector dp) => 
            new EquityOptionSymbolResponse(this, dp);
    }
}
