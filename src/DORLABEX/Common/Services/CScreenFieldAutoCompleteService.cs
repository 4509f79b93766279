/*
 * Ties the field auto-complete request to its service type code and a dedicated auto-complete
 * view. A service is built either with no request data or with request data and a change callback;
 * everything else comes from NodeSvcT.
 */
namespace DORLABEX.Common.Services
{
	using System;
	using CU.ShMem;
	using DORLABEX.Base;

	public class CScreenFieldAutoCompleteService : NodeSvcT<XLCScreenFieldAutoCompleteParams,
			 XLCScreenFieldAutoCompleteParamsView,
			 TFieldAutoCompleteView> // Response Type is "TFieldAutoComplete"
	{
		public CScreenFieldAutoCompleteService() : base(new TSvcType(BsType.XLCScreenFieldAutoComplete))
		{ }

		public CScreenFieldAutoCompleteService(XLCScreenFieldAutoCompleteParams rqData, Action<INodeSvcT<XLCScreenFieldAutoCompleteParamsView, TFieldAutoCompleteView>> onChanged)
		: base(new TSvcType(BsType.XLCScreenFieldAutoComplete), rqData, onChanged, null)
		{ }
	}
}
