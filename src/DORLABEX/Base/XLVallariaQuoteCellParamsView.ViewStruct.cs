/*
 * A view over a handle that reads symbol, field and snapshot flag through a static
 * XLVallariaQuoteCellParams template, whose items supply the typed views.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
	public struct XLVallariaQuoteCellParamsView
	{
		FlatHandle myHandle;

		static XLVallariaQuoteCellParams ourRecord = new XLVallariaQuoteCellParams();

		public XLVallariaQuoteCellParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		public TStringView Symbol => ourRecord.Symbol.GetRecordItemView(myHandle);
		public TStringView Field => ourRecord.Field.GetRecordItemView(myHandle);
		public TScalarView<bool> IsSnapshot => ourRecord.IsSnapshot.GetRecordItemView(myHandle);
	}
}
