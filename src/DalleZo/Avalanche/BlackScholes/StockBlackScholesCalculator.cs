/*
 * Solves implied volatility for stock options with discrete dividends. The present value of the
 * dividends due before expiry is subtracted from the spot, and Black-Scholes with no yield term
 * runs on that reduced price. calculateInner gets the dividend discount from
 * CalculateDividendDiscount, then seeds and iterates the premium, old-set, bid and ask
 * volatilities through NewtonRaphsonIterativeFnc, which uses Calculate_d1_and_d2 and
 * TheoreticalValue. It then fills the price and Greeks through CalculateGreeks. A quote below its
 * intrinsic value, or a missing premium, leaves the matching outputs unwritten.
 */
using DalleZo.Utility;
using System;
using System.Linq;

namespace DalleZo.Avalanche.BlackScholes
{
    public class StockBlackScholesCalculator : BlackScholesCalculatorEngine
    {
        /// <summary>
        /// The flag selects between solving volatility from the market premium and pricing from a
        /// volatility the user supplied.
        /// </summary>
        public StockBlackScholesCalculator(bool isUserDefinedVolatility)
        {
            myIsUserDefinedVolatility = isUserDefinedVolatility;
        }
        
        protected override bool calculateInner()
        {
            // One day is added to DTE, so a 0-DTE option still has positive time and a non-zero
            // sqrtTime.
            double time = (myInput.Option.DTE.Value + 1.0) / daysPerYear;
            double interest = myInput.InterestRate.Option.Value;
            int sign = myInput.Option.IsPut.Value ? -1 : 1;
            double sqrtTime = Math.Sqrt(time);
            double expInterestTime = Math.Exp(-interest * time);
            double guessFactor = Math.Sqrt(time / (2.0 * Math.PI));
            // Old-set time adds one calendar day, or three when today is Monday.
            double oldSetTime = time + (DateTime.UtcNow.DayOfWeek == DayOfWeek.Monday ? 3 : 1) / 365.25;
            double oldSetSqrtTime = Math.Sqrt(oldSetTime);
            double oldSetExpInterestTime = Math.Exp(-interest * oldSetTime);
            double oldSetGuessFactor = Math.Sqrt(oldSetTime / (2.0 * Math.PI));
            // One dividend discount, computed with the option rate, is taken off every spot:
            // premium, old set, bid and ask.
            double dividendDiscount = CalculateDividendDiscount(interest);
            double premium = myInput.Option.Premium.SafeValue;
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
                // The premium is replaced by the model price at the user's volatility read from
                // ImpVolPrice, with the raw spot and the interest rate for both rate arguments.
                premium = BaseBSCalculator.TheoreticalValue(underlying, strike, myInput.Underlying.ImpVolPrice.Value, time, interest, interest, myInput.Option.IsPut.Value);
            }
            // For example, spot 100 with a dividend discounted to 0.99 gives equityPV 99.01, and
            // d1 then uses log(99.01/strike).
            double equityPV = underlying - dividendDiscount;
            double oldSetEquityPV = underlyingOldSet - dividendDiscount;
            double logEquityPVStrike = Math.Log(equityPV / strike);
            double logOldSetEquityPVStrike = Math.Log(oldSetEquityPV / strike);
            double bidEquityPV = underlyingBid - dividendDiscount;
            double askEquityPV = underlyingAsk - dividendDiscount;
            // A NaN bid or ask spot carries NaN through its log, its seed and its solved
            // volatility.
            double logBidEquityPVStrike = Math.Log(bidEquityPV / strike);
            double logAskEquityPVStrike = Math.Log(askEquityPV / strike);
            double impVol = 0D;
            double oldSetVol = 0D;
            double bidVol = 0D;
            double askVol = 0D;
            bool noPremium = premium == 0 || double.IsNaN(premium);
            double intrinsicValue = System.Math.Max(sign * (underlying - strike), 0.0);
            // The intrinsic-value checks use the raw spots, not the dividend-adjusted ones; a call
            // with spot 110, strike 100 and premium 8 is flagged.
            bool isDeepItm = !double.IsNaN(underlying) && intrinsicValue > premium;
            bool isBidDeepItm = !double.IsNaN(underlyingBid) && sign * (underlyingBid - strike) > optionBid;
            bool isAskDeepItm = !double.IsNaN(underlyingAsk) && sign * (underlyingAsk - strike) > optionAsk;
            bool isOldSetDeepItm = !double.IsNaN(underlyingOldSet) && sign * (underlyingOldSet - strike) > optionOldSet;
            // The seeds divide by the dividend-adjusted spot, except the old-set seed, which uses
            // the raw old-set spot. All seeds are floored at 0.25.
            impVol = System.Math.Max(premium / equityPV / guessFactor, 0.25);
            oldSetVol = System.Math.Max(optionOldSet / underlyingOldSet / oldSetGuessFactor, 0.25);
            bidVol = System.Math.Max(optionBid / bidEquityPV / guessFactor, 0.25);
            askVol = System.Math.Max(optionAsk / askEquityPV / guessFactor, 0.25);
            double correction;
            // There are at most 10 passes, and only the premium solve's correction ends the loop
            // early; the other three volatilities take the same number of steps.
            for (int i = 1; i <= 10; i++)
            {
                impVol = NewtonRaphsonIterativeFnc(logEquityPVStrike, equityPV, premium, strike, impVol, time, sqrtTime, expInterestTime, sign, interest, out correction);
                bool converged = Math.Abs(correction) < 0.0001;
                oldSetVol = NewtonRaphsonIterativeFnc(logOldSetEquityPVStrike, oldSetEquityPV, optionOldSet, strike, oldSetVol, oldSetTime, oldSetSqrtTime, oldSetExpInterestTime, sign, interest, out correction);
                bidVol = NewtonRaphsonIterativeFnc(logBidEquityPVStrike, bidEquityPV, optionBid, strike, bidVol, time, sqrtTime, expInterestTime, sign, interest, out correction);
                askVol = NewtonRaphsonIterativeFnc(logAskEquityPVStrike, askEquityPV, optionAsk, strike, askVol, time, sqrtTime, expInterestTime, sign, interest, out correction);
                if (converged)
                {
                    break;
                }
            }

