/*
 * Carries a set of symbol patterns and a snapshot flag, and creates a RecognitionSymbolsResponse
 * that receives this request together with the connector.
 */
using System.Collections.Generic;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Common;
using DORLABEX.Clients.Common;
using DORLABEX.Clients.Common.Statuses;
using DORLABEX.Clients.Recognition.Responses;

namespace DORLABEX.Clients.Recognition.Requests
{
    public class RecognitionSymbolsRequest : Request<IRecognitionConnector>
    {
        public IEnumerable<string> Patterns { get; }
        public bool IsSnapshot { get; }


        /// <summary>
        /// The patterns sequence is stored as given, with no copy and no null check.
        /// </summary>
        public RecognitionSymbolsRequest(IEnumerable<string> patterns, bool isSnapshot)
        {
            Patterns = patterns;
            IsSnapshot = isSnapshot;
        }

        protected override IResponse GetResponse(IRecognitionConnector dp)
        {
            return new RecognitionSymbolsResponse(this, dp);
        }
    }
}
