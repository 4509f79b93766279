/*
 * Owns the single shared WELSALIO data source, which also serves as the connection status object
 * returned to callers. Initialize and Reconnect replace the source, while Deinitialize and Dispose
 * clear and dispose it. Readers such as DataSource and GetFields see whichever instance the
 * volatile field holds at that moment. A nested status type supplies fixed text for the connected
 * and connecting states and raises its change event on request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonUtility;
using DORLABEX.WELSALIO;
using DORLABEX.WELSALIO.Data;
using DORLABEX.WELSALIO.Interfaces;

namespace DradaVo.WELSALIO
{
    public class SessionManager : IDisposable
    {
        #region Singleton implementation

        /// <summary>
        /// Created eagerly by the static initializer, so Instance is never null.
        /// </summary>
        private static readonly SessionManager _instance = new SessionManager();

        internal static SessionManager Instance => _instance;

        #endregion

        /// <summary>
        /// Volatile, so a replacement written by one thread is seen by readers on other threads
        /// without locking.
        /// </summary>
        private volatile WELSALIODataSource _dataSource;

        private SessionManager()
        {
            //safety
        }

        internal IConnectionStatus Initialize(string serverURL, string token
                                                , bool includeSystemPrices
                                                , bool includeBlockSystemPrices)
        {
            // Runs before the new source is created, so the previous source is disposed first.
            Deinitialize();

            _dataSource = new WELSALIODataSource(serverURL, token
                                                        , includeSystemPrices
                                                        , includeBlockSystemPrices);
            return _dataSource;
        }

        internal void Reconnect(string serverURL, string token, bool includeSystemPrices, bool includeBlockSystemPrices)
        {
            // Replaces the source without calling Deinitialize; the earlier instance is disposed
            // once the new one is in place.
            var previous = _dataSource;
            // Unlike Initialize, the field never passes through null here, so a concurrent reader
            // gets either the old source or the new one.
            _dataSource = new WELSALIODataSource(serverURL, token, includeSystemPrices, includeBlockSystemPrices);
            previous?.Dispose();
        }

        internal void Deinitialize()
        {
            // The field is cleared before disposal, so readers see null rather than a closing source.
            var dataSource = _dataSource;
            _dataSource = null;
            dataSource?.Dispose();
        }

        public IEnumerable<IITDSField> GetFields()
        {
            // Falls back to an empty sequence, so callers can enumerate before Initialize or after
            // Deinitialize.
            return _dataSource?.AllRecordMappableFields ?? Enumerable.Empty<IITDSField>();
        }

        public IITDSDataSource DataSource => _dataSource;

        private class WELSALIOConnectionStatus : IConnectionStatus
        {
            public WELSALIOConnectionStatus() // connected
            {
                ConnectionStatus = EConnectionStatus.Connected;
                ConnectionStatusDescription = "WELSALIO: Connected";
                ConnectionStatusString = "WELSALIO: Connected";
            }

            public WELSALIOConnectionStatus(EConnectionStatus status, string description, string statusString)
            {
                ConnectionStatus = status;
                ConnectionStatusDescription = description;
                ConnectionStatusString = statusString;
            }

            public EConnectionStatus ConnectionStatus { get; set; }
            public string ConnectionStatusDescription { get; set; }
            public string ConnectionStatusString { get; set; }

            /// <summary>
            /// The fields are updated before the event fires, so handlers reading the sender see
            /// the Connecting text and state.
            /// </summary>
            public void SetReconnecting()
            {
                ConnectionStatusString = "WELSALIO: Connecting";
                ConnectionStatusDescription = "WELSALIO: Connecting";
                ConnectionStatus = EConnectionStatus.Connecting;
                FireStatusChanged();
            }

            public event ConnectionStatusChangedEvent ConnectionStatusChanged;

            public void FireStatusChanged()
            {
                // Handlers receive this object and its current state; with no subscribers, nothing
                // happens.
                ConnectionStatusChanged?.Invoke(this, ConnectionStatus);
            }
        }

        private bool _disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            // A second call returns immediately. When disposing is false, the data source is left
            // alone.
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // Same clear-and-dispose as Deinitialize, except that here the source is
                    // disposed before the field is cleared.
                    if (_dataSource != null)
                    {
                        _dataSource.Dispose();
                        _dataSource = null;
                    }
                }


                _disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
    }
}
