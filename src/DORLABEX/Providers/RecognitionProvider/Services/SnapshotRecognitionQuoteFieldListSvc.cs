/*
 * Snapshot service for the full quote field list, chosen when `IsSnapshot` is true. The
 * constructor only forwards the request, link and client to `SnapshotService`.
 */
using DORLABEX.Base;
using CU.ShMem;
using DORLABEX.Clients.Common;
using DORLABEX.Clients.Recognition;
using DORLABEX.Providers.Common.Services;
using DORLABEX.Clients.Recognition.Requests;
using DORLABEX.ConnectionManager.Factory.Recognition;

namespace DORLABEX.Providers.RecognitionProvider.Services;
internal class SnapshotRecognitionQuoteFieldListSvc : SnapshotService
{
	internal SnapshotRecognitionQuoteFieldListSvc(RecognitionQuoteFieldListRequest request, NodeSvcLink service, global::DORLABEX.Clients.Common.Interfaces.IClient<IRecognitionConnector> provider)
		: base(request, service, provider)
	{ }

}
