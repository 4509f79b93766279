/*
 * Wraps a single recognition time-series column request in a Service, adding nothing to it; the
 * request, node link and connector client all pass unchanged to the base constructor.
 */
using CU.ShMem;

using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Recognition.Requests;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.RecognitionProvider.Services
{
    internal class RecognitionTimeSeriesColumnSvc : Service
    {
        #region Constructors

        internal RecognitionTimeSeriesColumnSvc(RecognitionTimeSeriesColumnRequest request, NodeSvcLink service, IClient<IRecognitionConnector> provider)
            : base(request, service, provider)
        {
        }

        #endregion
    }
}
