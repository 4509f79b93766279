/*
 * Provider link base for the web cell service: reads the request as TVarValueView and replies with
 * TVarValue, without info.
 */
using CU.ShMem;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base.WebIce
{
    public class WebIceCellSvcLinkBase : TProviderLinkBase<TVarValueView, TVarValue, TFlatNull>
    {
        public const string SvcLinkName = "WebIceCellSvcLink";

        protected WebIceCellSvcLinkBase(NodeSvcLink link) : base(link, "WebIceCellSvcLink")
        {
        }
    }
}
