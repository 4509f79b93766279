/*
 * Specializes the shared generic client for the launcher connector, adding nothing beyond its
 * base.
 */
using DORLABEX.Clients.Common;
using DORLABEX.ConnectionManager.Factory.Launcher;

namespace DORLABEX.Clients.Launcher {
    public class Client : Client<ILauncherConnector> {
        public Client(ILauncherConnector connector): base(connector) { }
    }
}
