/*
 * Disposable, status-reporting calendar data for one symbol. It covers trading sessions and
 * holidays, each readable by count and index or as an array, and the parent session of a tick
 * time. It also gives GMT and DST offsets, price adjustment and split details for a UTC time,
 * split dates, a validity flag and listeners.
 */
using com.dallezo.jmaf.charts.util;
using System;

namespace com.dallezo.jmaf.symbolinfo {
    public interface SymbolInfoProvider : StatusSource, IDisposable {
        Boolean SymbolInfoValid { get; }

        Int32 SessionCount { get; }
        TradingSession GetTradingSession(Int32 index);
        TradingSession[] TradingSessions { get; }
        CanonicalSession GetParentSession(DateTime tickTime, Boolean exactMatch);

        Int32 HolidayCount { get; }
        DateTime GetHoliday(Int32 index);
        DateTime[] Holidays { get; }

        Int32 GMTOffset { get; }
        Int32 GetDSTOffsetFor(DateTime forUtcDateTime);

        Double AdjustPrice(Double priceToAdjust, DateTime forUtcDateTime);

        DateTime[] SplitDates { get; }
        String GetSplitInfo(DateTime forUtcDateTime);
        Int32 GetSplitDirection(DateTime forUtcDateTime);

        void AddSymbolInfoListener(SymbolInfoListener symbolInfoListener);
        void RemoveSymbolInfoListener(SymbolInfoListener symbolInfoListener);
    }
}
