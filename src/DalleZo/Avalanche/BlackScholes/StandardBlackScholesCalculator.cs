/*
 * Fills the volatility, price and Greek outputs by feeding one BSCalculatorRecord a sequence of
 * input sets. The sequence is the premium against the implied-volatility spot, Greeks against the
 * current spot, bid, ask, the old-set quote, and finally the theoretical price and Greeks. Every
 * input change is followed by PrepareCalculation before the next Calc call, and each stage reuses
 * whatever fields the earlier stages left in the record.
 */
using DalleZo.Utility;
using System;

namespace DalleZo.Avalanche.BlackScholes
{
    public class StandardBlackScholesCalculator : BlackScholesCalculatorEngine
    {
        protected override bool calculateInner()
        {
            BSCalculatorRecord bscalc = new BSCalculatorRecord();
            // This call is paired with the UnblockEvent call just before the return.
            myOutput.BlockEvent();

            bscalc.InterestRate = myInput.InterestRate.Option.SafeValue;
            bscalc.DividendRate = myInput.InterestRate.Dividend.SafeValue;
            bscalc.GammaMultiplierExp = myInput.Underlying.GammaMultiplierExp.SafeValue;
            bscalc.IsPutOption = myInput.Option.IsPut.SafeValue;
            bscalc.Premium = myInput.Option.Premium.SafeValue;
            bscalc.StrikePrice = myInput.Option.Strike.SafeValue;
            // Trading days are used only when the option counts them and non-trading days are not
            // requested. That case pairs DTE_TD with 252 days a year; otherwise calendar DTE is
            // paired with 365.
            bool wdTradingDaysUsed = myInput.Option.DTEUsesTradingDays.SafeValue && !myInput.CalculationFlags.IncludeNonTradingDays.SafeValue;
            if (wdTradingDaysUsed)
            {
                bscalc.DTE = (int)Math.Round(myInput.Option.DTE_TD.SafeValue);
                bscalc.DPY = 252;
            }
            else
            {
                bscalc.DTE = (int)Math.Round(myInput.Option.DTE.SafeValue);
                bscalc.DPY = 365;
            }
            if (myInput.Option.InstrumentType.Value == InstrumentType.FUTUREOPTION)
            {
                bscalc.UnderlierType = myInput.Option.IsYieldBased.SafeValue ? EUnderlierInstrumentType.YieldBasedFutures : EUnderlierInstrumentType.Futures;
            }
            else if (myInput.Option.InstrumentType.Value == InstrumentType.INDEXOPTION)
            {
                bscalc.UnderlierType = EUnderlierInstrumentType.Index;
            }
            else if (myInput.Option.InstrumentType.Value == InstrumentType.EQUITYOPTION)
            {
                // Equity options are passed as Futures, and any instrument type not listed here is
                // passed as Undefined.
                bscalc.UnderlierType = EUnderlierInstrumentType.Futures;
            }
            else
            {
                bscalc.UnderlierType = EUnderlierInstrumentType.Undefined;
            }

            // Volatility is solved against ImpVolPrice, and the spot is then switched to Price for
            // the Greeks, so the two stages can use different underlying prices.
            bscalc.UnderlierPrice = myInput.Underlying.ImpVolPrice.SafeValue;
            bscalc.PrepareCalculation();
            bscalc.CalcVolatility();

            bscalc.UnderlierPrice = myInput.Underlying.Price.SafeValue;
            bscalc.PrepareCalculation();
            bscalc.CalcGreeks();

            myOutput.DaysPerYearUsed = bscalc.DPY;
            myOutput.DTEUsed = bscalc.DTE;
            myOutput.ImpVol.Value = bscalc.Volatility;
            myOutput.Delta.Value = bscalc.Delta;
            myOutput.Gamma.Value = bscalc.Gamma;
            myOutput.Rho.Value = bscalc.Rho;
            myOutput.Theta.Value = bscalc.Theta;
            myOutput.Vega.Value = bscalc.Vega;

            // The bid and ask solves reuse the record with only Premium changed, so they run at
            // the Price spot and the current DTE.
            bscalc.Premium = myInput.Option.Bid.SafeValue;
            bscalc.PrepareCalculation();
            bscalc.CalcVolatility();
            myOutput.BidImpVol.Value = bscalc.Volatility;
            bscalc.Premium = myInput.Option.Ask.SafeValue;
            bscalc.PrepareCalculation();
            bscalc.CalcVolatility();
            myOutput.AskImpVol.Value = bscalc.Volatility;

            // Old-set DTE is truncated by the cast, while current DTE is rounded: 4.6 gives 4 here
            // but 5 below.
            bscalc.DTE = wdTradingDaysUsed ? (int)myInput.Option.OldSet_DTE_TD.SafeValue : (int)myInput.Option.OldSet_DTE.SafeValue;
            bscalc.UnderlierPrice = myInput.Underlying.OldSet.SafeValue;
            bscalc.Premium = myInput.Option.OldSet.SafeValue;
            bscalc.PrepareCalculation();
            bscalc.CalcVolatility();
            // Current DTE, spot and premium are restored before the theoretical stage. No
            // volatility solve runs between the old-set CalcVolatility and these calls, and
            // Volatility is read afterwards as OldSetIV.
            bscalc.DTE = wdTradingDaysUsed ? (int)Math.Round(myInput.Option.DTE_TD.SafeValue) : (int)Math.Round(myInput.Option.DTE.SafeValue);
            bscalc.UnderlierPrice = myInput.Underlying.Price.SafeValue;
            bscalc.Premium = myInput.Option.Premium.SafeValue;
            bscalc.PrepareCalculation();
            bscalc.CalcPremium();
            bscalc.CalcGreeks();
            myOutput.OldSetIV.Value = bscalc.Volatility;
            myOutput.TheoreticalPrice.Value = bscalc.Premium;
            // A zero theoretical price is reported as NaN.
            if (myOutput.TheoreticalPrice.Value == 0)
            {
                myOutput.TheoreticalPrice.Value = double.NaN;
            }
            myOutput.ThDelta.Value = bscalc.Delta;
            myOutput.ThGamma.Value = bscalc.Gamma;
            myOutput.ThRho.Value = bscalc.Rho;
            myOutput.ThTheta.Value = bscalc.Theta;
            myOutput.ThVega.Value = bscalc.Vega;
            myOutput.UnblockEvent();

            // Returns whether any output changed, not a constant.
            return myOutput.IsValueChanged;
        }
    }
}
