/*
 * Holds the connector's current Status and calls the manager's listeners whenever it changes,
 * while re-setting the same value sends nothing.
 */
using DORLABEX.ConnectionManager.Common.Interfaces;

namespace DORLABEX.ConnectionManager.ESignal.Entities
{
    public class Output : IOutput
    {
        private readonly ESignalConnectionManager _connectionManager;
        /// <summary>
        /// Volatile so that reads on other threads see the latest write; it starts at Idle, the
        /// enum's zero value.
        /// </summary>
        private volatile Status _status;

        public Status Status
        {
            get => _status;
            internal set
            {
                if (_status != value)
                {
                    _status = value;
                    _connectionManager.NotifyStatusListeners(null);
                }
            }
        }

        internal Output(ESignalConnectionManager connectionManager)
        {
            _connectionManager = connectionManager;
        }
    }
}
