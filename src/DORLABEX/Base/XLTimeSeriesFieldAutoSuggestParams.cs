/*
 * Defines autosuggest parameters for time-series fields as a flat record: a keyword, a suggestion
 * limit and a field type. The layout is the same as the autocomplete parameters, but the record is
 * registered under its own EUserType value.
 */
using DORLABEX.Base.Enums;
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLTimeSeriesFieldAutoSuggestParams : TFlatRecordT<XLTimeSeriesFieldAutoSuggestParamsView>
	{
		public TString Keyword;
		public TScalar<int> MaxNumberOfSuggestions;
		public TEnum<EDLTimeSeriesFieldTypeID> FieldType;

		public XLTimeSeriesFieldAutoSuggestParams() : base((ushort)EUserType.XLTimeSeriesFieldAutoSuggestParams)
		{
			AutoInit();
			// The suggestion limit defaults to 10; Keyword and FieldType are not set here.
			MaxNumberOfSuggestions.Set(10);
		}

		public override XLTimeSeriesFieldAutoSuggestParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLTimeSeriesFieldAutoSuggestParamsView(flatHandle);
		}

		public override XLTimeSeriesFieldAutoSuggestParamsView GetView()
		{
			return new XLTimeSeriesFieldAutoSuggestParamsView(GetHandle());
		}
	}

	public struct XLTimeSeriesFieldAutoSuggestParamsView
	{
		FlatHandle myHandle;
		/// <summary>
		/// One shared instance supplies the item views for every handle; the view itself holds only
		/// myHandle.
		/// </summary>
		static XLTimeSeriesFieldAutoSuggestParams ourRecord = new XLTimeSeriesFieldAutoSuggestParams();

		public XLTimeSeriesFieldAutoSuggestParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		public TStringView Keyword
		{
			get { return ourRecord.Keyword.GetRecordItemView(myHandle); }
		}

		public TScalarView<int> MaxNumberOfSuggestions
		{
			get { return ourRecord.MaxNumberOfSuggestions.GetRecordItemView(myHandle); }
		}

		public TEnumView<EDLTimeSeriesFieldTypeID> FieldType
		{
			get { return ourRecord.FieldType.GetRecordItemView(myHandle); }
		}
	}
}
