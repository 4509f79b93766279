/*
 * Defines an entitlements-list parameter record holding one snapshot flag, and a view struct that
 * reads the flag from a FlatHandle through a shared template record.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
    public struct XLEntitlementsListParamsView
    {
		FlatHandle myHandle;
		static readonly XLEntitlementsListParams ourRecord = new XLEntitlementsListParams();

		public XLEntitlementsListParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		public TScalarView<bool> IsSnapshot => ourRecord.IsSnapshot.GetRecordItemView(myHandle);

    }

    public class XLEntitlementsListParams : TFlatRecordT<XLEntitlementsListParamsView>
    {
		public TScalar<bool> IsSnapshot;

        public XLEntitlementsListParams() : base(91)
        {
			AutoInit();

			// The flag is set after AutoInit, so a new record reports IsSnapshot false until a
			// caller sets it.
			IsSnapshot.Set(false);
        }

		public override
		XLEntitlementsListParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLEntitlementsListParamsView(flatHandle);
		}

		public override
		XLEntitlementsListParamsView GetView()
		{
			return new XLEntitlementsListParamsView(base.GetHandle(false));
		}
    }
}
