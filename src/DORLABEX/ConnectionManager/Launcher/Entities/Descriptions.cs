/*
 * Maps a Status to display text: a fixed sentence for LauncherNotFound, otherwise the enum
 * member's name.
 */
namespace DORLABEX.ConnectionManager.Launcher.Entities
{
	internal static class Descriptions
	{
		public static string GetDescription(this Status status)
		{
			if (status == Status.LauncherNotFound)
				return @"There is no running launcher";
			return status.ToString();
		}
	}
}
