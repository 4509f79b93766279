/*
 * Keeps a set of Enablements flags in step with a top-level connection manager and its
 * sub-managers, and pushes each assignment of those flags to registered observers. The constructor
 * hooks the top-level status event and runs its handler once. That handler attaches to each
 * sub-manager as soon as it is non-null, and stops listening at the top level once all six are
 * attached. The ELJ status handler and the launcher message handler change the flags under a
 * shared lock, and each assignment goes through the Enablements property, which notifies
 * observers; Dispose unhooks everything, resets the flags to None and clears the observers.
 */
using CommonUtility;
using WeldeFen;
using DalleZo.Avalanche;
using ICE.Launcher.SDK.Data;
using System;
using System.Collections.Concurrent;
using DradaVo.ConnectionManager;

namespace DradaVo.EnablementsManager
{
    /// <summary>
    /// Mirrors connection and subscription state into Enablements flags and pushes each new value
    /// to subscribed observers. Disposing the handle from Subscribe removes only that observer.
    /// </summary>
    public class EnablementsManager : IEnablementsManager, IObservable<Enablements>, IDisposable
    {
        private readonly ConnectionManager.Interfaces.IConnectionManager _connectionManager;

        /// <summary>
        /// One flag per sub-manager, set once its handler has been hooked, so that later top-level
        /// status events never subscribe the same handler twice; volatile lets the unlocked first
        /// check see writes made under the lock by another thread.
        /// </summary>
        private volatile bool _eljAttached = false;
        private volatile bool _csAttached = false;
        private volatile bool _ipaAttached = false;
        private volatile bool _welsalioAttached = false;
        private volatile bool _idapiAttached = false;
        private volatile bool _launcherAttached = false;
        private volatile Enablements _enablements = Enablements.None;
        /// <summary>
        /// The setter notifies observers on every assignment, even when the new value equals the
        /// old one, so a handler that assigns several times in one pass produces several OnNext
        /// calls.
        /// </summary>
        public Enablements Enablements
        {
            get
            {
                return _enablements;
            }
            private set
            {
                _enablements = value;
                NotifyObservers();
            }
        }

        public EnablementsManager(ConnectionManager.Interfaces.IConnectionManager connectionManager)
        {
            this._connectionManager = connectionManager;
            this._connectionManager.OnStatusChanged += ConnectionManager_OnStatusChanged;
            // Running the handler once with -1 attaches any sub-managers that already exist,
            // instead of waiting for the first real status change.
            this.ConnectionManager_OnStatusChanged(this._connectionManager, -1);
        }

        /// <summary>
        /// Shared by the attach steps, the ELJ handler and the launcher handler, so flag updates
        /// from different events do not interleave; the attach step calls the sub-handlers while
        /// holding it, which works because C# locks are re-entrant on the same thread.
        /// </summary>
        private readonly object _syncObj = new object();

