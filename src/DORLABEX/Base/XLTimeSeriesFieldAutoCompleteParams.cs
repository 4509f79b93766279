/*
 * Defines autocomplete parameters for time-series fields as a flat record: a keyword, a suggestion
 * limit and a field type. A view struct reads them from a record reached through a FlatHandle.
 */
using DORLABEX.Base.Enums;
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLTimeSeriesFieldAutoCompleteParams : TFlatRecordT<XLTimeSeriesFieldAutoCompleteParamsView>
	{
		public TString Keyword;
		public TScalar<int> MaxNumberOfSuggestions;
		public TEnum<EDLTimeSeriesFieldTypeID> FieldType;

		public XLTimeSeriesFieldAutoCompleteParams() : base((ushort)EUserType.XLTimeSeriesFieldAutoCompleteParams)
		{
			AutoInit();
			// The suggestion limit defaults to 10; Keyword and FieldType are not set here.
			MaxNumberOfSuggestions.Set(10);
		}

		public override XLTimeSeriesFieldAutoCompleteParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLTimeSeriesFieldAutoCompleteParamsView(flatHandle);
		}

		public override XLTimeSeriesFieldAutoCompleteParamsView GetView()
		{
			return new XLTimeSeriesFieldAutoCompleteParamsView(GetHandle());
		}
	}

	public struct XLTimeSeriesFieldAutoCompleteParamsView
	{
		FlatHandle myHandle;
		/// <summary>
		/// One shared instance supplies the item views for every handle; the view itself holds only
		/// myHandle.
		/// </summary>
		static XLTimeSeriesFieldAutoCompleteParams ourRecord = new XLTimeSeriesFieldAutoCompleteParams();

		public XLTimeSeriesFieldAutoCompleteParamsView(FlatHandle flatHandle)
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
