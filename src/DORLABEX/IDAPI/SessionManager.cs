/*
 * Keeps one process-wide IDAPI data source and manages its lifetime. Initialize disposes any
 * current source, then builds a new one from the server URL, field catalog URL and token and
 * returns it as a connection status. Deinitialize and Dispose release it. GetFields and DataSource
 * read whichever source is current, giving an empty sequence or null before Initialize or after
 * Deinitialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonUtility;
using DORLABEX.IDAPI.Data;
using DORLABEX.IDAPI.Interfaces;

namespace DORLABEX.IDAPI
{
    public class SessionManager : IDisposable
    {
        /// <summary>
        /// Status object whose default state is Connected; SetReconnecting moves it to Connecting
        /// and notifies subscribers.
        /// </summary>
        private class IDAPIConnectionStatus : CommonUtility.IConnectionStatus
        {
            public EConnectionStatus ConnectionStatus { get; set; }
            public string ConnectionStatusDescription { get; set; }
            public string ConnectionStatusString { get; set; }

            public event ConnectionStatusChangedEvent ConnectionStatusChanged;

            public IDAPIConnectionStatus()
            {
                ConnectionStatus = EConnectionStatus.Connected;
                ConnectionStatusDescription = "IDAPI: Connected";
                ConnectionStatusString = "IDAPI: Connected";
            }

            public IDAPIConnectionStatus(EConnectionStatus status, string description, string statusString)
            {
                ConnectionStatus = status;
                ConnectionStatusDescription = description;
                ConnectionStatusString = statusString;
            }

            public void SetReconnecting()
            {
                ConnectionStatusString = "IDAPI: Connecting";
                ConnectionStatusDescription = "IDAPI: Connecting";
                ConnectionStatus = EConnectionStatus.Connecting;
                FireStatusChanged();
            }

            public void FireStatusChanged()
            {
                // With no subscribers the null-conditional invoke does nothing.
                ConnectionStatusChanged?.Invoke(this, ConnectionStatus);
            }
        }
        /// <summary>
        /// Created eagerly, and the private constructor leaves this as the only instance.
        /// </summary>
        public static SessionManager Instance { get; } = new SessionManager();

        /// <summary>
        /// Volatile so a thread reading DataSource or GetFields sees the latest assignment made by
        /// Initialize or Deinitialize.
        /// </summary>
        private volatile IDAPIDataSource _dataSource = null;
        private volatile IDAPIConnectionStatus _connStatus = null;
        private SessionManager() { }

        public CommonUtility.IConnectionStatus Initialize(string serverURL, string fieldCatalogURL, string token)
        {
            // Disposing first means a second Initialize call does not leave the earlier source
            // open.
            Deinitialize();

            _dataSource = new IDAPIDataSource(serverURL, fieldCatalogURL, token);
            return _dataSource;
        }

        public void Reconnect(string serverURL, string token)
        {
            // Needs a current source from Initialize, since the field is used without a null
            // check.
            _dataSource.Connect();
        }

        public void Deinitialize()
        {
            // Clearing the field before disposing makes later readers get null rather than a
            // disposed source, and a repeat call finds null and does nothing.
            IDAPIDataSource ds = _dataSource;
            _dataSource = null;

            ds?.Dispose();
        }

        public IEnumerable<IIDAPIField> GetFields()
        {
            return _dataSource?.AllFields ?? Enumerable.Empty<IIDAPIField>();
        }

        #region Properties

        public IIDAPIDataSource DataSource => _dataSource;

       

        #endregion

        #region IDisposable Support
        private bool _disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes any call after the first a no-op.
            if (!_disposedValue)
            {
                if (disposing)
                {
                    Deinitialize();
                }

                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
