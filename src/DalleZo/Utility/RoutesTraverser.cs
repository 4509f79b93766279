namespace DalleZo.Utility
{
	/// <summary>
	/// Walks the ordered route list for one address. Operational primary routes come first, then
	/// backups, and for the current position the traverser exposes the route, the target host and
	/// the proxy. The lists come from ServerRoutes.GetHostsAndProxies once at construction, so a
	/// route marked down later does not change this traverser's order. Prefix and suffix wrap Route
	/// and Target, but not Proxy.
	/// </summary>
	public class RoutesTraverser
	{
		public RoutesTraverser( string prefix, string suffix, RouteMap routeMap, string address)
		{
			myPrefix = prefix;
			mySuffix = suffix;
			myRouteMap = routeMap;
			ServerRoutes routes = routeMap.GetRouteMapFor( address);
			ServerRoutes.HostsAndProxies hap = routes.GetHostsAndProxies( routeMap);
			// This counts the primary routes at the front of the list; SignalRouteDown reports
			// down only positions below it.
			this.myNumPrimaryRoutes = hap.OperationalPrimaryHosts.Length;
			this.myHosts = hap.AllHosts;
			this.myProxies = hap.AllProxies;
			this.myRoutes = hap.AllRoutes;
			this.myNextRouteIdx = 0;
		}

		public RoutesTraverser( RouteMap routeMap, string address) : this( "", "", routeMap, address)
		{}


		public string Route
		{
			get
			{
				if ( myNextRouteIdx < this.myRoutes.Length)
					return myPrefix + myRoutes[ myNextRouteIdx] + mySuffix;
				else
					return null;
			}
		}

		public string Target
		{
			get
			{
				// When a host override exists, the host differs from the route, and the original
				// route then appears as the Proxy.
				if ( myNextRouteIdx < this.myHosts.Length)
					return myPrefix + myHosts[ myNextRouteIdx] + mySuffix;
				else
					return null;
			}
		}

		public string Proxy
		{
			get
			{
				if ( myNextRouteIdx < this.myProxies.Length && myProxies[ myNextRouteIdx] != null)
					return myProxies[ myNextRouteIdx];
				else
					return null;
			}
		}

		public void SignalRouteDown()
		{
			// Backup positions are never reported down; for a primary, the route map records the
			// time so that later traversers skip it for a while.
			if ( myNextRouteIdx < myNumPrimaryRoutes)
				this.myRouteMap.PrimaryRouteIsTemporarelyDown( myRoutes[ myNextRouteIdx]);
			return;
		}
		/// <summary>
		/// On the last route this returns false and leaves the index unchanged, so Route and Target
		/// stay valid.
		/// </summary>
		public bool MoveToNextRoute()
		{
			if ( myNextRouteIdx < this.myRoutes.Length - 1)
				myNextRouteIdx++;
			else
				return false;
			return true;
		}
		public void MoveToFirstRoute()
		{
			myNextRouteIdx = 0;
		}
		public bool IsLastRoute
		{
			get
			{
				return myNextRouteIdx == myRoutes.Length - 1;
			}
		}
    private readonly RouteMap myRouteMap;
		private readonly string[] myHosts;
		private readonly string[] myProxies;
		private readonly string[] myRoutes;
		private int myNextRouteIdx;
		private readonly string myPrefix;
		private readonly string mySuffix;
    private readonly int myNumPrimaryRoutes;


	}
}
