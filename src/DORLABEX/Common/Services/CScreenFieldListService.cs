/*
 * Ties the screen field-list request to its service type code and returns fields as a flat TField
 * list; the second constructor also takes the request data and a change callback.
 */
namespace DORLABEX.Common.Services
{
	using System;
	using CU.ShMem;
	using DORLABEX.Base;

	public class CScreenFieldListService : NodeSvcT<XLCScreenFieldListParams,
			 XLCScreenFieldListParamsView,
			 TFlatListView<TField, TFieldView>> // Response Type is "TFieldArray"
	{
		public CScreenFieldListService() : base(new TSvcType(BsType.XLCScreenFieldList))
		{ }

		public CScreenFieldListService(XLCScreenFieldListParams rqData, Action<INodeSvcT<XLCScreenFieldListParamsView, TFlatListView<TField, TFieldView>>> onChanged)
		: base(new TSvcType(BsType.XLCScreenFieldList), rqData, onChanged, null)
		{ }
	}
}
