/*
 * Puts a recognition time-series column request behind SnapshotService with nothing added; its
 * constructor passes request, node link and connector client to the base, which provides all
 * further behaviour.
 */
using CU.ShMem;

using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Recognition.Requests;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Providers.Common.Services;


namespace DORLABEX.Providers.RecognitionProvider.Services
{
    internal class SnapshotRecognitionTimeSeriesColumnSvc : SnapshotService
    {
        #region Constructors

        internal SnapshotRecognitionTimeSeriesColumnSvc(RecognitionTimeSeriesColumnRequest request, NodeSvcLink service, IClient<IRecognitionConnector> provider)
            : base(request, service, provider)
        {
        }

        #endregion
    }
}
