/*
 * Base for the responses here. It holds the request, the connector, the current value and status,
 * and a StatusChanged event. The status starts as a shared read-only Busy status. Initialize asks
 * the subclass for a value and status and falls back to an ErrorStatus on any exception. Raises
 * are suppressed while the status is Busy or Idle, or after disposal.
 */
using System;
using CU.ShMem;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Statuses;
using DORLABEX.Common;
using DORLABEX.Core;
using DORLABEX.ConnectionManager.Factory.Common;

namespace DORLABEX.Clients.Common.Responses
{
    public abstract class Response<TRequest, TConnector, TValue> : IResponse<TRequest, TConnector, TValue>
        where TRequest : IRequest<TConnector>
        where TConnector : IConnector
        where TValue : class, IFlatObject
    {
        #region Non volatile fields
        private TValue _value;
        private IDLStatus _status;

        private event EventHandler<IDLStatus> _statusChanged;
        #endregion

        #region Volatile fields
        private volatile bool _isDisposed;
        #endregion
        private class BusyStatus : Statuses.BusyStatus
        {
            public override void SetOK() => throw new NotSupportedException("This is readonly status.");
            public override void SetError(string error = null) => throw new NotSupportedException("This is readonly status.");
        }

        /// <summary>
        /// The field is static per closed generic type, so all responses of that type share this
        /// object. The nested class throws on SetOK and SetError so that no response can change the
        /// others' status.
        /// </summary>
        private static readonly BusyStatus _initialStatus = new BusyStatus();

        #region Protected properties
        protected TConnector Connector { get; }
        #endregion

        #region IResponse implementation
        public TRequest Request { get; }
        IFlatObject IResponse.Value => Value;
        public virtual TValue Value
        {
            get => _value;
            protected set => _value = value;
        }
        public IDLStatus Status => _status;
        public event EventHandler<IDLStatus> StatusChanged
        {
            add
            {
                _statusChanged += value;
                // A handler added after the status has settled receives it at once. While the
                // status is Busy, the handler waits for the next raise.
                if (!Status.IsBusy) value(this, Status);
            }
            remove => _statusChanged -= value;
        }
        #endregion

        #region Constructors
        public Response(TRequest request, TConnector connector)
        {
            Request = request;
            _status = _initialStatus;
            Connector = connector;
            // Initialize runs before any subclass constructor body. Overrides can rely on Request
            // and Connector, but not on state set by a subclass constructor.
            if (Connector?.IsConnected ?? false) Initialize();
        }
        #endregion

        #region Public methods
        protected abstract void Initialize(TConnector provider, out TValue value, out IDLStatus status);

        public void Initialize()
        {
            try
            {
                // The out arguments point straight at the fields, so any value assigned before an
                // exception stays in place.
                Initialize(Connector, out _value, out _status);
            }
            catch (Exception exc)
            {
                exc.TraceError($"Unable to initialize {GetType()} response.");
                // A null or disconnected connector gives the status text Disconnected. A connected
                // one gives the exception message.
                var message = Connector?.IsConnected != true ? "Disconnected" : exc.Message;
                _status = new ErrorStatus(message);
                OnStatusChanged();
            }
        }
        #endregion

        #region Auxiliary methods
        protected virtual void OnStatusChanged()
        {
            if (Status.IsBusy || Status.IsIdle || _isDisposed) return;

            _statusChanged?.Invoke(this, Status);
        }
        #endregion
        #region Implementation of IDispatcher
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed) return;
            _isDisposed = true;
        }

        public void Dispose() => Dispose(true);
        #endregion
    }
}
