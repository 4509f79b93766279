/*
 * Defines a connectionless launcher request whose response is a LauncherResponse built from this
 * request and the connector handed to GetResponse.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.Clients.Launcher.Responses;
using DORLABEX.ConnectionManager.Factory.Launcher;

namespace DORLABEX.Clients.Launcher.Requests {
    public class LauncherRequest : ConnectionlessRequest<ILauncherConnector> {
        public LauncherRequest() : base(true) { }

        protected override IResponse GetResponse(ILauncherConnector connector) {
            return new LauncherResponse(this, connector);
        }
    }
}
