/*
 * Base for the provider link of the data point service, fixing its link name and the request view,
 * reply and info types it works with.
 */
using CU.ShMem;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base.DataPoint {
  public class DataPointSvcLinkBase : TProviderLinkBase<XLDataPointParamsView, TVarValue, TFlatNull> {
  
    #region Public Const Fields

    public const       string SvcLinkName = "DataPointSvcLink";

    #endregion Public Const Fields

    #region Constructors

    protected DataPointSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) {}

    #endregion Constructors
  }

}
