/*
 * IPARequest holds the symbols, fields and result callback of one request. IPASymbol turns the raw
 * text of one input row into typed values, using a fallback instead of failing when the text does
 * not parse: NaN for numbers, today's date for the settlement date, PriceClean for the input type
 * and false for Calculate.
 */
using System;

namespace DORLABEX.IPA.Data
{
    // these classes simple hold predict retrieval parameter information
    public class IPARequest : DORLABEX.IPA.Interfaces.IIPARequest
    {
        /// <summary>
        /// Stores the given array references and callback as they are.
        /// </summary>
        public IPARequest(DORLABEX.IPA.Interfaces.IIPASymbol[] symbols, DORLABEX.IPA.Interfaces.IIPAField[] fields, Action<int, string, string[,]> callback)
        {
            Symbols = symbols;
            Fields = fields;
            Callback = callback;
        }

        public DORLABEX.IPA.Interfaces.IIPAField[] Fields { get; private set; }
        public DORLABEX.IPA.Interfaces.IIPASymbol[] Symbols { get; private set; }
        public Action<int, string, string[,]> Callback { get; private set; }
    }

    public class IPASymbol : DORLABEX.IPA.Interfaces.IIPASymbol
    {
        public IPASymbol(string name, string date, string type, string price, string calculate, string quantityType = "M", string quantity = "")
        {
            Symbol = name;

            // "M" (the 5-part form's default) and unknown text give a market value quantity.
            QuantityType = DORLABEX.IPA.Extensions.ToQuantityType(quantityType.Trim()) ?? DORLABEX.IPA.Interfaces.EIPAQuantityType.MarketValue;
            // The default empty quantity, or any text that does not parse under the invariant
            // culture, gives NaN; "1.5" gives 1.5, but "1,5" fails because thousands separators
            // are not allowed, so it also gives NaN.
            Quantity = double.TryParse(quantity, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var qty) ? qty : double.NaN;

            DateTime dt;
            // Only exactly eight digits in year, month, day order are accepted; empty or other
            // forms fall back to today's date at midnight.
            if (DateTime.TryParseExact(date, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt))
                SettlementDate = dt;
            else
                SettlementDate = DateTime.Today;

            // Trimming and uppercasing first means " ytm " matches YieldToMaturity; any unmatched
            // text, empty included, ends up as PriceClean, the same as "P".
            type=type.Trim().ToUpperInvariant();
            if (type == "P" || type == "PRICE")
            {
                InputType = DORLABEX.IPA.Interfaces.EIPAInputType.PriceClean;
            }
            else if(type == "YTM" || type == "YIELD TO MATURITY")
            {
                InputType = DORLABEX.IPA.Interfaces.EIPAInputType.YieldToMaturity;
            }
            else if (type == "YTW" || type == "YIELD TO WORST")
            {
                InputType = DORLABEX.IPA.Interfaces.EIPAInputType.YieldToWorst;
            }
            else if (type == "CEP BID" || type == "CEP_BID")
            {
                InputType = DORLABEX.IPA.Interfaces.EIPAInputType.CepBid;
            }
            else if (type == "CEP MID" || type == "CEP_MID")
            {
                InputType = DORLABEX.IPA.Interfaces.EIPAInputType.CepMid;
            }
            else 
            {
                InputType = DORLABEX.IPA.Interfaces.EIPAInputType.PriceClean;
            }

            double pr;
            // Invariant culture, so "99.5" gives 99.5 whatever the machine's locale; empty or
            // non-numeric text gives NaN.
            if (double.TryParse(price, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out pr))
            {
                InputValue = pr;
            }
            else
            {
                InputValue = double.NaN;
            }

            // Only the first non-space character counts, case-insensitively: "true", "Yes" and "y"
            // give true, while "", "false" and "1" give false.
            string calc = calculate.Trim();
            Calculate = calc.Length > 0 && 
                        (Char.ToUpperInvariant(calc[0]) == 'T' || Char.ToUpperInvariant(calc[0]) == 'Y');
        }

        public bool Calculate { get; private set; }
        public DORLABEX.IPA.Interfaces.EIPAInputType InputType { get; private set; }
        public double InputValue { get; private set; }
        public DORLABEX.IPA.Interfaces.EIPAQuantityType QuantityType { get; private set; }
        public double Quantity { get; private set; }
        public DateTime SettlementDate { get; private set; }
        public string Symbol { get; private set; }
    }
}
