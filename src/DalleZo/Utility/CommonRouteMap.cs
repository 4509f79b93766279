/*
 * Lazily builds one process-wide route map. The first call looks for routes.xml in the assembly's
 * directory and loads it through SimpleRouteMapSerializer; later calls return the cached map.
 */
using System;
using System.Reflection;
using System.IO;

namespace DalleZo.Utility
{
	public class CommonRouteMap
	{
    private static RouteMap ourRouteMap;
		public static RouteMap GetRouteMap()
		{
      if ( ourRouteMap != null)
        return ourRouteMap;

      var type = typeof( CommonRouteMap);
      Assembly assembly = type.Assembly;
			FileInfo assemblyInfo = new FileInfo( assembly.Location);
			string path = Path.Combine( assemblyInfo.Directory.FullName, "routes.xml");

      FileInfo routesFile = new FileInfo( path);
      ourRouteMap = new SimpleRouteMap();
      // Without the file, or when loading throws, the empty SimpleRouteMap assigned just above is
      // kept and cached, so every address falls back to a single direct route.
      if ( routesFile.Exists)
			{
        try
				{
				  ourRouteMap = SimpleRouteMapSerializer.LoadRouteMapFrom( routesFile);
        }
        catch ( Exception )
				{
        }
      }
      return ourRouteMap;
		}
  }
}
