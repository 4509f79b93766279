/*
 * Base for the provider link of the timeline parser service, fixing its link name and its string
 * array request and string reply types.
 */
using CU.ShMem;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base.DataPoint {
  public class ExpressionTimelineParserSvcLinkBase : TProviderLinkBase<TStringArrayView, TString, TFlatNull> {
  
    #region Public Const Fields

    public const       string SvcLinkName = "ExpressionTimelineParserSvcLink";

    #endregion Public Const Fields

    #region Constructors

    protected ExpressionTimelineParserSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) {}

    #endregion Constructors
  }

}
