/*
 * Wraps the manager's current status so that every real change notifies its listeners.
 */
namespace DORLABEX.ConnectionManager.MELVORIX.Entities
{
    public class Output : Common.Interfaces.IOutput
    {
        private readonly MELVORIXConnectionManager _connectionManager;

        private volatile Status _status;

        public Status Status
        {
            get => _status;
            internal set
            {
                // Writing the same value again is ignored, so listeners hear only actual
                // transitions.
                if (_status == value) return;
                _status = value;
                _connectionManager.NotifyStatusListeners();
            }
        }

        internal Output(MELVORIXConnectionManager connectionManager)
        {
            _connectionManager = connectionManager;
        }
    }
}
