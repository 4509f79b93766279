/*
 * Service with fixed number 108 that sends formula value parameters and replies with a
 * TVarMatrixView.
 */
using System;
using DORLABEX.Base;
using CU.ShMem;

namespace DORLABEX.Common.Services
{
    public class FormulaValueService : NodeSvcT<XLFormulaValueParams, XLFormulaValueParamsView, TVarMatrixView>
    {
        public FormulaValueService() : base(new TSvcType(108))
        {
        }

        /// <summary>
        /// Like FormulaValueAndSymbolFieldService, this also takes an optional onInfo callback,
        /// null by default, and forwards it to the base.
        /// </summary>
        public FormulaValueService(XLFormulaValueParams rqData, Action<INodeSvcT<XLFormulaValueParamsView, TVarMatrixView>> onChanged, Action<INodeSvcT<XLFormulaValueParamsView, TVarMatrixView>> onInfo = null) : base(new TSvcType(108), rqData, onChanged, onInfo)
        {
        }
    }
}
