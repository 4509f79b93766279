/*
 * Stores a keyword and a suggestion limit as a flat record, with a view struct that reads both
 * items from any handle through a static template record.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLVallariaTimeSeriesFieldAutoSuggestParams : TFlatRecordT<XLVallariaTimeSeriesFieldAutoSuggestParamsView>
	{
		public TString Keyword;
		public TScalar<int> MaxNumberOfSuggestions;

		public XLVallariaTimeSeriesFieldAutoSuggestParams()
			: base(109)
		{
			AutoInit();
			// AutoInit() runs first, and this call then gives the limit its default of 10.
			MaxNumberOfSuggestions.Set(10);
		}

		public override XLVallariaTimeSeriesFieldAutoSuggestParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLVallariaTimeSeriesFieldAutoSuggestParamsView(flatHandle);
		}

		public override XLVallariaTimeSeriesFieldAutoSuggestParamsView GetView()
		{
			return new XLVallariaTimeSeriesFieldAutoSuggestParamsView(GetHandle());
		}
	}

	public struct XLVallariaTimeSeriesFieldAutoSuggestParamsView
	{
		FlatHandle myHandle;

		static XLVallariaTimeSeriesFieldAutoSuggestParams ourRecord = new XLVallariaTimeSeriesFieldAutoSuggestParams();

		public XLVallariaTimeSeriesFieldAutoSuggestParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		/// <summary>
		/// The view holds no data of its own, and both properties read from the handle passed at
		/// construction.
		/// </summary>
		public TStringView Keyword => ourRecord.Keyword.GetRecordItemView(myHandle);
		public TScalarView<int> MaxNumberOfSuggestions => ourRecord.MaxNumberOfSuggestions.GetRecordItemView(myHandle);
	}
}
