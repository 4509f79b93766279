/*
 * Ties a quote record request to the shared Service base, adding no behaviour beyond the request
 * type its constructor accepts.
 */
using DORLABEX.Base;
using CU.ShMem;
using DORLABEX.Clients.Common;
using DORLABEX.Clients.Recognition;
using DORLABEX.Providers.Common.Services;
using DORLABEX.Clients.Recognition.Requests;

using DORLABEX.ConnectionManager.Factory.Recognition;


namespace DORLABEX.Providers.RecognitionProvider.Services;
/// <summary>
/// Live-updating quote record for a single symbol across several fields.
/// </summary>
internal class RecognitionQuoteRecordSvc : Service
{
	/// <summary>
	/// Only a RecognitionQuoteRecordRequest is accepted; all three arguments are passed straight to
	/// the Service base constructor.
	/// </summary>
	internal RecognitionQuoteRecordSvc(RecognitionQuoteRecordRequest request, NodeSvcLink service, global::DORLABEX.Clients.Common.Interfaces.IClient<IRecognitionConnector> provider)
		: base(request, service, provider)
	{ }

}
