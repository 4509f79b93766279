/*
 * Carries a list of symbols, a list of fields and a snapshot flag as a flat record. Its view
 * struct exposes the same three items over any handle.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLVallariaQuoteTableParams : TFlatRecordT<XLVallariaQuoteTableParamsView>
	{
		public TStringArray SymbolList;
		public TStringArray FieldList;
		public TScalar<bool> IsSnapshot;

		public XLVallariaQuoteTableParams()
			: base(106)
		{
			AutoInit();
		}

		public override XLVallariaQuoteTableParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLVallariaQuoteTableParamsView(flatHandle);
		}

		public override XLVallariaQuoteTableParamsView GetView()
		{
			return new XLVallariaQuoteTableParamsView(GetHandle());
		}
	}

	public struct XLVallariaQuoteTableParamsView
	{
		FlatHandle myHandle;

		/// <summary>
		/// This is built once for the view type, including its constructor's AutoInit(). Every view
		/// shares it and differs only by handle.
		/// </summary>
		static XLVallariaQuoteTableParams ourRecord = new XLVallariaQuoteTableParams();

		public XLVallariaQuoteTableParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		public TStringArrayView SymbolList => ourRecord.SymbolList.GetRecordItemView(myHandle);
		public TStringArrayView FieldList => ourRecord.FieldList.GetRecordItemView(myHandle);
		public TScalarView<bool> IsSnapshot => ourRecord.IsSnapshot.GetRecordItemView(myHandle);
	}
}
