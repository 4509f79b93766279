/*
 * Non-snapshot composite service over a sequence of quote record requests, one per symbol. It is
 * typed on `TVarRecord` and its view, and the constructor only forwards its arguments.
 */
using System.Collections.Generic;
using CU.ShMem;

using DORLABEX.Clients.Common;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Clients.Recognition.Requests;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.RecognitionProvider.Services;
internal class RecognitionQuoteTableSvc : CompositeService<TVarRecord, TVarRecordView>
{
	internal RecognitionQuoteTableSvc(IEnumerable<RecognitionQuoteRecordRequest> request, NodeSvcLink service, global::DORLABEX.Clients.Common.Interfaces.IClient<IRecognitionConnector> provider)
		: base(request, service, provider)
	{ }
}
