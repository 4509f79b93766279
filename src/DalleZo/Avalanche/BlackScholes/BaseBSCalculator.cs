/*
 * Static Black-Scholes routines for a European option with continuous interest and dividend rates:
 * theoretical value, Greeks, implied volatility and moneyness. Each pricing routine recomputes d1
 * and d2 from its own arguments and has a fallback for when time is at or below MIN_CALC_TIME or
 * volatility, underlier or strike is not positive. TheoreticalValue falls back to intrinsic value;
 * Delta falls back to a step value or NaN; Gamma, Rho, Theta and Vega fall back to NaN. Implied
 * volatility comes from a secant search that calls TheoreticalValue repeatedly and is retried from
 * several starting volatilities. Cumulative normal values go through Nor, which routes to the
 * polynomial in NormSDist_Excel.
 */
using DalleZo.Utility;
using System;
using System.Linq;

namespace DalleZo.Avalanche.BlackScholes
{
    public class BaseBSCalculator
    {
        /// <summary>
        /// Returns the discounted call or put value, never below zero. Example: underlier 100,
        /// strike 100, volatility 0.2, time 1, interest and dividend 0 give vst 0.2, d1 0.1 and d2
        /// -0.1, so a call is 100*N(0.1) - 100*N(-0.1), about 7.97.
        /// </summary>
        public static double TheoreticalValue(double underlier, double strike, double volatility, double time, double interest, double dividend, bool put)
        {
            // The guard avoids taking the log of a non-positive ratio and dividing by a zero vst.
            if (time > MIN_CALC_TIME &&
                 volatility > 0.0 &&
                 underlier > 0.0 &&
                 strike > 0.0)
            {
                double vst = volatility * Math.Sqrt(time);
                double d1 = (Math.Log(underlier / strike) + (interest - dividend + volatility * volatility / 2.0) * time) / vst;
                double d2 = d1 - vst;

                if (put)
                {
                    double VaR1 = Nor(-d1); // N(-d1)
                    double VaR2 = Nor(-d2); // N(-d2)
                    double VaR3 = Math.Exp(-time * interest); // e^(-rt)

                    // Math.Max keeps the result non-negative when the two terms come out slightly
                    // negative.
                    return Math.Max(-Math.Exp(-time * dividend) * underlier * VaR1 + VaR3 * strike * VaR2, 0.0);

                }
                else // call
                {
                    double VaR1 = Nor(d1); // N(d1)
                    double VaR2 = Nor(d2); // N(d2)
                    double VaR3 = Math.Exp(-time * interest); // e^(-rt)

                    return Math.Max(Math.Exp(-time * dividend) * underlier * VaR1 - VaR3 * strike * VaR2, 0.0);
                }
            }
            else
            {
                // With no usable time or volatility the value is the undiscounted intrinsic value.
                // This branch is also taken for a non-positive underlier or strike: a call with
                // underlier 0 returns 0.
                if (put)
                {
                    if (underlier < strike)
                    {
                        return strike - underlier;
                    }
                    else
                    {
                        return 0.0; // out of the money
                    }
                }
                else
                {
                    if (underlier > strike)
                    {
                        return underlier - strike;
                    }
                    else
                    {
                        return 0.0; // out of the money
                    }
                }
            }
        }

        /// <summary>
        /// Runs ImpliedVolatility_Inner from up to six starting volatilities and keeps the first
        /// result strictly between 0.00001 and 10. If no attempt qualifies, the last attempt's
        /// result is returned as is, which may be NaN, zero or out of range.
        /// </summary>
        public static double ImpliedVolatility(double underlier, double strike, double time, double interest, double dividend, bool put, double premium, double start)
    {
                    
        double impliedVolatility = 0.0;
        // Slot 0 is overwritten with start, and the remaining seeds are fallbacks tried in this
        // fixed order.
        double[] trySequence = new double[6] {0.0, 0.30, 1.00, 2.00, 0.05, 0.00 };

        
            // A start outside (0.01, 3.0), or NaN, is replaced by IV_SEED 0.8.
            if (start <= 0.01 || start >= 3.0 || double.IsNaN(start))
                start = IV_SEED;
            trySequence[0] = start;

            for (int i = 0; i < trySequence.Length; i ++)
        {

                    impliedVolatility = ImpliedVolatility_Inner(underlier, strike, time, interest, dividend, put, premium, trySequence[i]);
                    // Comparisons with NaN are false, so a NaN result moves on to the next seed.
                    if (impliedVolatility > 0.00001 && impliedVolatility < 10)
                        break;

        }

        return impliedVolatility;

    }

