/*
 * Holds a fixed-income reference data request: nested base display parameters, a title, symbol and
 * field lists, and a process id. The record builds and registers its members by hand, under
 * explicit names, instead of calling AutoInit. It then sets defaults for the title, snapshot mode
 * and precision. The view struct reads each member back by handle through a shared template
 * record. UnitTest checks that values written into a record come back unchanged through its view.
 */
using CU.ShMem;

namespace DORLABEX.Base {
    public class XLFixedIncomeParams : TFlatRecordT<XLFixedIncomeParamsView>, IXLBaseParams
    {
        public TString Title;

        public XLFixedIncomeParams() : base((ushort)EUserType.XLFixedIncomeParams)
        {
            // Must run before the defaults below, because they write into Base and Title, which
            // ManualInit creates.
            ManualInit();

            Title.Value = "Reference Data";

            // Requests default to snapshot mode with a precision of 3.
            Base.IsSnapshot.Value = true;
            Base.Precision.Value = 3;
        }

        /// <summary>
        /// Each member is created and then registered with Add under a fixed string name; the
        /// members are exposed as properties with private setters rather than public fields.
        /// </summary>
        private void ManualInit()
        {
            Base = new XLBaseParams();
            Title = new TString();
            SymbolList = new TStringArray();
            FieldList = new TStringArray();
            ProcessID = new TScalar<int>();

            Add(Base, "Base");
            Add(Title, "Title");
            Add(SymbolList, "SymbolList");
            Add(FieldList, "FieldList");
            Add(ProcessID, "ProcessID");
        }

        public override XLFixedIncomeParamsView ConstructView(
                FlatHandle flatHandle)
        {
            return new XLFixedIncomeParamsView(flatHandle);
        }

        public override XLFixedIncomeParamsView GetView()
        {
            return new XLFixedIncomeParamsView(GetHandle(false));
        }

        /// <summary>
        /// Outside code can change Base's contents but cannot swap in another Base instance.
        /// </summary>
        public XLBaseParams Base { get; private set; }
        public TStringArray SymbolList { get; private set; }
        public TStringArray FieldList { get; private set; }
        public TScalar<int> ProcessID { get; private set; }

        private static void AnotherUnitTest()
        {
            var handle = new XLFixedIncomeParams
            {
                Base =
                {
                    Precision = { Value = 4 },
                    ShowNA = { Value = true }
                }
            }.GetHandle(true);

            var view = new XLFixedIncomeParamsView(handle);

            var v0 = view.Base;

            var v1pre = view.Base.Precision.Value;
            var v1 = v0.Precision.Value;

            var v2pre = view.Base.ShowNA.Value;
            var v2 = v0.ShowNA.Value;

            var x0 = 4 == v1pre;
            var x1 = v2pre;
            var x2 = x0 && x1;
        }

        /// <summary>
        /// Runs AnotherUnitTest first, then builds a record through nested initializers and
        /// compares each value read through GetView against what was written. It returns true only
        /// when all five checks pass.
        /// </summary>
        public static bool UnitTest()
        {
            AnotherUnitTest();

            var @params = new XLFixedIncomeParams
            {
                Base =
                {
                    DateFormat = { Value = "mm/dd/yyyy"},
                    TimeFormat = { Value = "hh:mm:ss" },
                    Precision = { Value = -1 },
                    UseReference = { Value = true }
                },
                Title = { Value = "Reference Data" }
            };
            // Overwrites the -1 set in the initializer, so check t2 expects 3; this shows that the
            // later assignment is the one the view sees.
            @params.Base.Precision.Value = 3;

            XLFixedIncomeParamsView view = @params.GetView();

            var t0 = view.Base.DateFormat.Value == "mm/dd/yyyy";
            var t1 = view.Base.TimeFormat.Value == "hh:mm:ss";
            var t2 = view.Base.Precision.Value == 3;
            var t3 = view.Base.UseReference.Value;
            var t4 = view.Title.Value == "Reference Data";

            return t0 && t1 && t2 && t3 && t4;
        }
    }

    public struct XLFixedIncomeParamsView : IXLBaseParamsView
    {
        private FlatHandle myHandle;

        private static XLFixedIncomeParams ourRecord;

        public XLFixedIncomeParamsView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        /// <summary>
        /// Base comes back as a nested view, so a chain such as view.Base.Precision reads through
        /// two levels at the same handle.
        /// </summary>
        public XLBaseParamsView Base => ourRecord.Base.GetRecordItemView(myHandle);
        public TStringView Title => ourRecord.Title.GetRecordItemView(myHandle);
        public TStringArrayView SymbolList => ourRecord.SymbolList.GetRecordItemView(myHandle);
        public TStringArrayView FieldList => ourRecord.FieldList.GetRecordItemView(myHandle);
        public TScalarView<int> ProcessID => ourRecord.ProcessID.GetRecordItemView(myHandle);

        /// <summary>
        /// Delegates text formatting to the template record, passing this view's handle so that the
        /// output reflects the viewed data.
        /// </summary>
        public override string ToString()
        {
            return ourRecord.ToString(myHandle);
        }

        static XLFixedIncomeParamsView()
        {
            ourRecord = new XLFixedIncomeParams();
        }
    }
}
