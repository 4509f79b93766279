/*
 * Solves implied volatility for index options by Newton-Raphson on a Black-Scholes price with a
 * continuous dividend yield, for four quotes side by side: premium, old set, bid and ask.
 * calculateInner reads the inputs and seeds each volatility from a price-to-spot ratio. It then
 * steps all four through NewtonRaphsonIterativeFnc in one shared loop and fills the price and
 * Greeks through CalculateGreeks, for the solved volatility and for the old-set volatility. A
 * quote priced below its intrinsic value has its volatility output left unwritten.
 */
using DalleZo.Utility;
using System;
using System.Linq;

namespace DalleZo.Avalanche.BlackScholes
{
    public class IndicesBlackScholesCalculator : BlackScholesCalculatorEngine
    {
        /// <summary>
        /// The flag is set once here and switches calculateInner between solving volatility from
        /// the market premium and pricing from a volatility the user supplied.
        /// </summary>
        public IndicesBlackScholesCalculator(bool isUserDefinedVolatility)
        {
            myIsUserDefinedVolatility = isUserDefinedVolatility;
        }

        protected override bool calculateInner()
        {
            double yield = myInput.InterestRate.EquityIndexDivYield.Value;
            // One day is added to DTE, so an option at 0 DTE still has positive time and sqrtTime,
            // which d1 divides by, is not zero.
            double time = (myInput.Option.DTE.Value + 1.0) / daysPerYear;
            double interest = myInput.InterestRate.Option.Value;
            int sign = myInput.Option.IsPut.Value ? -1 : 1;
            double sqrtTime = System.Math.Sqrt(time);
            double expInterestTime = System.Math.Exp(-interest * time);
            double expYieldTime = System.Math.Exp(-yield * time);
            // sqrt(T/2π) is the at-the-money link between premium and volatility, premium ≈
            // spot·σ·sqrt(T/2π), so premium/spot/guessFactor gives a first guess for σ.
            double guessFactor = System.Math.Sqrt(time / (2.0 * System.Math.PI));
            // Old-set quotes get one extra calendar day of time, or three when today is Monday;
            // for example, on a Monday the time grows by 3/365.25.
            double oldSetTime = time + (DateTime.UtcNow.DayOfWeek == DayOfWeek.Monday ? 3 : 1) / 365.25;
            double oldSetSqrtTime = System.Math.Sqrt(oldSetTime);
            double oldSetExpInterestTime = System.Math.Exp(-interest * oldSetTime);
            double oldSetGuessFactor = System.Math.Sqrt(oldSetTime / (2.0 * System.Math.PI));
            double premium = myInput.Option.Premium.SafeValue;
            // In user-volatility mode the spot comes from Price, and ImpVolPrice is read as the
            // volatility in the premium recomputation below.
            double underlying = myIsUserDefinedVolatility ? myInput.Underlying.Price.Value : myInput.Underlying.ImpVolPrice.SafeValue;
            double strike = myInput.Option.Strike.SafeValue;
            double optionBid = myInput.Option.Bid.SafeValue;
            double underlyingBid = myInput.Underlying.Bid.SafeValue;
            double optionAsk = myInput.Option.Ask.SafeValue;
            double underlyingAsk = myInput.Underlying.Ask.SafeValue;
            double optionOldSet = myInput.Option.OldSet.SafeValue;
            double underlyingOldSet = myInput.Underlying.OldSet.SafeValue;
            if (myIsUserDefinedVolatility)
            {
                // The premium is replaced by the model price at the user's volatility, and the
                // interest rate is passed for both rate arguments.
                premium = BaseBSCalculator.TheoreticalValue(underlying, strike, myInput.Underlying.ImpVolPrice.Value, time, interest, interest, myInput.Option.IsPut.Value);
            }
            double oldSetVol = 0D;
            double impVol = 0D;
            double bidVol = 0D;
            double askVol = 0D;
            // A zero or NaN premium leaves the price, ImpVol and all Greek outputs untouched,
            // while the bid, ask and old-set volatilities are still written.
            bool noPremium = premium == 0D || double.IsNaN(premium);
            double intrinsicValue = System.Math.Max(sign * (underlying - strike), 0.0);
            // A price below intrinsic value has no Black-Scholes volatility. For example, a call
            // with spot 110, strike 100 and premium 8 has intrinsic value 10 > 8, so it is
            // flagged.
            bool isDeepItm = !double.IsNaN(underlying) && intrinsicValue > premium;
            bool isOldSetDeepItm = !double.IsNaN(underlyingOldSet) && sign * (underlyingOldSet - strike) > optionOldSet;
            bool isBidDeepItm = !double.IsNaN(underlyingBid) && sign * (underlyingBid - strike) > optionBid;
            bool isAskDeepItm = !double.IsNaN(underlyingAsk) && sign * (underlyingAsk - strike) > optionAsk;
            // Each seed is floored at 0.25. For example, premium 5, spot 100 and T = 0.25 give
            // guessFactor ≈ 0.1995 and a seed of about 0.25.
            impVol = System.Math.Max(premium / underlying / guessFactor, 0.25);
            oldSetVol = System.Math.Max(optionOldSet / underlyingOldSet / oldSetGuessFactor, 0.25);
            bidVol = System.Math.Max(optionBid / underlyingBid / guessFactor, 0.25);
            askVol = System.Math.Max(optionAsk / underlyingAsk / guessFactor, 0.25);
            double correction;
            // There are at most 10 passes. Only the premium solve's correction decides the early
            // exit, so the old-set, bid and ask volatilities get exactly as many steps, whether or
            // not they have converged.
            for (int i = 1; i <= 10; i++)
            {
                impVol = NewtonRaphsonIterativeFnc(underlying, strike, premium, impVol, time, sqrtTime, expInterestTime, expYieldTime, sign, interest, yield, out correction);
                bool converged = System.Math.Abs(correction) < 0.0001;
                oldSetVol = NewtonRaphsonIterativeFnc(underlyingOldSet, strike, optionOldSet, oldSetVol, oldSetTime, oldSetSqrtTime, oldSetExpInterestTime, expYieldTime, sign, interest, yield, out correction);
                bidVol = NewtonRaphsonIterativeFnc(underlyingBid, strike, optionBid, bidVol, time, sqrtTime, expInterestTime, expYieldTime, sign, interest, yield, out correction);
                askVol = NewtonRaphsonIterativeFnc(underlyingAsk, strike, optionAsk, askVol, time, sqrtTime, expInterestTime, expYieldTime, sign, interest, yield, out correction);
                if (converged)
                {
                    break;
                }
            }

            // The theoretical d1 and d2 pair the old-set volatility with the current spot and
            // time.
            double theoD1 = (System.Math.Log(underlying / strike) + (interest - yield + oldSetVol * oldSetVol / 2.0) * time) / (oldSetVol * sqrtTime);
            double theoD2 = theoD1 - oldSetVol * sqrtTime;
            double d1 = (System.Math.Log(underlying / strike) + (interest - yield + impVol * impVol / 2.0) * time) / (impVol * sqrtTime);
            double d2 = d1 - impVol * sqrtTime;
            if (!noPremium)
            {
                if (isDeepItm)
                {
                    // For a deep in-the-money option, delta is set to ±1 and the price to
                    // intrinsic value; ImpVol and the other Greeks keep their previous values.
                    myOutput.Delta.Value = sign;
                    myOutput.TheoreticalPrice.Value = intrinsicValue;
                }
                else
                {
                    // User-volatility mode reports the recomputed premium. Otherwise the price is
                    // rebuilt at the old-set volatility, with both terms scaled by the yield
                    // discount factor.
                    myOutput.TheoreticalPrice.Value = myIsUserDefinedVolatility ? premium : sign * (expYieldTime * underlying * StatististicHelper.CumulativeDistributionFunction(sign * theoD1) - expYieldTime * strike * StatististicHelper.CumulativeDistributionFunction(sign * theoD2));
                    myOutput.ImpVol.Value = impVol;
                    SGreeksOutput greeks = CalculateGreeks(sign, impVol, d1, d2, time, sqrtTime, expInterestTime, underlying, strike, expYieldTime, yield, interest);
                    myOutput.Delta.Value = greeks.delta;
                    myOutput.Gamma.Value = greeks.gamma;
                    myOutput.Theta.Value = greeks.theta;
                    myOutput.Vega.Value = greeks.vega;
                    myOutput.Rho.Value = greeks.Rho;
                    SGreeksOutput greeksTheo = CalculateGreeks(sign, oldSetVol, theoD1, theoD2, time, sqrtTime, expInterestTime, underlying, strike, expYieldTime, yield, interest);
                    myOutput.ThDelta.Value = greeksTheo.delta;
                    myOutput.ThGamma.Value = greeksTheo.gamma;
                    myOutput.ThTheta.Value = greeksTheo.theta;
                    myOutput.ThVega.Value = greeksTheo.vega;
                    myOutput.ThRho.Value = greeksTheo.Rho;
                }
            }

            // Each quote's volatility is written only when that quote is not below its own
            // intrinsic value; otherwise the earlier output value stays.
            if (!isBidDeepItm)
            {
                myOutput.BidImpVol.Value = bidVol;
            }

            if (!isAskDeepItm)
            {
                myOutput.AskImpVol.Value = askVol;
            }

            if (!isOldSetDeepItm)
            {
                myOutput.OldSetIV.Value = oldSetVol;
            }

            // Returns true for every input.
            return true;
        }

