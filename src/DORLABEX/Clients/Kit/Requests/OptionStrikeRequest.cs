/*
 * Option-board request that sends the symbol and the index as text, so index 3 becomes "3", with
 * no strike price; answered by OptionStrikeResponse.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.Clients.Kit.Responses;


namespace DORLABEX.Clients.Kit.Requests
{
    public class OptionStrikeRequest : OptionBoardRequest
    {
        public OptionStrikeRequest(string symbol, int index) : 
            base(symbol, index.ToString(), null)
        {
        }

        protected override IResponse GetResponse(IKitConnector dp) =>
            new OptionStrikeResponse(this, dp);
    }
}
