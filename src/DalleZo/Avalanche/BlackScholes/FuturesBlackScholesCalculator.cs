/*
 * Prices options on futures with a Black-style model: no drift on the underlier, and values
 * discounted by exp(-r*t). It converts DTE to years and, for yield-quoted contracts, flips prices
 * to price terms. It then runs up to ten rounds of damped Newton steps on four implied
 * volatilities at once: premium, OldSet, bid and ask. Greeks come from the premium and OldSet
 * volatilities. Each output is written only when its option price is at least its intrinsic value.
 */
using System;
using System.Linq;

namespace DalleZo.Avalanche.BlackScholes
{
    public class FuturesBlackScholesCalculator : BlackScholesCalculatorEngine
    {
        /// <summary>
        /// When set, prices are flipped to scale minus price and the put/call sign is reversed to
        /// match.
        /// </summary>
        private bool myYieldBased = false;
        /// <summary>
        /// Premium within this distance of intrinsic counts as at parity.
        /// </summary>
        protected double tolerance = 1e-10;
        public FuturesBlackScholesCalculator(bool isYieldBased, bool isUserDefinedVolatility )
        {
            myYieldBased = isYieldBased;
            myIsUserDefinedVolatility = isUserDefinedVolatility;
        }

        protected override bool calculateInner()
        {
            int cp;
            double r = myInput.InterestRate.Option.Value;

            // DTE is in days. A negative DTE gives 0, zero gives a half day, and 30 gives 30/365,
            // about 0.0822 years.
            double ttm = myInput.Option.DTE.Value < 0.0
                ? 0.0
                : (myInput.Option.DTE.Value == 0.0 ? 0.5 : myInput.Option.DTE.Value) / daysPerYear;
            if (myYieldBased)
            {
                // cp is +1 for a call and -1 for a put. Flipping price to scale minus price turns
                // calls into puts, so yield-based contracts reverse it.
                cp = myInput.Option.IsPut.Value ? 1 : -1;
            }
            else
            {
                cp = myInput.Option.IsPut.Value ? -1 : 1;
            }

            double sqrtt, b, df;
            // Adds 3 days when the current UTC day is Monday and 1 day otherwise, over 365.25
            // rather than daysPerYear. The OldSet volatility is solved against this horizon.
            double daysToSettlement = ttm + (DateTime.UtcNow.DayOfWeek == DayOfWeek.Monday ? 3 : 1) / 365.25;
            double sqrtSettlement = Math.Sqrt(daysToSettlement);
            sqrtt = Math.Sqrt(ttm);

            df = Math.Exp(-r * daysToSettlement);
            b = Math.Exp(-r * ttm);

            
            // At the money, the price is about u*sigma*sqrt(t/(2*pi)), so premium/u/n_prime gives
            // a starting volatility.
            double n_prime = Math.Sqrt(ttm / (2.0 * Math.PI));
            double n_prime_set = Math.Sqrt(daysToSettlement / (2.0 * Math.PI));

            double premium = myInput.Option.Premium.SafeValue;
            
            double u, k;
            // With user-defined volatility, Underlying.Price is the underlier and ImpVolPrice
            // supplies the volatility at the TheoreticalValue call below. Otherwise ImpVolPrice is
            // the underlier.
            u = myIsUserDefinedVolatility ? myInput.Underlying.Price.Value : myInput.Underlying.ImpVolPrice.SafeValue;
            k = myInput.Option.Strike.SafeValue;
            double bidOptProj = myInput.Option.Bid.SafeValue;
            double bidUndProj = myInput.Underlying.Bid.SafeValue;
            
            double askOptProj = myInput.Option.Ask.SafeValue;
            double askUndProj = myInput.Underlying.Ask.SafeValue;
            
            double setOptPrice = myInput.Option.OldSet.SafeValue;
            double setUndPrice = myInput.Underlying.OldSet.SafeValue;
            if ( myYieldBased)
            {
                double val = u;
                double scale;
                double sscale = k;
                // The scale is 100 if either price exceeds 1, else 1. Example: u 95.5 and k 96
                // become 4.5 and 4.
                if (val > 1.0 || sscale > 1.0)
                    scale = 100.0;
                else
                    scale = 1.0;

                u = scale - u;
                k = scale - k;
            }
            if (myIsUserDefinedVolatility)
            {
                // Passing r as both interest and dividend cancels the carry, which gives the
                // futures form of the formula.
                premium = BaseBSCalculator.TheoreticalValue(u, k, myInput.Underlying.ImpVolPrice.Value, ttm, r, r, myInput.Option.IsPut.Value);

            }

            double impliedVol = 0.0;
            double setImpliedVol = 0.0;
            double bidImpliedVol = 0.0;
            double askImpliedVol = 0.0;
            bool premium_is_zero = premium == 0.0 || double.IsNaN(premium);
            // The option's value at immediate exercise in the cp direction.
            double intrinsic = Math.Max(cp * (u - k), 0.0);
            var isPremNotParity = Math.Abs(intrinsic - premium) > tolerance;

            // Each flag is true when an option price sits below its intrinsic value, so no implied
            // volatility exists for it. The premium test also requires a gap beyond tolerance.
            var isUOptPManuallyParity = !double.IsNaN(u) && intrinsic > premium && isPremNotParity;
            var isUOptPBidManuallyParity = !double.IsNaN(bidUndProj) && cp * (bidUndProj - k) > bidOptProj;
            var isUOptPAskManuallyParity = !double.IsNaN(askUndProj) && cp * (askUndProj - k) > askOptProj;
            var isSetOptPSetParity = !double.IsNaN(setUndPrice) && cp * (setUndPrice - k) > setOptPrice;

            //atm calc
            impliedVol = Math.Max(premium / u / n_prime, 0.25);
            setImpliedVol = Math.Max(setOptPrice / setUndPrice / n_prime_set, 0.25);
            bidImpliedVol = Math.Max(bidOptProj / bidUndProj / n_prime, 0.25);
            askImpliedVol = Math.Max(askOptProj / askUndProj / n_prime, 0.25);

            for (int i = 1; i <= 10; i++)
            {
                impliedVol = NewtonRaphsonIterativeFnc(u, k, premium, impliedVol, ttm, sqrtt, b, cp, out double maxImpVolCorrection);
                // Only the premium volatility's last correction decides early exit; the other
                // three just run alongside it.
                bool impliedVolOptValToUnd = Math.Abs( maxImpVolCorrection) < 0.0001;
                   
                
                
                setImpliedVol = NewtonRaphsonIterativeFnc(setUndPrice, k, setOptPrice, setImpliedVol, daysToSettlement, sqrtSettlement, df, cp, out maxImpVolCorrection);

                bidImpliedVol = NewtonRaphsonIterativeFnc(bidUndProj, k, bidOptProj, bidImpliedVol, ttm, sqrtt, b, cp, out maxImpVolCorrection);
                
                askImpliedVol = NewtonRaphsonIterativeFnc(askUndProj, k, askOptProj, askImpliedVol, ttm, sqrtt, b, cp, out maxImpVolCorrection);
                if (impliedVolOptValToUnd) break;
            }

            double d1 = (Math.Log(u / k) + 0.5 * impliedVol * impliedVol * ttm) / (impliedVol * sqrtt);
            double d2 = d1 - impliedVol * sqrtt;
            // The OldSet d-values use the current u, k and ttm with the OldSet volatility, so the
            // Th outputs value today's market at that volatility.
            double setD1 = (Math.Log(u / k) + 0.5 * setImpliedVol * setImpliedVol * ttm) / (setImpliedVol * sqrtt);
            double setD2 = setD1 - setImpliedVol * sqrtt;
            if (!premium_is_zero)
            {


                //if we have calculated a reasnable model implied vol then assign values too
                if (!isUOptPManuallyParity)
                {
                    myOutput.ImpVol.Value = impliedVol;
                    // With user-defined volatility, premium already holds the model price.
                    myOutput.TheoreticalPrice.Value = myIsUserDefinedVolatility ? premium : b * cp * (u * StatististicHelper.CumulativeDistributionFunction(cp * setD1) - k * StatististicHelper.CumulativeDistributionFunction(cp * setD2));
                    SGreeksOutput sGreeksOutputTabM = CalculateGreeks(cp, impliedVol, d1, d2, ttm, sqrtt, b, u, premium, k, r);

                    myOutput.Delta.Value = sGreeksOutputTabM.delta;
                    myOutput.Gamma.Value = sGreeksOutputTabM.gamma;
                    myOutput.Theta.Value = sGreeksOutputTabM.theta;
                    myOutput.Vega.Value = sGreeksOutputTabM.vega;
                    myOutput.Rho.Value = sGreeksOutputTabM.Rho;

                    SGreeksOutput sGreeksOutputThM = CalculateGreeks(cp, setImpliedVol, setD1, setD2, ttm, sqrtt, b, u, premium, k, r);

                    myOutput.ThDelta.Value = sGreeksOutputThM.delta;
                    myOutput.ThGamma.Value = sGreeksOutputThM.gamma;
                    myOutput.ThTheta.Value = sGreeksOutputThM.theta;
                    myOutput.ThVega.Value = sGreeksOutputThM.vega;
                    myOutput.ThRho.Value = sGreeksOutputThM.Rho;

                }
                else
                {
                    // Below intrinsic, delta is set to cp (±1) and price to intrinsic. Other
                    // outputs keep whatever they held before this run.
                    myOutput.Delta.Value = cp;
                    
                    myOutput.TheoreticalPrice.Value = intrinsic;
                }

            }

            // Each quote's volatility is written only when that quote is not below intrinsic.
            if (!isUOptPBidManuallyParity)
                myOutput.BidImpVol.Value = bidImpliedVol;
            
            if (!isUOptPAskManuallyParity)
                myOutput.AskImpVol.Value = askImpliedVol;
            
            if (!isSetOptPSetParity)
                myOutput.OldSetIV.Value = setImpliedVol;

            // Returns true on every run, including when nothing was written.
            return true;
        }

