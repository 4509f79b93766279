/*
 * Names the provider link for the symbol-list service, typed for string requests and string-array
 * replies.
 */
using CU.ShMem;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base {
  public class SymbolListSvcLinkBase : TProviderLinkBase<TStringView, TStringArray, TFlatNull> {
    public const string SvcLinkName = "SymbolListSvcLink";

    protected SymbolListSvcLinkBase(NodeSvcLink link)
      : base(link, SvcLinkName) {
    }
  }
}
