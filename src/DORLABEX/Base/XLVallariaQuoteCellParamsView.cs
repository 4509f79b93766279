/*
 * Defines a quote-cell parameter record with a symbol, a field name and a snapshot flag.
 * ConstructView wraps a given FlatHandle in the matching view type, and GetView wraps the record's
 * own handle.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
    // The view XLVallariaQuoteCellParamsView is built from XLVallariaQuoteCellParamsView.ViewStruct.cs, the fuller copy.

    public class XLVallariaQuoteCellParams : TFlatRecordT<XLVallariaQuoteCellParamsView>
    {
        public TString Symbol;
        public TString Field;
        public TScalar<bool> IsSnapshot;

        public XLVallariaQuoteCellParams() : base(101)
        {
            AutoInit();
        }

        public override XLVallariaQuoteCellParamsView ConstructView(FlatHandle flatHandle)
        {
            return new XLVallariaQuoteCellParamsView(flatHandle);
        }

        public override XLVallariaQuoteCellParamsView GetView()
        {
            return new XLVallariaQuoteCellParamsView(base.GetHandle(false));
        }
    }
}
