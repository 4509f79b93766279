using DORLABEX.ConnectionManager.Common.Interfaces;
using System;

namespace DORLABEX.ConnectionManager.Common
{
    /// <summary>
    /// Base class for connection managers.
    /// </summary>
    public abstract class ConnectionManager : IConnector, IDisposable, Factory.Common.IConnector
    {
        /// <summary>
        /// Volatile, so IsDisposed read on another thread sees the latest value.
        /// </summary>
        private volatile bool _isDisposed;

        #region IConnector

        /// <summary>
        /// Returns whether this device has been initialized.
        /// </summary>
        protected abstract bool IsInitialized { get; }
        /// <summary>
        /// Returns whether this device is connected.
        /// </summary>
        public abstract bool IsConnected { get; }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected abstract void Initialize();
        /// <summary>
        /// Connects this instance to the hardware.
        /// </summary>
        public abstract void Connect();
        /// <summary>
        /// Disconnects this instance from the hardware.
        /// </summary>
        public abstract void Disconnect();
        /// <summary>
        /// Wakes up this instance.
        /// </summary>
        public abstract void WakeUp();
        /// <summary>
        /// Puts this device to sleep.
        /// </summary>
        public abstract void Sleep();
        /// <summary>
        /// Returns a status string describing the current status of the device
        /// </summary>
        /// <returns></returns>
        public abstract string GetStatus();
        /// <summary>
        /// If applicable, advances the state of the current device.
        /// </summary>
        /// <param name="tickCount">The number of times to advance this device.</param>
        public abstract void Step(int tickCount);
        private StatusChanged _onStatusChanged;
        /// <summary>
        /// Each interface keeps its own listener list, and NotifyStatusListeners raises both lists.
        /// </summary>
        event StatusChanged IConnector.OnStatusChanged
        {
            add
            {
                _onStatusChanged += value;
                // A new listener is called once at once, so it sees the current status without
                // waiting for a change.
                value(this);
            }
            remove => _onStatusChanged -= value;
        }
        private StatusChanged _onConnected;
        event StatusChanged IConnector.OnConnected
        {
            add
            {
                _onConnected += value;
                // The connected callback is replayed at subscription only if the device is already
                // connected.
                if (IsConnected)
                {
                    value(this);
                }
            }
            remove => _onConnected -= value;
        }
        #endregion

        #region New
        private Factory.Common.StatusChanged _onBaseStatusChanged;
        public event Factory.Common.StatusChanged OnStatusChanged
        {
            add
            {
                _onBaseStatusChanged += value;
                value(this);
            }
            remove => _onBaseStatusChanged -= value;
        }

        private Factory.Common.StatusChanged _onBaseConnected;
        public event Factory.Common.StatusChanged OnConnected
        {
            add
            {
                _onBaseConnected += value;
                if (IsConnected)
                {
                    value(this);
                }
            }
            remove => _onBaseConnected -= value;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// IDisposable.Dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Occurs when this instance logs a message.
        /// </summary>
        public event LogUpdated OnLogUpdated;

        /// <summary>
        /// Returns whether this instance is disposed.
        /// </summary>
        protected bool IsDisposed => _isDisposed;
        #endregion

        /// <summary>
        /// Notifies the log listeners for this instance.
        /// </summary>
        /// <param name="message">The log message.</param>
        /// <param name="sender">An optional override to the sender of this notification.</param>
        public void NotifyLogListeners(string message, IConnector sender = null)
        {
            // The sender defaults to this instance.
            OnLogUpdated?.Invoke(sender ?? this, message);
        }

        /// <summary>
        /// Notifies the status listeners for this instance.
        /// </summary>
        public void NotifyStatusListeners(IConnector sender = null)
        {
            var intSender = sender ?? this;
            _onStatusChanged?.Invoke(intSender);
            // If sender does not implement Factory.Common.IConnector, these listeners receive
            // null.
            _onBaseStatusChanged?.Invoke(intSender as Factory.Common.IConnector);
            // Connected listeners fire on every status notification while connected, not only when
            // the connection is first made.
            if (IsConnected)
            {
                _onConnected?.Invoke(intSender);
                _onBaseConnected?.Invoke(intSender as Factory.Common.IConnector);
            }
        }

        /// <summary>
        /// The actual disposal process.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return here, so Disconnect is not run again after a completed
            // disposal.
            if (_isDisposed)
                return;

            // With disposing false, Disconnect is skipped.
            if (disposing)
            {
                Disconnect();
            }

            // The flag is set only after Disconnect returns, so if Disconnect throws, a later
            // Dispose tries again.
            _isDisposed = true;
        }
    }
}
