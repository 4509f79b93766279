/*
 * Node service for cross-reference lookups: a string request goes out, and the string reply is
 * read through SymbolXRefParser for the "t" symbol tag and the "d" description tag.
 */
using System;
using CU;
using CU.ShMem;

namespace DORLABEX.Base {
  public class SymbolXRefSvc : NodeSvcTT<SymbolXRefSvc, TString, TStringView, TStringView, TFlatNullView> {
    public static readonly TSvcType SvcType = new TSvcType(285);

    //server and client created from rq
    public SymbolXRefSvc(TString rq, Action<SymbolXRefSvc> onChanged = null, Action<SymbolXRefSvc> onInfo = null)
      : base(SvcType, rq, onChanged, onInfo) {
    }

    //server created from rq
    public SymbolXRefSvc()
      : base(SvcType) {
    }

    public string GetXSymbol() {
      return SymbolXRefParser.ExtractSymbol(RpView.Value);
    }

    public string GetXDescription() {
      return SymbolXRefParser.ExtractDescription(RpView.Value);
    }
  }
}
