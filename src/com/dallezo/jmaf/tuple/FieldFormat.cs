/*
 * Maps a text key to one of a set of shared FieldFormat instances, which callers then use to
 * render a field of an ActiveRecord. Parse compares the key against fixed literals and returns the
 * matching static field. Each static field holds its own private nested subclass, and that
 * subclass overrides only the Format overloads it needs. The percent formats pass the record and
 * field to PercentValueFormatter. The price formats and decimalFull pass them to PriceFormatter,
 * and decimal2 passes them to DoubleFormatter. The other formats return an empty string from the
 * record overload. Because every key maps to one shared instance, two calls to Parse with the same
 * key return the same object.
 */
using System;
using com.dallezo.jmaf.util;

namespace com.dallezo.jmaf.tuple
{
    /// <summary>
    /// Named display formats selected by key; the base implementation returns "" or null, and each
    /// named format overrides only what it supports.
    /// </summary>
    public class FieldFormat
    {
        /// <summary>
        /// Each value is the character code of its letter, e.g. M_DAILY equals 'D' (68).
        /// </summary>
        public enum IntervalType
        {
            /// <summary>
            /// Casting a character to this enum, as in (IntervalType)'M', gives M_MONTHLY. A letter
            /// outside this set still casts without error, but it yields a value that has no name
            /// here.
            /// </summary>
            M_ANNUAL = 'A',
            M_DAILY = 'D',
            M_MONTHLY = 'M',
            M_HOURLY = 'H',
            M_HISTORICAL = 'I',
            S_NDFD_FORECAST = 'S',
            M_NDFD_FORECAST = 'F',
            L_NDFD_FORECAST = 'L'
        }

