/*
 * Defines a client service whose request, with IsSnapshot turned off, asks for the list of quote
 * fields, and a provider link base that serves it. Shared gets one instance through
 * ThreadSingleton, and each TListener binds to what Shared returns rather than building its own
 * request.
 */
using System;
using CU.Core;
using CU.ShMem;


namespace DORLABEX.Base.Quotes;

public class QuoteFieldListSvc : NodeSvcTT<
    QuoteFieldListSvc,
    XLQuoteFieldListParams,
    XLQuoteFieldListParamsView,
    TQuoteFieldListView,
    TFlatNullView
> {

  public static readonly CU.ShMem.TSvcType SvcType = new CU.ShMem.TSvcType((ushort)271);

  public QuoteFieldListSvc() : base(SvcType) { }
  public QuoteFieldListSvc(XLQuoteFieldListParams rq, Action<QuoteFieldListSvc> onChanged = null, Action<QuoteFieldListSvc> onInfo = null) :
    base(SvcType, rq, onChanged, onInfo) { }


  public static QuoteFieldListSvc Shared => ThreadSingleton<QuoteFieldListSvc>.Get(sharedConstuctor);

  /// <summary>
  /// This is the factory handed to ThreadSingleton. The request is disposed when the using block
  /// ends, once the service has been built from it.
  /// </summary>
  static QuoteFieldListSvc sharedConstuctor() {
    using (var rq = new XLQuoteFieldListParams()) {
      rq.IsSnapshot.Value = false;
      return new QuoteFieldListSvc(rq);
    }
  }



  public static TListener GetListener(Action<QuoteFieldListSvc> onChanged = null) => new TListener(onChanged);

  public class TListener : NodeSvcListener<QuoteFieldListSvc> {

    public TListener(Action<QuoteFieldListSvc> onChanged = null) : base(Shared, onChanged) { }

  }
}

public class QuoteFieldListSvcLinkBase
    : DORLABEX.Base.ProviderKit.TProviderLinkBase<XLQuoteFieldListParamsView, TQuoteFieldList, TFlatNull> {

  public const string SvcLinkName = "QuoteFieldListSvcLink";

  protected QuoteFieldListSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) { }
}
