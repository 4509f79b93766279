/*
 * Models the fixed set of quote-history aggregations as thirteen singleton instances of one class;
 * the private constructor means no other instance is made here. Each conversion method compares
 * references against those singletons in an if/else chain and returns null when nothing matches.
 * Equality, hashing and ordering all go through the Ordinal property, so Equals, GetHashCode and
 * CompareTo agree with one another. There are three string forms: display names from GetName,
 * upper-case long names from ToLongName and FromLongName, and short codes from Serialize,
 * Deserialize and GetShortName. FromShortName also parses counted codes such as "5T" and minute
 * counts such as "30".
 */
namespace com.dallezo.jmaf.charts {

    using CommonUtility;
    using System;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Defines all the supported aggregations for quote history. Has a similar capability to
    /// java.lang.Enum for enumerated types by defining a fixed number of singleton instances.
    /// If you need to create a new instance as a constant, add it to the bottom of the list of
    /// statics so they will always have unique values for a given ordinal.
    /// </summary>
    public class Aggregation : IComparable<Aggregation> {

        // No aggregation
        public static readonly Aggregation NONE = new Aggregation();

        // Tick data
        public static readonly Aggregation TICK = new Aggregation();

        // Raw intraday data
        public static readonly Aggregation INTRADAY = new Aggregation();

        // Raw daily data
        public static readonly Aggregation DAILY = new Aggregation();

        // Weekly
        public static readonly Aggregation WEEKLY = new Aggregation();

        // Monthly
        public static readonly Aggregation MONTHLY = new Aggregation();

        // Ticks per bar
        public static readonly Aggregation TICKSPERBAR = new Aggregation();

        // Seconds per bar
        public static readonly Aggregation SECONDSPERBAR = new Aggregation();

        // Volumes per bar
        public static readonly Aggregation VOLUMESPERBAR = new Aggregation();

        // Prices per bar
        public static readonly Aggregation PRICESPERBAR = new Aggregation();

        // Quarterly
        public static readonly Aggregation QUARTERLY = new Aggregation();

        // Yearly
        public static readonly Aggregation YEARLY = new Aggregation();

        // Range bar aggregation
        public static readonly Aggregation RANGEBAR = new Aggregation();


        /// <summary>
        /// Private, so the thirteen statics above are the only instances this class makes; the ==
        /// comparisons in the methods below are reference comparisons and rely on that.
        /// </summary>
        private Aggregation() { }

        /// <summary>
        /// Convenience utility to see if provided aggregation is DAILY or larger.
        /// </summary>
        public static bool IsDailyAndLarger(Aggregation a) {
            Param.Check(a != null);
            // The set is DAILY, WEEKLY, MONTHLY, QUARTERLY and YEARLY, whose ordinals are 3, 4, 5,
            // 10 and 11, so it cannot be written as an ordinal range check; TICK, INTRADAY,
            // RANGEBAR and the per-bar kinds give false.
            return a == DAILY || a == WEEKLY || a == MONTHLY || a == QUARTERLY || a == YEARLY;
        }

        /// <summary>
        /// Convenience utility to see if provided aggregation is WEEKLY or larger.
        /// </summary>
        public static bool IsWeeklyAndLarger(Aggregation a) {
            Param.Check(a != null);
            // The same set as IsDailyAndLarger without DAILY, ordinals 4, 5, 10 and 11.
            return a == WEEKLY || a == MONTHLY || a == QUARTERLY || a == YEARLY;
        }

