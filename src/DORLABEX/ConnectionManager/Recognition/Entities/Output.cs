/*
 * Exposes a connection manager's state. Status tells the owning manager's listeners whenever it
 * changes, and IsSubscribed is computed live from the manager's input and connection state. The
 * Status enum lists the states the manager's step loop moves through.
 */
using DORLABEX.ConnectionManager.Common.Interfaces;

namespace DORLABEX.ConnectionManager.Recognition.Entities
{
    public class Output : IOutput
    {
        private volatile Status _status;
        private readonly RecognitionConnectionManager _connectionManager;

        public Status Status
        {
            get => _status;
            internal set
            {
                // Assigning the current value again does nothing, so listeners hear only real
                // transitions.
                if (_status != value)
                {
                    _status = value;
                    _connectionManager.NotifyStatusListeners();
                }
            }
        }

        public bool IsSubscribed => _connectionManager.Input.IsSubscribedToMarkets && _connectionManager.IsConnected;
        internal Output(RecognitionConnectionManager connectionManager)
        {
            _connectionManager = connectionManager;
        }
    }

    public enum Status
    {
        Error = -1,
        Idle = 0,
        Initializing = 1,
        NotSubscribed = 2,
        Connected = 3,
        Disconnected = 4,
        Sleeping = 5,
        SleptIn = 6
    }
}
