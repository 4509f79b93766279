/*
 * Answers a hibernation request: walks from the provider's kit through proxy kits to a
 * SystemManagementFacet, applies an optional "set" value, and replies with its hibernation state,
 * or false when none is found.
 */
using CU.ShMem;
using DORLABEX.Base.Connection;
using DalleZo.Avalanche.ProxyKitSupport;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    public class HibernationSvcLink : HibernationSvcLinkBase
    {
        public HibernationSvcLink(NodeSvcLink link) : base(link)
        {
            ReplyBuilder.Set(false);
            if (KitProvider.Instance.Kit != null)
            {
                var kitObj = (KitProvider.Instance.Kit as DalleZo.Avalanche.KitSupport.Kit);
                // Unwraps ProxyKit layers through BaseKit until a SystemManagementFacet or a
                // non-proxy kit is reached.
                while (!(kitObj is DalleZo.Avalanche.SystemManagementFacet) && kitObj is DalleZo.Avalanche.ProxyKitSupport.ProxyKit)
                {
                    kitObj = (kitObj as ProxyKit).BaseKit;
                }
                if (kitObj is DalleZo.Avalanche.SystemManagementFacet)
                {
                    // Without a "set" parameter the request only reads the current state.
                    if (RqView.ContainsName((TStringParam)"set"))
                    {
                        (kitObj as DalleZo.Avalanche.SystemManagementFacet).SetHibernationState(
                            RqView.GetValue((TStringParam)"set").GetBool(),
                            true);
                    }
                    ReplyBuilder.Set((kitObj as DalleZo.Avalanche.SystemManagementFacet).GetHibernationState());
                }
            }
            // With no kit, the false reply is flushed.
            FlushReply();
        }
    }
}
