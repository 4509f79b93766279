/*
 * Base for the provider link of the expression point service, fixing its link name and the request
 * view, reply and info types.
 */
using CU.ShMem;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base.DataPoint {
  public class ExpressionPointSvcLinkBase : TProviderLinkBase<XLExpressionPointParamsView, TVarValue, TFlatNull> {
  
    #region Public Const Fields

    public const       string SvcLinkName = "ExpressionPointSvcLink";

    #endregion Public Const Fields

    #region Constructors

    protected ExpressionPointSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) {}

    #endregion Constructors
  }

}
