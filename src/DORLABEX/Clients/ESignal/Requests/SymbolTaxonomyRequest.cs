/*
 * Holds one taxonomy path for an eSignal symbol taxonomy lookup and builds a
 * SymbolTaxonomyResponse from itself and a connector.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.Clients.ESignal.Responses;
using DORLABEX.ConnectionManager.Factory.ESignal;

namespace DORLABEX.Clients.ESignal.Requests
{
    public class SymbolTaxonomyRequest : Request<IESignalConnector>
    {
        public string Path
        {
            get;
        }

        /// <summary>
        /// Path is stored unchecked and, having only a getter, stays fixed after construction.
        /// </summary>
        public SymbolTaxonomyRequest(string path)
        {
            Path = path;
        }

        protected override IResponse GetResponse(IESignalConnector dp)
        {
            return new SymbolTaxonomyResponse(this, dp);
        }
    }
}
