/*
 * Builds CloudQuant field definitions from a dictionary of parsed JSON data sets, each of which
 * may carry a config.schema field list and a ui_state.aggregations list. LoadActiveFields turns
 * every schema entry into an active field, while LoadTimeSeriesFields turns each entry into a
 * plain last-value time-series field plus extra fields for each aggregation aimed at it, such as
 * sums, averages and four-part OHLC range fields. Both walk the data sets in order and pass the
 * fields gathered so far into the per-data-set pass, so a name already seen is reused when its
 * type is compatible and skipped with a warning when it is not. A static map remembers the
 * aggregation type chosen for each internal name across calls.
 */
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;
using CommonUtility;
using RenviRio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace com.dallezo.jmafkit.marketcenter.liberator.objects
{
   public  class CloudQuantFieldsLoader
    {
        private static readonly Logger sLogger = LoggerFactory.GetLogger(typeof(CloudQuantFieldsLoader));

        /// <summary>
        /// Shared by every call and never cleared by this class, so the aggregation type recorded
        /// for an internal name persists across loads; LoadTimeSeriesField reads it to decide
        /// whether a new field should replace an existing one, and writes it whenever it creates
        /// one.
        /// </summary>
        private static readonly Dictionary<string, FlexEnum.AggregationType> sFieldsToAggType = new Dictionary<string, FlexEnum.AggregationType>();

        public const string sNamePrefix = "cloud_quant_";

        private const string sDisplayNamePrefix = "";

        /// <summary>
        /// Returns all loaded active fields and, separately, the ones from the "meta" group, which
        /// also appear in the first set. Each value in cqDictionary must be a dictionary; data sets
        /// without config or schema are skipped.
        /// </summary>
        public static (HashSet<ActiveField>, HashSet<ActiveField>) LoadActiveFields(Dictionary<string, object> cqDictionary)
        {
            Dictionary<String, ActiveField> activeFieldsMap = new Dictionary<String, ActiveField>();
            HashSet<ActiveField> unavailableFields = new HashSet<ActiveField>();

            foreach (string key in cqDictionary.Keys)
            {
                var dataSet = cqDictionary[key] as Dictionary<string, object>;

                if (dataSet.ContainsKey("config"))
                {
                    var config = dataSet["config"] as Dictionary<string, object>;
                    if (config.ContainsKey("schema"))
                    {
                        var schema = config["schema"] as ArrayList;
                        // Passing the map built so far lets a field repeated in a later data set
                        // reuse the earlier instance instead of creating a second one.
                        var result = LoadActiveFields(key, schema, activeFieldsMap);
                        foreach (var activeField in result.Item1)
                        {
                            // Keyed by Name, so when two data sets yield different instances under
                            // the same name the later one wins.
                            activeFieldsMap[activeField.Name] = activeField;
                        }

                        foreach (var activeField in result.Item2)
                        {
                            unavailableFields.Add(activeField);
                        }
                    }
                }
            }

            return (activeFieldsMap.Values.ToHashSet(), unavailableFields);
        }


        /// <summary>
        /// Processes one data set's schema against the fields from earlier data sets; a failure on
        /// one entry is logged and the remaining entries still load.
        /// </summary>
        private static (HashSet<ActiveField>, HashSet<ActiveField>) LoadActiveFields(string dataSetName, ArrayList fieldsSchema, Dictionary<String, ActiveField> cqActiveFields)
        {
            HashSet<ActiveField> result = new HashSet<ActiveField>();
            HashSet<ActiveField> unavailableFields = new HashSet<ActiveField>();

            foreach (Dictionary<string, object> jsonField in fieldsSchema)
            {
                try
                {
                    string name = JSONUtility.GetString(jsonField, "name");
                    string type = JSONUtility.GetString(jsonField, "type");
                    // An unknown type key gives a null Type here; the field is still created, and
                    // a later same-named entry is only compatible with it if its type is null as
                    // well.
                    Type classType = CloudQuantEnums.DataType.FromKey(type).Type;
                    string description = JSONUtility.GetString(jsonField, "description");
                    string group = JSONUtility.OptString(jsonField, "group", "");
                    String displayName = JSONUtility.GetString(jsonField, "display_name");
                    // The display name falls back to the raw name when missing or empty, and the
                    // internal name is derived from it, so two entries whose display names differ
                    // only in case share one field.
                    displayName = string.IsNullOrEmpty(displayName) ? name : displayName;

                    string cqInternalName = ConvertToInternalName(displayName);
                    String cqDisplayName = displayName ?? "";
                    // Without a short_name the short name is the display name as it was before any
                    // " (CQ)" suffix is added.
                    String cqShortName = jsonField.ContainsKey("short_name") ? JSONUtility.GetString(jsonField, "short_name") : cqDisplayName;

                    // The suffix only changes what users see when a standard field already uses
                    // this display name; the internal name was fixed above and stays the same.
                    if (StandardActiveFields.GetActiveFieldForDisplayName(cqDisplayName) != null)
                    {
                        cqDisplayName += " (CQ)";
                    }

                    ActiveField presentField = cqActiveFields.ContainsKey(cqInternalName) ? cqActiveFields[cqInternalName] : null;
                    ActiveField newField = null;

                    // Three outcomes: no field yet creates one, a compatible existing field is
                    // reused as it is (its display name and description are not updated), and an
                    // incompatible one leaves newField null.
                    if (presentField == null)
                    {
                        newField = new CloudQuantActiveField(cqInternalName, cqShortName, cqDisplayName, description, classType);
                    }
                    else if (AreFieldsCompatible(presentField.Type, classType))
                    {
                        newField = presentField;
                    }

                    if (newField != null)
                    {
                        // Meta fields are hidden from presentation but still returned in both
                        // sets; this also applies to a reused field, so a meta entry in any data
                        // set hides the shared field.
                        if (group.ToLowerInvariant() == "meta")
                        {
                            ((CloudQuantActiveField)newField).IsPresentable = false;
                            unavailableFields.Add(newField);
                        }
                        result.Add(newField);
                    }
                    else
                    {
                        // newField is null only when a present field exists with an incompatible
                        // type, so presentField is non-null here.
                        sLogger.warn("CloudQuantFieldsLoader.loadActiveFields() -> Field  (" + name + ":" + type + ") in data set (" + dataSetName + ") skipped, because field (" + presentField.Name + ":" + presentField.Type.Name + ") with similar name but different type already exists.");
                    }
                }
                catch (Exception e)
                {
                    sLogger.warn("CloudQuantFieldsLoader.loadActiveFields() -> Error loading field: " + JSONUtility.GetString(jsonField, "name") + " for data set (" + dataSetName + "), error: " + e.Message);
                }
            }

            return (result, unavailableFields);
        }

        /// <summary>
        /// Adds an empty "ui_state" to any schema-bearing data set that lacks one, which changes
        /// the caller's dictionary, then groups its aggregations by source field before loading.
        /// Results merge by internal name, with later data sets overwriting earlier entries.
        /// </summary>
        public static HashSet<TimeSeriesField> LoadTimeSeriesFields(Dictionary<string, object> cqDictionary)
        {
            Dictionary<string, TimeSeriesField> fieldInternalNameMap = new Dictionary<string, TimeSeriesField>();

            foreach (string key in cqDictionary.Keys)
            {
                var dataSet = cqDictionary[key] as Dictionary<string, object>;

                if (dataSet.ContainsKey("config"))
                {
                    var config = dataSet["config"] as Dictionary<string, object>;
                    if (config.ContainsKey("schema"))
                    {
                        var schema = config["schema"] as ArrayList;
                        if (!dataSet.ContainsKey("ui_state"))
                        {
                            dataSet["ui_state"] = new Dictionary<string, object>();
                        }
                        Dictionary<string, HashSet<Dictionary<string, object>>> aggregationsPerField = ExtractAggregationsMap(dataSet["ui_state"] as Dictionary<string, object>);

                        foreach (TimeSeriesField timeSeriesField in LoadTimeSeriesFields(key, schema, aggregationsPerField, fieldInternalNameMap))
                        {
                            fieldInternalNameMap[timeSeriesField.InternalName] = timeSeriesField;
                        }
                    }
                }
            }

            return fieldInternalNameMap.Values.ToHashSet();
        }

        /// <summary>
        /// For each schema entry it first saves a base field with LAST_VALUE aggregation, hidden
        /// when the group is "meta", then adds one field per aggregation listed for that entry.
        /// LoadTimeSeriesField looks in both cqTimeSeriesFields from earlier data sets and this
        /// data set's result, so an aggregate shared by several entries is built once and then
        /// extended.
        /// </summary>
        private static HashSet<TimeSeriesField> LoadTimeSeriesFields(string dataSetKey, ArrayList fieldsSchema, Dictionary<string, HashSet<Dictionary<string, object>>> aggregations, Dictionary<string, TimeSeriesField> cqTimeSeriesFields)
        {
            Dictionary<string, TimeSeriesField> result = new Dictionary<string, TimeSeriesField>();

            foreach (var jsonField in fieldsSchema)
            {
                try
                {
                    var jsonFieldMap = (Dictionary<string, object>)jsonField;
                    string name = JSONUtility.GetString(jsonFieldMap, "name");
                    string type = JSONUtility.GetString(jsonFieldMap, "type");
                    Type classType = CloudQuantEnums.DataType.FromKey(type).Type;
                    string description = JSONUtility.GetString(jsonFieldMap, "description");
                    string group = JSONUtility.GetString(jsonFieldMap, "group", "");
                    String displayName = JSONUtility.GetString(jsonFieldMap, "display_name");
                    displayName = string.IsNullOrEmpty(displayName) ? name : displayName;

                    String cqInternalName = ConvertToInternalName(displayName);
                    String cqDisplayName = displayName ?? "";

                    // May be null when no standard field has this internal name; it is attached to
                    // the base field, the aggregated fields and the OHLC children.
                    ActiveField aField = StandardActiveFields.GetActiveFieldForName(cqInternalName);

                    Fields newField = LoadTimeSeriesField(cqTimeSeriesFields, result, cqInternalName, cqDisplayName, dataSetKey, classType, aField, FlexEnum.AggregationType.LAST_VALUE, !group.Equals("meta", StringComparison.OrdinalIgnoreCase));
                    SaveField(newField, result);

                    // The aggregation map is keyed by the names aggregations refer to, so it
                    // matches only when the aggregation uses this entry's schema "name".
                    if (aggregations.ContainsKey(name))
                    {
                        try
                        {
                            List<Dictionary<string, object>> aggregationsPerField = new List<Dictionary<string, object>>(aggregations[name]);
                            foreach (Dictionary<string, object> aggregation in aggregationsPerField)
                            {
                                string aggTypeKey = JSONUtility.GetString(aggregation, "type", "");
                                // An OHLC aggregation is filed under each of its open, high, low
                                // and close sources, so this branch runs once per contributing
                                // entry; the first run creates the range field named by
                                // outputName, and later runs find it in result and, as RANGE is
                                // already recorded for it, reuse it when the types are compatible.
                                if (aggTypeKey.Equals("ohlc", StringComparison.OrdinalIgnoreCase))
                                {
                                    string outputName = JSONUtility.GetString(aggregation, "outputName");
                                    Fields newOHLCField = LoadTimeSeriesField(cqTimeSeriesFields, result, ConvertToInternalName(outputName), outputName ?? "", dataSetKey, classType, aField, AggTypeKeyToAggregationType(aggTypeKey), true);
                                    if (newOHLCField != null)
                                    {
                                        // Looks for a property whose string value contains this
                                        // entry's name; it is a substring test, so a name "px"
                                        // also matches a value "px_adj", and matching properties
                                        // other than open, high, low and close leave
                                        // specialChildField null so the scan goes on.
                                        foreach (string propName in aggregation.Keys)
                                        {
                                            if (JSONUtility.GetString(aggregation, propName).Contains(name))
                                            {
                                                SpecialChildTimeSeriesField specialChildField = null;
                                                switch (propName)
                                                {
                                                    case "open":
                                                        // Indices 0 to 3 follow the open, high, low, close
                                                        // order in which CreateTimeSeriesField builds the
                                                        // children; rangeField is null when a plain field
                                                        // was reused, giving null here.
                                                        specialChildField = (SpecialChildTimeSeriesField)newOHLCField.rangeField?.GetChildFieldAt(0);
                                                        break;
                                                    case "high":
                                                        specialChildField = (SpecialChildTimeSeriesField)newOHLCField.rangeField?.GetChildFieldAt(1);
                                                        break;
                                                    case "low":
                                                        specialChildField = (SpecialChildTimeSeriesField)newOHLCField.rangeField?.GetChildFieldAt(2);
                                                        break;
                                                    case "close":
                                                        specialChildField = (SpecialChildTimeSeriesField)newOHLCField.rangeField?.GetChildFieldAt(3);
                                                        break;
                                                }

                                                if (specialChildField != null)
                                                {
                                                    specialChildField.ActiveField = aField;
                                                    if (propName.Equals("close", StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        newOHLCField.rangeField.ActiveField = aField;   // Primary field using for building Tape visibility
                                                    }
                                                    // Stops after the first wired child, so an entry
                                                    // used in two slots only links the first matching
                                                    // property.
                                                    break;
                                                }
                                            }
                                        }
                                        // Saving after the wiring stores the parent and all four
                                        // children under their internal names.
                                        SaveField(newOHLCField, result);
                                    }
                                }
                                else
                                {
                                    // ohlc_single turns the base field itself into a range field:
                                    // the LAST_VALUE entry saved above is dropped from this data
                                    // set's result, and the range field takes the same internal
                                    // and display names.
                                    if (aggTypeKey.Equals("ohlc_single", StringComparison.OrdinalIgnoreCase))
                                    {
                                        result.Remove(cqInternalName); // Remove Primary OHLC field for native Tape visibility.
                                    }

                                    // Other keys get a separate field with a ### suffix, e.g.
                                    // entry "Volume" with "sum" becomes "cloud_quant_volume###sum"
                                    // shown as "Volume Sum"; an unlisted key such as "max" gets
                                    // LAST_VALUE and an empty suffix, shown as "Volume " with a
                                    // trailing space.
                                    Fields newFieldAgg = LoadTimeSeriesField(
                                        cqTimeSeriesFields, result,
                                        aggTypeKey.Equals("ohlc_single", StringComparison.OrdinalIgnoreCase) ?
                                            cqInternalName : String.Format("{0}###{1}", cqInternalName, aggTypeKey),
                                        aggTypeKey.Equals("ohlc_single", StringComparison.OrdinalIgnoreCase) ?
                                            cqDisplayName : String.Format("{0} {1}", cqDisplayName, AggTypeKeyToDisplayName(aggTypeKey)),
                                        dataSetKey, classType, aField, AggTypeKeyToAggregationType(aggTypeKey), true);
                                    SaveField(newFieldAgg, result);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Aggregation errors are caught on their own, so the base field saved
                            // above is kept.
                            sLogger.warn("CloudQuantFieldsLoader.loadTimeSeriesFields() -> Error when creating aggregated field: " + JSONUtility.GetString(jsonFieldMap, "name") + " for data set (" + dataSetKey + "), error: " + e.Message);
                        }
                    }
                }
                catch (Exception e)
                {
                    sLogger.warn("CloudQuantFieldsLoader.loadTimeSeriesFields() -> Error loading field: " + JSONUtility.GetString((Dictionary<string, object>)jsonField, "name") + " for data set (" + dataSetKey + "), error: " + e.Message);
                }
            }

            return result.Values.ToHashSet();
        }

        /// <summary>
        /// Decides whether to create, reuse or skip one time-series field for an internal name,
        /// looking first among earlier data sets and then in this data set's result.
        /// </summary>
        private static Fields LoadTimeSeriesField(
            Dictionary<string, TimeSeriesField> cqTimeSeriesFields,
            Dictionary<string, TimeSeriesField> result,
            string cloudQuantInternalName, string cloudQuantDisplayName,
            string dataSetName, Type classType, ActiveField aField,
            FlexEnum.AggregationType aggType, bool isVisible)
        {
            TimeSeriesField presentField = cqTimeSeriesFields.ContainsKey(cloudQuantInternalName) ? cqTimeSeriesFields[cloudQuantInternalName] : null;
            presentField = presentField == null ? DictionaryUtility.SafeGet(result, cloudQuantInternalName) : presentField;

            FlexEnum.AggregationType presentFieldAggType = DictionaryUtility.SafeGet(sFieldsToAggType, cloudQuantInternalName);

            Fields newField = null;

            // && binds tighter than ||: a new field is made when none exists, when the recorded
            // aggregation type has lower Priority than aggType, or when the existing field is
            // available as input and the new one is hidden. Otherwise the existing field is reused
            // if compatible, or null is returned with a warning.
            if (presentField == null || presentFieldAggType != null && presentFieldAggType.Priority < aggType.Priority || presentField.AvailableAsInput && !isVisible)
            {
                // isVisible is passed as both the source and the chartable flag.
                newField = CreateTimeSeriesField(cloudQuantDisplayName, cloudQuantInternalName, classType, isVisible, isVisible, aField, aggType);
                // If a Cloud Quant field has difference aggregation types in different services, then a field with 
                // "highest" aggType will use for visualisation/charting on Dash-board.
                sFieldsToAggType[cloudQuantInternalName] = aggType;
            }
            else if (AreFieldsCompatible(presentField.FieldClass, classType))
            {
                // Reuse wraps the same instance, so later changes such as wiring OHLC children
                // also affect the field already stored for earlier data sets.
                newField = presentField.IsSpecialField ? new Fields((SpecialTimeSeriesField)presentField) : new Fields(presentField);
            }

            if (presentField != null && newField == null)
            {
                sLogger.warn("CloudQuantFieldsLoader.loadTimeSeriesFields() -> Field  (" + cloudQuantDisplayName + ":" + classType.Name + ") in data set (" + dataSetName + ") skipped, because field (" + presentField.Name + ":" + presentField.FieldClass.Name + ") with similar name but different type already exists.");
            }

            return newField;
        }

        /// <summary>
        /// Stores by internal name, overwriting any entry with the same name; for a range field the
        /// parent and each child are stored, so the four ###open/###high/###low/###close names
        /// become available too. A null argument, as returned for a skipped field, is ignored.
        /// </summary>
        private static void SaveField(Fields newField, IDictionary<string, TimeSeriesField> result)
        {
            if (newField != null)
            {
                if (newField.field != null)
                {
                    result[newField.field.InternalName] = newField.field;
                }
                else
                {
                    result[newField.rangeField.InternalName] = newField.rangeField;
                    foreach (TimeSeriesField child in newField.rangeField.Children)
                    {
                        result[child.InternalName] = child;
                    }
                }
            }
        }

        /// <summary>
        /// Case-sensitive: "sum" gives CUMULATIVE, "avg" AVERAGE, "ohlc" and "ohlc_single" RANGE,
        /// and any other key, including "SUM", LAST_VALUE.
        /// </summary>
        public static FlexEnum.AggregationType AggTypeKeyToAggregationType(string aggTypeKey)
        {
            switch (aggTypeKey)
            {
                case "sum":
                    return FlexEnum.AggregationType.CUMULATIVE;
                case "avg":
                    return FlexEnum.AggregationType.AVERAGE;
                case "ohlc":
                case "ohlc_single":
                    return FlexEnum.AggregationType.RANGE;
                default:
                    return FlexEnum.AggregationType.LAST_VALUE;
            }
        }

        /// <summary>
        /// Gives the suffix for aggregated display names; keys without a case here, such as "ohlc",
        /// yield an empty string.
        /// </summary>
        private static string AggTypeKeyToDisplayName(string aggTypeKey)
        {
            switch (aggTypeKey)
            {
                case "sum":
                    return "Sum";
                case "avg":
                    return "Average";
                case "open":
                    return "Open";
                case "high":
                    return "High";
                case "low":
                    return "Low";
                case "close":
                    return "Close";

                default:
                    return "";
            }
        }

        /// <summary>
        /// RANGE produces a parent with four children named by suffixing the display name (" Open")
        /// and the internal name ("###open"); the children are built first because the parent's
        /// constructor takes them, and each then gets the parent as ParentField. For RANGE only
        /// isSourceField is used; isChartable applies to plain fields.
        /// </summary>
        private static Fields CreateTimeSeriesField(string cqDisplayName, string cqInternalName, Type classType, bool isSourceField, bool isChartable, ActiveField aField, FlexEnum.AggregationType aggTYpe)
        {
            if (aggTYpe == FlexEnum.AggregationType.RANGE)
            {
                // Create Special field
                SpecialChildTimeSeriesField openField = new SpecialChildTimeSeriesField(cqDisplayName + " Open", classType, -1, isSourceField, aField,
                    cqInternalName + "###open", SpecialChildTimeSeriesField.EType.M_OPEN);
                SpecialChildTimeSeriesField highField = new SpecialChildTimeSeriesField(cqDisplayName + " High", classType, -1, isSourceField, aField,
                    cqInternalName + "###high", SpecialChildTimeSeriesField.EType.M_HIGH);
                SpecialChildTimeSeriesField lowField = new SpecialChildTimeSeriesField(cqDisplayName + " Low", classType, -1, isSourceField, aField,
                    cqInternalName + "###low", SpecialChildTimeSeriesField.EType.M_LOW);
                SpecialChildTimeSeriesField closeField = new SpecialChildTimeSeriesField(cqDisplayName + " Close", classType, -1, isSourceField, aField,
                    cqInternalName + "###close", SpecialChildTimeSeriesField.EType.M_CLOSE);
                // The children go in the order open, high, low, close, which the index lookups in
                // the loader rely on.
                SpecialTimeSeriesField specialField = new SpecialTimeSeriesField(cqDisplayName, classType, -1, isSourceField, aField,
                    cqInternalName, new TimeSeriesField[] { openField, highField, lowField, closeField });
                openField.ParentField = specialField;
                highField.ParentField = specialField;
                lowField.ParentField = specialField;
                closeField.ParentField = specialField;

                return new Fields(specialField);
            }
            else
            {
                return new Fields(new TimeSeriesField(cqDisplayName, classType, -1, isSourceField, isChartable, aField, cqInternalName));
            }
        }

        /// <summary>
        /// Groups ui_state aggregations by the schema field name they read; a missing or unreadable
        /// "aggregations" entry yields an empty map instead of an error.
        /// </summary>
        public static Dictionary<string, HashSet<Dictionary<string, object>>> ExtractAggregationsMap(Dictionary<string, object> uiState)
        {
            // Extracting aggregations
            ArrayList aggregations;
            try
            {
                aggregations = JSONUtility.GetJSONArray(uiState, "aggregations");
            }
            catch (Exception)
            {
                aggregations = null;
            }
            Dictionary<string, HashSet<Dictionary<string, object>>> aggregationsPerField = new Dictionary<string, HashSet<Dictionary<string, object>>>();
            if (aggregations != null && aggregations.Count > 0)
            {
                foreach (var jsonAggregation in aggregations)
                {
                    var jsonAggregationMap = (Dictionary<string, object>)jsonAggregation;

                    // Register OHLC aggregations
                    if (!string.IsNullOrEmpty(JSONUtility.GetString(jsonAggregationMap, "outputName")))
                    {
                        // Reached for a non-empty outputName: the aggregation counts as OHLC and
                        // is filed under each of its four source fields, and since the sets
                        // compare dictionaries by reference, one aggregation using the same field
                        // in several slots is held once for it.
                        HashSet<Dictionary<string, object>> aggs = null;
                        foreach (string name in new string[] { "open", "high", "low", "close" })
                        {
                            string fieldName = JSONUtility.GetString(jsonAggregationMap, name);
                            if (aggregationsPerField.ContainsKey(fieldName))
                            {
                                aggs = aggregationsPerField[fieldName];
                            }
                            else
                            {
                                aggs = new HashSet<Dictionary<string, object>>();
                                aggregationsPerField[fieldName] = aggs;
                            }
                            aggs.Add(jsonAggregationMap);
                        }
                    }
                    else
                    {
                        // All other aggregations are filed under their "field" value.
                        HashSet<Dictionary<string, object>> aggs = null;
                        String key = "field";
                        string fieldName = JSONUtility.GetString(jsonAggregationMap, key);
                        if (aggregationsPerField.ContainsKey(fieldName))
                        {
                            aggs = aggregationsPerField[fieldName];
                        }
                        else
                        {
                            aggs = new HashSet<Dictionary<string, object>>();
                            aggregationsPerField[fieldName] = aggs;
                        }
                        aggs.Add(jsonAggregationMap);
                    }
                }
            }

            return aggregationsPerField;
        }

        /// <summary>
        /// Returns a new empty list for null or empty input; otherwise each element must be a
        /// string and has its double quotes removed, e.g. "\"avg\"" becomes "avg".
        /// </summary>
        public static List<String> RecommendedAggregatesToJavaArray(ArrayList recommendedAggregates)
        {
            if (recommendedAggregates == null || recommendedAggregates.Count == 0)
            {
                return new List<String>();
            }

            return recommendedAggregates.Cast<String>().Select(x => x.Replace("\"", "")).ToList();
        }

        /// <summary>
        /// One-way test of whether a field already of presentFieldType can take data of
        /// newFieldType: equal types pass, Price takes double and float, double takes float, long,
        /// int, short and sbyte, float and long take int, short and sbyte, int takes short and
        /// sbyte, and short takes sbyte. So present double with new Int32 is true, present Int32
        /// with new Int64 is false, and unsigned types match only themselves.
        /// </summary>
        public static bool AreFieldsCompatible(Type presentFieldType, Type newFieldType)
        {
            if (presentFieldType == newFieldType)
            {
                return true;
            }
            else if (presentFieldType == typeof(Price) &&
                    (newFieldType == typeof(double) || newFieldType == typeof(float)))
            {
                return true;
            }
            else if (presentFieldType == typeof(double) && newFieldType == typeof(float))
            {
                return true;
            }
            else if (presentFieldType == typeof(double) && (newFieldType == typeof(long) || newFieldType == typeof(int) || newFieldType == typeof(short) || newFieldType == typeof(sbyte)))
            {
                return true;
            }
            else if (presentFieldType == typeof(float) && (newFieldType == typeof(int) || newFieldType == typeof(short) || newFieldType == typeof(sbyte)))
            {
                return true;
            }
            else if (presentFieldType == typeof(long) && (newFieldType == typeof(int) || newFieldType == typeof(short) || newFieldType == typeof(sbyte)))
            {
                return true;
            }
            else if (presentFieldType == typeof(int) && (newFieldType == typeof(short) || newFieldType == typeof(sbyte)))
            {
                return true;
            }
            else if (presentFieldType == typeof(short) && newFieldType == typeof(sbyte))
            {
                return true;
            }

            return false;
        }

        // Converts e.g 'Daily Typical Price' => 'cloud_quant_daily_typical_price'
        public static string ConvertToInternalName(string displayName)
        {
            // Only lowercases, using the current culture, and replaces spaces, so other
            // punctuation stays and names differing only in case collide; a null display name
            // throws.
            return sNamePrefix + displayName.ToLower().Replace(" ", "_");
        }
    }
}
