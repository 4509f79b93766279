/*
 * Declares the node service for ServiceType.Launcher, with an integer scalar reply. Its
 * constructors forward the service type and optional request data and callback to the base.
 */
using CU.ShMem;
using DORLABEX.Base;

namespace DORLABEX.Common.Services
{
    public class LauncherService : NodeSvcT<XLLauncherParams, XLLauncherParamsView, TScalarView<int>>
    {
        #region constructors
        public LauncherService() : base(new TSvcType(ServiceType.Launcher))
        { }

        public LauncherService(XLLauncherParams rqData, System.Action<INodeSvcT<XLLauncherParamsView, TScalarView<int>>> onChanged)
            : base(new TSvcType(ServiceType.Launcher), rqData, onChanged)
        { }
        #endregion
    }
}
