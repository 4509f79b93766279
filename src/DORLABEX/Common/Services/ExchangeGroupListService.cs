/*
 * Ties the exchange-group list request to its service type code and returns a flat list of
 * TExchangeGroup entries; construction follows the same empty or request-plus-callback pattern as
 * the other services.
 */
namespace DORLABEX.Common.Services
{
	using System;
	using CU.ShMem;
	using DORLABEX.Base;

	public class ExchangeGroupListService : NodeSvcT<XLExchangeGroupListParams,
			 XLExchangeGroupListParamsView,
			 TFlatListView<TExchangeGroup, TExchangeGroupView>> // Response Type is "TExchangeGroupArray"
	{
		public ExchangeGroupListService() : base(new TSvcType(BsType.XLExchangeGroupList))
		{ }

		public ExchangeGroupListService(XLExchangeGroupListParams rqData, Action<INodeSvcT<XLExchangeGroupListParamsView, TFlatListView<TExchangeGroup, TExchangeGroupView>>> onChanged)
		: base(new TSvcType(BsType.XLExchangeGroupList), rqData, onChanged, null)
		{ }
	}
}
