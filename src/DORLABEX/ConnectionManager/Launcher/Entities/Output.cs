/*
 * Holds the launcher connection's state (credentials, user, environment, app key and status) and a
 * quote dispatcher bound to the owning connection manager. Only this assembly can set the values,
 * and a status change notifies the manager's listeners.
 */
using DORLABEX.Recognition.Data;
using ICE.Launcher.SDK.Data.Enums;

namespace DORLABEX.ConnectionManager.Launcher.Entities
{
	public class Output : Common.Interfaces.IOutput
	{
		/// <summary>
		/// Volatile, so other threads read the latest status without taking a lock.
		/// </summary>
		private volatile Status _status;
		private readonly LauncherConnectionManager _connectionManager;

		public string Credentials { get; internal set; }

		public string User { get; internal set; }

        public EnvironmentName? Environment { get; internal set; }

		public string AppKey { get; internal set; }

        public Status Status
        {
            get => _status;
            internal set
            {
                // Listeners are notified only on a real change, so assigning the same status twice
                // fires once.
                if (_status != value)
                {
                    _status = value;
                    _connectionManager.NotifyStatusListeners(null);
                }
            }
        }

        /// <summary>
        /// Reports false when there is no manager or it is not connected, even if the manager still
        /// reports a subscription.
        /// </summary>
        public bool IsSubscribedToMarkets => _connectionManager != null && _connectionManager.IsConnected && _connectionManager.IsSubscribedToMarkets;
       
        public QuoteMessageDispatcher QuoteDispatcher { get; }

		internal Output(LauncherConnectionManager connectionManager) 
		{
			_connectionManager = connectionManager;
			QuoteDispatcher = new QuoteMessageDispatcher(_connectionManager);
		}
	}
}
