/*
 * Describes a request for a table of recognition results: filters, the full field list, a row
 * count, the fields to return and a snapshot flag. The convenience constructor asks for every
 * column by passing the same sequence twice. The full constructor takes a separate RequestedFields
 * sequence. GetResponse builds a RecognitionTableResponse from this request and the connector.
 */
using System.Collections.Generic;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Recognition.Context;
using DORLABEX.Recognition.Context.Entities;
using DORLABEX.Recognition.Context.Interfaces;
using DORLABEX.Common;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Clients.Common;
using DORLABEX.Clients.Common.Statuses;
using DORLABEX.Clients.Recognition.Core;
using DORLABEX.Clients.Recognition.Responses;
using DORLABEX.Common.DLValues;

namespace DORLABEX.Clients.Recognition.Requests
{
    public class RecognitionTableRequest : Request<IRecognitionConnector>
    {
        public IEnumerable<string> Filters { get; }
        public IEnumerable<string> AllFields { get; }

        public int Count { get; }
        public IEnumerable<string> RequestedFields { get; }
        public bool IsSnapshot { get; }


        /// <summary>
        /// Requests all columns: fields becomes both AllFields and RequestedFields, as one shared
        /// sequence instance.
        /// </summary>
        public RecognitionTableRequest(IEnumerable<string> filters, IEnumerable<string> fields, int count, bool isSnapshot) : this(filters, fields, count, fields, isSnapshot)
        {
        }

        public RecognitionTableRequest(IEnumerable<string> filters, IEnumerable<string> allFields, int count, IEnumerable<string> requestedFields, bool isSnapshot)
        {
            Filters = filters;
            AllFields = allFields;
            Count = count;
            RequestedFields = requestedFields;
            IsSnapshot = isSnapshot;
        }

        protected override IResponse GetResponse(IRecognitionConnector dp)
        {
            return new RecognitionTableResponse(this, dp);
        }
    }
}
