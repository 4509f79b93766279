/*
 * Launcher snapshot service that adds no behaviour of its own; its constructor passes the request,
 * node link and launcher client straight to SnapshotService.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.ConnectionManager.Factory.Launcher;
using DORLABEX.Providers.Common.Services;
using CU.ShMem;
using DORLABEX.Clients.Launcher.Requests;

namespace DORLABEX.Providers.LauncherProvider.Services
{
    internal class LauncherSvc : SnapshotService
    {
        internal LauncherSvc(LauncherRequest request, NodeSvcLink service, IClient<ILauncherConnector> provider) : base(request, service, provider)
        {
        }
    }
}
