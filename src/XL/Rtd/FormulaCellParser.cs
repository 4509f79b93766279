/*
 * Builds a formula request from at least five arguments: encoded formulas at position 1, a key at
 * position 2, an optional symbol at position 3 and a bar at position 4. Validation sets flags in
 * order, and GetErrorText reports the first failed flag. The bar decides how the request is
 * located: either by date and time, or by bar index with formula index -1.
 */
using System;
using System.Globalization;
using System.Linq;
using CU.ShMem;
using DORLABEX.Base;

namespace XL.Rtd
{
    class FormulaCellParser : RtdTopicParser
    {
        public bool IsValid = true;

        private bool isValidCount = true;
        private bool isValidFormula = true;
        private bool isValidBar = true;
        private bool isValidKey = true;

        public XLFormulaCellValueParams Parse(string[] args)
        {
            this.Args = args;

            isValidCount = Count >= 5;
            if( isValidCount)
            {
                // Decoding happens before the '|'-separated items are checked, so the check
                // applies to the decoded formula text. It runs only when the count is valid,
                // because position 1 may not exist otherwise.
                Args[1] = TRemoteString.Decode( Args[1]);
                isValidFormula = NotNullOrEmptyItemsAt( 1, '|');
            }

            isValidKey = NotNullOrEmptyAt(2);

            IsValid = isValidCount && isValidFormula && isValidKey;
            if( !IsValid)
            {
                return null;
            }

            XLFormulaCellValueParams rq;
            
            string barText = StringAt( 4);

            DateTime barTime;
            // A date is tried first in the current culture and then in the invariant culture. Only
            // text that fails both is tried as an integer bar index.
            if( DateTime.TryParse( barText, out barTime) ||
                DateTime.TryParse( barText, CultureInfo.InvariantCulture, DateTimeStyles.None, out barTime))
            {
                rq = new XLFormulaCellValueParams();
                rq.DateTime.Set( barTime);
            }
            else
            {
                int barIndex;
                if( int.TryParse( barText, out barIndex))
                {
                    rq = new XLFormulaCellValueParams();
                    rq.BarIndex.Set(barIndex);
                    rq.FormulaIndex.Set(-1);
                }
                else
                {
                    IsValid = isValidBar = false;
                    return null;
                }
            }

            String symbol = StringAt(3);
            String key = StringAt(2);
            // The key is combined with a non-blank symbol: key "K1" with symbol "IBM" gives
            // "K1|IBM", while a blank symbol leaves the key as "K1".
            if( string.IsNullOrWhiteSpace( symbol))
            {
                rq.Key.Set( key);
            }
            else
            {
                rq.Key.Set( key + "|" + symbol);
            }

            
            string formula = StringAt(1);
            // Splits the formula text on '|', drops empty entries and trims each item, so "a |
            // b||c" becomes the three formulas "a", "b" and "c".
            rq.FormulaParams.Formulas.AppendRange( formula.Split( new[]{'|'}, StringSplitOptions.RemoveEmptyEntries).Select( it => it.Trim()));
            rq.FormulaParams.TimeSeriesParams.Base.IsSnapshot.Set( false);

            return rq;
        }

        public string GetErrorText()
        {
            if( !isValidCount)
            {
                return "Unexpected RTD arguments count";
            }

            if( !isValidFormula)
            {
                return "Missing Formula";
            }

            if( !isValidKey)
            {
                return "Missing Key";
            }

            if( !isValidBar)
            {
                return "Invalid BarTime/BarIndex";
            }
            return "OK";
        }
    }
}
