/*
 * Wraps a single snapshot flag as a flat record for a field tree request, with a view struct that
 * reads the flag back by handle. New records start with the flag set to true, so a caller must
 * clear it to ask for anything else.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
    public class XLBCFieldTreeParams
        : TFlatRecordT<XLBCFieldTreeParamsView>
    {
        public TScalar<bool> IsSnapshot;

        public XLBCFieldTreeParams()
            : base((ushort)EUserType.XLBCFieldTreeParams)
        {
            AutoInit();

            IsSnapshot.Set(true);
        }

        public override XLBCFieldTreeParamsView ConstructView(
                FlatHandle flatHandle)
        {
            return new XLBCFieldTreeParamsView(flatHandle);
        }

        public override XLBCFieldTreeParamsView GetView()
        {
            return new XLBCFieldTreeParamsView(GetHandle(false));
        }
    }

    public struct XLBCFieldTreeParamsView
    {
        private FlatHandle myHandle;

        /// <summary>
        /// A template record shared by all views, built once by the static constructor and then
        /// asked for item views on each view's handle.
        /// </summary>
        private static XLBCFieldTreeParams ourRecord;

        public XLBCFieldTreeParamsView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TScalarView<bool> IsSnapshot =>
                ourRecord.IsSnapshot.GetRecordItemView(myHandle);

        static XLBCFieldTreeParamsView()
        {
            ourRecord = new XLBCFieldTreeParams();
        }
    }

}
