/*
 * Turns one parsed dataset configuration, made of nested dictionaries and ArrayLists, into a
 * description of a CloudQuant dataset. It records the dataset's identity, dates and frequency, the
 * active and time series fields its schema columns resolve to, and the links between each tick
 * field and the fields aggregated from it. It also holds default chart fields, symbol description
 * rules and a time zone. Everything is built in the constructor, which calls CollectActiveField
 * and CollectTimeSeriesField once per schema column and then derives the defaults from the maps
 * those calls filled. The getters and lookup methods only read these maps afterwards, and static
 * helpers convert symbol names, parse config dates and assemble a symbol description from a
 * record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;
using com.dallezo.jmafkit.marketcenter.liberator.data;

namespace com.dallezo.jmafkit.marketcenter.liberator.objects {
    /// <summary>
    /// This class holds all the details that may be relevant for a Symbol using CloudQuant as a back-end repository.
    /// Instances of this class are created through static method CloudQuantDataRegistry.AddDataSet(Dictionary<string, Object>).
    /// </summary>
    public class CloudQuantDataSet {

        //====================================Members and Properties====================================//

        private static readonly RenviRio.Logger sLogger = RenviRio.LoggerFactory.GetLogger(typeof(CloudQuantDataSet)); 

        private readonly string myCode;
        private readonly string myName;
        private readonly string myGroup;
        private readonly string myDescription;
        private readonly DateTime myDateAdded;
        private readonly DateTime myStartDate;
        private readonly DateTime myLastUpdateUTC;
        private readonly string myTitle;
        private readonly CloudQuantEnums.DataFrequency myDataFrequency;
        /// <summary>
        /// Active fields resolved from schema columns; a column whose internal name resolves to no
        /// standard active field is left out of this set.
        /// </summary>
        private readonly HashSet<ActiveField> myActiveFields;
        /// <summary>
        /// For each active field, the set of active fields listed in its column's "ice_mappings";
        /// an entry exists only when that list was present and non-empty.
        /// </summary>
        private readonly Dictionary<ActiveField, HashSet<ActiveField>> myActiveFieldsMappings;
        /// <summary>
        /// Keyed by the column's raw "name" value, even when the internal name was derived from
        /// "display_name", so lookups must pass the raw name.
        /// </summary>
        private readonly Dictionary<string, ActiveField> myCQColumnNameToActiveField;
        /// <summary>
        /// Every time series field resolved directly from a schema column, special (range) fields
        /// included.
        /// </summary>
        private readonly HashSet<TimeSeriesField> myTickTimeSeriesFields;
        /// <summary>
        /// Fields produced by aggregation: single aggregated fields and the child fields of OHLC
        /// range fields.
        /// </summary>
        private readonly HashSet<TimeSeriesField> myAggregatedTimeSeriesFields;
        private readonly HashSet<TimeSeriesField> myRangeTimeSeriesFields;
        /// <summary>
        /// Aggregation type per field: tick fields start at LAST_VALUE, while aggregated and range
        /// fields get the type derived from their aggregation key.
        /// </summary>
        private readonly Dictionary<TimeSeriesField, FlexEnum.AggregationType> myTimeSeriesFieldsToAggregationType;
        /// <summary>
        /// Recommended aggregate names per tick field, as converted by CloudQuantFieldsLoader;
        /// every resolved tick field gets an entry.
        /// </summary>
        private readonly Dictionary<TimeSeriesField, List<string>> myTickTimeSeriesFieldsToAggregateList;
        private readonly Dictionary<TimeSeriesField, HashSet<TimeSeriesField>> myTimeSeriesFieldsMappings;
        private readonly Dictionary<string, TimeSeriesField> myCQColumnNameToTickTimeSeriesField;
        /// <summary>
        /// Keyed by internal name so that tick fields, aggregated fields and range child fields can
        /// all find the CloudQuant column holding their data.
        /// </summary>
        private readonly Dictionary<string, string> myTimeSeriesFieldInternalNameToCQColumnName;
        /// <summary>
        /// Forward link from a tick field to every field aggregated from it; the reverse link is
        /// kept in the next map.
        /// </summary>
        private readonly Dictionary<TimeSeriesField, HashSet<TimeSeriesField>> myTickTimeSeriesFieldToCollectionsOfAggregatedFields;
        /// <summary>
        /// Each aggregated field points back to a single source tick field; if two columns claim
        /// the same aggregated field, the column processed last wins.
        /// </summary>
        private readonly Dictionary<TimeSeriesField, TimeSeriesField> myAggregatedFieldsToTickTimeSeriesFields;
        private readonly TimeSeriesField mySimpleDefaultField;
        private readonly TimeSeriesField myRangeDefaultField;
        private readonly List<DescriptionToken> mySymbolDescriptionRules;
        /// <summary>
        /// Not readonly, but it is assigned only in the constructor.
        /// </summary>
        private bool myMatchToExisting;
        private TimeZoneInfo myTimeZone;

        //==================================End Members and Properties==================================//

        //=========================================Constructors=========================================//

        /// <summary>
        /// CloudQuantDataSet are expected to be generated through a call to CloudQuantDataRegistry.AddDataSet(Dictionary<string, Object>)
        /// </summary>
        /// <param name="dataSetConfig">
        /// Dictionary holding the dataset configuration.
        /// </param>
        protected internal CloudQuantDataSet(Dictionary<string, Object> dataSetConfig) {
            //Load basic info.
            myName = CommonUtility.JSONUtility.GetString(dataSetConfig, "name");
            // The "sku" is normalized by turning hyphens into underscores and upper-casing, so
            // "ab-cd" becomes "AB_CD"; this code is the suffix that the symbol name converters add
            // and strip.
            myCode = CommonUtility.JSONUtility.GetString(dataSetConfig, "sku").Replace("-", "_").ToUpper();
            myGroup = CommonUtility.JSONUtility.OptString(dataSetConfig, "group", "");
            myDescription = CommonUtility.JSONUtility.OptString(dataSetConfig, "description", "");
            // Missing date keys yield "", and LoadDateTime maps that to DateTime.MinValue, which
            // LastUpdateTime treats as absent.
            myDateAdded = CloudQuantDataSet.LoadDateTime(CommonUtility.JSONUtility.OptString(dataSetConfig, "date_added", ""));
            myStartDate = CloudQuantDataSet.LoadDateTime(CommonUtility.JSONUtility.OptString(dataSetConfig, "start_date", ""));
            myLastUpdateUTC = CloudQuantDataSet.LoadDateTime(CommonUtility.JSONUtility.OptString(dataSetConfig, "last_update_utc", ""));
            // Trimmed so that a whitespace-only title counts as empty and Title falls back to
            // Name.
            myTitle = CommonUtility.JSONUtility.GetString(dataSetConfig, "title", "").Trim();
            myDataFrequency = CloudQuantEnums.DataFrequency.fromString(CommonUtility.JSONUtility.GetString(dataSetConfig, "data_frequency"));

            //Initialize data structures.
            myActiveFields = new HashSet<ActiveField>();
            myActiveFieldsMappings = new Dictionary<ActiveField, HashSet<ActiveField>>();
            myCQColumnNameToActiveField = new Dictionary<string, ActiveField>();
            myTickTimeSeriesFields = new HashSet<TimeSeriesField>();
            myAggregatedTimeSeriesFields = new HashSet<TimeSeriesField>();
            myRangeTimeSeriesFields = new HashSet<TimeSeriesField>();
            myTimeSeriesFieldsToAggregationType = new Dictionary<TimeSeriesField, FlexEnum.AggregationType>();
            myTickTimeSeriesFieldsToAggregateList = new Dictionary<TimeSeriesField, List<string>>();
            myTimeSeriesFieldsMappings = new Dictionary<TimeSeriesField, HashSet<TimeSeriesField>>();
            myCQColumnNameToTickTimeSeriesField = new Dictionary<string, TimeSeriesField>();
            myTimeSeriesFieldInternalNameToCQColumnName = new Dictionary<string, string>();
            myTickTimeSeriesFieldToCollectionsOfAggregatedFields = new Dictionary<TimeSeriesField, HashSet<TimeSeriesField>>();
            myAggregatedFieldsToTickTimeSeriesFields = new Dictionary<TimeSeriesField, TimeSeriesField>();

            //Load ActiveFields and TimeSeriesField
            Dictionary<string, object> config = CommonUtility.JSONUtility.GetJSONObject(dataSetConfig, "config");
            // The "schema" array under "config" holds one dictionary per CloudQuant column.
            ArrayList fields = (null != config) ? CommonUtility.JSONUtility.GetJSONArray(config, "schema") : null;
            Dictionary<string, object> optFields = CommonUtility.JSONUtility.GetJSONObject(dataSetConfig, "ui_state");
            // Aggregation settings come from "ui_state" and are keyed by column name;
            // CollectTimeSeriesField looks them up with the column's raw "name".
            Dictionary<string, HashSet<Dictionary<string, object>>> colToAggList = CloudQuantFieldsLoader.ExtractAggregationsMap(optFields);
            foreach (object fieldInfoObj in fields) {
                Dictionary < string, object > fieldDescription = fieldInfoObj as Dictionary < string, object >;
                String cqColumnName = CommonUtility.JSONUtility.GetString(fieldDescription, "display_name");
                // The display name is preferred for deriving the internal name, with "name" as the
                // fallback when it is null or empty.
                cqColumnName = !string.IsNullOrEmpty(cqColumnName) ? cqColumnName : CommonUtility.JSONUtility.GetString(fieldDescription, "name");
                String fieldInternalName = CloudQuantFieldsLoader.ConvertToInternalName(cqColumnName);

                // Both collectors receive the same internal name and work independently, so a
                // column can yield an active field, a time series field, both or neither, with a
                // warning logged for each lookup that fails.
                CollectActiveField(fieldInternalName, fieldDescription);
                CollectTimeSeriesField(fieldInternalName, fieldDescription, colToAggList);
            }

            //Load tokenized description rules.
            mySymbolDescriptionRules = new List<DescriptionToken>();
            // Description rules are optional; without "ui_state" or its "description" array the
            // list stays empty and ConstructSymbolDescriptionFromRules falls back to Title.
            if (null != optFields) {
                ArrayList desc = CommonUtility.JSONUtility.GetJSONArray(optFields, "description");

                if (null != desc && desc.Count > 0) {
                    foreach (Dictionary<string, object> currDesc in desc) {
                        try {
                            // Enum.Parse throws on an unrecognized "type" string, and the catch
                            // below drops just that token, so the remaining rules still load in
                            // their configured order.
                            mySymbolDescriptionRules.Add(new DescriptionToken((EDescriptionTokenType)Enum.Parse(typeof(EDescriptionTokenType), CommonUtility.JSONUtility.GetString(currDesc, "type")),
                                                                               CommonUtility.JSONUtility.GetString(currDesc, "value")));
                        } catch {
                            //Just skip the rules that aren't valid.
                        }
                    }
                }
            }

            //Set default charting fields
            if (null != optFields && optFields.ContainsKey("default_chart_field") && 
                CommonUtility.DictionaryUtility.SafeGet(myCQColumnNameToTickTimeSeriesField, CommonUtility.JSONUtility.GetString(optFields, "default_chart_field")) != null) {

                // The configured default column is resolved through the tick map, so it must name
                // a column whose time series field was found; otherwise the else branch sets the
                // registry defaults.
                var confDefChartField = CommonUtility.DictionaryUtility.SafeGet(myCQColumnNameToTickTimeSeriesField, CommonUtility.JSONUtility.GetString(optFields, "default_chart_field"));
                // For a tick field this returns LAST_VALUE unless an aggregation stored another
                // type under the same field, which can happen with "ohlc_single" because that key
                // reuses the column's own internal name.
                if (GetTimeSeriesFieldAggregationType(confDefChartField) == FlexEnum.AggregationType.RANGE) {
                    myRangeDefaultField = confDefChartField;
                    // The range field serves as the range default, and its DefaultChildField
                    // becomes the default for simple charts.
                    mySimpleDefaultField = ((SpecialTimeSeriesField)confDefChartField).DefaultChildField;
                } else {
                    //Let's retrieve a default range chart:
                    var rangeAggForConfDefChartField = myTickTimeSeriesFieldToCollectionsOfAggregatedFields.ContainsKey(confDefChartField) ? myTickTimeSeriesFieldToCollectionsOfAggregatedFields[confDefChartField] : new HashSet<TimeSeriesField>();
                    // Searches the fields aggregated from the default column for a child of an
                    // OHLC range; the first one found in set enumeration order supplies the range
                    // default through its parent.
                    var defaultSrtRangeField = rangeAggForConfDefChartField.Where(x => x.IsSpecialChildField).FirstOrDefault();
                    // With no such child, the range default falls back to
                    // StandardFields.specialDefaultField.
                    myRangeDefaultField = ((defaultSrtRangeField != null) && defaultSrtRangeField.IsSpecialChildField) ? ((SpecialChildTimeSeriesField) defaultSrtRangeField).ParentField : StandardFields.specialDefaultField;

                    //The default simple chart field is the raw value for the field.
                    mySimpleDefaultField = confDefChartField;
                }
            } else {
                //No defaults specified. Let's set the default fields for CloudQuant registry.
                mySimpleDefaultField = StandardFields.defaultDoubleField;
                // Both defaults always hold a non-null standard field in this branch.
                myRangeDefaultField = StandardFields.specialDefaultField;
            }

            //Check whether the cloud quant data set should overwrite the system data when matching symbols
            myMatchToExisting = null != optFields && optFields.ContainsKey("match_to_existing") && (bool)optFields["match_to_existing"];

            //Load timezone
            string nativeTimeZone = CommonUtility.JSONUtility.GetString(dataSetConfig, "native_timezone", "");
            // The config's Olson time zone id is translated to a Windows id before the system
            // lookup, and an empty id means UTC.
            try {
                myTimeZone = string.IsNullOrEmpty(nativeTimeZone) ? TimeZoneInfo.Utc :
                    TimeZoneInfo.FindSystemTimeZoneById(CommonUtility.OlsonToWindowsTimeZone.GetWindowsTimeZoneName(nativeTimeZone));
            } catch(Exception) {
                // Any failure in translation or lookup falls back to UTC, so the constructor never
                // leaves the time zone unset.
                myTimeZone = TimeZoneInfo.Utc;
                if (sLogger.DebugEnabled) {
                    sLogger.debug($"CloudQuantDataSet() -> Native timezone not recognized: {nativeTimeZone}");
                }
            }
        }

        //=====================================End Constructors=========================================//

        //===========================================Getters============================================//

        public virtual string Code {
            get {
                return myCode;
            }
        }

        public virtual string Name {
            get {
                return myName;
            }
        }

        public virtual string Group {
            get {
                return myGroup;
            }
        }

        public virtual string Description {
            get {
                return myDescription;
            }
        }

        public virtual DateTime DateAdded {
            get {
                return myDateAdded;
            }
        }

        public virtual DateTime StartDate {
            get {
                return myStartDate;
            }
        }

        /// <summary>
        /// DateTime.MinValue marks a missing or unparsable "last_update_utc", in which case the
        /// date added is reported instead; that value may itself be MinValue.
        /// </summary>
        public DateTime LastUpdateTime {
            get {
                return !myLastUpdateUTC.Equals(DateTime.MinValue) ? myLastUpdateUTC : myDateAdded;
            }
        }

        public virtual string Title {
            get {
                // An empty or whitespace-only configured title yields the dataset name.
                return string.IsNullOrEmpty(myTitle) ? myName : myTitle;
            }
        }

        public virtual CloudQuantEnums.DataFrequency DataFrequency {
            get {
                return myDataFrequency;
            }
        }

        //=========================================End Getters==========================================//

        //====================================Fields and Attributes=====================================//

        //=======================================ActiveFields===========================================//
        /** Internal helper method to be invoked from the constructor for collecting the ActiveFields for the dataset. */
        private void CollectActiveField(string internalName, Dictionary<string, object> fieldDescription) {
            // The raw "name" keys the column map even when the internal name came from
            // "display_name".
            String cqColumnName = fieldDescription["name"].ToString();
            ActiveField field = StandardActiveFields.GetActiveFieldForName(internalName);
            if (field == null) {
                // An unresolved column is only logged and skipped; time series collection for the
                // same column still runs afterwards.
                sLogger.warn($"CloudQuantDataSet.collectActiveFields() -> Active field ({internalName}) for dataSet ({this.myName}) not found");
                return;
            }

            myActiveFields.Add(field);
            // A later column with the same raw name replaces the earlier entry in this map.
            myCQColumnNameToActiveField[cqColumnName] = field;

            ArrayList mappings;
            if (null != (mappings = CommonUtility.JSONUtility.GetJSONArray(fieldDescription, "ice_mappings")) && mappings.Count > 0) {
                // Each mapping name is resolved by ExtractMappedField, and unresolved names are
                // dropped while duplicates collapse in the set. A second column that resolves to
                // the same active field replaces the earlier mapping set.
                myActiveFieldsMappings[field] = mappings.Cast<string>()
                                                        .Select(fldName => ExtractMappedField(fldName))
                                                        .Where(x => x != null)
                                                        .ToHashSet();
            }
        }

        /** Provides the collection of ActiveFields for current dataset. */
        public virtual HashSet<ActiveField> ActiveFields {
            get {
                // Returns the stored set itself, so any change made by a caller alters this
                // dataset.
                return myActiveFields;
            }
        }

        /**
         * Executes the consumer given as parameter for all the field that can be mapped to the field given as parameter.
         * In other words, it loops through all the fields mapping to cqActiveField, executing the provided consumer.
         * 
         * This method can be used instead of obtain the mapping Set and then iterate over it as it avoids having to create
         * a temporary variable for the Set.
         */
        public virtual void ForEachActiveFieldsMapping(ActiveField cqActiveField, Action<ActiveField> consumer) {
            // An active field without a mapping entry causes no calls to the consumer.
            if (! myActiveFieldsMappings.ContainsKey(cqActiveField)) return;
            foreach (ActiveField field in myActiveFieldsMappings[cqActiveField]) {
                consumer(field);
            }
        }

        /** Provides the ActiveField for the given CloudQuant column. */
        public virtual ActiveField GetActiveFieldFromCQColumnName(string cqColumnName) {
            // Expects the raw CloudQuant column "name", matching the keys written in
            // CollectActiveField.
            return CommonUtility.DictionaryUtility.SafeGet(myCQColumnNameToActiveField, cqColumnName);
        }

        //=====================================End ActiveFields=========================================//

        //=================================Constructors for TimeSeries==================================//

        /** Internal helper method to be invoked from the constructor for collecting the TimeSeriesFields for the dataset. */
        private void CollectTimeSeriesField(string internalName, Dictionary<string, object> fieldDescription, Dictionary<string, HashSet<Dictionary<string, object>>> aggregations) {
            String cqColumnName = fieldDescription["name"].ToString();
            // Resolution here uses the time series registry, independently of the active field
            // lookup for the same column.
            TimeSeriesField field = StandardFields.GetFieldByInternalName(internalName);
            if (null == field) {
                sLogger.warn($"CloudQuantDataSet.collectTimeSeriesField() -> Time series field ({internalName}) for dataSet ({this.myName}) not found");
                return;
            }

            // The tick field is registered before any aggregation is processed, so it stays
            // registered even if aggregation handling stops early.
            myTickTimeSeriesFields.Add(field);
            myCQColumnNameToTickTimeSeriesField[cqColumnName] = field;

            // Add column name to internal name mapping
            myTimeSeriesFieldInternalNameToCQColumnName[field.InternalName] = cqColumnName;

            //Check recommended aggregations
            ArrayList aggregatesArray;
            // A failure to read "recommended_aggregates" is treated as having none, and the
            // converter then receives null.
            try {
                aggregatesArray = CommonUtility.JSONUtility.GetJSONArray(fieldDescription, "recommended_aggregates");
            } catch (Exception) {
                aggregatesArray = null;
            }
            List<string> aggregates = CloudQuantFieldsLoader.RecommendedAggregatesToJavaArray(aggregatesArray);
            myTickTimeSeriesFieldsToAggregateList[field] = aggregates;

            //Set default aggregation type
            myTimeSeriesFieldsToAggregationType[field] = FlexEnum.AggregationType.LAST_VALUE;
            if (aggregations.ContainsKey(cqColumnName)) {
                // Any exception inside the loop ends processing of this column's remaining
                // aggregations, and entries already added stay in place.
                try {
                    foreach (Dictionary<string, object> agg in aggregations[cqColumnName]) {
                        string aggKey = CommonUtility.JSONUtility.GetString(agg, "type", "");
                        // An "ohlc" entry names a separate range field through "outputName"; the
                        // range field's four children, at indices 0 to 3, are taken as open, high,
                        // low and close.
                        if (aggKey.Equals("ohlc", StringComparison.OrdinalIgnoreCase)) {
                            string rangeFieldInternalName = CloudQuantFieldsLoader.ConvertToInternalName(CommonUtility.JSONUtility.GetString(agg, "outputName"));
                            TimeSeriesField rangeField = StandardFields.GetFieldByInternalName(rangeFieldInternalName);
                            if (rangeField == null || !rangeField.IsSpecialField) {
                                sLogger.warn($"CloudQuantDataSet.collectTimeSeriesField() -> Aggregated time series field ({rangeFieldInternalName}) for dataSet ({myName}) not found");
                                // A missing or non-special range field returns from the method, so
                                // later aggregations in this column's set are not processed
                                // either.
                                return;
                            }

                            // Add sub fields of range field to list of aggregated fields
                            myAggregatedTimeSeriesFields.UnionWith(((SpecialTimeSeriesField)rangeField).Children);
                            myRangeTimeSeriesFields.Add(rangeField);

                            // Add column name to internal name mappings
                            myTimeSeriesFieldInternalNameToCQColumnName[((SpecialTimeSeriesField)rangeField).GetChildFieldAt(0).InternalName] = CommonUtility.JSONUtility.GetString(agg, "open");
                            myTimeSeriesFieldInternalNameToCQColumnName[((SpecialTimeSeriesField)rangeField).GetChildFieldAt(1).InternalName] = CommonUtility.JSONUtility.GetString(agg, "high");
                            myTimeSeriesFieldInternalNameToCQColumnName[((SpecialTimeSeriesField)rangeField).GetChildFieldAt(2).InternalName] = CommonUtility.JSONUtility.GetString(agg, "low");
                            myTimeSeriesFieldInternalNameToCQColumnName[((SpecialTimeSeriesField)rangeField).GetChildFieldAt(3).InternalName] = CommonUtility.JSONUtility.GetString(agg, "close");

                            //Add to the aggregation to the list of maps.
                            myTimeSeriesFieldsToAggregationType[rangeField] = CloudQuantFieldsLoader.AggTypeKeyToAggregationType(aggKey);

                            //And the chained relations:
                            if (CommonUtility.JSONUtility.GetString(agg, "open").Equals(cqColumnName, StringComparison.OrdinalIgnoreCase)) {
                                CommonUtility.DictionaryUtility.ComputeIfAbsent(myTickTimeSeriesFieldToCollectionsOfAggregatedFields, field).Add(((SpecialTimeSeriesField)rangeField).GetChildFieldAt(0));
                                myAggregatedFieldsToTickTimeSeriesFields[((SpecialTimeSeriesField)rangeField).GetChildFieldAt(0)] = field;
                            }

                            if (CommonUtility.JSONUtility.GetString(agg, "high").Equals(cqColumnName, StringComparison.OrdinalIgnoreCase)) {
                                CommonUtility.DictionaryUtility.ComputeIfAbsent(myTickTimeSeriesFieldToCollectionsOfAggregatedFields, field).Add(((SpecialTimeSeriesField)rangeField).GetChildFieldAt(1));
                                myAggregatedFieldsToTickTimeSeriesFields[((SpecialTimeSeriesField)rangeField).GetChildFieldAt(1)] = field;
                            }

                            if (CommonUtility.JSONUtility.GetString(agg, "low").Equals(cqColumnName, StringComparison.OrdinalIgnoreCase)) {
                                CommonUtility.DictionaryUtility.ComputeIfAbsent(myTickTimeSeriesFieldToCollectionsOfAggregatedFields, field).Add(((SpecialTimeSeriesField)rangeField).GetChildFieldAt(2));
                                myAggregatedFieldsToTickTimeSeriesFields[((SpecialTimeSeriesField)rangeField).GetChildFieldAt(2)] = field;
                            }

                            if (CommonUtility.JSONUtility.GetString(agg, "close").Equals(cqColumnName, StringComparison.OrdinalIgnoreCase)) {
                                CommonUtility.DictionaryUtility.ComputeIfAbsent(myTickTimeSeriesFieldToCollectionsOfAggregatedFields, field).Add(((SpecialTimeSeriesField)rangeField).GetChildFieldAt(3));
                                myAggregatedFieldsToTickTimeSeriesFields[((SpecialTimeSeriesField)rangeField).GetChildFieldAt(3)] = field;
                            }
                        } else {
                            //It is a single aggregation.
                            String aggFieldInternalName = aggKey.Equals("ohlc_single", StringComparison.OrdinalIgnoreCase)
                                ? internalName : $"{internalName}###{aggKey}";
                            TimeSeriesField aggField = StandardFields.GetFieldByInternalName(aggFieldInternalName);
                            if (null == aggField) {
                                sLogger.warn($"CloudQuantDataSet.collectTimeSeriesField() -> Aggregated time series field ({aggFieldInternalName}) for dataSet ({this.myName}) not found");
                                // As with the range case, returning here skips this column's
                                // remaining aggregations.
                                return;
                            }

                            // An "ohlc_single" range field contributes its children as aggregated
                            // fields and itself as a range field, while any other match is added
                            // as a single aggregated field.
                            if (aggKey.Equals("ohlc_single", StringComparison.OrdinalIgnoreCase) && aggField.IsSpecialField) {
                                myAggregatedTimeSeriesFields.UnionWith(((SpecialTimeSeriesField)aggField).Children);
                                myRangeTimeSeriesFields.Add(aggField);
                            } else {
                                myAggregatedTimeSeriesFields.Add(aggField);
                            }

                            // Add column name to internal name mapping
                            myTimeSeriesFieldInternalNameToCQColumnName[aggField.InternalName] = cqColumnName;
                            
                            //Set the specific aggregation:
                            myTimeSeriesFieldsToAggregationType[aggField] = CloudQuantFieldsLoader.AggTypeKeyToAggregationType(aggKey);
                            // The link is recorded in both directions so
                            // GetSetOfAggregatedFieldsFor and GetTickTimeSeriesFieldFor stay
                            // consistent.
                            CommonUtility.DictionaryUtility.ComputeIfAbsent(myTickTimeSeriesFieldToCollectionsOfAggregatedFields, field).Add(aggField);
                            myAggregatedFieldsToTickTimeSeriesFields[aggField] = field;
                        }
                    }
                } catch (Exception) {
                    //Just skip the aggregations that aren't valid.
                }
            }
        }

        /// <summary>
        /// Provides the set of time series fields available for given symbol.
        /// </summary>
        /// <param name="tick">Whether only tick fields are returned.</param>
        /// <returns>List of all tick fields available for given symbol if tick is set to true; otherwise, list of all fields available for symbol.</returns>
        public virtual HashSet<TimeSeriesField> GetTimeSeriesFields(bool tick) {
            // With tick set to true, the stored set is returned directly rather than a copy.
            if (tick) return myTickTimeSeriesFields;

            // Otherwise a new set is built from the non-special tick fields plus all aggregated
            // fields, so a special tick field appears only through children that some aggregation
            // added.
            var result = myTickTimeSeriesFields.Where(field => !field.IsSpecialField).ToHashSet();
            result.UnionWith(myAggregatedTimeSeriesFields);
            return result;
        }

        /// <summary>
        /// Whether given field is a tick time series field.
        /// A tick time series field is a field coming from the data feed that can be expected to change with every tick.
        /// 
        /// For a given symbol, this method is equivalent to `GetTimeSeriesFields(true).Contains(field)`.
        /// </summary>
        /// <param name="field">field to be tested.</param>
        /// <returns>Whether given field is considered a tick time series field</returns>
        public virtual bool IsTickTimeSeriesField(TimeSeriesField field) {
            return myTickTimeSeriesFields.Contains(field);
        }

        public virtual HashSet<TimeSeriesField> RangeTimeSeriesFields {
            get {
                return myRangeTimeSeriesFields;
            }
        }

        public virtual FlexEnum.AggregationType GetTimeSeriesFieldAggregationType(TimeSeriesField field) {
            // A null or unregistered field gets LAST_VALUE, the same default that tick fields
            // receive.
            return (field == null || !myTimeSeriesFieldsToAggregationType.ContainsKey(field)) ? FlexEnum.AggregationType.LAST_VALUE : myTimeSeriesFieldsToAggregationType[field];
        }

        public virtual List<string> GetTimeSeriesFieldAggregateList(TimeSeriesField tickField) {
            // Only tick fields have entries in this map; aggregated and range fields are not keys
            // here.
            return CommonUtility.DictionaryUtility.SafeGet(myTickTimeSeriesFieldsToAggregateList, tickField);
        }

        public virtual string GetCQColumnNameFromTimeSeriesField(TimeSeriesField field) {
            // The lookup goes through the field's internal name, so tick, aggregated and range
            // child fields are all covered.
            return CommonUtility.DictionaryUtility.SafeGet(myTimeSeriesFieldInternalNameToCQColumnName, field.InternalName);
        }

        public virtual HashSet<TimeSeriesField> GetSetOfAggregatedFieldsFor(TimeSeriesField tickField) {
            // An unknown tick field yields a fresh empty set, while a known one yields the stored
            // set itself.
            return !myTickTimeSeriesFieldToCollectionsOfAggregatedFields.ContainsKey(tickField) ? new HashSet<TimeSeriesField>() :
                myTickTimeSeriesFieldToCollectionsOfAggregatedFields[tickField];
        }

        public virtual TimeSeriesField GetTickTimeSeriesFieldFor(TimeSeriesField aggregatedField) {
            // Returns the single source tick field recorded for an aggregated field.
            return CommonUtility.DictionaryUtility.SafeGet(myAggregatedFieldsToTickTimeSeriesFields, aggregatedField);
        }

        /// <summary>
        /// Provides the default field to be used for this dataset for simple charts.
        /// By default, this is the field for field corresponding to the 'default_chart_field' key in the dataset's ui_state.
        /// </summary>
        public virtual TimeSeriesField SimpleDefaultField {
            get {
                return mySimpleDefaultField;
            }
        }

        /// <summary>
        /// Provides the default field to be used for this dataset for buy/sell charts.
        /// By default, this is a field for the ohlc variation of field corresponding to the 'default_chart_field' key in the dataset's ui_state; if
        /// that is not valid for the field, then the default is StandardFields.specialDefaultField. 
        /// </summary>
        public virtual TimeSeriesField RangeDefaultField {
            get {
                return myRangeDefaultField;
            }
        }

        /// <summary>
        /// Whether the dataset should overwrite the system data when matching symbols.
        /// </summary>
        public bool IsMatchToExisting {
            get {
                return myMatchToExisting;
            }
        }

        //=============================End TimeSeriesFields==========================================//

        //==============================Static helper methods========================================//

        /// <summary>
        /// Provides the CloudQuant full symbol name for the given server symbol.
        /// For instance, invoking ServerToCloudQuantSymbolName("ABC") on the TEST_DS dataset will return "CQ^ABC-TEST_DS".
        /// </summary>
        /// <param name="serverSymbol">the server's internal symbol name</param>
        /// <returns>The CloudQuant full symbol name</returns>
        public virtual string ServerToCloudQuantSymbolName(string serverSymbol) {
            // The code is the normalized sku, so a dataset with sku "ab-cd" produces
            // "CQ^ABC-AB_CD" for "ABC".
            return $"CQ^{serverSymbol}-{myCode}";
        }

        public virtual string CloudQuantToServerSymbolName(string cloudQuantSymbol) {
            // Strips "CQ^" when the name starts with it and "CQ@" otherwise, then removes "-" plus
            // Code; Replace removes every occurrence, not just a prefix or suffix. On TEST_DS,
            // "CQ^ABC-TEST_DS" gives "ABC".
            return cloudQuantSymbol.Replace(cloudQuantSymbol.StartsWith("CQ^") ? "CQ^" : "CQ@", "").Replace("-" + Code, "");
        }

        public virtual TimeZoneInfo TimeZoneInfo {
            get {
                return myTimeZone;
            }
        }

        //==============================End Static helper methods========================================//

        //=========================shared methods (compare, Hashcode, toString)==========================//
        /// <summary>Provides a human-friendly representation of the instance of this class</summary>
        public override string ToString() {
            // Braces are doubled to escape them for string.Format, and the frequency is shown by
            // its Key; collections print through their own ToString.
            return string.Format("CloudQuantDataSet {{\n\tname: {0}\n\tsku: {1}\n\tgroup: {2}\n\tdescription: {3}\n\tdateAdded: {4}\n\tstartDate: {5}\n\ttitle: {6}" +
             "\n\tdataFrequency: {7}\n\tactiveFields: {8}\n\ticeMappings: {9}\n\trealColumnNameToActiveField: {10}\n\ttickTimeSeriesFields: {11}\n\taggregatedTimeSeriesFields: {12}" +
             "\n\trangeTimeSeriesFields: {13}\n\ttimeSeriesFieldsToAggregationType: {14}\n\ttickTimeSeriesFieldsToAggregateList: {15}\n\trealColumnNameToTickTimeSeriesField: {16}" +
             "\n\ttimeSeriesFieldsInternalNameToCQColumnName: {17}\n\ttickFieldsToAggregatedFields: {18}\n\taggregatedFieldsToTickFields: {19}\n\tsimpleDefaultField: {20}\n\trangeDefaultField: {21}" +
             "\n\tsymbolDescriptionRules: {22}\n\ttimeZone: {23}\n}}",
             myName, myCode, myGroup, myDescription, myDateAdded, myStartDate, myTitle, myDataFrequency.Key, myActiveFields, myActiveFieldsMappings,
             myCQColumnNameToActiveField, myTickTimeSeriesFields, myAggregatedTimeSeriesFields, myRangeTimeSeriesFields, myTimeSeriesFieldsToAggregationType,
             myTickTimeSeriesFieldsToAggregateList, myCQColumnNameToTickTimeSeriesField, myTimeSeriesFieldInternalNameToCQColumnName,
             myTickTimeSeriesFieldToCollectionsOfAggregatedFields, myAggregatedFieldsToTickTimeSeriesFields,
             mySimpleDefaultField, myRangeDefaultField, mySymbolDescriptionRules, myTimeZone.ToString());
        }

        /// <summary>
        /// Determines whether this instance is equal to specified object.
        /// Provided for completeness; specialization of object.
        /// </summary>
        /// <returns>
        /// True if this object is considered equal to given object; otherwise, false.
        /// </returns>
        /// <param name="o">Object to be compared against.</param>
        public override bool Equals(object o) {
            // Reference identity is checked first, and an exact runtime type match is required, so
            // an instance never equals an instance of a subclass.
            if (this == o) return true;
            if (o == null || GetType() != o.GetType()) return false;

            CloudQuantDataSet other = (CloudQuantDataSet)o;

            // Strings and dates are compared by value and collections element by element in
            // enumeration order via SequenceEqual, while description rules, default fields and
            // time zone use ==. myLastUpdateUTC and myMatchToExisting take no part in the
            // comparison.
            return myCode == other.myCode &&
                myName == other.myName &&
                myGroup == other.myGroup &&
                myDescription == other.myDescription &&
                myDateAdded.Equals(other.myDateAdded) &&
                myStartDate.Equals(other.myStartDate) &&
                myTitle == other.myTitle &&
                myDataFrequency == other.myDataFrequency &&
                myActiveFields.SequenceEqual(other.myActiveFields) &&
                myActiveFieldsMappings.SequenceEqual(other.myActiveFieldsMappings) &&
                myCQColumnNameToActiveField.SequenceEqual(other.myCQColumnNameToActiveField) &&
                mySymbolDescriptionRules == other.mySymbolDescriptionRules &&
                myTickTimeSeriesFields.SequenceEqual(other.myTickTimeSeriesFields) &&
                myAggregatedTimeSeriesFields.SequenceEqual(other.myAggregatedTimeSeriesFields) &&
                myRangeTimeSeriesFields.SequenceEqual(other.myRangeTimeSeriesFields) &&
                myTimeSeriesFieldsToAggregationType.SequenceEqual(other.myTimeSeriesFieldsToAggregationType) &&
                myTickTimeSeriesFieldsToAggregateList.SequenceEqual(other.myTickTimeSeriesFieldsToAggregateList) &&
                myCQColumnNameToTickTimeSeriesField.SequenceEqual(other.myCQColumnNameToTickTimeSeriesField) &&
                myTimeSeriesFieldInternalNameToCQColumnName.SequenceEqual(other.myTimeSeriesFieldInternalNameToCQColumnName) &&
                myTickTimeSeriesFieldToCollectionsOfAggregatedFields.SequenceEqual(other.myTickTimeSeriesFieldToCollectionsOfAggregatedFields) &&
                myAggregatedFieldsToTickTimeSeriesFields.SequenceEqual(other.myAggregatedFieldsToTickTimeSeriesFields) &&
                mySimpleDefaultField == other.mySimpleDefaultField &&
                myRangeDefaultField == other.myRangeDefaultField &&
                myTimeZone == other.myTimeZone;
        }

        /// <summary>Provides the hash code for this instance; specialization of object.</summary>
        public override int GetHashCode() {
            // Combines the members compared in Equals through ValueTuple hashing; each collection
            // contributes its own GetHashCode.
            return (myCode, myName, myGroup, myDescription, myDateAdded, myStartDate, myTitle, myDataFrequency, myActiveFields, myActiveFieldsMappings,
                    myCQColumnNameToActiveField, mySymbolDescriptionRules, myTickTimeSeriesFields, myAggregatedTimeSeriesFields, myRangeTimeSeriesFields, myTimeSeriesFieldsToAggregationType,
                        myTickTimeSeriesFieldsToAggregateList, myCQColumnNameToTickTimeSeriesField, myTimeSeriesFieldInternalNameToCQColumnName, myTickTimeSeriesFieldToCollectionsOfAggregatedFields,
                         myAggregatedFieldsToTickTimeSeriesFields, mySimpleDefaultField, myRangeDefaultField, myTimeZone).GetHashCode();
        }

        //================================static helper methods==========================================//
        public static DateTime LoadDateTime(string dateTime) {
            // Null or empty input yields DateTime.MinValue, the value that callers treat as a
            // missing date.
            if (string.IsNullOrEmpty(dateTime)) return DateTime.MinValue;
            DateTime result = DateTime.MinValue;
            // The full "yyyy-MM-dd HH:mm:ss" form is tried first and then the date-only form, both
            // with a null provider, which means the current culture. If both fail, TryParseExact
            // leaves the result at default, which is DateTime.MinValue.
            if (!DateTime.TryParseExact(dateTime, "yyyy-MM-dd HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out result)) {
                DateTime.TryParseExact(dateTime, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out result);
            }
            return result;
        }

        private static ActiveField ExtractMappedField(string fldName) {
            // The mapping name is tried exactly as written first, then after conversion to an
            // internal name; null comes back if neither resolves.
            ActiveField currActive = StandardActiveFields.GetActiveFieldForName(fldName);
            if (null != currActive) return currActive;

            return StandardActiveFields.GetActiveFieldForName(CloudQuantFieldsLoader.ConvertToInternalName(fldName));
        }

        /// <summary>
        /// Takes the dataset explicitly because it is static, and reads its private rules and
        /// column map.
        /// </summary>
        public static string ConstructSymbolDescriptionFromRules(CloudQuantDataSet dataset, CloudQuantActiveRecord record) {
            StringBuilder builder = new StringBuilder();
            foreach (var token in dataset.mySymbolDescriptionRules) {
                switch (token.type) {
                    case EDescriptionTokenType.column:
                        // A column token holds a raw CloudQuant column name; a name with no active
                        // field contributes an empty string.
                        ActiveField field = dataset.myCQColumnNameToActiveField.ContainsKey(token.value) ? dataset.myCQColumnNameToActiveField[token.value] : null;
                        object fldValue = (field == null) ? "" : record.ReadField(field);
                        // A null field value also contributes nothing, so the surrounding literals
                        // still join up.
                        builder.Append((fldValue == null) ? "" : fldValue.ToString());
                        break;
                    case EDescriptionTokenType.literal:
                        builder.Append(token.value);
                        break;
                }
            }
            // An empty result, from having no rules or only empty tokens, falls back to Title.
            // Literal "Fund " followed by a column token whose record value is ABC gives "Fund
            // ABC".
            return (builder.Length == 0) ? dataset.Title : builder.ToString();
        }

        //=========================end static helper methods=========================================//
    }
}
