using System;

namespace UI.Common.Data
{
    /// <summary>
    /// Study types, one per documented member.
    /// </summary>
    public enum BBe
    {
        /// <summary> Moving Average Convergence Divergence study </summary>
        MACD, /// <summary> Momentum study </summary>
        Momentum, /// <summary> Relative Strength Index study </summary>
        RSI, /// <summary> Rate Of Change study </summary>
        RateOfChange
    };
}
