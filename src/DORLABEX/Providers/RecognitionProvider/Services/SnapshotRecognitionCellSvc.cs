/*
 * Snapshot counterpart of `RecognitionCellSvc`, chosen when the cell's `IsSnapshot` is true. The
 * constructor only forwards its arguments to `SnapshotService`.
 */
using DORLABEX.Base;
using DORLABEX.Clients.Common;
using DORLABEX.Clients.Recognition;
using DORLABEX.Providers.Common.Services;
using DORLABEX.Clients.Recognition.Requests;
using DORLABEX.ConnectionManager.Factory.Recognition;
using CU.ShMem;

namespace DORLABEX.Providers.RecognitionProvider.Services;

internal class SnapshotRecognitionCellSvc : SnapshotService
{
	internal SnapshotRecognitionCellSvc(RecognitionCellRequest request, NodeSvcLink service, global::DORLABEX.Clients.Common.Interfaces.IClient<IRecognitionConnector> provider)
		: base(request, service, provider)
	{ }
}