        /// <summary>
        /// isCall receives cp (±1). Theta is divided by daysPerYear to give a daily figure, and
        /// vega is per volatility point. Rho is -t times the option price over 100, the rate
        /// sensitivity of a price discounted by exp(-r*t), per percentage point.
        /// </summary>
        private SGreeksOutput CalculateGreeks(int isCall, double implVol, double d1, double d2, double time, double sqrtTime, double expInterestTime, double uField, double oField, double oStrike, double interest)
        {
            return new SGreeksOutput
            {
                delta = expInterestTime * isCall * StatististicHelper.CumulativeDistributionFunction(isCall * d1),
                gamma = expInterestTime * StatististicHelper.NormDist(d1) / (uField * implVol * sqrtTime),
                theta = expInterestTime * (-interest * uField * isCall * StatististicHelper.CumulativeDistributionFunction(isCall * d1) + interest * oStrike * isCall * StatististicHelper.CumulativeDistributionFunction(isCall * d2) + uField * StatististicHelper.NormDist(d1) * implVol / (2.0 * sqrtTime)) / daysPerYear,
                vega = expInterestTime * uField * sqrtTime * StatististicHelper.NormDist(d1) / 100.0,
                Rho = -time * oField / 100.0
            };
        }
        /// <summary>
        /// Newton Raphson iterative solution to find the implied volatility of option at given option optionPrice
        /// </summary>
        /// <param name="uField">Underlying price</param>
        /// <param name="oStrike">Option Strike</param>
        /// <param name="oField">Option price</param>
        /// <param name="stddev">Standard deviation</param>
        /// <param name="time">Time till expiry</param>
        /// <param name="sqrtTime">Sqrt(time)</param>
        /// <param name="expInterestTime">Interest and dividend adjusted exponential tim</param>
        /// <param name="isCall">If it is a call</param>
        /// <returns>impliedVol</returns>
        private double NewtonRaphsonIterativeFnc(double uField, double oStrike, double oField, double stddev, double time, double sqrtTime, double expInterestTime, int isCall, out double maxCorrection)
        {
            // Performs one Newton step: d2 equals d1 - stddev*sqrtTime.
            double d1 = (Math.Log(uField / oStrike) + 0.5 * stddev * stddev * time) / (stddev * sqrtTime);
            double d2 = (Math.Log(uField / oStrike) - 0.5 * stddev * stddev * time) / (stddev * sqrtTime);
            double callPut = expInterestTime * (isCall * uField * StatististicHelper.CumulativeDistributionFunction(isCall * d1) - isCall * oStrike * StatististicHelper.CumulativeDistributionFunction(isCall * d2));
            double vega = expInterestTime * uField * sqrtTime * StatististicHelper.NormDist(d1) / 100.0;
            // vega was already divided by 100, so dividing again gives (target - model)/true vega.
            double diff = (oField - callPut) / vega / 100.0;
            // Steps are clamped to at most half of stddev downward and twice stddev upward, which
            // keeps the volatility positive. Example: stddev 0.25 with a raw step of -0.4 is
            // clamped to -0.125, giving 0.125.
            maxCorrection = diff < 0.0 ? Math.Max(diff, -stddev / 2.0) : Math.Min(diff, 2.0 * stddev);
            stddev = stddev + maxCorrection;
            return stddev;
        }
    }
}
