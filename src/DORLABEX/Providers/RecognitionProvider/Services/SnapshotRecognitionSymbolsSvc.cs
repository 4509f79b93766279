/*
 * Snapshot counterpart of `RecognitionSymbolsSvc`, used when `IsSnapshot` is true. The constructor
 * passes the pattern request, link and client to `SnapshotService`.
 */
using DORLABEX.Base;
using CU.ShMem;
using DORLABEX.Clients.Common;
using DORLABEX.Clients.Recognition;
using DORLABEX.Providers.Common.Services;
using DORLABEX.Clients.Recognition.Requests;
using DORLABEX.ConnectionManager.Factory.Recognition;

namespace DORLABEX.Providers.RecognitionProvider.Services
{
	internal class SnapshotRecognitionSymbolsSvc : SnapshotService
	{
		internal SnapshotRecognitionSymbolsSvc(RecognitionSymbolsRequest request, NodeSvcLink service, global::DORLABEX.Clients.Common.Interfaces.IClient<IRecognitionConnector> provider)
			: base(request, service, provider)
		{ }
	}
}
