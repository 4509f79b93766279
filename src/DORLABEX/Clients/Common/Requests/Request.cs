/*
 * Bridges the untyped request interface to a typed one. Every GetResponse call, whichever
 * interface it arrives through, ends in the typed abstract overload after a cast to TConnector.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.ConnectionManager.Factory.Common;

namespace DORLABEX.Clients.Common.Requests
{
    public abstract class Request<TConnector> : Request, IRequest<TConnector> where TConnector: IConnector
    {
        #region Implementation of IRequest<in IConnector>
        /// <summary>
        /// This is an explicit cast, so a connector that is not a TConnector raises
        /// InvalidCastException here and never reaches the subclass.
        /// </summary>
        protected sealed override IResponse GetResponse(IConnector dp) => GetResponse((TConnector)dp);

        IResponse IRequest<TConnector>.GetResponse(IConnector dp) => GetResponse(dp);
        #endregion

        #region Abstract methods
        protected abstract IResponse GetResponse(TConnector dp);
        #endregion

    }

    public abstract class Request : IRequest<IConnector>
    {
        #region Abstract methods

        protected abstract IResponse GetResponse(IConnector dp);
        #endregion

        #region Implementation of IRequest<in IConnector>
        IResponse IRequest<IConnector>.GetResponse(IConnector dp) => GetResponse(dp);
        #endregion
    }
}