        /// <summary>
        /// Delta_Inner already signs the put negatively. Math.Abs then forces the sign from the put
        /// flag alone, and a NaN result stays NaN.
        /// </summary>
        public static double Delta(double underlier, double strike, double volatility, double time, double interest, double dividend, bool put)
        {
            double val = Delta_Inner(underlier, strike, volatility, time, interest, dividend, put);
            return put ? -Math.Abs(val) : Math.Abs(val);
        }
        /// <summary>
        /// gammaMultExp is a power of ten, so an exponent of 2 returns 100 times the raw gamma and
        /// an exponent of 0 returns it unscaled.
        /// </summary>
        public static double Gamma(double underlier, double strike, double volatility, double time, double interest, double dividend, double gammaMultExp)
        {
            //gammaMultExp 1,2,3----> 10,100,1000
            double multiplier = Math.Pow(10,gammaMultExp);
            // Math.Pow(10, x) gives NaN only when x is NaN, so a NaN exponent falls back to a
            // multiplier of 1.
            if ( double.IsNaN(multiplier)) multiplier =  1.0;
            double val = Gamma_Inner(underlier, strike, volatility, time, interest, dividend);
            return multiplier* val;
        }

        /// <summary>
        /// Rho is scaled per one percentage point of interest by dividing by 100. The call value is
        /// t*e^(-rt)*K*N(d2)/100, and the put value uses N(-d2) with the opposite sign. A failed
        /// guard returns NaN rather than a limit value.
        /// </summary>
        public static double Rho(double underlier, double strike, double volatility, double time, double interest, double dividend, bool put)
        {
		if( time > MIN_CALC_TIME &&
			 volatility > 0.0 &&
			 underlier > 0.0 &&
			 strike > 0.0 )
		{
			double vst = volatility * Math.Sqrt(time);
			double d1  = (Math.Log(underlier/strike) +(interest-dividend +volatility*volatility/2.0)*time) / vst;
			double d2  = d1 - vst;

			if( !put)
			{
				return time * Math.Exp(-time*interest) * strike*Nor(d2)/100.0;
			}
			else
			{
				return -time * Math.Exp(-time*interest) * strike*Nor(-d2)/100.0;
			}
		}

        return double.NaN;
        }

        /// <summary>
        /// Sums the volatility, dividend and interest terms and divides by 365.0 to give a per-day
        /// figure, then scales it by thetaMultiplier. A failed guard leaves th at NaN, so the
        /// product is NaN.
        /// </summary>
        public static double Theta(double underlier, double strike, double volatility, double time, double interest, double dividend, bool put, double thetaMultiplier)
        {
            double th = double.NaN;
            if (time > MIN_CALC_TIME &&
               volatility > 0.0 &&
               underlier > 0.0 &&
               strike > 0.0)
            {
                double vst = volatility * Math.Sqrt(time);
                double d1 = (Math.Log(underlier / strike) + (interest - dividend + volatility * volatility / 2.0) * time) / vst;
                double d2 = d1 - vst;

                if (put)
                {
                    // The put form swaps N(d1) and N(d2) for N(d1)-1 and N(d2)-1, which equal
                    // -N(-d1) and -N(-d2).
                    th = (Math.Exp(-time * dividend) * underlier * volatility / (2 * Math.Sqrt(time)) *
                    SafeExp(-(d1 * d1) / 2) * 0.3989422804
                    - Math.Exp(-time * dividend) * underlier * dividend * (Nor(d1) - 1)
                    + Math.Exp(-time * interest) * strike * interest * (Nor(d2) - 1)) / (365.0);
                }
                else
                {
                    th = (Math.Exp(-time * dividend) * underlier * volatility / (2 * Math.Sqrt(time)) *
                SafeExp(-(d1 * d1) / 2) * 0.3989422804
                - Math.Exp(-time * dividend) * underlier * dividend * Nor(d1)
                + Math.Exp(-time * interest) * strike * interest * Nor(d2)) / (365.0);
                }
            }
            return th * thetaMultiplier;
        }
        /// <summary>
        /// Vega is per volatility point (divided by 100). The dividend discount is folded into the
        /// SafeExp argument so a single exponent handles both factors.
        /// </summary>
        public static double Vega(double underlier, double strike, double volatility, double time, double interest, double dividend)
        {
            if (time > MIN_CALC_TIME &&
                volatility > 0.0 &&
                underlier > 0.0 &&
                strike > 0.0)
            {
		double vst = volatility*Math.Sqrt(time);
		double d1 = (Math.Log(underlier/strike)+(interest-dividend+volatility*volatility/2.0)*time) / vst;

        return SafeExp(-time * dividend -d1*d1/2.0) * 0.3989422804 * underlier * Math.Sqrt (time) / 100.0;
            }

            return double.NaN;
        }

