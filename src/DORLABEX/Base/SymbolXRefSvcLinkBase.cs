/*
 * Names the provider link for the cross-reference service, typed for string requests and
 * single-string replies.
 */
using CU.ShMem;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base {
  public  class SymbolXRefSvcLinkBase : TProviderLinkBase<TStringView, TString, TFlatNull> {
    public const string SvcLinkName = "SymbolXRefSvcLink";

    protected SymbolXRefSvcLinkBase(NodeSvcLink link)
      : base(link, SvcLinkName) {
    }
  }
}
