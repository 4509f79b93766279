using System;
using System.Collections.Specialized;
using CommonUtility;

namespace DalleZo.Utility
{
  /// <summary>
  /// In-memory RouteMap from server name to ServerRoutes. It also records which primary routes were
  /// reported down, and each report hides a route for four minutes.
  /// </summary>
  public class SimpleRouteMap: RouteMap
	{
		public void Add( string server, ServerRoutes routes)
		{
			Param.NotNull( server, routes);
			// A server can be added only once, so a duplicate name fails this check.
			Param.Check( !myMap.Contains( server));
			myMap.Add( server, routes);
			return;
		}
		public ServerRoutes GetRouteMapFor( string server)
		{
			Param.NotNull( server);
			ServerRoutes ServerRoutes = (ServerRoutes) myMap[ server];
			if ( ServerRoutes == null)
				ServerRoutes = new ServerRoutes( new string[] {server}, new string[0], new string[0], new string[0], AlwaysTrue);
			return ServerRoutes;
		}
		public void PrimaryRouteIsTemporarelyDown( string server)
		{
			Param.NotNull( server);
			lock ( myLockObject)
				myDownRoutes[ server] = DateTime.Now;
			return;
		}
		public bool IsPrimaryRouteTemporarelyDown( string server)
		{
			Param.NotNull( server);
			lock ( myLockObject)
			{
        if ( !myDownRoutes.Contains( server))
          return false;
        DateTime reasonableAmountOfTime = (DateTime) myDownRoutes[ server];
        DateTime now = DateTime.Now;
        // A route marked at time t counts as down from t up to but not including t+4 minutes, and
        // a mark later than now (after a clock change) counts as up.
        return (reasonableAmountOfTime <= now) && (now < reasonableAmountOfTime + TimeSpan.FromMinutes( 4));
			}
		}
		private static bool AlwaysTrue()
		{
			return true;
		}
		private ListDictionary myMap = new ListDictionary();
		private ListDictionary myDownRoutes = new ListDictionary();
		/// <summary>
		/// This guards myDownRoutes, which is read and written from the traversers of different
		/// callers.
		/// </summary>
		private Object myLockObject = new Object();
	}
}
