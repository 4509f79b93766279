/*
 * Defines a client service whose request, with IsSnapshot turned off, asks for the tree of quote
 * fields, and a provider link base that serves it. Shared gets one instance through
 * ThreadSingleton, and each TListener binds to what Shared returns instead of building a request
 * of its own.
 */
using System;
using CU.Core;
using CU.ShMem;

namespace DORLABEX.Base.Quotes;

public class QuoteFieldTreeSvc : NodeSvcTT<
    QuoteFieldTreeSvc,
    XLQuoteFieldTreeParams,
    XLQuoteFieldTreeParamsView,
    TQuoteFieldTreeView,
    TFlatNullView> {

  public static readonly CU.ShMem.TSvcType SvcType = new CU.ShMem.TSvcType((ushort)272);

  public QuoteFieldTreeSvc() : base(SvcType) { }
  public QuoteFieldTreeSvc(XLQuoteFieldTreeParams rq, Action<QuoteFieldTreeSvc> onChanged = null, Action<QuoteFieldTreeSvc> onInfo = null) :
    base(SvcType, rq, onChanged, onInfo) { }


  public static QuoteFieldTreeSvc Shared => ThreadSingleton<QuoteFieldTreeSvc>.Get(sharedConstuctor);

  /// <summary>
  /// This is the factory handed to ThreadSingleton. The request is disposed when the using block
  /// ends, once the service has been built from it.
  /// </summary>
  static QuoteFieldTreeSvc sharedConstuctor() {
    using (var rq = new XLQuoteFieldTreeParams()) {
      rq.IsSnapshot.Value = false;
      return new QuoteFieldTreeSvc(rq);
    }
  }



  public static TListener GetListener(Action<QuoteFieldTreeSvc> onChanged = null) => new TListener(onChanged);

  public class TListener : NodeSvcListener<QuoteFieldTreeSvc> {

    public TListener(Action<QuoteFieldTreeSvc> onChanged = null) : base(Shared, onChanged) { }

  }
}

public class QuoteFieldTreeSvcLinkBase
    : DORLABEX.Base.ProviderKit.TProviderLinkBase<XLQuoteFieldTreeParamsView, TQuoteFieldTree, TFlatNull> {

  public const string SvcLinkName = "QuoteFieldTreeSvcLink";

  protected QuoteFieldTreeSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) { }

}