        void ConnectionManager_OnStatusChanged(ConnectionManager.Common.Interfaces.IConnectionManager sender, int statusId)
        {
            // Cleared whenever any sub-manager is still null; while it stays false this handler
            // remains subscribed and retries on the next top-level status change.
            var allSet = true;

            if (!_eljAttached)
            {
                lock (_syncObj)
                {
                    // Rechecked inside the lock because another thread may have attached between
                    // the unlocked check and acquiring the lock.
                    if (!_eljAttached)
                    {
                        var cm = _connectionManager?.ELJConnectionManager;
                        if (cm != null)
                        {
                            // The flag is set before hooking so that a nested call on this thread
                            // sees the manager as attached; the immediate call with -1 then copies
                            // its current status into the flags.
                            _eljAttached = true;
                            cm.OnStatusChanged += ELJConnectionManager_OnStatusChanged;
                            ELJConnectionManager_OnStatusChanged(cm, -1);
                        }
                        else
                        {
                            allSet = false;
                        }
                    }
                }
            }

            if (!_csAttached)
            {
                lock (_syncObj)
                {
                    if (!_csAttached)
                    {
                        var cm = _connectionManager?.CScreenConnectionManager;
                        if (cm != null)
                        {
                            _csAttached = true;
                            cm.OnStatusChanged += CScreenConnectionManager_OnStatusChanged;
                            CScreenConnectionManager_OnStatusChanged(cm, -1);
                        }
                        else
                        {
                            allSet = false;
                        }
                    }
                }
            }

            if (!_ipaAttached)
            {
                lock (_syncObj)
                {
                    if (!_ipaAttached)
                    {
                        var cm = _connectionManager?.IPAConnectionManager;
                        if (cm != null)
                        {
                            _ipaAttached = true;
                            ((DradaVo.ConnectionManager.Common.Interfaces.IConnectionManager)cm).OnStatusChanged += IPAConnectionManager_OnStatusChanged;
                            IPAConnectionManager_OnStatusChanged(cm, -1);
                        }
                        else
                        {
                            allSet = false;
                        }
                    }
                }
            }

            if (!_welsalioAttached)
            {
                lock (_syncObj)
                {
                    if (!_welsalioAttached)
                    {
                        var cm = _connectionManager?.WELSALIOConnectionManager;
                        if (cm != null)
                        {
                            _welsalioAttached = true;
                            ((DradaVo.ConnectionManager.Common.Interfaces.IConnectionManager)cm).OnStatusChanged += WELSALIOConnectionManager_OnStatusChanged;
                            WELSALIOConnectionManager_OnStatusChanged(cm, -1);
                        }
                        else
                        {
                            allSet = false;
                        }
                    }
                }
            }

            if (!_idapiAttached)
            {
                lock (_syncObj)
                {
                    if (!_idapiAttached)
                    {
                        var cm = _connectionManager?.IDAPIConnectionManager;
                        if (cm != null)
                        {
                            _idapiAttached = true;
                            ((DradaVo.ConnectionManager.Common.Interfaces.IConnectionManager)cm).OnStatusChanged += IDAPIConnectionManager_OnStatusChanged;
                            IDAPIConnectionManager_OnStatusChanged(cm, -1);
                        }
                        else
                        {
                            allSet = false;
                        }
                    }
                }
            }

            if (!_launcherAttached)
            {
                lock (_syncObj)
                {
                    if (!_launcherAttached)
                    {
                        var cm = _connectionManager?.LauncherConnectionManager;
                        if (cm != null)
                        {
                            _launcherAttached = true;
                            // The launcher is followed through its message event rather than a
                            // status event; the initial call passes null arguments, which its
                            // handler does not read.
                            cm.OnMessageReceived += LauncherConnectionManager_OnMessageReceived;
                            LauncherConnectionManager_OnMessageReceived(cm, null);
                        }
                        else
                        {
                            allSet = false;
                        }
                    }
                }
            }

            // Once all six sub-managers are hooked, the top-level event is no longer needed, so
            // the handler removes itself.
            if (allSet)
            {
                var cm = _connectionManager;
                if (cm != null)
                {
                    cm.OnStatusChanged -= ConnectionManager_OnStatusChanged;
                }
            }
        }

        void ELJConnectionManager_OnStatusChanged(ConnectionManager.Common.Interfaces.IConnectionManager sender, int statusId)
        {
            // Any null link in the chain leaves status null, no case matches, and the flags stay
            // as they were.
            var status = _connectionManager?.ELJConnectionManager?.Output?.Status?.ConnectionStatus;
            lock (_syncObj)
            {
            switch (status)
            {
                case EConnectionStatus.Connected:
                case EConnectionStatus.Initializing:
                    {
                        // Example: with flags ELJ|VBA, AllowXLLITE true and AllowVBA false, this
                        // branch yields ELJ|OnlyLite after three assignments, so observers receive
                        // three OnNext calls.
                        if (EnablementsHandler.Instance.AllowXLLITE)
                        {
                            Enablements |= WeldeFen.Enablements.OnlyLite;
                        }
                        else
                        {
                            Enablements &= ~WeldeFen.Enablements.OnlyLite;
                        }

                        Enablements |= WeldeFen.Enablements.ELJ;

                        if (EnablementsHandler.Instance.AllowVBA)
                        {
                            Enablements |= WeldeFen.Enablements.VBA;
                        }
                        else
                        {
                            Enablements &= ~WeldeFen.Enablements.VBA;
                        }
                    }
                    break;
                case EConnectionStatus.NotConnected:
                case EConnectionStatus.Error:
                    {
                        // Any disconnection or error clears all three ELJ-related flags in one
                        // assignment.
                        Enablements &= ~(WeldeFen.Enablements.OnlyLite | WeldeFen.Enablements.ELJ | WeldeFen.Enablements.VBA);
                    }
                    break;
            }
            }
        }

        void CScreenConnectionManager_OnStatusChanged(ConnectionManager.Common.Interfaces.IConnectionManager sender, int statusId)
        {
        }

        void IPAConnectionManager_OnStatusChanged(ConnectionManager.Common.Interfaces.IConnectionManager sender, int statusId)
        {
        }

        void WELSALIOConnectionManager_OnStatusChanged(ConnectionManager.Common.Interfaces.IConnectionManager sender, int statusId)
        {
        }

        void IDAPIConnectionManager_OnStatusChanged(ConnectionManager.Common.Interfaces.IConnectionManager sender, int statusId)
        {
        }

