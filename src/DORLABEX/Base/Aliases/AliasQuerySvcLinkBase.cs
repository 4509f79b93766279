/*
 * Base class for provider-side alias query links. Its constructor is protected, so only subclasses
 * can build it, and each passes the fixed name AliasQuerySvcLink to the base.
 */
using CU.ShMem;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base.Aliases
{
    public class AliasQuerySvcLinkBase: TProviderLinkBase<XLAliasQueryParamsView, TStringArray, TFlatNull>
    {
        public const string SvcLinkName = "AliasQuerySvcLink";

        protected AliasQuerySvcLinkBase(NodeSvcLink link)
            : base(link, SvcLinkName)
        {
        }
    }
}
