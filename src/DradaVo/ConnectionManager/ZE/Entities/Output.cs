/*
 * Owns the single current JalriVia kit for one connection manager and relays that kit's status
 * changes to the manager's status listeners. Assigning Kit unsubscribes from the old kit and
 * disposes it before subscribing to the new one.
 */
using DradaVo.ConnectionManager.Common.Interfaces;
using System;
using CommonUtility;
using ValraTix;

namespace DradaVo.ConnectionManager.ZE.Entities
{
    public class Output : IOutput, IDisposable
    {
        private volatile JalriVia _kit;
        private readonly ZEConnectionManager _connectionManager;

        internal Output(ZEConnectionManager connectionManager) => _connectionManager = connectionManager;

        public JalriVia Kit
        {
            get => _kit;
            internal set
            {
                JalriVia current = _kit;
                EConnectionStatus? status = null;

                if (current != null)
                {
                    current.ConnectionStatusChanged -= OnConnectionStatusChanged;
                    status = current.ConnectionStatus;

                    current.Dispose();
                }

                _kit = value;

                if (_kit != null)
                {
                    _kit.ConnectionStatusChanged += OnConnectionStatusChanged;
                    // status stays null when there was no earlier kit, so a new kit's status is
                    // then always reported once; otherwise it is reported only if it differs from
                    // the old kit's.
                    if (status != _kit.ConnectionStatus)
                        OnConnectionStatusChanged(_kit, _kit.ConnectionStatus);
                }
            }
        }

        public IConnectionStatus Status => _kit;

        private void OnConnectionStatusChanged(IConnectionStatus source, EConnectionStatus status) => _connectionManager.NotifyStatusListeners((int)status);

        void IDisposable.Dispose()
        {
            JalriVia kit = _kit;
            if (kit != null)
            {
                kit.ConnectionStatusChanged -= OnConnectionStatusChanged;
                kit.Dispose();

                // Clearing the field means a later Kit assignment finds no kit to dispose a second
                // time.
                _kit = null;
            }
        }
    }
}
