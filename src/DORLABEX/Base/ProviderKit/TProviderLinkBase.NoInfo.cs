/*
 * Two-parameter TProviderLinkBase for links with no info payload: it fixes the info builder type
 * to TFlatNull.
 */
using CU.ShMem;

namespace DORLABEX.Base.ProviderKit
{
    public class TProviderLinkBase<TRqView, TReplyBuilder> : TProviderLinkBase<TRqView, TReplyBuilder, TFlatNull>
        where TRqView : unmanaged
        where TReplyBuilder : IFlatObject
    {
        public TProviderLinkBase(NodeSvcLink link, string name = null) : base(link, name)
        {
        }
    }
}
