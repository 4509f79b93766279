/*
 * Lists quote fields, returning a flat list of TField items viewed through TFieldView. Both
 * constructors pass service code 70, which the shown code holds constant.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class VallariaQuoteFieldListService : NodeSvcT<XLVallariaQuoteFieldListParams, XLVallariaQuoteFieldListParamsView, TFlatListView<TField, TFieldView>> {
        public VallariaQuoteFieldListService()
            : base(new TSvcType((ushort)70))
        {}
        /// <summary>
        /// Stores the request data and the onChanged callback along with code 70.
        /// </summary>
        public VallariaQuoteFieldListService(XLVallariaQuoteFieldListParams rqData, Action<INodeSvcT<XLVallariaQuoteFieldListParamsView, TFlatListView<TField, TFieldView>>> onChanged)
            : base(new TSvcType((ushort)70), rqData, onChanged)
        {}
    }
}
