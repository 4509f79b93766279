/*
 * Ties the default-field-list request to its service type code and a flat list of TField entries.
 * The field-list and auto-suggest services use the same response shape, and the two constructors
 * follow the same pattern as the other services.
 */
namespace DORLABEX.Common.Services
{
	using System;
	using CU.ShMem;
	using DORLABEX.Base;

	public class CScreenDefaultFieldListService : NodeSvcT<XLCScreenDefaultFieldListParams,
			 XLCScreenDefaultFieldListParamsView,
			 TFlatListView<TField, TFieldView>> // Response Type is "TFieldArray"
	{
		public CScreenDefaultFieldListService() : base(new TSvcType(BsType.XLCScreenDefaultFieldList))
		{ }

		public CScreenDefaultFieldListService(XLCScreenDefaultFieldListParams rqData, Action<INodeSvcT<XLCScreenDefaultFieldListParamsView, TFlatListView<TField, TFieldView>>> onChanged)
		: base(new TSvcType(BsType.XLCScreenDefaultFieldList), rqData, onChanged, null)
		{ }
	}
}
