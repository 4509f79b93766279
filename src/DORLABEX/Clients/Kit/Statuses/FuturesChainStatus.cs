/*
 * Adapts a futures chain's ready and error flags to the status interface. A locally set message
 * takes precedence over the chain's own error text.
 */
using DORLABEX.Core;

using DalleZo.Avalanche;

namespace DORLABEX.Clients.Kit.Statuses
{
    public class FuturesChainStatus : IDLStatus
    {
        #region Private members

        private readonly IFuturesChain _source;

        private volatile string _errorMessage;

        #endregion Private members

        #region Public properties

        public virtual bool IsIdle => false;

        public virtual bool IsOK => _source?.IsReady ?? false;

        public virtual bool IsError => _source?.IsError ?? false;

        /// <summary>
        /// Busy covers everything that is neither ready nor failed, so a null source reports busy
        /// because both flags fall back to false.
        /// </summary>
        public virtual bool IsBusy => !IsOK && !IsError;

        public virtual string StatusText => _errorMessage ?? _source?.ErrorMessage;

        #endregion Public properties

        #region Construction and disposal

        public FuturesChainStatus(IFuturesChain source) => _source = source;

        #endregion Construction and disposal

        #region Public methods

        public void SetError(string message) => _errorMessage = message;

        #endregion Public methods
    }
}
