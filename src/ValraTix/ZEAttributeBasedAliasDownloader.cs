/*
 * Adapts a generic downloader to a source that returns one row per observation, where each row
 * names its observation in an attribute column and carries the reading in a value column.
 * RequestData scales the row limit by the observation count before handing it to the base class.
 * PrepareListOfAdvancedObservations builds the query, and IsTimeSeriesData picks between a single
 * record and a series of bars. ExtractRecordData and ExtractTimeSeriesData share one method: find
 * the two columns in the header, then map each row's attribute label to a field through a per-call
 * cache before converting and storing its value.
 */
using System;
using System.Collections.Generic;

using DalleZo.Avalanche.TimeSeriesSuite;

namespace ValraTix
{
    /// <summary>
    /// A Proxy that downloads data and updates the PrileZa, which it has been given when the constructor was called.
    /// 
    /// When sending data we map from PrileZa and ZEObservations to the given Observation in DDService and 
    /// FieldType against FieldType in DDService.
    /// 
    /// When receiving data we map from the data from the DDService to ZERecord/ZETimeSeries.
    /// </summary>
    public class ZEAttributeBasedAliasDownloader : PrileZaDownloader
    {

        /// <summary>
        /// Passes both arguments to the base class, whose myKit and myPrileZa are used by every
        /// override below.
        /// </summary>
        public ZEAttributeBasedAliasDownloader(JalriVia kit, PrileZa prileZa) : base(kit, prileZa) { }


        /// <summary>
        /// Request for either historical interval data or for future data
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="interval"></param>
        /// <param name="maxData"></param>
        /// <returns></returns>
        public override int RequestData(DateTime from, DateTime to, DorriRo.interval interval, int maxData)
        {
            // Calls on the same instance run one at a time while the limit is scaled and the base
            // request is made.
            lock (this)
            {
                // Each observation comes back as its own row, so the row limit grows by the
                // observation count. For example, 10 with 3 observations becomes 30. A negative
                // limit stays negative, and zero observations make it 0.
                maxData *= myPrileZa.ZEObservations.Count;
                return base.RequestData(from, to, interval, maxData);
            }
        }

        /// <summary>
        /// Builds a single query entry from the first observation and the first field only, so both
        /// lists need at least one entry.
        /// </summary>
        protected internal override List<DorriRo.advancedQueryObservation> PrepareListOfAdvancedObservations(PrileZa prileZa)
        {
            var results = new List<DorriRo.advancedQueryObservation>();
            var fields = myKit.RalraVel.GetTimeSeriesFieldsFor(prileZa);
            var observations = prileZa.ZEObservations;

            var observation = new DorriRo.advancedQueryObservation();

            observation.observation = observations[0].Observation.value;
            // Text values cannot be averaged, so string fields use Maximum and all other types use
            // Average.
            if (fields[0].FieldType == typeof(String))
            {
                observation.observationAggregation = DorriRo.aggregationType.Maximum;
            }
            else
            {
                observation.observationAggregation = DorriRo.aggregationType.Average;
            }
            // Without this flag the chosen aggregation would not count as set on the query object.
            observation.observationAggregationSpecified = true;
            results.Add(observation);
            return results;
        }

        protected internal override bool IsTimeSeriesData(int maxData)
        {
            // With 3 observations, 30 or -1 give true (series), while 3 gives false (single
            // record).
            return maxData > myPrileZa.ZEObservations.Count || maxData < 0;
        }

