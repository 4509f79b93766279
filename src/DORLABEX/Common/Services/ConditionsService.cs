/*
 * Ties the conditions request to its service type code and returns the result as a string array
 * view; construction follows the same two-constructor pattern as the other services.
 */
namespace DORLABEX.Common.Services
{
	using System;
	using CU.ShMem;
	using DORLABEX.Base;

	public class ConditionsService : NodeSvcT<XLConditionsParams,
			 XLConditionsParamsView,
			 TStringArrayView> // Response Type is "TStringArray"
	{
		public ConditionsService() : base(new TSvcType(BsType.XLConditions))
		{ }

		public ConditionsService(XLConditionsParams rqData, Action<INodeSvcT<XLConditionsParamsView, TStringArrayView>> onChanged)
		: base(new TSvcType(BsType.XLConditions), rqData, onChanged, null)
		{ }
	}
}
