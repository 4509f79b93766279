/*
 * Defines the recognition cell parameter record and a matching view struct. The record holds two
 * string arrays, a field name, two integers and a snapshot flag. Its constructor sets up its items
 * and then clears IsSnapshot. Each view property passes its own handle to the matching item of a
 * static template record and gets back a typed view into that handle's data.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLRecognitionCellParams : TFlatRecordT<XLRecognitionCellParamsView>
	{
		public TStringArray FilterList;
		public TStringArray AllFields;
		public TScalar<int> RowCount;
		public TString Field;
		public TScalar<int> Index;
		public TScalar<bool> IsSnapshot;

		public XLRecognitionCellParams()
			: base(97)
		{
			AutoInit();
			// The items have no initializers of their own, so this default is set only after
			// AutoInit() has run.
			IsSnapshot.Set(false);
		}

		public override XLRecognitionCellParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLRecognitionCellParamsView(flatHandle);
		}

		public override XLRecognitionCellParamsView GetView()
		{
			return new XLRecognitionCellParamsView(GetHandle());
		}
	}

	public struct XLRecognitionCellParamsView
	{
		FlatHandle myHandle;

		static XLRecognitionCellParams ourRecord = new XLRecognitionCellParams();

		public XLRecognitionCellParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		public TStringArrayView FilterList => ourRecord.FilterList.GetRecordItemView(myHandle);
		public TStringArrayView AllFields => ourRecord.AllFields.GetRecordItemView(myHandle);
		public TScalarView<int> RowCount => ourRecord.RowCount.GetRecordItemView(myHandle);
		public TStringView Field => ourRecord.Field.GetRecordItemView(myHandle);
		public TScalarView<int> Index => ourRecord.Index.GetRecordItemView(myHandle);
		public TScalarView<bool> IsSnapshot => ourRecord.IsSnapshot.GetRecordItemView(myHandle);
	}
}
