/*
 * Builds and serves a static registry of API fields, looked up by display name or by tag. The
 * static constructor fills the tables from embedded resources in a fixed order. Later steps read
 * what earlier ones built: type changes need the value mapping, and the suppression map needs the
 * name lookup. GetMappedValueForTag turns raw codes into display text, including bracketed
 * multi-value lists. ProcessLMFieldsData and ProcessLMFieldEntitlements compare the registry with
 * server configuration. Tags that are not entitled are pruned, and fields left with no tags are
 * dropped from AllFields and the name table.
 */
using System;
using System.Reflection;
using DORLABEX.IDAPI.Interfaces;
using RenviRio;
using fastJSON;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.IDAPI.Data {
    public partial class IDAPIFields {
        /// <summary>
        /// Starts empty and is replaced by a new array whenever removeNotEntitledTags prunes
        /// fields; it is never edited in place.
        /// </summary>
        static IIDAPIField[]                        ourAllFields = new IIDAPIField[0];
        static Logger                               logger = LoggerFactory.GetLogger(typeof(IDAPIFields));
        /// <summary>
        /// Created first in the static constructor; their priceMaster tags mean
        /// removeNotEntitledTags never prunes them.
        /// </summary>
        static public IDAPIField                    ErrorCode;
        static public IDAPIField                    ErrorMessage;
        static HashSet<string>                      ourAllSMTags = null;
        static HashSet<string>                      ourAllPMTags = null;
        static HashSet<string>                      ourAllCATags = null;
        static HashSet<IIDAPIField>                 ourHistoricFields = null;  //fields to be tagged as historic data

        /// <summary>
        /// Keyed by display name; removeNotEntitledTags removes an entry once its field has no tags
        /// left.
        /// </summary>
        static Dictionary<string, IDAPIField>       ourAllFieldsByName = null;
        /// <summary>
        /// Holds one field per tag; tags held by several fields also appear in
        /// ourDuplicateFieldsByTag, which IsSharedTag and GetFieldsByTag consult first.
        /// </summary>
        static Dictionary<string, IDAPIField>       ourFieldsByTag = null;
        /// <summary>
        /// Keyed by camel-cased "custom." column keys; ProcessLMFieldsData looks up custom columns
        /// here instead of in ourFieldsByTag.
        /// </summary>
        static Dictionary<string, IDAPIField>       ourFieldsByCustomTag = null;
        static Dictionary<string, List<IDAPIField>> ourDuplicateFieldsByTag = null;

        /// <summary>
        /// Stays null until ProcessLMFieldsData reaches processLMFieldsTree; PathsOrder calls
        /// ToArray on it, so reading it earlier throws NullReferenceException.
        /// </summary>
        static List<string>                         ourPathsOrder = null;
        static List<IDAPIField>                     ourFieldsToExcludeFromMapping = null;
        /// <summary>
        /// Maps a tag to a dictionary from raw value to display text; several tags share one inner
        /// dictionary instance (see loadValueMapping).
        /// </summary>
        static Dictionary<string, Dictionary<string, string>> ourValuesMapping = null;
        static Dictionary<IDAPIField, IDAPIFieldCalculator> ourCalculators = null;
        /// <summary>
        /// Only fields with at least one recognised instrument type get an entry.
        /// </summary>
        private static Dictionary<IDAPIField, HashSet<EFieldSuppressionInstrumentType>> ourFieldsToSuppress = null;

        /// <summary>
        /// Order matters: changeMappedFieldsTypes reads ourValuesMapping, so loadValueMapping must
        /// run first. loadSuppressedFieldsMap and loadNonMappedFields look fields up by name, so
        /// they must run after the field tables exist. An exception in any step makes the whole
        /// type unusable through TypeInitializationException.
        /// </summary>
        static IDAPIFields()
        {
            ErrorCode = new IDAPIField("Error Code", typeof(string), "priceMaster.errorCode", "", false);
            ErrorMessage = new IDAPIField("Error Message", typeof(string), "priceMaster.errorMessage", "", false);
            loadSMTags();
            loadPMTags();
            loadCATags();
            loadSMFromCSV();
            loadPMFromCSV();
            loadEQPFromCSV();
            loadCAFromCSV();
            addStaticFields();
            loadValueMapping();
            changeMappedFieldsTypes();
            setTagsByPriority();
            createCalculatedFields();
            createCustomMappings();
            loadSuppressedFieldsMap();
            loadNonMappedFields();

            createHistoricFields();
        }

        /// <summary>
        /// Returns the current array itself; a caller holding an earlier array keeps its old
        /// contents after a prune, because pruning assigns a new array.
        /// </summary>
        public static IIDAPIField[] AllFields
        {
            get { return ourAllFields; }
        }

        /// <summary>
        /// Returns null for an unknown name; a null name throws from Dictionary.ContainsKey.
        /// </summary>
        public static IIDAPIField GetFieldByName(string name)
        {
            if (ourAllFieldsByName == null || !ourAllFieldsByName.ContainsKey(name))
                return null;

            return ourAllFieldsByName[name];
        }

        /// <summary>
        /// Returns a copy, so callers cannot reorder the stored list.
        /// </summary>
        public static string[] PathsOrder
        {
            get { return ourPathsOrder.ToArray(); }
        }

        /// <summary>
        /// Consults only the single-owner table, not ourDuplicateFieldsByTag; use GetFieldsByTag to
        /// see every field that shares a tag.
        /// </summary>
        public static IIDAPIField GetFieldByTag(string tag)
        {
            if (ourFieldsByTag == null || !ourFieldsByTag.ContainsKey(tag))
                return null;

            return ourFieldsByTag[tag];
        }

        public static bool IsSharedTag(string tag)
        {
            return ourDuplicateFieldsByTag != null && ourDuplicateFieldsByTag.ContainsKey(tag);
        }

        /// <summary>
        /// For a shared tag this returns the stored list itself, so changes by the caller alter the
        /// registry. Otherwise it builds a new one-element list, or an empty list for an unknown
        /// tag.
        /// </summary>
        public static List<IDAPIField> GetFieldsByTag(string tag)
        {
            if (ourDuplicateFieldsByTag != null &&
                ourDuplicateFieldsByTag.ContainsKey(tag))
                return ourDuplicateFieldsByTag[tag];

            if (ourFieldsByTag == null || !ourFieldsByTag.ContainsKey(tag))
                return new List<IDAPIField>();

            return new List<IDAPIField>(new IDAPIField[] { ourFieldsByTag[tag] });
        }

        /// <summary>
        /// Null or empty tags report false before the dictionary is touched, which would throw on
        /// null.
        /// </summary>
        public static bool IsTagMapped(string tag)
        {
            if (string.IsNullOrEmpty(tag))
                return false;

            return ourValuesMapping.ContainsKey(tag);
        }

        /// <summary>
        /// Example: if the map for tag T is {"A":"Alpha","B":"Beta"}, then "A" gives "Alpha" and
        /// "[A | C | B]" gives "Alpha, C, Beta". An unmapped value such as "C" passes through, and
        /// anything else is returned unchanged.
        /// </summary>
        public static string GetMappedValueForTag(string tag, string val, IDAPIField field = null)
        {
            // Checked before anything else, so excluded fields keep raw codes even when their tag
            // has a mapping.
            if (field != null && ourFieldsToExcludeFromMapping.Contains(field))
                return val;

            if (string.IsNullOrEmpty(val))
                return val;

            if (!ourValuesMapping.ContainsKey(tag))
                return val;

            // An exact match wins over the bracket parse, so a key that literally includes
            // brackets maps as a whole.
            if (ourValuesMapping[tag].ContainsKey(val))
                return ourValuesMapping[tag][val];

            // Brackets are stripped, and the inner text is split on '|' with each part trimmed:
            // "[A | C | B]" becomes "A", "C", "B".
            if (val.StartsWith("[") && val.EndsWith("]")) {
                string[] elements = val.Substring(1, val.Length - 2).Split('|').Select(x => x.Trim()).ToArray();
                List<string> compoundMappedValue = new List<string>();
                foreach (string element in elements) {
                    if (ourValuesMapping[tag].ContainsKey(element))
                        compoundMappedValue.Add(ourValuesMapping[tag][element]);
                    else 
                        compoundMappedValue.Add(element);
                }

                // The output separator is ", ", not the '|' of the input.
                return string.Join(", ", compoundMappedValue);
            }

            return val;
        }

        /// <summary>
        /// Reads data for API return fields
        /// </summary>
        /// <param name="json"></param>
        public static bool ProcessLMFieldsData(Dictionary<string, object> json, out string errMsg)
        {
            // Nodes are checked in order, and the first missing one sets errMsg and returns false.
            // A node that is present but not a dictionary casts to null through 'as', and the next
            // ContainsKey throws NullReferenceException instead of returning false.
            errMsg = null;
            if (!json.ContainsKey("security")) {
                errMsg = "Missing security node";
                return false;
            }

            Dictionary<string, object> security = json["security"] as Dictionary<string, object>;
            if (!security.ContainsKey("config")) {
                errMsg = "Missing security.config node";
                return false;
            }

            Dictionary<string, object> config = security["config"] as Dictionary<string, object>;
            if (!config.ContainsKey("categoryConfig")) {
                errMsg = "Missing security.config.categoryConfig node";
                return false;
            }

            // Runs before the columnConfig check, so a response missing columnConfig still
            // replaces ourPathsOrder before returning false.
            processLMFieldsTree(config["categoryConfig"] as ArrayList);

            if (!config.ContainsKey("columnConfig")) {
                errMsg = "Missing security.config.columnConfig node";
                return false;
            }

            Dictionary<string, object> columnConfig = config["columnConfig"] as Dictionary<string, object>;

            if (!config.ContainsKey("repeatingConfig")) {
                errMsg = "Missing security.config.repeatingConfig node";
                return false;
            }

            Dictionary<string, object> repeatingConfig = config["repeatingConfig"] as Dictionary<string, object>;

            if (!json.ContainsKey("organization")) {
                errMsg = "Missing organization node";
                return false;
            }

            Dictionary<string, object> organization = json["organization"] as Dictionary<string, object>;

            if (!organization.ContainsKey("config")) {
                errMsg = "Missing oragnization.config node";
                return false;
            }

            Dictionary<string, object> organizationConfig = organization["config"] as Dictionary<string, object>;

            if (!organizationConfig.ContainsKey("categoryConfig")) {
                errMsg = "Missing organization.config.categoryConfig node";
                return false;
            }

            ArrayList organizationIdTypeConfig = organizationConfig["categoryConfig"] as ArrayList;

            if (!organizationConfig.ContainsKey("columnConfig")) {
                errMsg = "Missing organization.config.categoryConfig.columnConfig node";
                return false;
            }

            Dictionary<string, object> organizationColumnConfig = organizationConfig["columnConfig"] as Dictionary<string, object>;

            // Collects every column key, camel-cased, whether or not the column qualifies for
            // categories; this whole set counts as entitled when pruning.
            HashSet<string> allTags = new HashSet<string>();

            // Starts from a copy of the security columns. The two merges add organization and then
            // repeating entries only for keys not yet present, so for a key found in several
            // sources the security value wins, then organization.
            Dictionary<string, object> combinedConfig = new Dictionary<string, object>(columnConfig);
            MergeConfigEntries(combinedConfig, organizationColumnConfig);
            MergeConfigEntries(combinedConfig, repeatingConfig);

            foreach (KeyValuePair<string, object> column in combinedConfig) {
                // Tested on the raw key before camel-casing, and it picks which lookup table
                // receives the category.
                bool isCustom = column.Key.StartsWith("custom.");
                string universalTag = snakeToCamelCase(column.Key);
                allTags.Add(universalTag);
                Dictionary<string, object> colObj = column.Value as Dictionary<string, object>;
                // Only columns with name, dataType and category give a category, and only to
                // fields already registered; unknown tags create no fields.
                if (colObj.ContainsKey("name") && colObj.ContainsKey("dataType") && colObj.ContainsKey("category")) {
                    if ((isCustom && ourFieldsByCustomTag.ContainsKey(universalTag)) || 
                        (!isCustom && ourFieldsByTag.ContainsKey(universalTag))) {
                        if (isCustom) {
                            ourFieldsByCustomTag[universalTag].AddCategory(colObj["category"] as string);
                        } else {
                            ourFieldsByTag[universalTag].AddCategory(colObj["category"] as string);
                        }
                    }
                }
            }

            // Any registered tag absent from the combined column keys, and whose custom tags are
            // also absent, is removed here.
            removeNotEntitledTags(allTags);

            return true;
        }

        /// <summary>
        /// First entry wins; the target is changed in place and existing keys are never
        /// overwritten.
        /// </summary>
        private static void MergeConfigEntries(Dictionary<string, object> target, Dictionary<string, object> source)
        {
            foreach (var entry in source) {
                if (!target.ContainsKey(entry.Key)) {
                    target.Add(entry.Key, entry.Value);
                }
            }
        }

        /// <summary>
        /// Walks depth-first and records each node's path before its children, joining names with
        /// "|". Example: root A with leaf B and child C holding leaf D gives paths A, A|B, A|C,
        /// A|C|D, and leaves map B to A|B and D to A|C|D. A node with no name is skipped with its
        /// whole subtree. A repeated leaf name keeps its first path.
        /// </summary>
        private static void processLMFieldsCategory(string parentPath, Dictionary<string, object> node, List<string> paths, Dictionary<string, string> catToPath) {
            string name = node.ContainsKey("name") ? node["name"] as string : null;
            if (string.IsNullOrEmpty(name))
                return;

            string path = (parentPath == "") ? name : parentPath + "|" + name;
            paths.Add(path);

            if (node.ContainsKey("children")) {
                ArrayList children = node["children"] as ArrayList;
                // Each child must be a dictionary, or the foreach cast throws
                // InvalidCastException; a "children" value that is not an ArrayList becomes null
                // and the loop throws.
                foreach (Dictionary<string, object> child in children) {
                    processLMFieldsCategory(path, child, paths, catToPath);
                }
            } else {
                if (!catToPath.ContainsKey(name)) {
                    catToPath[name] = path;
                }
            }
        }

        /// <summary>
        /// Reads the "field" node, keyed by raw snake_case tag. Only entries whose "export" is true
        /// become entitled, and every other registered tag is then pruned. Unlike
        /// ProcessLMFieldsData, a wrongly typed node returns false instead of throwing.
        /// </summary>
        public static bool ProcessLMFieldEntitlements(Dictionary<string, object> json, out string errMsg) {
            errMsg = null;
            if (!json.ContainsKey("field")) {
                errMsg = "Missing field node";
                return false;
            }

            Dictionary<string, object> fields = json["field"] as Dictionary<string, object>;
            if (fields == null) {
                errMsg = "Field node is of wrong type";
                return false;
            }

            HashSet<string> allTags = new HashSet<string>();
            foreach (KeyValuePair<string, object> fieldKVP in fields) {
                Dictionary<string, object> field = fieldKVP.Value as Dictionary<string, object>;
                // The value must be a real bool; a string "true" or a number does not count as
                // exported.
                if (field != null &&
                    field.ContainsKey("export") &&
                    (field["export"] is bool) &&
                     (bool)field["export"] == true) {

                    allTags.Add(snakeToCamelCase(fieldKVP.Key));
                }
            }

            removeNotEntitledTags(allTags, true);

            return true;
        }

        /// <summary>
        /// Replaces ourPathsOrder with a new list on every call, so paths from an earlier response
        /// do not remain.
        /// </summary>
        private static void processLMFieldsTree(ArrayList categoryConfig)
        {
            List<string> paths = new List<string>();
            Dictionary<string, string> catToPath = new Dictionary<string, string>();

            foreach (Dictionary<string, object> node in categoryConfig) {
                processLMFieldsCategory("", node, paths, catToPath);
            }

            ourPathsOrder = paths;
        }


        /// <summary>
        /// A tag survives if it, its field's CustomTag or its AltCustomTag is in entitledTags.
        /// Example: a field with tags t1 and t2 where only t1 is entitled loses t2 but stays; if
        /// neither is entitled, it loses both and is dropped from AllFields and the name table once
        /// the second goes. fromEntitlements only changes the log wording.
        /// </summary>
        private static void removeNotEntitledTags(HashSet<string> entitledTags, bool fromEntitlements = false)
        {
            // Removals go to a working list so the array is rebuilt once at the end.
            List<IIDAPIField> fieldsToKeep = new List<IIDAPIField>(ourAllFields);

            // Iterates a snapshot of the keys, because removing from a Dictionary while
            // enumerating it throws InvalidOperationException.
            foreach (string mt in new List<string>(ourFieldsByTag.Keys)) {
                // priceMaster tags and the error fields are never pruned, whatever the server
                // lists.
                if (!mt.StartsWith("priceMaster.") && !mt.Contains("errorCode") && !mt.Contains("errorMessage")) {
                    string customTag = ourFieldsByTag[mt].CustomTag;
                    string altCustomTag = ourFieldsByTag[mt].AltCustomTag;
                    if (!entitledTags.Contains(mt) && (customTag == null || !entitledTags.Contains(customTag)) && (altCustomTag == null || !entitledTags.Contains(altCustomTag))) {
                        if (fromEntitlements)
                            logger.warn("Removing tag through entitlements " + mt);
                        else
                            logger.warn("Removing tag " + mt);

                        IDAPIField fld = ourFieldsByTag[mt];
                        fld.RemoveTag(mt);

                        // AllTags is read after RemoveTag, so a length of zero means this was the
                        // field's last tag.
                        if (fld.AllTags.Length == 0) {
                            if (fromEntitlements)
                                logger.warn("Removing field through entitlements " + fld.Name);
                            else
                                logger.warn("Removing field " + fld.Name);

                            fieldsToKeep.Remove(fld);
                            ourAllFieldsByName.Remove(fld.Name);
                        }

                        ourFieldsByTag.Remove(mt);
                    }
                }
            }

            ourAllFields = fieldsToKeep.ToArray();
        }
        
        /// <summary>
        /// The resource name is the given file name prefixed with the assembly's
        /// "DORLABEX.IDAPI.Data." namespace.
        /// </summary>
        private static string loadTextFromResource(string resource) {
            // A missing resource gives a null stream, and the StreamReader constructor throws
            // ArgumentNullException; at type initialisation this surfaces as
            // TypeInitializationException.
            Assembly thisAssembly = Assembly.GetAssembly(typeof(IDAPIFields));
            StreamReader reader = new StreamReader(thisAssembly.GetManifestResourceStream("DORLABEX.IDAPI.Data." + resource));
            string res = reader.ReadToEnd();
            reader.Close();
            reader.Dispose();
            return res;
        }
        
        /// <summary>
        /// Reads a JSON object whose "data" array holds entries with "x" (tag), "v" (raw value) and
        /// "d" (display text), and groups them by tag. A later entry with the same tag and value
        /// overwrites an earlier one.
        /// </summary>
        private static void loadValueMapping() {
            var rawFiles = loadTextFromResource("Data Grid enumerations.json");
            Dictionary<string, Dictionary<string, string>> valuesMapping = new Dictionary<string, Dictionary<string, string>>();
            var val = fastJSON.JSON.Instance.Parse(rawFiles) as Dictionary<string, object>; 
            foreach (Dictionary<string, object> filterEntry in (val["data"] as ArrayList)) {
                string key = filterEntry["x"] as string;
                // Converts snake_case to camelCase inline. Example: "a_b_c" becomes "aB_c", then
                // "aBC". A key ending in '_' indexes past the end and throws.
                while (key.IndexOf('_') >= 0) {        //snakeToCamelCase
                    int uscore = key.IndexOf('_');
                    key = key.Substring(0, uscore) + Char.ToUpper(key[uscore + 1]) + key.Substring(uscore + 2);
                }
                // "v" may be non-string JSON, so ToString gives the lookup key; a null "d" throws
                // at Trim below.
                string from = filterEntry["v"].ToString();
                string to = filterEntry["d"] as string;
                Dictionary<String, string> tagMap = null;
                if (valuesMapping.ContainsKey(key)) {
                    tagMap = valuesMapping[key];
                } else {
                    tagMap = new Dictionary<string, string>();
                    valuesMapping[key] = tagMap;
                }

                tagMap[from] = to.Trim();
            }

            // These aliases reuse the same dictionary instances, so a change to one tag's map
            // shows under all of them. The "currency", "country" and custom marketCapBand keys
            // must exist in the resource, or KeyNotFoundException stops type initialisation.
            valuesMapping["masterInformation.organizationMaster.primaryCurrencyCode"] = valuesMapping["currency"];
            valuesMapping["masterInformation.instrumentMaster.primaryCurrencyCode"] = valuesMapping["currency"];
            valuesMapping["equity.equityDetails.dividendCurrency"] = valuesMapping["currency"];
            valuesMapping["equity.equityDetails.parValueCurrency"] = valuesMapping["currency"];
            valuesMapping["masterInformation.organizationMaster.orgCountryCode"] = valuesMapping["country"];
            valuesMapping["masterInformation.instrumentMaster.countryOfRisk"] = valuesMapping["country"];
            valuesMapping["masterInformation.organizationMaster.marketCapitalizationBand"] = valuesMapping["custom.masterInformation.organizationMaster.marketCapBand"];
            ourValuesMapping = valuesMapping;
        }

        /// <summary>
        /// Fields whose tag has a value mapping are switched to string, because their values are
        /// returned as display text. Only ourFieldsByTag is consulted, so fields reachable only by
        /// custom tag keep their type.
        /// </summary>
        private static void changeMappedFieldsTypes() {
            foreach (string key in ourValuesMapping.Keys) {
                if (ourFieldsByTag.ContainsKey(key))
                    ourFieldsByTag[key].SetType(typeof(string));
            }
        }

        /// <summary>
        /// These fields keep raw ISO or code values in GetMappedValueForTag. A name not present in
        /// the registry is skipped without error.
        /// </summary>
        private static void loadNonMappedFields() {
            ourFieldsToExcludeFromMapping = new List<IDAPIField>();
            IDAPIField issuerField = tryGetField("Country of Issuer Incorporation ISO");
            if (issuerField != null)
                ourFieldsToExcludeFromMapping.Add(issuerField);
            
            IDAPIField riskField = tryGetField("Country of Risk ISO");
            if (riskField != null)
                ourFieldsToExcludeFromMapping.Add(riskField);
 
            IDAPIField assetTypeField = tryGetField("Asset Type Code");
            if (assetTypeField != null)
                ourFieldsToExcludeFromMapping.Add(assetTypeField);
            
            IDAPIField issuerPrimaryCurrencyField = tryGetField("Issuer Primary Currency ISO");
            if (issuerPrimaryCurrencyField != null)
                ourFieldsToExcludeFromMapping.Add(issuerPrimaryCurrencyField);

            IDAPIField dividendCurrencyField = tryGetField("Dividend Currency ISO");
            if (dividendCurrencyField != null)
                ourFieldsToExcludeFromMapping.Add(dividendCurrencyField);
        }

        /// <summary>
        /// Each line has the form "Field Name;type, type". Lines split only on "\r\n", and a line
        /// without exactly one ';' or naming an unknown field is ignored. Example: "X;Equity,
        /// Funds, Bonds" records {Equity, Funds}, and "Bonds" is dropped as unrecognised. A later
        /// line for the same field replaces the earlier set.
        /// </summary>
        private static void loadSuppressedFieldsMap() {
            var rawText = loadTextFromResource("suppressed fields.txt");
            var lines = rawText.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            ourFieldsToSuppress = new Dictionary<IDAPIField, HashSet<EFieldSuppressionInstrumentType>>();

            foreach (var line in lines) {
                var arr = line.Split(';');
                if (arr.Length == 2) {
                    var instTypes = arr[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
                    var field = GetFieldByName(arr[0].Trim()) as IDAPIField;
                    if (field != null) {
                        var instTypesSet = new HashSet<EFieldSuppressionInstrumentType>();
                        foreach (var it in instTypes) {
                            var instType = EFieldSuppressionInstrumentType.EFSITNone;
                            // Matching ignores case and surrounding spaces, and several spellings
                            // map to the same type.
                            switch (it.ToLower()) {
                                case "equity": instType = EFieldSuppressionInstrumentType.EFSITEquity; break;
                                case "funds": instType = EFieldSuppressionInstrumentType.EFSITFunds; break;
                                case "entitlement":
                                case "entitlements": instType = EFieldSuppressionInstrumentType.EFSITEntitmenet; break;
                                case "pref equity":
                                case "preferred equity": instType = EFieldSuppressionInstrumentType.EFSITPrefEquity; break;
                                case "non-uscmo":
                                case "non-us cmo": instType = EFieldSuppressionInstrumentType.EFSINonUSCMO; break;
                                case "us cmo": instType = EFieldSuppressionInstrumentType.EFSITUSCMO; break;
                                default: break;
                            }

                            if (instType != EFieldSuppressionInstrumentType.EFSITNone)
                                instTypesSet.Add(instType);
                        }

                        // A field whose types were all unrecognised gets no entry, so a missing
                        // entry means nothing is suppressed.
                        if (instTypesSet.Count > 0) {
                            ourFieldsToSuppress[field] = instTypesSet;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives each spread field its tags in priority order: the evaluations "SpreadBps" tag
        /// first, then the basicAnalytics tag. A field not found in the registry is skipped.
        /// </summary>
        private static void setTagsByPriority() {
            IDAPIField bid_spread_pm_1300London = tryGetField("Bid Evaluation Spread - 1300 London");
            if (bid_spread_pm_1300London != null) { bid_spread_pm_1300London.SetTagsByPriority(new string[] { "priceMaster.1300London.evaluations.bidSpreadBps", "priceMaster.1300London.basicAnalytics.bidEvaluationSpread" }); }

            IDAPIField bid_spread_pm_1615London = tryGetField("Bid Evaluation Spread - 1615 London");
            if (bid_spread_pm_1615London != null) { bid_spread_pm_1615London.SetTagsByPriority(new string[] { "priceMaster.1615London.evaluations.bidSpreadBps", "priceMaster.1615London.basicAnalytics.bidEvaluationSpread" }); }

            IDAPIField bid_spread_pm_1500NewYork = tryGetField("Bid Evaluation Spread - 1500 New York");
            if (bid_spread_pm_1500NewYork != null) { bid_spread_pm_1500NewYork.SetTagsByPriority(new string[] { "priceMaster.1500NewYork.evaluations.bidSpreadBps", "priceMaster.1500NewYork.basicAnalytics.bidEvaluationSpread" }); }

            IDAPIField bid_spread_pm_1600NewYork = tryGetField("Bid Evaluation Spread - 1600 New York");
            // 1600 New York is the only slot with a third tag: the T-spread, ranked between the
            // two others. The same pattern repeats for mean and ask.
            if (bid_spread_pm_1600NewYork != null) { bid_spread_pm_1600NewYork.SetTagsByPriority(new string[] { "priceMaster.1600NewYork.evaluations.bidSpreadBps", "priceMaster.1600NewYork.basicAnalytics.bidTSpread", "priceMaster.1600NewYork.basicAnalytics.bidEvaluationSpread" }); }

            IDAPIField bid_spread_pm_1930Australia = tryGetField("Bid Evaluation Spread - 1930 Australia");
            if (bid_spread_pm_1930Australia != null) { bid_spread_pm_1930Australia.SetTagsByPriority(new string[] { "priceMaster.1930Australia.evaluations.bidSpreadBps", "priceMaster.1930Australia.basicAnalytics.bidEvaluationSpread" }); }

            IDAPIField mean_spread_pm_1300London = tryGetField("Mean Evaluation Spread - 1300 London");
            if (mean_spread_pm_1300London != null) { mean_spread_pm_1300London.SetTagsByPriority(new string[] { "priceMaster.1300London.evaluations.midSpreadBps", "priceMaster.1300London.basicAnalytics.meanEvaluationSpread" }); }

            IDAPIField mean_spread_pm_1615London = tryGetField("Mean Evaluation Spread - 1615 London");
            if (mean_spread_pm_1615London != null) { mean_spread_pm_1615London.SetTagsByPriority(new string[] { "priceMaster.1615London.evaluations.midSpreadBps", "priceMaster.1615London.basicAnalytics.meanEvaluationSpread" }); }

            IDAPIField mean_spread_pm_1500NewYork = tryGetField("Mean Evaluation Spread - 1500 New York");
            if (mean_spread_pm_1500NewYork != null) { mean_spread_pm_1500NewYork.SetTagsByPriority(new string[] { "priceMaster.1500NewYork.evaluations.midSpreadBps", "priceMaster.1500NewYork.basicAnalytics.meanEvaluationSpread" }); }

            IDAPIField mean_spread_pm_1600NewYork = tryGetField("Mean Evaluation Spread - 1600 New York");
            if (mean_spread_pm_1600NewYork != null) { mean_spread_pm_1600NewYork.SetTagsByPriority(new string[] { "priceMaster.1600NewYork.evaluations.midSpreadBps", "priceMaster.1600NewYork.basicAnalytics.meanTSpread", "priceMaster.1600NewYork.basicAnalytics.meanEvaluationSpread" }); }

            IDAPIField mean_spread_pm_1930Australia = tryGetField("Mean Evaluation Spread - 1930 Australia");
            if (mean_spread_pm_1930Australia != null) { mean_spread_pm_1930Australia.SetTagsByPriority(new string[] { "priceMaster.1930Australia.evaluations.midSpreadBps", "priceMaster.1930Australia.basicAnalytics.meanEvaluationSpread" }); }

            IDAPIField ask_spread_pm_1300London = tryGetField("Ask Evaluation Spread - 1300 London");
            if (ask_spread_pm_1300London != null) { ask_spread_pm_1300London.SetTagsByPriority(new string[] { "priceMaster.1300London.evaluations.askSpreadBps", "priceMaster.1300London.basicAnalytics.askEvaluationSpread" }); }

            IDAPIField ask_spread_pm_1615London = tryGetField("Ask Evaluation Spread - 1615 London");
            if (ask_spread_pm_1615London != null) { ask_spread_pm_1615London.SetTagsByPriority(new string[] { "priceMaster.1615London.evaluations.askSpreadBps", "priceMaster.1615London.basicAnalytics.askEvaluationSpread" }); }

            IDAPIField ask_spread_pm_1500NewYork = tryGetField("Ask Evaluation Spread - 1500 New York");
            if (ask_spread_pm_1500NewYork != null) { ask_spread_pm_1500NewYork.SetTagsByPriority(new string[] { "priceMaster.1500NewYork.evaluations.askSpreadBps", "priceMaster.1500NewYork.basicAnalytics.askEvaluationSpread" }); }

            IDAPIField ask_spread_pm_1600NewYork = tryGetField("Ask Evaluation Spread - 1600 New York");
            if (ask_spread_pm_1600NewYork != null) { ask_spread_pm_1600NewYork.SetTagsByPriority(new string[] { "priceMaster.1600NewYork.evaluations.askSpreadBps", "priceMaster.1600NewYork.basicAnalytics.askTSpread", "priceMaster.1600NewYork.basicAnalytics.askEvaluationSpread" }); }

            IDAPIField ask_spread_pm_1930Australia = tryGetField("Ask Evaluation Spread - 1930 Australia");
            if (ask_spread_pm_1930Australia != null) { ask_spread_pm_1930Australia.SetTagsByPriority(new string[] { "priceMaster.1930Australia.evaluations.askSpreadBps", "priceMaster.1930Australia.basicAnalytics.askEvaluationSpread" }); }
        }
    }
}
