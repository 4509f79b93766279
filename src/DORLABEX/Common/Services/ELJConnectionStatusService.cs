/*
 * Ties the ELJ connection-status request to its service type code. Unlike the general connection
 * status, the answer is a single Int32 scalar rather than a variant record.
 */
namespace DORLABEX.Common.Services
{
	using System;
	using CU.ShMem;
	using DORLABEX.Base;

	public class ELJConnectionStatusService : NodeSvcT<XLELJConnectionStatusParams,
			 XLELJConnectionStatusParamsView,
			 TScalarView<Int32>> // Response Type is "TScalar"
	{
		public ELJConnectionStatusService() : base(new TSvcType(BsType.XLELJConnectionStatus))
		{ }

		public ELJConnectionStatusService(XLELJConnectionStatusParams rqData, Action<INodeSvcT<XLELJConnectionStatusParamsView, TScalarView<Int32>>> onChanged)
		: base(new TSvcType(BsType.XLELJConnectionStatus), rqData, onChanged, null)
		{ }
	}
}
