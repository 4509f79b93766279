/*
 * Ties the entitlements-list request to its service type code and returns entitlements as a
 * variant record, not the dedicated list view used for entitled widgets.
 */
namespace DORLABEX.Common.Services
{
	using System;
	using CU.ShMem;
	using DORLABEX.Base;

	public class EntitlementsListService : NodeSvcT<XLEntitlementsListParams,
			 XLEntitlementsListParamsView,
			 TVarRecordView> // Response Type is "TVarRecord"
	{
		public EntitlementsListService() : base(new TSvcType(BsType.XLEntitlementsList))
		{ }

		public EntitlementsListService(XLEntitlementsListParams rqData, Action<INodeSvcT<XLEntitlementsListParamsView, TVarRecordView>> onChanged)
		: base(new TSvcType(BsType.XLEntitlementsList), rqData, onChanged, null)
		{ }
	}
}
