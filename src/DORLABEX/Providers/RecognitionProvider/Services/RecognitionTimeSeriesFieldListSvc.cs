/*
 * Binds a recognition time-series field-list request to Service with no added members; the
 * request, node link and connector client go straight to the base constructor, which carries all
 * the behaviour.
 */
using CU.ShMem;

using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Recognition.Requests;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.RecognitionProvider.Services
{
    internal class RecognitionTimeSeriesFieldListSvc : Service
    {
        #region Constructors

        internal RecognitionTimeSeriesFieldListSvc(RecognitionTimeSeriesFieldListRequest request, NodeSvcLink service, IClient<IRecognitionConnector> provider)
            : base(request, service, provider)
        {
        }

        #endregion
    }
}
