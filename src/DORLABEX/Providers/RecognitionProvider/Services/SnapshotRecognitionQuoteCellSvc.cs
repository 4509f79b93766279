/*
 * Snapshot service for a single quote cell, whose record request holds one field. The constructor
 * only forwards its arguments to `SnapshotService`.
 */
using DORLABEX.Base;
using CU.ShMem;
using DORLABEX.Clients.Common;
using DORLABEX.Clients.Recognition;
using DORLABEX.Providers.Common.Services;
using DORLABEX.Clients.Recognition.Requests;
using DORLABEX.ConnectionManager.Factory.Recognition;


namespace DORLABEX.Providers.RecognitionProvider.Services;
internal class SnapshotRecognitionQuoteCellSvc : SnapshotService
{
	internal SnapshotRecognitionQuoteCellSvc(RecognitionQuoteRecordRequest request, NodeSvcLink service, global::DORLABEX.Clients.Common.Interfaces.IClient<IRecognitionConnector> provider)
		: base(request, service, provider)
	{ }

}
