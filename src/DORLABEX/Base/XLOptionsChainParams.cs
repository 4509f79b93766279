/*
 * Defines an options-chain parameter record with a symbol, a live-contracts flag and an options
 * type enum. A view struct reads these three through a FlatHandle using a shared template record.
 * ConstructView wraps any handle it is given, and GetView wraps the record's own handle.
 */
using CU.ShMem;
using DORLABEX.Base.Enums;
using System;

namespace DORLABEX.Base
{
    public struct XLOptionsChainParamsView
    {
        FlatHandle myHandle;
        static readonly XLOptionsChainParams ourRecord = new XLOptionsChainParams();

        public XLOptionsChainParamsView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TStringView Symbol => ourRecord.Symbol.GetRecordItemView(myHandle);

        public TScalarView<bool> OnlyLiveContracts => ourRecord.OnlyLiveContracts.GetRecordItemView(myHandle);

        public TEnumView<EDLOptionsTypeID> Type => ourRecord.Type.GetRecordItemView(myHandle);
    }

    public class XLOptionsChainParams : TFlatRecordT<XLOptionsChainParamsView>
    {
        public TString Symbol;
        public TScalar<bool> OnlyLiveContracts;
        public TEnum<EDLOptionsTypeID> Type;

        public XLOptionsChainParams() : base(65)
        {
            // No defaults follow AutoInit here, unlike the futures-chain record, which sets
            // OnlyLiveContracts to true.
            AutoInit();
        }

        public override
        XLOptionsChainParamsView ConstructView(FlatHandle flatHandle)
        {
            return new XLOptionsChainParamsView(flatHandle);
        }

        public override
        XLOptionsChainParamsView GetView()
        {
            return new XLOptionsChainParamsView(base.GetHandle(false));
        }
    }
}
