/*
 * Carries a kit connection manager's status. Assigning a different value stores it and notifies
 * that manager's status listeners. Assigning the current value does nothing.
 */
using DORLABEX.ConnectionManager.Common;
using DORLABEX.ConnectionManager.Common.Interfaces;

namespace DORLABEX.ConnectionManager.Kit.Entities
{
	public class Output : IOutput
	{
		private          volatile Status         _status;
		private readonly         KitConnectionManager _connectionManager;

		public Status Status
		{
			get { return _status; }
			internal set
			{
				if (_status != value)
				{
					_status = value;
					_connectionManager.NotifyStatusListeners();
				}
			}
		}

		internal Output(KitConnectionManager connectionManager)
		{
			_connectionManager = connectionManager;
		}
	}
}
