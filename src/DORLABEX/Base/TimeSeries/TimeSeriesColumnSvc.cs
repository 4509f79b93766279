/*
 * Defines the time-series column service, type number 263. TimeSeriesColumnRq is the flat request
 * record, holding the symbol, field, snapshot flag, aggregation, time range and time reference
 * type. TimeSeriesColumnRqView reads those fields from a FlatHandle. The reply is a data column
 * keyed by DateTime. TimeSeriesColumnReplyBuilder creates that column on demand from a value type
 * and then deletes or merges values per bar time. The link base pairs the request view with this
 * builder and carries no info payload.
 */
using System;
using CU.ShMem;
using DORLABEX.Base.Enums;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base.TimeSeries
{
    public class TimeSeriesColumnRq : TFlatRecordT<TimeSeriesColumnRqView>
    {
        public TString Symbol;
        public TString Field;
        public TScalar<bool> IsSnapshot;
        public TEnum<EAggregation> Aggregation;
        public TScalar<int> AggregationCount;
        public TScalar<DateTime> BeginTime;
        public TScalar<DateTime> EndTime;
        public TScalar<ETimeRefType> TimeRefType;

        public TimeSeriesColumnRq() : base(0)
        {
            AutoInit();
        }

        public override TimeSeriesColumnRqView ConstructView(FlatHandle flatHandle)
        {
            return new TimeSeriesColumnRqView(flatHandle);
        }

        public override TimeSeriesColumnRqView GetView()
        {
            return ConstructView(GetHandle(false));
        }
    }

    public struct TimeSeriesColumnRqView
    {
        private FlatHandle myHandle;
        /// <summary>
        /// A single request instance, created once in the static constructor and shared by every
        /// view. The view uses it only to call GetRecordItemView with its own handle, which yields
        /// each field's item inside the record the handle points to.
        /// </summary>
        private static TimeSeriesColumnRq ourRq;

        static TimeSeriesColumnRqView()
        {
            ourRq = new TimeSeriesColumnRq();
        }

        public TimeSeriesColumnRqView(FlatHandle h)
        {
            myHandle = h;
        }

        public TStringView Symbol => ourRq.Symbol.GetRecordItemView(myHandle);
        public TStringView Field => ourRq.Field.GetRecordItemView(myHandle);
        public TScalarView<bool> IsSnapshot => ((TFlatObjectT<TScalarView<bool>>)ourRq.IsSnapshot).GetRecordItemView(myHandle);
        public TEnumView<EAggregation> Aggregation => ourRq.Aggregation.GetRecordItemView(myHandle);
        public TScalarView<int> AggregationCount => ((TFlatObjectT<TScalarView<int>>)ourRq.AggregationCount).GetRecordItemView(myHandle);
        public TScalarView<DateTime> BeginTime => ((TFlatObjectT<TScalarView<DateTime>>)ourRq.BeginTime).GetRecordItemView(myHandle);
        public TScalarView<DateTime> EndTime => ((TFlatObjectT<TScalarView<DateTime>>)ourRq.EndTime).GetRecordItemView(myHandle);
        public TScalarView<ETimeRefType> TimeRefType => ((TFlatObjectT<TScalarView<ETimeRefType>>)ourRq.TimeRefType).GetRecordItemView(myHandle);
    }

    public class TimeSeriesColumnReplyBuilder : TFlatObjectProxyT<DataColumnViewT<DateTime, DateTime, DateTime>>, ITimeSeriesColumnReplyBuilder
    {
        private string myName;
        private IDataColumnT<DateTime, DateTime, DateTime> myData;
        private static TDataColumnFactory<DateTime, DateTime, DateTime> ourDataFactory;

        static TimeSeriesColumnReplyBuilder()
        {
            ourDataFactory = new TDataColumnFactory<DateTime, DateTime, DateTime>();
        }

        /// <summary>
        /// The inner flat object starts out null and is attached only by a successful InitReply, so
        /// the builder has no column data before then.
        /// </summary>
        public TimeSeriesColumnReplyBuilder() : base((IFlatObject)null, false)
        {
            myName = null;
        }

        public TimeSeriesColumnReplyBuilder(string fieldName) : base((IFlatObject)null, false)
        {
            myName = fieldName;
        }

        /// <summary>
        /// On the first call, a non-null fieldName replaces the constructor's name and the factory
        /// builds a column for valueType. It returns false if the factory result is null or not
        /// keyed by DateTime. Once a column exists, later calls ignore fieldName and only report
        /// whether the existing column holds valueType. For example, after
        /// InitReply(typeof(double), "Close"), a call to InitReply(typeof(string)) changes nothing
        /// and returns the IsValueType result.
        /// </summary>
        public bool InitReply(Type valueType, string fieldName = null)
        {
            if (myData != null)
                return ((IDataColumn)myData).IsValueType(valueType);

            if (fieldName != null)
                myName = fieldName;

            myData = ourDataFactory.ByType(myName, valueType) as IDataColumnT<DateTime, DateTime, DateTime>;
            if (myData == null)
                return false;

            SetInner((IFlatObject)myData, true);
            return true;
        }

        public bool InitReply<T>(string fieldName = null)
        {
            return InitReply(typeof(T), fieldName);
        }

        /// <summary>
        /// Delete, DeleteAll and Merge all dereference myData, so InitReply must have returned true
        /// first.
        /// </summary>
        public bool Delete(DateTime barTime)
        {
            return myData.Remove(barTime);
        }

        public void DeleteAll()
        {
            ((IDataColumn)myData).RemoveAll();
        }

        /// <summary>
        /// Hands the boxed value to the column's ReplaceObj keyed by barTime and returns its
        /// result, so the object's type should match the value type chosen in InitReply.
        /// </summary>
        public bool Merge(DateTime barTime, object objValue)
        {
            return ((IDataColumn)myData).ReplaceObj<DateTime>(barTime, objValue);
        }
    }

    /// <summary>
    /// Reply-side reader that interprets a handle as the DateTime-keyed column the builder
    /// produced.
    /// </summary>
    public struct TimeSeriesColumnReplyView
    {
        private FlatHandle myHandle;

        public TimeSeriesColumnReplyView(FlatHandle h)
        {
            myHandle = h;
        }

        /// <summary>
        /// Builds a new view struct over the same handle on every access, so nothing is cached
        /// between reads.
        /// </summary>
        public DataColumnViewT<DateTime, DateTime, DateTime> Data => new DataColumnViewT<DateTime, DateTime, DateTime>(myHandle);
    }

    public class TimeSeriesColumnSvc : NodeSvcTT<TimeSeriesColumnSvc, TimeSeriesColumnRq, TimeSeriesColumnRqView, DataColumnViewT<DateTime, DateTime, DateTime>, TFlatNullView>
    {
        public static readonly TSvcType SvcType = new TSvcType(263);

        public TimeSeriesColumnSvc() : base(SvcType)
        {
        }

        public TimeSeriesColumnSvc(TimeSeriesColumnRq rq, Action<TimeSeriesColumnSvc> onChanged = null, Action<TimeSeriesColumnSvc> onInfo = null)
            : base(SvcType, rq, onChanged, onInfo)
        {
        }
    }

    /// <summary>
    /// Uses the two-parameter base, so this link has no info payload and InfoBuilder is a
    /// TFlatNull.
    /// </summary>
    public class TimeSeriesColumnSvcLinkBase : TProviderLinkBase<TimeSeriesColumnRqView, TimeSeriesColumnReplyBuilder>
    {
        public const string SvcLinkName = "TimeSeriesColumnSvcLink";

        protected TimeSeriesColumnSvcLinkBase(NodeSvcLink link) : base(link, "TimeSeriesColumnSvcLink")
        {
        }
    }
}
