/*
 * Pairs a streaming service and a snapshot service for the time series field list. Both only
 * forward the ELJ request, node link and client to their bases, so the reply is shaped entirely by
 * Service and SnapshotService.
 */
using com.dallezo.jmaf.charts;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Core;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.ELJProvider.Services
{
	internal class TimeSeriesFieldListSvc : Service
	{
		internal TimeSeriesFieldListSvc(Clients.Common.Requests.Request<IELJConnector> request, NodeSvcLink service, IClient<IELJConnector> provider) : base(request, service, provider)
		{
		}
	}

	internal class SnapshotTimeSeriesFieldListSvc : SnapshotService
	{
		internal SnapshotTimeSeriesFieldListSvc(Clients.Common.Requests.Request<IELJConnector> request, NodeSvcLink service, IClient<IELJConnector> provider) : base(request, service, provider)
		{
		}
	}
}
