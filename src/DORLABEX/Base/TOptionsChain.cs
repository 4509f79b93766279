/*
 * Defines a flat record with type code 15 for one options chain entry: symbol, underlier, month,
 * quarter and year numbers, the MY string, strike price, put flag and expiration. A struct view
 * reads each field from a handle by forwarding to the matching field of a static template record.
 */
namespace DORLABEX.Base
{
    using System;

    using CU.ShMem;

    public class TOptionsChain : TFlatRecordT<TOptionsChainView>
    {
        public TString Symbol;
        public TString Underlier;
        public TScalar<int> Month;
        public TScalar<int> Quarter;
        public TScalar<int> Year;
        public TString MY;
        public TScalar<double> StrikePrice;
        /// <summary>
        /// A single flag covers the put or call choice, and there is no separate call field.
        /// </summary>
        public TScalar<bool> IsPut;
        public TScalar<DateTime> Expiration;

        public TOptionsChain() : base((ushort) 15)
        {
            AutoInit();
        }

        public override TOptionsChainView ConstructView(FlatHandle flatHandle)
        {
            return new TOptionsChainView(flatHandle);
        }

        public override TOptionsChainView GetView()
        {
            return new TOptionsChainView(GetHandle());
        }
    }

    public struct TOptionsChainView
    {
        private FlatHandle			myHandle;
        /// <summary>
        /// Shared template whose fields locate data under each view's handle; each view holds only
        /// the handle.
        /// </summary>
        private static TOptionsChain	ourRecord = new TOptionsChain();

        public TOptionsChainView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        /// <summary>
        /// Every property below follows one pattern: a template field plus myHandle gives a view of
        /// that item.
        /// </summary>
        public TStringView Symbol
        {
            get { return ourRecord.Symbol.GetRecordItemView(myHandle); }
        }

        public TStringView Underlier
        {
            get { return ourRecord.Underlier.GetRecordItemView(myHandle); }
        }

        public TScalarView<int> Month
        {
            get { return ourRecord.Month.GetRecordItemView(myHandle); }
        }

        public TScalarView<int> Quarter
        {
            get { return ourRecord.Quarter.GetRecordItemView(myHandle); }
        }

        public TScalarView<int> Year
        {
            get { return ourRecord.Year.GetRecordItemView(myHandle); }
        }

        public TStringView MY
        {
            get { return ourRecord.MY.GetRecordItemView(myHandle); }
        }

        public TScalarView<double> StrikePrice
        {
            get { return ourRecord.StrikePrice.GetRecordItemView(myHandle); }
        }

        public TScalarView<bool> IsPut
        {
            get { return ourRecord.IsPut.GetRecordItemView(myHandle); }
        }

        public TScalarView<DateTime> Expiration
        {
            get { return ourRecord.Expiration.GetRecordItemView(myHandle); }
        }
    }
}
