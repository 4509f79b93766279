/*
 * Standard normal density and cumulative-distribution helpers used by the futures engine. The
 * cumulative function uses the same coefficients as BaseBSCalculator.NormSDist_Excel, in nested
 * form.
 */
using System;

namespace DalleZo.Avalanche.BlackScholes
{
    public class StatististicHelper
    {
        static private double OOR2PI = 1.0 / Math.Sqrt(2.0 * Math.PI);
        static public double NormDist(double value)
        {
            return OOR2PI * Math.Exp( -0.5 * value * value );
        }
        static public double CumulativeDistributionFunction( double value)
        {
            double val = 0;
            double b1 = 0.31938153;
            double b2 = -0.356563782;
            double b3 = 1.781477937;
            double b4 = -1.821255978;
            double b5 = 1.330274429;
            double p = 0.2316419;
            double c2 = 1.0 / Math.Sqrt(2.0 * Math.PI);
            if (value == 0)
            {
                // Returns exactly 0.5 at zero instead of the polynomial's near-0.5 value.
                val = 0.5;
            }
            else
            {
                double absValue = Math.Abs(value);
                double t = 1.0 / (1.0 + p * absValue);
                val = (1.0 - c2 * Math.Exp(-value * value / 2.0) *
                         t * (b1 + t * (b2 + t * (b3 + t * (b4 + t * b5)))));
                // Negative inputs are reflected with N(-a) = 1 - N(a).
                if (value < 0.0)
                {
                    val = 1.0 - val;
                }
            }

            return val;
        }

    }
}
