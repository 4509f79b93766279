/*
 * Holds one option contract's description, with every value fixed in the constructor and exposed
 * through properties with private setters. IsCall is always the opposite of IsPut. StrikeInt
 * always returns 0 whatever strikePrice is. No argument is validated.
 */
using System;
using DalleZo.Avalanche;
using DalleZo.Utility;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.MarketDepth;
using LanriLia;
using com.dallezo.jmaf;
using jmaf = com.dallezo.jmaf;

namespace EvbeRix
{
        public class ELJOptionChainItem : IOptionChainItem
        {
            public ELJOptionChainItem(string symbol, string underlying, int month, int quarter, int year, string my, double strikePrice, bool isPut, DateTime expDate)
            {
                Symbol = symbol;
                Underlying = underlying;
                Month = month;
                Quarter = quarter;
                Year = year;
                MY = my;
                StrikePrice = strikePrice;
                IsPut = isPut;
                // Derived rather than passed in: for isPut false, IsPut is false and IsCall is
                // true, so the two flags never agree.
                IsCall = !isPut;
                ExpDate = expDate;
            }

            public string Symbol { get; private set; }
            public string Underlying { get; private set; }
            public int Month { get; private set; }
            public int Quarter { get; private set; }
            public int Year { get; private set; }
            public string MY { get; private set; }
            public double StrikePrice { get; private set; }
            /// <summary>
            /// Ignores StrikePrice. A strike of 105.5 still reads 0 here.
            /// </summary>
            public int StrikeInt { get { return 0; } }
            public bool IsPut { get; private set; }
            public bool IsCall { get; private set; }
            public DateTime ExpDate { get; private set; }
        }
    
}
