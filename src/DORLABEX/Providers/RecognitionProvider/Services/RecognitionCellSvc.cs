/*
 * Non-snapshot service for a Recognition cell request. The constructor only hands the request,
 * node link and client to the `Service` base.
 */
using DORLABEX.Base;
using CU.ShMem;
using DORLABEX.Clients.Common;
using DORLABEX.Clients.Recognition;
using DORLABEX.Providers.Common.Services;
using DORLABEX.Clients.Recognition.Requests;

using DORLABEX.ConnectionManager.Factory.Recognition;


namespace DORLABEX.Providers.RecognitionProvider.Services;
internal class RecognitionCellSvc : Service
{
	internal RecognitionCellSvc(RecognitionCellRequest request, NodeSvcLink service, global::DORLABEX.Clients.Common.Interfaces.IClient<IRecognitionConnector> provider)
		: base(request, service, provider)
	{ }

}