        /// <summary>
        /// Shorthand method to convert any aggregation equal to one of the aggregation singletons into a user-friendly display name.
        /// </summary>
        public static string GetName(Aggregation a) {
            Param.Check(a != null);

            if (a == NONE) {
                return "None";
            }
            else if (a == TICK) {
                return "Tick";
            }
            else if (a == INTRADAY) {
                return "Intraday";
            }
            else if (a == DAILY) {
                return "Daily";
            }
            else if (a == WEEKLY) {
                return "Weekly";
            }
            else if (a == MONTHLY) {
                return "Monthly";
            }
            else if (a == QUARTERLY) {
                return "Quarterly";
            }
            else if (a == YEARLY) {
                return "Yearly";
            }
            else if (a == TICKSPERBAR) {
                return "Ticks Per Bar";
            }
            else if (a == SECONDSPERBAR) {
                return "Seconds Per Bar";
            }
            else if (a == VOLUMESPERBAR) {
                return "Volumes Per Bar";
            }
            else if (a == PRICESPERBAR) {
                return "Prices Per Bar";
            }
            else if (a == RANGEBAR) {
                return "Range Bar";
            }

            // Reached only by an instance that is none of the thirteen singletons.
            return null;
        }

        /// <summary>
        /// Shorthand method to convert any aggregation equal to one of the aggregation singletons into a user-friendly short name.
        /// </summary>
        public static string GetShortName(Aggregation a) {
            Param.Check(a != null);

            // These codes match Serialize for every singleton except NONE, which gets "N" here but
            // null from Serialize. FromShortName accepts none of "N", "I" or the two-letter codes,
            // so those must be read back with Deserialize.
            if (a == NONE) {
                return "N";
            }
            else if (a == TICK) {
                return "T";
            }
            else if (a == INTRADAY) {
                return "I";
            }
            else if (a == DAILY) {
                return "D";
            }
            else if (a == WEEKLY) {
                return "W";
            }
            else if (a == MONTHLY) {
                return "M";
            }
            else if (a == QUARTERLY) {
                return "Q";
            }
            else if (a == YEARLY) {
                return "Y";
            }
            else if (a == TICKSPERBAR) {
                return "TB";
            }
            else if (a == SECONDSPERBAR) {
                return "SB";
            }
            else if (a == VOLUMESPERBAR) {
                return "VB";
            }
            else if (a == PRICESPERBAR) {
                return "PB";
            }
            else if (a == RANGEBAR) {
                return "RB";
            }

            return null;
        }

        /// <summary>
        /// Convert from string of format e.g. "TICK", "DAILY" into a valid Aggregation. Returns null if no Aggregation
        /// can be deserialized from the given string.
        /// </summary>
        public static Aggregation FromLongName(string s) {
            // Comparisons ignore case under the current culture, so "daily" and "Daily" both give
            // DAILY. A null s matches no branch and yields null. There is no branch for NONE, just
            // as ToLongName has no long name for it.
            if ("TICK".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return TICK;
            }
            else if ("DAILY".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return DAILY;
            }
            else if ("WEEKLY".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return WEEKLY;
            }
            else if ("MONTHLY".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return MONTHLY;
            }
            else if ("QUARTERLY".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return QUARTERLY;
            }
            else if ("YEARLY".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return YEARLY;
            }
            else if ("INTRADAY".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return INTRADAY;
            }
            else if ("TICKS PER BAR".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return TICKSPERBAR;
            }
            else if ("SECONDS PER BAR".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return SECONDSPERBAR;
            }
            else if ("VOLUMES PER BAR".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return VOLUMESPERBAR;
            }
            else if ("PRICES PER BAR".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return PRICESPERBAR;
            }
            else if ("RANGE BAR".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return RANGEBAR;
            }

            return null;
        }

        /// <summary>
        /// Convert into a readable string format e.g. "TICK", "DAILY".
        /// </summary>
        public virtual string ToLongName() {
            // The strings here are exactly those FromLongName accepts, so
            // FromLongName(x.ToLongName()) returns x for every singleton except NONE, which yields
            // null.
            if (this == TICK) {
                return "TICK";
            }
            else if (this == DAILY) {
                return "DAILY";
            }
            else if (this == WEEKLY) {
                return "WEEKLY";
            }
            else if (this == MONTHLY) {
                return "MONTHLY";
            }
            else if (this == QUARTERLY) {
                return "QUARTERLY";
            }
            else if (this == YEARLY) {
                return "YEARLY";
            }
            else if (this == INTRADAY) {
                return "INTRADAY";
            }
            else if (this == TICKSPERBAR) {
                return "TICKS PER BAR";
            }
            else if (this == SECONDSPERBAR) {
                return "SECONDS PER BAR";
            }
            else if (this == VOLUMESPERBAR) {
                return "VOLUMES PER BAR";
            }
            else if (this == PRICESPERBAR) {
                return "PRICES PER BAR";
            }
            else if (this == RANGEBAR) {
                return "RANGE BAR";
            }

            return null;
        }

