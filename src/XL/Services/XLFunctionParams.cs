/*
 * Defines rules that decide whether a parameter value is written into a formula, and how values
 * are formatted and parsed. Each IRule appends through an XLFunctionBuilder as a quoted Name=value
 * argument and leaves out values that match their default. GetBaseRuleSet returns the eight rules
 * for the shared base parameters in a fixed order, and their arguments appear in that order when
 * the rules are applied in sequence. XLFnParamRuleUtil parses text into a typed value and supports
 * only bool.
 */
using CU;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using System;

namespace XL.Services
{
    /// <summary>
    /// Skips a value equal to the one given at construction, compared with the value's IEquatable
    /// Equals.
    /// </summary>
    abstract class XLFnParamRuleBase_SkipValue<TValue> : XLFnParamRuleBase<TValue>
        where TValue : IEquatable<TValue>
    {
        private TValue mySkipValue;

        public XLFnParamRuleBase_SkipValue(string name, TValue skipValue)
            : base(name)
        {
            mySkipValue = skipValue;
        }

        protected override bool ShouldSkip(TValue value) => mySkipValue.Equals(value);
    }

    static class XLFnParamRuleUtil
    {
        private static bool isType<T1, T2>() => typeof(T1) == typeof(T2);
        /// <summary>
        /// The conversion goes through object so the compiler accepts it between unrelated type
        /// parameters. At run time it succeeds when TDst and TSrc are the same type, which TryParse
        /// checks before calling it.
        /// </summary>
        private static TDst cast<TDst, TSrc>(TSrc value) => (TDst)(object)value;

        private static bool isBool<T>() => isType<T, bool>();
        private static bool tryParseBool<T>(StrView s, out T value)
        {
            var result = StrUtil.VBool.ReadValue(ref s, out var strValue);
            value = cast<T, bool>(strValue);
            return result;
        }

        /// <summary>
        /// Only bool is supported; any other T gets its default value and false, without reading
        /// the text.
        /// </summary>
        internal static bool TryParse<T>(StrView s, out T value)
        {
            if (isBool<T>())
            {
                return tryParseBool(s, out value);
            }
            else
            {
                value = default(T);
                return false;
            }
        }
    }

/// <summary>
/// Base for request parameter rules that read, set and clear one typed value on a request and its
/// view, with every member left to derived classes.
/// </summary>
internal abstract class XLRequestParamRuleBase<TRq, TRqView, TValue> : IXLRqParamRule<TRq, TRqView, TValue>
{
    //  Interface methods

    public abstract void ClearValue(TRq rq);
    public abstract void SetValue(TRq rqView, TValue value);
    public abstract bool TryGetValue(TRqView rqView, out TValue value);

    protected XLRequestParamRuleBase()
    {
    }
}

    internal class XLFunctionParamRule_Bool : XLFnParamRuleBase<bool>
    {
        private readonly bool DefaultValue;
        private readonly bool IsFixedValue;

        public XLFunctionParamRule_Bool(string name, bool defaultValue, bool isFixedValue = false)
            : base(name)
        {
            DefaultValue = defaultValue;
            IsFixedValue = isFixedValue;
        }

        /// <summary>
        /// A fixed rule never writes its parameter; otherwise only a value that differs from the
        /// default is written.
        /// </summary>
        protected override bool ShouldSkip(bool value) => IsFixedValue || value == DefaultValue;
        protected override string StrValue(bool value) => value ? "true" : "false";
        /// <summary>
        /// Matching is by prefix, case-insensitive and checked for true first, so "TRUE" and
        /// "trueX" both give true. Any other text returns false and the default value.
        /// </summary>
        protected override bool TryParse(StrView s, out bool value)
        {
            if (s.StartsWith("true", ignoreCase: true))
            {
                value = true;
                return true;
            }

            if (s.StartsWith("false", ignoreCase: true))
            {
                value = false;
                return true;
            }

            value = DefaultValue;
            return false;
        }
    }

    internal class XLFunctionParamRule_NullableInt : XLFnParamRuleBase<int?>
    {
        public XLFunctionParamRule_NullableInt(string name) : base(name)
        {
        }

        /// <summary>
        /// Null values are skipped, which lets StrValue read .Value without a null check.
        /// </summary>
        protected override bool ShouldSkip(int? value) => !value.HasValue;
        protected override string StrValue(int? value) => value.Value.ToString();
        /// <summary>
        /// On a successful read, value becomes the integer; otherwise it becomes null. The result
        /// reports whether a value was set.
        /// </summary>
        protected override bool TryParse(StrView s, out int? value) => (StrUtil.VInteger.ReadValue(ref s, out var strValue) ? value = strValue : value = null).HasValue;

    }

    static partial class XLFunctionParam
    {
        /// <summary>
        /// Creates new rule instances on each call. Only IsSnapshotRule takes the snapshot
        /// settings; the other seven need no arguments.
        /// </summary>
        public static IBaseParamsRule[] GetBaseRuleSet(bool isSnapshotDefault, bool isSnapshotFixed = false)
        {
            return new IBaseParamsRule[]
            {
                new IsSnapshotRule(isSnapshotDefault, isSnapshotFixed),
                new UseReferenceRule(),
                new PrecisionRule(),
                new PlotDirectionRule(),
                new ShowNARule(),
                new ShowZeroRule(),
                new OutputCellRule(),
                new ClearArrayRule(),
            };
        }


