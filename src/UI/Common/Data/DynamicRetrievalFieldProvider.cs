/*
 * Process-wide singleton that caches extra field definitions per symbol. ParseFieldsLongName turns
 * pipe-delimited text lines into FieldDefinition entries and merges them into the shared cache.
 * GetAditionalFields then serves lookups from that cache. The cached dictionaries are handed out
 * by reference, so changes a caller makes show up in every later lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace UI.Common.Data
{
    public class DynamicRetrievalFieldProvider
    {
        /// <summary>
        /// The lock only guards creating the instance; the second null check inside it stops two
        /// threads that both saw null from building two providers.
        /// </summary>
        private static readonly object _lockObject = new object();
        private readonly Dictionary<string, Dictionary<string, FieldDefinition>> _additionalFields = new Dictionary<string, Dictionary<string, FieldDefinition>>();

        private DynamicRetrievalFieldProvider()
        {
        }

        private static DynamicRetrievalFieldProvider _instance;
        public static DynamicRetrievalFieldProvider Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lockObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new DynamicRetrievalFieldProvider();
                        }
                    }
                }
                return _instance;
            }
        }

        #region GetAditionalFields

        /// <summary>
        /// Returns the cached dictionary itself for a known symbol, otherwise a new empty one that
        /// is not stored; the outer lookup is case-sensitive, unlike the inner field names.
        /// </summary>
        public async Task<Dictionary<string, FieldDefinition>> GetAditionalFields(string symbol)
        {
            if (_additionalFields.Keys.Contains(symbol))
            {
                return _additionalFields[symbol];
            }
            return new Dictionary<string, FieldDefinition>();
        }
        #endregion

        #region ParseFieldsLongName

        private Dictionary<string, Dictionary<string, FieldDefinition>> ParseFieldsLongName(string fields)
        {
            // Keyed ignoring case and holding only the symbols found in this input, each mapped to
            // its full cached dictionary, which may include fields merged from earlier calls.
            var result = new Dictionary<string, Dictionary<string, FieldDefinition>>(StringComparer.OrdinalIgnoreCase);
            var symbolList = new List<string>();
            IEnumerable<string> strings;
            try
            {
                // A null input throws here and yields an empty result; blank lines and both CRLF
                // and LF endings are dropped.
                strings = fields.Split(new[] {"\r\n", "\n"}, StringSplitOptions.RemoveEmptyEntries).Where(s => !string.IsNullOrEmpty(s));
            }
            catch (Exception)
            {
                return result;
            }
            foreach (var item in strings)
            {
                try
                {
                    var splitted = item.Split('|');
                    // Columns are symbol, target, type, RTD name, short name and long name; for
                    // example, "SYM|t|double|r|s|Name|UF" gives symbol "SYM" and field "Name".
                    // Lines with fewer than six columns, or a blank symbol or long name, are
                    // skipped.
                    if (splitted.Count() < 6 || string.IsNullOrWhiteSpace(splitted[0]) || string.IsNullOrWhiteSpace(splitted[5]))
                    {
                        continue;
                    }
                    string symbol = splitted[0].Trim();
                    string fieldName = splitted[5].Trim();
                    Dictionary<string, FieldDefinition> tmp;
                    if (_additionalFields.ContainsKey(symbol))
                    {
                        tmp = _additionalFields[symbol];
                    }
                    else
                    {
                        tmp = new Dictionary<string, FieldDefinition>(StringComparer.OrdinalIgnoreCase);
                    }
                    FieldDefinition field;
                    // A repeat long name for the same symbol only ORs its target into the existing
                    // entry; the other columns keep their values from the first line seen.
                    if (tmp.TryGetValue(fieldName, out field))
                    {
                        FieldTarget target = FieldDefinition.GetFieldTarget(splitted[1]);
                        field.FieldTarget |= target;
                    }
                    else
                    {
                        field = new FieldDefinition();
                        field.FieldTarget = FieldDefinition.GetFieldTarget(splitted[1]);
                        field.ValueType = FieldDefinition.GetValueType(splitted[2]);
                        field.Type = splitted[2];
                        field.RtdName = splitted[3];
                        field.ShortName = splitted[4];
                        field.LongName = fieldName;

                        // The last column is read as a flag: "FC" marks the field forex- and
                        // unit-convertible, "UF" marks both, "U" marks unit only, and anything
                        // else leaves both unset. With exactly six columns the flag column is the
                        // long name itself.
                        if (splitted[splitted.Length - 1] == "FC")
                        {
                            field.ForexConvertible = field.UnitConvertible = true;
                        }
                        else if (splitted[splitted.Length - 1].Count() <= 2 && (splitted[splitted.Length - 1] == "U" || splitted[splitted.Length - 1] == "UF"))
                        {
                            field.ForexConvertible = splitted[splitted.Length - 1].Contains('F');
                            field.UnitConvertible = splitted[splitted.Length - 1].Contains('U');
                        }
                        tmp.Add(field.LongName, field);
                    }
                    if (!_additionalFields.ContainsKey(symbol))
                    {
                        _additionalFields.Add(symbol, tmp);
                    }
                    symbolList.Add(symbol);
                }
                catch (Exception)
                {
                }
            }
            // Distinct ignores case and keeps the first spelling, so symbols that differ only in
            // case are stored as separate cache entries but only one of them reaches the result.
            foreach (var symbol in symbolList.Distinct(StringComparer.OrdinalIgnoreCase))
            {
                if (_additionalFields.ContainsKey(symbol))
                {
                    result.Add(symbol, _additionalFields[symbol]);
                }
            }
            return result;
        }

        #endregion
    }
}
