/*
 * Snapshot composite service for a quote table: one record request per symbol, combined into a
 * single record set.
 */
using System.Linq;
using System.Collections.Generic;
using CU.ShMem;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Clients.Recognition.Requests;
using DORLABEX.Providers.Common.Services;
using DORLABEX.Common.DLValues;

namespace DORLABEX.Providers.RecognitionProvider.Services;
internal class SnapshotRecognitionQuoteTableSvc : SnapshotCompositeService
{
	internal SnapshotRecognitionQuoteTableSvc(IEnumerable<RecognitionQuoteRecordRequest> request, NodeSvcLink service, global::DORLABEX.Clients.Common.Interfaces.IClient<IRecognitionConnector> provider)
		: base(request, service, provider)
	{ }

	/// <summary>
	/// Casts each response's value to `TVarRecord`, in the response list's order, and builds one
	/// var record set from them. The cast runs lazily, so a value of another type fails when the
	/// sequence is enumerated.
	/// </summary>
	protected override IFlatObject GetValue(IList<IResponse> response)
	{
		IEnumerable<TVarRecord> vrecords = response.Select(it => (TVarRecord)it.Value);
		return SMValueFactory.Instance.ConstructVarRecordSet(vrecords);
	}
}
