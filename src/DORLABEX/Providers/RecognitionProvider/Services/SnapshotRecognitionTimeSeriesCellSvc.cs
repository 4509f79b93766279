/*
 * Runs a recognition time-series column request through SnapshotService under a cell name, adding
 * no members; the constructor forwards the request, node link and connector client unchanged to
 * the base.
 */
using CU.ShMem;

using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Recognition.Requests;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.RecognitionProvider.Services
{
    internal class SnapshotRecognitionTimeSeriesCellSvc : SnapshotService
    {
        #region Constructors

        internal SnapshotRecognitionTimeSeriesCellSvc(RecognitionTimeSeriesColumnRequest request, NodeSvcLink service, IClient<IRecognitionConnector> provider)
            : base(request, service, provider)
        {
        }

        #endregion
    }
}
