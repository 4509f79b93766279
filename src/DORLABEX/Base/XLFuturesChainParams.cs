/*
 * Defines a futures-chain parameter record with a symbol, a live-contracts flag and a ChnCount
 * number. A view struct reads these from a FlatHandle through a shared template record, and the
 * constructor sets the two non-string defaults after AutoInit.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
    public struct XLFuturesChainParamsView
    {
        FlatHandle myHandle;
        static readonly XLFuturesChainParams ourRecord = new XLFuturesChainParams();

        public XLFuturesChainParamsView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TStringView Symbol => ourRecord.Symbol.GetRecordItemView(myHandle);

        public TScalarView<bool> OnlyLiveContracts => ourRecord.OnlyLiveContracts.GetRecordItemView(myHandle);

        public TScalarView<int> ChnCount => ourRecord.ChnCount.GetRecordItemView(myHandle);
    }

    public class XLFuturesChainParams : TFlatRecordT<XLFuturesChainParamsView>
    {
        public TString Symbol;
        public TScalar<bool> OnlyLiveContracts;
        public TScalar<int> ChnCount;

        public XLFuturesChainParams() : base(64)
        {
            AutoInit();

            // A new record starts with OnlyLiveContracts true and ChnCount -1, not zero, and keeps
            // those values until a caller sets others.
            OnlyLiveContracts.Set(true);
            ChnCount.Set(-1);
        }

        public override
        XLFuturesChainParamsView ConstructView(FlatHandle flatHandle)
        {
            return new XLFuturesChainParamsView(flatHandle);
        }

        public override
        XLFuturesChainParamsView GetView()
        {
            return new XLFuturesChainParamsView(base.GetHandle(false));
        }
    }
}
