/*
 * Decides how empty values are shown in cells, either by wrapping a formula in an outer worksheet
 * function or by replacing the value itself. An option string is read only by its first character,
 * ignoring case: '0' means zero, 'N' means "#N/A", and anything else leaves the input as it is.
 * The overloads that take a params view first pick an option: the view's own null-display setting,
 * or the plugin-wide one when that is null. They then decode it and choose by field type. Text and
 * date fields use the specific value, while numeric fields use the common value, except listed
 * volume fields, which can be forced to zero. StripAnyWrapper removes these wrappers from formula
 * text.
 */
using System;

using XL.Common;
using XL.Core.Block.Components;
using XL.Core.Block.Interfaces;
using DORLABEX.Base;
using DORLABEX.Common;

namespace XL.Services
{
    public class XLNullDisplay
    {
        /// <summary>
        /// Only the first character counts, so "n/a" gives the NA wrapper, while "zero" starts with
        /// 'Z' and returns fn unwrapped.
        /// </summary>
        public static XLFunction BuildWrapper(XLFunction fn, string option)
        {
            if (string.IsNullOrEmpty(option))
                return fn;
            switch (char.ToUpper(option[0]))
            {
                case '0': return BuildZeroWrapper(fn);
                case 'N': return BuildNAWrapper(fn);
            }
            return fn;
        }
        public static XLFunction BuildWrapper(XLFunction fn, IXLBaseParamsView pView, string fldName, Type fldType)
        {
            string option = pView.Base.NullDisplay.Value ?? CommonPluginSettings.CurrentSettings.NullDisplay;
            if(CommonPluginSettings.IsDefaultNullDisplay(option))
                return fn;
            // An option that cannot be decoded leaves the formula unwrapped rather than failing.
            if (!CommonPluginSettings.DecodeNullDisplayOptions(option,
                out bool specificVolumeValues,
                out string specificValue,
                out string commonValue))
                return fn;
            // Text and date fields follow the specific value from the decoded option.
            if (fldType == typeof(string) || fldType == typeof(CU.Date) || fldType == typeof(DateTime))
                return BuildWrapper(fn, specificValue);
            if (fldType == typeof(double) || fldType == typeof(int) || fldType == typeof(long))
            {
                // When the flag is set, a field listed in ZeroFields.VolumeFields gets the zero
                // wrapper whatever the common value says.
                if (specificVolumeValues && ZeroFields.VolumeFields.Contains(fldName))
                    return BuildZeroWrapper(fn);
                return BuildWrapper(fn, commonValue);
            }
            // incompatible types
            return fn;
        }
        /// <summary>
        /// Same first-character rule as the XLFunction overload, but it produces formula text,
        /// using the builder's own text when no wrapper applies.
        /// </summary>
        internal static string BuildWrapper(XLFunctionBuilder builder, string option)
        {
            if (string.IsNullOrEmpty(option))
                return builder.ToString();
            switch (char.ToUpper(option[0]))
            {
                case '0': return BuildZeroWrapper(builder);
                case 'N': return BuildNAWrapper(builder);
            }
            return builder.ToString();
        }
        /// <summary>
        /// Same selection as the XLFunction overload with a params view, including the volume-field
        /// rule, but the result is formula text.
        /// </summary>
        internal static string BuildWrapper(XLFunctionBuilder builder, IXLBaseParamsView pView, string fldName, Type fldType)
        {
            string option = pView.Base.NullDisplay.Value ?? CommonPluginSettings.CurrentSettings.NullDisplay;
            if(CommonPluginSettings.IsDefaultNullDisplay(option))
                return builder.ToString();
            if (!CommonPluginSettings.DecodeNullDisplayOptions(option,
                out bool specificVolumeValues,
                out string specificValue,
                out string commonValue))
                return builder.ToString();
            if (fldType == typeof(string) || fldType == typeof(CU.Date) || fldType == typeof(DateTime))
                return BuildWrapper(builder, specificValue);
            if (fldType == typeof(double) || fldType == typeof(int) || fldType == typeof(long))
            {
                if (specificVolumeValues && ZeroFields.VolumeFields.Contains(fldName))
                    return BuildZeroWrapper(builder);
                return BuildWrapper(builder, commonValue);
            }
            // incompatible types
            return builder.ToString();
        }
        /// <summary>
        /// Only null and the empty string count as empty; a zero, a DateTime or a whitespace string
        /// are real values and pass through.
        /// </summary>
        private static bool isEmptyValue(object value)
        {
            if (value == null)
                return true;
            return value is string s && string.IsNullOrEmpty(s);
        }
        /// <summary>
        /// Unlike the wrapper builders, an empty value never comes back unchanged here: an empty or
        /// unknown option turns it into the empty string. The '0' option returns the boxed integer
        /// 0, not a double.
        /// </summary>
        public static object FormatValue(object value, string option)
        {
            if (!isEmptyValue(value))
                return value;
            if (string.IsNullOrEmpty(option))
                return string.Empty;
            switch (char.ToUpper(option[0]))
            {
                case '0': return 0;
                case 'N': return "#N/A";
            }
            return string.Empty;
        }
        /// <summary>
        /// Unlike the string-option overload, this one hands back the original value, which may
        /// still be null, when the option is the default, cannot be decoded or the field type is
        /// not handled.
        /// </summary>
        internal static object FormatValue(object value, IXLBaseParamsView pView, string fldName, Type fldType)
        {
            if (!isEmptyValue(value))
                return value;
            string option = pView.Base.NullDisplay.Value ?? CommonPluginSettings.CurrentSettings.NullDisplay;
            if(CommonPluginSettings.IsDefaultNullDisplay(option))
                return value;
            if (!CommonPluginSettings.DecodeNullDisplayOptions(option,
                out bool specificVolumeValues,
                out string specificValue,
                out string commonValue))
                return value;
            if (fldType == typeof(string) || fldType == typeof(CU.Date) || fldType == typeof(DateTime))
                return FormatValue(value, specificValue);
            if (fldType == typeof(double) || fldType == typeof(int) || fldType == typeof(long))
            {
                // A volume field returns a literal 0 directly, skipping the common value.
                if (specificVolumeValues && ZeroFields.VolumeFields.Contains(fldName))
                    return 0;
                return FormatValue(value, commonValue);
            }
            // incompatible types
            return value;
        }
        /// <summary>
        /// Enum members other than Zero and NA turn an empty value into the empty string.
        /// </summary>
        public static object FormatValue(object value, ENullDisplayOption option)
        {
            if (!isEmptyValue(value))
                return value;
            switch (option)
            {
                case ENullDisplayOption.Zero: return 0;
                case ENullDisplayOption.NA: return "#N/A";
            }
            return string.Empty;
        }

