/*
 * Answers a launcher request by focusing the launcher when the connector is connected, or else
 * starting the ClickOnce application of an installed environment from the URL table; the result is
 * an integer scalar, 0 on focus or start, 1 otherwise.
 */
using DORLABEX.Clients.Common.Responses;
using DORLABEX.ConnectionManager.Factory.Launcher;
using DORLABEX.Clients.Launcher.Requests;
using System.Collections.Generic;
using CU.ShMem;
using ICE.Launcher.SDK.Data.Enums;
using System.Linq;
using DORLABEX.Common.DLValues;

namespace DORLABEX.Clients.Launcher.Responses {
    public class LauncherResponse: ConnectionlessResponse<LauncherRequest, ILauncherConnector, TScalar<int>> {
        
        /// <summary>
        /// Arguments for rundll32 that call the ClickOnce shim; {0} receives the chosen
        /// environment's application URL.
        /// </summary>
        private const string _LAUNCHER_CALL_ARGS = @"dfshim.dll,ShOpenVerbApplication {0}";

        internal LauncherResponse(LauncherRequest request, ILauncherConnector connector): base(request, connector) { }

        protected override TScalar<int> GetResponseValue() {

            // Stays 1 unless one of the branches below succeeds.
            int result = 1;

            var connector = Connector;

            if(connector.IsConnected) {

                connector.FocusLauncher();

                result = 0;

            } else {

                // When no environment is installed, FirstOrDefault returns a default pair whose
                // Value is null.
                var launcher = _launcherUrls.FirstOrDefault(it => connector.IsInstalled(it.Key)).Value;

                if(launcher != null) {

                    // Not awaited: success means the process was started, not that the launcher
                    // came up.
                    System.Diagnostics.Process.Start("rundll32.exe", string.Format(_LAUNCHER_CALL_ARGS, launcher));

                    result = 0;
                }
            }

            return SMValueFactory.Instance.ConstructScalar(result);
        }

        private static readonly IDictionary<EnvironmentName, string> _launcherUrls = new Dictionary<EnvironmentName, string> {
            {EnvironmentName.Production, "https://www.vellanex.com/launcher/Download/Connect.application"},
            {EnvironmentName.ProductionAPAC, "https://api.vellanex.com/launcher/Download/Connect.AP.application"},
            {EnvironmentName.ProductionFailover, "https://ft.vellanex.com/launcher/Download/Connect.FT.application"}
        };
    }
}
