/*
 * Service with fixed number 107 that sends formula list parameters and replies with a string array
 * view.
 */
using System;
using DORLABEX.Base;
using CU.ShMem;

namespace DORLABEX.Common.Services
{
    public class FormulaListService : NodeSvcT<XLFormulaListParams, XLFormulaListParamsView, TStringArrayView>
    {
        /// <summary>
        /// The request comes later through Init.
        /// </summary>
        public FormulaListService() : base(new TSvcType(107))
        {
        }

        public FormulaListService(XLFormulaListParams rqData, Action<INodeSvcT<XLFormulaListParamsView, TStringArrayView>> onChanged) : base(new TSvcType(107), rqData, onChanged)
        {
        }
    }
}