        /// <summary>
        /// Returns a fraction, not a percent, with no put/call distinction: last 50 and strike 45
        /// give (50-45)/50 = 0.10. A zero or NaN last price, or a NaN strike, gives NaN.
        /// </summary>
        public static double InOutOfMoneyPercent(double strikePrice, double lastPrice)
        {

            if ((lastPrice == 0.0) || double.IsNaN(lastPrice) || double.IsNaN(strikePrice))
                return double.NaN;
            else
                return ( ( lastPrice - strikePrice) / lastPrice);
        }

        /// <summary>
        /// Secant search for the volatility v where TheoreticalValue(v) - premium is zero, starting
        /// from start and start - 0.01.
        /// </summary>
        private static double ImpliedVolatility_Inner(double underlier, double strike, double time, double interest, double dividend, bool put, double premium, double start)
        {
            int iterations = 0;

            if (double.IsNaN(underlier) || double.IsNaN(strike) || double.IsNaN(premium))
                return double.NaN;

            // Returns NaN when Value.SoftCompare of the intrinsic value against the premium is
            // positive.
            if ( put)
            {
                if (Value.SoftCompare( strike - underlier , premium) > 0.0)
                    return double.NaN;
            }
            else
            {
                if ( Value.SoftCompare( underlier - strike, premium) > 0.0)
                    return double.NaN;
            }

            double new_v = start;
            // The names are crossed: new_bs holds the residual at old_v, and old_bs below holds
            // the residual at new_v.
            double old_v = start - 0.01; 
            double new_bs = TheoreticalValue(underlier, strike, old_v, time, interest, dividend, put) - premium;

            do
            {
             double old_bs = TheoreticalValue(underlier, strike, new_v, time, interest, dividend, put) - premium;
                // A finite-difference slope between the last two volatilities stands in for vega.
                double slope = (old_bs - new_bs) / (new_v - old_v);

                if (Math.Abs(slope) > 0.0)
                {
                    double v_step = old_bs / slope;
                    old_v = new_v;
                    new_bs = old_bs;
                    // The step is the secant update v - f(v)/slope.
                    new_v = new_v - v_step;
                    
                    // The loop stops when a step is under 0.0005 or over 100. In both cases new_v
                    // already includes that step.
                    if (Math.Abs(v_step) < 0.0005 || Math.Abs(v_step) > 100.0)
                        break;
                    if (++iterations > 500)
                        break;
                    continue;
                }
                // failure to converge
                new_v = 0.0;
                break;

            }while(true);

            // A negative volatility is reported as NaN.
            if (new_v < 0.0)
            {
                return double.NaN;
            }

            return new_v;
        }

        // 
        // Calculate Delta Black Scholes 
        // 
        // N(d1) for call N(-d1) for put 
        //
        private static double Delta_Inner(double underlier, double strike, double volatility, double time, double interest, double dividend, bool put)
        {
            if (time > MIN_CALC_TIME &&
                volatility > 0.0 &&
                underlier > 0.0 &&
                strike > 0.0)
            {
                double vst = volatility * Math.Sqrt(time);
                double d1 = (Math.Log(underlier / strike) + (interest - dividend + volatility * volatility / 2.0) * time) / vst;
                double result;

                if (put)
                {
                    result = -Math.Exp(-time * dividend) * Nor(-d1);
                }
                else
                {
                    result = Math.Exp(-time * dividend) * Nor(d1);
                }
                return result;
            }
            else
            {
                // At exactly zero time or zero volatility with positive prices, delta is a step: a
                // put with underlier 90 and strike 100 gives -1. A time between 0 and
                // MIN_CALC_TIME with positive volatility skips both branches and returns NaN.
                if ( (time == 0.0 || volatility == 0.0 ) && ( underlier > 0.0 && strike > 0.0))
                {
                    if (put)
                    {
                        return underlier < strike ? (-1.0) : 0.0;
                    }
                    return underlier > strike ? 1.0 : 0.0;
                }
            }
            return double.NaN;
        }
        // 
        // Calculate Gamma Black Scholes 
        //
        //              1          -q*T  -d1^2/2
        // G = ---------------- * exp     e
        //      S*sigma*sqrt(T)
        private static double Gamma_Inner(double underlier, double strike, double volatility, double time, double interest, double dividend)
        {
            if (time > MIN_CALC_TIME &&
                 volatility > 0.0 &&
                 underlier > 0.0 &&
                 strike > 0.0)
            {
                double vst = volatility * Math.Sqrt(time);
                double d1 = (Math.Log(underlier / strike) + (interest - dividend + volatility * volatility / 2.0) * time) / vst;

                // The dividend discount and the d1 density term share one SafeExp call, then the
                // result is divided by underlier*vst.
                return (SafeExp(-time * dividend - d1 * d1 / 2.0) / (underlier * vst)) * 0.3989422804;
            }
            return double.NaN;

        }

