/*
 * Holds the search text, filter and two integer values for an eSignal symbol search, and its
 * GetResponse override builds a SymbolSearchResponse from itself and an IESignalConnector.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.Clients.ESignal.Responses;
using DORLABEX.ConnectionManager.Factory.ESignal;

namespace DORLABEX.Clients.ESignal.Requests
{
    public class SymbolSearchRequest : Request<IESignalConnector>
    {
        public string Query
        {
            get;
        }

        public string Filter
        {
            get;
        }

        public int Start
        {
            get;
        }

        public int Rows
        {
            get;
        }

        /// <summary>
        /// Stores the arguments as given with no checks, so null strings or negative Start and Rows
        /// are kept unchanged; the getter-only properties cannot change afterwards.
        /// </summary>
        public SymbolSearchRequest(string query, string filter, int start, int rows)
        {
            Query = query;
            Filter = filter;
            Start = start;
            Rows = rows;
        }

        /// <summary>
        /// Passes this request together with the connector, so the response gets the stored
        /// parameters.
        /// </summary>
        protected override IResponse GetResponse(IESignalConnector dp)
        {
            return new SymbolSearchResponse(this, dp);
        }
    }
}