        public interface IRule<TValue>
        {
            void AppendTo(XLFunctionBuilder builder, TValue value);
        }

        public class IsSnapshotRule : IBaseParamsRule,
            IRule<XLBaseParamsView>
        {
            private const string Name = "IsSnapshot";

            private readonly bool myDefaultValue;
            private readonly bool myIsFixed;

            public IsSnapshotRule(bool defaultValue, bool isFixed = false)
            {
                myDefaultValue = defaultValue;
                myIsFixed = isFixed;
            }

            /// <summary>
            /// A fixed snapshot setting is never written; otherwise only a value different from the
            /// default is. A default of false with the value true gives IsSnapshot=true.
            /// </summary>
            public void AppendTo(XLFunctionBuilder builder, XLBaseParamsView rqView)
            {
                if (myIsFixed)
                {
                    return;
                }

                var value = rqView.IsSnapshot.Value;
                if (value == myDefaultValue)
                {
                    return;
                }

                builder.AppendNamedParam(Name, value);
            }
        }

        public class UseReferenceRule : IBaseParamsRule,
            IRule<XLBaseParamsView>
        {
            private const string Name = "UseReference";

            /// <summary>
            /// Only false is written, so true is the implied default and adds nothing.
            /// </summary>
            public void AppendTo(XLFunctionBuilder builder, XLBaseParamsView rqView)
            {
                var value = rqView.UseReference.Value;
                if (!value)
                {
                    builder.AppendNamedParam(Name, value);
                }
            }
        }

        public class PrecisionRule : IBaseParamsRule,
            IRule<XLBaseParamsView>
        {
            private const string Name = "Precision";

            public void AppendTo(XLFunctionBuilder builder, XLBaseParamsView rqView)
            {
                // Precision is written only when UsePrecision is set, whatever the precision value
                // is.
                if (rqView.UsePrecision.Value)
                {
                    var value = rqView.Precision.Value;
                    builder.AppendNamedParam(Name, value);
                }
            }
        }

        public class PlotDirectionRule : IBaseParamsRule,
            IRule<XLBaseParamsView>
        {
            private const string Name = "Plot";

            public void AppendTo(XLFunctionBuilder builder, XLBaseParamsView rqView)
            {
                // Left out when the plot matches the direction VerticalAsDefault implies; with
                // VerticalAsDefault false, a Vertical plot writes Plot=Vertical.
                var verticalDefault = rqView.VerticalAsDefault.Value;
                var plot = rqView.Plot.Value;
                if ((verticalDefault && plot == EPlotDirection.Vertical) || (!verticalDefault && plot == EPlotDirection.Horizontal))
                {
                    return;
                }

                builder.AppendNamedParam(Name, strValue(plot));
            }

            /// <summary>
            /// Every value other than Horizontal is written as Vertical.
            /// </summary>
            private static string strValue(EPlotDirection plot) => plot != EPlotDirection.Horizontal ? "Vertical" : "Horizontal";
        }

        public class ShowNARule : IBaseParamsRule, IRule<XLBaseParamsView>
        {
            private const string Name = "ShowNA";

            public void AppendTo(XLFunctionBuilder builder, XLBaseParamsView rqView)
            {
                // Written only when true, so false is the implied default.
                var value = rqView.ShowNA.Value;
                if (value)
                {
                    builder.AppendNamedParam(Name, value);
                }
            }
        }

        public class ShowZeroRule : IBaseParamsRule, IRule<XLBaseParamsView>
        {
            private const string Name = "ShowZero";

            public void AppendTo(XLFunctionBuilder builder, XLBaseParamsView rqView)
            {
                // Written only when true, so false is the implied default.
                var value = rqView.ShowZero.Value;
                if (value)
                {
                    builder.AppendNamedParam(Name, value);
                }
            }
        }

        public class OutputCellRule : IBaseParamsRule, IRule<XLBaseParamsView>
        {
            private const string Name = "OutputCell";

            public void AppendTo(XLFunctionBuilder builder, XLBaseParamsView rqView)
            {
                // A null or empty output cell adds nothing; any other text is written quoted as
                // OutputCell=text.
                var outputCell = rqView.OutputCell.Value;
                if (!string.IsNullOrEmpty(outputCell))
                {
                    builder.AppendNamedParam(Name, outputCell);
                }
            }
        }

        public class ClearArrayRule : IBaseParamsRule, IRule<XLBaseParamsView>
        {
            private const string Name = "ClearArray";

            public void AppendTo(XLFunctionBuilder builder, XLBaseParamsView rqView)
            {
                // A null or empty value adds nothing; any other text is written quoted as
                // ClearArray=text.
                var clearArray = rqView.ClearArray.Value;
                if (!string.IsNullOrEmpty(clearArray))
                {
                    builder.AppendNamedParam(Name, clearArray);
                }
            }
        }
    }
}
