/*
 * Gathers several public, mutable collections: plain, special and time series reference fields,
 * aggregation types, fields grouped by time resolution, and field descriptions held back for
 * later. Every collection starts empty, so callers can add to it without null checks.
 */
using System.Collections.Generic;
using com.dallezo.jmaf.charts;


namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary.utils {
    public class FlexFieldsData {
        public List<TimeSeriesField> fields;
        public List<TimeSeriesField> specialFields;
        public List<TimeSeriesField> timeSeriesReferenceFields;
        public List<FlexEnum.AggregationType> aggType;
        public Dictionary<FlexEnum.FieldTimeResolution, HashSet<TimeSeriesField>> timeResolutionToFields;
        public List<FlexFieldDescription> postponedFields;

        public FlexFieldsData() {
            fields = new List<TimeSeriesField>();
            specialFields = new List<TimeSeriesField>();
            timeSeriesReferenceFields = new List<TimeSeriesField>();
            aggType = new List<FlexEnum.AggregationType>();
            timeResolutionToFields = new Dictionary<FlexEnum.FieldTimeResolution, HashSet<TimeSeriesField>>();
            postponedFields = new List<FlexFieldDescription>();
        }

    }

}
