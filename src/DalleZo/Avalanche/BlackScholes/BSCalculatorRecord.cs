using System;

namespace DalleZo.Avalanche.BlackScholes
{
    /// <summary>
    /// One option's Black-Scholes working set on top of BaseBSCalculator: the inputs are set, then
    /// PrepareCalculation derives time and carry from them, and CalcVolatility, CalcPremium and
    /// CalcGreeks fill Volatility, Premium and the Greeks. Futures are priced with the Black model
    /// (no carry); yield-based futures are priced on scale - price (scale 100, or 1 for quotes of
    /// at most 1), which turns a put into a call and changes the sign of delta.
    /// </summary>
    public class BSCalculatorRecord
    {
        public double InterestRate = double.NaN;
        public double DividendRate = double.NaN;
        public double GammaMultiplierExp = double.NaN;
        public bool IsPutOption;
        public double Premium = double.NaN;
        public double StrikePrice = double.NaN;
        public int DTE;
        public int DPY = 365;
        public EUnderlierInstrumentType UnderlierType = EUnderlierInstrumentType.Undefined;
        public double UnderlierPrice = double.NaN;

        public double Volatility = double.NaN;
        public double Delta = double.NaN;
        public double Gamma = double.NaN;
        public double Rho = double.NaN;
        public double Theta = double.NaN;
        public double Vega = double.NaN;

        private double myTime;
        private double myCarryDividend;
        private double myUnderlier;
        private double myStrike;
        private bool myPut;
        private bool myYieldBased;

        public void PrepareCalculation()
        {
            myTime = DTE <= 0 || DPY <= 0 ? 0.0 : (double)DTE / DPY;
            double dividend = double.IsNaN(DividendRate) ? 0.0 : DividendRate;
            myYieldBased = UnderlierType == EUnderlierInstrumentType.YieldBasedFutures;
            bool futures = myYieldBased || UnderlierType == EUnderlierInstrumentType.Futures;
            myCarryDividend = futures ? InterestRate : dividend;
            myUnderlier = UnderlierPrice;
            myStrike = StrikePrice;
            myPut = IsPutOption;
            if (myYieldBased)
            {
                double scale = (UnderlierPrice > 1.0 || StrikePrice > 1.0) ? 100.0 : 1.0;
                myUnderlier = scale - UnderlierPrice;
                myStrike = scale - StrikePrice;
                myPut = !IsPutOption;
            }
        }

        /// <summary>Implied volatility of Premium; the last volatility seeds the search.</summary>
        public void CalcVolatility()
        {
            Volatility = BaseBSCalculator.ImpliedVolatility(myUnderlier, myStrike, myTime, InterestRate, myCarryDividend, myPut, Premium, Volatility);
        }

        /// <summary>Theoretical premium at Volatility.</summary>
        public void CalcPremium()
        {
            Premium = BaseBSCalculator.TheoreticalValue(myUnderlier, myStrike, Volatility, myTime, InterestRate, myCarryDividend, myPut);
        }

        /// <summary>
        /// Greeks at Volatility; theta per day over DPY days a year, negative for time decay.
        /// </summary>
        public void CalcGreeks()
        {
            double delta = BaseBSCalculator.Delta(myUnderlier, myStrike, Volatility, myTime, InterestRate, myCarryDividend, myPut);
            Delta = myYieldBased ? -delta : delta;
            Gamma = BaseBSCalculator.Gamma(myUnderlier, myStrike, Volatility, myTime, InterestRate, myCarryDividend, GammaMultiplierExp);
            Rho = BaseBSCalculator.Rho(myUnderlier, myStrike, Volatility, myTime, InterestRate, myCarryDividend, myPut);
            Theta = BaseBSCalculator.Theta(myUnderlier, myStrike, Volatility, myTime, InterestRate, myCarryDividend, myPut, DPY > 0 ? -365.0 / DPY : -1.0);
            Vega = BaseBSCalculator.Vega(myUnderlier, myStrike, Volatility, myTime, InterestRate, myCarryDividend);
        }
    }
}