            // The theoretical price is reported only when bid and ask are both present, non-zero
            // and different; for example, bid 2.10 and ask 2.10 give NaN.
            bool hasBidAsk = !double.IsNaN(optionBid) && !double.IsNaN(optionAsk) && optionBid != optionAsk && optionBid != 0.0 && optionAsk != 0.0;
            double d1 = (logEquityPVStrike + (interest + impVol * impVol / 2.0) * time) / (impVol * sqrtTime);
            double d2 = d1 - impVol * sqrtTime;
            // The theoretical d1 and d2 combine the old-set volatility with the current
            // dividend-adjusted spot and the current time.
            double theoD1 = (logEquityPVStrike + (interest + oldSetVol * oldSetVol / 2.0) * time) / (oldSetVol * sqrtTime);
            double theoD2 = theoD1 - oldSetVol * sqrtTime;
            if (!noPremium)
            {
                if (isDeepItm)
                {
                    myOutput.Delta.Value = sign;
                    myOutput.TheoreticalPrice.Value = intrinsicValue;
                }
                else
                {
                    // In market mode the price comes from BaseBSCalculator with the raw spot at
                    // the solved volatility, not from equityPV.
                    myOutput.TheoreticalPrice.Value = myIsUserDefinedVolatility ? premium : hasBidAsk ? BaseBSCalculator.TheoreticalValue(underlying, strike, impVol, time, interest, interest, myInput.Option.IsPut.Value) : double.NaN;
                    myOutput.ImpVol.Value = impVol;
                    // Both Greek sets are taken on equityPV, so dividends lower delta and vega
                    // relative to the raw spot.
                    SGreeksOutput greeks = CalculateGreeks(sign, impVol, d1, d2, time, sqrtTime, expInterestTime, strike, equityPV, interest);
                    myOutput.Delta.Value = greeks.delta;
                    myOutput.Gamma.Value = greeks.gamma;
                    myOutput.Theta.Value = greeks.theta;
                    myOutput.Vega.Value = greeks.vega;
                    myOutput.Rho.Value = greeks.Rho;
                    SGreeksOutput greeksTheo = CalculateGreeks(sign, oldSetVol, theoD1, theoD2, time, sqrtTime, expInterestTime, strike, equityPV, interest);
                    myOutput.ThDelta.Value = greeksTheo.delta;
                    myOutput.ThGamma.Value = greeksTheo.gamma;
                    myOutput.ThTheta.Value = greeksTheo.theta;
                    myOutput.ThVega.Value = greeksTheo.vega;
                    myOutput.ThRho.Value = greeksTheo.Rho;
                }
            }

