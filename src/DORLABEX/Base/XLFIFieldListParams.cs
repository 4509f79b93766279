/*
 * Defines a flat record with a single snapshot flag that defaults to true, plus a view struct that
 * reads the flag from a handle. The view resolves the field through one static template record
 * that its static constructor creates.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
    public class XLFIFieldListParams :
        TFlatRecordT<XLFIFieldListParamsView>
    {
        public TScalar<bool> IsSnapshot;

        /// <summary>
        /// Defaults to a snapshot request.
        /// </summary>
        public XLFIFieldListParams()
            : base((ushort)EUserType.XLFIFieldListParams)
        {
            AutoInit();

            // The default is written after AutoInit, because the field does not exist before that
            // call.
            IsSnapshot.Set(true);
        }

        public override XLFIFieldListParamsView ConstructView(
                FlatHandle flatHandle)
        {
            return new XLFIFieldListParamsView(flatHandle);
        }

        public override XLFIFieldListParamsView GetView()
        {
            return new XLFIFieldListParamsView(GetHandle(false));
        }
    }

    public struct XLFIFieldListParamsView
    {
        private FlatHandle myHandle;

        /// <summary>
        /// The template's own flag is always true, but that value is never read; the view reads
        /// only the handle.
        /// </summary>
        private static XLFIFieldListParams ourRecord;

        public XLFIFieldListParamsView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        /// <summary>
        /// Reads the sender's flag through the handle.
        /// </summary>
        public TScalarView<bool> IsSnapshot =>
                ourRecord.IsSnapshot.GetRecordItemView(myHandle);

        static XLFIFieldListParamsView()
        {
            ourRecord = new XLFIFieldListParams();
        }
    }

}
