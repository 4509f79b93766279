/*
 * Holds engine results as event-carrying doubles. The Th-prefixed Greeks are the futures engine's
 * second set, evaluated at the implied volatility solved from the OldSet prices. The unprefixed
 * set uses the premium implied volatility. DaysPerYearUsed and DTEUsed are plain ints and are not
 * registered.
 */
namespace DalleZo.Avalanche.BlackScholes
{
    using DalleZo.Utility;

    public class BlackScholesOutput : ValueEventComposer
    {
        public int DaysPerYearUsed;
        public int DTEUsed;
        public readonly DoubleWithEvent ImpVol = new DoubleWithEvent();
        public readonly DoubleWithEvent Delta = new DoubleWithEvent();
        public readonly DoubleWithEvent Gamma = new DoubleWithEvent();
        public readonly DoubleWithEvent Rho = new DoubleWithEvent();
        public readonly DoubleWithEvent Theta = new DoubleWithEvent();
        public readonly DoubleWithEvent Vega = new DoubleWithEvent();

        /// <summary>
        /// Receives the implied volatility solved from Option.OldSet and Underlying.OldSet.
        /// </summary>
        public readonly DoubleWithEvent OldSetIV = new DoubleWithEvent();

        /// <summary>
        /// The futures engine evaluates this at the OldSet volatility, unless volatility is
        /// user-defined.
        /// </summary>
        public readonly DoubleWithEvent TheoreticalPrice = new DoubleWithEvent();
        public readonly DoubleWithEvent ThDelta = new DoubleWithEvent();
        public readonly DoubleWithEvent ThGamma = new DoubleWithEvent();
        public readonly DoubleWithEvent ThRho = new DoubleWithEvent();
        public readonly DoubleWithEvent ThTheta = new DoubleWithEvent();
        public readonly DoubleWithEvent ThVega = new DoubleWithEvent();

        /// <summary>
        /// These are written only when the bid or ask option price is not below its intrinsic
        /// value; otherwise they keep earlier values.
        /// </summary>
        public readonly DoubleWithEvent BidImpVol = new DoubleWithEvent();
        public readonly DoubleWithEvent AskImpVol = new DoubleWithEvent();
        public readonly DoubleWithEvent InOutOfMoneyPercent = new DoubleWithEvent();

        public readonly DoubleWithEvent UnderlyingPrice = new DoubleWithEvent();

        public BlackScholesOutput()
        {
            AddValues(ImpVol, Delta, Gamma, Rho, Theta, Vega, OldSetIV,
                TheoreticalPrice, ThDelta, ThGamma, ThRho, ThTheta, ThVega,
                BidImpVol, AskImpVol, InOutOfMoneyPercent, UnderlyingPrice);
        }
    }
}
