/*
 * Translates integer status-listener codes into the library's status codes and descriptions
 * through two independent static switches.
 */
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;

namespace EvbeRix
{
	public class StatusCodeConverter
	{	
		/// <summary>
		/// Codes 0 and 4 give Ok, and 1, 5 and 6 give Downloading. Codes 2, 3 and 7 and any unknown
		/// value give Error. For example, 4, described as Hibernated below, still counts as Ok.
		/// </summary>
		public static DalleZo.Avalanche.StatusCode StatusCodeFromStatusListenerCode(int code)
		{
			switch (code)
			{
				case 0:
					return DalleZo.Avalanche.StatusCode.Ok;

				case 1:
					return DalleZo.Avalanche.StatusCode.Downloading;

				case 2:
					return DalleZo.Avalanche.StatusCode.Error;

				case 3:
				case 7:
					return DalleZo.Avalanche.StatusCode.Error;

				case 4:
					return DalleZo.Avalanche.StatusCode.Ok;

				case 5:
				case 6:
					return DalleZo.Avalanche.StatusCode.Downloading;

				default:
					return DalleZo.Avalanche.StatusCode.Error;
			}
		}
		
		/// <summary>
		/// Each known code gets its own text even when the status code is shared, such as 3 and 7,
		/// which are both Error. An unknown value such as 9 yields text that includes the number.
		/// </summary>
		public static DalleZo.Avalanche.StatusDescription StatusDescriptionFromStatusListenerCode(int code)
		{
			switch (code)
			{
				case 0:
					return new SimpleStatusDescription("Ok");

				case 1:
					return new SimpleStatusDescription("Downloading");

				case 2:
					return new SimpleStatusDescription("Error");

				case 7:
					return new SimpleStatusDescription("Disconnecting");

				case 3:
					return new SimpleStatusDescription("Disconnected");

				case 4:
					return new SimpleStatusDescription("Hibernated");

				case 5:
					return new SimpleStatusDescription("Connecting");

				case 6:
					return new SimpleStatusDescription("Connected");

				default:
					return new SimpleStatusDescription("Unknown StatusListener_Fields value "+code);
			}
		}
	}
}
