/*
 * Defines a flat record TZ that nests two TY records and one TX beside a flag. Its view has nested
 * properties that return TYView and TXView, each resolved under the view's own handle. UnitTest
 * writes the flag and both TY names, then reads them back through the view.
 */
namespace DORLABEX.Base
{
    using CU.ShMem;
    using CU.Core;

    public class TZ : TFlatRecordT<TZView>
    {
        public TScalar<bool> Flag;
        public TY M1;
        public TY M2;
        public TX M3;

        public TZ() : base((ushort) 0)
        {
            AutoInit();
        }

        public override TZView GetView()
        {
            return new TZView(PeekPtr());
        }

        public override TZView ConstructView(FlatHandle flatHandle)
        {
            return new TZView(flatHandle);
        }

        public static bool UnitTest()
        {
            var p = new TZ();
            p.Flag.Value = true;
            p.M1.Name.Value = "x1Name";
            p.M2.Name.Value = "x2Name";

            TZView pV = p.GetView();
            bool t1 = pV.Flag.Value == p.Flag.Value;
            bool t2 = pV.M1.Name.Value == p.M1.Name.Value;
            // M3 and the other TY fields are left unset and are not checked.
            bool t3 = pV.M2.Name.Value == p.M2.Name.Value;

            return t1 && t2 && t3;
        }
    }

    public struct TZView
    {
        private static TZ ourRecord = new TZ();

        private FlatHandle myHandle;

        public TZView(FlatPtr ptr)
        {
            myHandle = ptr.Handle;
        }

        public TZView(FlatHandle handle)
        {
            myHandle = handle;
        }

        public TScalarView<bool> Flag
        {
            get { return ourRecord.Flag.GetRecordItemView(myHandle); }
        }

        public TYView M1
        {
            // TY.GetRecordItemView finds M1's position inside the record at myHandle; M2 does the
            // same for its own member.
            get { return ourRecord.M1.GetRecordItemView(myHandle); }
        }

        public TYView M2
        {
            get { return ourRecord.M2.GetRecordItemView(myHandle); }
        }

        public TXView M3
        {
            get { return ourRecord.M3.GetRecordItemView(myHandle); }
        }
    }
}