        /// <summary>
        /// Arguments below -80 return 0 directly instead of calling Math.Exp.
        /// </summary>
        private static double SafeExp(double x)
        {
            return x < -80.0 ? 0.0 : Math.Exp(x);
        }

        /// <summary>
        /// Values with magnitude above 10 become 9.99, and values with magnitude below 0.00001
        /// become 0.00001.
        /// </summary>
        private static void RoundOff(ref double dblVal)
        {
            // If theoretical value is greater than reasonible value then set to max
            if (Math.Abs(dblVal) > 10.0)
                dblVal = 9.99;

            // Don't want numbers to round down to 0.0 so
            if (Math.Abs(dblVal) < 0.00001)
                dblVal = 0.00001;
        }

        // Normal distribution
        private static double Nor(double z)
        {
            // Every cumulative normal value in this class passes through here, so changing the
            // routine called here changes every price, Greek and implied volatility above.
            return NormSDist_Excel(z);
        }

        private static double Poly2(double x)
        {
            // Evaluates a degree-five polynomial with no constant term in nested (Horner) form,
            // using Normal1 to Normal5.
            return x * (Normal1 + x * (Normal2 + x * (Normal3 + x * (Normal4 + x * Normal5))));
        }

        /// <summary>
        /// For positive z returns 1 plus the weighted polynomial, otherwise its negative. Both
        /// forms use Poly2 at Normalshift/(Normalshift+|z|).
        /// </summary>
        private static double Nor_Professional(double z)
        {
            double p = SafeExp(-0.5 * z * z);
            if (z > 0.0)
            {
                return 1.0 + p * Poly2(Normalshift / (Normalshift + z));
            }
            else
            {
                return -p * Poly2(Normalshift / (Normalshift - z));
            }
        }

        /// <summary>
        /// Computes the value for |z| from the density times a degree-five polynomial in t = 1/(1 +
        /// p|z|), then reflects it for negative z. At z = 0, t is 1, the coefficients sum to about
        /// 1.2533, and 1 - 0.39894*1.2533 gives about 0.5.
        /// </summary>
        private static double NormSDist_Excel(double z)  // NormSDist from excel 2016
        {
            double b1 = 0.31938153;
            double b2 = -0.356563782;
            double b3 = 1.781477937;
            double b4 = -1.821255978;
            double b5 = 1.330274429;
            double p = 0.2316419;
            double absValue;
            if (z < 0.0)
            {
                absValue = -z;
            }
            else
            {
                absValue = z;
            }
            double pdf = 1.0 / Math.Sqrt(2.0 * Math.PI) * Math.Exp(-0.5 * absValue * absValue);
            double t = 1.0 / (1.0 + p * absValue);
            double tPower2 = t * t;
            double tPower3 = tPower2 * t;
            double tPower4 = tPower3 * t;
            double tPower5 = tPower4 * t;

            double cdf = 1.0 - pdf * (b1 * t + b2 * tPower2 + b3 * tPower3 + b4 * tPower4 + b5 * tPower5);

            // Reflection uses N(-a) = 1 - N(a).
            if (z < 0.0)
            {
                return 1.0 - cdf;
            }
            else
            {
                return cdf;
            }
        }
        /// <summary>
        /// The time threshold for every guard above. When time is in years, as the futures engine
        /// passes it, this is about 0.365 days.
        /// </summary>
        private const double MIN_CALC_TIME = 0.001;
        /// <summary>
        /// The starting volatility used when the caller's start is NaN or outside (0.01, 3.0).
        /// </summary>
        private const double IV_SEED = 0.8;
        /// <summary>
        /// Normal1 to Normal5 are read only by Poly2, and Normalshift only by Nor_Professional.
        /// </summary>
        private const double Normal1 = -0.127414790;
        private const double Normal2 = 0.142238090;
        private const double Normal3 = -0.710706930;
        private const double Normal4 = 0.726576060;
        private const double Normal5 = -0.530702570;
        private const double Normalshift = 4.31700827870;
    }
}
