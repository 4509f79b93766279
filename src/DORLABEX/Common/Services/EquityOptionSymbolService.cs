/*
 * Ties the equity option symbol request to its service type code and returns a single string view,
 * the text counterpart of the numeric strike service.
 */
namespace DORLABEX.Common.Services
{
	using System;
	using CU.ShMem;
	using DORLABEX.Base;

	public class EquityOptionSymbolService : NodeSvcT<XLEquityOptionSymbolParams,
			 XLEquityOptionSymbolParamsView,
			 TStringView> // Response Type is "TString"
	{
		public EquityOptionSymbolService() : base(new TSvcType(BsType.XLEquityOptionSymbol))
		{ }

		public EquityOptionSymbolService(XLEquityOptionSymbolParams rqData, Action<INodeSvcT<XLEquityOptionSymbolParamsView, TStringView>> onChanged)
		: base(new TSvcType(BsType.XLEquityOptionSymbol), rqData, onChanged, null)
		{ }
	}
}
