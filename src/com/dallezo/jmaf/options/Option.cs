/*
 * Holds one option contract: its symbol, expiration, strike, call or put type and an optional
 * underlier. An option can be built from typed values or from strings, and options are ordered by
 * expiration, then strike, then type.
 */
using System;

namespace com.dallezo.jmaf.options
{
    public class Option : IComparable
    {
        /// <summary>
        /// CompareTo compares type numerically, so CALL sorts before PUT.
        /// </summary>
        public const int CALL = 1;
        public const int PUT = 2;

        public readonly string symbol;
        public readonly DateTime expiration;
        public readonly double strikePrice;
        public readonly int type;
        public readonly string underlier;

        public Option(string symbol, DateTime expiration, double strikePrice, int type, string underlier = null)
        {
            this.symbol = symbol;
            this.expiration = expiration;
            this.strikePrice = strikePrice;
            this.type = type;
            this.underlier = underlier;
        }

        /// <summary>
        /// Parses the strike with the invariant culture, so "12.5" reads the same under any locale.
        /// A bad type or strike string throws, but a bad expiration string does not.
        /// </summary>
        public Option(string sType, string sStrike, string sUnderlier, string sSymbol, string sExpiration)
        {
            type = Convert.ToInt32(sType);
            strikePrice = Convert.ToDouble(sStrike, System.Globalization.CultureInfo.InvariantCulture);
            underlier = sUnderlier;
            symbol = sSymbol;
            expiration = StringToDateTime(sExpiration);
        }

        /// <summary>
        /// Accepts only the "MM/dd/yyyy" format, such as "03/15/2024"; any parse failure returns
        /// DateTime.MinValue instead of throwing.
        /// </summary>
        private DateTime StringToDateTime(string strDate)
        {
            DateTime tempDate = DateTime.MinValue;
            try
            {
                //DateTime to find the expiration
                tempDate = DateTime.ParseExact(strDate, "MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (System.Exception)
            {
            }

            return tempDate;
        }

        public override String ToString()
        {
            return "Option{symbol='" + symbol + "', expiration=" + expiration.ToString()
                   + ", strikePrice=" + strikePrice.ToString() + ", type=" + type.ToString() + '}';
        }

        /// <summary>
        /// Any object that is not an Option, null included, compares as 0.
        /// </summary>
        public int CompareTo(Object obj)
        {
            Option tempOption = obj as Option;
            if (tempOption != null)
            {
                if (!expiration.Equals(tempOption.expiration))
                {
                    return expiration.CompareTo(tempOption.expiration);
                }
                if (strikePrice != tempOption.strikePrice)
                {
                    return strikePrice.CompareTo(tempOption.strikePrice);
                }
                return type.CompareTo(tempOption.type);
            }
            return 0;
        }
    }
}
