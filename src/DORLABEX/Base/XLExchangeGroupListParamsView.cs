/*
 * Defines an exchange-group-list parameter record with two string lists, Codes and Counts, and one
 * variable record, HitsByPath. A view struct reads each of the three through a FlatHandle via a
 * shared template record, exposing them as their own view types. No defaults are set after
 * AutoInit.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
    public struct XLExchangeGroupListParamsView
    {
		FlatHandle myHandle;
		static readonly XLExchangeGroupListParams ourRecord = new XLExchangeGroupListParams();

		public XLExchangeGroupListParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		public TStringArrayView Codes => ourRecord.Codes.GetRecordItemView(myHandle);

		public TStringArrayView Counts => ourRecord.Counts.GetRecordItemView(myHandle);

		public TVarRecordView HitsByPath => ourRecord.HitsByPath.GetRecordItemView(myHandle);
    }

    public class XLExchangeGroupListParams : TFlatRecordT<XLExchangeGroupListParamsView>
    {
		public TStringArray Codes;
		public TStringArray Counts;
		public TVarRecord HitsByPath;

        public XLExchangeGroupListParams() : base(92)
        {
			AutoInit();
        }

		public override
		XLExchangeGroupListParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLExchangeGroupListParamsView(flatHandle);
		}

		public override
		XLExchangeGroupListParamsView GetView()
		{
			return new XLExchangeGroupListParamsView(base.GetHandle(false));
		}
    }
}
