/*
 * Underlier price fields, all registered so a change to any of them counts as an input change. The
 * futures engine reads Price, ImpVolPrice, Bid, Ask and OldSet.
 */
namespace DalleZo.Avalanche.BlackScholes
{
    using Utility = DalleZo.Utility;

    public class UnderlyingInput : Utility.ValueEventComposer
    {
        public readonly Utility.DoubleWithEvent Price = new Utility.DoubleWithEvent();
        /// <summary>
        /// Read as the underlier price unless volatility is user-defined, in which case it is
        /// passed as the volatility.
        /// </summary>
        public readonly Utility.DoubleWithEvent ImpVolPrice = new Utility.DoubleWithEvent();
        public readonly Utility.DoubleWithEvent GammaMultiplierExp = new Utility.DoubleWithEvent();
        public readonly Utility.DoubleWithEvent Bid = new Utility.DoubleWithEvent();
        public readonly Utility.DoubleWithEvent Ask = new Utility.DoubleWithEvent();
        public readonly Utility.DoubleWithEvent OldSet = new Utility.DoubleWithEvent();
        public UnderlyingInput()
        {
            AddValues(Price, ImpVolPrice, GammaMultiplierExp,
                OldSet, Bid, Ask);
        }
    }
}
