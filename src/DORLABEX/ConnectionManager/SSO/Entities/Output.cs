using DORLABEX.ConnectionManager.Common.Interfaces;

namespace DORLABEX.ConnectionManager.SSO.Entities
{
    public class Output : IOutput
    {
        private volatile Status _status;
        private readonly SSOConnectionManager _connectionManager;

        internal Output(SSOConnectionManager connectionManager)
        {
            _connectionManager = connectionManager;
        }

        public Status Status
        {
            get => _status;
            internal set
            {
                // Listeners are notified only on a real change.
                if (_status != value)
                {
                    _status = value;
                    _connectionManager.NotifyStatusListeners(null);
                }
            }
        }

        public string Token { get; internal set; }
        public string User { get; internal set; }

        /// <summary>
        /// The SSO server's checkPermissions answer; every flag stays false until it has been read.
        /// </summary>
        public Permissions Permissions { get; internal set; } = new Permissions();
    }

    public class Permissions
    {
        internal Permissions() { }

        public bool CScreenAuthorized { get; internal set; }
        public bool LorreTorAuthorized { get; internal set; }
        public bool IPAAuthorized { get; internal set; }
    }
}
