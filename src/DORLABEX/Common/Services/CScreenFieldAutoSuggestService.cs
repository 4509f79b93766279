/*
 * Ties the field auto-suggest request to its service type code. Unlike auto-complete, suggestions
 * arrive as a flat list of TField entries rather than in a dedicated view.
 */
namespace DORLABEX.Common.Services
{
	using System;
	using CU.ShMem;
	using DORLABEX.Base;

	public class CScreenFieldAutoSuggestService : NodeSvcT<XLCScreenFieldAutoSuggestParams,
			 XLCScreenFieldAutoSuggestParamsView,
			 TFlatListView<TField, TFieldView>> // Response Type is "TFieldArray"
	{
		public CScreenFieldAutoSuggestService() : base(new TSvcType(BsType.XLCScreenFieldAutoSuggest))
		{ }

		public CScreenFieldAutoSuggestService(XLCScreenFieldAutoSuggestParams rqData, Action<INodeSvcT<XLCScreenFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>>> onChanged)
		: base(new TSvcType(BsType.XLCScreenFieldAutoSuggest), rqData, onChanged, null)
		{ }
	}
}
