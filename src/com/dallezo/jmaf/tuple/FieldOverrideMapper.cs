/*
 * Holds a process-wide list of field substitution rules read from configuration. It answers which
 * field should be used in place of a requested one for a given exchange and instrument category.
 * InitInstance clears the shared list and parses the "fieldoverride." properties through the
 * lazily created singleton, and GetSubstituteFieldFor then scans the rules in the order they were
 * read. The rules are static, so they outlive the singleton and every caller shares them.
 */
using com.dallezo.jmaf.tuple;
using CommonUtility;
using System;
using System.Collections.Generic;

namespace com.dallezo.jmaf.tuple
{
    public class FieldOverrideMapper
    {
        /// <summary>
        /// Static rather than per instance, so Dispose, which only drops the singleton, leaves the
        /// rules in place until the next InitInstance.
        /// </summary>
        private static List<FieldOverrideRule> ourFieldOverrideRules = new List<FieldOverrideRule>();

        private static FieldOverrideMapper ourInstance;

        public static FieldOverrideMapper Instance
        {
            get
            {
                if (ourInstance == null)
                {
                    ourInstance = new FieldOverrideMapper();
                }
                return ourInstance;
            }
        }

        public static void InitInstance(JavaProperties props)
        {
            // Clearing is needed here because SetProperties only appends; calling SetProperties
            // directly a second time would add duplicate rules.
            ourFieldOverrideRules.Clear();
            Instance.SetProperties(props);
        }

        private FieldOverrideMapper()
        {

        }

        public void SetProperties(JavaProperties props)
        {
            // Expected keys under the prefix are "count" and, for each index i below it,
            // "item{i}.fieldmap", "item{i}.exchanges" and "item{i}.symboltypes".
            var fieldOverrideProps = props.GetSubProperties("fieldoverride.", false);
            var fieldOverrideCount = fieldOverrideProps.SafeGetInt("count", 0);
            for (var i = 0; i < fieldOverrideCount; ++i)
            {
                // The field map is a semicolon-separated list of comma pairs. Entries that do not
                // split into exactly two names, or whose names do not resolve, are skipped.
                var fieldMap = fieldOverrideProps.GetProperty("item" + i.ToString() + ".fieldmap", "").Split(new char[] {';'}, StringSplitOptions.RemoveEmptyEntries);
                if (0 == fieldMap.Length)
                {
                    continue;
                }
                var rule = new FieldOverrideRule(this);
                for (var j = 0; j < fieldMap.Length; ++j)
                {
                    var pair = StringHelperClass.Split(fieldMap[j], ",", true);
                    if (2 != pair.Length)
                    {
                        continue;
                    }
                    // The first name may also be an internal field, while the second must be a
                    // standard field.
                    var f1 = StandardActiveFields.GetActiveFieldForName(pair[0]);
                    if (null == f1)
                    {
                        f1 = StandardActiveFields.GetInternalActiveFieldForName(pair[0]);
                    }
                    var f2 = StandardActiveFields.GetActiveFieldForName(pair[1]);
                    if (null != f1 && null != f2)
                    {
                        // Keyed by the second name, so with "A,B" a request for field B is
                        // answered with field A. A later pair with the same second name replaces
                        // the earlier one.
                        rule.FieldMap[f2] = f1;
                    }
                }
                // A rule with no usable pair is dropped before its filters are read.
                if (0 == rule.FieldMap.Count)
                {
                    continue;
                }
                // An empty exchange or symbol-type list leaves its set empty, and the Matches
                // methods treat an empty set as matching anything.
                var exchanges = fieldOverrideProps.SafeGetString("item" + i.ToString() + ".exchanges", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (0 != exchanges.Length)
                {
                    rule.Exchanges.UnionWith(exchanges);
                }
                var instrumentTypes = fieldOverrideProps.SafeGetString("item" + i.ToString() + ".symboltypes", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (0 != instrumentTypes.Length)
                {
                    rule.InstrumentTypes.UnionWith(instrumentTypes);
                }
                ourFieldOverrideRules.Add(rule);
            }
        }

        public virtual bool Empty
        {
            get
            {
                return ourFieldOverrideRules.Count == 0;
            }
        }

        public virtual ActiveField GetSubstituteFieldFor(ActiveField field, int category, string exchange)
        {
            ActiveField substituteField = null;
            var overrideFound = false;
            foreach (var rule in ourFieldOverrideRules)
            {
                // Any rule that maps the field marks an override, even if its filters reject this
                // call.
                var f = rule.GetFieldFor(field);
                if (null != f)
                {
                    overrideFound = true;
                    // Without an exchange, or with an undefined category, no rule can match. The
                    // category is compared as its decimal string against the symbol types.
                    if (null != exchange && StandardActiveFields.CATEGORY_UNDEFINED != category)
                    {
                        if (rule.MatchesExchange(exchange) && rule.MatchesInstrumentType(category.ToString()))
                        {
                            substituteField = f;
                            break;
                        }
                    }
                }
            }
            // When some rule maps the field but none matches, the result is null rather than the
            // original field; a field that no rule maps comes back unchanged. For example, with a
            // rule mapping B to A limited to exchange "X", asking for B on "X" yields A, asking
            // for B on "Y" yields null, and asking for C yields C.
            return overrideFound ? substituteField : field;
        }

        public static void Dispose()
        {
            ourInstance = null;
        }

        internal class FieldOverrideRule
        {
            private readonly FieldOverrideMapper outerInstance;

            public FieldOverrideRule(FieldOverrideMapper outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            internal HashSet<string> Exchanges = new HashSet<string>();
            
            internal HashSet<string> InstrumentTypes = new HashSet<string>();
            
            internal Dictionary<ActiveField, ActiveField> FieldMap = new Dictionary<ActiveField, ActiveField>();

            internal virtual bool MatchesExchange(string exchange)
            {
                return 0 == Exchanges.Count || Exchanges.Contains(exchange);
            }

            internal virtual bool MatchesInstrumentType(string category)
            {
                return 0 == InstrumentTypes.Count || InstrumentTypes.Contains(category);
            }

            internal virtual ActiveField GetFieldFor(ActiveField field)
            {
                if (!FieldMap.ContainsKey(field))
                {
                    return null;
                }
                return FieldMap[field];
            }
        }
    }
}
