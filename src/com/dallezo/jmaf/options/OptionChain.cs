/*
 * Disposable, status-reporting option chain. It offers the raw option list, maturities as an array
 * and as a list, and OptionPair lists for all pairs, first pairs, a maturity or an underlier. It
 * also offers maps keyed by symbol and by date, roots, underliers and a future-option flag.
 */
using System;
using System.Collections.Generic;

namespace com.dallezo.jmaf.options {

    /// <summary>
    /// Two groups of byte codes: chain kinds from 0 to 5, and a maturity position of 0 or 1. The
    /// position is the kind of byte that GetMaturity(underlier, position) takes.
    /// </summary>
    public static class OptionChain_Fields {
        public const byte EQUITY_OPTIONS = 0;
        public const byte FUTURE_OPTIONS = 1;
        public const byte REGIONAL_SYMBOLS = 2;
        public const byte FUTURES_SYMBOLS = 3;
        public const byte SPREAD_SYMBOLS = 4;
        public const byte WEATHER_SYMBOLS = 5;

        public const byte MATURITY_FIRST = 0;
        public const byte MATURITY_LAST = 1;
    }

    public interface OptionChain : StatusSource, IDisposable {
        List<Option> RawChain { get; }
        DateTime[] Maturities { get; }
        List<DateTime> MaturitiesList { get; }
        List<OptionPair> AllOptionPairs { get; }
        List<OptionPair> GetAllOptionPairsByExpiration(DateTime maturity);
        List<OptionPair> FirstOptionPairs { get; }
        List<OptionPair> GetAllOptionPairs(DateTime maturity);
        List<OptionPair> GetOptionPairs(string underlier);
        string[] Underliers { get; }

        string GetUnderlier(DateTime maturity);
        DateTime GetMaturity(string underlier);
        DateTime GetMaturity(string underlier, byte position);
        DateTime GetMaturityForSymbol(string symbol);
        Dictionary<string, Tuple<string, DateTime>> PairsBySymbolMap { get; }
        Dictionary<DateTime, Tuple<string, string>> PairsByDateMap { get; }
        string[] Roots { get; }
        bool FutureOptionChain { get; }
    }
}
