using CU.ShMem;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.ELJProvider.Services
{
	/// <summary>
	/// SnapshotTimeSeriesCellSvc - Snapshot implementation of TimeSeriesCellSvc.
	/// </summary>
	internal class SnapshotTimeSeriesCellSvc : SnapshotService
	{
		/// <summary>
		/// All behaviour comes from the base SnapshotService; this type only fixes the request to a time
		/// series column request.
		/// </summary>
		internal SnapshotTimeSeriesCellSvc(TimeSeriesColumnRequest request, NodeSvcLink service, IClient<IELJConnector> provider) : base(
			request, service, provider)
		{
		}
	}

	/// <summary>
	/// TimeSeriesCellSvc - Time series cell service.
	/// </summary>
	internal class TimeSeriesCellSvc : Service
	{
		/// <summary>
		/// Streaming counterpart of the snapshot cell service, with the same request type and no
		/// overrides.
		/// </summary>
		internal TimeSeriesCellSvc(TimeSeriesColumnRequest request, NodeSvcLink service, IClient<IELJConnector> provider) : base(
			request, service, provider)
		{
		}
	}
}
