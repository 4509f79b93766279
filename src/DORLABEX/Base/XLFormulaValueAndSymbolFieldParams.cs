/*
 * Defines a flat record pairing a list of symbol-field strings with a matrix of variant values,
 * plus the view struct that reads both by handle. It also declares a formula value parameter type
 * that differs from XLFormulaValueParams only in the user type it passes to the base constructor.
 */
using CU.ShMem;

using DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
    /// <summary>
    /// Both members come from AutoInit with no defaults, so a new instance has nothing set until
    /// the caller fills it.
    /// </summary>
    public class TFormulaValueAndSymbolField
        : TFlatRecordT<TFormulaValueAndSymbolFieldView>
    {
        public TStringArray SymbolFieldList;
        public TVarMatrix Values;

        public TFormulaValueAndSymbolField()
            : base((ushort)EUserType.TFormulaValueAndSymbolField)
        {
            AutoInit();
        }

        public override TFormulaValueAndSymbolFieldView ConstructView(
                FlatHandle flatHandle)
        {
            return new TFormulaValueAndSymbolFieldView(flatHandle);
        }

        public override TFormulaValueAndSymbolFieldView GetView()
        {
            return new TFormulaValueAndSymbolFieldView(GetHandle(false));
        }
    }

    public struct TFormulaValueAndSymbolFieldView
    {
        private FlatHandle myHandle;

        /// <summary>
        /// A template record built once per view type; each property resolves its item through it
        /// at this view's handle.
        /// </summary>
        private static TFormulaValueAndSymbolField ourRecord;

        public TFormulaValueAndSymbolFieldView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TStringArrayView SymbolFieldList =>
                ourRecord.SymbolFieldList.GetRecordItemView(myHandle);

        public TVarMatrixView Values => ourRecord.Values.GetRecordItemView(myHandle);

        static TFormulaValueAndSymbolFieldView()
        {
            ourRecord = new TFormulaValueAndSymbolField();
        }
    }

    /// <summary>
    /// Adds no members of its own; only the user type it passes down sets it apart from the base
    /// parameter class.
    /// </summary>
    public class XLFormulaValueAndSymbolFieldParams
        : XLFormulaValueParams
    {
        public XLFormulaValueAndSymbolFieldParams()
            : base(EUserType.XLFormulaValueAndSymbolFieldParams)
        {
        }
    }

}
