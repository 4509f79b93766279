/*
 * Describes one published data field and parses the text lists that define such fields. Each
 * definition line is split on '|': target letters, a value-type code, the RTD name, the short name
 * and the long name, with optional later columns for suffixes, a flex parent symbol and a trailing
 * convertibility flag. ParseFieldsLongName and ParseFieldsRtdName turn such text into dictionaries
 * keyed by long or RTD name, and repeated lines are merged by OR-ing their FieldTarget flags.
 * FilterPubFields then selects keys by target flags and type code, and GetFieldTarget and
 * GetTargetChar map between target letters and FieldTarget values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CU.ShMem;

namespace UI.Common.Data {
    public class FieldDefinition
    {
        public FieldDefinition()
        {
        }

        public FieldDefinition(string longName, string shortName, string rtdName, Type valueType, FieldTarget fieldTarget, string type)
        {
            RtdName = rtdName;
            LongName = longName;
            ShortName = shortName;
            ValueType = valueType;
            FieldTarget = fieldTarget;
            Type = type;
        }

        public string RtdName { get; set; }
        public string ShortName { get; set; }

        public string LongName { get; set; }
        public Type ValueType { get; set; }
        public string Type { get; set; }
        public bool ForexConvertible { get; set; }
        public bool UnitConvertible { get; set; }

        public List<string> SymbolSufix { get; set; }
        public string FlexParentSymbol { get; set; }

        public FieldTarget FieldTarget { get; set; }

        /// <summary>
        /// Splits on comma, semicolon, colon or period and trims each token, so "A, B;C" gives A,
        /// B, C. Null or whitespace-only input returns null rather than an empty list. A token made
        /// only of spaces passes the emptiness filter before trimming, so it is added as an empty
        /// string.
        /// </summary>
        public static List<string> ParseDelimitedString(string fields)
        {
            if (fields == null || fields.Trim().Length <= 0)
            {
                return null;
            }
            var list = new List<string>(256);
            char[] delimiters = new char[] { ',', ';', ':', '.' };
            foreach (var field in fields.Split(delimiters, StringSplitOptions.RemoveEmptyEntries).Where(s => !string.IsNullOrEmpty(s)))
            {
                var token = field.Trim();
                list.Add(token);
            }
            return list;
        }

        public static Dictionary<string, FieldDefinition> ParseFieldsLongName(string fields)
        {
            if (fields == null || fields.Trim().Length <= 0)
            {
                return null;
            }
            // Keys compare case-insensitively, so lines naming "Last" and "LAST" merge into one
            // definition.
            var dictionary = new Dictionary<string, FieldDefinition>(System.StringComparer.OrdinalIgnoreCase);

            // Splits on both the platform newline and a bare LF, so CRLF and LF text parse the
            // same. Blank lines are dropped.
            string[] delimiters = new string[] { Environment.NewLine, "\n" };
            foreach (var field in fields.Split(delimiters, StringSplitOptions.RemoveEmptyEntries).
                                         Where(s => !string.IsNullOrEmpty(s)))
            {
                var fieldData = field.Split(new[] { '|' });

                // Lines with fewer than five columns are skipped without error, and extra columns
                // are allowed.
                if (fieldData.Count() >= 5)
                {
                    // A repeated long name keeps the first line's type and names, and only its
                    // target flags and new suffixes are merged in. For example, "Q|F|a|b|Last"
                    // followed by "I|F|a|b|Last" gives Quote|Intraday and adds suffix "ALL" on the
                    // second line.
                    if (dictionary.TryGetValue(fieldData[4], out FieldDefinition fieldDefinition))
                    {
                        // Already present.
                        var tempFieldTarget = GetFieldTarget(fieldData[0]);
                        fieldDefinition.FieldTarget = fieldDefinition.FieldTarget | tempFieldTarget;
                        AddSymbolSufix(fieldDefinition, fieldData);
                    }
                    else
                    {
                        // New field definition.
                        fieldDefinition = new FieldDefinition
                        {
                            FieldTarget = GetFieldTarget(fieldData[0]),
                            ValueType = GetValueType(fieldData[1]),
                            Type = fieldData[1],
                            RtdName = fieldData[2],
                            ShortName = fieldData[3],
                            LongName = fieldData[4]
                        };

                        // The flag is read from the last column, whatever its index. "FC" sets
                        // both flags, "U" sets UnitConvertible only and "UF" sets both; any other
                        // value leaves both false. With exactly five columns, the last column is
                        // the long name itself.
                        if (fieldData[fieldData.Length - 1] == "FC")
                        {
                            fieldDefinition.ForexConvertible = fieldDefinition.UnitConvertible = true;
                        }
                        else if (fieldData[fieldData.Length - 1].Count() <= 2 &&
                               (fieldData[fieldData.Length - 1] == "U" || fieldData[fieldData.Length - 1] == "UF"))
                        {
                            fieldDefinition.ForexConvertible = fieldData[fieldData.Length - 1].Contains("F");
                            fieldDefinition.UnitConvertible = fieldData[fieldData.Length - 1].Contains("U");
                        }

                        // Runs after FieldTarget is set, because suffixes are recorded only for
                        // Intraday or Daily targets.
                        AddSymbolSufix(fieldDefinition, fieldData);

                        dictionary.Add(fieldDefinition.LongName, fieldDefinition);
                    }
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Returns early unless the target includes Intraday or Daily, and in that case SymbolSufix
        /// stays null. Column 6 holds comma-separated suffixes and defaults to "ALL" when absent or
        /// blank. Duplicates are skipped, but the pieces are not trimmed after the split, so "A, B"
        /// stores " B". Column 7, when present, sets FlexParentSymbol, and a later line overwrites
        /// an earlier one.
        /// </summary>
        private static void AddSymbolSufix(FieldDefinition fieldDefinition, string[] fieldData)
        {
            if ((fieldDefinition.FieldTarget & (FieldTarget.Intraday | FieldTarget.Daily)) == 0)
            {
                return;
            }
            else if (fieldDefinition.SymbolSufix == null)
            {
                fieldDefinition.SymbolSufix = new List<string>();
            }

            string cssDef = "ALL";
            if (fieldData.Count() >= 7 && !string.IsNullOrWhiteSpace(fieldData[6]))
            {
                cssDef = fieldData[6].Trim();
            }

            foreach (var o in cssDef.Split(','))
            {
                if (!fieldDefinition.SymbolSufix.Contains(o))
                {
                    fieldDefinition.SymbolSufix.Add(o);
                }
            }
            if (fieldData.Count() >= 8 && !string.IsNullOrWhiteSpace(fieldData[7]))
            {
                fieldDefinition.FlexParentSymbol = fieldData[7].Trim();
            }
        }

        /// <summary>
        /// Stricter sibling of ParseFieldsLongName. Only lines with exactly five columns count,
        /// keys are RTD names compared case-sensitively, and Type, the convertibility flags and the
        /// suffixes are never set. A repeated RTD name only ORs in its target flags.
        /// </summary>
        public static Dictionary<string, FieldDefinition> ParseFieldsRtdName(string fields)
        {
            if (fields == null || fields.Trim().Length <= 0)
            {
                return null;
            }
            var dictionary = new Dictionary<string, FieldDefinition>();

            string[] delimiters = new string[] { Environment.NewLine, "\n" };
            foreach (var field in fields.Split(delimiters, StringSplitOptions.RemoveEmptyEntries).
                                         Where(s => !string.IsNullOrEmpty(s)))
            {
                var fieldData = field.Split(new[] { '|' });

                if (fieldData.Count() != 5)
                {
                    continue;
                }
                if (dictionary.TryGetValue(fieldData[2], out FieldDefinition fieldDefinition))
                {
                    // Already present.
                    var tempFieldTarget = GetFieldTarget(fieldData[0]);
                    fieldDefinition.FieldTarget = fieldDefinition.FieldTarget | tempFieldTarget;
                }
                else
                {
                    // New field definition.
                    fieldDefinition = new FieldDefinition
                    {
                        FieldTarget = GetFieldTarget(fieldData[0]),
                        ValueType = GetValueType(fieldData[1]),
                        RtdName = fieldData[2],
                        ShortName = fieldData[3],
                        LongName = fieldData[4]
                    };
                    dictionary.Add(fieldDefinition.RtdName, fieldDefinition);
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Matches only a single exact value, so a combined value such as Quote|Daily returns null,
        /// as does Option. Empty maps to a space.
        /// </summary>
        public static char? GetTargetChar(FieldTarget target)
        {
            char? targetChar = null;
            switch (target)
            {
                case FieldTarget.Quote:
                    targetChar = 'Q';
                    break;
                case FieldTarget.Tick:
                    targetChar = 'T';
                    break;
                case FieldTarget.Intraday:
                    targetChar = 'I';
                    break;
                case FieldTarget.Daily:
                    targetChar = 'D';
                    break;
                case FieldTarget.Weekly:
                    targetChar = 'W';
                    break;
                case FieldTarget.Monthly:
                    targetChar = 'M';
                    break;
                case FieldTarget.BSParam:
                    targetChar = 'B';
                    break;
                case FieldTarget.Empty:
                    targetChar = ' ';
                    break;
            }
            return targetChar;
        }

        /// <summary>
        /// Reads each letter and ORs in its flag; unknown letters are ignored and order does not
        /// matter. 'D' also adds Weekly and Monthly, so "QD" yields Quote|Daily|Weekly|Monthly.
        /// </summary>
        public static FieldTarget GetFieldTarget(string info)
        {
            FieldTarget target = FieldTarget.Empty;
            foreach (var charc in info.ToCharArray())
            {
                switch (charc)
                {
                    case 'Q':
                        target = target | FieldTarget.Quote;
                        break;
                    case 'T':
                        target = target | FieldTarget.Tick;
                        break;
                    case 'I':
                        target = target | FieldTarget.Intraday;
                        break;
                    case 'D':
                        target = target | FieldTarget.Daily | FieldTarget.Weekly | FieldTarget.Monthly;
                        break;
                    case 'W':
                        target = target | FieldTarget.Weekly;
                        break;
                    case 'M':
                        target = target | FieldTarget.Monthly;
                        break;
                    case 'O':
                        target = target | FieldTarget.Option;
                        break;
                    case 'B':
                        target = target | FieldTarget.BSParam;
                        break;
                }
            }
            return target;
        }

        /// <summary>
        /// Codes match exactly and case-sensitively. "D", "T" and "DT" all give DateTime, and any
        /// unknown code, including null, gives object.
        /// </summary>
        public static Type GetValueType(string symbol)
        {
            switch (symbol)
            {
                case "S":
                    return typeof(string);

                case "D":
                    return typeof(DateTime);

                case "F":
                    return typeof(double);

                case "T":
                    return typeof(DateTime);

                case "B":
                    return typeof(bool);

                case "I32":
                    return typeof(int);

                case "I64":
                    return typeof(long);

                case "DT":
                    return typeof(DateTime);

                default:
                    return typeof(object);
            }
        }

        /// <summary>
        /// Returns the keys whose FieldTarget shares at least one bit with filter, and a null
        /// dictionary gives an empty sequence. types is tested with string.Contains, so it acts as
        /// a set of substrings: types "FS" keeps fields whose Type is "F" or "S". The result is
        /// lazy and reads the dictionary only when enumerated.
        /// </summary>
        public static IEnumerable<string> FilterPubFields(Dictionary<string, FieldDefinition> pubFieldList, FieldTarget filter, string types = null)
        {
            if (pubFieldList == null)
            {
                return Enumerable.Empty<string>();
            }
            if (string.IsNullOrEmpty(types))
            {
                return pubFieldList.Where(pair => (pair.Value.FieldTarget & filter) != 0).Select(pair => pair.Key);
            }
            return pubFieldList.Where(pair => (pair.Value.FieldTarget & filter) != 0 && types.Contains(pair.Value.Type)).Select(pair => pair.Key);
        }

        /// <summary>
        /// The display text is the short name, which is null for a definition built with the
        /// parameterless constructor until it is assigned.
        /// </summary>
        public override string ToString()
        {
            return ShortName;
        }
    }
}
