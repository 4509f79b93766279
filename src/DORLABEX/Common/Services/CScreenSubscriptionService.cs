/*
 * Ties the subscription request to its service type code and reads the reply through an Int32
 * scalar view; the constructors either omit or supply request data and a change callback.
 */
namespace DORLABEX.Common.Services
{
	using System;
	using CU.ShMem;
	using DORLABEX.Base;

	public class CScreenSubscriptionService : NodeSvcT<XLCScreenSubscriptionParams,
			 XLCScreenSubscriptionParamsView,
			 TScalarView<Int32>> // Response Type is "null"
	{
		public CScreenSubscriptionService() : base(new TSvcType(BsType.XLCScreenSubscription))
		{ }

		public CScreenSubscriptionService(XLCScreenSubscriptionParams rqData, Action<INodeSvcT<XLCScreenSubscriptionParamsView, TScalarView<Int32>>> onChanged)
		: base(new TSvcType(BsType.XLCScreenSubscription), rqData, onChanged, null)
		{ }
	}
}
