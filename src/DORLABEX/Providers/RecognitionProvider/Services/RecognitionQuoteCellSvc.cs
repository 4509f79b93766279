/*
 * Non-snapshot service for a quote cell. It takes the same record request type as a full quote
 * record, holding a single field, and forwards everything to `Service`.
 */
using DORLABEX.Base;
using CU.ShMem;
using DORLABEX.Clients.Common;
using DORLABEX.Clients.Recognition;
using DORLABEX.Providers.Common.Services;
using DORLABEX.Clients.Recognition.Requests;

using DORLABEX.ConnectionManager.Factory.Recognition;


namespace DORLABEX.Providers.RecognitionProvider.Services;
internal class RecognitionQuoteCellSvc : Service
{
	internal RecognitionQuoteCellSvc(RecognitionQuoteRecordRequest request, NodeSvcLink service, global::DORLABEX.Clients.Common.Interfaces.IClient<IRecognitionConnector> provider)
		: base(request, service, provider)
	{ }

}
