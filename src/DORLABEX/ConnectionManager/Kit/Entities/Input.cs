/*
 * Holds the login handler and connection type for a kit connection. Initialize stores both and
 * sets IsInitialized, which InitializeConnection checks before it will connect.
 */
using CommonUtility;
using DORLABEX.ConnectionManager.Common.Interfaces;

namespace DORLABEX.ConnectionManager.Kit.Entities
{
	public class Input : IInput
	{
		public EServerConnectionType ConnectionType { get; private set; }
		public ZephyrLoginHandler    ZephyrLoginHandler { get; private set; }

		internal bool IsInitialized { get; private set; }

		internal void Initialize(ZephyrLoginHandler zephyrLoginHandler, EServerConnectionType connectionType)
		{
			ZephyrLoginHandler = zephyrLoginHandler;
			ConnectionType     = connectionType;
			IsInitialized      = true;
		}
	}
}
