/*
 * Exposes one service method that answers each request with a new EntitledWidgetsListSvc bound to
 * the request's link.
 */
using CU.ShMem;
using DORLABEX.Common.Attributes;
using DORLABEX.Common.Services;
using DORLABEX.Providers.Common;
using DORLABEX.Providers.CompositeProvider.Services;

public class EntitledWidgetsListProvider : Provider
{
    public EntitledWidgetsListProvider()
        : base(null, true)
    {
        Initialize();
    }

    [ServiceMethod(148)]
    public virtual ISMService ProvideEntitledWidgetsList(NodeSvcLink svc)
    {
        return new EntitledWidgetsListSvc(svc);
    }
}
