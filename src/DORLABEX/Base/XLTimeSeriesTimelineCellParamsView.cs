/*
 * Declares two flat record layouts for timeline parameters, each paired with a struct view that
 * reads fields from a handle. Both share SymbolList, Aggregation, TimeRange, IsSnapshot and
 * TimeRefType, and the cell variant adds Index and HasFormulas. Each struct keeps only a handle
 * and resolves its properties through a static record instance created once in its static
 * constructor.
 */
using CU.ShMem;
using DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
    public class XLTimeSeriesTimelineCellParams : TFlatRecordT<XLTimeSeriesTimelineCellParamsView>
    {
        /// <summary>
        /// SymbolList, Aggregation and TimeRange are each kept as a single string. Nothing in these
        /// types splits or parses them.
        /// </summary>
        public TString SymbolList;
        public TString Aggregation;
        public TString TimeRange;
        public TScalar<bool> IsSnapshot;
        public TScalar<int> Index; 
        public TEnum<ETimeRefType> TimeRefType;
        public TScalar<bool> HasFormulas;

        public XLTimeSeriesTimelineCellParams()
            : base((ushort)0)
        {
            AutoInit();
            // TimeRefType starts at Default. The assignment comes after AutoInit because the field
            // has no initializer of its own.
            TimeRefType.Set(ETimeRefType.Default);
        }

        public override XLTimeSeriesTimelineCellParamsView ConstructView(FlatHandle flatHandle)
        {
            return new XLTimeSeriesTimelineCellParamsView(flatHandle);
        }

        public override XLTimeSeriesTimelineCellParamsView GetView()
        {
            return new XLTimeSeriesTimelineCellParamsView(GetHandle(false));
        }
    };

    public struct XLTimeSeriesTimelineCellParamsView
    {
        /// <summary>
        /// The handle is the only per-instance state, so copying the view copies just the handle,
        /// and each property read builds a fresh item view from it.
        /// </summary>
        private FlatHandle myHandle;
        private static XLTimeSeriesTimelineCellParams ourRecord;

        public XLTimeSeriesTimelineCellParamsView(FlatHandle h)
        {
            myHandle = h;
        }

        public TStringView SymbolList
        {
            get { return ourRecord.SymbolList.GetRecordItemView(myHandle); }
        }

        public TStringView Aggregation
        {
            get { return ourRecord.Aggregation.GetRecordItemView(myHandle); }
        }

        public TStringView TimeRange
        {
            get { return ourRecord.TimeRange.GetRecordItemView(myHandle); }
        }

        public TScalarView<bool> IsSnapshot
        {
            get { return ourRecord.IsSnapshot.GetRecordItemView(myHandle); }
        }

        /// <summary>
        /// Index is the one numeric field, and only the cell record and its view have it.
        /// </summary>
        public TScalarView<int> Index
        {
            get { return ourRecord.Index.GetRecordItemView(myHandle); }
        }
        
        public TEnumView<ETimeRefType> TimeRefType
        {
            get { return ourRecord.TimeRefType.GetRecordItemView(myHandle); }
        }
        
        public TScalarView<bool> HasFormulas
        {
            get { return ourRecord.HasFormulas.GetRecordItemView(myHandle); }
        }

        /// <summary>
        /// Runs once per view type, before the first property read dereferences ourRecord.
        /// </summary>
        static XLTimeSeriesTimelineCellParamsView()
        {
            ourRecord = new XLTimeSeriesTimelineCellParams();
        }
    }

    public class XLTimeSeriesTimelineParams : TFlatRecordT<XLTimeSeriesTimelineParamsView>
    {
        public TString SymbolList;
        public TString Aggregation;
        public TString TimeRange;
        public TScalar<bool> IsSnapshot;
        public TEnum<ETimeRefType> TimeRefType;

        public XLTimeSeriesTimelineParams()
            : base((ushort)0)
        {
            AutoInit();
            // The non-cell record also starts with TimeRefType at Default, assigned after
            // AutoInit.
            TimeRefType.Value = ETimeRefType.Default;
        }

        public override XLTimeSeriesTimelineParamsView ConstructView(FlatHandle flatHandle)
        {
            return new XLTimeSeriesTimelineParamsView(flatHandle);
        }

        public override XLTimeSeriesTimelineParamsView GetView()
        {
            return new XLTimeSeriesTimelineParamsView(GetHandle(false));
        }
    };

    public struct XLTimeSeriesTimelineParamsView
    {
        /// <summary>
        /// Follows the same pattern as the cell view, minus Index and HasFormulas.
        /// </summary>
        private FlatHandle myHandle;
        private static XLTimeSeriesTimelineParams ourRecord;

        public XLTimeSeriesTimelineParamsView(FlatHandle h)
        {
            myHandle = h;
        }

        public TStringView SymbolList
        {
            get { return ourRecord.SymbolList.GetRecordItemView(myHandle); }
        }

        public TStringView Aggregation
        {
            get { return ourRecord.Aggregation.GetRecordItemView(myHandle); }
        }

        public TStringView TimeRange
        {
            get { return ourRecord.TimeRange.GetRecordItemView(myHandle); }
        }

        public TScalarView<bool> IsSnapshot
        {
            get { return ourRecord.IsSnapshot.GetRecordItemView(myHandle); }
        }
        
        public TEnumView<ETimeRefType> TimeRefType
        {
            get { return ourRecord.TimeRefType.GetRecordItemView(myHandle); }
        }

        /// <summary>
        /// Builds the shared record once for this view type. It is a separate instance from the
        /// cell view's record.
        /// </summary>
        static XLTimeSeriesTimelineParamsView()
        {
            ourRecord = new XLTimeSeriesTimelineParams();
        }
    }
}
