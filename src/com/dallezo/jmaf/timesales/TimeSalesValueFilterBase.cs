/*
 * Filters time and sales ticks, keeping only those whose GetValue result lies within an inclusive
 * low and high bound. The FilterValue setter parses a text condition into those bounds, using
 * FormatDefinition when one is set and invariant-culture parsing otherwise. Setting
 * FormatDefinition parses the stored text again. Subclasses supply GetValue and may raise minExp,
 * which sets the step that turns strict comparisons into inclusive bounds.
 */
using System;
using System.Globalization;

using com.dallezo.jmaf.util;

namespace com.dallezo.jmaf.timesales
{
    /// <summary> Base class for all time&sales filters having  value range conditions.
    /// 
    /// </summary>
    public class TimeSalesValueFilterBase : ITimeSalesFilter
    {
        /// <summary> Returns value to be compared for current tick
        /// 
        /// </summary>
        /// <param name="timeSalesInfo">- current Time&Sales tick
        /// </param>
        /// <returns> value to compare
        /// </returns>
        protected internal virtual double GetValue(TimeSalesInfo timeSalesInfo)
        {
            return 0.0;
        }
        /// <summary> 
        /// 
        /// </summary>
        /// <param name="timeSalesInfo">tick to test
        /// </param>
        /// <param name="timeSalesProvider">- time&sales provider queue
        /// </param>
        /// <returns> true if filter pass
        /// </returns>
        public virtual bool IsCondition(TimeSalesInfo timeSalesInfo, TimeSalesProvider timeSalesProvider)
        {
            if (timeSalesInfo != null)
            {
                // With neither bound set, every tick passes without calling GetValue; this is also
                // the state after a condition fails to parse.
                if (Price.IsUndefined(myLowValue) && Price.IsUndefined(myHighValue))
                    return true; // no restrictions
                double value = GetValue(timeSalesInfo);
                if (Price.IsUndefined(value))
                    return false; // no value = no resaults
                bool result = true;
                // Both bounds are inclusive: low 10 and high 20 pass 10 and 20 and reject 20.5.
                if (Price.IsDefined(myLowValue))
                    result &= myLowValue <= value;
                if (Price.IsDefined(myHighValue))
                    result &= myHighValue >= value;
                return result;
            }
            else
                return false;
        }
        /// <summary> Sets value for filter and recalculates min/max values
        /// 
        /// </summary>
        /// <param name="value">allowed input format: [>=|>|<=|<]value
        /// e.g. 100 - equals 100
        /// >100 - more than 100
        /// <100 - less than 100
        /// >=bestbid <ask
        /// etc
        /// </param>
        public virtual string FilterValue
        {
            set
            {
                filterValue = value;
                // A null or blank condition is stored but leaves the previous bounds in place.
                if (value != null && !"".Equals(value.Trim()))
                {
                    myLowValue = myHighValue = Price.undefined;
                    // The && form needs text before the first &&, and each piece must start with
                    // >= or <=; other pieces are skipped. ">=10&&<=20" gives low 10 and high 20.
                    if (value.IndexOf("&&") > 0)
                    {
                        try
                        {
                            String[] borders = value.Split(new string[] { "&&" }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string border in borders)
                            {
                                if (border.StartsWith(">="))
                                {
                                    myLowValue = ParseDouble(border.Substring(2).Trim());
                                }
                                else if (border.StartsWith("<="))
                                {
                                    myHighValue = ParseDouble(border.Substring(2).Trim());
                                }
                            }
                        }
                        catch (Exception)
                        {
                            myLowValue = myHighValue = Price.undefined;
                        }
                    }
                    else
                    {
                        bool set = false;
                        try
                        {
                            // The order matters: ">=" is tested before ">" and "<=" before "<", so
                            // "&gt;=5" is not read as ">" followed by "=5". The first operator
                            // found anywhere in the text wins.
                            for (int i = 0; i < allowedOperators.Length; i++)
                            {
                                int index = value.IndexOf(allowedOperators[i]);
                                if (index >= 0)
                                {
                                    set = true;
                                    if (i == 0 || i == 1)
                                    {
                                        // Strict operators shift the bound by 1/minExp: with
                                        // minExp 100000, ">100" gives low 100.00001 and "<100"
                                        // gives high 99.99999, while the base default of 1 would
                                        // make ">100" a low of 101.
                                        myLowValue = ParseDouble(value.Substring(index + allowedOperators[i].Length)) + ((i == 1) ? 1.0 / minExp : 0.0);
                                        break;
                                    }
                                    else if (i == 2 || i == 3)
                                    {
                                        myHighValue = ParseDouble(value.Substring(index + allowedOperators[i].Length)) - ((i == 3) ? 1.0 / minExp : 0.0);
                                        break;
                                    }
                                    else if (i == 4)
                                    {
                                        // "=5" sets both bounds to 5, so only ticks whose value is
                                        // exactly 5 pass.
                                        myLowValue = myHighValue = ParseDouble(value.Substring(index + allowedOperators[i].Length));
                                        break;
                                    }
                                    else if (i == 5)
                                    {
                                        // The dash means a range: "10-20" gives low 10 and high
                                        // 20, "10-" sets only the low bound, and a leading dash as
                                        // in "-20" sets only the high bound.
                                        if (index > 0)
                                            myLowValue = ParseDouble(value.Substring(0, index));
                                        if (index < value.Length - 1)
                                            myHighValue = ParseDouble(value.Substring(index + allowedOperators[i].Length));
                                        break;
                                    }
                                }
                            }
                            if (!set)
                            {
                                // Text with no operator means equality, the same as with "=".
                                myLowValue = myHighValue = ParseDouble(value);
                            }
                        }
                        catch (Exception)
                        {
                            // Any parse failure clears both bounds, so a bad condition lets every
                            // tick through instead of none.
                            myLowValue = myHighValue = Price.undefined;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="str">double value represented as a string
        /// </param>
        /// <returns> parsed value
        /// </returns>
        protected internal virtual double ParseDouble(String str)
        {
            // Without a FormatDefinition the text is trimmed and read with invariant culture, so a
            // period is the decimal separator.
            if (formatDefinition == null)
                return Convert.ToDouble(str.Trim(), CultureInfo.InvariantCulture);
            else
                return formatDefinition.ParsePrice(str);
        }
        public virtual FormatDefinition FormatDefinition
        {
            get
            {
                return formatDefinition;
            }

            set
            {
                formatDefinition = value;
                // Reassigning the stored text re-parses the bounds with the new format, so the
                // condition and the format may be set in either order.
                FilterValue = filterValue;
            }
        }
       protected internal double myLowValue = Price.undefined;
        protected internal double myHighValue = Price.undefined;
        protected internal FormatDefinition formatDefinition;
        protected internal string filterValue;
        /// <summary>
        /// Divisor for the step added to or subtracted from strict bounds; subclasses may set it in
        /// their constructors.
        /// </summary>
        protected internal double minExp = 1.0;
        public TimeSalesValueFilterBase()
        {
        }
        /// <summary>
        /// Each operator's position selects its branch in the FilterValue setter, so reordering
        /// this array changes which branch handles which operator.
        /// </summary>
        private static string[] allowedOperators = new string[] { ">=", ">", "<=", "<", "=", "-" };
    }
}
