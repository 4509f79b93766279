/*
 * Declares node service 279, whose request is a variable record and whose reply is a single
 * boolean scalar, together with the matching provider link base named "HibernationSvcLink".
 */
using CU;
using CU.ShMem;
using DORLABEX.Base.ProviderKit;
using System;

namespace DORLABEX.Base.Connection
{
  public class HibernationSvc : NodeSvcTT<HibernationSvc, TVarRecord, TVarRecordView, TScalarView<bool>, TFlatNullView>
  {
    public static readonly TSvcType SvcType = new TSvcType(279);
    public HibernationSvc() : base(SvcType) { }
    public HibernationSvc(TVarRecord rq, Action<HibernationSvc> onChanged = null, Action<HibernationSvc> onInfo = null) : base(SvcType, rq, onChanged, onInfo) { }
  }
  public class HibernationSvcLinkBase : TProviderLinkBase<TVarRecordView, TScalar<bool>, TFlatNull>
  {
    public const string SvcLinkName = "HibernationSvcLink";
    protected HibernationSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) { }
  }
}