        /// <summary>
        /// Keys are case-sensitive exact matches; null, unknown keys and "pattern:" keys return
        /// null.
        /// </summary>
        public static FieldFormat Parse(string f)
        {
            // Equals is called on the literal, so a null f is simply unequal to each key and
            // reaches the final else without any exception.
            if ("langmanager".Equals(f))
            { 
                return languageManagerFormat;
            }
            else if ("shortdate".Equals(f))
            { 
                return shortDateFormat;
            }
            else if ("datetime".Equals(f))
            { 
                return datetimeFormat;
            }
            else if ("time".Equals(f))
            { 
                return timeFormat;
            }
            else if ("datetimetypebased".Equals(f))
            { 
                return dateTimeTypeBasedFormat;
            }
            else if ("percent2".Equals(f))
            {
                return percent2;
            }
            else if ("percent2_tf".Equals(f))
            {
                return percent2_tf;
            }
            else if ("price2".Equals(f))
            { 
                return price2;
            }
            else if ("priceFull".Equals(f))
            { 
                return priceFull;
            }
            else if ("decimal2".Equals(f))
            { 
                return decimal2;
            }
            else if ("decimalFull".Equals(f))
            { 
                return decimalFull;
            }
            else if ("integertype".Equals(f))
            { 
                return integerTypeFormat;
            }
            else if ("bamldollardecimal".Equals(f))
            { 
                return bamldollardecimal;
            }
            else if (f != null && f.StartsWith("pattern:"))
            {
                f.Substring(8).Replace("_COMMA_", ",").Replace("_SEMICOLON_", ";");
                return null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Base version renders every value as an empty string.
        /// </summary>
        public virtual string Format(ActiveRecord record, ActiveField field, FormatDefinition formatDefinition, bool showFullPricePrecision, int timeDisplayType, TimeZoneOffset timeZoneOffset)
        {
            return "";
        }

        /// <summary>
        /// Among the nested subclasses, only shortDateFormat overrides this object overload. Every
        /// other format returns null here.
        /// </summary>
        public virtual object Format(object value)
        {
            return null;
        }

        /// <summary>
        /// percent2 and percent2_tf currently produce identical output: percent with 2 decimals.
        /// </summary>
        public static FieldFormat percent2 = new FieldFormatAnonymousInnerClassHelper(); 

        /// <summary>
        /// This is a separate instance from percent2. Reference comparisons between the two are
        /// therefore false, even though their output matches.
        /// </summary>
        public static FieldFormat percent2_tf = new FieldFormatAnonymousInnerClassHelper2();

        /// <summary>
        /// price2 always ignores showFullPricePrecision; priceFull and decimalFull honour it.
        /// </summary>
        public static FieldFormat price2 = new FieldFormatAnonymousInnerClassHelper3();

        /// <summary>
        /// priceFull and decimalFull both forward the caller's showFullPricePrecision and
        /// formatDefinition to PriceFormatter unchanged.
        /// </summary>
        public static FieldFormat priceFull = new FieldFormatAnonymousInnerClassHelper4();

        /// <summary>
        /// decimal2 always asks DoubleFormatter for 2 decimals and ignores formatDefinition, the
        /// precision flag and the time settings.
        /// </summary>
        public static FieldFormat decimal2 = new FieldFormatAnonymousInnerClassHelper5();

        public static FieldFormat bamldollardecimal = new FieldFormatAnonymousInnerClassHelper6();

        public static FieldFormat decimalFull = new FieldFormatAnonymousInnerClassHelper7();

        /// <summary>
        /// languageManagerFormat, datetimeFormat and timeFormat all return an empty string from the
        /// record overload and null from the object overload.
        /// </summary>
        public static FieldFormat languageManagerFormat =new FieldFormatAnonymousInnerClassHelper8();

        public static FieldFormat shortDateFormat = new FieldFormatAnonymousInnerClassHelper9();

        public static FieldFormat datetimeFormat = new FieldFormatAnonymousInnerClassHelper10();

        public static FieldFormat timeFormat = new FieldFormatAnonymousInnerClassHelper11();

        /// <summary>
        /// May be null if the field name is not registered when the class loads; the date-time
        /// format retries the lookup.
        /// </summary>
        private static ActiveField intervalTypeField = StandardActiveFields.GetActiveFieldForName("IntervalType");

        /// <summary>
        /// This field is declared after intervalTypeField, but its subclass reads that field only
        /// when Format runs, so the order of the static initializers does not affect it.
        /// </summary>
        public static FieldFormat dateTimeTypeBasedFormat = new FieldFormatAnonymousInnerClassHelper12();

        /// <summary>
        /// Parse("integertype") therefore returns null.
        /// </summary>
        private static FieldFormat integerTypeFormat = null;

        /// <summary>
        /// Backs percent2. The record overload passes only the record and field on to
        /// PercentValueFormatter, together with the fixed arguments true and 2.
        /// </summary>
        private class FieldFormatAnonymousInnerClassHelper : FieldFormat
        {
            public override string Format(ActiveRecord record, ActiveField field, FormatDefinition formatDefinition, bool showFullPricePrecision, int timeDisplayType, TimeZoneOffset timeZoneOffset)
            {
                return PercentValueFormatter.Format(record, field, true, 2);
            }
        }

        /// <summary>
        /// Backs percent2_tf. Its body matches the percent2 subclass line for line.
        /// </summary>
        private class FieldFormatAnonymousInnerClassHelper2 : FieldFormat
        {
            public override string Format(ActiveRecord record, ActiveField field, FormatDefinition formatDefinition, bool showFullPricePrecision, int timeDisplayType, TimeZoneOffset timeZoneOffset)
            {
                return PercentValueFormatter.Format(record, field, true, 2);
            }
        }

        /// <summary>
        /// Backs price2. It hard-codes false for the precision argument, so two calls with
        /// different showFullPricePrecision values give the same string.
        /// </summary>
        private class FieldFormatAnonymousInnerClassHelper3 : FieldFormat
        {
            public override string Format(ActiveRecord record, ActiveField field, FormatDefinition formatDefinition, bool showFullPricePrecision, int timeDisplayType, TimeZoneOffset timeZoneOffset)
            {
                return PriceFormatter.Format(record, field, formatDefinition, false);
            }
        }

        /// <summary>
        /// Backs priceFull. It forwards the flag, so the caller's precision choice reaches
        /// PriceFormatter.
        /// </summary>
        private class FieldFormatAnonymousInnerClassHelper4 : FieldFormat
        {
            public override string Format(ActiveRecord record, ActiveField field, FormatDefinition formatDefinition, bool showFullPricePrecision, int timeDisplayType, TimeZoneOffset timeZoneOffset)
            {
                return PriceFormatter.Format(record, field, formatDefinition, showFullPricePrecision);
            }
        }

        /// <summary>
        /// Backs decimal2. The decimal count is fixed at 2 within this subclass.
        /// </summary>
        private class FieldFormatAnonymousInnerClassHelper5 : FieldFormat
        {
            public override string Format(ActiveRecord record, ActiveField field, FormatDefinition formatDefinition, bool showFullPricePrecision, int timeDisplayType, TimeZoneOffset timeZoneOffset)
            {
                return DoubleFormatter.Format(record, field, 2);
            }
        }

        /// <summary>
        /// Backs bamldollardecimal. The field is read from the record, but the returned string
        /// stays empty for any value.
        /// </summary>
        private class FieldFormatAnonymousInnerClassHelper6 : FieldFormat
        {
            public override string Format(ActiveRecord record, ActiveField field, FormatDefinition formatDefinition, bool showFullPricePrecision, int timeDisplayType, TimeZoneOffset timeZoneOffset)
            {
                string s = "";
                record.ReadField(field);
                return s;
            }
        }

        /// <summary>
        /// Backs decimalFull. Its body matches priceFull, so the two keys give the same output for
        /// the same arguments.
        /// </summary>
        private class FieldFormatAnonymousInnerClassHelper7 : FieldFormat
        {
            public override string Format(ActiveRecord record, ActiveField field, FormatDefinition formatDefinition, bool showFullPricePrecision, int timeDisplayType, TimeZoneOffset timeZoneOffset)
            {
                return PriceFormatter.Format(record, field, formatDefinition, showFullPricePrecision);
            }
        }

        private class FieldFormatAnonymousInnerClassHelper8 : FieldFormat
        {
            public override string Format(ActiveRecord record, ActiveField field, FormatDefinition formatDefinition, bool showFullPricePrecision, int timeDisplayType, TimeZoneOffset timeZoneOffset)
            {
                return "";
            }
        }

        /// <summary>
        /// Backs shortDateFormat. This is the only nested subclass that also overrides the object
        /// overload.
        /// </summary>
        private class FieldFormatAnonymousInnerClassHelper9 : FieldFormat
        {
            public override string Format(ActiveRecord record, ActiveField field, FormatDefinition formatDefinition, bool showFullPricePrecision, int timeDisplayType, TimeZoneOffset timeZoneOffset)
            {
                return "";
            }

            /// <summary>
            /// Only DateTime values become a short date in the current culture; anything else uses
            /// ToString, and a null value throws.
            /// </summary>
            public override object Format(object value)
            {
                // The exact type comparison accepts a boxed DateTime. A boxed DateTime? with a
                // value also passes, because boxing a nullable stores the underlying DateTime. A
                // string such as "abc" comes back unchanged through ToString.
                if (!(value.GetType() == typeof(DateTime)))
                {
                    return value.ToString();
                }
                return ((DateTime)value).ToShortDateString();
            }
        }

        private class FieldFormatAnonymousInnerClassHelper10 : FieldFormat
        {
            public override string Format(ActiveRecord record, ActiveField field, FormatDefinition formatDefinition, bool showFullPricePrecision, int timeDisplayType, TimeZoneOffset timeZoneOffset)
            {
                return "";
            }
        }

        private class FieldFormatAnonymousInnerClassHelper11 : FieldFormat
        {
            public override string Format(ActiveRecord record, ActiveField field, FormatDefinition formatDefinition, bool showFullPricePrecision, int timeDisplayType, TimeZoneOffset timeZoneOffset)
            {
                return "";
            }
        }

        /// <summary>
        /// Backs dateTimeTypeBasedFormat. It is the only format that depends on a field other than
        /// the one passed in.
        /// </summary>
        private class FieldFormatAnonymousInnerClassHelper12 : FieldFormat
        {
            public override string Format(ActiveRecord record, ActiveField field, FormatDefinition formatDefinition, bool showFullPricePrecision, int timeDisplayType, TimeZoneOffset timeZoneOffset)
            {
                // Caches the field on first successful lookup so later calls skip the name search.
                if (intervalTypeField == null)
                {
                    intervalTypeField = StandardActiveFields.GetActiveFieldForName("IntervalType");
                }
                // If the name is still not registered, the record is not touched at all, and the
                // method falls through to the empty result.
                if (intervalTypeField != null)
                {
                    record.ReadIntField(intervalTypeField);
                }
                return "";
            }
        }
    }
}
