/*
 * Ties the connection-details request to its service type code and a variant record response. The
 * connection-status service returns the same record view for its own code.
 */
namespace DORLABEX.Common.Services
{
	using System;
	using CU.ShMem;
	using DORLABEX.Base;

	public class ConnectionDetailsService : NodeSvcT<XLConnectionDetailsParams,
			 XLConnectionDetailsParamsView,
			 TVarRecordView> // Response Type is "TVarRecord"
	{
		public ConnectionDetailsService() : base(new TSvcType(BsType.XLConnectionDetails))
		{ }

		public ConnectionDetailsService(XLConnectionDetailsParams rqData, Action<INodeSvcT<XLConnectionDetailsParamsView, TVarRecordView>> onChanged)
		: base(new TSvcType(BsType.XLConnectionDetails), rqData, onChanged, null)
		{ }
	}
}
