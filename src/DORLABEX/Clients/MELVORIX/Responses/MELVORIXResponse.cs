/*
 * Forwards every status callback from a source to the parameterless OnStatusChanged and drops the
 * source and status numbers, so derived responses must read their own Status there, as
 * FuturesChainResponse does.
 */
using CU.ShMem;
using com.dallezo.jmaf;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.ConnectionManager.Factory.ELJ;

namespace DORLABEX.Clients.MELVORIX.Responses
{
	/// <summary>
	/// Base for responses that listen to a StatusSource; connect, disconnect and status change all
	/// re-run OnStatusChanged.
	/// </summary>
	public abstract class MELVORIXResponse<TRequest, TValue> : Response<TRequest, IELJConnector, TValue>, StatusListener
		where TRequest : IRequest<IELJConnector>
		where TValue : class, IFlatObject
	{
		protected MELVORIXResponse(TRequest request, IELJConnector dp) : base(request, dp) { }

		/// <summary>
		/// Explicit implementations, so these callbacks are reachable only through a StatusListener
		/// reference and are not confused with the parameterless OnStatusChanged.
		/// </summary>
		void StatusListener.OnConnectedToSource(StatusSource source, int sourceStatus)
		{
			OnStatusChanged();
		}

		void StatusListener.OnDisconnectedFromSource(StatusSource source, int sourceStatus)
		{
			OnStatusChanged();
		}

		void StatusListener.OnStatusChanged(StatusSource source, int oldStatus, int newStatus)
		{
			OnStatusChanged();
		}
	}
}
