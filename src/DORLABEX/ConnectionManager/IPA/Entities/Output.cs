/*
 * Exposes the connection state of an IPA connection manager. Every real change of Status is
 * reported back to the owning manager, so its listeners hear about it.
 */
using DORLABEX.ConnectionManager.Common.Interfaces;

namespace DORLABEX.ConnectionManager.IPA.Entities
{
    public class Output : IOutput
    {
        public Status Status
        {
            // Unset, the backing field reads as Idle, because Idle has the value 0.
            get => _status;
            internal set
            {
                // Assigning the current value again is ignored, so listeners hear only real
                // transitions.
                if (_status != value)
                {
                    _status = value;

                    _connectionManager.NotifyStatusListeners(null);
                }
            }
        }

        private volatile Status _status;
        private readonly IPAConnectionManager _connectionManager;

        internal Output(IPAConnectionManager connectionManager)
        {
            _connectionManager = connectionManager;
        }
    }
}
