using System;
using DalleZo.Avalanche.BlackScholes;
using Xunit;

namespace BackEnd.Tests.Avalanche
{
    /// <summary>
    /// DalleZo.Avalanche.BlackScholes' rules, which the Black-Scholes analytics template (quote cells' analytics
    /// fields) and the publisher's option calculator rest on.
    /// </summary>
    public class BlackScholesTests
    {
        // Spot 100, strike 100, one year, 20% volatility, 5% interest, no dividend.
        const double S = 100, K = 100, T = 1, V = 0.2, R = 0.05, Q = 0;

        [Fact]
        public void PricesGreeksAndImpliedVolatilityAgreeWithTheFormula()
        {
            double call = BaseBSCalculator.TheoreticalValue(S, K, V, T, R, Q, false);
            double put = BaseBSCalculator.TheoreticalValue(S, K, V, T, R, Q, true);
            Assert.Equal(10.4506, call, 3);
            Assert.Equal(5.5735, put, 3);
            // Put-call parity.
            Assert.Equal(S - K * Math.Exp(-R * T), call - put, 6);

            Assert.Equal(0.6368, BaseBSCalculator.Delta(S, K, V, T, R, Q, false), 3);
            Assert.Equal(-0.3632, BaseBSCalculator.Delta(S, K, V, T, R, Q, true), 3);
            Assert.Equal(0.018762, BaseBSCalculator.Gamma(S, K, V, T, R, Q, 0), 5);
            Assert.Equal(1.8762, BaseBSCalculator.Gamma(S, K, V, T, R, Q, 2), 3);
            // Vega per volatility point; theta per calendar day, its sign given by the multiplier.
            Assert.Equal(0.3752, BaseBSCalculator.Vega(S, K, V, T, R, Q), 3);
            Assert.Equal(-6.4140 / 365, BaseBSCalculator.Theta(S, K, V, T, R, Q, false, -1), 4);
            Assert.Equal(-1.6579 / 365, BaseBSCalculator.Theta(S, K, V, T, R, Q, true, -1), 4);

            // The premium gives back the volatility it was priced at.
            Assert.Equal(V, BaseBSCalculator.ImpliedVolatility(S, K, T, R, Q, false, call, 0.5), 4);
            Assert.Equal(0.35, BaseBSCalculator.ImpliedVolatility(S, 90, 0.5, R, 0.02, true,
                BaseBSCalculator.TheoreticalValue(S, 90, 0.35, 0.5, R, 0.02, true), 0), 4);
        }

        [Fact]
        public void ThetaWithADividendYieldDiscountsEachTermOnce()
        {
            // 2% dividend yield; theta per year (multiplier -365).
            Assert.Equal(-5.0893, BaseBSCalculator.Theta(S, K, V, T, R, 0.02, false, -365), 3);
            Assert.Equal(-2.2936, BaseBSCalculator.Theta(S, K, V, T, R, 0.02, true, -365), 3);
        }

        [Fact]
        public void ExpiredOptionsAreWorthTheirIntrinsicValue()
        {
            Assert.Equal(10, BaseBSCalculator.TheoreticalValue(110, 100, V, 0, R, Q, false));
            Assert.Equal(0, BaseBSCalculator.TheoreticalValue(110, 100, V, 0, R, Q, true));
            Assert.Equal(-1, BaseBSCalculator.Delta(90, 100, V, 0, R, Q, true));
            Assert.True(double.IsNaN(BaseBSCalculator.Rho(90, 100, V, 0, R, Q, true)));
        }
    }
}
