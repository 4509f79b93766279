/*
 * Service with fixed number 99 that sends fixed-income field autosuggest parameters and replies
 * with a flat list of TField items, viewed as TFieldView.
 */
using System;
using DORLABEX.Base;
using CU.ShMem;

namespace DORLABEX.Common.Services
{
    public class FixedIncomeFieldAutoSuggestService : NodeSvcT<XLFixedIncomeFieldAutoSuggestParams, XLFixedIncomeFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>>
    {
        /// <summary>
        /// The request is given later, for example through Init.
        /// </summary>
        public FixedIncomeFieldAutoSuggestService() : base(new TSvcType(99))
        {
        }

        public FixedIncomeFieldAutoSuggestService(XLFixedIncomeFieldAutoSuggestParams rqData, Action<INodeSvcT<XLFixedIncomeFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>>> onChanged) : base(new TSvcType(99), rqData, onChanged)
        {
        }
    }
}