        public static XLFunction BuildZeroWrapper(XLFunction fn)
        {
            return new XLFunction("ICEZero", fn);
        }
        public static XLFunction BuildNAWrapper(XLFunction fn)
        {
            return new XLFunction("ICENA", fn);
        }
        /// <summary>
        /// The builder forms wrap the inner builder as the single parameter of the outer function
        /// and return the finished text.
        /// </summary>
        internal static string BuildNAWrapper(XLFunctionBuilder innerBuilder)
        {
            return XLFunctionBuilder.Begin("ICENA").AppendParam(innerBuilder).ToString();
        }
        internal static string BuildZeroWrapper(XLFunctionBuilder innerBuilder)
        {
            return XLFunctionBuilder.Begin("ICEZERO").AppendParam(innerBuilder).ToString();
        }
        /// <summary>
        /// Compares with the invariant culture and ignores case.
        /// </summary>
        private static bool isNameMatch(string name1, string name2)
        {
            return string.Equals(name1, name2, StringComparison.InvariantCultureIgnoreCase);

        }
        /// <summary>
        /// Returns false when no names are passed.
        /// </summary>
        public static bool isAnyNameMatch(string name, params string[] names)
        {
            for (int i = 0; i < names.Length; i++)
                if (isNameMatch(name, names[i]))
                    return true;
            return false;
        }
        /// <summary>
        /// Removes at most one layer of each wrapper, NA first. So "=ICENA(ICEZERO(x))" becomes
        /// "=x", but "=ICEZERO(ICENA(x))" becomes "=ICENA(x)".
        /// </summary>
        public static string StripAnyWrapper(string formula)
        {
            formula = stripWrapper(formula, "ICENA");
            formula = stripWrapper(formula, "ICEZERO");
            return formula;
        }
        /// <summary>
        /// Trims the function name plus "=" and "(" from the left and one ")" from the right:
        /// "=ICENA(A1)" loses 7 characters on the left, leaving "A1)", then "A1", and the result is
        /// "=A1".
        /// </summary>
        private static string stripWrapper(string formula, string fnName)
        {
            CU.StrView s = formula;
            if (s.StartsWith("=" + fnName + "(", true) && s.EndsWith(")", false))
            {
                s = s.TrimLeft(fnName.Length + 2).TrimRight(1);
                return "=" + s.ToString();
            }
            // The "@" form needs one extra character trimmed, so the left cut is the name length
            // plus 3.
            if (s.StartsWith("=@" + fnName + "(", true) && s.EndsWith(")", false)) // in case of events
            {
                s = s.TrimLeft(fnName.Length + 3).TrimRight(1);
                return "=" + s.ToString();
            }
            return formula;
        }
    }
}
