/*
 * Ties the strategy-list request to its service type code and a flat list of TCScreenStrategy
 * entries. A service is built either empty or from request parameters plus a callback that
 * receives the service.
 */
namespace DORLABEX.Common.Services
{
	using System;
	using CU.ShMem;
	using DORLABEX.Base;

	public class CScreenStrategyListService : NodeSvcT<XLCScreenStrategyListParams,
			 XLCScreenStrategyListParamsView,
			 TFlatListView<TCScreenStrategy, TCScreenStrategyView>> // Response Type is "TCScreenStrategyList"
	{
		public CScreenStrategyListService() : base(new TSvcType(BsType.XLCScreenStrategyList))
		{ }

		public CScreenStrategyListService(XLCScreenStrategyListParams rqData, Action<INodeSvcT<XLCScreenStrategyListParamsView, TFlatListView<TCScreenStrategy, TCScreenStrategyView>>> onChanged)
		: base(new TSvcType(BsType.XLCScreenStrategyList), rqData, onChanged, null)
		{ }
	}
}