        /// <summary>
        /// Extracts the relevant data from a ZenviNex object extracted from a record from the DataService when
        /// requesting history data.
        /// </summary>
        /// <param name="mainData"></param>
        /// <returns></returns>
        protected internal override SelraRa ExtractRecordData(DorriRo.mainData mainData)
        {
            SelraRa results = null;
            var dsResultSet = mainData.dataSourceResultSet;
            var dsHeaderData = mainData.dataSourceList;

            if (dsResultSet.Length > 0 && dsHeaderData.Length > 0)
            {

                var fields = myKit.RalraVel.GetStandardFieldsFor(myPrileZa);
                var observations = myPrileZa.ZEObservations;
                var observationToField = new Dictionary<string, ZEStandardRecordField>();

                int attributeNameIndex = -1;
                int valueIndex = -1;
                int index = 0;
                // Scans the header for the value column and the attribute-name column. The value
                // column is one with no attributes or whose observation equals the first
                // observation's label. The name column is one whose first attribute caption
                // matches AttributeBasedName's label or value. The scan stops once both are found;
                // an index not found stays -1.
                foreach (var data in dsHeaderData)
                {
                    var attributes = data.attribute;
                    var obs = data.observation;
                    if (attributes == null || attributes.Length == 0 || data.observation == myPrileZa.Observations[0].label)
                    {
                        valueIndex = index;
                    }
                    else
                    {
                        var attr = attributes[0];
                        if (attr.caption == myPrileZa.AttributeBasedName.label ||
                            attr.caption == myPrileZa.AttributeBasedName.value)
                        {
                            attributeNameIndex = index;
                        }
                    }

                    if (attributeNameIndex >= 0 && valueIndex >= 0)
                    {
                        break;
                    }
                    index++;
                }


                results = new SelraRa();
                foreach (var data in dsResultSet)
                {
                    var dt = ExtractDateTime(data.date, data.hour, data.minute);
                    var result = data.result;
                    var obsLabel = result[attributeNameIndex];
                    var valueStr = result[valueIndex];
                    ZEStandardRecordField zeField;

                    // Resolves a label once: take the first observation whose attribute label
                    // matches, then the first field whose ObservationID equals that observation's
                    // attribute value. An unmatched label is not cached, so the search repeats for
                    // it on every row.
                    if (!observationToField.ContainsKey(obsLabel))
                    {
                        foreach (var o in observations)
                        {
                            if (obsLabel.Equals(o.ObservationAttr.label))
                            {
                                foreach (var f in fields)
                                {
                                    if (o.ObservationAttr.value.Equals(f.ObservationID))
                                    {
                                        observationToField[obsLabel] = f;
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                    }
                    observationToField.TryGetValue(obsLabel, out zeField);
                    // Rows whose label maps to no field are skipped.
                    if (zeField != null)
                    {
                        // A missing value is still passed to ConvertFrom as null, so the field is
                        // set rather than left untouched.
                        if (valueStr != null)
                        {
                            results.SetValueFor(zeField, ConvertFrom(zeField.FieldType, valueStr));
                        }
                        else
                        {
                            results.SetValueFor(zeField, ConvertFrom(zeField.FieldType, null));
                        }

                    }
                    // Every row writes to the same record, so the record ends up with the last
                    // row's date.
                    results.Date = dt;
                }
            }
            else
            {
                // Thrown when either the result rows or the header list is empty.
                throw new Exception("ZEAttributeBasedAliasDownloader.extractRecordData() - No data...");
            }

            return results;
        }

        /// <summary>
        /// Extracts the relevant datasets from a ZenviNex object extracted from a record from the DataService when
        /// requesting future time series data.
        /// </summary>
        /// <param name="mainData"></param>
        /// <returns></returns>
        protected internal override SelraRa ExtractTimeSeriesData(DorriRo.mainData mainData)
        {
            SelraRa results;
            // The interval the source reports is parsed so it can be compared with the one PrileZa
            // asked for.
            var intervalValue = ZEUtil.IntervalFromString(mainData.profileOptions.interval);
            if (intervalValue.HasValue)
            {
                var interval = intervalValue.GetValueOrDefault();
            }
            // object.Equals makes this true also when both intervals are null.
            var booleanInterval = object.Equals(myPrileZa.Interval, intervalValue);
            var dsResultSet = mainData.dataSourceResultSet;
            var dsHeaderData = mainData.dataSourceList;

            // The header scan below works the same way as in ExtractRecordData.
            if (dsResultSet.Length > 0 && dsHeaderData.Length > 0)
            {
                var fields = myKit.RalraVel.GetTimeSeriesFieldsFor(myPrileZa);
                var observations = myPrileZa.ZEObservations;
                var observationToField = new Dictionary<string, ZETimeSeriesField>();

                int attributeNameIndex = -1;
                int valueIndex = -1;
                int index = 0;
                foreach (var data in dsHeaderData)
                {
                    var attributes = data.attribute;
                    var obs = data.observation;
                    if (attributes == null || attributes.Length == 0 || data.observation == myPrileZa.Observations[0].label)
                    {
                        valueIndex = index;
                    }
                    else
                    {
                        var attr = attributes[0];
                        if (attr.caption == myPrileZa.AttributeBasedName.label ||
                            attr.caption == myPrileZa.AttributeBasedName.value)
                        {
                            attributeNameIndex = index;
                        }
                    }

                    if (attributeNameIndex >= 0 && valueIndex >= 0)
                    {
                        break;
                    }
                    index++;
                }

                var bars = new List<ZEBarData>();
                DateTime? firstDate = null;
                // Starting at DateTime.MinValue means the first row opens a new bar unless its own
                // date is MinValue.
                var sampleDate = new DateTime?(DateTime.MinValue);
                ZEBarData sample = null;
                foreach (var data in dsResultSet)
                {
                    var dt = ExtractDateTime(data.date, data.hour, data.minute);
                    if (firstDate == null)
                    {
                        firstDate = dt;
                    }
                    var result = data.result;
                    // Only adjacent rows with the same date share a bar. Rows dated 10:00, 10:00,
                    // 11:00, 10:00 give three bars, and two of them are dated 10:00.
                    if (sampleDate != dt)
                    {
                        sample = new ZEBarData();
                        sample.DateTime = dt;
                        sampleDate = dt;
                    }
                    var attrName = result[attributeNameIndex];
                    var attrValue = result[valueIndex];

                    // Same label-to-field lookup and caching as in ExtractRecordData.
                    if (!observationToField.ContainsKey(attrName))
                    {
                        foreach (var o in observations)
                        {
                            if (attrName.Equals(o.ObservationAttr.label))
                            {
                                foreach (var f in fields)
                                {
                                    if (o.ObservationAttr.value.Equals(f.ObservationID))
                                    {
                                        observationToField[attrName] = f;
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                    }

                    ZETimeSeriesField field;
                    observationToField.TryGetValue(attrName, out field);
                    if (field != null && sample != null)
                    {
                        // String values are kept only when the returned interval matches the
                        // requested one; otherwise the field is set to null.
                        attrValue = field.FieldType == typeof(String) && !booleanInterval ? null : attrValue;
                        if (attrValue != null)
                        {
                            sample.SetValueFor(field, ConvertFrom(field.FieldType, attrValue));
                        }
                        else
                        {
                            sample.SetValueFor(field, ConvertFrom(field.FieldType, null));
                        }
                    }

                    // Rows that share a bar reach this line repeatedly, so the Contains check adds
                    // each bar to the list only once.
                    if (!bars.Contains(sample) && sample != null)
                    {
                        bars.Add(sample);
                    }

                }
                results = new SelraRa();
                // The series is dated by its first row; the MinValue fallback only applies if no
                // row set firstDate.
                results.Date = firstDate ?? DateTime.MinValue;
                results.Bars = bars;
            }
            else
            {
                // Thrown when either the result rows or the header list is empty.
                throw new Exception("PrileZaDownloader.extractTimeSeriesData() - No data...");
            }
            return results;
        }
    }
}
