namespace DalleZo.Avalanche.HistoricRecord
{
    using CU.ShMem;
    using DORLABEX.Base.TimeAndSales;
    using DalleZo.Avalanche.RecordSuite;
    using DalleZo.Avalanche.TimeSeriesSuite;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The tick view of several symbols as one table: a symbol's fields come from its tick series
    /// (one TickRecord), and the fields the kit serves as additional time-and-sales fields from that
    /// facet (a second TickRecord on the alternate source). Output as TimeAndSalesAggregateRecord.
    /// </summary>
    public class TickAggregateRecord : TimeAndSalesAggregateRecord
    {
        private readonly Dictionary<string, RecordField> myAdditionalFields = new Dictionary<string, RecordField>();

        public TickAggregateRecord(TimeSeriesFacet kit, Dictionary<string, List<string>> symbolsWithFields, string start, string end, string count,
            TTimeAndSalesReplyBuilder replyBuilder = null, TVarRecord infoBuilder = null)
            : base(replyBuilder, infoBuilder)
        {
            var additional = kit as AdditionalTimeAndSalesProvider;
            foreach (var symbol in symbolsWithFields)
            {
                var additionalFields = symbol.Value.Where(f => additional != null && additional.IsAdditionalField(f)).ToList();
                var tickFields = symbol.Value.Except(additionalFields).ToList();
                if (tickFields.Count > 0)
                    AddPart(new TickRecord(kit, null, symbol.Key, string.Join(";", tickFields), null, start, end, count));
                if (additionalFields.Count > 0)
                {
                    foreach (var field in additionalFields)
                        myAdditionalFields[field.ToUpperInvariant()] = additional.GetAdditionalRecordFieldFor(field);
                    AddPart(new TickRecord(kit, additional.GetAdditionalFacetFor(additionalFields[0]), TickRecord.ALT_PREFIX + symbol.Key, string.Join(";", additionalFields),
                        additionalFields.Select(f => (object)myAdditionalFields[f.ToUpperInvariant()]).ToList(), start, end, count));
                }
            }
            PartsAdded();
        }

        /// <summary>
        /// Ticks are generic entries: an additional field reads through its record field, a tick
        /// field through the series field of that name.
        /// </summary>
        protected override object ReadValue(TickRecord part, TimeAndSalesInfo info, string field)
        {
            RecordField recordField;
            object nativeField = myAdditionalFields.TryGetValue(field, out recordField)
                ? recordField
                : part.NativeFields?.OfType<TimeSeriesField>().FirstOrDefault(f => f.Name.ToUpperInvariant() == field);
            return nativeField == null ? null : (info as GenericTimeAndSalesInfo)?.ReadField(nativeField);
        }
    }
}
