/*
 * Snapshot service for one symbol's quote record over a caller-given field list. The constructor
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
internal class SnapshotRecognitionQuoteRecordSvc : SnapshotService
{
	internal SnapshotRecognitionQuoteRecordSvc(RecognitionQuoteRecordRequest request, NodeSvcLink service, global::DORLABEX.Clients.Common.Interfaces.IClient<IRecognitionConnector> provider)
		: base(request, service, provider)
	{ }

}
