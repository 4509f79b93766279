/*
 * Lifecycle states of the launcher connection: Error is negative, and the rest count up from Idle
 * at zero.
 */
namespace DORLABEX.ConnectionManager.Launcher.Entities
{
	public enum Status
	{
		Error = -1,
		Idle = 0,
		Initializing = 1,
		Connecting = 2,
		Connected = 3,
		Disconnecting = 4,
		Disconnected = 5,
		LauncherNotFound = 6,
		Reauthenticating = 7,
		Sleeping = 8,
		SleptIn = 9
	}
}
