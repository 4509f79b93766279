/*
 * Base class for option-board requests that holds a search string, an extra parameter and a strike
 * price, and turns them into an ordered parameter list.
 */
using DORLABEX.Clients.Common.Requests;
using DORLABEX.ConnectionManager.Factory.Kit;
using System.Collections.Generic;

namespace DORLABEX.Clients.Kit.Requests
{
    public abstract class OptionBoardRequest : Request<IKitConnector>
    {
        public string SearchString { get; }
        public string Param { get; }
        public string StrikePrice { get; }

        public OptionBoardRequest(string searchString, string param, string strikePrice)
        {
            SearchString = searchString;
            Param = param;
            StrikePrice = strikePrice;
        }

        /// <summary>
        /// Yields the non-null values in the fixed order SearchString, Param, StrikePrice, skipping
        /// nulls; for example ("ABC", "2", null) gives two items.
        /// </summary>
        public IEnumerable<string> GetFnParams()
        {
            if (SearchString != null) yield return SearchString;
            if (Param != null) yield return Param;
            if(StrikePrice != null) yield return StrikePrice;
        }
    }
}
