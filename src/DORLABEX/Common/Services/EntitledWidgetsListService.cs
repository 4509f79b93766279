/*
 * Ties the entitled-widgets request to its service type code and a dedicated entitled-widgets list
 * view. One constructor leaves request data unset; the other supplies it with a change callback.
 */
namespace DORLABEX.Common.Services
{
	using System;
	using CU.ShMem;
	using DORLABEX.Base;

	public class EntitledWidgetsListService : NodeSvcT<XLEntitledWidgetsListParams,
			 XLEntitledWidgetsListParamsView,
			 TEntitledWidgetsListView> // Response Type is "TEntitledWidgetsList"
	{
		public EntitledWidgetsListService() : base(new TSvcType(BsType.XLEntitledWidgetsList))
		{ }

		public EntitledWidgetsListService(XLEntitledWidgetsListParams rqData, Action<INodeSvcT<XLEntitledWidgetsListParamsView, TEntitledWidgetsListView>> onChanged)
		: base(new TSvcType(BsType.XLEntitledWidgetsList), rqData, onChanged, null)
		{ }
	}
}
