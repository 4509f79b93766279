/*
 * Declares the parameter record for one waterfall cell, holding symbols, a field, a row and a set
 * of filters. Its view holds a FlatHandle and resolves each of its ten properties with one
 * GetRecordItemView call on the matching field of a shared static XLWaterfallCellParams. Each view
 * property depends on a record field of the same name, so the two types are changed together.
 */
using CU.ShMem;
namespace DORLABEX.Base
{
    public class XLWaterfallCellParams : TFlatRecordT<XLWaterfallCellParamsView>
    {
        public override XLWaterfallCellParamsView ConstructView(FlatHandle flatHandle)
        {
            return new XLWaterfallCellParamsView(flatHandle);
        }

        public override XLWaterfallCellParamsView GetView()
        {
            return new XLWaterfallCellParamsView(GetHandle());
        }

        /// <summary>
        /// Only AutoInit runs; unlike the time-series record, no field gets a default value here.
        /// </summary>
        public XLWaterfallCellParams() : base(142)
        {
            AutoInit();
        }

        public TStringArray Symbols;
        public TString Field;
        public TScalar<int> Row;
        public TString PriceFilter;
        public TString ValueFilter;
        public TString SizeFilter;
        public TString BrokerIDFilter;
        public TScalar<int> TypeFilter;
        public TStringArray ConditionsFilter;
        public TString ConditionsLogic;
    }
    public struct XLWaterfallCellParamsView
    {
        private readonly FlatHandle myHandle;

        public XLWaterfallCellParamsView(
            FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TStringArrayView Symbols => ourRecord.Symbols.GetRecordItemView(myHandle);

        public TStringView Field => ourRecord.Field.GetRecordItemView(myHandle);

        public TScalarView<int> Row => ourRecord.Row.GetRecordItemView(myHandle);

        public TStringView PriceFilter => ourRecord.PriceFilter.GetRecordItemView(myHandle);

        public TStringView ValueFilter => ourRecord.ValueFilter.GetRecordItemView(myHandle);

        public TStringView SizeFilter => ourRecord.SizeFilter.GetRecordItemView(myHandle);

        public TStringView BrokerIDFilter => ourRecord.BrokerIDFilter.GetRecordItemView(myHandle);

        public TScalarView<int> TypeFilter => ourRecord.TypeFilter.GetRecordItemView(myHandle);

        public TStringArrayView ConditionsFilter => ourRecord.ConditionsFilter.GetRecordItemView(myHandle);

        public TStringView ConditionsLogic => ourRecord.ConditionsLogic.GetRecordItemView(myHandle);
        /// <summary>
        /// Built once for the struct type and used only to look up each field at the view's handle.
        /// </summary>
        private static readonly XLWaterfallCellParams ourRecord = new XLWaterfallCellParams();

    }
}