        /// <summary>
        /// isCall is the ±1 sign, not a bool. Theta is divided by daysPerYear to give a per-day
        /// figure. Vega and rho are divided by 100 to give the change per one percentage point of
        /// volatility or rate.
        /// </summary>
        private SGreeksOutput CalculateGreeks(int isCall, double implVol, double d1, double d2, double time, double sqrtTime, double expInterestTime, double uField, double oStrike, double expYieldTime, double yield, double interest)
        {
            SGreeksOutput res = new SGreeksOutput();
            res.delta = expYieldTime * isCall * StatististicHelper.CumulativeDistributionFunction(isCall * d1);
            res.gamma = expYieldTime * StatististicHelper.NormDist(d1) / (uField * implVol * sqrtTime);
            res.theta = (isCall * (yield * uField * expYieldTime * StatististicHelper.CumulativeDistributionFunction(d1) - interest * oStrike * expInterestTime * StatististicHelper.CumulativeDistributionFunction(d2)) - uField * expYieldTime * implVol * StatististicHelper.NormDist(d1) / (2.0 * sqrtTime)) / daysPerYear;
            res.vega = expYieldTime * uField * sqrtTime * StatististicHelper.NormDist(d1) / 100.0;
            res.Rho = isCall * time * expInterestTime * oStrike * StatististicHelper.CumulativeDistributionFunction(isCall * d2) / 100.0;
            return res;
        }

