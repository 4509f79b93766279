/*
 * Serves a recognition time-series field-list request through SnapshotService with no members of
 * its own; the request, node link and connector client go straight to the base constructor
 * unchanged.
 */
using CU.ShMem;

using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Recognition.Requests;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.RecognitionProvider.Services
{
    internal class SnapshotRecognitionTimeSeriesFieldListSvc : SnapshotService
    {
        #region Constructors

        internal SnapshotRecognitionTimeSeriesFieldListSvc(RecognitionTimeSeriesFieldListRequest request, NodeSvcLink service, IClient<IRecognitionConnector> provider)
            : base(request, service, provider)
        {
        }

        #endregion
    }
}
