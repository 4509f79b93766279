/*
 * An option-board response that carries an equity option symbol as a string value, linked under a
 * dummy underlier symbol.
 */
using CU.ShMem;
using DORLABEX.Common.DLValues;
using DORLABEX.Clients.Kit.Requests;
using DORLABEX.ConnectionManager.Factory.Kit;

namespace DORLABEX.Clients.Kit.Responses
{
    public class EquityOptionSymbolResponse : OptionBoardResponse<TString>
    {
        protected override EOBLinkType? UnderlierType => EOBLinkType.EOBLTDummyUnderlierSymbol;
        protected override EOBLinkType Type => EOBLinkType.EOBLTEquitySymbol;

        protected override object ObjValue
        {
            get => Value?.Value;
            set
            {
                // The first write builds the string through the factory and later writes update it
                // in place. A null input is stored as an empty string, and both paths mark the
                // response OK.
                if (ReferenceEquals(Value, null))
                    Value = SMValueFactory.Instance.ConstructString(value?.ToString() ?? string.Empty);
                else
                    Value.Set(value?.ToString() ?? string.Empty);
                SetOKStatus();
            }
        }

        internal EquityOptionSymbolResponse(EquityOptionSymbolRequest request, IKitConnector dp) 
          : base(request, dp) { }
    }
}
