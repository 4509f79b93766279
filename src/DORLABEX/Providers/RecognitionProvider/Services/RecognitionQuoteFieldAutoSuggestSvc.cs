/*
 * Serves quote field suggestions. Despite its name it derives from `SnapshotService`, and the
 * provider builds its request with `isSnapshot` true. The constructor only forwards its arguments.
 */
using DORLABEX.Base;
using CU.ShMem;
using DORLABEX.Clients.Common;
using DORLABEX.Clients.Recognition;
using DORLABEX.Common.DLValues;
using DORLABEX.Providers.Common.Services;
using DORLABEX.Clients.Recognition.Requests;
using DORLABEX.ConnectionManager.Factory.Recognition;

namespace DORLABEX.Providers.RecognitionProvider.Services
{
	internal class RecognitionQuoteFieldAutoSuggestSvc : SnapshotService
	{
		internal RecognitionQuoteFieldAutoSuggestSvc(RecognitionQuoteFieldListRequest request, NodeSvcLink service, global::DORLABEX.Clients.Common.Interfaces.IClient<IRecognitionConnector> provider)
			: base(request, service, provider)
		{ }
	}
}
