/*
 * Non-snapshot service for the full quote field list, whose request has a null prefix and count
 * -1. The constructor only forwards its arguments to `Service`.
 */
using DORLABEX.Base;
using CU.ShMem;
using DORLABEX.Clients.Common;
using DORLABEX.Clients.Recognition;
using DORLABEX.Providers.Common.Services;
using DORLABEX.Clients.Recognition.Requests;

using DORLABEX.ConnectionManager.Factory.Recognition;

namespace DORLABEX.Providers.RecognitionProvider.Services;
internal class RecognitionQuoteFieldListSvc : Service
{
	internal RecognitionQuoteFieldListSvc(RecognitionQuoteFieldListRequest request, NodeSvcLink service, global::DORLABEX.Clients.Common.Interfaces.IClient<IRecognitionConnector> provider)
		: base(request, service, provider)
	{ }

}
