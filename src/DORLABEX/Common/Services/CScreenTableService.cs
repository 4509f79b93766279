/*
 * Binds the CScreenTable service type to its request, request-view and matrix reply types. One
 * constructor sets only the type; the other also hands request data and a change callback to the
 * base.
 */
using DORLABEX.Base;
using CU.ShMem;
using System;

namespace DORLABEX.Common.Services
{
    public class CScreenTableService : NodeSvcT<XLCScreenTableParams, XLCScreenTableParamsView, TVarMatrixView>
    {
        public CScreenTableService()
            : base((TSvcType)ESvcType.QtServers_CScreenTable) { }

        public CScreenTableService(XLCScreenTableParams rqData, Action<INodeSvcT<XLCScreenTableParamsView, TVarMatrixView>> onChanged)
            : base((TSvcType)ESvcType.QtServers_CScreenTable, rqData, onChanged) { }
    }
}
