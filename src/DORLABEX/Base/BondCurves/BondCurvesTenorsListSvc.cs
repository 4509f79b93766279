using CU;
using CU.ShMem;
using DORLABEX.Base.ProviderKit;
using System;
using System.Collections.Generic;

namespace DORLABEX.Base.BondCurves
{
  /// <summary>
  /// Обеспечивает выдачу ответа, в котором в таблицу заносятся список инструментов, выбранных с учетом кэш-а реализованного
  /// внутри сервиса. Список передается в строке. Имя инструментов выдаются в нормированном виде. Нормированный вид состоит в
  /// следующем: пробелы в начале строки уборятся. Если пробелы внутри строки, то после них ставиться один пробел. Если имя
  /// заканчивается одним или несколькими пробелами, то эти пробелы удаляются. Реализованы цепочки инструментов отличающихся
  /// друг от друга (в отношении сервиса Enhanced Symbol List) вторым элламентом цепочки, который является исходной датой.
  /// </summary>
  public class BondCurvesTenorsListSvc : NodeSvcTT<BondCurvesTenorsListSvc, TStringArray, TStringArrayView, TStringArrayView, TFlatNullView>
  {
    /// <summary>
    /// On timeout or a null reply the input list is returned unchanged, so callers always get an
    /// array back.
    /// </summary>
    static public string[] ToStringArray( string[] inList, int toutMs = 20000 )
    {
      using( var rq = new TStringArray() )
      {
        rq.AppendRange( inList );
        // The service is disposed on return, so the reply must be read inside this block.
        using( var svc = new BondCurvesTenorsListSvc( rq ) )
        {
          // The timeout is the total wait for the reply, 20 seconds by default.
          if( !NodeSvcUtil.WaitForReply_TotalTimeOut( svc, toutMs ) )
            return inList;

          var rp = svc.RpView;
          return rp.GetStringArray() ?? inList;
        }
      }
    }

    public BondCurvesTenorsListSvc() : base(SvcType) {}
    public BondCurvesTenorsListSvc(TStringArray rq, Action<BondCurvesTenorsListSvc> onChanged = null, Action<BondCurvesTenorsListSvc> onInfo = null) : base(SvcType, rq, onChanged, onInfo) { }

    /// <summary>
    /// Service type 300; the request and reply are both string arrays.
    /// </summary>
    public static readonly TSvcType SvcType = new TSvcType( 300 );
  }
  public class BondCurvesTenorsListSvcLinkBase : TProviderLinkBase<TStringArrayView, TStringArray, TFlatNull>
  {
    public const string SvcLinkName = "BondCurvesTenorsListSvcLink";
    protected BondCurvesTenorsListSvcLinkBase( NodeSvcLink link ) : base( link, SvcLinkName ) { }
  }
}
