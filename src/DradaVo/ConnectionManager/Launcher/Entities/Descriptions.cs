/*
 * Gives each launcher Status a display text, with a custom message for LauncherNotFound.
 */
namespace DradaVo.ConnectionManager.Launcher.Entities
{
  static class Descriptions
  {
    public static string GetDescription(this Status status)
    {
      switch (status)
      {
        case Status.LauncherNotFound:
          return "There is no running launcher";

        // Every other status falls back to its enum member name.
        default:
          return status.ToString();
      }
    }
  }
}