        /// <summary>
        /// Performs one Newton step on volatility. It prices at stddev and divides the price error
        /// by the yield-discounted vega. The /100 in fDerivative and the /100 in fraction cancel,
        /// so fraction is the error divided by vega in raw units. The step is clamped to
        /// [-stddev/2, 2·stddev], so each pass can at most halve or triple σ and σ stays positive.
        /// For example, stddev 0.3 with a raw step of -0.4 becomes -0.15, giving 0.15. The clamped
        /// step is returned for the convergence test.
        /// </summary>
        private double NewtonRaphsonIterativeFnc(double uField, double oStrike, double oField, double stddev,
            double time, double sqrtTime, double expInterestTime, double expYieldTime,
            int isCall, double interest, double yield, out double maxCorrection)
        {
            double d1, d2, theoreticalValue, fDerivative, fraction;
            d1 = (System.Math.Log(uField / oStrike) + (interest - yield + stddev * stddev / 2.0) * time) / (stddev * sqrtTime);
            d2 = d1 - stddev * sqrtTime;
            theoreticalValue = isCall * (expYieldTime * uField * StatististicHelper.CumulativeDistributionFunction(isCall * d1) - expInterestTime * oStrike * StatististicHelper.CumulativeDistributionFunction(isCall * d2));
            fDerivative = expYieldTime * uField * sqrtTime * StatististicHelper.NormDist(d1) / 100.0;
            fraction = (oField - theoreticalValue) / fDerivative / 100.0;
            maxCorrection = fraction < 0 ? System.Math.Max(fraction, -stddev / 2.0) : System.Math.Min(fraction, 2.0 * stddev);
            stddev = stddev + maxCorrection;
            return stddev;
        }
    }
}
