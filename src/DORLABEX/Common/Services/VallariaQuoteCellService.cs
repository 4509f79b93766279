/*
 * Binds the Vallaria quote cell service type to its request types and a variant record reply. One
 * constructor sets only the type; the other also passes request data and a change callback.
 */
using DORLABEX.Base;
using CU.ShMem;
using System;

namespace DORLABEX.Common.Services
{
    public class VallariaQuoteCellService : NodeSvcT<XLVallariaQuoteCellParams, XLVallariaQuoteCellParamsView, TVarRecordView>
    {
        public VallariaQuoteCellService()
           : base((TSvcType)ESvcType.Quote_VallariaQuoteCell) { }

        public VallariaQuoteCellService(XLVallariaQuoteCellParams rqData, Action<INodeSvcT<XLVallariaQuoteCellParamsView, TVarRecordView>> onChanged)
            : base((TSvcType)ESvcType.Quote_VallariaQuoteCell, rqData, onChanged) { }
    }
}
