/*
 * Holds the results of a connection: the kit, four data sources and the credentials source. The
 * kit is the one member tied to connection status: its setter registers it with a
 * ConnectionStatusCombiner, and every change the combiner reports is passed to the owning
 * ConnectionManager as an integer status. Status is read straight from the combiner and is not
 * stored here. The constructor subscribes to the combiner, and Dispose unsubscribes before
 * releasing the kit and the IPA data source.
 */
using CommonUtility;
using DORLABEX.CScreen.Interfaces;
using DORLABEX.IDAPI.Interfaces;
using DORLABEX.IPA.Data;
using DORLABEX.WELSALIO.Data;
using DradaVo.ConnectionManager.Interfaces;
using DradaVo.ConnectionManager.SSO.Interfaces;
using DradaVo.ConnectionManager.Zephyr.Interfaces;
using System;

namespace DradaVo.ConnectionManager.Entities
{
    public class Output: DradaVo.ConnectionManager.Common.Interfaces.IOutput, IDisposable
    {
        #region Properties

        // [1] ICE Objects
        // The ICE kit
        private volatile FSPKit _kit;
        public FSPKit Kit
        {
            get
            {
                return _kit;
            }
            internal set
            {
                // Assigning the kit that is already set does nothing, so the combiner never gets
                // the same kit twice.
                if (value == _kit) return;
                FSPKit oldKit = _kit;
                // The status is read before the old kit is removed, so the comparison below covers
                // the whole swap.
                EConnectionStatus oldStatus = Status;
                if (oldKit != null)
                    _connectionStatusCombiner.RemoveConnectionStatus(oldKit);
                _kit = value;
                if (_kit != null)
                {
                    _connectionStatusCombiner.AddConnectionStatus(_kit);
                    // A notification is sent only when a non-null kit replaces the old one and the
                    // combined status differs; setting null raises nothing from this setter.
                    if (oldStatus != Status)
                        OnConnectionStatusChanged(_connectionStatusCombiner, Status);
                }
            }
        }

        // The IPA data source
        private volatile IIPADataSource _ipaDataSource;
        public IIPADataSource IPADataSource
        {
            get
            {
                return _ipaDataSource;
            }
            internal set
            {
                // Reassigning the same source is a no-op; a replaced source is just overwritten,
                // not disposed, by this setter.
                if (value == _ipaDataSource) return;
                _ipaDataSource = value;
            }
        }

        // The CScreen data source
        public ICScreenDataSource _csDataSource;
        public ICScreenDataSource CScreenDataSource
        {
            get
            {
                return _csDataSource;
            }
            internal set
            {
                if (value == _csDataSource) return;
                _csDataSource = value;
            }
        }

        // The WELSALIO data source
        private volatile IITDSDataSource _welsalioDataSource;
        public IITDSDataSource WELSALIODataSource
        {
            get
            {
                return _welsalioDataSource;
            }
            internal set
            {
                if (value == _welsalioDataSource) return;
                _welsalioDataSource = value;
            }
        }

        // The IDAPI data source
        private volatile IIDAPIDataSource _idapiDataSource;
        public IIDAPIDataSource IDAPIDataSource
        {
            get
            {
                return _idapiDataSource;
            }
            internal set
            {
                if (value == _idapiDataSource) return;
                _idapiDataSource = value;
            }
        }

        // Provides the means for combining and observing the connection status
        private readonly ConnectionStatusCombiner _connectionStatusCombiner;
        public ConnectionStatusCombiner ConnectionStatusCombiner
        {
            get
            {
                return _connectionStatusCombiner;
            }
        }

        /// <summary>
        /// Every read asks the combiner, so the value follows whichever kit is registered at that
        /// moment.
        /// </summary>
        public EConnectionStatus Status
        {
            get
            {
                return _connectionStatusCombiner.ConnectionStatus;
            }
        }

        private readonly ConnectionManager _connectionManager;

        /// <summary>
        /// The handler attached here stays attached until Dispose removes it.
        /// </summary>
        internal Output(ConnectionManager connectionManager)
        {
            _connectionStatusCombiner = new ConnectionStatusCombiner();
            _connectionStatusCombiner.ConnectionStatusChanged +=
                    new ConnectionStatusChangedEvent(OnConnectionStatusChanged);

            _connectionManager = connectionManager;
        }

        private void OnConnectionStatusChanged(IConnectionStatus source, EConnectionStatus status)
        {
            // The enum value is sent to listeners as its underlying integer.
            _connectionManager.NotifyStatusListeners((int)status);
        }

        // [2] SSO Objects
        public ECredentialsSource CredentialsSource
        {
            get;
            // Only code in this assembly sets the credentials source; other callers can only read
            // it.
            internal set;
        }
        #endregion

        #region IDisposable

        /// <summary>
        /// Only the kit and the IPA data source are disposed here; the CScreen, WELSALIO and IDAPI data
        /// sources are left to their owners.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (_connectionStatusCombiner != null)
                _connectionStatusCombiner.ConnectionStatusChanged -= new ConnectionStatusChangedEvent(OnConnectionStatusChanged);
            // The kit is copied to a local and the field cleared before Dispose, so later reads of
            // Kit return null and not a disposed kit.
            FSPKit kit = _kit;
            if (kit != null)
            {
                _kit = null;
                kit.Dispose();
            }
            // Only the IPA source is released here; the field is cleared afterwards, so a second
            // Dispose skips it.
            if (_ipaDataSource != null)
            {
                _ipaDataSource.Dispose();
                _ipaDataSource = null;
            }
        }

        #endregion
    }
}
