/*
 * Service with fixed number 109 that sends formula value and symbol field parameters, reusing the
 * formula value request view, and replies with a TFormulaValueAndSymbolFieldView.
 */
using System;
using DORLABEX.Base;
using CU.ShMem;

namespace DORLABEX.Common.Services
{
    public class FormulaValueAndSymbolFieldService : NodeSvcT<XLFormulaValueAndSymbolFieldParams, XLFormulaValueParamsView, TFormulaValueAndSymbolFieldView>
    {
        public FormulaValueAndSymbolFieldService() : base(new TSvcType(109))
        {
        }

        /// <summary>
        /// onInfo defaults to null and is passed on as a separate callback beside onChanged.
        /// </summary>
        public FormulaValueAndSymbolFieldService(XLFormulaValueAndSymbolFieldParams rqData, Action<INodeSvcT<XLFormulaValueParamsView, TFormulaValueAndSymbolFieldView>> onChanged, Action<INodeSvcT<XLFormulaValueParamsView, TFormulaValueAndSymbolFieldView>> onInfo = null) : base(new TSvcType(109), rqData, onChanged, onInfo)
        {
        }
    }
}
