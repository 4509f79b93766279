/*
 * Describes one data-API field: its display name and type, the tag it maps to for each asset type,
 * and optional ways to derive its value from subkeys of raw samples or from other fields' values.
 * Setters configure an instance after construction, and AllTags follows Calculator's input fields
 * recursively to collect every tag a calculated value needs. Equality and hashing use a
 * per-instance ordinal taken from a static counter, so each instance is a distinct dictionary or
 * set key even when two share a name.
 */
using DORLABEX.IDAPI.Interfaces;
using DalleZo.Avalanche.RecordSuite;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.IDAPI.Data
{
    public class IDAPIField : RecordField, IIDAPIField
    {
        private string myCustomTag;
        private string myAltCustomTag;
        private string myEnumTag;
        private string myCustomSubkey;
        private Func<ArrayList, object> myCalcFromSubkey;
        private bool myUseSubkeyAllElements;
        private bool myUseSubkeyLastElement;
        private Func<Dictionary<IIDAPIField, object>, object> myCustomCalculator;
        private Func<Dictionary<IIDAPIField, object>, Dictionary<string, object>, object> myCustomRawDataCalculator;
        /// <summary>
        /// Maps asset type to tag; the empty-string key holds the default tag, and AddTag gives
        /// repeated asset types numbered keys.
        /// </summary>
        private Dictionary<string, string> myAssetToTag = new Dictionary<string, string>();
        private HashSet<string> myCategories = new HashSet<string>();

        private static int ourNextOrdinal = 1;
        /// <summary>
        /// Assigned from the static counter at construction, so the first field gets 1 and the next
        /// gets 2; it is the whole basis of Equals and GetHashCode.
        /// </summary>
        private readonly int myOrdinal = ourNextOrdinal++;

        /// <summary>
        /// The base record field is always typed string. Example: a bool field with tag "T" and no
        /// asset type ends with FieldType string, InternalFieldType bool and a default mapping from
        /// "" to "T"; a null tag adds no mapping.
        /// </summary>
        public IDAPIField(string name, Type fieldType, string tag = null, string assetType = "", bool isPresentable = true) 
            : base(name, name, typeof(string), isPresentable)
        {
            Name = name;
            FieldType = fieldType;

            if (FieldType == typeof(bool))
            {
                FieldType = typeof(string);         // For bool returns we deal with strings
                InternalFieldType = typeof(bool);   // and store how to treat them internally
            }

            if (tag != null)
            {
                assetType = assetType ?? ""; // Use an empty string as an indicator for default tags
                myAssetToTag[assetType] = tag;
            }
        }

        /// <summary>
        /// Never overwrites: adding "Bond" three times yields the keys "Bond", "Bond1" and "Bond2",
        /// though DataApiItemForAssetType("Bond") returns only the first.
        /// </summary>
        public void AddTag(string assetType, string tag)
        {
            string key = assetType ?? ""; // Use an empty string as an indicator for default tags

            // Make sure repeated asset types get added
            int suffix = 1;
            if (myAssetToTag.ContainsKey(key))
            {
                while (myAssetToTag.ContainsKey(key + suffix.ToString()))
                    suffix++;

                myAssetToTag[key + suffix.ToString()] = tag;
            }
            else
            {
                myAssetToTag[key] = tag;
            }
        }

        /// <summary>
        /// Null or whitespace input is ignored and the previous tag is kept; the alternate and enum
        /// tag setters work the same way.
        /// </summary>
        public void SetCustomTag(string tag)
        {
            if (string.IsNullOrWhiteSpace(tag))
                return;

            myCustomTag = tag;
        }

        public void SetAltCustomTag(string tag)
        {
            if (string.IsNullOrWhiteSpace(tag))
                return;

            myAltCustomTag = tag;
        }

        public void SetEnumTag(string tag)
        {
            if (string.IsNullOrWhiteSpace(tag))
                return;
            
            myEnumTag = tag;
        }

        /// <summary>
        /// Calls the other overload first, which clears both flags, and only then sets them; in the
        /// reverse order the flags would be lost.
        /// </summary>
        public void SetCustomSubkey(string skey, bool useAllElements, bool useLastElement = false)
        {
            SetCustomSubkey(skey, null);
            myUseSubkeyAllElements = useAllElements;
            myUseSubkeyLastElement = useLastElement;
        }

        public void SetCustomSubkey(string skey, Func<ArrayList, object> calcFunction = null)
        {
            myCustomSubkey = skey;
            myCalcFromSubkey = calcFunction;
            myUseSubkeyAllElements = false;
            myUseSubkeyLastElement = false;
        }

        /// <summary>
        /// Returns null without a subkey or with a null or empty container; a calc function, when
        /// set, handles the whole container. Otherwise each element is cast to
        /// Dictionary&lt;string, object&gt; and searched for the subkey.
        /// </summary>
        public object CustomSubkeyCalc(ArrayList container, bool isMBSStatistics)
        {
            if (myCustomSubkey == null)
                return null;

            if (container == null || container.Count == 0)
                return null;

            if (myCalcFromSubkey != null)
                return myCalcFromSubkey(container);

            object result = null;

            foreach (Dictionary<string, object> samples in container)
            {
                // A missing subkey is skipped in all-elements or MBS mode and otherwise ends the
                // search with null. Example: [{}, {k: 2}] gives null by default but 2 with
                // useAllElements.
                if (samples == null || !samples.ContainsKey(myCustomSubkey))
                {
                    if (myUseSubkeyAllElements || isMBSStatistics)
                        continue;
                    else
                        return null;
                }

                // By default the first match is returned; in last-element or MBS mode the loop
                // keeps the latest match, so [{k: 1}, {k: 2}] gives 1 by default and 2 in those
                // modes.
                if (!myUseSubkeyLastElement && !isMBSStatistics)
                    return samples[myCustomSubkey];

                result = samples[myCustomSubkey];
            }

            return result;
        }

        public void SetCustomCalculator(Func<Dictionary<IIDAPIField, object>, object> calcFunction)
        {
            myCustomCalculator = calcFunction;
        }

        public void SetCustomRawDataCalculator(Func<Dictionary<IIDAPIField, object>, Dictionary<string, object>, object> calcFunction)
        {
            myCustomRawDataCalculator = calcFunction;
        }

        public void SetTagsByPriority(string[] tags)
        {
            TagsByPriority = tags;
        }

        public bool HasCustomCalculator => myCustomCalculator != null;
        public bool HasCustomRawDataCalculator => myCustomRawDataCalculator != null;
        public bool HasCustomSubkey => myCustomSubkey != null;
        public string CustomSubkey => myCustomSubkey;
        public string TreePath { get; set; }

        public string[] TagsByPriority { get; private set; }
        public IDAPIFieldCalculator Calculator { get; set; }
        public bool IsHistoric { get; set; }
        public HashSet<string> HistoricAssetTypes { get; set; }

        /// <summary>
        /// Rebuilds the map without every asset type whose tag equals the given one, using ordinal
        /// string comparison.
        /// </summary>
        public void RemoveTag(string tag)
        {
            Dictionary<string, string> newTags = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> kvp in myAssetToTag)
            {
                if (kvp.Value != tag)
                    newTags.Add(kvp.Key, kvp.Value);
            }

            myAssetToTag = newTags;
        }

        public void AddCategory(string category)
        {
            myCategories.Add(category);
        }

        public void SetIsTypeDependant(bool val)
        {
            IsTypeDependant = val;
        }

        public void SetType(Type type)
        {
            FieldType = type;
        }

        public void SetPresentable(bool val)
        {
            myIsPresentable = val;
        }

        public string Name { get; private set; }
        public string Caption => Name;
        public Type FieldType { get; private set; }
        public Type InternalFieldType { get; private set; }
        public string DataApiItem => myAssetToTag.Count == 1 ? myAssetToTag.Values.First() : null; // Used for JSON requests where we can specify only one asset type per identifier

        public bool IsTypeDependant { get; private set; }
        public string[] AssetTypes => myAssetToTag.Keys.ToArray();
        public string[] Categories => myCategories.ToArray();
        public string CustomTag => myCustomTag;
        public string AltCustomTag => myAltCustomTag;
        public string EnumTag => myEnumTag;
        
        /// <summary>
        /// Hash and equality follow myOrdinal only; name, tags and type do not affect them.
        /// </summary>
        public override int GetHashCode()
        {
            return myOrdinal.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return obj is IDAPIField && myOrdinal == (obj as IDAPIField).myOrdinal;
        }

        public override string ToString()
        {
            return Name;
        }
        /// <summary>
        /// Exact key lookup: there is no fallback to the default "" entry, and a numbered duplicate
        /// is found only by its numbered key.
        /// </summary>
        public string DataApiItemForAssetType(string type)
        {
            if (!myAssetToTag.ContainsKey(type))
                return null;
            return myAssetToTag[type];
        }

        /// <summary>
        /// Invokes the delegate directly, so it must be set; HasCustomCalculator and
        /// HasCustomRawDataCalculator report whether each one is.
        /// </summary>
        object IIDAPIField.CustomCalculator(Dictionary<IIDAPIField, object> values)
        {
            return myCustomCalculator(values);
        }
        object IIDAPIField.CustomRawDataCalculator(Dictionary<IIDAPIField, object> values, Dictionary<string, object> rawValues)
        {
            return myCustomRawDataCalculator(values, rawValues);
        }

        public string[] AllTags
        {
            get
            {
                if (Calculator != null) // Need a special treatment if the value is calculated from other fields
                {
                    List<string> tags = new List<string>();
                    // Recurses through each input field's AllTags, so nested calculated fields
                    // contribute the tags of their own inputs; duplicates are removed once at the
                    // end.
                    foreach(IIDAPIField f in Calculator.GetInputFields())
                        tags.AddRange(f.AllTags);

                    return tags.Distinct().ToArray();
                }

                // A tag shared by several asset types appears only once.
                return myAssetToTag.Values.Distinct().ToArray();
            }
        }
    }
}
