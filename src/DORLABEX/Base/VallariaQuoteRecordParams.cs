/*
 * Keeps a symbol, a field list and a snapshot flag in a flat record. A handle-based view struct
 * reads each item through a static template instance.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLVallariaQuoteRecordParams : TFlatRecordT<XLVallariaQuoteRecordParamsView>
	{
		public TString Symbol;
		public TStringArray FieldList;
		public TScalar<bool> IsSnapshot;

		public XLVallariaQuoteRecordParams()
			: base(105)
		{
			// Several sibling records write a default after AutoInit(), but this one writes none,
			// so IsSnapshot keeps whatever value AutoInit leaves.
			AutoInit();
		}

		public override XLVallariaQuoteRecordParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLVallariaQuoteRecordParamsView(flatHandle);
		}

		public override XLVallariaQuoteRecordParamsView GetView()
		{
			return new XLVallariaQuoteRecordParamsView(GetHandle());
		}
	}

	public struct XLVallariaQuoteRecordParamsView
	{
		FlatHandle myHandle;

		static XLVallariaQuoteRecordParams ourRecord = new XLVallariaQuoteRecordParams();

		public XLVallariaQuoteRecordParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		public TStringView Symbol => ourRecord.Symbol.GetRecordItemView(myHandle);
		public TStringArrayView FieldList => ourRecord.FieldList.GetRecordItemView(myHandle);
		public TScalarView<bool> IsSnapshot => ourRecord.IsSnapshot.GetRecordItemView(myHandle);
	}
}
