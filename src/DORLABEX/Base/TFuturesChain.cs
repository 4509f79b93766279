/*
 * Defines a flat record with type code 14 for one futures chain entry, holding symbols, period,
 * delivery and expiration dates and two flags. A struct view reads each field from a handle by
 * forwarding to the same-named field of a static template record, passing the view's handle.
 */
namespace DORLABEX.Base
{
    using System;

    using CU.ShMem;

    public class TFuturesChain : TFlatRecordT<TFuturesChainView>
    {
        public TScalar<bool> IsActive;
        public TString AlternateSymbol;
        /// <summary>
        /// Dates are stored as DateTime scalars and read back through TScalarView&lt;DateTime&gt;.
        /// </summary>
        public TScalar<DateTime> DeliveryDate;
        public TScalar<DateTime> Expiration;
        public TScalar<bool> IsNewStyle;
        public TString Period;
        public TString Symbol;

        public TFuturesChain() : base((ushort) 14)
        {
            AutoInit();
        }

        public override TFuturesChainView ConstructView(FlatHandle flatHandle)
        {
            return new TFuturesChainView(flatHandle);
        }

        public override TFuturesChainView GetView()
        {
            return new TFuturesChainView(GetHandle());
        }
    }

    public struct TFuturesChainView
    {
        private FlatHandle			myHandle;
        /// <summary>
        /// One template per type, shared by all views, so the layout is built once for the type
        /// rather than once per view.
        /// </summary>
        private static TFuturesChain	ourRecord = new TFuturesChain();

        public TFuturesChainView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TScalarView<bool> IsActive
        {
            get { return ourRecord.IsActive.GetRecordItemView(myHandle); }
        }

        public TStringView AlternateSymbol
        {
            get { return ourRecord.AlternateSymbol.GetRecordItemView(myHandle); }
        }

        public TScalarView<DateTime> DeliveryDate
        {
            get { return ourRecord.DeliveryDate.GetRecordItemView(myHandle); }
        }

        public TScalarView<DateTime> Expiration
        {
            get { return ourRecord.Expiration.GetRecordItemView(myHandle); }
        }

        public TScalarView<bool> IsNewStyle
        {
            get { return ourRecord.IsNewStyle.GetRecordItemView(myHandle); }
        }

        public TStringView Period
        {
            get { return ourRecord.Period.GetRecordItemView(myHandle); }
        }

        public TStringView Symbol
        {
            get { return ourRecord.Symbol.GetRecordItemView(myHandle); }
        }
    }
}
