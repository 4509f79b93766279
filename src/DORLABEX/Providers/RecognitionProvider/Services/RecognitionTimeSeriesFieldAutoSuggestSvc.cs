/*
 * Serves a recognition field-list request through SnapshotService rather than Service; no members
 * are added, so all behaviour comes from the base class, which receives the three arguments
 * unchanged.
 */
using CU.ShMem;

using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Recognition.Requests;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.RecognitionProvider.Services
{
    internal class RecognitionTimeSeriesFieldAutoSuggestSvc : SnapshotService
    {
        internal RecognitionTimeSeriesFieldAutoSuggestSvc(RecognitionTimeSeriesFieldListRequest request, NodeSvcLink service, IClient<IRecognitionConnector> provider)
            : base(request, service, provider)
        {
        }
    }
}
