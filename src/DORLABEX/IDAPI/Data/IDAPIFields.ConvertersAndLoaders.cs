/*
 * Turns raw response values into display strings, walks nested dictionary and ArrayList trees to
 * join the values found along a key path, picks one call's schedule out of a bond's call details,
 * and builds the shared field registries from embedded text and CSV resources. The path walk flows
 * from the JoinNestedValues wrappers through CollectNestedValues, which calls Descend for each
 * inner key and Collect for the last key. The loaders share the static maps ourAllFieldsByName,
 * ourFieldsByTag, ourDuplicateFieldsByTag and ourFieldsByCustomTag, and the array ourAllFields.
 * loadSMFromCSV replaces those maps outright, so it has to run before the priceMaster,
 * equities-pricing and corpAction loaders and addStaticFields, which add to them. Each loader also
 * needs its tag set loaded first.
 */
using DORLABEX.IDAPI.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DORLABEX.IDAPI.Data {
    public partial class IDAPIFields {
        /// <summary>
        /// Returns the call prices of one call's schedule as a "|"-joined string, or null when
        /// nothing usable is found. The path depends on the asset subtype: "3" reads every call's
        /// schedule straight from the flat response map; "1", "2" and "6" pick one call from a
        /// filtered list; every other subtype picks the call with the latest start date. Only rvmap
        /// is read.
        /// </summary>
        private static object calculateCallPriceCallSchedule(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap) {
            // A subtype value that is not a string becomes null through the "as" cast, so the
            // method returns null for it just as it does for a missing key.
            string assetSubtypeCode = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (assetSubtypeCode == null) {
                return null;
            }
            if (assetSubtypeCode == "3") {
                // Descends "debt.callDetails" and then "callSchedule", then collects "callPrice"
                // from every schedule entry of every call. For example, two schedule entries
                // priced 101 and 100.5 give "101|100.5".
                return JoinNestedValues(rvmap, "|", "debt.callDetails", "callSchedule", "callPrice");
            }
            
            object callDetails;
            if (!rvmap.TryGetValue("debt.callDetails", out callDetails)) {
                return null;
            }
            
            if (callDetails == null) {
                return null;
            }
            
            // Only an ArrayList of calls is handled; any other value under the key ends the method
            // with null.
            ArrayList castedCallDetails = callDetails as ArrayList;
            if (castedCallDetails == null) {
                return null;
            }
            
            if (castedCallDetails.Count == 0) {
                return null;
            }
            
            ArrayList filteredCalls;
            Dictionary<string, object> castCall;
            Dictionary<string, object> targetObject;
            // With this path, the chosen call's "callSchedule" entries are descended and each
            // entry's "callPrice" is collected, so the result has the same shape as the subtype
            // "3" branch but covers a single call.
            string[] fields = new string[] { "callSchedule", "callPrice" };

            if (assetSubtypeCode == "1" || assetSubtypeCode == "2" || assetSubtypeCode == "6") {
                // For those assets we need to deal with multiple calls with different dates.
                // First the calls are filtered to those with "callType" = "2" and "callPaymentBasisType" = "3".
                // If there is 1 call left, it is returned. If there is more than 1 call left after the filtering,
                // the call start date is used to find the one which is going to happen the closest in the future.
                filteredCalls = FilterObjects(castedCallDetails, "callType", "2", "callPaymentBasisType", "3");
                // If no call passes the filter, the subtype gets no value at all; the method does
                // not fall back to the unfiltered list.
                if (filteredCalls == null || filteredCalls.Count == 0) {
                    return null;
                }
                // 0 - return first call because there is only 1 valid possibility.
                if (filteredCalls.Count == 1) {
                    castCall = filteredCalls[0] as Dictionary<string, object>;

                    // If the single remaining entry is not a dictionary, control falls through to
                    // the nearest-future search below, which then runs over that one-element list.
                    if (castCall != null) {
                        return JoinNestedValues(castCall, "|", fields);
                    }
                }
                // 1 - find call with an event happening the nearest in the future.
                targetObject = FindObjectWithNearestFutureDate(filteredCalls, "callStartDate");
                
                // A null target gives null here rather than an empty string, which keeps "no call
                // found" distinct for the caller.
                return targetObject != null ? JoinNestedValues(targetObject, "|", fields) : null;
            }
            
            // For all other asset sub-types, we assume there is only 1 call in the call backs.
            // If there are more than 1 calls, we find the one with the latest start date.
            targetObject = FindObjectWithMaxDate(castedCallDetails, "callStartDate");
            if (targetObject == null) {
                // Fallback when no start date can be used. If the first element is not a
                // dictionary, targetObject stays null; CollectNestedValues then returns null for
                // it, so the result is null and nothing throws.
                targetObject = castedCallDetails[0] as Dictionary<string, object>;
            }
            
            return JoinNestedValues(targetObject, "|", fields);
        }

        /// <summary>
        /// Plain join: no date formatting and no tag mapping. The four wrappers differ only in the
        /// isDateField and mappingTag arguments they pass on.
        /// </summary>
        private static object JoinNestedValues(Dictionary<string, object> rvmap, string delimiter, params string[] path) {
            return JoinNestedValuesInternal(rvmap, delimiter, false,null, path);
        }
        
        private static object JoinNestedValuesMapped(Dictionary<string, object> rvmap, string delimiter, string mappingTag, params string[] path) {
            return JoinNestedValuesInternal(rvmap, delimiter, false, mappingTag, path);
        }
        /// <summary>
        /// Combines both options. Collect checks isDateField first, so when it is true the
        /// mappingTag is never applied.
        /// </summary>
        private static object JoinNestedValuesDateMapped(Dictionary<string, object> rvmap, string delimiter, string mappingTag, params string[] path) {
            return JoinNestedValuesInternal(rvmap, delimiter, true, mappingTag, path);
        }
        
        private static object JoinNestedValuesDate(Dictionary<string, object> rvmap, string delimiter, params string[] path) {
            return JoinNestedValuesInternal(rvmap, delimiter, true, null, path);
        }

        /// <summary>
        /// Returns null when the walk fails or every collected string is empty. Otherwise empties
        /// are kept in the join so positions line up: ["", "5", ""] joined with "|" gives "|5|".
        /// </summary>
        private static object JoinNestedValuesInternal(Dictionary<string, object> rvmap, string delimiter, bool isDateField, string mappingTag, params string[] path) {
            List<string> collected = CollectNestedValues(rvmap, isDateField, mappingTag, path);
            return collected == null || collected.All(string.IsNullOrEmpty) ? null : string.Join(delimiter, collected);
        }

        /// <summary>
        /// Every path element except the last is a key to descend through; the last is the key
        /// whose values are read. For path ["a","b","c"], the walk descends "a", then "b", then
        /// collects "c" from each node it reached. If any descent leaves no nodes, the result is
        /// null.
        /// </summary>
        private static List<string> CollectNestedValues(Dictionary<string, object> startingNodes, bool isDateField, string mappingTag, params string[] path) {
            if (startingNodes == null || path == null || path.Length == 0) {
                return null;
            }
            
            // The walk starts from a one-element node list holding the root map, and that list can
            // widen at each level as arrays are flattened.
            List<object> nodes = new List<object> { startingNodes };
            for (int i = 0; i < path.Length - 1; i++) {
                nodes = Descend(nodes, path[i]);
                if (nodes.Count == 0) {
                    return null;
                }
            }

            return Collect(nodes, path[path.Length - 1], isDateField, mappingTag);
        }

        /// <summary>
        /// Single-branch descent. If the node is an ArrayList, only its first element is used as
        /// the map. If the value found under the key is an ArrayList, only its first element is
        /// returned. A missing key, a null value or an empty list all give null.
        /// </summary>
        private static object DescendFirst(object node, string key) {
            Dictionary<string, object> asMap = node as Dictionary<string, object>;
            if (asMap == null) {
                ArrayList asArray = node as ArrayList;
                if (asArray != null) {
                    if (asArray.Count > 0) {
                        // A first element that is not a dictionary leaves asMap null, and the
                        // check below then returns null.
                        asMap = asArray[0] as Dictionary<string, object>;
                    }
                }

                if (asMap == null) {
                    return null;
                }
            }

            object next;
            if (!asMap.TryGetValue(key, out next)) {
                return null;
            }
            if (next == null) {
                return null;
            }

            ArrayList asArrayList = next as ArrayList;
            if (asArrayList != null) {
                if (asArrayList.Count == 0) {
                    return null;
                }

                return asArrayList[0];
            }

            return next;
        }
        
        /// <summary>
        /// This function takes a collection of 1 or more nodes in which it tries to get
        /// the specified given key. It retrieves the specified keys and returns an
        /// ArrayList of nodes allowing to continue searching down the chain from
        /// each array element.
        ///
        /// ArrayList case is a bit out of the norm, look below "Otherwise" in the code
        /// to see their handling.
        ///
        /// If value of for key is an "Object", that object is added to the collection and
        /// continuation on that "Node" will grab the value at hand.
        /// If value for key is "ArrayList", each element in there is rather added to the
        /// ArrayList to be continued on. If there is an object in those array list elements,
        /// the object will be added and will be continuation on that node.
        /// </summary>
        ///
        /// <param name="nodes">Collection of Nodes within which we are descending into. Usually, this is a list of 1 element.</param>
        /// <param name="key">Key value to search the "nodes" for.</param>
        /// <returns>List of child branch nodes of attempted match to the provided key.</returns>
        private static List<object> Descend(List<object> nodes, string key) {
            List<object> returned = new List<object>();
            foreach (object node in nodes) {
                Dictionary<string, object> asMap = node as Dictionary<string, object>;
                if (asMap != null) {
                    object next;
                    // Nodes that lack the key, or hold null under it, drop out silently, so the
                    // returned list can be shorter than the input list.
                    if (asMap.TryGetValue(key, out next) && next != null) {
                        ArrayList asArrayList = next as ArrayList;
                        if (asArrayList != null) {
                            // An array value is flattened one level: each non-null element becomes
                            // a node of its own. A node that is itself an ArrayList is handled in
                            // the branch below on the next step.
                            foreach (object item in asArrayList) {
                                if (item != null) {
                                    returned.Add(item);
                                }
                            }

                        } else {
                            returned.Add(next);
                        }
                    }
                } else {
                    // Otherwise: special case array list - the node itself is a list whose elements are searched for the key.
                    ArrayList asArrayList = node as ArrayList;
                    // Elements of the list that are not dictionaries are skipped. A node that is
                    // neither a map nor a list adds nothing.
                    if (asArrayList != null) {
                        foreach (object inner in asArrayList) {
                            Dictionary<string, object> asInnerNode = inner as Dictionary<string, object>;
                            if (asInnerNode != null) {
                                object next;
                                if (asInnerNode.TryGetValue(key, out next) && next != null) {
                                    ArrayList asArrayyyList = next as ArrayList;
                                    if (asArrayyyList != null) {
                                        foreach (object item in asArrayyyList) {
                                            if (item != null) {
                                                returned.Add(item);
                                            }
                                        }

                                    } else {
                                        returned.Add(next);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return returned;
        }

        /// <summary>
        /// Produces one string per node, in node order. If any node is not a dictionary, the whole
        /// result becomes null, not just that entry, and CollectNestedValues passes that null on.
        /// </summary>
        private static List<string> Collect(List<object> nodes, string key, bool isDateField = false, string mappingTag = null) {
            List<string> returned = new List<string>();
            foreach (object node in nodes) {
                Dictionary<string, object> asMap = node as Dictionary<string, object>;

                if (asMap != null) {
                    object next;
                    if (!asMap.TryGetValue(key, out next) || next == null) {
                        // An empty string stands in for a missing or null value so each output
                        // position still matches its node.
                        returned.Add(string.Empty);
                        continue;
                    }

                    if (isDateField) {
                        object date = toDateTimeValue(next);
                        // toDateTimeValue can return null or a non-date marker, so only a real
                        // DateTime is formatted as month/day/four-digit-year with slashes.
                        // Anything else becomes an empty entry.
                        returned.Add(date is DateTime ? ((DateTime)date).ToString("MM/dd/yyyy") : string.Empty);
                    } else if (mappingTag != null) {
                        // The raw value's string form is passed together with the tag for lookup,
                        // with null as the third argument.
                        returned.Add(GetMappedValueForTag(mappingTag, next.ToString(), null));
                    } else {
                        returned.Add(next.ToString());
                    }
                } else {
                    return null;
                }
            }

            return returned;
        }

        /// <summary>
        /// Returns null for null, the parsed double for numeric text or an int, and NaN for
        /// anything else; parsing uses the invariant culture.
        /// </summary>
        private static object toDoubleValue(object value) {
            if (value == null) {
                return null;
            }
            if (value is double) {
                return value;
            }
            if (value is string) {
                double d = Double.NaN;
                // With the invariant culture, a comma counts only as a thousands separator and a
                // dot as the decimal point. So "1,234.5" parses to 1234.5, and Float also accepts
                // signs and exponents such as "1e3", which gives 1000.
                if (Double.TryParse(value as string, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d)) {
                    return d;
                }

                return Double.NaN;
            } 
            if (value is int) {
                // Only double, string and int are recognised. Other numeric types such as long or
                // decimal fall through to NaN below.
                return (double)(int)value;
            }

            return Double.NaN;
        }

        /// <summary>
        /// Maps a missing value to "N", and a bool to "Y" or "N". Any other type, including the
        /// string "true", gives null rather than a flag.
        /// </summary>
        private static object ToYesNoValue(object value) {
            if (value == null) {
                return "N";
            }
            
            if (value is bool) {
                if((bool)value == false) {
                    return "N";
                }
                return "Y";
            }
            return null;
        }

        /// <summary>
        /// Returns the strings "True" or "False", not bool values. Null, blank text and non-bool,
        /// non-string types give null.
        /// </summary>
        private static object toBoolValue(object value) {
            if (value == null) {
                return null;
            }
            if (value is bool) {
                if((bool)value == false) {
                    return "False";
                }
                return "True";
            }
            if (value is string) {
                string str = value as string;
                if (string.IsNullOrWhiteSpace(str)) {
                    return null;
                }

                if (string.Compare(str, "true", StringComparison.OrdinalIgnoreCase) == 0) {
                    return "True";
                }

                // Only a case-insensitive "true" counts as true; any other non-blank text, such as
                // "yes" or "1", maps to "False".
                return "False";
            } 

            return null;
        }

        
        private static object toDateTimeValue(object value) {
            if (value == null) {
                return null;
            }
            
            if (value is DateTime) {
                return value;
            }
            if (value is string) {
                // Dates can be any of the following.
                if (string.IsNullOrWhiteSpace((string)value)) {
                    return null;
                } 
                DateTime dateTime;
                // The text must match one of the listed patterns exactly. With a null format
                // provider, the current culture supplies the month names that "MMM" matches.
                if (DateTime.TryParseExact((string)value, new[] { "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ssZ", "yyyy-MM-dd HH:mm:ss", "dd-MMM-yy" }, null, DateTimeStyles.None, out dateTime)) {
                    return dateTime;
                }
                return null;
            } 
            if (value is int) {
                DateTime convert;
                
                // An int is read as its decimal digits in year-month-day order, so it needs
                // exactly eight digits that form a valid date; a six-digit int fails the match and
                // gives null.
                if (DateTime.TryParseExact(((int)value).ToString(), new[] { "yyyyMMdd" }, null, DateTimeStyles.None, out convert)) {
                    return convert;
                }
                return null;
            }

            return Double.NaN;
        }
        
        /// <summary>
        /// Each non-empty line that does not start with "#" becomes a tag. Lines split only on
        /// CRLF, entries are not trimmed, and the set compares ordinally, so a tag must match the
        /// loaders' tags exactly, including case.
        /// </summary>
        private static void loadSMTags() {
            ourAllSMTags = new HashSet<string>(
                loadTextFromResource("securityMaster tags.txt").Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Where(x => !x.StartsWith("#"))
            );
        }
        
        private static void loadPMTags() {
            ourAllPMTags = new HashSet<string>(
                loadTextFromResource("priceMaster tags.txt").Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Where(x => !x.StartsWith("#"))
            );
        }
        
        private static void loadCATags() {
            ourAllCATags = new HashSet<string>(
                loadTextFromResource("corpAction tags.txt").Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Where(x => !x.StartsWith("#"))
            );
        }

        /// <summary>
        /// Builds fresh registries from the securityMaster CSV and assigns them to the shared
        /// statics at the end, replacing anything loaded earlier. Needs ourAllSMTags to be loaded
        /// first. Columns used: 0 tag, 3 name, 4 type, 5 implemented flag, 6 enumerated subtypes, 7
        /// custom tag, 8 resource, 9 enum tag, and 10 alternate custom tag.
        /// </summary>
        private static void loadSMFromCSV() {
            string csv = loadTextFromResource("securityMaster field mapping.csv");
            // The maps keyed by name, tag and custom tag ignore case. The duplicates map uses the
            // default comparer, so it is case-sensitive.
            Dictionary<string, IDAPIField> fields = new Dictionary<string, IDAPIField>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, IDAPIField> fieldsByTag = new Dictionary<string, IDAPIField>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, IDAPIField> fieldsByCustomTag = new Dictionary<string, IDAPIField>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, List<IDAPIField>> duplicateFieldsByTag = new Dictionary<string, List<IDAPIField>>();

            // The first two lines are headers. Fields are split on plain commas, so a quoted cell
            // that contains a comma shifts every later column.
            foreach (string line in csv.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Skip(2)) {
                if (!string.IsNullOrWhiteSpace(line)) {
                    string[] items = line.Split(',');
                    if (items.Length >= 9) {
                        string name = items[3].Trim();
                        string enumeratedTypes = items[6].Trim();
                        string tag = items[0].Trim();
                        if (tag.IndexOf(' ') >= 0) {
                            // Everything after the first space is dropped, so a cell such as
                            // "debt.couponRate (pct)" yields the tag "debt.couponRate".
                            tag = tag.Substring(0, tag.IndexOf(' '));
                        }
                        // Converts to camelCase through snakeToCamelCase, so "call_price" becomes
                        // "callPrice".
                        string customTag = snakeToCamelCase(items[7].Trim());
                        string type = items[4].Trim();
                        // A row counts as implemented unless column 5 starts with "no" in any
                        // case: "No - pending" is excluded, while a blank cell is included.
                        bool implemented = !items[5].Trim().ToLower().StartsWith("no");
                        string resource = items[8].Trim();
                        string enumTag = "";
                        if (items.Length > 9 && !String.IsNullOrEmpty(items[9])) {
                            enumTag = snakeToCamelCase(items[9].Trim());
                        }
                        string altCustomTag = "";
                        if (items.Length > 10 && !String.IsNullOrEmpty(items[10])) {
                            altCustomTag = snakeToCamelCase(items[10]);
                        }
                        // Rows are kept only when implemented, named, tagged with a real tag, and
                        // listed in the tag file. Everything below assumes these checks passed.
                        if (implemented &&
                            !string.IsNullOrWhiteSpace(name) &&
                            !string.IsNullOrWhiteSpace(tag) &&
                            tag != "tbd" &&
                            !tag.Contains("N/A") &&
                            ourAllSMTags.Contains(tag)
                        ) {
                            // Type text is matched case-sensitively except for "bool". "integer"
                            // is found anywhere in the text, and anything unmatched, including
                            // "Date" with a capital letter, stays double.
                            Type atype = typeof(double);
                            if (type == "date") {
                                atype = typeof(DateTime);
                            } else if (type == "datetime") {
                                atype = typeof(Nullable<DateTime>);
                            } else if (type == "string") {
                                atype = typeof(string);
                            } else if (type == "integer" || type.Contains("integer")) {
                                atype = typeof(int);
                            } else if (type.ToLowerInvariant().Contains("bool")) {
                                atype = typeof(bool);
                            }

                            // Builds the subtype keys under which the tag is registered. A blank
                            // cell or a single value gives one key, "". For multiple values, "0"
                            // and any value with an underscore are dropped, so "1|2|0|3_A" gives
                            // ["1","2"] and "0|1_X" falls back to [""].
                            List<string> enumerateds = new List<string>();
                            if (string.IsNullOrWhiteSpace(enumeratedTypes)) {
                                enumerateds.Add("");
                            } else {
                                string[] enumeratedsArray = enumeratedTypes.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                                if (enumeratedsArray.Length <= 1) {
                                    enumerateds.Add("");
                                } else {
                                    foreach (string enumerated in enumeratedsArray) {
                                        if (enumerated != "0" && !enumerated.Contains("_")) {
                                            enumerateds.Add(enumerated);
                                        }
                                    }

                                    if (enumerateds.Count == 0) {
                                        enumerateds.Add("");
                                    }
                                }
                            }
                            
                            // A second row with the same name updates the existing field instead
                            // of creating one. The field is marked type dependent and gains the
                            // custom tags, the enum tag and the resource, but the later row's type
                            // is ignored.
                            IDAPIField field = fields.ContainsKey(name) ? fields[name] : null;
                            if (field != null) {
                                field.SetIsTypeDependant(true);
                                if (!string.IsNullOrEmpty(customTag)) {
                                    field.SetCustomTag(customTag);
                                    fieldsByCustomTag[customTag] = field;
                                }
                                if (!string.IsNullOrEmpty(altCustomTag)) {
                                    field.SetAltCustomTag(altCustomTag);
                                    fieldsByCustomTag[altCustomTag] = field;
                                }
                                if (!string.IsNullOrEmpty(enumTag)) {
                                    field.SetEnumTag(enumTag);
                                }
                                if (!string.IsNullOrEmpty(resource)) {
                                    if (field.TreePath == null) {
                                        field.TreePath = resource;
                                    } else if (!field.TreePath.Contains(resource)) {
                                        // Resources accumulate, separated by ";". The containment
                                        // test is a substring check, so a resource that appears
                                        // inside a longer one already on the path is not appended.
                                        field.TreePath = field.TreePath + ";" + resource;
                                    }
                                }
                            } else {
                                field = new IDAPIField(name, atype, null, "", true);
                                if (!string.IsNullOrEmpty(customTag)) {
                                    field.SetCustomTag(customTag);
                                    fieldsByCustomTag[customTag] = field;
                                }
                                if(!string.IsNullOrEmpty(altCustomTag)) {
                                    field.SetAltCustomTag(altCustomTag);
                                    fieldsByCustomTag[altCustomTag] = field;
                                }
                                if (!string.IsNullOrEmpty(enumTag)) {
                                    field.SetEnumTag(enumTag);
                                }
                                if (!string.IsNullOrEmpty(resource)) {
                                    if (field.TreePath == null) {
                                        field.TreePath = resource;
                                    } else if (!field.TreePath.Contains(resource)) {
                                        field.TreePath = field.TreePath + ";" + resource;
                                    }
                                }
                                fields[name] = field;
                            }

                            foreach (string enumerated in enumerateds) {
                                // The same tag is added once for each subtype key, which ties the
                                // field to the tag per asset subtype.
                                field.AddTag(enumerated, tag);
                            }
                            
                            // The first field to claim a tag stays in fieldsByTag. Later claimants
                            // are listed in the duplicates map together with that first field;
                            // here even the same field repeating a tag is listed again.
                            if (fieldsByTag.ContainsKey(tag)) {
                                if (!duplicateFieldsByTag.ContainsKey(tag)) {
                                    duplicateFieldsByTag.Add(tag, new List<IDAPIField> { fieldsByTag[tag], field });
                                } else {
                                    duplicateFieldsByTag[tag].Add(field);
                                }
                            } else {
                                fieldsByTag[tag] = field;
                            }
                        }
                    }
                }
            }

            // The freshly built maps replace the shared ones, and the ourAllFields array is
            // rebuilt from the name map.
            ourAllFieldsByName = fields;
            ourFieldsByTag = fieldsByTag;
            ourDuplicateFieldsByTag = duplicateFieldsByTag;
            ourFieldsByCustomTag = fieldsByCustomTag;
            ourAllFields = ourAllFieldsByName.Values.ToArray();
        }

        /// <summary>
        /// Adds priceMaster fields to the registries built by loadSMFromCSV and needs ourAllPMTags
        /// loaded first. Columns used: 0 tag, 1 name, 3 implemented flag, 4 enumerated subtypes, 5
        /// type, and 7 resource. After the two header lines, lines starting with "#" are skipped.
        /// </summary>
        private static void loadPMFromCSV() {
            string csv = loadTextFromResource("priceMaster field mapping.csv");
            Dictionary<string, IDAPIField> fields = new Dictionary<string, IDAPIField>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, IDAPIField> fieldsByTag = new Dictionary<string, IDAPIField>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in csv.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Skip(2)) {
                if (!string.IsNullOrWhiteSpace(line) && !line.StartsWith("#")) {
                    string[] items = line.Split(',');
                    if (items.Length >= 8) {
                        string name = items[1].Trim();
                        string enumeratedTypes = items[4].Trim();
                        string tag = items[0].Trim();
                        if (!tag.StartsWith("priceMaster.")) {
                            // Tags are stored with the "priceMaster." prefix, so "closePrice"
                            // becomes "priceMaster.closePrice". The tag file therefore has to list
                            // the prefixed form for the membership check below.
                            tag = "priceMaster." + tag;
                        }
                        string type = items[5].Trim();
                        bool implemented = !items[3].Trim().ToLower().StartsWith("no");
                        string resource = items[7].Trim();

                        if (implemented &&
                            !string.IsNullOrWhiteSpace(name) &&
                            !string.IsNullOrWhiteSpace(tag) &&
                            tag != "tbd" &&
                            !tag.Contains("N/A") &&
                            ourAllPMTags.Contains(tag)
                        ) {
                            Type atype = typeof(double);
                            if (type == "date") {
                                atype = typeof(DateTime);
                            } else if (type == "datetime") {
                                atype = typeof(Nullable<DateTime>);
                            } else if (type == "string") {
                                atype = typeof(string);
                            } else if (type == "integer" || type.Contains("integer")) {
                                atype = typeof(int);
                            } else if (type.ToLowerInvariant().Contains("bool")) {
                                atype = typeof(bool);
                            }

                            List<string> enumerateds = new List<string>();
                            if (string.IsNullOrWhiteSpace(enumeratedTypes)) {
                                enumerateds.Add("");
                            } else {
                                string[] enumeratedsArray = enumeratedTypes.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                                if (enumeratedsArray.Length <= 1) {
                                    enumerateds.Add("");
                                } else {
                                    foreach (string enumerated in enumeratedsArray) {
                                        if (enumerated != "0" && !enumerated.Contains("_")) {
                                            enumerateds.Add(enumerated);
                                        }
                                    }

                                    if (enumerateds.Count == 0) {
                                        enumerateds.Add("");
                                    }
                                }
                            }
                            
                            IDAPIField field = fields.ContainsKey(name) ? fields[name] : null;
                            if (field != null) {
                                // A repeated name only marks the field as type dependent; unlike
                                // the securityMaster loader, it does not merge resources or tags.
                                field.SetIsTypeDependant(true);
                            } else {
                                field = new IDAPIField(name, atype, null, "", true);
                                if (!string.IsNullOrEmpty(resource)) {
                                    // The resource becomes the tree path only when it mentions
                                    // Regional, Listed or Listing; other resources are ignored.
                                    if (resource.Contains("Regional") || resource.Contains("Listed") || resource.Contains("Listing")) {
                                        field.TreePath = resource;
                                    }
                                }
                                fields[name] = field;
                            }

                            foreach (string enumerated in enumerateds) {
                                field.AddTag(enumerated, tag);
                            }

                            // Here the same field repeating a tag is not a duplicate. Real
                            // duplicates go straight into the shared ourDuplicateFieldsByTag,
                            // which must already exist from loadSMFromCSV.
                            if (fieldsByTag.ContainsKey(tag) && fieldsByTag[tag] != field) {
                                if (!ourDuplicateFieldsByTag.ContainsKey(tag)) {
                                    ourDuplicateFieldsByTag.Add(tag, new List<IDAPIField> { fieldsByTag[tag], field });
                                } else {
                                    ourDuplicateFieldsByTag[tag].Add(field);
                                }
                            } else {
                                fieldsByTag[tag] = field;
                            }
                        }
                    }
                }
            }

            // The merge never overwrites: a priceMaster field whose name is already registered is
            // not added by name. It can still be reached through a tag that only it claimed,
            // because the tag merge below runs separately.
            foreach (KeyValuePair<string, IDAPIField> kvp in fields) {
                if (!ourAllFieldsByName.ContainsKey(kvp.Key)) {
                    ourAllFieldsByName[kvp.Key] = kvp.Value;
                }
            }
            
            foreach (KeyValuePair<string, IDAPIField> kvp in fieldsByTag) {
                if (!ourFieldsByTag.ContainsKey(kvp.Key)) {
                    ourFieldsByTag[kvp.Key] = kvp.Value;
                }
            }
            ourAllFields = ourAllFieldsByName.Values.ToArray();
        }

        /// <summary>
        /// Adds equities-pricing fields to the shared registries. It uses the same column layout as
        /// the securityMaster CSV but skips only one header line and stops reading at column 8. New
        /// tags, custom tags and duplicate entries are written straight into the shared maps.
        /// </summary>
        private static void loadEQPFromCSV() {
            string csv = loadTextFromResource("equities pricing field mapping.csv");
            Dictionary<string, IDAPIField> fields = new Dictionary<string, IDAPIField>(StringComparer.OrdinalIgnoreCase);

            foreach (string line in csv.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Skip(1)) {
                if (!string.IsNullOrWhiteSpace(line) && !line.StartsWith("#")) {
                    string[] items = line.Split(',');
                    if (items.Length >= 9) {
                        string name = items[3].Trim();
                        string enumeratedTypes = items[6].Trim();
                        string tag = items[0].Trim();
                        if (tag.IndexOf(' ') >= 0) {
                            tag = tag.Substring(0, tag.IndexOf(' '));
                        }
                        string customTag = snakeToCamelCase(items[7].Trim());
                        string type = items[4].Trim();
                        bool implemented = !items[5].Trim().ToLower().StartsWith("no");
                        string resource = items[8].Trim();

                        if (implemented &&
                            !string.IsNullOrWhiteSpace(name) &&
                            !string.IsNullOrWhiteSpace(tag) &&
                            tag != "tbd" &&
                            !tag.Contains("N/A") &&
                            ourAllSMTags.Contains(tag)
                        ) {
                            Type atype = typeof(double);
                            if (type == "date") {
                                atype = typeof(DateTime);
                            } else if (type == "datetime") {
                                atype = typeof(Nullable<DateTime>);
                            } else if (type == "string") {
                                atype = typeof(string);
                            } else if (type == "integer" || type.Contains("integer")) {
                                atype = typeof(int);
                            } else if (type.ToLowerInvariant().Contains("bool")) {
                                atype = typeof(bool);
                            }

                            List<string> enumerateds = new List<string>();
                            if (string.IsNullOrWhiteSpace(enumeratedTypes)) {
                                enumerateds.Add("");
                            } else {
                                string[] enumeratedsArray = enumeratedTypes.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                                if (enumeratedsArray.Length <= 1) {
                                    enumerateds.Add("");
                                } else {
                                    foreach (string enumerated in enumeratedsArray) {
                                        if (enumerated != "0" && !enumerated.Contains("_")) {
                                            enumerateds.Add(enumerated);
                                        }
                                    }

                                    if (enumerateds.Count == 0) {
                                        enumerateds.Add("");
                                    }
                                }
                            }
                            
                            IDAPIField field = fields.ContainsKey(name) ? fields[name] : null;
                            if (field == null) {
                                // If the name is not in this file's own map, it is looked up in
                                // the names already registered. A matching earlier field is then
                                // updated in place instead of being duplicated.
                                field = ourAllFieldsByName.ContainsKey(name) ? ourAllFieldsByName[name] : null;
                            }
                            if (field != null) {
                                field.SetIsTypeDependant(true);
                                if (!string.IsNullOrEmpty(customTag)) {
                                    field.SetCustomTag(customTag);
                                    ourFieldsByCustomTag[customTag] = field;
                                }
                                // The tree path is set only when the field has none; an existing
                                // path is neither replaced nor extended.
                                if (!string.IsNullOrEmpty(resource)) {
                                    if (field.TreePath == null) {
                                        field.TreePath = resource;
                                    }
                                }
                            } else {
                                field = new IDAPIField(name, atype, null, "", true);
                                if (!string.IsNullOrEmpty(customTag)) {
                                    field.SetCustomTag(customTag);
                                    ourFieldsByCustomTag[customTag] = field;
                                }
                                if (!string.IsNullOrEmpty(resource)) {
                                    field.TreePath = resource;
                                }
                                fields[name] = field;
                            }

                            foreach (string enumerated in enumerateds) {
                                field.AddTag(enumerated, tag);
                            }
                            
                            // The first field registered for a tag by any earlier loader keeps it;
                            // this file's later claimants are added to the shared duplicates list.
                            if (ourFieldsByTag.ContainsKey(tag)) {
                                if (!ourDuplicateFieldsByTag.ContainsKey(tag)) {
                                    ourDuplicateFieldsByTag.Add(tag, new List<IDAPIField> { ourFieldsByTag[tag], field });
                                } else {
                                    ourDuplicateFieldsByTag[tag].Add(field);
                                }
                            } else {
                                ourFieldsByTag[tag] = field;
                            }
                        }
                    }
                }
            }

            // Only fields created by this loader are added, and only under names not yet
            // registered; fields updated in place are already there.
            foreach (KeyValuePair<string, IDAPIField> kvp in fields) {
                if (!ourAllFieldsByName.ContainsKey(kvp.Key)) {
                    ourAllFieldsByName[kvp.Key] = kvp.Value;
                } 
            }
            
            ourAllFields = ourAllFieldsByName.Values.ToArray();
        }
        
        /// <summary>
        /// Adds corpAction fields to the shared registries and needs ourAllCATags loaded first. The
        /// layout matches the securityMaster CSV, but at least ten columns are required and one
        /// header line is skipped. Name lookups use only this file's map, so a name that matches an
        /// earlier field gets a separate object.
        /// </summary>
        private static void loadCAFromCSV() {
            string csv = loadTextFromResource("corpAction field mapping.csv");
            Dictionary<string, IDAPIField> fields = new Dictionary<string, IDAPIField>(StringComparer.OrdinalIgnoreCase);

            foreach (string line in csv.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Skip(1)) {
                if (!string.IsNullOrWhiteSpace(line) && !line.StartsWith("#")) {
                    string[] items = line.Split(',');
                    if (items.Length >= 10) {
                        string name = items[3].Trim();
                        string enumeratedTypes = items[6].Trim();
                        string tag = items[0].Trim();
                        if (!tag.StartsWith("corpActions.")) {
                            // Tags are stored with the "corpActions." prefix, so the tag file has
                            // to list the prefixed form.
                            tag = "corpActions." + tag;
                        }
                        string customTag = snakeToCamelCase(items[7].Trim());
                        string type = items[4].Trim();
                        bool implemented = !items[5].Trim().ToLower().StartsWith("no");
                        string resource = items[8].Trim();
                        string enumTag = "";
                        if (items.Length > 9 && !String.IsNullOrEmpty(items[9])) {
                            enumTag = snakeToCamelCase(items[9].Trim());
                        }
                        string altCustomTag = "";
                        if (items.Length > 10 && !String.IsNullOrEmpty(items[10])) {
                            // Index 10 is read only when the row has an eleventh column; rows with
                            // exactly ten columns keep an empty alternate tag.
                            altCustomTag = snakeToCamelCase(items[10]);
                        }
                        if (implemented &&
                            !string.IsNullOrWhiteSpace(name) &&
                            !string.IsNullOrWhiteSpace(tag) &&
                            tag != "tbd" &&
                            !tag.Contains("N/A") &&
                            ourAllCATags.Contains(tag)
                        ) {
                            Type atype = typeof(double);
                            if (type == "date") {
                                atype = typeof(DateTime);
                            } else if (type == "datetime") {
                                atype = typeof(Nullable<DateTime>);
                            } else if (type == "string") {
                                atype = typeof(string);
                            } else if (type == "integer" || type.Contains("integer")) {
                                atype = typeof(int);
                            } else if (type.ToLowerInvariant().Contains("bool")) {
                                atype = typeof(bool);
                            }

                            List<string> enumerateds = new List<string>();
                            if (string.IsNullOrWhiteSpace(enumeratedTypes)) {
                                enumerateds.Add("");
                            } else {
                                string[] enumeratedsArray = enumeratedTypes.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                                if (enumeratedsArray.Length <= 1) {
                                    enumerateds.Add("");
                                } else {
                                    foreach (string enumerated in enumeratedsArray) {
                                        if (enumerated != "0" && !enumerated.Contains("_")) {
                                            enumerateds.Add(enumerated);
                                        }
                                    }

                                    if (enumerateds.Count == 0) {
                                        enumerateds.Add("");
                                    }
                                }
                            }

                            IDAPIField field = fields.ContainsKey(name) ? fields[name] : null;
                            if (field != null) {
                                field.SetIsTypeDependant(true);
                                if (!string.IsNullOrEmpty(customTag)) {
                                    field.SetCustomTag(customTag);
                                    ourFieldsByCustomTag[customTag] = field;
                                }
                                if (!string.IsNullOrEmpty(altCustomTag)) {
                                    field.SetAltCustomTag(altCustomTag);
                                    ourFieldsByCustomTag[altCustomTag] = field;
                                }
                                if (!string.IsNullOrEmpty(enumTag)) {
                                    field.SetEnumTag(enumTag);
                                }
                                if (!string.IsNullOrEmpty(resource)) {
                                    if (field.TreePath == null) {
                                        field.TreePath = resource;
                                    }
                                }
                            } else {
                                field = new IDAPIField(name, atype, null, "", true);
                                if (!string.IsNullOrEmpty(customTag)) {
                                    field.SetCustomTag(customTag);
                                    // Custom tags are written into the shared map right away. So
                                    // even a field that the merge below skips because its name
                                    // exists can still be found by its custom tag.
                                    ourFieldsByCustomTag[customTag] = field;
                                }
                                if(!string.IsNullOrEmpty(altCustomTag)) {
                                    field.SetAltCustomTag(altCustomTag);
                                    ourFieldsByCustomTag[altCustomTag] = field;
                                }
                                if (!string.IsNullOrEmpty(enumTag)) {
                                    field.SetEnumTag(enumTag);
                                }
                                if (!string.IsNullOrEmpty(resource)) {
                                    field.TreePath = resource;
                                }
                                fields[name] = field;
                            }

                            foreach (string enumerated in enumerateds) {
                                field.AddTag(enumerated, tag);
                            }
                            
                            if (ourFieldsByTag.ContainsKey(tag)) {
                                if (!ourDuplicateFieldsByTag.ContainsKey(tag)) {
                                    ourDuplicateFieldsByTag.Add(tag, new List<IDAPIField> { ourFieldsByTag[tag], field });
                                } else {
                                    ourDuplicateFieldsByTag[tag].Add(field);
                                }
                            } else {
                                ourFieldsByTag[tag] = field;
                            }
                        }
                    }
                }
            }

            // Names already registered keep their earlier fields; only new names from this file
            // are added.
            foreach (KeyValuePair<string, IDAPIField> kvp in fields) {
                if (!ourAllFieldsByName.ContainsKey(kvp.Key)) {
                    ourAllFieldsByName[kvp.Key] = kvp.Value;
                } 
            }
            
            ourAllFields = ourAllFieldsByName.Values.ToArray();
        }

        /// <summary>
        /// Forces the error fields into the name and tag maps, overwriting any CSV entries with
        /// those keys. It has to run after loadSMFromCSV, which replaces the maps. ourAllFields is
        /// not rebuilt here, so these two fields appear in it only if a later step rebuilds the
        /// array.
        /// </summary>
        private static void addStaticFields() {
            ourAllFieldsByName["Error Code"] = ErrorCode;
            ourAllFieldsByName["Error Message"] = ErrorMessage;

            ourFieldsByTag["errorCode"] = ErrorCode;
            ourFieldsByTag["errorMessage"] = ErrorMessage;
            ourFieldsByTag["priceMaster.errorCode"] = ErrorCode;
            ourFieldsByTag["priceMaster.errorMessage"] = ErrorMessage;
        }
        
        /// <summary>
        /// Removes each underscore and upper-cases the character after it, so "call_price" becomes
        /// "callPrice". With a doubled underscore, one pass upper-cases the second underscore,
        /// leaving "a_b", and the next pass gives "aB".
        /// </summary>
        private static string snakeToCamelCase(string val) {
            int index;
            while ((index = val.IndexOf('_')) >= 0) {
                val = val.Substring(0, index) + Char.ToUpper(val[index + 1]) + val.Substring(index + 2);
            }
            return val;
        }

        /// <summary>
        /// True when the field is a key of ourFieldsToSuppress. The "as" cast turns any IIDAPIField
        /// that is not an IDAPIField into a null key.
        /// </summary>
        public static bool MaySuppress(IIDAPIField field) {
            return ourFieldsToSuppress.ContainsKey(field as IDAPIField);
        }
    }
}
