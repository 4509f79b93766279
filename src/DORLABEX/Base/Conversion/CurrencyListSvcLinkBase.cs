/*
 * Base for the provider-side link of the currency list service: it fixes the link name and the
 * request, reply and info types, and exposes the request view's boolean as IsSnapshot.
 */
using CU.ShMem;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base.Conversion {
  public class CurrencyListSvcLinkBase : TProviderLinkBase<TScalarView<bool>, TCurrencyList, TFlatNull> {
  
    #region Public Const Fields

    public const       string SvcLinkName = "CurrencyListSvcLink";

    #endregion Public Const Fields

    #region Constructors

    protected CurrencyListSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) {}

    #endregion Constructors
    #region Public Properties

    public bool IsSnapshot => RqView.Value;

    #endregion Public Properties
  }

}