            // Bid, ask and old-set volatilities are written only for quotes not below their
            // intrinsic value; otherwise the earlier output stays.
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
        /// Computes the Greeks on the dividend-adjusted spot with no yield factor. Delta is N(d1)
        /// for a call and -N(-d1) for a put. Theta is a per-day figure over daysPerYear, and vega
        /// and rho are per one percentage point (divided by 100).
        /// </summary>
        private SGreeksOutput CalculateGreeks(int isCall, double implVol, double d1, double d2, double time, double sqrtTime, double expInterestTime, double oStrike, double equityPV, double interest)
        {
            SGreeksOutput res = new SGreeksOutput();
            res.delta = isCall * StatististicHelper.CumulativeDistributionFunction(isCall * d1);
            res.gamma = StatististicHelper.NormDist(d1) / (equityPV * implVol * sqrtTime);
            res.theta = -(equityPV * implVol * StatististicHelper.NormDist(d1) / (2.0 * sqrtTime) + isCall * interest * oStrike * expInterestTime * StatististicHelper.CumulativeDistributionFunction(isCall * d2)) / daysPerYear;
            res.vega = equityPV * sqrtTime * StatististicHelper.NormDist(d1) / 100.0;
            res.Rho = isCall * expInterestTime * time * oStrike * StatististicHelper.CumulativeDistributionFunction(isCall * d2) / 100.0;
            return res;
        }
        
        /// <summary>
        /// Performs one clamped Newton step. The price error is divided by a derivative that
        /// includes expInterestTime, and the /100 factors in fDerivative and fraction cancel. The
        /// step is limited to [-stddev/2, 2·stddev], so σ stays positive; for example, σ 0.2 with a
        /// raw step of +0.5 becomes +0.4, giving 0.6.
        /// </summary>
        private double NewtonRaphsonIterativeFnc(
            double logEquityPVStrike, double equityPV, double oField, double oStrike, double stddev,
            double time, double sqrtTime, double expInterestTime, int isCall, double interest, out double maxCorrection)
        {
            double theoreticalValue, fDerivative, fraction;
            SParamsD1D2 d1d2 = Calculate_d1_and_d2(logEquityPVStrike, interest, stddev, time, sqrtTime);
            theoreticalValue = TheoreticalValue(isCall, equityPV, d1d2.d1, d1d2.d2, oStrike, expInterestTime);
            fDerivative = expInterestTime * equityPV * sqrtTime * StatististicHelper.NormDist(d1d2.d1) / 100.0;
            fraction = (oField - theoreticalValue) / fDerivative / 100.0;
            maxCorrection = fraction < 0 ? System.Math.Max(fraction, -stddev / 2.0) : System.Math.Min(fraction, 2.0 * stddev);
            stddev = stddev + maxCorrection;
            return stddev;
        }
        
