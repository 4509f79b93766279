/*
 * Option-board request that sends the symbol and the index as text, with no strike price, and is
 * answered by an EquityOptionStrikeResponse.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.Clients.Kit.Responses;

namespace DORLABEX.Clients.Kit.Requests
{
    public class EquityOptionStrikeRequest : OptionBoardRequest
    {
        public EquityOptionStrikeRequest(string symbol, int index) : 
            base(symbol, index.ToString(), null)
        {
        }

        protected override IResponse GetResponse(IKitConnector dp) => 
            new EquityOptionStrikeResponse(this, dp);
    }
}
