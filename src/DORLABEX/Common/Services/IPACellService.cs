/*
 * Declares the node service for ServiceType.IndexPrometheusCell, with constructors that forward to
 * the base.
 */
using CU.ShMem;
using DORLABEX.Base;

namespace DORLABEX.Common.Services
{
    public class IPACellService : NodeSvcT<XLIPACellParams, XLIPACellParamsView, TVarView>
    {
        #region constructors
        public IPACellService() : base(new TSvcType(ServiceType.IndexPrometheusCell))
        { }

        public IPACellService(XLIPACellParams rqData, System.Action<INodeSvcT<XLIPACellParamsView, TVarView>> onChanged)
            : base(new TSvcType(ServiceType.IndexPrometheusCell), rqData, onChanged)
        { }
        #endregion

        /// <summary>
        /// Replies are read through the base's RpVarView rather than its usual RpView getter.
        /// </summary>
        public override TVarView RpView => RpVarView;
    }
}
