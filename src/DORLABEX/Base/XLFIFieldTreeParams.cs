/*
 * Wraps a single snapshot flag as a flat record for a fixed-income field tree request, with a view
 * struct that reads it back by handle. The constructor sets the flag to true, so every new request
 * is a snapshot until the caller changes it.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
    public class XLFIFieldTreeParams
        : TFlatRecordT<XLFIFieldTreeParamsView>
    {
        public TScalar<bool> IsSnapshot;

        public XLFIFieldTreeParams()
            : base((ushort)EUserType.XLFIFieldTreeParams)
        {
            AutoInit();

            IsSnapshot.Set(true);
        }

        public override XLFIFieldTreeParamsView ConstructView(
                FlatHandle flatHandle)
        {
            return new XLFIFieldTreeParamsView(flatHandle);
        }

        public override XLFIFieldTreeParamsView GetView()
        {
            return new XLFIFieldTreeParamsView(GetHandle(false));
        }
    }

    public struct XLFIFieldTreeParamsView
    {
        private FlatHandle myHandle;

        /// <summary>
        /// A shared template record, built once by the static constructor, whose member resolves
        /// the flag for any view's handle.
        /// </summary>
        private static XLFIFieldTreeParams ourRecord;

        public XLFIFieldTreeParamsView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TScalarView<bool> IsSnapshot =>
                ourRecord.IsSnapshot.GetRecordItemView(myHandle);

        static XLFIFieldTreeParamsView()
        {
            ourRecord = new XLFIFieldTreeParams();
        }
    }

}
