/*
 * Binds the OptionSymbol service type to its request types and a string reply. One constructor
 * sets only the type; the other also hands request data and a change callback to the base.
 */
using DORLABEX.Base;
using CU.ShMem;
using System;

namespace DORLABEX.Common.Services
{
    public class OptionSymbolService : NodeSvcT<XLOptionSymbolParams, XLOptionSymbolParamsView, TStringView>
    {
        public OptionSymbolService()
            : base((TSvcType)ESvcType.Option_OptionSymbol) { }

        public OptionSymbolService(XLOptionSymbolParams rqData, Action<INodeSvcT<XLOptionSymbolParamsView, TStringView>> onChanged)
            : base((TSvcType)ESvcType.Option_OptionSymbol, rqData, onChanged) { }
    }
}
