/*
 * An option-board response that carries a strike as a double scalar, linked as an equity strike
 * under a dummy underlier symbol.
 */
using CU.ShMem;
using DORLABEX.Common.DLValues;
using DORLABEX.Clients.Kit.Requests;
using DORLABEX.ConnectionManager.Factory.Kit;

namespace DORLABEX.Clients.Kit.Responses
{
    public class EquityOptionStrikeResponse : OptionBoardResponse<TScalar<double>>
    {
        protected override EOBLinkType? UnderlierType => EOBLinkType.EOBLTDummyUnderlierSymbol;
        protected override EOBLinkType Type => EOBLinkType.EOBLTEquityStrike;

        protected override object ObjValue
        {
            get => Value?.Value;
            set
            {
                // The first write builds the scalar through the factory and later writes update it
                // in place. A null input becomes 0, and both paths mark the response OK.
                if (ReferenceEquals(Value, null))
                    Value = SMValueFactory.Instance.ConstructScalar(value != null ? (double)value : 0);
                else
                    Value.Set(value != null ? (double) value : 0);
                SetOKStatus();
            }
        }

        internal EquityOptionStrikeResponse(EquityOptionStrikeRequest request, IKitConnector dp) 
          : base(request, dp) { }
    }
}
