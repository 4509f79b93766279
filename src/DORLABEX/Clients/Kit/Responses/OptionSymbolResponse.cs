/*
 * Holds an option symbol string looked up on the option board for an underlier symbol.
 */
using System;
using CU.ShMem;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Clients.Kit.Requests;
using DORLABEX.Common.DLValues;
using DORLABEX.ConnectionManager.Factory.Kit;

namespace DORLABEX.Clients.Kit.Responses
{
    public class OptionSymbolResponse : OptionBoardResponse<TString>
    {
        #region Overrides of OptionBoardResponse<TString>

        protected override EOBLinkType? UnderlierType => EOBLinkType.EOBLTUnderlierSymbol;
        protected override EOBLinkType Type => EOBLinkType.EOBLTSymbol;

        protected override object ObjValue
        {
            get { return Value?.Value; }
            // Any value is stored through ToString, with null stored as an empty string. The
            // string is created on the first set and updated in place after that, and the response
            // is then marked OK.
            set
            {
                if (Value == null)
                    Value = SMValueFactory.Instance.ConstructString((value != null ? value.ToString() : null) ?? String.Empty);
                else
                    Value.Set((value != null ? value.ToString() : null) ?? String.Empty);
                    
                SetOKStatus();
            }
        }

        #endregion

        internal OptionSymbolResponse(OptionSymbolRequest request, IKitConnector dp)
            : base(request, dp)
        {
        }
    }
}
