/*
 * Option-board request that passes symbol, type and price through unchanged as its three
 * parameters, answered by an OptionSymbolResponse.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.Clients.Kit.Responses;

namespace DORLABEX.Clients.Kit.Requests
{
    public class OptionSymbolRequest : OptionBoardRequest
    {
        public OptionSymbolRequest(string symbol, string type, string price) : 
            base(symbol, type, price)
        {
        }

        protected override IResponse GetResponse(IKitConnector dp) => 
            new OptionSymbolResponse(this, dp);
    }
}
