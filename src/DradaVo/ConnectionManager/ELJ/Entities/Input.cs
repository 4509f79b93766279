/*
 * Holds the settings a connection manager is built with and the kit it currently owns. Input is
 * fixed at construction except Zephyr, which the manager assigns afterwards. Output owns the kit:
 * it disposes the old kit on each replacement and forwards the kit's status changes to the
 * manager's listeners.
 */
using System;
using DradaVo.ConnectionManager.Common.Interfaces;
using DradaVo.ConnectionManager.Zephyr.Interfaces;
using CommonUtility;
using DORLABEX.ConnectionManager.Factory;
using EvbeRix;

namespace DradaVo.ConnectionManager.ELJ.Entities
{
    public class Input : IInput
    {
        /// <summary>
        /// The internal setter lets the manager assign this after construction.
        /// </summary>
        public IZephyrConnectionManager Zephyr { get; internal set; }
        public EServerConnectionType ConnectionType { get; private set; }
        public bool UseNewProtocol { get; private set; }
        public DORLABEX.ConnectionManager.Factory.Recognition.IRecognitionConnector RecognitionConnector { get; private set; }
        public DORLABEX.ConnectionManager.Factory.WELSALIO.IITDSConnector WELSALIOConnector { get; private set; }
        public DORLABEX.ConnectionManager.Factory.IDAPI.IIDAPIConnector IDAPIConnector { get; private set; }
        public DORLABEX.ConnectionManager.Factory.CloudQuant.ICQConnector CQConnector { get; private set; }

        internal Input(EServerConnectionType connType, bool useNewProtocol, DORLABEX.ConnectionManager.Factory.Recognition.IRecognitionConnector vallariaConnector,
            DORLABEX.ConnectionManager.Factory.WELSALIO.IITDSConnector welsalioConnector, DORLABEX.ConnectionManager.Factory.IDAPI.IIDAPIConnector idapiConnector, DORLABEX.ConnectionManager.Factory.CloudQuant.ICQConnector cqConnector)
        {
            ConnectionType = connType;
            UseNewProtocol = useNewProtocol;
            RecognitionConnector = vallariaConnector;
            WELSALIOConnector = welsalioConnector;
            IDAPIConnector = idapiConnector;
            CQConnector = cqConnector;
        }
    }

    public class Output : IOutput, IDisposable
    {
        /// <summary>
        /// Volatile so reads on other threads see the latest kit.
        /// </summary>
        private volatile ELJKit _kit;
        public ELJKit Kit
        {
            get { return _kit; }
            internal set
            {
                // Holds the old kit's status so that a notification fires only on a real change.
                // With no old kit it stays null, so any new kit triggers one.
                EConnectionStatus? status = null;
                if (_kit != null)
                {
                    _kit.ConnectionStatusChanged -= OnConnectionStatusChanged;
                    status = _kit.ConnectionStatus;
                    _kit.Dispose();
                }
                _kit = value;
                if (_kit != null)
                {
                    _kit.ConnectionStatusChanged += OnConnectionStatusChanged;
                    // For example, replacing a Connected kit with one not yet connected notifies
                    // once with the new status, two Connected kits give no notification, and
                    // setting null disposes the old kit without notifying.
                    if (status != _kit.ConnectionStatus)
                        OnConnectionStatusChanged(_kit, _kit.ConnectionStatus);
                }
            }
        }

        /// <summary>
        /// The kit is also the status source, so Status is null exactly when there is no kit.
        /// </summary>
        public IConnectionStatus Status
        {
            get { return _kit; }
        }

        public string SessionString
        {
            get { return _kit?.SessionString; }
        }

        private readonly ELJConnectionManager _connectionManager;

        internal Output(ELJConnectionManager connectionManager)
        {
            _connectionManager = connectionManager;
        }

        private void OnConnectionStatusChanged(IConnectionStatus source, EConnectionStatus status)
        {
            _connectionManager.NotifyStatusListeners((int)status);
        }

        /// <summary>
        /// Detaches and disposes the kit without sending any status notification.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (_kit != null)
            {
                _kit.ConnectionStatusChanged -= OnConnectionStatusChanged;
                _kit.Dispose();
                _kit = null;
            }
        }
    }

}
