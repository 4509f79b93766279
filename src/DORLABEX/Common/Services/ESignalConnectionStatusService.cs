/*
 * Ties a second connection-status request to its own service type code and answers with an Int32
 * scalar, like the ELJ status service. The two constructors differ only in supplying request data
 * and a callback.
 */
namespace DORLABEX.Common.Services
{
	using System;
	using CU.ShMem;
	using DORLABEX.Base;

	public class ESignalConnectionStatusService : NodeSvcT<XLESignalConnectionStatusParams,
			 XLESignalConnectionStatusParamsView,
			 TScalarView<Int32>> // Response Type is "TScalar"
	{
		public ESignalConnectionStatusService() : base(new TSvcType(BsType.XLESignalConnectionStatus))
		{ }

		public ESignalConnectionStatusService(XLESignalConnectionStatusParams rqData, Action<INodeSvcT<XLESignalConnectionStatusParamsView, TScalarView<Int32>>> onChanged)
		: base(new TSvcType(BsType.XLESignalConnectionStatus), rqData, onChanged, null)
		{ }
	}
}
