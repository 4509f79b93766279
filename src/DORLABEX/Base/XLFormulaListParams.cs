/*
 * Declares a flat record type for formula-list parameters and its view. The record passes its type
 * code to the base constructor and then calls AutoInit. The view, like its siblings, keeps only a
 * handle and a shared prototype built once by its static constructor, and exposes no fields.
 */
namespace DORLABEX.Base
{
    using CU.ShMem;


    public class XLFormulaListParams : TFlatRecordT<XLFormulaListParamsView>
    {
        readonly TScalar<bool> _;

        public XLFormulaListParams()
            : base((ushort)EUserType.XLFormulaListParams)
        {
            AutoInit();
        }        

        public override XLFormulaListParamsView ConstructView(FlatHandle flatHandle) 
            => new XLFormulaListParamsView(flatHandle);

        public override XLFormulaListParamsView GetView() 
            => new XLFormulaListParamsView(GetHandle(false));
    }


    public struct XLFormulaListParamsView
    {
        private FlatHandle myHandle;
        private static XLFormulaListParams ourRecord;

        public XLFormulaListParamsView(FlatHandle flatHandle)
        {
            this.myHandle = flatHandle;
        }

        static XLFormulaListParamsView()
        {
            ourRecord = new XLFormulaListParams();
        }       
    }
}
