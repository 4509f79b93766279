using System.Collections.Generic;
using System.Linq;
using com.dallezo.jmaf.timesales;
using DORLABEX.Core;
using ChartFields = com.dallezo.jmaf.charts.StandardFields;

namespace DORLABEX.Providers.ELJProvider
{
    /// <summary>
    /// Tick fields of the ELJ data: the charting fields a series offers as input, bid and ask
    /// included.
    /// </summary>
    internal static class TickFieldsContainer
    {
        public static IEnumerable<IDLField> TickFields =>
            ChartFields.FilterOutInvisibleFields(ChartFields.AllFields).Select(it => (IDLField)new DLField(it.Name));
    }

    /// <summary>
    /// Time-and-sales fields (all, short view, long view) and waterfall fields, named as the
    /// time-and-sales and waterfall records name them.
    /// </summary>
    internal static class TimeAndSalesFieldsContainer
    {
        public static IEnumerable<IDLField> TimeAndSalesFields => ToDLFields(TimeSalesFields.ALL_FIELDS);

        public static IEnumerable<IDLField> ShortFields => ToDLFields(TimeSalesFields.ALL_SHORT_VIEW_FIELDS);

        public static IEnumerable<IDLField> LongFields => ToDLFields(TimeSalesFields.ALL_LONG_VIEW_FIELDS);

        public static IEnumerable<IDLField> WaterfallFields =>
            DalleZo.Avalanche.Waterfall.WaterfallFields.All.Select(it => (IDLField)new DLField(it.Name, it.AbbreviatedName, it.Caption));

        private static IEnumerable<IDLField> ToDLFields(IEnumerable<TimeSalesField> fields) =>
            fields.Select(it => (IDLField)new DLField(it.Name, null, it.DisplayName));
    }
}
