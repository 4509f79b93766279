using System.Xml.Serialization;
using System.IO;

namespace DalleZo.Utility
{
	/// <summary>
	/// Reads an XML array of Route records with XmlSerializer and builds a SimpleRouteMap from
	/// them. Missing backup and override arrays become empty arrays. An entry without a name or
	/// without primary routes aborts the load with an IOException.
	/// </summary>
	public class SimpleRouteMapSerializer
	{
		/// <summary>
		/// XmlSerializer fills these public fields from matching XML elements; the document root is
		/// the array of Route.
		/// </summary>
		public class Route
		{
			public string RouteName;
			public string[] PrimaryRoutes;
			public string[] BackupRoutes;
			public string[] PrimaryHostOverrides;
			public string[] BackupHostOverrides;
		}

		private static bool AlwaysTrue()
		{
			return true;
		}
		public static SimpleRouteMap LoadRouteMapFrom( FileInfo file)
		{
			CommonUtility.Param.NotNull( file);
			CommonUtility.Param.Check( file.Exists);
			XmlSerializer serializer = new XmlSerializer( typeof( Route[]));
			using ( Stream stream = file.OpenRead())
			{
				Route[] parsedRoutes = (Route[]) serializer.Deserialize( stream);
				SimpleRouteMap routeMap = new SimpleRouteMap();
				foreach ( Route Route in parsedRoutes)
				{
				  if ( Route.RouteName == null)
				    throw new IOException( "A route inside the input file has no name");
				  string[] primary = Route.PrimaryRoutes;
				  string[] backup = Route.BackupRoutes;
				  // Missing override and backup lists become empty arrays because the ServerRoutes
				  // constructor reads their Length.
				  string[] primOverrides = Route.PrimaryHostOverrides != null ? Route.PrimaryHostOverrides : new string[ 0];
				  string[] backOverrides = Route.BackupHostOverrides != null ? Route.BackupHostOverrides : new string[ 0];
				  if ( backup == null)
				    backup = new string[ 0];
				  if ( primary == null || primary.Length < 1)
				    throw new IOException( "No primary routes specified for route named " + Route.RouteName);
          // A repeated RouteName fails the duplicate check in SimpleRouteMap.Add and aborts the
          // whole load.
          routeMap.Add( Route.RouteName, new ServerRoutes( primary,  backup, primOverrides, backOverrides,  AlwaysTrue));
        }
				return routeMap;
      }
		}

	}
}
