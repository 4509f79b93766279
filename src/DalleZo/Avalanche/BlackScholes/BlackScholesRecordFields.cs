using System;
using DalleZo.Avalanche.RecordSuite;

namespace DalleZo.Avalanche.BlackScholes
{
    /// <summary>
    /// The output fields of the Black-Scholes analytics: implied volatilities, Greeks at the
    /// implied volatility, theoretical price and Greeks at the settlement volatility (Th*), and
    /// the underlying's price and moneyness.
    /// </summary>
    public static class BlackScholesRecordFields
    {
        public readonly static RecordField ImpVol = new RecordField("ImpVol", "ImpVol", typeof(TVolatility));
        public readonly static RecordField Delta = new RecordField("Delta", "Dl", typeof(TGreek));
        public readonly static RecordField Gamma = new RecordField("Gamma", "Gm", typeof(TGreek));
        public readonly static RecordField Rho = new RecordField("Rho", "Rh", typeof(TGreek));
        public readonly static RecordField Theta = new RecordField("Theta", "Th", typeof(TGreek));
        public readonly static RecordField Vega = new RecordField("Vega", "Vg", typeof(TGreek));
        public readonly static RecordField TheoreticalPrice = new RecordField("TheoreticalPrice", "ThPt", typeof(Price));
        public readonly static RecordField OldSetIV = new RecordField("OldSetIV", "OSIV", typeof(TVolatility));
        public readonly static RecordField ThDelta = new RecordField("ThDelta", "ThDl", typeof(TGreek));
        public readonly static RecordField ThGamma = new RecordField("ThGamma", "ThGm", typeof(TGreek));
        public readonly static RecordField ThRho = new RecordField("ThRho", "ThRh", typeof(TGreek));
        public readonly static RecordField ThTheta = new RecordField("ThTheta", "ThTh", typeof(TGreek));
        public readonly static RecordField ThVega = new RecordField("ThVega", "ThVg", typeof(TGreek));
        public readonly static RecordField BidImpVol = new RecordField("BidImpVol", "BImpVol", typeof(TVolatility));
        public readonly static RecordField AskImpVol = new RecordField("AskImpVol", "AImpVol", typeof(TVolatility));
        public readonly static RecordField InOutOfMoneyPercent = new RecordField("InOutOfMoneyPercent", "IOM%", typeof(double));
        public readonly static RecordField UnderlyingPrice = new RecordField("Underlying Price", "UndPrice", typeof(Price));

        private readonly static RecordField[] ourAll =
        {
            ImpVol, Delta, Gamma, Rho, Theta, Vega, TheoreticalPrice, OldSetIV, ThDelta, ThGamma, ThRho,
            ThTheta, ThVega, BidImpVol, AskImpVol, InOutOfMoneyPercent, UnderlyingPrice
        };

        public static bool IsBlackScholesField(RecordField field)
        {
            return Array.IndexOf(ourAll, field) >= 0;
        }
    }
}
