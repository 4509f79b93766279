/*
 * Binds the screen-category-tree request and its params view to one service type code and a flat
 * list of category-tree nodes. One constructor makes a service with no request data; the other
 * adds request data and a callback that receives the service.
 */
namespace DORLABEX.Common.Services
{
	using System;
	using CU.ShMem;
	using DORLABEX.Base;

	public class CScreenCategoryTreeService : NodeSvcT<XLCScreenCategoryTreeParams,
			 XLCScreenCategoryTreeParamsView,
			 TFlatListView<TCScreenCategoryTree, TCScreenCategoryTreeView>> // Response Type is "TCScreenCategoryTreeList"
	{
		public CScreenCategoryTreeService() : base(new TSvcType(BsType.XLCScreenCategoryTree))
		{ }

		public CScreenCategoryTreeService(XLCScreenCategoryTreeParams rqData, Action<INodeSvcT<XLCScreenCategoryTreeParamsView, TFlatListView<TCScreenCategoryTree, TCScreenCategoryTreeView>>> onChanged)
		: base(new TSvcType(BsType.XLCScreenCategoryTree), rqData, onChanged, null)
		{ }
	}
}
