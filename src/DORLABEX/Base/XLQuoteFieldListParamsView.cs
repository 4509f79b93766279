/*
 * Defines a quote-field-list parameter record with a snapshot flag and a client ID string, and a
 * view struct that reads both from a FlatHandle using a shared template record.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
    public struct XLQuoteFieldListParamsView
    {
        FlatHandle myHandle;
        static readonly XLQuoteFieldListParams ourRecord = new XLQuoteFieldListParams();

        public XLQuoteFieldListParamsView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TScalarView<bool> IsSnapshot => ourRecord.IsSnapshot.GetRecordItemView(myHandle);

        public TStringView ClientID => ourRecord.ClientID.GetRecordItemView(myHandle);
    }

    public class XLQuoteFieldListParams : TFlatRecordT<XLQuoteFieldListParamsView>
    {
        public TScalar<bool> IsSnapshot;
        public TString ClientID;

        public XLQuoteFieldListParams() : base(69)
        {
            AutoInit();

            // IsSnapshot defaults to true after AutoInit, while ClientID is left as AutoInit sets
            // it.
            IsSnapshot.Set(true);
        }

		public override
		XLQuoteFieldListParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLQuoteFieldListParamsView(flatHandle);
		}

		public override
		XLQuoteFieldListParamsView GetView()
		{
			return new XLQuoteFieldListParamsView(base.GetHandle(false));
		}
    }
}
