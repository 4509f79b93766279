/*
 * Defines the flat record for formula parameters (a formula string array, time-series parameters
 * and a key) together with its handle-based view. The record can hand out a view in three ways:
 * for a given handle, for its own handle, or by resolving the link stored at its slot inside an
 * enclosing record whose handle is passed in. The view reads each field through the shared
 * prototype and also exposes its raw handle and a pointer built from it.
 */
namespace DORLABEX.Base
{
    using CU.ShMem;


    public class XLFormulaValueParams : TFlatRecordT<XLFormulaValueParamsView>
    {
        public TStringArray Formulas;

        public XLTimeSeriesParams TimeSeriesParams;

        public TString Key;


        public XLFormulaValueParams()
            : this(EUserType.XLFormulaValueParams)
        {
        }

        /// <summary>
        /// Protected so that derived record types can reuse this field layout under their own type
        /// code; the public constructor supplies the default code.
        /// </summary>
        protected XLFormulaValueParams(EUserType type)
            : base((ushort)type)
        {
            AutoInit();
        }

        public override XLFormulaValueParamsView ConstructView(FlatHandle flatHandle)
            => new XLFormulaValueParamsView(flatHandle);

        public override XLFormulaValueParamsView GetView()
            => new XLFormulaValueParamsView(GetHandle(false));

        public XLFormulaValueParamsView GetRecordItemView(FlatHandle rootHandle)
            => new XLFormulaValueParamsView(ResolveRecordLinkHandle(rootHandle));
    }


    public struct XLFormulaValueParamsView
    {
        private FlatHandle myHandle;
        private static XLFormulaValueParams ourRecord;

        public XLFormulaValueParamsView(FlatHandle flatHandle)
        {
            this.myHandle = flatHandle;
        }

        public TStringArrayView Formulas =>
            ourRecord.Formulas.GetRecordItemView(myHandle);

        public XLTimeSeriesParamsView TimeSeriesParams =>
            ourRecord.TimeSeriesParams.GetRecordItemView(myHandle);

        public TStringView Key =>
            ourRecord.Key.GetRecordItemView(myHandle);

        public FlatHandle FlatHandle => myHandle;
        public FlatPtr FlatPtr => new FlatPtr(myHandle);

        static XLFormulaValueParamsView()
        {
            ourRecord = new XLFormulaValueParams();
        }
    }
}
