/*
 * Holds a symbol, the fields wanted from its quote record and a snapshot flag, and pairs them with
 * a connector by creating a RecognitionQuoteRecordResponse.
 */
using System.Collections.Generic;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Recognition.TimeSeries;
using DORLABEX.Common;
using DORLABEX.Clients.Common;
using DORLABEX.Clients.Common.Statuses;
using DORLABEX.Clients.Recognition.Responses;

namespace DORLABEX.Clients.Recognition.Requests
{
    public class RecognitionQuoteRecordRequest : Request<IRecognitionConnector>
    {
        public string Symbol { get; }
        public bool IsSnapshot { get; }
        public IEnumerable<string> Fields { get; }


        public RecognitionQuoteRecordRequest(string symbol, IEnumerable<string> fields, bool isSnapshot)
        {
            Symbol = symbol;
            Fields = fields;
            IsSnapshot = isSnapshot;
        }

        /// <summary>
        /// Passes this request object itself and the connector to the new response.
        /// </summary>
        protected override IResponse GetResponse(IRecognitionConnector dp)
        {
            return new RecognitionQuoteRecordResponse(this, dp);
        }
    }
}
