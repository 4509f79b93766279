/*
 * Stores a keyword and a maximum suggestion count as a flat record, paired with a view struct that
 * reads both from a handle. It has the same shape and default as the auto-suggest record but
 * passes a different base value.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLVallariaTimeSeriesFieldAutoCompleteParams : TFlatRecordT<XLVallariaTimeSeriesFieldAutoCompleteParamsView>
	{
		public TString Keyword;
		public TScalar<int> MaxNumberOfSuggestions;

		public XLVallariaTimeSeriesFieldAutoCompleteParams()
			: base(110)
		{
			AutoInit();
			// The limit defaults to 10 when the caller sets none.
			MaxNumberOfSuggestions.Set(10);
		}

		public override XLVallariaTimeSeriesFieldAutoCompleteParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLVallariaTimeSeriesFieldAutoCompleteParamsView(flatHandle);
		}

		public override XLVallariaTimeSeriesFieldAutoCompleteParamsView GetView()
		{
			return new XLVallariaTimeSeriesFieldAutoCompleteParamsView(GetHandle());
		}
	}

	public struct XLVallariaTimeSeriesFieldAutoCompleteParamsView
	{
		FlatHandle myHandle;

		static XLVallariaTimeSeriesFieldAutoCompleteParams ourRecord = new XLVallariaTimeSeriesFieldAutoCompleteParams();

		public XLVallariaTimeSeriesFieldAutoCompleteParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		public TStringView Keyword => ourRecord.Keyword.GetRecordItemView(myHandle);
		public TScalarView<int> MaxNumberOfSuggestions => ourRecord.MaxNumberOfSuggestions.GetRecordItemView(myHandle);
	}
}
