/*
 * Defines the flat record for a single IPA cell request (symbol, field and a snapshot flag) and
 * its view. The view keeps only a handle and reads each field through a shared prototype built
 * once by its static constructor.
 */
namespace DORLABEX.Base
{
    using CU.ShMem;


    public class XLIPACellParams : TFlatRecordT<XLIPACellParamsView>
    {
        public TString Symbol;
        public TString Field;
        public TScalar<bool> IsSnapshot;

        public XLIPACellParams()
            : base((ushort)EUserType.XLIPACellParams)
        {
            // No defaults follow AutoInit, so Symbol, Field and IsSnapshot keep whatever values
            // AutoInit gives them.
            AutoInit();
        }

        public override XLIPACellParamsView ConstructView(FlatHandle flatHandle) => new XLIPACellParamsView(flatHandle);
        public override XLIPACellParamsView GetView() => new XLIPACellParamsView(GetHandle(false));
    }


    public struct XLIPACellParamsView
    {
        private FlatHandle myHandle;
        private static XLIPACellParams ourRecord;

        public XLIPACellParamsView(FlatHandle flatHandle)
        {
            this.myHandle = flatHandle;
        }

        public TStringView Symbol => ourRecord.Symbol.GetRecordItemView(myHandle);
        public TStringView Field => ourRecord.Field.GetRecordItemView(myHandle);
        public TScalarView<bool> IsSnapshot => ourRecord.IsSnapshot.GetRecordItemView(myHandle);

        static XLIPACellParamsView()
        {
            ourRecord = new XLIPACellParams();
        }
    }
}
