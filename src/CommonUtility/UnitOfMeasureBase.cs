using System;
using System.Linq;

namespace CommonUtility
{
    /// <summary>
    /// An item name with its units of measure, written "[cast]item[postfix]" where each bracket
    /// holds "currency/unit", or just a currency or a unit (told apart by the known currency codes),
    /// e.g. "Last[USD/BBL]" or "[EUR]Settle". status is false when the brackets do not parse; item
    /// then holds the whole text.
    /// </summary>
    public class UnitOfMeasureBase
    {
        public bool status;
        public string item;
        public string postfixCurrency;
        public string postfixUnit;
        public string castCurrency;
        public string castUnit;
        /// <summary>The item written back with its units, in the form above.</summary>
        public string itemWithUoM;

        public bool hasPostfixCurrency { get { return !string.IsNullOrWhiteSpace(postfixCurrency); } }
        public bool hasPostfixUnit { get { return !string.IsNullOrWhiteSpace(postfixUnit); } }
        public bool hasCurrency { get { return hasPostfixCurrency || !string.IsNullOrWhiteSpace(castCurrency); } }
        public bool hasUnit { get { return hasPostfixUnit || !string.IsNullOrWhiteSpace(castUnit); } }

        protected UnitOfMeasureBase()
        {
        }

        public UnitOfMeasureBase(string itemNameExtended)
        {
            item = itemNameExtended;
            itemWithUoM = itemNameExtended;
            if (string.IsNullOrWhiteSpace(itemNameExtended))
                return;

            string rest = itemNameExtended.Trim();
            if (rest.StartsWith(ConstantsUoM.beginUoM))
            {
                int end = rest.IndexOf(ConstantsUoM.endUoM, StringComparison.Ordinal);
                if (end < 0)
                    return;
                splitForexAndUnit(rest.Substring(1, end - 1), out castCurrency, out castUnit);
                rest = rest.Substring(end + 1);
            }
            if (rest.EndsWith(ConstantsUoM.endUoM))
            {
                int begin = rest.LastIndexOf(ConstantsUoM.beginUoM, StringComparison.Ordinal);
                if (begin < 0)
                    return;
                splitForexAndUnit(rest.Substring(begin + 1, rest.Length - begin - 2), out postfixCurrency, out postfixUnit);
                rest = rest.Substring(0, begin);
            }
            if (rest.Contains(ConstantsUoM.beginUoM) || rest.Contains(ConstantsUoM.endUoM))
                return;

            item = rest;
            status = true;
            itemWithUoM = createForexAndUnit(castCurrency, castUnit) + item + createForexAndUnit(postfixCurrency, postfixUnit);
        }

        public UnitOfMeasureBase(string item, string postfixCurr, string postfixUnit, string castCurr = null, string castUnit = null)
        {
            this.item = item;
            this.postfixCurrency = postfixCurr;
            this.postfixUnit = postfixUnit;
            this.castCurrency = castCurr;
            this.castUnit = castUnit;
            status = true;
            itemWithUoM = createForexAndUnit(castCurrency, castUnit) + item + createForexAndUnit(postfixCurrency, postfixUnit);
        }

        /// <summary>"[currency/unit]", "[currency]", "[unit]", or "" when both are empty.</summary>
        protected static string createForexAndUnit(string currency, string unit)
        {
            bool hasCurr = !string.IsNullOrWhiteSpace(currency);
            bool hasUnit = !string.IsNullOrWhiteSpace(unit);
            if (!hasCurr && !hasUnit)
                return string.Empty;
            string inner = hasCurr && hasUnit ? currency + ConstantsUoM.forexAndUnitSeparator + unit : (hasCurr ? currency : unit);
            return ConstantsUoM.beginUoM + inner + ConstantsUoM.endUoM;
        }

        private static void splitForexAndUnit(string text, out string currency, out string unit)
        {
            currency = null;
            unit = null;
            int separator = text.IndexOf(ConstantsUoM.forexAndUnitSeparator, StringComparison.Ordinal);
            if (separator >= 0)
            {
                currency = emptyToNull(text.Substring(0, separator));
                unit = emptyToNull(text.Substring(separator + 1));
            }
            else if (isCurrency(text))
                currency = emptyToNull(text);
            else
                unit = emptyToNull(text);
        }

        private static bool isCurrency(string code)
        {
            var currencies = UnitsfMeasureCollection.Instance.myAllCurrencies;
            return currencies != null && currencies.Any(c => string.Equals(c.code, code.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        private static string emptyToNull(string s)
        {
            return string.IsNullOrWhiteSpace(s) ? null : s.Trim();
        }
    }
}
