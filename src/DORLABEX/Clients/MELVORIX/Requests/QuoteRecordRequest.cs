/*
 * Describes a quote lookup for one symbol and a set of field names. QuoteRecordResponse opens an
 * active record on Symbol with IsSnapshot and fills one entry for each name in Fields.
 */
using System.Collections.Generic;
using DORLABEX.Clients.MELVORIX.Responses;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;

namespace DORLABEX.Clients.MELVORIX.Requests {
    public class QuoteRecordRequest : Request<IELJConnector> {
        public string Symbol { get; }
        
        /// <summary>
        /// The response enumerates this sequence more than once, into its pending set and again
        /// when building the record, so it must be re-enumerable. Names are matched
        /// case-insensitively.
        /// </summary>
        public IEnumerable<string> Fields { get; }

        public bool IsSnapshot { get; }
        
        public QuoteRecordRequest(string symbol, IEnumerable<string> fields, bool isSnapshot) {
            Symbol = symbol;
            Fields = fields;
            IsSnapshot = isSnapshot;
        }

        protected override IResponse GetResponse(IELJConnector dp) {
            return new QuoteRecordResponse(this, dp);
        }
    }
}
