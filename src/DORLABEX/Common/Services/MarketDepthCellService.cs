/*
 * Declares the node service for ServiceType.MarketDepthCell, with constructors that forward to the
 * base.
 */
using CU.ShMem;
using DORLABEX.Base;

namespace DORLABEX.Common.Services
{
    public class MarketDepthCellService : NodeSvcT<XLMarketDepthCellParams, XLMarketDepthCellParamsView, TVarView>
    {
        #region constructors
        public MarketDepthCellService() : base(new TSvcType(ServiceType.MarketDepthCell))
        { }

        public MarketDepthCellService(XLMarketDepthCellParams rqData, System.Action<INodeSvcT<XLMarketDepthCellParamsView, TVarView>> onChanged)
            : base(new TSvcType(ServiceType.MarketDepthCell), rqData, onChanged)
        { }
        #endregion

        /// <summary>
        /// Replies are read through the base's RpVarView rather than its usual RpView getter.
        /// </summary>
        public override TVarView RpView => RpVarView;
    }
}
