/*
 * Defines the entitled widgets list parameter record, which holds a single IsSnapshot flag, and a
 * view struct that reads the flag from a handle through one shared static record.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
    public class XLEntitledWidgetsListParams : TFlatRecordT<XLEntitledWidgetsListParamsView>
    {
        public TScalar<bool> IsSnapshot;

        public XLEntitledWidgetsListParams() : base((ushort)148)
        {
            AutoInit();
            // Set after AutoInit because the field has no initializer of its own, so a new record
            // starts with IsSnapshot false.
            IsSnapshot.Set(false);
        }

        public override XLEntitledWidgetsListParamsView ConstructView(FlatHandle flatHandle)
        {
            return new XLEntitledWidgetsListParamsView(flatHandle);
        }

        public override XLEntitledWidgetsListParamsView GetView()
        {
            return new XLEntitledWidgetsListParamsView(GetHandle(false));
        }

    };

    public struct XLEntitledWidgetsListParamsView
    {
        private FlatHandle myHandle;
        private static XLEntitledWidgetsListParams ourRecord;

        public XLEntitledWidgetsListParamsView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TScalarView<bool> IsSnapshot
        {
            get { return ourRecord.IsSnapshot.GetRecordItemView(myHandle); }
        }

        static XLEntitledWidgetsListParamsView()
        {
            ourRecord = new XLEntitledWidgetsListParams();
        }


    }
}
