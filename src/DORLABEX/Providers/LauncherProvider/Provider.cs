/*
 * Hands out launcher services: each call to the marked service method wraps a fresh request, the
 * caller's link and one lazily built client over the launcher connector.
 */
using DORLABEX.Common.Attributes;
using DORLABEX.Common.Services;
using DORLABEX.ConnectionManager.Factory;
using DORLABEX.ConnectionManager.Factory.Launcher;
using DORLABEX.Providers.LauncherProvider.Services;
using System;
using CU.ShMem;
using DORLABEX.Clients.Launcher;
using DORLABEX.Clients.Launcher.Requests;

namespace DORLABEX.Providers.LauncherProvider


{
    public class Provider : Common.Provider
    {
        /// <summary>
        /// Built on first read of SMClient and then reused, so every LauncherSvc from this provider
        /// instance shares one Client.
        /// </summary>
        private readonly Lazy<Client> smClient = new Lazy<Client>(() => new Client(ConnectionManager.Factory.ConnectionManager.Instance.Get<ILauncherConnector>()));

        public Provider() : base(ConnectionManager.Factory.ConnectionManager.Instance.Get<ILauncherConnector>(), true) => Initialize();

        protected internal Client SMClient => smClient.Value;

        [ServiceMethod(88)]
        public ISMService ProvideLauncher(NodeSvcLink svc)
        {
            return new LauncherSvc(new LauncherRequest(), svc, SMClient);
        }
    }
}
