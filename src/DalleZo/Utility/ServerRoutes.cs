/*
 * Holds the primary and backup routes for one server, with optional host overrides by position.
 * Where an override exists, the override becomes the host and the original route becomes the
 * proxy; elsewhere the route is the host and there is no proxy. GetHostsAndProxies drops primaries
 * the RouteMap reports as temporarily down, then appends the backups. It returns parallel arrays
 * of hosts, proxies and routes aligned by index.
 */
using System;
using CommonUtility;

namespace DalleZo.Utility
{
	public class ServerRoutes
	{
    public string[] PrimaryRoutes;
    public string[] BackupRoutes;
    private string[] PrimaryHosts;
    private string[] BackupHosts;
    private string[] PrimaryProxies;
    private string[] BackupProxies;
    public CanSwitchDelegate IsItGoodTimeToAttemptToSwitchToPrimary;

    /// <summary>
    /// primOverrides and backOverrides are read through Length, so they must be arrays, though they
    /// may be empty. With primary {"a","b"} and primOverrides {"x"}, the hosts become {"x","b"} and
    /// the proxies {"a", null}. Overrides beyond the route count are ignored.
    /// </summary>
    public ServerRoutes( string[] primary, string[] backup, string[] primOverrides, string[] backOverrides, CanSwitchDelegate isItGoodTimeToAttemptToSwitchToPrimary)
		{
			Param.ArrayNotNull( primary);
			Param.ArrayNotNull( backup);
			Param.NotNull( isItGoodTimeToAttemptToSwitchToPrimary);

			// At least one primary route is required, while the backup list may be empty.
			Param.Check( primary.Length != 0);

			PrimaryRoutes = primary;
			BackupRoutes = backup;
			PrimaryHosts = new string[ primary.Length];
			PrimaryProxies = new string[ primary.Length];
			for ( int i = 0; i < primary.Length; i++)
			{
				if ( i < primOverrides.Length)
				{
          PrimaryHosts[i] = primOverrides[ i];
          PrimaryProxies[i] = primary[ i];
        }
				else
				{
					PrimaryHosts[i] = primary[ i];
					PrimaryProxies[i] = null;
				}
			}

			BackupHosts = new string[ backup.Length];
			BackupProxies = new string[ backup.Length];
			for ( int i = 0; i < backup.Length; i++)
			{
				if ( i < backOverrides.Length)
				{
					BackupHosts[i]   = backOverrides[ i];
          BackupProxies[i] = backup[ i];
				}
				else
				{
					BackupHosts[i] = backup[ i];
					BackupProxies[i] = null;
				}
			}
			IsItGoodTimeToAttemptToSwitchToPrimary = isItGoodTimeToAttemptToSwitchToPrimary;
		}

    /// <summary>
    /// This concatenates every primary and backup route regardless of down status, unlike
    /// GetHostsAndProxies.
    /// </summary>
    public string[] AllRoutes
    {
      get
			{
        string[] allRoutes = new string[ PrimaryRoutes.Length + BackupRoutes.Length];
				PrimaryRoutes.CopyTo( allRoutes, 0);
				BackupRoutes.CopyTo( allRoutes, PrimaryRoutes.Length);
        return allRoutes;
      }
    }

		/// <summary>
		/// The arrays share indexes, so position i in AllHosts, AllProxies and AllRoutes describes
		/// the same route.
		/// </summary>
		public class HostsAndProxies
		{
			public string[] OperationalPrimaryHosts;
			public string[] OperationalPrimaryProxies;
			public string[] OperationalPrimaryRoutes;
			public string[] AllHosts;
			public string[] AllProxies;
			public string[] AllRoutes;
		}

		/// <summary>
		/// With primaries {a,b,c}, b marked down and backup {d}, AllRoutes is {a,c,d}. If every
		/// primary is down and backups exist, only the backups remain.
		/// </summary>
		public HostsAndProxies GetHostsAndProxies( RouteMap routeMap)
		{
			Param.NotNull( routeMap);
			System.Collections.ArrayList operationalPrimaryHosts = new System.Collections.ArrayList();
			System.Collections.ArrayList operationalPrimaryProxies = new System.Collections.ArrayList();
			System.Collections.ArrayList operationalPrimaryRoutes = new System.Collections.ArrayList();

			for ( int i = 0; i < this.PrimaryRoutes.Length; i++)
			{
				string route = this.PrimaryRoutes[i];
				if ( !routeMap.IsPrimaryRouteTemporarelyDown( route))
				{
					operationalPrimaryHosts.Add( this.PrimaryHosts[i]);
					operationalPrimaryProxies.Add( this.PrimaryProxies[i]);
          operationalPrimaryRoutes.Add( this.PrimaryRoutes[i]);
				}
			}
			var hap = new HostsAndProxies();
			if ( ( operationalPrimaryHosts.Count == 0) && ( this.BackupRoutes.Length == 0))
			{   // Ouch / no choice / give it our best shot  
				hap.OperationalPrimaryHosts   = this.PrimaryHosts;
				hap.OperationalPrimaryProxies = this.PrimaryProxies;
				hap.OperationalPrimaryRoutes  = this.PrimaryRoutes;
			}
			else
			{
				hap.OperationalPrimaryHosts   = (string[]) operationalPrimaryHosts.ToArray( typeof( string));
				hap.OperationalPrimaryProxies = (string[]) operationalPrimaryProxies.ToArray( typeof( string));
				hap.OperationalPrimaryRoutes = (string[])operationalPrimaryRoutes.ToArray( typeof( string));
			}

			// Each pair of arrays is concatenated in the same order, which keeps hosts, proxies
			// and routes aligned for RoutesTraverser.
			hap.AllHosts = new string[ hap.OperationalPrimaryHosts.Length + this.BackupHosts.Length];
			hap.OperationalPrimaryHosts.CopyTo( hap.AllHosts, 0);
			this.BackupHosts.CopyTo( hap.AllHosts, hap.OperationalPrimaryHosts.Length);

			hap.AllProxies = new string[ hap.OperationalPrimaryProxies.Length + this.BackupProxies.Length];
			hap.OperationalPrimaryProxies.CopyTo( hap.AllProxies, 0);
			this.BackupProxies.CopyTo( hap.AllProxies, hap.OperationalPrimaryProxies.Length);

			hap.AllRoutes = new string[ hap.OperationalPrimaryRoutes.Length + this.BackupRoutes.Length];
			hap.OperationalPrimaryRoutes.CopyTo( hap.AllRoutes, 0);
			this.BackupRoutes.CopyTo( hap.AllRoutes, hap.OperationalPrimaryRoutes.Length);

			return hap;
		}      


    public string[] GetOperationalPrimaryRoutes( RouteMap routeMap)
		{
			Param.NotNull( routeMap);

			HostsAndProxies hap = this.GetHostsAndProxies( routeMap);
			return hap.OperationalPrimaryRoutes; 
		}
  }
}