        void LauncherConnectionManager_OnMessageReceived(object sender, MessageEventArgs e)
        {
            // Unlocked fast path: when the flag already matches the subscription state, nothing
            // changes. If IsSubscribedToMarkets is null, comparing a bool with a null bool? is
            // false, so the code goes on to the locked path.
            var vallaria = Enablements.HasFlag(Enablements.VALLARIA);
            var subscibed = _connectionManager?.LauncherConnectionManager?.Output?.IsSubscribedToMarkets;
            if (vallaria == subscibed)
            {
                return;
            }

            lock (_syncObj)
            {
                // Reread under the lock because the state may have changed since the first read; a
                // null value here is treated as not subscribed, and the flag is cleared.
                subscibed = _connectionManager?.LauncherConnectionManager?.Output?.IsSubscribedToMarkets;
                if (subscibed == true)
                {
                    if (!Enablements.HasFlag(Enablements.VALLARIA))
                    {
                        Enablements |= WeldeFen.Enablements.VALLARIA;
                    }
                }
                else
                {
                    if (Enablements.HasFlag(WeldeFen.Enablements.VALLARIA))
                    {
                        Enablements &= ~WeldeFen.Enablements.VALLARIA;
                    }
                }
            }
        }

        /// <summary>
        /// Used as a concurrent set keyed by observer, so subscribing the same observer twice
        /// leaves a single entry that is notified once per change.
        /// </summary>
        private readonly ConcurrentDictionary<IObserver<Enablements>, object> _observers = new ConcurrentDictionary<IObserver<Enablements>, object>();
        /// <summary>
        /// The new observer immediately receives the current flags, then later every assignment; a
        /// null observer makes the dictionary throw before anything is sent.
        /// </summary>
        public IDisposable Subscribe(IObserver<Enablements> observer)
        {
            this._observers.AddOrUpdate(observer, observer, (_, value) => value);
            observer.OnNext(Enablements);

            // For an observer subscribed twice, disposing either returned handle removes the
            // single shared entry.
            return new Unsubscriber(this, observer);
        }

        /// <summary>
        /// Disposing it removes only its own observer, leaving the manager and the others alone.
        /// </summary>
        private sealed class Unsubscriber : IDisposable
        {
            private readonly EnablementsManager _manager;
            private readonly IObserver<Enablements> _observer;

            public Unsubscriber(EnablementsManager manager, IObserver<Enablements> observer)
            {
                _manager = manager;
                _observer = observer;
            }

            public void Dispose()
            {
                _manager.Unsubscribe(_observer);
            }
        }

        public void Unsubscribe(IObserver<Enablements> observer)
        {
            // Removing an observer that is not present does nothing.
            this._observers.TryRemove(observer, out object _);
        }

        private void NotifyObservers()
        {
            // Keys returns a snapshot, so observers added or removed during this loop do not
            // change the current pass; OnNext runs on the thread that changed the flags, while it
            // still holds the lock.
            foreach (var observer in this._observers.Keys)
            {
                observer.OnNext(Enablements);
            }
        }

        #region IDisposable Support
        /// <summary>
        /// Makes a second Dispose call do nothing.
        /// </summary>
        private volatile bool _disposedValue = false; // To detect redundant calls

        public virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // Removing a handler that was never added is a no-op for C# events, so
                    // unhooking every sub-manager is harmless even if only some were attached.
                    if (this._connectionManager is { } cm)
                    {
                        cm.OnStatusChanged -= this.ConnectionManager_OnStatusChanged;

                        if (cm.ELJConnectionManager is { } eljCm)
                        {
                            eljCm.OnStatusChanged -= this.ELJConnectionManager_OnStatusChanged;
                        }
                        if (cm.CScreenConnectionManager is { } csCm)
                        {
                            csCm.OnStatusChanged -= this.CScreenConnectionManager_OnStatusChanged;
                        }
                        if (cm.IPAConnectionManager is { } ipaCm)
                        {
                            ((DradaVo.ConnectionManager.Common.Interfaces.IConnectionManager)ipaCm).OnStatusChanged -= this.IPAConnectionManager_OnStatusChanged;
                        }
                        if (cm.WELSALIOConnectionManager is { } welsalioCm)
                        {
                            ((DradaVo.ConnectionManager.Common.Interfaces.IConnectionManager)welsalioCm).OnStatusChanged -= this.WELSALIOConnectionManager_OnStatusChanged;
                        }
                        if (cm.IDAPIConnectionManager is { } idapiCm)
                        {
                            ((DradaVo.ConnectionManager.Common.Interfaces.IConnectionManager)idapiCm).OnStatusChanged -= this.IDAPIConnectionManager_OnStatusChanged;
                        }
                        if (cm.LauncherConnectionManager is { } launcherCm)
                        {
                            launcherCm.OnMessageReceived -= this.LauncherConnectionManager_OnMessageReceived;
                        }
                    }

                    // Observers receive a final None before the set is cleared, so they see the
                    // reset rather than just stop receiving values.
                    this.Enablements = Enablements.None;
                    this._observers?.Clear();
                }


                _disposedValue = true;
            }
        }

        ~EnablementsManager()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            // The finalizer path only calls Dispose(false), which sets the disposed flag and
            // unhooks nothing, so after an explicit Dispose it has no remaining work and is
            // skipped.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
