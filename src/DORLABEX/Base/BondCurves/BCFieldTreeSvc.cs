/*
 * Declares node service 299, which takes XLBCFieldTreeParams requests and yields a TQuoteFieldTree
 * reply, together with the provider link base served under the name "BCFieldTreeSvcLink". A shared
 * non-snapshot instance is built on demand, and listeners attach to that shared instance rather
 * than creating their own.
 */
using CU;
using CU.Core;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using DORLABEX.Base.ProviderKit;
using DORLABEX.Base.Quotes;
using System;

namespace DORLABEX.Base.BondCurves
{
  public class BCFieldTreeSvc : NodeSvcTT<BCFieldTreeSvc, XLBCFieldTreeParams, XLBCFieldTreeParamsView, TQuoteFieldTreeView, TFlatNullView>
  {
    public static readonly TSvcType SvcType = new TSvcType(299);
    public BCFieldTreeSvc() : base(SvcType) { }
    public BCFieldTreeSvc(XLBCFieldTreeParams rq, Action<BCFieldTreeSvc> onChanged = null, Action<BCFieldTreeSvc> onInfo = null) : base(SvcType, rq, onChanged, onInfo) { }

    /// <summary>
    /// Built lazily through ThreadSingleton, with sharedConstuctor supplied as the factory.
    /// </summary>
    public static BCFieldTreeSvc Shared { get { return ThreadSingleton<BCFieldTreeSvc>.Get(sharedConstuctor); } }
    static BCFieldTreeSvc sharedConstuctor()
    {
      using (var rq = new XLBCFieldTreeParams())
      {
        rq.IsSnapshot.Value = false;
        return new BCFieldTreeSvc(rq);
      }
    }
    public static TListener GetListener(Action<BCFieldTreeSvc> onChanged = null)
    {
      return new TListener(onChanged);
    }
    public class TListener : NodeSvcListener<BCFieldTreeSvc>
    {
      /// <summary>
      /// Each listener binds to Shared rather than to its own service, so all listeners created
      /// here observe the same service object; no info callback is passed.
      /// </summary>
      public TListener(Action<BCFieldTreeSvc> onChanged = null) : base(Shared, onChanged, null) { }
    }
  }
  public class BCFieldTreeSvcLinkBase : TProviderLinkBase<XLBCFieldTreeParamsView, TQuoteFieldTree, TFlatNull>
  {
    public const string SvcLinkName = "BCFieldTreeSvcLink";
    protected BCFieldTreeSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) { }
  }
}
