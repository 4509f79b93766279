/*
 * Builds a time series table snapshot from a batch of column responses. GetValue casts each
 * response back to its column request to recover the symbol, then hands those symbols and the
 * responses to TimeSeriesTable.CreateValue.
 */
using System.Collections.Generic;
using System.Linq;
using CU.ShMem;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.Common;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Core;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.ELJProvider.Services
{
	internal class SnapshotTimeSeriesTableSvc : SnapshotCompositeService
	{
		internal SnapshotTimeSeriesTableSvc(IEnumerable<TimeSeriesColumnRequest> request, NodeSvcLink service, IClient<IELJConnector> provider) : base(request, service, provider)
		{
		}

		protected override IFlatObject GetValue(IList<IResponse> response)
		{
			// Both sequences come from the same response list, so the symbols stay in step with
			// their responses. A response of any other type would fail the cast.
			return TimeSeriesTable.CreateValue(response.Select(it => ((IResponse<TimeSeriesColumnRequest, IELJConnector>)it).Request).Select(it => it.Symbol), response);
		}
	}
}
