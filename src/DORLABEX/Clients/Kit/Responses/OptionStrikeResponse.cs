/*
 * Holds a strike price looked up on the option board for an underlier symbol, stored as a double
 * scalar.
 */
using CU.ShMem;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Clients.Kit.Requests;
using DORLABEX.Common.DLValues;
using DORLABEX.ConnectionManager.Factory.Kit;

namespace DORLABEX.Clients.Kit.Responses
{
    public class OptionStrikeResponse : OptionBoardResponse<TScalar<double>>
    {
        #region Overrides of OptionBoardResponse<TScalar<double>>

        protected override EOBLinkType? UnderlierType => EOBLinkType.EOBLTUnderlierSymbol;
        protected override EOBLinkType Type => EOBLinkType.EOBLTStrike;

        protected override object ObjValue
        {
            get { return Value?.Value; }
            // A null value stores 0.0. Any other value must be a boxed double, because the
            // unboxing cast throws for other types. The scalar is created once and then updated in
            // place.
            set
            {
                if (Value == null)
                    Value = SMValueFactory.Instance.ConstructScalar(value != null ? (double)value : 0.0);
                else
                    Value.Set(value != null ? (double)value : 0.0);

                SetOKStatus();
            }
        }

        #endregion

        internal OptionStrikeResponse(OptionStrikeRequest request, IKitConnector dp)
            : base(request, dp)
        {
        }
    }
}
