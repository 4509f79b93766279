/*
 * Carries the parameters for reading one cell of a recognition result: filters, the full field
 * list, a count, the one requested field, a row index and a snapshot flag. It holds no logic; its
 * GetResponse override hands this request and the connector to a RecognitionCellResponse.
 */
using System;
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
    public class RecognitionCellRequest : Request<IRecognitionConnector>
    {
        public IEnumerable<string> Filters { get; }
        public IEnumerable<string> AllFields { get; }
        public int Count { get; }
        public string RequestedField { get; }
        public int Index { get; }
        public string Field { get; }
        public bool IsSnapshot { get; }

        public RecognitionCellRequest(IEnumerable<string> filters, 
                                      IEnumerable<string> allFields,
                                      int count, string requestedField, int index, bool isSnapshot)
        {
            Filters = filters;
            AllFields = allFields;
            Count = count;
            RequestedField = requestedField;
            Index = index;
            IsSnapshot = isSnapshot;
        }

        /// <summary>
        /// Builds the matching response from this request object and the given connector.
        /// </summary>
        protected override IResponse GetResponse(IRecognitionConnector dp)
        {
            return new RecognitionCellResponse(this, dp);
        }
    }
}
