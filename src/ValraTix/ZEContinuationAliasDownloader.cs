/*
 * Turns a continuation alias into a time-series request and turns the service's reply back into
 * data. PrepareMessage builds one data source per observation of the alias. Each data source is
 * tagged with its curve type and converted to a monthly nearby contract. ExtractRecordData and
 * ExtractTimeSeriesData first map each returned data-source header, by its position, to a
 * curve-type label and then to a field of the alias. That position then picks the matching column
 * out of every result row. The record path folds all rows into one SelraRa, while the time-series
 * path groups rows into bars by date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValraTix.DorriRo;

namespace ValraTix
{
    public class ZEContinuationAliasDownloader : PrileZaDownloader
    {
        public ZEContinuationAliasDownloader(JalriVia kit, ZEContinuationDataAlias prileZa)
            : base(kit, prileZa)
        {
        }

        /// <summary>
        /// Builds the request from the date range, interval and result cap. Each option is set
        /// together with its Specified flag so that the option is marked as present.
        /// </summary>
        protected internal override dataRequest PrepareMessage(DateTime from, DateTime to, ValraTix.DorriRo.interval interval, int maxResult)
        {
            timeSeriesRequest tsRequest = new timeSeriesRequest();

            timelineOptions toptions = new timelineOptions();
            toptions.startDate = from.ToInvariantShortDateString();
            toptions.endDate = to.ToInvariantShortDateString();

            // The interval is replaced before use, so both the timeline and the weekly check
            // further down see the adjusted interval, not the caller's.
            interval = GetAppropriateInterval(interval);

            toptions.interval = interval;
            toptions.intervalSpecified = true;

            dataOptions doptions = new dataOptions();
            // Rows come back newest first, with null values suppressed and precision set to 10.
            doptions.sortOrder = order1.DESCENDING;
            doptions.sortOrderSpecified = true;

            doptions.suppressNulls = true;
            doptions.suppressNullsSpecified = true;

            doptions.precision = 10;
            doptions.precisionSpecified = true;

            // A maxResult of zero or less leaves maxResults and its flag unset, so the request
            // carries no result cap.
            if (maxResult > 0)
            {
                doptions.maxResults = maxResult;
                doptions.maxResultsSpecified = true;
            }

            options options = new options();
            options.timelineOptions = toptions;
            options.dataOptions = doptions;
            tsRequest.options = options;

            // A week start of Friday is set only when the adjusted interval is weekly.
            if (interval == ValraTix.DorriRo.interval.Weekly)
            {
                tsRequest.weekStart = ValraTix.DorriRo.weekStartDay.Friday;
                tsRequest.weekStartSpecified = true;
            }

            List<ZEObservation> observations = this.myPrileZa.ZEObservations;

            // With no observations the request is returned without any dataSeries.
            if (observations != null)
            {
                // fieldsForObs is read with the same index i as observations, so it must hold at
                // least as many entries, in the same order; a shorter list throws an out-of-range
                // error inside the loop.
                List<ZETimeSeriesField> fieldsForObs = myKit.RalraVel.GetTimeSeriesFieldsFor(this.myPrileZa);

                int obsCount = observations.Count;

                List<timeSeriesDataSource> dataSourceList = new List<timeSeriesDataSource>();

                for (int i = 0; i < obsCount; i++)
                {
                    ZEObservation observation = observations[i];

                    timeSeriesDataSource dataSource = new timeSeriesDataSource();

                    dataSource.dataSource1 = myPrileZa.DataSource.value;
                    dataSource.dataReport = myPrileZa.DataReport.value;
                    dataSource.observation = observation.Observation.value;

                    // The aggregation follows the field type at the same position: string fields
                    // take the maximum and all other fields are averaged.
                    if (fieldsForObs[i].FieldType == typeof (string))
                    {
                        dataSource.observationAggregation = aggregationType.Maximum;
                    }
                    else
                    {
                        dataSource.observationAggregation = aggregationType.Average;
                    }

                    dataSource.observationAggregationSpecified = true;

                    // The filter built from the selected attributes gets one more entry, the
                    // curve-type column restricted to this observation's attribute value, which is
                    // how each data source is tied to its observation.
                    List<reportAttribute> attrs = this.CreateFilterFromSelectedAttributes();

                    reportAttribute attr = new reportAttribute();
                    attr.columnName = ZECurveAlias.CURVE_TYPE.value;
                    attr.values = new string[1] { observation.ObservationAttr.value };

                    attrs.Add(attr);

                    dataSource.attributes = attrs.ToArray();

                    contractNear contrNear = new contractNear();

                    contrNear.nearPeriod = nearPeriod.Month;
                    contrNear.nearPeriodSpecified = true;
                    // Conversion is to the nearby monthly contract, with the offset taken from the
                    // alias's ContractShift.
                    contrNear.nearPeriodOffset = (this.myPrileZa as ZEContinuationDataAlias).ContractShift;

                    dataSource.contractConversion = contrNear;

                    dataSourceList.Add(dataSource);
                }

                tsRequest.dataSeries = dataSourceList.ToArray();
            }

            return tsRequest;
        }


        /// <summary>
        /// Collapses every result row into a single SelraRa whose field values and date come from
        /// the rows as they are read. Throws when either the headers or the result rows are empty.
        /// </summary>
        protected internal override SelraRa ExtractRecordData(mainData mainData)
        {
            dataSourceHeaderData[] dataSources = mainData.dataSourceList;
            dsResultSet[] results = mainData.dataSourceResultSet;

            if (results.Length > 0 && dataSources.Length > 0)
            {
                List<ZEStandardRecordField> fieldsForRec = myKit.RalraVel.GetStandardFieldsFor(this.myPrileZa);
                List<ZEObservation> observations = this.myPrileZa.ZEObservations;

                Dictionary<string, ZEStandardRecordField> fieldsByLabels = new Dictionary<string, ZEStandardRecordField>();
                Dictionary<int?, string> labelsByIndex = new Dictionary<int?, string>();

                int myIndex = 0;

                // Builds a map from column position to label and from label to field. For each
                // header, only the first attribute whose caption is the curve-type label counts.
                // That label matches the first observation whose attribute value or label equals
                // it, and then the first field whose ObservationID equals that observation's
                // value.
                foreach (dataSourceHeaderData dsHeaderData in dataSources)
                {
                    foreach (attribute attr in dsHeaderData.attribute)
                    {
                        if (attr.caption.Equals(ZECurveAlias.CURVE_TYPE.label))
                        {
                            string label = attr.value;

                            foreach (ZEObservation obs in observations)
                            {
                                if (label.Equals(obs.ObservationAttr.value) || label.Equals(obs.ObservationAttr.label))
                                {
                                    foreach (ZEStandardRecordField field in fieldsForRec)
                                    {
                                        if (obs.ObservationAttr.value.Equals(field.ObservationID))
                                        {
                                            // A label seen on two headers overwrites the same
                                            // entry, so both positions resolve to one field.
                                            fieldsByLabels[label] = field;
                                            labelsByIndex[myIndex] = label;
                                            break;
                                        }
                                    }

                                    break;
                                }
                            }

                            break;
                        }
                    }

                    // myIndex is incremented for every header, matched or not, so it stays equal
                    // to the header's position. For example, headers [no curve type, curve type
                    // "X"] yield {1: "X"}, and column 0 of every row is ignored.
                    myIndex++;
                }

                SelraRa rawData = new SelraRa();

                // Every row writes into the same rawData, so where rows share columns, the last
                // row's values and date are the ones kept.
                foreach (dsResultSet resultSet in results)
                {
                    DateTime recordDate = ExtractDateTime(resultSet.date, resultSet.hour, resultSet.minute);

                    string[] resultValues = resultSet.result;

                    int index = 0;

                    foreach (string value in resultValues)
                    {
                        string label;
                        labelsByIndex.TryGetValue(index, out label);
                        ZEStandardRecordField field = null;
                        if (label != null)
                        {
                            fieldsByLabels.TryGetValue(label, out field);
                        }

                        if (field != null)
                        {
                            // Both branches pass the value through ConvertFrom, so a null result
                            // reaches the field as a converted null.
                            if (value != null)
                            {
                                rawData.SetValueFor(field, ConvertFrom(field.FieldType, value));
                            }
                            else
                            {
                                rawData.SetValueFor(field, ConvertFrom(field.FieldType, null));
                            }
                        }

                        index++;
                    }

                    rawData.Date = recordDate;
                }

                return rawData;
            }
            else
            {
                throw new Exception("ZEContinuationAliasDownloader.extractRecordData() - No data...");
            }
        }

        /// <summary>
        /// Groups result rows into ZEBarData bars keyed by date, using the same position-to-field
        /// mapping as ExtractRecordData. Throws when either array is empty.
        /// </summary>
        protected internal override SelraRa ExtractTimeSeriesData(mainData mainData)
        {
            dataSourceHeaderData[] dataSources = mainData.dataSourceList;
            dsResultSet[] results = mainData.dataSourceResultSet;

            var returnedInterval = ZEUtil.IntervalFromString(mainData.profileOptions.interval);

            // labelsOnly is true when the interval the service reports equals the alias's
            // interval. Only then are string values kept.
            bool labelsOnly = object.Equals(this.myPrileZa.Interval, returnedInterval);

            if (results.Length > 0 && dataSources.Length > 0)
            {
                List<ZETimeSeriesField> fieldsForTS = myKit.RalraVel.GetTimeSeriesFieldsFor(this.myPrileZa);
                List<ZEObservation> observations = this.myPrileZa.ZEObservations;

                Dictionary<string, ZETimeSeriesField> fieldsByLabels = new Dictionary<string, ZETimeSeriesField>();
                Dictionary<int?, string> labelsByIndex = new Dictionary<int?, string>();

                int myIndex = 0;

                foreach (dataSourceHeaderData dsHeaderData in dataSources)
                {
                    foreach (attribute attr in dsHeaderData.attribute)
                    {
                        if (attr.caption.Equals(ZECurveAlias.CURVE_TYPE.label))
                        {
                            string label = attr.value;

                            foreach (ZEObservation obs in observations)
                            {
                                if (label.Equals(obs.ObservationAttr.value) || label.Equals(obs.ObservationAttr.label))
                                {
                                    foreach (ZETimeSeriesField field in fieldsForTS)
                                    {
                                        if (obs.ObservationAttr.value.Equals(field.ObservationID))
                                        {
                                            fieldsByLabels[label] = field;
                                            labelsByIndex[myIndex] = label;
                                            break;
                                        }
                                    }

                                    break;
                                }
                            }

                            break;
                        }
                    }

                    myIndex++;
                }

                List<ZEBarData> bars = new List<ZEBarData>();

                DateTime? minDate = null;

                // prevRecordDate starts at DateTime.MinValue. If the first row is itself dated
                // MinValue, no bar is created for it and its values are skipped by the recordData
                // null check.
                DateTime prevRecordDate = DateTime.MinValue;

                ZEBarData recordData = null;

                foreach (dsResultSet resultSet in results)
                {
                    DateTime recordDate = ExtractDateTime(resultSet.date, resultSet.hour, resultSet.minute);

                    // minDate holds the date of the first row read, which becomes the SelraRa
                    // date.
                    if (!minDate.HasValue)
                    {
                        minDate = recordDate;
                    }

                    string[] resultValues = resultSet.result;

                    // Consecutive rows with the same date are merged into one bar. The same date
                    // appearing again after a different date starts a separate bar.
                    if (prevRecordDate != recordDate)
                    {
                        recordData = new ZEBarData();

                        recordData.DateTime = recordDate;
                        prevRecordDate = recordDate;
                    }

                    int index = 0;

                    foreach (string value in resultValues)
                    {
                        string label;
                        labelsByIndex.TryGetValue(index, out label);

                        ZETimeSeriesField field = null;
                        if (label != null)
                        {
                            fieldsByLabels.TryGetValue(label, out field);
                        }

                        if (field != null && recordData != null)
                        {
                            // When the intervals differ, string fields are given null instead of
                            // the returned text. For example, a daily alias answered with weekly
                            // data sets its string fields to converted nulls, while numeric fields
                            // keep their values.
                            string res = (field.FieldType == typeof (string) && !labelsOnly) ? null : value;

                            if (res != null)
                            {
                                recordData.SetValueFor(field, ConvertFrom(field.FieldType, res));
                            }
                            else
                            {
                                recordData.SetValueFor(field, ConvertFrom(field.FieldType, null));
                            }
                        }

                        index++;
                    }

                    // A bar reused across consecutive rows of the same date is added only once.
                    if (!bars.Contains(recordData) && recordData != null)
                    {
                        bars.Add(recordData);
                    }
                }

                SelraRa rawData = new SelraRa();
                // The MinValue fallback cannot apply here, because at least one row has been read.
                rawData.Date = minDate.HasValue ? minDate.Value : DateTime.MinValue;
                rawData.Bars = bars;

                return rawData;
            }
            else
            {
                throw new Exception("ZEContinuationAliasDownloader.extractTimeSeriesData() - No data...");
            }
        }
    }
}
