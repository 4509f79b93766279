/*
 * Provides an abstract connection manager that serves two listener models at once: its own status,
 * log and credentials events, and the factory's IConnector events, which carry only the sender.
 * Subclasses supply the connect, disconnect and status members. Listeners hear of changes only
 * when NotifyStatusListeners is called, and that call reaches both models. New IConnector
 * subscribers are called back at once with the current state.
 */
using DORLABEX.ConnectionManager.Factory.Common;
using DradaVo.ConnectionManager.Common.Interfaces;

using System;

namespace DradaVo.ConnectionManager.Common
{
    using BaseStatusChanged = DORLABEX.ConnectionManager.Factory.Common.StatusChanged;
    using StatusChanged = DradaVo.ConnectionManager.Common.Interfaces.StatusChanged;


    public abstract class ConnectionManager : IConnectionManager, IConnector
    {
        #region IConnectionManager
        #region Overridable methods
        public abstract void Connect();
        public abstract void Disconnect();
        public abstract string GetStatus();
        public abstract string GetStatusDescription();
        public abstract bool IsConnected { get; }
        #endregion


        /// <summary>
        /// Private backing delegate, so only NotifyStatusListeners raises the status-id event.
        /// </summary>
        private event StatusChanged _onStatusChanged;

        public event StatusChanged OnStatusChanged
        {
            add => _onStatusChanged += value;
            remove => _onStatusChanged -= value;
        }

        public event LogUpdated OnLogUpdated;


        #region Event handlers notifications
        /// <summary>
        /// Raises events in a fixed order: the status-id event, then IConnector.OnStatusChanged,
        /// then IConnector.OnConnected only while IsConnected is true. Called with no argument,
        /// listeners receive -1 as the status id.
        /// </summary>
        public virtual void NotifyStatusListeners(int statusId = -1)
        {
            _onStatusChanged?.Invoke(this, statusId);
            _onBaseStatusChanged?.Invoke(this);
            if (IsConnected) _onBaseConnected?.Invoke(this);
        }

        public virtual void NotifyLogListeners(string message) => OnLogUpdated?.Invoke(this, message);
        #endregion
        #endregion

        #region IConnector
        #region Event IConnector.OnStatusChanged implementation
        private event BaseStatusChanged _onBaseStatusChanged;

        event BaseStatusChanged IConnector.OnStatusChanged
        {
            add
            {
                this._onBaseStatusChanged += value;
                // Calls the new handler right away, so a subscriber sees the current state without
                // waiting for the next notification.
                value(this);
            }
            remove => this._onBaseStatusChanged -= value;
        }
        #endregion

        #region Event IConnector.OnConnected implementation
        private event BaseStatusChanged _onBaseConnected;

        event BaseStatusChanged IConnector.OnConnected
        {
            // The immediate callback happens only if already connected; these handlers run only
            // when IsConnected is true at that moment.
            add { this._onBaseConnected += value; if (IsConnected) value(this); }
            remove => this._onBaseConnected -= value;
        }
        #endregion

        public event CredentialsSourceSet OnCredentialsSourceSet;


        public virtual void NotifyCredentialsSourceListeners(int credentialsSourceId) => OnCredentialsSourceSet?.Invoke(this, credentialsSourceId);


        /// <summary>
        /// Environment.TickCount counts milliseconds since system start as an int and wraps to
        /// negative after about 24.9 days, so Step(int) can receive negative values.
        /// </summary>
        public void Step() => Step(Environment.TickCount);
        /// <summary>
        /// Empty here; the tick value is used only by overrides.
        /// </summary>
        public virtual void Step(int tickCount)
        { 
        }

        void IConnector.WakeUp()
        {
        }

        void IConnector.Sleep()
        {
        }
        #endregion


        #region IDisposable
        /// <summary>
        /// Only records that disposal happened; it releases nothing and ignores disposing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                _disposedValue = true;
            }
        }


        public void Dispose() => Dispose(true);
        #endregion
        private volatile bool _disposedValue;
    }
}