        /// <summary>
        /// Convert from string of format e.g. "T", "D" into a valid Aggregation, else returns null.
        /// </summary>
        public static Aggregation FromShortName(string s) {

            // Parsed up front but read only by the last branch; any non-integer, including null,
            // leaves k at -1 so that branch fails.
            int k;
            if (!int.TryParse(s, out k)) {
                k = -1;
            }

            // Return singletons.
            if ("Tick".Equals(s, StringComparison.CurrentCultureIgnoreCase) || "T".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return TICK;
            }
            else if ("D".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                // Single letters are checked before the count patterns. "T" alone is TICK, but
                // "TB" contains no digit, matches nothing below and returns null.
                return DAILY;
            }
            else if ("W".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return WEEKLY;
            }
            else if ("M".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return MONTHLY;
            }
            else if ("Q".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return QUARTERLY;
            }
            else if ("Y".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return YEARLY;
            }
            else if (Regex.IsMatch(s, @"(\d)+[tT]")) {
                return TICKSPERBAR;
            }
            else if (Regex.IsMatch(s, @"(\d)+[sS]")) {
                return SECONDSPERBAR;
            }
            else if (Regex.IsMatch(s, @"(\d)+[vV]")) {
                return VOLUMESPERBAR;
            }
            else if (Regex.IsMatch(s, @"(\d)+[pP]")) {
                return PRICESPERBAR;
            }
            else if (Regex.IsMatch(s, @"(\d(\.\d+)?)+[rR]")) {
                return RANGEBAR;
            }
            else if (k >= 1 && k <= 1440) { // Intraday minute aggregation (in minutes)
                return INTRADAY;
            }

            return null;
        }

        /// <summary>
        /// Serialize this aggregation as its short code string; Deserialize turns the code back into the aggregation.
        /// </summary>
        public virtual string Serialize() {

            // Codes here match Deserialize one to one. NONE has no branch and serializes as null,
            // which is also what ToString returns for it.
            if (this == TICK) {
                return "T";
            }
            else if (this == INTRADAY) {
                return "I";
            }
            else if (this == DAILY) {
                return "D";
            }
            else if (this == WEEKLY) {
                return "W";
            }
            else if (this == MONTHLY) {
                return "M";
            }
            else if (this == QUARTERLY) {
                return "Q";
            }
            else if (this == YEARLY) {
                return "Y";
            }
            else if (this == TICKSPERBAR) {
                return "TB";
            }
            else if (this == SECONDSPERBAR) {
                return "SB";
            }
            else if (this == VOLUMESPERBAR) {
                return "VB";
            }
            else if (this == PRICESPERBAR) {
                return "PB";
            }
            else if (this == RANGEBAR) {
                return "RB";
            }

            return null;
        }

        /// <summary>
        /// Deserialize a serialized aggregation as a string.
        /// </summary>
        public static Aggregation Deserialize(string s) {
            // Inverse of Serialize: Deserialize(x.Serialize()) returns x for each singleton but
            // NONE. Matching ignores case, so "tb" also gives TICKSPERBAR, and a null s returns
            // null.
            if ("T".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return TICK;
            }
            else if ("D".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return DAILY;
            }
            else if ("W".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return WEEKLY;
            }
            else if ("M".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return MONTHLY;
            }
            else if ("Q".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return QUARTERLY;
            }
            else if ("Y".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return YEARLY;
            }
            else if ("I".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return INTRADAY;
            }
            else if ("TB".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return TICKSPERBAR;
            }
            else if ("SB".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return SECONDSPERBAR;
            }
            else if ("VB".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return VOLUMESPERBAR;
            }
            else if ("PB".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return PRICESPERBAR;
            }
            else if ("RB".Equals(s, StringComparison.CurrentCultureIgnoreCase)) {
                return RANGEBAR;
            }

            return null;
        }

