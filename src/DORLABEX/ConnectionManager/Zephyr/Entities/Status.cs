/*
 * Lists the connection states the manager moves through, with Error as the only negative value,
 * and turns a state into display text. Three states get a custom sentence, and every other state
 * falls back to its enum name.
 */
namespace DORLABEX.ConnectionManager.Zephyr.Entities
{
  public enum Status
  {
    Error = -1,
    Idle = 0,
    Initializing = 1,
    Connecting = 2,
    Connected = 3,
    ParametersInitializing = 4,
    ParametersInitialized = 5,
    Disconnecting = 6,
    Disconnected = 7,
    FailedToConnect = 8,
    Sleeping = 9,
    SleptIn = 10
  }

  internal static class Descriptions
  {
    public static string GetDescription(this Status status)
    {
      switch (status)
      {
        case Status.ParametersInitializing:
          return "Parameters are being initialized";
        case Status.ParametersInitialized:
          return "Parameters are initialized";
        case Status.FailedToConnect:
          return "It was not able to connect to the server";
        default:
          return status.ToString();
      }
    }
  }
}
