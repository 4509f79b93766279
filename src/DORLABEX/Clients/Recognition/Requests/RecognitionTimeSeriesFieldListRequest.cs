/*
 * Describes a connectionless request for the list of time-series fields, with an optional name
 * prefix and a count limit, answered by RecognitionTimeSeriesFieldListResponse.
 */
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
    public class RecognitionTimeSeriesFieldListRequest : ConnectionlessRequest<IRecognitionConnector>
    {
        public string Prefix { get; }
        public int Count { get; }

        /// <summary>
        /// With the defaults, a null prefix and a count of -1, that response returns every
        /// time-series field sorted by name; isSnapshot goes to the base class.
        /// </summary>
        public RecognitionTimeSeriesFieldListRequest(string prefix = null, int count = -1, bool isSnapshot = true) : base(isSnapshot)
        {
            Prefix = prefix;
            Count = count;
        }

        protected override IResponse GetResponse(IRecognitionConnector dp)
        {
            return new RecognitionTimeSeriesFieldListResponse(this, dp);
        }
    }
}
