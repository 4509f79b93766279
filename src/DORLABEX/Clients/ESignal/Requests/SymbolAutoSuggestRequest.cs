/*
 * Holds the keyword and search type for a symbol auto-suggest query; GetResponse creates a
 * SymbolAutoSuggestResponse, which passes both values to the connector's auto-suggest handler.
 */
using DalleZo.Avalanche.SymbolSearch;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.ConnectionManager.Factory.ESignal;
using DORLABEX.Clients.Common.Interfaces;

namespace DORLABEX.Clients.ESignal.Requests
{
    public class SymbolAutoSuggestRequest : Common.Requests.Request<IESignalConnector>
    {
      public string Keyword { get; }
      public string SrchType { get; }
      public SymbolAutoSuggestRequest(string keyword, string srchType)
      {
         Keyword = keyword;
         SrchType = srchType;
      }
      protected override IResponse GetResponse(IESignalConnector dp) => new Responses.SymbolAutoSuggestResponse(this, dp);
   }

}
