/*
 * Declares node service 302, which has an empty request and a variable-record reply, plus a link
 * base that carries a static RunTestHandler hook.
 */
using CU;
using CU.ShMem;
using DORLABEX.Base.ProviderKit;
using System;

namespace DORLABEX.Base.Connection
{
  /// <summary>
  /// Обеспечивает запуск тестирования соединения с сервером quote-провайдера загрузки котировок.  
  /// </summary>
  public class ConnectionTestRunSvc : NodeSvcTT<ConnectionTestRunSvc, TFlatNull, TFlatNullView, TVarRecordView, TFlatNullView>
  {
    public static readonly TSvcType SvcType = new TSvcType( 302 );
    public ConnectionTestRunSvc() : base( SvcType ) { }
    public ConnectionTestRunSvc( TFlatNull rq, Action<ConnectionTestRunSvc> onChanged = null ) : base( SvcType, rq, onChanged, null ) { }
  }
  public class ConnectionTestRunSvcLinkBase : TProviderLinkBase<TFlatNullView, TVarRecord, TFlatNull>
  {
    public const string SvcLinkName = "ConnectionTestRunSvcLink";
    /// <summary>
    /// Static, so it is shared by all link instances; it receives a callback that accepts two
    /// strings.
    /// </summary>
    public static Action<Action<string, string>> RunTestHandler;
    protected ConnectionTestRunSvcLinkBase( NodeSvcLink link ) : base( link, SvcLinkName ) { }
  }
}