        /// <summary>
        /// Get the ordinal for this aggregation (0 to 12); returns -1 for anything that is not one of the singletons.
        /// </summary>
        public virtual int Ordinal {
            get {
                // Values do not follow declaration order: the per-bar kinds take 6 to 9, and
                // QUARTERLY, YEARLY and RANGEBAR take 10, 11 and 12. Equals, GetHashCode,
                // CompareTo and FromOrdinal all use these values, so changing one changes
                // equality, sorting and lookup.
                if (this == NONE) {
                    return 0;
                }
                else if (this == TICK) {
                    return 1;
                }
                else if (this == INTRADAY) {
                    return 2;
                }
                else if (this == DAILY) {
                    return 3;
                }
                else if (this == WEEKLY) {
                    return 4;
                }
                else if (this == MONTHLY) {
                    return 5;
                }
                else if (this == QUARTERLY) {
                    return 10;
                }
                else if (this == YEARLY) {
                    return 11;
                }
                else if (this == TICKSPERBAR) {
                    return 6;
                }
                else if (this == SECONDSPERBAR) {
                    return 7;
                }
                else if (this == VOLUMESPERBAR) {
                    return 8;
                }
                else if (this == PRICESPERBAR) {
                    return 9;
                }
                else if (this == RANGEBAR) {
                    return 12;
                }

                return -1;
            }
        }

        /// <summary>
        /// Convert an ordinal number into an aggregation.
        /// </summary>
        public static Aggregation FromOrdinal(int ordinal) {
            // Checks each singleton's Ordinal in turn. NONE is not among them, so 0 returns null,
            // as does any value outside 1 to 12. For example, 10 gives QUARTERLY and 6 gives
            // TICKSPERBAR.
            if (TICK.Ordinal == ordinal) {
                return TICK;
            }
            else if (DAILY.Ordinal == ordinal) {
                return DAILY;
            }
            else if (WEEKLY.Ordinal == ordinal) {
                return WEEKLY;
            }
            else if (MONTHLY.Ordinal == ordinal) {
                return MONTHLY;
            }
            else if (QUARTERLY.Ordinal == ordinal) {
                return QUARTERLY;
            }
            else if (YEARLY.Ordinal == ordinal) {
                return YEARLY;
            }
            else if (INTRADAY.Ordinal == ordinal) {
                return INTRADAY;
            }
            else if (TICKSPERBAR.Ordinal == ordinal) {
                return TICKSPERBAR;
            }
            else if (SECONDSPERBAR.Ordinal == ordinal) {
                return SECONDSPERBAR;
            }
            else if (VOLUMESPERBAR.Ordinal == ordinal) {
                return VOLUMESPERBAR;
            }
            else if (PRICESPERBAR.Ordinal == ordinal) {
                return PRICESPERBAR;
            }
            else if (RANGEBAR.Ordinal == ordinal) {
                return RANGEBAR;
            }

            return null;
        }

        public override bool Equals(object obj) {
            // Instances with equal ordinals are equal; since only the singletons exist, this gives
            // the same result as reference equality. A non-Aggregation object or null gives false.
            return (obj is Aggregation) ? Ordinal == ((Aggregation)obj).Ordinal : false;
        }

        public override int GetHashCode() {
            // Hashes the ordinal, so the hash stays consistent with Equals.
            return Ordinal.GetHashCode();
        }

        public virtual int CompareTo(Aggregation o) {
            // Sorts by ordinal, not by time span: PRICESPERBAR (9) sorts before QUARTERLY (10),
            // and MONTHLY (5) before TICKSPERBAR (6). The ordinals are small, so the subtraction
            // cannot overflow. A null o throws NullReferenceException.
            return (Ordinal - o.Ordinal);
        }

        public override string ToString() {
            // Returns the short code, which is null for NONE.
            return Serialize();
        }
    }
}
