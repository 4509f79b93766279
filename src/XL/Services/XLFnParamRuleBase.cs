/*
 * Writes a typed value as a named function parameter through the builder, and reads it back from
 * text of the form name, '=', value; subclasses decide skipping, formatting and parsing.
 */
using System;

namespace XL.Services {
    internal abstract class XLFnParamRuleBase<TValue>: IXLFnParamRule<TValue> {
        protected abstract bool ShouldSkip(TValue value);
        protected abstract string StrValue(TValue value);
        protected abstract bool TryParse(CU.StrView s, out TValue value);

        protected XLFnParamRuleBase(string name) {
            Name = name;
        }

        public string Name { get; private set; }

        public void Write(XLFunctionBuilder fnBuilder, TValue value) {
            // Skipped values add nothing, so the parameter is left out of the output.
            if(ShouldSkip(value)) {
                return;
            }
            var s = StrValue(value);
            fnBuilder.AppendNamedParam(Name, s);
        }

        public bool Read(CU.StrView s, out TValue value) {
            // The value stays default whenever the name or the '=' is missing.
            value = default(TValue);
            if(!s.StartsWith(Name, true)) {
                return false;
            }

            // For name "sep" and text "sep=x", this leaves "=x", then "x" goes to TryParse.
            s = s.TrimLeft(Name.Length);
            if(!s.IsFront('=', false)) {
                return false;
            }

            s = s.TrimLeft(1);
            return TryParse(s.Trim(), out value);
        }
    }
}
