/*
 * Option fields, all registered together so a change to any of them counts as an input change. The
 * futures engine reads IsPut, Premium, Strike, DTE, OldSet, Bid and Ask.
 */
namespace DalleZo.Avalanche.BlackScholes
{
    using Utility = DalleZo.Utility;

    public class OptionInput : Utility.ValueEventComposer
    {
        public readonly InstrumentTypeWithEvent InstrumentType = new InstrumentTypeWithEvent();
        public readonly Utility.BoolWithEvent IsPut = new Utility.BoolWithEvent();
        public readonly Utility.BoolWithEvent IsYieldBased = new Utility.BoolWithEvent();
        public readonly Utility.DoubleWithEvent Premium = new Utility.DoubleWithEvent();
        public readonly Utility.DoubleWithEvent Strike = new Utility.DoubleWithEvent();
        /// <summary>
        /// A count of days, converted to years by the futures engine; zero is treated as a half day
        /// and negatives as zero.
        /// </summary>
        public readonly Utility.DoubleWithEvent DTE = new Utility.DoubleWithEvent();
        public readonly Utility.DoubleWithEvent DTE_TD = new Utility.DoubleWithEvent();
        public readonly Utility.BoolWithEvent DTEUsesTradingDays = new Utility.BoolWithEvent();
        public readonly Utility.DateWithEvent ExpiryDate = new Utility.DateWithEvent();
        /// <summary>
        /// Solved against Underlying.OldSet over the daysToSettlement horizon.
        /// </summary>
        public readonly Utility.DoubleWithEvent OldSet = new Utility.DoubleWithEvent();
        public readonly Utility.DoubleWithEvent OldSet_DTE = new Utility.DoubleWithEvent();
        public readonly Utility.DoubleWithEvent OldSet_DTE_TD = new Utility.DoubleWithEvent();
        /// <summary>
        /// Bid and Ask are paired with Underlying.Bid and Underlying.Ask when solving the bid and
        /// ask volatilities.
        /// </summary>
        public readonly Utility.DoubleWithEvent Bid = new Utility.DoubleWithEvent();
        public readonly Utility.DoubleWithEvent Ask = new Utility.DoubleWithEvent();

        public OptionInput()
        {
            AddValues(InstrumentType, IsPut, IsYieldBased,
                Premium, Strike, DTE, DTE_TD, DTEUsesTradingDays, ExpiryDate,
                OldSet, OldSet_DTE, OldSet_DTE_TD, Bid, Ask);
        }
    }
}
