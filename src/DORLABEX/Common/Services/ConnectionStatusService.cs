/*
 * Ties the connection-status request to its service type code. Results arrive as a variant record,
 * sharing the response view with connection details but not with the scalar-status services.
 */
namespace DORLABEX.Common.Services
{
	using System;
	using CU.ShMem;
	using DORLABEX.Base;

	public class ConnectionStatusService : NodeSvcT<XLConnectionStatusParams,
			 XLConnectionStatusParamsView,
			 TVarRecordView> // Response Type is "TVarRecord"
	{
		public ConnectionStatusService() : base(new TSvcType(BsType.XLConnectionStatus))
		{ }

		public ConnectionStatusService(XLConnectionStatusParams rqData, Action<INodeSvcT<XLConnectionStatusParamsView, TVarRecordView>> onChanged)
		: base(new TSvcType(BsType.XLConnectionStatus), rqData, onChanged, null)
		{ }
	}
}
