/*
 * Defines a quote-field-tree parameter record whose only setting is a snapshot flag, and a view
 * struct that reads it from a FlatHandle through a shared template record.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
    public struct XLQuoteFieldTreeParamsView
    {
        FlatHandle myHandle;
        static readonly XLQuoteFieldTreeParams ourRecord = new XLQuoteFieldTreeParams();

        public XLQuoteFieldTreeParamsView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TScalarView<bool> IsSnapshot => ourRecord.IsSnapshot.GetRecordItemView(myHandle);
    }

    public class XLQuoteFieldTreeParams : TFlatRecordT<XLQuoteFieldTreeParamsView>
    {
        public TScalar<bool> IsSnapshot;
        
        public XLQuoteFieldTreeParams() : base(70)
        {
            AutoInit();

            // New records start with IsSnapshot true, as the quote-field-list record does.
            IsSnapshot.Set(true);
        }

		public override
		XLQuoteFieldTreeParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLQuoteFieldTreeParamsView(flatHandle);
		}

		public override
		XLQuoteFieldTreeParamsView GetView()
		{
			return new XLQuoteFieldTreeParamsView(base.GetHandle(false));
		}
    }
}
