/*
 * Service with fixed number 106 that sends formula autosuggest parameters and replies with a
 * string array view.
 */
using System;
using DORLABEX.Base;
using CU.ShMem;

namespace DORLABEX.Common.Services
{
    public class FormulaAutoSuggestService : NodeSvcT<XLFormulaAutoSuggestParams, XLFormulaAutoSuggestParamsView, TStringArrayView>
    {
        public FormulaAutoSuggestService() : base(new TSvcType(106))
        {
        }

        /// <summary>
        /// Uses the same number, 106, and passes the request and callback to the base.
        /// </summary>
        public FormulaAutoSuggestService(XLFormulaAutoSuggestParams rqData, Action<INodeSvcT<XLFormulaAutoSuggestParamsView, TStringArrayView>> onChanged) : base(new TSvcType(106), rqData, onChanged)
        {
        }
    }
}
