using com.dallezo.jmaf.charts;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Core;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.ELJProvider.Services
{
	/// <summary>
	/// SnapshotTimeSeriesColumnSvc - Provides snapshot implementation of TimeSeriesColumnSvc.
	/// </summary>
	internal class SnapshotTimeSeriesColumnSvc : SnapshotService
	{
		/// <summary>
		/// Snapshot form; all behaviour comes from SnapshotService with a time series column
		/// request.
		/// </summary>
		internal SnapshotTimeSeriesColumnSvc(TimeSeriesColumnRequest request, NodeSvcLink service, IClient<IELJConnector> provider) : base(
			request, service, provider)
		{
		}
	}

	/// <summary>
	/// TimeSeriesColumnSvc - Retrieves time series records as a flat record for a given symbol and field.
	/// </summary>
	internal class TimeSeriesColumnSvc : Service
	{
		/// <summary>
		/// Streaming form with the same request type; no overrides, so the base Service decides the
		/// reply.
		/// </summary>
		internal TimeSeriesColumnSvc(TimeSeriesColumnRequest request, NodeSvcLink service, IClient<IELJConnector> provider) : base(
			request, service, provider)
		{
		}
	}
}
