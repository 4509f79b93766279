/*
 * Interest-rate inputs with defaults of 0.020 for the option rate and dividend and 0.015 for the
 * index yield. The futures engine reads Option as r.
 */
using System;

namespace DalleZo.Avalanche.BlackScholes
{
    using DalleZo.Utility;

    public class InterestRateInput : ValueEventComposer
    {
        public readonly DoubleWithEvent Option;
        public readonly DoubleWithEvent Dividend;
        public readonly DoubleWithEvent EquityIndexDivYield;
        public readonly DoubleWithEvent DividendPrice;
        public readonly IntWithEvent DivCycle;
        public readonly DateWithEvent DivDate;
        public InterestRateInput()
        {
            Option = new DoubleWithEvent(0.020);
            Dividend = new DoubleWithEvent(0.020);
            EquityIndexDivYield = new DoubleWithEvent(0.015);
            DividendPrice = new DoubleWithEvent(0.0);
            // DivCycle starts at int.MinValue and DivDate at DateTime.MinValue.
            DivCycle = new IntWithEvent(int.MinValue);
            DateTime value = DateTime.MinValue;
            DivDate = new DateWithEvent(value.Date);
            // Only Option and Dividend are registered; the other four members are not in the
            // composite's values.
            AddValues(Option, Dividend);
        }
    }
}
