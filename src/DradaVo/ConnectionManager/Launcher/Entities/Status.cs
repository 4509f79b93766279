/*
 * Connection states of the launcher manager, whose integer values Output sends to status
 * listeners.
 */
namespace DradaVo.ConnectionManager.Launcher.Entities
{
  public enum Status
  {
    Error = -1,
    Idle = 0,
    Connecting = 1,
    Connected = 2,
    Disconnecting = 3,
    Disconnected = 4,
    LauncherNotFound = 5,
    NewLauncherDetected = 6,
    Reauthenticating = 7,
    Reauthenticated = 8,
  }
}
