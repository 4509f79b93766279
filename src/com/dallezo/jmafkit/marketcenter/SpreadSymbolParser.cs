/*
 * Recognises spread symbols (two legs joined by a colon), splits them into their leg record names,
 * and builds spread names in several forms, adjusted per root by a table read once from an
 * embedded resource. One lazily created shared instance loads that table in its constructor, and
 * every lookup method reads it through `spreadExceptions`. The table is keyed by root, and its
 * values hold a spread code plus three inversion flags. The code is appended before the colon, and
 * the flags can swap the legs. The static `Enabled` flag gates only the two recognition methods;
 * the builders run whether or not it is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using LanriLia.CommonUtils;
using RenviRio;

namespace com.dallezo.jmafkit.marketcenter {
    public class SpreadSymbolParser {
        public static bool Enabled = false;
        private static readonly Logger logger = LoggerFactory.GetLogger(typeof(SpreadSymbolParser));
        private static SpreadSymbolParser instance = null;

        /// <summary>
        /// Created on first access, so the resource is read then and not at type load; after
        /// `DisposeInstance` the next access builds a fresh instance and reads the resource again.
        /// </summary>
        public static SpreadSymbolParser Instance {
            get {
                if (instance == null) {
                    instance = new SpreadSymbolParser();
                }
                return instance;
            }
        }

        public static void DisposeInstance() {
            if(instance != null) {
                instance.spreadExceptions = null;
                instance.ignoreList = null;
            }                
            instance = null;
        }

        private const string FILE = "LanriLia.MQCode.com.dallezo.jmafkit.marketcenter.spreadExcs.txt";

        public enum spreadExCodes {
            SPREAD_CODE,
            SPREAD_NAME_INVERTED,
            SETTLE_CALC_INVERTED,
            SPREAD_CALC_INVERTED
        }

        private Dictionary<string, object[]> spreadExceptions;

        /// <summary>
        /// Matched against the trimmed, upper-cased symbol and anchored only at the start, so
        /// trailing text after a matching prefix is accepted.
        /// </summary>
        private readonly string regex = @"^\d*[a-zA-Z.]+\d*\s+((\d+\!{0,1})|([a-zA-Z]{1}\d+)|(\d+[a-zA-Z]{1}))(RT|IS){0,1}:\d*[a-zA-Z.]*\d*((\d+\!{0,1})|([a-zA-Z]{1}\d+)|(\d+[a-zA-Z]{1}))(\-[a-zA-Z]+)*";

        /// <summary>
        /// Stricter than `regex`: only single whitespace between root and month, and no bare
        /// numeric or "!" month forms.
        /// </summary>
        private readonly string regex2 = @"^\d*[a-zA-Z.]+\d*\s(([a-zA-Z]{1}\d+)|(\d+[a-zA-Z]{1})|([a-zA-Z]{1}\d+[a-zA-Z]*))(RT){0,1}:\d*[a-zA-Z.]+\d*(([a-zA-Z]{1}\d+)|(\d+[a-zA-Z]{1}))(\-[a-zA-Z]+)*";

        private readonly string regexServerSpread = @"^(\d*[a-zA-Z.]+)\d*(([a-zA-Z]{1}\d+)|(\d+[a-zA-Z]{1}))(\-[a-zA-Z]+)*";

        private const string ignoreRegexSeparator = ",";

        private string[] ignoreList;

        private const string spreadSeparator = ":";

        /// <summary>
        /// Group 2 is the left root and group 3 the left month, taken before the literal "IS:".
        /// Group 5 is the right root and group 6 is the right month, one letter and one or two
        /// digits. For "AB Z5IS:CDZ5" the groups are "AB", "Z5", "CD" and "Z5".
        /// </summary>
        private static string regexIntComm = @"^\s*((\S+)\s+(\S+))IS:((\S+)(\p{L}\d{1,2}))\s*$";

        private static Regex icRegex = new Regex(regexIntComm);

        private SpreadSymbolParser() {
            InitSpreadExceptions();
            // The single default pattern is unanchored, so any symbol containing a dash followed
            // by "agr" or "AGR" after at least one character is ignored.
            ignoreList = new string[] {
                ".+-(agr|AGR)"
            };
        }

        public virtual bool IsSpreadSymbol(string symbol) {
            // The checks are cheap rejections. Note that the ignore list sees the raw symbol,
            // before trimming and upper-casing.
            if (!Enabled) return false;
            if (symbol == null) return false;
            if (symbol.IndexOf(spreadSeparator) == -1) return false;            
            if(IsIgnoredSymbol(symbol)) return false;
            symbol = symbol.Trim().ToUpper();
                        
            if (string.IsNullOrEmpty(symbol)) return false;
            return Regex.IsMatch(symbol, regex);

        }

        public virtual bool IsServerSpread(string symbol) {
            if(!Enabled) return false;
            // Because `regex2` requires a colon, the short-circuit guarantees that index 1 of the
            // split exists when `regexServerSpread` is evaluated on the right leg.
            return ((symbol != null) && Regex.IsMatch(symbol, regex2) && Regex.IsMatch(symbol.Split(spreadSeparator, true)[1], regexServerSpread));
        }

        private bool IsIgnoredSymbol(string symbol) {
            bool ignored = false;
            for(int i = 0; i < ignoreList.Length; i++) {
                ignored = Regex.IsMatch(symbol, ignoreList[i]);
                if (ignored) {
                    break;
                }
            }
            return ignored;
        }

        /// <summary>
        /// Kada trazis za INTRACOMM spread simbol ICE parser, dobices nazad
        /// niz nizova kao normalan spread.
        /// </summary>
        public string[] GetLeftAndRightForSpreadSymbol(string symbol)
        {
            // Symbols in the "IS" form are split from the regex groups; everything else falls back
            // to splitting on the colon and whitespace.
            Match icMatch = icRegex.Match(symbol);
            if(icMatch.Success)
            {
                return GetLeftAndRightForSpreadSymbolIS(symbol, icMatch);
            }
            return GetLeftAndRightForSpreadSymbolOld(symbol);
        }


        public virtual string[] GetLeftAndRightForSpreadSymbolOld(string symbol) {
            // Assumes a colon and whitespace before it; a symbol without either makes the index 1
            // accesses throw. For "CL Z5:CLF6-X" the parts give left "CL", right "Z5" and spread
            // "CLF6-X".
            string[] spreadParts = symbol.Split(spreadSeparator, true);

            string spread = spreadParts[1].Trim();

            string[] lSymbolDataLeft = spreadParts[0].Split(@"\s+", true);
            string right = lSymbolDataLeft[1].Trim();

            string left = lSymbolDataLeft[0].Trim();

            // Copies the dash suffix of the right leg onto the left month, so "Z5" becomes "Z5-X"
            // and both legs carry the same modifier.
            if (spread.Contains("-")) {
                int index = spread.IndexOf("-");
                string modifier = spread.Substring(index);
                right += modifier;
            }

            // The input array is reused as the result: index 0 becomes the left leg record name
            // and index 1 the right leg record name.
            spreadParts[0] = CreateAdditionalSpreadRecordName(left, right);
            spreadParts[1] = CreateAdditionalSpreadRecordName(left, spread);

            return spreadParts;
        }

        /// <summary>
        /// Specifican slucaj je intercomm IS spread koji ima drugaciju formu nego normal spreadovi
        /// </summary>
        private string[] GetLeftAndRightForSpreadSymbolIS(string symbol, Match icMatch)
        {
            // Joined with a single space, so "AB Z5IS:CDZ5" yields {"AB Z5", "CD Z5"}.
            string left = icMatch.Groups[2].ToString() + " " + icMatch.Groups[3].ToString();
            string right = icMatch.Groups[5].ToString() + " " + icMatch.Groups[6].ToString();

            return new string[] { left, right };
        }

        private string CreateAdditionalSpreadRecordName(string name, string spread) {
            // Strips the root when the leg repeats it, so name "KE" with spread "KEH18" continues
            // with "H18".
            if (spread.StartsWith(name)) {
                spread = spread.Substring(name.Length);
            }
            string spreadName = CreateSpreadName(spread);

            // For a dashed name, a space is placed before the last digit run. For "ABC25X-AGR" the
            // last digit match is at index 3, giving "ABC 25X-AGR".
            if (spreadName.Matches(@"[a-zA-Z]+\d+[a-zA-Z]{1}(\-[a-zA-Z]+)")) {
                Match match = Regex.Match(spreadName, @"\d+", RegexOptions.Compiled);
                int spreadIndex = 0;
                while (match.Success) {
                    spreadIndex = match.Index;
                    match = match.NextMatch();
                }
                string before = spreadName.Substring(0, spreadIndex);
                string after = spreadName.Substring(spreadIndex);
                return before + " " + after;
            }

            // A space is placed before the last quarter marker, so "ABCQ225-X" becomes "ABC
            // Q225-X".
            if (spread.IsS2FSymbol() && spreadName.Matches(@"[a-zA-Z]+Q[1234]\d+(\-[a-zA-Z]+)")) {
                Match match = Regex.Match(spreadName, @"Q[1234]", RegexOptions.Compiled);
                int spreadIndex = 0;
                while (match.Success) {
                    spreadIndex = match.Index;
                    match = match.NextMatch();
                }
                string before = spreadName.Substring(0, spreadIndex);
                string after = spreadName.Substring(spreadIndex);
                return before + " " + after;
            }

            // Simboli u obliku rootMonthYear, primer KEH18
            if (spreadName.Matches(@"[a-zA-Z]{2,9}\d{1,2}(\-[a-zA-Z]+)*")) {
                // The space goes before the last month letter followed by digits. For "KEH18" the
                // only match starts at index 2, giving "KE H18". If nothing matches, the index
                // stays 0 and the result starts with a space.
                Match match = Regex.Match(spreadName, @"[F|G|H|J|K|M|N|Q|U|V|X|Z]\d{1,2}", RegexOptions.Compiled);
                int spreadIndex = 0;
                while (match.Success) {
                    spreadIndex = match.Index;
                    match = match.NextMatch();
                }
                string before = spreadName.Substring(0, spreadIndex);
                string after = spreadName.Substring(spreadIndex);
                return before + " " + after;
            }

            // Fallback when no pattern applies: the root is prefixed with a space, as in "KE" plus
            // "3!" giving "KE 3!".
            return name + " " + spreadName;
        }

        private string CreateSpreadName(string spreadPart) {
            // Purely numeric legs get a "!" marker ("3" becomes "3!"), and numeric legs with a
            // dash suffix get it before the dash ("3-AGR" becomes "3!-AGR").
            if (Regex.IsMatch(spreadPart, @"^\d+$")) {
                spreadPart += "!";
            } else
            if (Regex.IsMatch(spreadPart, @"^\d+(\-[a-zA-Z]+)")) {
                spreadPart = spreadPart.Replace("-", "!-");
            }
            // Every "RT" occurrence is removed, not only a trailing one, so "Z5RT" becomes "Z5".
            spreadPart = spreadPart.Replace("RT", "");
            return spreadPart;
        }

        public virtual string CreateMainSpreadRecordName(string spreadOriginal, string symbol1, string symbol2) {
            string[] b1SymbolData = symbol1.Split(@"\s+", true);
            string commodity1 = b1SymbolData[0];
            string month1 = b1SymbolData[1];
            // Only the first leg's month loses its dash suffix; the second month is used
            // unchanged.
            if (month1.Contains("-")) {
                month1 = month1.Substring(0, month1.IndexOf("-"));
            }
            string[] b2SymbolData = symbol2.Split(@"\s+", true);
            string commodity2 = b2SymbolData[0];
            string month2 = b2SymbolData[1];

            string separator = spreadSeparator;
            // The lookup is by exact, case-sensitive root. With a code "X" for "CL", legs "CL
            // Z5-AGR" and "CL F6" give "CL Z5X:CLF6".
            object[] spreadInfoHolder = spreadExceptions.ContainsKey(commodity1) ? spreadExceptions[commodity1] : null;
            if (spreadInfoHolder != null) {
                string spreadExtension = (string)spreadInfoHolder[(int)spreadExCodes.SPREAD_CODE];
                if (spreadExtension != null) {
                    separator = spreadExtension + separator;
                }
            }

            if (icRegex.IsMatch(spreadOriginal))
            {
                // In the "IS" form the marker sits before any spread code, as in "CL Z5ISX:CLF6".
                return commodity1 + " " + month1 + "IS" + separator + commodity2 + month2;
            }

            return commodity1 + " " + month1 + separator + commodity2 + month2;
        }

        public virtual string CreateMainServerSpreadRecordName(string mySymbol) {
            string commodity1 = mySymbol.Split(@"\s+", true)[0];
            object[] spreadInfoHolder = spreadExceptions.ContainsKey(commodity1) ? spreadExceptions[commodity1] : null;
            if (spreadInfoHolder != null) {
                string spreadExtension = (string)spreadInfoHolder[(int)spreadExCodes.SPREAD_CODE];
                // Skipped when the code already precedes the colon, which prevents doubling.
                // Otherwise `Replace` inserts the code before every colon in the symbol.
                if ((spreadExtension != null) && (!mySymbol.Contains(spreadExtension + spreadSeparator))) {
                    mySymbol = mySymbol.Replace(spreadSeparator, spreadExtension + spreadSeparator);
                }
            }

            return mySymbol;
        }


        private void InitSpreadExceptions() {
            // The dictionary is created before the read, so a failed or missing resource leaves it
            // empty or partly filled rather than null, and lookups then find no entry.
            this.spreadExceptions = new Dictionary<string, object[]>();
            try {
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(FILE);
                StreamReader sr = new StreamReader(stream);
                string line;
                while ((line = sr.ReadLine()) != null) {
                    // Lines starting with "#" or ";" are comments. The separator is chosen by
                    // precedence: tab, then comma, then pipe. Lines with none of these are
                    // skipped.
                    if (!line.StartsWith("#") && !line.StartsWith(";")) {
                        string[] parts = null;
                        if (line.Contains("\t")) {
                            parts = line.Split("\t", true);
                        } else if (line.Contains(",")) {
                            parts = line.Split(",", true);
                        } else if (line.Contains("|")) {
                            parts = line.Split("|", true);
                        }
                        if ((parts != null) && (parts.Length >= 2)) {
                            object[] spreadInfoHolder = new object[4];
                            // Field 1 is kept as the spread code string in slot 0. Fields 2 onward
                            // become booleans, true when they start with "Y", "T" or "1"; slots
                            // without a field stay null.
                            for (int i = 1; i < parts.Length; i++) {
                                string element = parts[i].Trim();
                                object code = null;
                                if (i == 1) {
                                    code = element;
                                } else if (element.StartsWith("Y") || element.StartsWith("T") || element.StartsWith("1")) {
                                    code = true;
                                } else {
                                    code = false;
                                }
                                spreadInfoHolder[i - 1] = code;
                            }
                            // Keys are not trimmed, and a later line with the same root replaces
                            // the earlier entry.
                            spreadExceptions[parts[0]] = spreadInfoHolder;
                        }
                    }
                }
                // Reached only on success; an exception skips the closes and is logged as a
                // warning instead of being rethrown.
                sr.Close();
                stream.Close();
                sr.Dispose();
                stream.Dispose();
            } catch (Exception e) {
                logger.warn("Error initializing spread exceptions: " + e.ToString());
            }


        }

        /**
         * Primer
         * left = MABU1
         * right = HABU2
         * result MABU1:HABU2
         */
        public virtual string GetSpreadMatrixSymbol(string left, string right) {

            // The root is the text before the first single space of the left leg. With inversion,
            // the right leg is used first.
            string commodity1 = left.Split(" ", true)[0];
            object[] spreadInfoHolder = this.spreadExceptions.ContainsKey(commodity1) ? this.spreadExceptions[commodity1] : null;
            string firstSymbol = left;
            string secondSymbol = right;
            if (spreadInfoHolder != null) {
                if (((bool?)spreadInfoHolder[(int)spreadExCodes.SPREAD_NAME_INVERTED] ?? false)) {
                    firstSymbol = right;
                    secondSymbol = left;
                }
            }

            // Only the first symbol loses its dash suffix. "ALF25X-AGR" with "BET 25X" gives
            // "ALF25X:BET25X", since spaces are removed only from the second symbol.
            if (firstSymbol.Contains("-")) {
                // remove the part after the last dash ex. ALF25X-AGR
                firstSymbol = firstSymbol.Substring(0, firstSymbol.LastIndexOf("-"));
            }

            StringBuilder resultBuilder = new StringBuilder(firstSymbol);
            resultBuilder.Append(spreadSeparator).Append(secondSymbol.Replace(" ", ""));
            return resultBuilder.ToString();
        }

        /**
         * Primer
         * BR 1!:2!
         */
        public virtual string GetSpreadCurveForwardSymbol(string root, int bang) {
            // Lookup uses the upper-cased root including any dash suffix, unlike the
            // case-sensitive lookups elsewhere.
            string rootKey = root.ToUpperInvariant();
            object[] spreadInfoHolder = this.spreadExceptions.ContainsKey(rootKey) ? this.spreadExceptions[rootKey] : null;

            // For bang 1 the legs are "1!" and "2!"; inversion swaps them to "2!:1!".
            string firstSymbolBang = bang.ToString() + "!";
            string secondSymbolBang = (bang + 1).ToString() + "!";
            string lastPart;
            if (spreadInfoHolder != null) {
                if (((bool?)spreadInfoHolder[(int)spreadExCodes.SPREAD_NAME_INVERTED] ?? false)) {
                    string tmp = firstSymbolBang;
                    firstSymbolBang = secondSymbolBang;
                    secondSymbolBang = tmp;
                }
            }

            lastPart = "";
            // A dashed root is split, and only the text up to the second dash is moved to the end.
            // Root "BR-AGR" with bang 3 gives "BR 3!:4!-AGR".
            if (root.Contains("-")) {
                string[] parts = root.Split("-", true);
                root = parts[0];
                lastPart = "-" + parts[1];
            }
            StringBuilder resultBuilder = new StringBuilder(root);
            resultBuilder.Append(" ").Append(firstSymbolBang).Append(spreadSeparator).Append(secondSymbolBang);
            resultBuilder.Append(lastPart);
            return resultBuilder.ToString();
        }

        /**
         * Vraca flagove za invert spread name, invert settle calc, invert spread calc
         */
        public virtual bool[] GetInvertedFlags(string mySymbol) {
            // Slots are name inversion, settle calculation inversion and spread calculation
            // inversion. A null table slot, or a missing root, reads as false.
            bool[] invertedFlags = new bool[3];

            string root = mySymbol.Split(@"\s+", true)[0];
            object[] spreadInfoHolder = this.spreadExceptions.ContainsKey(root) ? this.spreadExceptions[root] : null;
            if(spreadInfoHolder != null) {
                invertedFlags[0] = (bool?)spreadInfoHolder[(int)spreadExCodes.SPREAD_NAME_INVERTED] ?? false;
                invertedFlags[1] = (bool?)spreadInfoHolder[(int)spreadExCodes.SETTLE_CALC_INVERTED] ?? false;
                invertedFlags[2] = (bool?)spreadInfoHolder[(int)spreadExCodes.SPREAD_CALC_INVERTED] ?? false;
            } else {
                invertedFlags[0] = false;
                invertedFlags[1] = false;
                invertedFlags[2] = false;
            }

            return invertedFlags;
        }

        public virtual string GetSymbolExtension(string symbolName) {
            // Looks up by the exact name passed in, without splitting off a month, and returns the
            // stored code or null.
            object[] spreadInfoHolder = this.spreadExceptions.ContainsKey(symbolName) ? this.spreadExceptions[symbolName] : null;
            if ((spreadInfoHolder != null) && (spreadInfoHolder.Length > 0)) {
                return (string)spreadInfoHolder[(int)spreadExCodes.SPREAD_CODE];
            }
            return null;
        }
    }
}
