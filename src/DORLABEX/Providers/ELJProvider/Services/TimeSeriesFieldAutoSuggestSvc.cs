/*
 * Exposes time series field auto-suggest as a snapshot service that adds nothing to
 * SnapshotService. Its constructor passes the ELJ request, node link and client straight to the
 * base.
 */
using com.dallezo.jmaf.tuple;
using CU;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.Common;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Core;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.ELJProvider.Services
{
	internal class TimeSeriesFieldAutoSuggestSvc : SnapshotService
	{
		internal TimeSeriesFieldAutoSuggestSvc(Clients.Common.Requests.Request<IELJConnector> request, NodeSvcLink service, IClient<IELJConnector> provider) : base(request, service, provider)
		{

		}
	}
}