        /// <summary>
        /// There is no yield term because the dividends are already inside logEquityPVStrike; d2 is
        /// d1 minus σ·sqrt(T).
        /// </summary>
        private SParamsD1D2 Calculate_d1_and_d2(double logEquityPVStrike, double interest, double stddev, double time, double sqrtTime)
        {
            SParamsD1D2 d1d2;
            double firstRow = (logEquityPVStrike + (interest + stddev * stddev / 2.0) * time) / (stddev * sqrtTime);
            d1d2.d1 = firstRow;
            d1d2.d2 = firstRow - stddev * sqrtTime;
            return d1d2;
        }
        
        /// <summary>
        /// The ±1 sign folds call and put into one formula. With +1 it gives S·N(d1) −
        /// K·e^(−rT)·N(d2); with −1 it gives K·e^(−rT)·N(−d2) − S·N(−d1).
        /// </summary>
        private double TheoreticalValue(int isCall, double equityPV, double d1, double d2, double oStrike, double expInterestTime)
        {
            return isCall * equityPV * StatististicHelper.CumulativeDistributionFunction(isCall * d1) - expInterestTime * isCall * oStrike * StatististicHelper.CumulativeDistributionFunction(isCall * d2);
        }
        
        /// <summary>
        /// Sums the rate-discounted value of 20 scheduled payments of DividendPrice: the first date
        /// and 19 more, each monthStep months after the previous one. Dates after expiry or before
        /// today add nothing.
        /// </summary>
        private double CalculateDividendDiscount(double interest)
        {
            TimeSpan oneDay = new TimeSpan(1, 0, 0, 0);
            DateTime today = DateTime.UtcNow.Date;
            double paymentValue = myInput.InterestRate.DividendPrice.Value;
            int paymentCycle = myInput.InterestRate.DivCycle.Value;
            if (Value.IsUndefined(paymentCycle))
            {
                // An undefined cycle defaults to 90 days, which becomes a 3-month step.
                paymentCycle = 90;
            }
            DateTime dividendDate = myInput.InterestRate.DivDate.Value;
            // Cycle days are rounded to whole months: 90 gives 3, 180 gives 6, 40 gives 1, and
            // anything under 15 gives 0.
            int monthStep = paymentCycle == int.MinValue ? 0 : (int)System.Math.Round(paymentCycle / 30.0);
            DateTime paymentDate = dividendDate;
            if (monthStep == 0)
            {
                // With a zero month step the schedule starts today instead of at DivDate, and
                // every later date in the loop stays on today.
                paymentDate = today;
            }
            paymentDate = paymentDate.Date;
            double paymentDiscount, discountSum;
            if (paymentDate > myInput.Option.ExpiryDate.Value || paymentDate < today)
            {
                paymentDiscount = 0D;
            }
            else
            {
                // One day is added, matching the extra day in the option time; a payment 9 days
                // away is discounted over 10 days.
                TimeSpan daysToPayment = paymentDate - today + oneDay;
                paymentDiscount = System.Math.Exp(-interest * daysToPayment.Days / daysPerYear) * paymentValue;
            }
            discountSum = paymentDiscount;
            for (int i = 1; i <= 19; i++)
            {
                int month = paymentDate.Month + monthStep;
                // A month past December rolls into the next year; for example, November plus 3
                // months gives February of the following year.
                int year = paymentDate.Year + (month > 12 ? 1 : 0);
                month = month - (month > 12 ? 12 : 0);
                int day = paymentDate.Day;
                if (day > 28)
                {
                    // Days past 28 are clamped to the target month's length, and the clamped day
                    // carries forward: 31 January plus one month gives 28 February (29 in a leap
                    // year), and then 28 March.
                    day = Math.Min(DateUtils.getMonthLengthsFor(year)[month], day);
                }
                paymentDate = new DateTime(year, month, day);
                if (paymentDate > myInput.Option.ExpiryDate.Value || paymentDate < today)
                {
                    paymentDiscount = 0D;
                }
                else
                {
                    TimeSpan daysToPayment = paymentDate - today + oneDay;
                    paymentDiscount = System.Math.Exp(-interest * daysToPayment.Days / daysPerYear) * paymentValue;
                }
                discountSum = discountSum + paymentDiscount;
            }

            return discountSum;
        }
    }
}
