/*
 * Option-board request with a search string and a type as its two parameters and no strike price,
 * answered by an OptionChainResponse.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.Clients.Kit.Responses;

namespace DORLABEX.Clients.Kit.Requests
{
    public class OptionChainRequest : OptionBoardRequest
    {
        public OptionChainRequest(string searchString, string type) :
            base(searchString, type, null)
        {
        }

        protected override IResponse GetResponse(IKitConnector dp) => 
            new OptionChainResponse(this, dp);
    }
}
