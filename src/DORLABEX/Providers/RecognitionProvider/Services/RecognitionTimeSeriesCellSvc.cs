/*
 * Runs a recognition time-series column request as a Service under a cell name; it adds no
 * members, and the constructor forwards the request, node link and connector client to the base.
 */
using CU.ShMem;

using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Recognition.Requests;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.RecognitionProvider.Services
{
    internal class RecognitionTimeSeriesCellSvc : Service
    {
        #region Constructors

        internal RecognitionTimeSeriesCellSvc(RecognitionTimeSeriesColumnRequest request, NodeSvcLink service, IClient<IRecognitionConnector> provider)
            : base(request, service, provider)
        {
        }

        #endregion
    }
}
