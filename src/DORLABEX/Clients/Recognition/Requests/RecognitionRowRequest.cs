/*
 * Describes a request for one row of a recognition result: filters, the full field list, a count,
 * the fields to return, a row index and a snapshot flag. The short constructor treats every field
 * as requested, and the full one takes a separate requested list. GetResponse ties the request to
 * a connector through RecognitionRowResponse.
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
    public class RecognitionRowRequest : Request<IRecognitionConnector>
    {
        public IEnumerable<string> Filters { get; }
        public IEnumerable<string> AllFields { get; }
        public int Count { get; }
        public IEnumerable<string> RequestedFields { get; }
        public int Index { get; }
        public bool IsSnapshot { get; }

        /// <summary>
        /// Chains to the full constructor with the same fields sequence as both AllFields and
        /// RequestedFields, so both properties refer to one object.
        /// </summary>
        public RecognitionRowRequest(IEnumerable<string> filters, IEnumerable<string> fields, int count, int index, bool isSnapshot) : this(filters, fields, count, fields, index, isSnapshot)
        {
        }

        public RecognitionRowRequest(IEnumerable<string> filters, 
                                     IEnumerable<string> allFields, 
                                     int count, 
                                     IEnumerable<string> requestedFields, int index, bool isSnapshot)
        {
            Filters = filters;
            AllFields = allFields;
            Count = count;
            RequestedFields = requestedFields;
            Index = index;
            IsSnapshot = isSnapshot;
        }

        protected override IResponse GetResponse(IRecognitionConnector dp)
        {
            return new RecognitionRowResponse(this, dp);
        }
    }
}
