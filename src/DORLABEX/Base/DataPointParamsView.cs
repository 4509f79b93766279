/*
 * Describes a time-and-sales period record, with aggregation period, date, bar count and delta,
 * and a struct view that reads those fields from a handle. The view holds only the handle. A
 * single TimeAndSalesPeriod in a static field supplies the field members, and each property asks
 * the matching member for an item view at the stored handle.
 */
using CU.ShMem;
using DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
    public class TimeAndSalesPeriod : TFlatRecordT<TimeAndSalesPeriodView>
    {
        public TEnum<EAggregation> Period;
        public TScalar<System.DateTime> Date;
        public TScalar<int> Bars;
        public TScalar<int> Delta;

        public TimeAndSalesPeriod()
            : base((ushort)143)
        {
            // The fields have no initializers of their own, so AutoInit runs here, before any view
            // asks them for item views.
            AutoInit();
        }

        public override TimeAndSalesPeriodView ConstructView(FlatHandle flatHandle)
        {
            return new TimeAndSalesPeriodView(flatHandle);
        }

        public override TimeAndSalesPeriodView GetView()
        {
            return new TimeAndSalesPeriodView(GetHandle(false));
        }

        /// <summary>
        /// The handle first goes through ResolveRecordLinkHandle, so the view is built on the
        /// resolved handle and not on the link itself.
        /// </summary>
        public TimeAndSalesPeriodView GetRecordItemView(FlatHandle recordHandle)
        {
            return new TimeAndSalesPeriodView(ResolveRecordLinkHandle(recordHandle));
        }
    };

    public struct TimeAndSalesPeriodView
    {
        private FlatHandle myHandle;
        private static TimeAndSalesPeriod ourRecord;

        public TimeAndSalesPeriodView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TScalarView<int> Delta
        {
            get { return ourRecord.Delta.GetRecordItemView(myHandle); }
        }

        public TEnumView<EAggregation> Period
        {
            get { return ourRecord.Period.GetRecordItemView(myHandle); }
        }

        public TScalarView<System.DateTime> Date
        {
            get { return ourRecord.Date.GetRecordItemView(myHandle); }
        }

        public TScalarView<int> Bars
        {
            get { return ourRecord.Bars.GetRecordItemView(myHandle); }
        }

        /// <summary>
        /// Builds the shared record once for the struct type, before any property reads ourRecord.
        /// </summary>
        static TimeAndSalesPeriodView()
        {
            ourRecord = new TimeAndSalesPeriod();
        }
    }
}
