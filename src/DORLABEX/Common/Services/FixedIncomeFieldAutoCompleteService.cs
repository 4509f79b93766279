/*
 * Service with fixed number 100 that sends fixed-income field autocomplete parameters and replies
 * with a TFieldAutoCompleteView.
 */
using System;
using DORLABEX.Base;
using CU.ShMem;

namespace DORLABEX.Common.Services
{
    public class FixedIncomeFieldAutoCompleteService : NodeSvcT<XLFixedIncomeFieldAutoCompleteParams, XLFixedIncomeFieldAutoCompleteParamsView, TFieldAutoCompleteView>
    {
        public FixedIncomeFieldAutoCompleteService() : base(new TSvcType(100))
        {
        }

        /// <summary>
        /// The request and change callback pass to the base under the same number, 100.
        /// </summary>
        public FixedIncomeFieldAutoCompleteService(XLFixedIncomeFieldAutoCompleteParams rqData, Action<INodeSvcT<XLFixedIncomeFieldAutoCompleteParamsView, TFieldAutoCompleteView>> onChanged) : base(new TSvcType(100), rqData, onChanged)
        {
        }
    }
}
