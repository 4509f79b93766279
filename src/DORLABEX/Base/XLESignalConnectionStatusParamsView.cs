/*
 * Defines a parameter record for a signal connection status request whose only setting is a
 * snapshot flag. A view struct reads that flag through a FlatHandle using a shared template
 * record, and GetView wraps the record's own handle in that view.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
    public struct XLESignalConnectionStatusParamsView
    {
        FlatHandle myHandle;
        static readonly XLESignalConnectionStatusParams ourRecord = new XLESignalConnectionStatusParams();

        public XLESignalConnectionStatusParamsView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TScalarView<bool> IsSnapshot => ourRecord.IsSnapshot.GetRecordItemView(myHandle);
    }

    public class XLESignalConnectionStatusParams : TFlatRecordT<XLESignalConnectionStatusParamsView>
    {
        public TScalar<bool> IsSnapshot;

        /// <summary>
        /// Unlike the entitlements and quote-field records, this constructor sets no default, so
        /// IsSnapshot keeps whatever AutoInit leaves.
        /// </summary>
        public XLESignalConnectionStatusParams() : base(90)
        {
            AutoInit();
        }

        public override
        XLESignalConnectionStatusParamsView ConstructView(FlatHandle flatHandle)
        {
            return new XLESignalConnectionStatusParamsView(flatHandle);
        }

        public override
        XLESignalConnectionStatusParamsView GetView()
        {
            return new XLESignalConnectionStatusParamsView(base.GetHandle(false));
        }
    }
}
